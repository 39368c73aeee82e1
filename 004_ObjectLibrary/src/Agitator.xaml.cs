/*
 * Shows a device-linked element whose background colour comes from a value-to-colour table and
 * which blinks red while an error flag is set. A new ReadValue is converted to int and matched
 * against RunColor, and a match becomes BackColor. A new ReadErrorValue is converted to bool and
 * starts or stops a 500 ms DispatcherTimer whose ticks swap BackColor between red and the colour
 * kept in color. The setters share one pattern: skip an equal value, store the new one, then pass
 * the property name to Changed. The control is its own DataContext, so path-only bindings in the
 * markup read these properties.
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
    public partial class Agitator : ControlBase
    {
        #region member variables
        string _Typ;
        double _LeftShift;
        double _TopShift;
        int _ZIndex;

        /// <summary>
        /// The element is 30 by 30 units until ObjectWidth or ObjectHeight is set.
        /// </summary>
        double _ObjectWidth = 30;
        double _ObjectHeight = 30;
        Color _BackColor = Color.FromRgb(255, 255, 255);
        int _Rotation = 0;

        Device _Device = new Device();
        string _ReadVariable = "";
        string _ReadError = "";

        object _ReadValue = "";
        object _ReadErrorValue = "";
        /// <summary>
        /// The ReadValue setter searches this table; while it is empty, no value ever changes
        /// BackColor.
        /// </summary>
        List<ValueColor> _RunColor = new List<ValueColor>();
        #endregion

        /// <summary>
        /// Prepares the fault blink timer, which stays stopped until ReadErrorValue turns true.
        /// color starts as the initial white; stopping restores it only after a red tick.
        /// </summary>
        public Agitator()
        {
            InitializeComponent();
            this.DataContext = this;
            Typ = this.GetType().Name;

            // Each tick flips the colour once, so one full red-and-back cycle takes 1 s.
            timer.Interval = TimeSpan.FromMilliseconds(500);
            timer.Tick += Timer_Tick;
            color = BackColor;
        }

        /// <summary>
        /// A DispatcherTimer raises Tick on the dispatcher thread that created it, so Timer_Tick
        /// can assign BackColor without marshalling.
        /// </summary>
        private System.Windows.Threading.DispatcherTimer timer = new System.Windows.Threading.DispatcherTimer();
        private void Timer_Tick(object sender, EventArgs e)
        {
            // Example: BackColor is green; the first tick saves green in color and paints red, and
            // the second tick sees red and paints green again. If RunColor maps the current value
            // to red, a tick in that state paints the last saved colour instead.
            if (BackColor != Colors.Red)
            {
                color = BackColor;
                BackColor = Colors.Red;
            }
            else
                BackColor = color;
        }

        /// <summary>
        /// Holds the last non-red BackColor seen by a tick; ReadErrorValue reads it back when
        /// blinking stops.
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
                    // Out-of-range values are clamped, not wrapped: 400 is stored as 360 and -10
                    // as 0. The equality test above uses the raw value, so setting 400 while
                    // already at 360 still calls Changed.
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
                // With object operands this is a reference comparison, so two separately boxed 5s
                // count as different and the lookup runs again.
                if (ReadValue != value)
                {
                    // The field is stored before conversion. If Convert.ToInt32 throws, as it does
                    // for a string that is not an integer, the new value stays stored and Changed
                    // is not called.
                    _ReadValue = value;

                    // Convert.ToInt32 rounds halves to even, so 2.5 matches an entry with Value 2
                    // and 3.5 an entry with Value 4; null converts to 0. A null RunColor list
                    // makes Any throw.
                    if (RunColor.Any(x => x.Value == Convert.ToInt32(value)))
                    {
                        // With two entries sharing the Value, the first one counts.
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

                    // Convert.ToBoolean gives true for any non-zero number and for "True" in any
                    // case; null and 0 give false and stop the timer. Other strings throw after
                    // the field has been stored.
                    if (Convert.ToBoolean(ReadErrorValue))
                    {
                        timer.Start();
                    }
                    else
                    {
                        timer.Stop();
                        // Ends on the saved colour when the last tick left BackColor red; a colour
                        // set by ReadValue without a blink stays.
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
            // Replacing the list skips Changed, so nothing is announced; the next ReadValue change
            // searches the new list.
            set { _RunColor = value; }
        }
        #endregion
    }
}
