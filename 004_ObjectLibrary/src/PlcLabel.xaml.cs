/*
 * Shows a device value as text on a label whose XAML binds to the control itself, because the
 * constructor makes the instance its own DataContext. As in the button, each setter calls Changed
 * with its name only when the value differs, and Category attributes group the properties in the
 * Xceed property grid. Assigning ReadValue converts the value to an integer and searches
 * ValueToText for the first entry with that Value, taking that entry's colour and text. An entry
 * with empty text, or an empty list, shows the number formatted with the Floating format string
 * instead. No write path exists here.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Xceed.Wpf.Toolkit.PropertyGrid.Editors;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Data;

namespace ObjectLibrary
{
    /// <summary>
    /// Interaction logic for PlcLabel.xaml
    /// </summary>
    public partial class PlcLabel : ControlBase
    {
        Binding myBinding = new Binding();
        public PlcLabel()
        {
            // Setting DataContext to the instance lets the XAML bindings resolve against these
            // properties. Typ receives the runtime type name, so a subclass would report its own
            // name.
            InitializeComponent();
            DataContext = this;
            Typ = GetType().Name;
        }

        private string _Typ;
        [Category("Information")]
        public string Typ
        {
            get { return _Typ; }
            private set
            {
                // Like every setter in this class, this one calls Changed only on a real change,
                // so repeating the same value notifies nothing.
                if (Typ != value)
                {
                    _Typ = value;
                    Changed("Typ");
                }
            }
        }

        /// <summary>
        /// The default size is 140 by 30 units; the shift and ZIndex values start at 0.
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
        /// BackColor starts white, but a matching ValueToText entry in the ReadValue setter
        /// replaces it.
        /// </summary>
        private Color _BackColor = Color.FromRgb(255, 255, 255);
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
        /// Font_Style and Font_Weight stay at their struct defaults until set.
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


        /// <summary>
        /// Border_Thickness defaults to 0, so the label shows no border unless one is set, unlike
        /// the button's default of 1.
        /// </summary>
        private int _Border_Thickness = 0;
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


        /// <summary>
        /// Text starts as "Text" and is overwritten by the ReadValue setter once a value arrives.
        /// </summary>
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
        /// Each label starts with its own new Device, which this class only stores and reports.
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
        /// Floating is the format string passed to double.ToString whenever the number itself is
        /// shown. For example, "F2" turns 3.14159 into "3.14", and the empty default gives the
        /// general format.
        /// </summary>
        private string _Floating = "";
        [Category("Communication")]
        public string Floating
        {
            get { return _Floating; }
            set
            {
                if (Floating != value)
                {
                    _Floating = value;
                    Changed("Floating");
                }
            }
        }

        /// <summary>
        /// ReadValue starts as an empty string and is hidden from the grid by Browsable(false).
        /// </summary>
        private object _ReadValue = "";
        [Category("Communication")]
        [Browsable(false)]
        public object ReadValue
        {
            get { return _ReadValue; }
            set
            {
                // This is a reference comparison on object, as in the button. Unlike the button,
                // this setter calls no Changed for ReadValue itself, so only the Text and
                // BackColor setters it triggers report changes.
                if (ReadValue != value)
                {
                    // The raw value is stored before any conversion. If Convert throws, for
                    // example on a non-numeric string, the exception leaves this setter with
                    // _ReadValue already updated and Text unchanged.
                    _ReadValue = value;
                    if (ValueToText.Count > 0)
                    {
                        // Entries are checked in list order and break stops at the first match, so
                        // with two entries of the same Value only the earlier one is used. When no
                        // entry matches, Text and BackColor keep their previous values.
                        foreach(ValueToText entry in ValueToText)
                        {
                            // Convert.ToInt32 rounds, so a read of 2.7 becomes 3 and matches an
                            // entry whose Value is 3; the conversion is repeated for every entry
                            // tried.
                            if(entry.Value == Convert.ToInt32(ReadValue))
                            {
                                BackColor = entry.Color;
                                // An entry with empty Text still supplies its colour but shows the
                                // number. With Floating "F1", a read of 2.7 is shown as "2.7" on
                                // the colour of the entry for 3.
                                if (entry.Text == string.Empty)
                                {
                                    Text = Convert.ToDouble(ReadValue).ToString(Floating);
                                }else
                                    Text = entry.Text;
                                break;
                            }
                        }
                    }else
                    {
                        // With no entries the value is only formatted, and BackColor is never
                        // changed.
                        Text = Convert.ToDouble(ReadValue).ToString(Floating);
                    }
                }
            }
        }

        /// <summary>
        /// ValueToText is edited through the grid's collection editor. Replacing the list calls no
        /// Changed, and its entries are read only on the next ReadValue assignment.
        /// </summary>
        private List<ValueToText> _ValueToText = new List<ValueToText>();
        [Category("Communication")]
        [Editor(typeof(CollectionEditor), typeof(CollectionEditor))]
        public List<ValueToText> ValueToText
        {
            get { return _ValueToText; }
            set
            {
                if (ValueToText != value)
                    _ValueToText = value;
            }
        }
    }
}
