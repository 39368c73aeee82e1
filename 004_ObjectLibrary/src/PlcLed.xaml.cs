/*
 * Holds the editable settings of an indicator whose fill follows a device reading. Each property
 * is grouped by Category for a property grid. Each setter except the one for RunColor stores the
 * new value and calls Changed with the property name only when the value differs. A reading
 * assigned to ReadValue is looked up in the RunColor table, and a match is written to BackColor,
 * so the fill tracks the device value.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Media;
using Xceed.Wpf.Toolkit.PropertyGrid.Editors;

namespace ObjectLibrary
{
    public partial class PlcLed : ControlBase
    {
        private string _Typ;
        private double _ObjectWidth = 30;
        private double _ObjectHeight = 30;
        private double _LeftShift;
        private double _TopShift;
        private int _ZIndex;
        /// <summary>
        /// FromRgb gives full alpha, so this is the same opaque black as the ARGB border default.
        /// </summary>
        private Color _BackColor = Color.FromRgb(0, 0, 0);
        private Color _Border_Color = Color.FromArgb(255, 0, 0, 0);
        private int _Border_Thickness = 1;
        /// <summary>
        /// Each new instance starts with its own Device object rather than sharing one.
        /// </summary>
        private Device _Device = new Device();
        private string _ReadVariable = "";
        private string _WriteVariable = "";
        private object _ReadValue = "";
        /// <summary>
        /// Maps integer readings to fill colors; while it is empty, readings leave BackColor
        /// unchanged.
        /// </summary>
        private List<ValueColor> _RunColor = new List<ValueColor>();

        public PlcLed()
        {
            InitializeComponent();
            // Using the control itself as DataContext lets the XAML bindings read these properties
            // directly.
            DataContext = this;
            // GetType() returns the runtime type, so a class derived from this one reports its own
            // name; outside code cannot change Typ because the setter is private.
            Typ = GetType().Name;
        }

        [Category("Information")]
        public string Typ
        {
            get { return _Typ; }
            private set
            {
                if (Typ != value)
                {
                    _Typ = value;
                    Changed("Typ");
                }
            }
        }

        [Category("Appearance")]
        public double ObjectWidth
        {
            get { return _ObjectWidth; }
            set
            {
                // For doubles, NaN never equals itself, so assigning NaN calls Changed on every
                // assignment.
                if (ObjectWidth != value)
                {
                    _ObjectWidth = value;
                    Changed("ObjectWidth");
                }
            }
        }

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

        [Category("Communication")]
        public Device Device
        {
            get { return _Device; }
            set
            {
                // Compared by reference, so assigning a different Device object counts as a change
                // even when its contents match.
                if (!ReferenceEquals(Device, value))
                {
                    _Device = value;
                    Changed("Device");
                }
            }
        }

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

        [Category("Communication")]
        [Browsable(false)]
        public object ReadValue
        {
            get { return _ReadValue; }
            set
            {
                // A reading passed as a separately boxed value never shares a reference with the
                // last one, so repeated equal readings still run the color lookup below.
                if (!ReferenceEquals(ReadValue, value))
                {
                    _ReadValue = value;
                    // Convert.ToInt32 rounds a numeric reading to the nearest integer, with halves
                    // going to even: 1.6 gives 2 and 2.5 also gives 2. With entries {0: grey, 1:
                    // green}, a reading of 1 turns BackColor green, while 3 matches nothing and
                    // the last color stays. When Values repeat, the first entry wins.
                    if (RunColor.Any(x => x.Value == Convert.ToInt32(value)))
                    {
                        ValueColor valueColor = RunColor.First(x => x.Value == Convert.ToInt32(value));
                        // Going through the BackColor setter raises its change notification before
                        // the one for ReadValue.
                        BackColor = valueColor.Color;
                    }
                    Changed("ReadValue");
                }
            }
        }

        [Category("Communication")]
        [Editor(typeof(CollectionEditor), typeof(CollectionEditor))]
        public List<ValueColor> RunColor
        {
            // Neither replacing nor editing this list calls Changed; the Editor attribute gives it
            // a collection editor in the property grid.
            get { return _RunColor; }
            set { _RunColor = value; }
        }
    }
}
