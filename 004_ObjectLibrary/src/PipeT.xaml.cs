/*
 * Defines a WPF pipe control whose properties are sorted into categories for a property grid and
 * bound from its XAML. Apart from RunColor's, each setter raises Changed only if the value really
 * changes. Values written to ReadValue are turned into integers and looked up in the RunColor
 * list, and the first matching entry's colour becomes BackColor, so live data decides how the
 * control is painted.
 */
using System.ComponentModel;
using System.Linq;
using System.Windows.Media;

namespace ObjectLibrary
{
    /// <summary>
    /// Interaktionslogik für PipeT.xaml
    /// </summary>
    public partial class PipeT : ControlBase
    {
        public PipeT()
        {
            InitializeComponent();
            // Using the control as its own DataContext lets the XAML bind straight to the
            // properties in this class.
            DataContext = this;
            // Typ is filled once with the runtime type name, "PipeT" here or a subclass's name,
            // and can't be changed from outside.
            Typ = GetType().Name;
        }

        #region Properties

        private string _Typ;
        [Category("Information")]
        public string Typ
        {
            get => _Typ;
            private set { if (Typ != value) { _Typ = value; Changed("Typ"); } }
        }

        /// <summary>
        /// The control starts as a 30 by 30 square.
        /// </summary>
        private double _ObjectWidth = 30;
        [Category("Appearance")]
        public double ObjectWidth
        {
            get => _ObjectWidth;
            set { if (ObjectWidth != value) { _ObjectWidth = value; Changed("ObjectWidth"); } }
        }

        private double _ObjectHeight = 30;
        [Category("Appearance")]
        public double ObjectHeight
        {
            get => _ObjectHeight;
            set { if (ObjectHeight != value) { _ObjectHeight = value; Changed("ObjectHeight"); } }
        }

        private double _LeftShift;
        [Category("Appearance")]
        public double LeftShift
        {
            get => _LeftShift;
            set { if (LeftShift != value) { _LeftShift = value; Changed("LeftShift"); } }
        }

        private double _TopShift;
        [Category("Appearance")]
        public double TopShift
        {
            get => _TopShift;
            set { if (TopShift != value) { _TopShift = value; Changed("TopShift"); } }
        }

        private int _ZIndex;
        [Category("Appearance")]
        public int ZIndex
        {
            get => _ZIndex;
            set { if (ZIndex != value) { _ZIndex = value; Changed("ZIndex"); } }
        }

        private Color _BackColor = Color.FromRgb(255, 255, 255);
        [Category("Appearance")]
        public Color BackColor
        {
            get => _BackColor;
            set { if (BackColor != value) { _BackColor = value; Changed("BackColor"); } }
        }

        private int _Rotation = 0;
        [Category("Layout")]
        public int Rotation
        {
            get => _Rotation;
            set
            {
                if (Rotation != value)
                {
                    // The angle is clamped into 0 to 360 rather than wrapped, so 370 is stored as
                    // 360 and -10 as 0, while 270 passes through.
                    if (value > 360)
                        _Rotation = 360;
                    else if (value < 0)
                        _Rotation = 0;
                    else
                        _Rotation = value;

                    Changed("Rotation");
                }
            }
        }
        private Device _Device = new Device();
        [Category("Communication")]
        public Device Device
        {
            get => _Device;
            // Because the check is by reference, swapping in another Device with the same contents
            // raises Changed anyway.
            set { if (!ReferenceEquals(Device, value)) { _Device = value; Changed("Device"); } }
        }

        private string _ReadVariable = "";
        [Category("Communication")]
        public string ReadVariable
        {
            get { return _ReadVariable; }
            set { if (ReadVariable != value) { _ReadVariable = value; Changed("ReadVariable"); } }
        }

        private object _ReadValue = "";
        [Category("Communication")]
        [Browsable(false)]
        public object ReadValue
        {
            get { return _ReadValue; }
            set
            {
                if (ReadValue != value)
                {
                    _ReadValue = value;

                    // Convert.ToInt32 produces the key, so the int 7, the long 7 and the string
                    // "7" all find an entry whose Value is 7. A non-numeric string throws
                    // FormatException after _ReadValue has been stored, so no ReadValue
                    // notification follows.
                    if (RunColor.Any(x => x.Value == System.Convert.ToInt32(value)))
                    {
                        // When more than one entry has the same Value, the first one counts. With
                        // no match, BackColor keeps its previous colour.
                        var valueColor = RunColor.First(x => x.Value == System.Convert.ToInt32(value));
                        // When the colour differs, this raises Changed("BackColor") before
                        // ReadValue's own notification below.
                        BackColor = valueColor.Color;
                    }

                    Changed("ReadValue");
                }
            }
        }

        /// <summary>
        /// The setter swaps the list in silently, without Changed, and the Xceed CollectionEditor
        /// handles editing its entries in the property grid. An empty list means ReadValue never
        /// alters BackColor.
        /// </summary>
        private System.Collections.Generic.List<ValueColor> _RunColor = new System.Collections.Generic.List<ValueColor>();
        [Category("Communication")]
        [Editor(typeof(Xceed.Wpf.Toolkit.PropertyGrid.Editors.CollectionEditor),
        typeof(Xceed.Wpf.Toolkit.PropertyGrid.Editors.CollectionEditor))]
        public System.Collections.Generic.List<ValueColor> RunColor
        {
            get { return _RunColor; }
            set { _RunColor = value; }
        }

        #endregion
    }
}
