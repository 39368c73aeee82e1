/*
 * Implements a button that displays device values and writes to a named device variable. The
 * constructor makes the instance its own DataContext, so the XAML binds straight to these
 * properties. Each property setter calls Changed only when the value really differs, and Category
 * attributes group the properties in the Xceed property grid. A value assigned to ReadValue is
 * looked up in RunColor to pick a background colour. A click sends true to WriteVariable through
 * OnWrite and then, 200 ms later, false, which makes a short pulse.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Xceed.Wpf.Toolkit.PropertyGrid.Editors;

namespace ObjectLibrary
{
    /// <summary>
    /// Interaction logic for PlcButton.xaml
    /// </summary>
    public partial class PlcButton : ControlBase
    {
        /// <summary>
        /// Setting DataContext to the instance lets bindings in the XAML resolve against these
        /// properties. Typ takes the runtime type name, so a subclass would report its own name
        /// rather than PlcButton.
        /// </summary>
        public PlcButton()
        {
            InitializeComponent();
            DataContext = this;
            Typ = GetType().Name;
        }

        /// <summary>
        /// Typ is read-only outside the class: it is set once in the constructor and shown under
        /// Information in the grid.
        /// </summary>
        private string _Typ;
        [Category("Information")]
        public string Typ
        {
            get { return _Typ; }
            private set
            {
                // Every setter in this class follows this pattern. It compares with the current
                // value and calls Changed with the property name only on a real change, so
                // assigning the same value twice notifies once.
                if (Typ != value)
                {
                    _Typ = value;
                    Changed("Typ");
                }
            }
        }

        /// <summary>
        /// The default size is 140 by 30 units; LeftShift, TopShift and ZIndex below start at 0.
        /// </summary>
        private double _ObjectWidth = 140;
        [Category("Appearance")]
        public double ObjectWidth
        {
            get { return _ObjectWidth; }
            set
            {
                if (ObjectWidth != value)
                {
                    _ObjectWidth = value;
                    Changed("ObjectWidth");
                }
            }
        }

        private double _ObjectHeight = 30;
        [Category("Appearance")]
        public double ObjectHeight
        {
            get { return _ObjectHeight; }
            set
            {
                if (ObjectHeight != value)
                {
                    _ObjectHeight = value;
                    Changed("ObjectHeight");
                }
            }
        }

        private double _LeftShift;
        [Category("Appearance")]
        public double LeftShift
        {
            get { return _LeftShift; }
            set
            {
                if (LeftShift != value)
                {
                    _LeftShift = value;
                    Changed("LeftShift");
                }
            }
        }

        private double _TopShift;
        [Category("Appearance")]
        public double TopShift
        {
            get { return _TopShift; }
            set
            {
                if (TopShift != value)
                {
                    _TopShift = value;
                    Changed("TopShift");
                }
            }
        }

        private int _ZIndex;
        [Category("Appearance")]
        public int ZIndex
        {
            get { return _ZIndex; }
            set
            {
                if (ZIndex != value)
                {
                    _ZIndex = value;
                    Changed("ZIndex");
                }
            }
        }


        /// <summary>
        /// The background defaults to white and the text to black. ReadValue also overwrites
        /// BackColor whenever RunColor holds a matching entry.
        /// </summary>
        private Color _BackColor = Color.FromRgb(255,255,255);
        [Category("Appearance")]
        public Color BackColor
        {
            get { return _BackColor; }
            set
            {
                if (BackColor != value)
                {
                    _BackColor = value;
                    Changed("BackColor");
                }
            }
        }

        private Color _ForeColor = Color.FromRgb(0, 0, 0);
        [Category("Appearance")]
        public Color ForeColor
        {
            get { return _ForeColor; }
            set
            {
                if (ForeColor != value)
                {
                    _ForeColor = value;
                    Changed("ForeColor");
                }
            }
        }

        private FontFamily _Font_Family = new FontFamily("Segoe UI");
        [Category("Appearance")]
        public FontFamily Font_Family
        {
            get { return _Font_Family; }
            set
            {
                if (Font_Family != value)
                {
                    _Font_Family = value;
                    Changed("Font_Family");
                }
            }
        }

        private double _Font_Size = 12;
        [Category("Appearance")]
        public double Font_Size
        {
            get { return _Font_Size; }
            set
            {
                if (Font_Size != value)
                {
                    _Font_Size = value;
                    Changed("Font_Size");
                }
            }
        }


        /// <summary>
        /// Font_Style and Font_Weight are left at their struct defaults until set; no explicit
        /// style or weight is chosen here.
        /// </summary>
        private FontStyle _Font_Style;
        [Category("Appearance")]
        public FontStyle Font_Style
        {
            get { return _Font_Style; }
            set
            {
                if (Font_Style != value)
                {
                    _Font_Style = value;
                    Changed("Font_Style");
                }
            }
        }


        private FontWeight _Font_Weight;
        [Category("Appearance")]
        public FontWeight Font_Weight
        {
            get { return _Font_Weight; }
            set
            {
                if (Font_Weight != value)
                {
                    _Font_Weight = value;
                    Changed("Font_Weight");
                }
            }
        }


        /// <summary>
        /// The border is opaque black and one unit thick by default.
        /// </summary>
        private Color _Border_Color = Color.FromArgb(255, 0, 0, 0);
        [Category("Appearance")]
        public Color Border_Color
        {
            get { return _Border_Color; }
            set
            {
                if (Border_Color != value)
                {
                    _Border_Color = value;
                    Changed("Border_Color");
                }
            }
        }


        private int _Border_Thickness = 1;
        [Category("Appearance")]
        public int Border_Thickness
        {
            get { return _Border_Thickness; }
            set
            {
                if (Border_Thickness != value)
                {
                    _Border_Thickness = value;
                    Changed("Border_Thickness");
                }
            }
        }

        private HorizontalAlignment _Horizontal = HorizontalAlignment.Center;
        [Category("Layout")]
        public HorizontalAlignment Horizontal
        {
            get { return _Horizontal; }
            set
            {
                if (Horizontal != value)
                {
                    _Horizontal = value;
                    Changed("Horizontal");
                }
            }
        }

        private VerticalAlignment _Vertical = VerticalAlignment.Center;
        [Category("Layout")]
        public VerticalAlignment Vertical
        {
            get { return _Vertical; }
            set
            {
                if (Vertical != value)
                {
                    _Vertical = value;
                    Changed("Vertical");
                }
            }
        }


        private string _Text = "Text";
        [Category("Layout")]
        public string Text
        {
            get { return _Text; }
            set
            {
                if (Text != value)
                {
                    _Text = value;
                    Changed("Text");
                }
            }
        }


        /// <summary>
        /// Each control starts with its own new Device, and Button_Click passes this instance in
        /// both write events.
        /// </summary>
        private Device _Device = new Device();
        [Category("Communication")]
        public Device Device
        {
            get { return _Device; }
            set
            {
                if (Device != value)
                {
                    _Device = value;
                    Changed("Device");
                }
            }
        }

        /// <summary>
        /// ReadVariable is stored and reported through Changed; nothing in this class reads it.
        /// </summary>
        private string _ReadVariable = "";
        [Category("Communication")]
        public string ReadVariable
        {
            get { return _ReadVariable; }
            set
            {
                if (ReadVariable != value)
                {
                    _ReadVariable = value;
                    Changed("ReadVariable");
                }
            }
        }

        /// <summary>
        /// Button_Click writes only when this value is not the empty string, so with the default ""
        /// a click sends nothing.
        /// </summary>
        private string _WriteVariable = "";
        [Category("Communication")]
        public string WriteVariable
        {
            get { return _WriteVariable; }
            set
            {
                if (WriteVariable != value)
                {
                    _WriteVariable = value;
                    Changed("WriteVariable");
                }
            }
        }

        /// <summary>
        /// UserLevel is passed as userLevel in both write events and defaults to UserLevels.None.
        /// </summary>
        private UserLevels _UserLevel = UserLevels.None;
        [Category("Communication")]
        public UserLevels UserLevel
        {
            get { return _UserLevel; }
            set
            {
                if (UserLevel != value)
                {
                    _UserLevel = value;
                    Changed("UserLevel");
                }
            }
        }

        /// <summary>
        /// ReadValue starts as an empty string and is hidden from the grid by Browsable(false).
        /// </summary>
        private object _ReadValue="";
        [Category("Communication")]
        [Browsable(false)]
        public object ReadValue
        {
            get { return _ReadValue; }
            set
            {
                // Because the type is object, this is a reference comparison: a freshly boxed
                // number equal to the stored one still counts as a change and raises Changed
                // again.
                if (ReadValue != value)
                {
                    _ReadValue = value;
                    try
                    {
                        // Convert.ToInt32 rounds a fractional value to the nearest even integer
                        // (2.5 becomes 2, 2.6 becomes 3) and turns true into 1. If no entry
                        // matches, BackColor keeps its previous value.
                        if (RunColor.Where(x => x.Value == Convert.ToInt32(value)).Any())
                        {
                            // Single throws when two entries share the same Value. That exception,
                            // like a failed conversion of a non-numeric string such as the initial
                            // "", lands in the empty catch and leaves BackColor unchanged.
                            ValueColor valueColor = RunColor.Where(x => x.Value == Convert.ToInt32(value)).Single();
                            BackColor = valueColor.Color;
                        }
                    }
                    catch { }
                    // Changed is called after the try block, so it fires even when the colour
                    // lookup failed.
                    Changed("ReadValue");
                }
            }
        }

        /// <summary>
        /// RunColor is edited through the grid's collection editor. Replacing the list calls no
        /// Changed, and its entries take effect only on the next ReadValue assignment.
        /// </summary>
        private List<ValueColor> _RunColor = new List<ValueColor>();
        [Category("Communication")]
        [Editor(typeof(CollectionEditor), typeof(CollectionEditor))]
        public List<ValueColor> RunColor
        {
            get { return _RunColor; }
            set
            {
                if (RunColor != value)
                    _RunColor = value;
            }
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            if (WriteVariable != string.Empty)
            {
                // The first event writes true at once; the matching false follows after a 200 ms
                // delay.
                OnWrite(new WriteDataChangeEvent { device = Device, Value = true, VariableName = WriteVariable, userLevel = UserLevel });
                // The continuation runs after the click handler has returned, so the handler does
                // not block. When it runs it reads Device, WriteVariable and UserLevel again, so
                // changing them within the 200 ms changes where and how the false value is
                // written.
                Task.Delay(200).ContinueWith(_ =>
                {
                    OnWrite(new WriteDataChangeEvent { device = Device, Value = false, VariableName = WriteVariable, userLevel = UserLevel });
                });
            }
        }
    }
}
