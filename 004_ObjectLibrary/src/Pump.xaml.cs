/*
 * Drives a device-linked symbol whose fill comes from a value-to-colour list and which flashes red
 * while an error flag is true. Setting ReadValue converts it to int and, when RunColor holds that
 * value, copies the matching entry's colour into BackColor. Setting ReadErrorValue converts it to
 * bool and starts or stops a DispatcherTimer that swaps BackColor with red every 500 ms, keeping
 * the replaced colour in color. Every setter ignores an equal value and otherwise stores the new
 * one and passes its name to Changed. The control is its own DataContext, so path-only bindings in
 * the markup reach these properties.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using System.Xml.Schema;
using System.Xml.Serialization;
using System.Xaml;

using System.Windows;
using System.Windows.Media;
using System.Windows.Controls;

namespace ObjectLibrary
{
    public partial class Pump : ControlBase
    {
        #region member variables
        string _Typ;
        double _LeftShift;
        double _TopShift;
        int _ZIndex;

        /// <summary>
        /// The symbol draws at 30 by 30 until ObjectWidth or ObjectHeight is changed.
        /// </summary>
        double _ObjectWidth = 30;
        double _ObjectHeight = 30;
        Color _BackColor = Color.FromRgb(255, 255, 255);
        int _Rotation = 0;

        Device _Device = new Device();
        string _ReadVariable = "";
        string _ReadError = "";

        /// <summary>
        /// These start as empty strings; a first boxed value differs by reference, so it always
        /// goes through the setter logic.
        /// </summary>
        object _ReadValue = "";
        object _ReadErrorValue = "";
        /// <summary>
        /// The list starts empty, and while it has no entries ReadValue never alters BackColor.
        /// </summary>
        List<ValueColor> _RunColor = new List<ValueColor>();
        #endregion

        /// <summary>
        /// Sets up the fault blink timer, which only runs while ReadErrorValue is true. color is
        /// seeded with the initial white; a stop restores it only after a red tick.
        /// </summary>
        public Pump()
        {
            InitializeComponent();
            this.DataContext = this;
            Typ = this.GetType().Name;

            // There is one swap per tick, so red and the saved colour each show for half of a 1 s
            // cycle.
            timer.Interval = TimeSpan.FromMilliseconds(500);
            timer.Tick += Timer_Tick;
            color = BackColor;
        }

        /// <summary>
        /// Ticks arrive on the dispatcher thread that created the timer, so the handler can set
        /// BackColor directly.
        /// </summary>
        private System.Windows.Threading.DispatcherTimer timer = new System.Windows.Threading.DispatcherTimer();
        private void Timer_Tick(object sender, EventArgs e)
        {
            // Trace: BackColor is blue; tick one stores blue and shows red, and tick two shows
            // blue again. Only red is tested, so if a RunColor entry maps to red, the next tick
            // replaces it with the last saved colour.
            if (BackColor != Colors.Red)
            {
                color = BackColor;
                BackColor = Colors.Red;
            }
            else
            {
                BackColor = color;
            }
        }

        /// <summary>
        /// Holds the last non-red colour recorded by a tick, which is read back when blinking
        /// stops.
        /// </summary>
        private Color color;

        #region member control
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

        [Category("Layout")]
        public int Rotation
        {
            get { return _Rotation; }
            set
            {
                if (Rotation != value)
                {
                    // Values past either end are pinned, not wrapped: 450 becomes 360 and -90
                    // becomes 0. The check above uses the raw value, so 450 while at 360 still
                    // calls Changed.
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


        [Category("Communication")]
        public Device Device
        {
            get { return _Device; }
            set
            {
                if (this.Device != value)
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
        public string ReadError
        {
            get { return _ReadError; }
            set
            {
                if (ReadError != value)
                {
                    _ReadError = value;
                    Changed("ReadError");
                }
            }
        }

        [Category("Communication"), Browsable(false)]
        public object ReadValue
        {
            get { return _ReadValue; }
            set
            {
                // The operands are object, so != tests references: two boxed 7s from separate
                // reads count as different and rerun the lookup.
                if (ReadValue != value)
                {
                    // The value is stored before conversion. A string that is not an integer makes
                    // Convert.ToInt32 throw with the new value already kept and Changed skipped.
                    _ReadValue = value;

                    // Convert.ToInt32 rounds halves to even, so 1.5 and 2.5 both give 2, and it
                    // maps null to 0. A null RunColor makes Any throw.
                    if (RunColor.Any(x => x.Value == Convert.ToInt32(value)))
                    {
                        // If more than one entry has this Value, the first one counts.
                        ValueColor valueColor = RunColor.First(x => x.Value == Convert.ToInt32(value));
                        BackColor = valueColor.Color;
                    }

                    Changed("ReadValue");
                }
            }
        }
        [Category("Communication"), Browsable(false)]
        public object ReadErrorValue
        {
            get { return _ReadErrorValue; }
            set
            {
                if (ReadErrorValue != value)
                {
                    _ReadErrorValue = value;

                    // Non-zero numbers and "True" in any case give true; null and 0 give false and
                    // stop the timer. Other strings throw after the field is stored.
                    if (Convert.ToBoolean(ReadErrorValue))
                    {
                        timer.Start();
                    }
                    else
                    {
                        timer.Stop();
                        // Restores the saved colour when the timer stopped during the red phase;
                        // a colour set by ReadValue without a blink stays.
                        if (BackColor == Colors.Red)
                            BackColor = color;
                    }

                    Changed("ReadErrorValue");
                }
            }
        }
        [Category("Communication"), Editor(typeof(Xceed.Wpf.Toolkit.PropertyGrid.Editors.CollectionEditor), typeof(Xceed.Wpf.Toolkit.PropertyGrid.Editors.CollectionEditor))]
        public List<ValueColor> RunColor
        {
            get { return _RunColor; }
            // There is no Changed call here, so a replaced list is not announced; ReadValue
            // searches whichever list is current at its next change.
            set { _RunColor = value; }
        }
        #endregion
    }
}
