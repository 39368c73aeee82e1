/*
 * Holds the settings of one on-screen sensor element as properties grouped for a property grid,
 * and recolours the element from a value table. Each setter stores its value and calls Changed
 * with the property name only when the value differs, so setting the same value twice raises
 * nothing. The constructor makes the element its own binding source and records its type name.
 * Writing ReadValue looks the value up in RunColor and, on a match, sets BackColor, which calls
 * Changed for BackColor before Changed for ReadValue.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ObjectLibrary
{
    public partial class Sensor
    {
        public Sensor()
        {
            InitializeComponent();
            // Makes the element its own binding source, so the bindings in its XAML read these
            // properties directly.
            DataContext = this;
            // Records the runtime type name, e.g. "Sensor"; the setter is private, so this is the
            // only place the value is set.
            Typ = GetType().Name;
        }

        private string _Typ;
        /// <summary>
        /// Every sensor starts at 30 by 30 with no shift.
        /// </summary>
        private double _ObjectWidth = 30, _ObjectHeight = 30, _LeftShift, _TopShift;
        /// <summary>
        /// FromRgb gives full opacity, so the default background is opaque white.
        /// </summary>
        private System.Windows.Media.Color _BackColor = System.Windows.Media.Color.FromRgb(0xFF, 0xFF, 0xFF);
        private int _Rotation = 0, _ZIndex;
        private Device _Device = new Device();
        private string _ReadVariable = "";
        private object _ReadValue = "";
        private List<ValueColor> _RunColor = new List<ValueColor>();


        [System.ComponentModel.Category("Information")]
        public string Typ
        {
            get => _Typ;
            private set
            {
                if (Typ != value)
                {
                    _Typ = value;
                    Changed("Typ");
                }
            }
        }

        [System.ComponentModel.Category("Appearance")]
        public double ObjectWidth
        {
            get => _ObjectWidth;
            set
            {
                if (ObjectWidth != value)
                {
                    _ObjectWidth = value;
                    Changed("ObjectWidth");
                }
            }
        }

        [System.ComponentModel.Category("Appearance")]
        public double ObjectHeight
        {
            get => _ObjectHeight;
            set
            {
                if (ObjectHeight != value)
                {
                    _ObjectHeight = value;
                    Changed("ObjectHeight");
                }
            }
        }

        [System.ComponentModel.Category("Appearance")]
        public double LeftShift
        {
            get => _LeftShift;
            set
            {
                if (LeftShift != value)
                {
                    _LeftShift = value;
                    Changed("LeftShift");
                }
            }
        }

        [System.ComponentModel.Category("Appearance")]
        public double TopShift
        {
            get => _TopShift;
            set
            {
                if (TopShift != value)
                {
                    _TopShift = value;
                    Changed("TopShift");
                }
            }
        }

        [System.ComponentModel.Category("Appearance")]
        public int ZIndex
        {
            get => _ZIndex;
            set
            {
                if (ZIndex != value)
                {
                    _ZIndex = value;
                    Changed("ZIndex");
                }
            }
        }

        [System.ComponentModel.Category("Appearance")]
        public System.Windows.Media.Color BackColor
        {
            get => _BackColor;
            set
            {
                if (BackColor != value)
                {
                    _BackColor = value;
                    Changed("BackColor");
                }
            }
        }

        [System.ComponentModel.Category("Layout")]
        public int Rotation
        {
            get => _Rotation;
            set
            {
                // The change check uses the raw value: with Rotation already at 360, setting 400
                // still passes, is clamped back to 360 and calls Changed again.
                if (Rotation != value)
                {
                    // Clamps to the range 0 to 360 instead of wrapping: 400 becomes 360 and -30
                    // becomes 0.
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

        [System.ComponentModel.Category("Communication")]
        public Device Device
        {
            get => _Device;
            set
            {
                if (Device != value)
                {
                    _Device = value;
                    Changed("Device");
                }
            }
        }

        [System.ComponentModel.Category("Communication")]
        public string ReadVariable
        {
            get { return this._ReadVariable; }
            set
            {
                if (ReadVariable != value)
                {
                    _ReadVariable = value;
                    Changed("ReadVariable");
                }
            }
        }

        [System.ComponentModel.Category("Communication")]
        [System.ComponentModel.Browsable(false)]
        public object ReadValue
        {
            get => _ReadValue;
            set
            {
                // Both sides are typed object, so this compares references; a newly boxed number
                // equal to the old one still counts as a change.
                if (ReadValue != value)
                {
                    _ReadValue = value;
                    // Convert.ToInt32 rounds fractions to even (2.5 gives 2, 3.5 gives 4), returns
                    // 0 for null and throws FormatException for non-numeric text; with an empty
                    // RunColor the predicate never runs, so nothing is converted.
                    if (RunColor.Any(x => (x.Value == Convert.ToInt32(value))))
                    {
                        // If two entries share a Value, the first one counts. With no match,
                        // BackColor keeps its current colour.
                        var valueColor = RunColor.First(x => (x.Value == Convert.ToInt32(value)));
                        // Goes through the BackColor setter so that the colour change is announced
                        // too.
                        BackColor = valueColor.Color;
                    }
                    Changed("ReadValue");
                }
            }
        }

        /// <summary>
        /// Lets the property grid edit the value-to-colour table with the collection editor from
        /// the Xceed toolkit.
        /// </summary>
        [System.ComponentModel.Category("Communication")]
        [System.ComponentModel.Editor(typeof(Xceed.Wpf.Toolkit.PropertyGrid.Editors.CollectionEditor), typeof(Xceed.Wpf.Toolkit.PropertyGrid.Editors.CollectionEditor))]
        public System.Collections.Generic.List<ValueColor> RunColor
        {
            get => this._RunColor;
            // Replacing the list calls no Changed, unlike the other setters.
            set => this._RunColor = value;
        }
    }
}
