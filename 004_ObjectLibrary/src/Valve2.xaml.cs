/*
 * Holds the settings of a valve element for a property grid, recolours it from the RunColor table
 * when ReadValue is written, and blinks it red while ReadErrorValue converts to true. Setters
 * store a value and call Changed only when it differs from the current one. A DispatcherTimer
 * flips BackColor between red and the colour kept in the color field every 500 ms; ReadErrorValue
 * starts and stops that timer and, on stopping, puts the kept colour back. The table and the blink
 * both write BackColor, and red doubles as the blink marker, so the two paths share that property
 * and the kept colour.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Threading;

namespace ObjectLibrary
{
    public partial class Valve2
    {
        DispatcherTimer timer = new DispatcherTimer();
        /// <summary>
        /// Last non-red background seen by the blink; seeded with the default white in the
        /// constructor and read back when the blink ends in its red phase.
        /// </summary>
        System.Windows.Media.Color color;

        public Valve2()
        {
            InitializeComponent();
            // Makes the valve its own binding source for the XAML.
            DataContext = this;
            // Runtime type name, e.g. "Valve2"; only this constructor writes it.
            Typ = GetType().Name;

            // One tick per phase, so a full red-and-back cycle takes one second.
            timer.Interval = TimeSpan.FromMilliseconds(500);
            timer.Tick += Timer_Tick;
            // The timer is not started here; only a true ReadErrorValue starts it.
            color = BackColor;
        }

        /// <summary>
        /// Each tick toggles: a non-red background is saved and replaced by red, and a red one is
        /// replaced by the saved colour. Any red BackColor counts as the red phase, including a red
        /// set from RunColor. A table colour written during the red phase is not red, so the next
        /// tick saves it instead of the older one.
        /// </summary>
        void Timer_Tick(object sender, EventArgs e)
        {
            if (BackColor != System.Windows.Media.Colors.Red)
            {
                color = BackColor;
                BackColor = System.Windows.Media.Colors.Red;
            }
            else
                BackColor = color;
        }
        
        private string _Typ;
        private double _ObjectWidth = 30, _ObjectHeight = 30, _LeftShift, _TopShift;
        /// <summary>
        /// FromRgb gives full opacity, so the default background is opaque white.
        /// </summary>
        private System.Windows.Media.Color _BackColor = System.Windows.Media.Color.FromRgb(0xFF, 0xFF, 0xFF);
        private int _Rotation = 0, _ZIndex;
        private Device _Device = new Device();
        private string _ReadVariable = "";
        private string _ReadError = "";
        private object _ReadValue = "";
        private object _ReadErrorValue = "";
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
                if (Rotation != value)
                {
                    // Clamps rather than wraps: 400 becomes 360 and -30 becomes 0; the check above
                    // uses the unclamped value, so 400 at 360 calls Changed again.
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
        public string ReadError
        {
            get => _ReadError;
            set
            {
                if (ReadError != value)
                {
                    _ReadError = value;
                    Changed("ReadError");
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
                // Object on both sides makes this a reference comparison, so a newly boxed equal
                // number still counts as a change.
                if (ReadValue != value)
                {
                    _ReadValue = value;
                    // Convert.ToInt32 rounds halves to even (2.5 gives 2), maps null to 0 and
                    // throws FormatException for non-numeric text; with an empty table the
                    // predicate never runs.
                    if (RunColor.Any(x => (x.Value == Convert.ToInt32(value))))
                    {
                        // Of equal table values the first one counts. With no match, the colour
                        // stays.
                        var valueColor = RunColor.First(x => (x.Value == Convert.ToInt32(value)));
                        BackColor = valueColor.Color;
                    }
                    Changed("ReadValue");
                }
            }
        }

        [System.ComponentModel.Category("Communication")]
        [System.ComponentModel.Browsable(false)]
        public object ReadErrorValue
        {
            get => _ReadErrorValue;
            set
            {
                if (ReadErrorValue != value)
                {
                    _ReadErrorValue = value;
                    
                    // Convert.ToBoolean gives true for "True" text or any non-zero number and
                    // false for null or zero; empty or other non-boolean text throws
                    // FormatException.
                    if (Convert.ToBoolean(ReadErrorValue))
                    {
                        // The first tick comes 500 ms after Start, so the background turns red
                        // half a second after the error appears.
                        timer.Start();
                    }
                    else
                    {
                        // Stopping first means no later tick can flip the colour after the restore
                        // below.
                        timer.Stop();
                        // Restores the colour saved by the last red tick when the blink left
                        // BackColor red. A table colour set while not flashing stays.
                        if (BackColor == System.Windows.Media.Colors.Red)
                            BackColor = color;
                    }

                    Changed("ReadErrorValue");
                }
            }
        }

        [System.ComponentModel.Category("Communication")]
        [System.ComponentModel.Editor(typeof(Xceed.Wpf.Toolkit.PropertyGrid.Editors.CollectionEditor), typeof(Xceed.Wpf.Toolkit.PropertyGrid.Editors.CollectionEditor))]
        public List<ValueColor> RunColor
        {
            get => _RunColor;
            // Replacing the list calls no Changed, unlike the other setters.
            set => _RunColor = value;
        }
    }
}
