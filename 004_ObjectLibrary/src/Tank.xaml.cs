/*
 * Holds the settings of one on-screen tank element as properties grouped for a property grid, and
 * picks its background from a value-to-colour table. A setter writes its field and calls Changed
 * with its own name only when the new value differs from the old one. The constructor binds the
 * element's XAML to the instance and stores its type name. A write to ReadValue searches RunColor
 * for an entry with the same number and, if one exists, sets BackColor, so Changed fires for
 * BackColor first and ReadValue second.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ObjectLibrary
{
    public partial class Tank
    {
        public Tank()
        {
            InitializeComponent();
            // Binds the element to itself, so the XAML bindings resolve against the properties
            // below.
            DataContext = this;
            // The runtime type name, e.g. "Tank"; with a private setter, this constructor is the
            // only writer.
            Typ = GetType().Name;
        }

        private string _Typ;
        /// <summary>
        /// A new tank measures 30 by 30 and sits unshifted.
        /// </summary>
        private double _ObjectWidth = 30, _ObjectHeight = 30, _LeftShift, _TopShift;
        /// <summary>
        /// FromRgb sets alpha to 255, so the starting background is opaque white.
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
                // Compared before clamping: at 360, a write of 500 passes this check, is stored as
                // 360 again and still calls Changed.
                if (Rotation != value)
                {
                    // Out-of-range angles are cut off, not wrapped: 370 turns into 360, -10 into
                    // 0.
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
            get => _ReadVariable;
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
                // With object on both sides this is a reference comparison, so a freshly boxed
                // value equal to the current one still goes through.
                if (ReadValue != value)
                {
                    _ReadValue = value;
                    // Convert.ToInt32 rounds halves to even (4.5 gives 4, 5.5 gives 6), maps null
                    // to 0 and throws FormatException for text that is not a number; an empty
                    // RunColor means the predicate never runs and no conversion happens.
                    if (RunColor.Any(x => (x.Value == Convert.ToInt32(value))))
                    {
                        // Of duplicate Values in the table the first one counts. If nothing matches,
                        // the colour is left as it was.
                        var valueColor = RunColor.First(x => (x.Value == Convert.ToInt32(value)));
                        // Set through the property so the new colour is announced as well.
                        BackColor = valueColor.Color;
                    }
                    Changed("ReadValue");
                }
            }
        }

        /// <summary>
        /// Gives the property grid the Xceed toolkit collection editor for the table entries.
        /// </summary>
        [System.ComponentModel.Category("Communication")]
        [System.ComponentModel.Editor(typeof(Xceed.Wpf.Toolkit.PropertyGrid.Editors.CollectionEditor), typeof(Xceed.Wpf.Toolkit.PropertyGrid.Editors.CollectionEditor))]
        public List<ValueColor> RunColor
        {
            get => _RunColor;
            // A new list is stored without calling Changed.
            set => _RunColor = value;
        }
    }
}
