/*
 * A numeric field that shows a value read from a device and lets the user send new values, either
 * typed in and confirmed with Return or stepped with plus and minus buttons. Readings arrive
 * through ReadValue and are copied as text into Value, which the TextBox shows. Each write goes
 * out through OnWrite as a WriteDataChangeEvent, which carries Device, WriteVariable and UserLevel
 * and a value clamped to LimitL..LimitH. The Edit flag is shared between the input handlers and
 * ReadValue, so a reading does not overwrite what the user is typing. Properties are grouped by
 * Category for a property grid, and each setter calls Changed only on a real change.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace ObjectLibrary
{
    public partial class PlcNumericEdit : ControlBase
    {
        private string _Typ;
        private double _ObjectWidth = 140;
        private double _ObjectHeight = 30;
        private double _LeftShift;
        private double _TopShift;
        private int _ZIndex;
        private Color _BackColor = Color.FromRgb(255, 255, 255);
        private Color _ForeColor = Color.FromRgb(0, 0, 0);
        private FontFamily _Font_Family = new FontFamily("Segoe UI");
        private double _Font_Size = 12;
        private FontStyle _Font_Style = default(FontStyle);
        private FontWeight _Font_Weight = default(FontWeight);
        private Color _Border_Color = Color.FromArgb(255, 0, 0, 0);
        private int _Border_Thickness = 1;
        private HorizontalAlignment _Horizontal = HorizontalAlignment.Center;
        private VerticalAlignment _Vertical = VerticalAlignment.Center;
        private string _Text = "Text";
        private string _Value = "";
        private Device _Device = new Device();
        private string _ReadVariable = "";
        private string _WriteVariable = "";
        private UserLevels _UserLevel = UserLevels.None;
        /// <summary>
        /// Starts as null, so the plus and minus buttons do nothing until the first reading
        /// arrives.
        /// </summary>
        private object _ReadValue = null;
        /// <summary>
        /// LimitL, LimitH and Step default to a range of 0 to 10 in steps of 1, and every write
        /// path clamps to that range.
        /// </summary>
        private double _LimitL = 0;
        private double _LimitH = 10;
        private double _Step = 1;
        /// <summary>
        /// Set to true by the first keystroke that reaches the box and cleared only after Return,
        /// so it marks input that has not been sent yet.
        /// </summary>
        private bool Edit = false;

        public PlcNumericEdit()
        {
            InitializeComponent();
            DataContext = this;
            // Typ takes the runtime type name once here; its private setter keeps outside code
            // from changing it.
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

        [Category("Appearance")]
        public FontFamily Font_Family
        {
            get { return _Font_Family; }
            set
            {
                // FontFamily is a reference type, so any newly created family counts as a change,
                // even one with the same name.
                if (!ReferenceEquals(Font_Family, value))
                {
                    _Font_Family = value;
                    Changed("Font_Family");
                }
            }
        }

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

        [Category("Layout")]
        public string Value
        {
            get { return _Value; }
            set
            {
                if (Value != value)
                {
                    _Value = value;
                    Changed("Value");
                }
            }
        }

        [Category("Communication")]
        public Device Device
        {
            get { return _Device; }
            set
            {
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

        [Category("Communication")]
        [Browsable(false)]
        public object ReadValue
        {
            get { return _ReadValue; }
            set
            {
                // This compares by reference, so every newly boxed reading passes. No ReadValue
                // notification is raised; the display updates through Value, which the TextBox
                // shows, unless the user is typing in the focused box.
                if (!ReferenceEquals(ReadValue, value))
                {
                    _ReadValue = value;
                    // Focus is checked as well as Edit: if the user types and then leaves the box
                    // without pressing Return, Edit stays true but readings resume because the box
                    // is no longer focused.
                    if (!Edit || !DataBox.IsKeyboardFocused)
                        Value = ReadValue.ToString();
                }
            }
        }

        [Category("Config")]
        public double LimitL
        {
            get { return _LimitL; }
            set
            {
                if (LimitL != value)
                {
                    _LimitL = value;
                    Changed("LimitL");
                }
            }
        }

        [Category("Config")]
        public double LimitH
        {
            get { return _LimitH; }
            set
            {
                if (LimitH != value)
                {
                    _LimitH = value;
                    Changed("LimitH");
                }
            }
        }

        [Category("Config")]
        public double Step
        {
            get { return _Step; }
            set
            {
                if (Step != value)
                {
                    _Step = value;
                    Changed("Step");
                }
            }
        }

        private void Value_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // Any text input marks the box as being edited, whether the character is accepted or
            // rejected.
            Edit = true;
            bool isFirstComma = false;
            // A comma is accepted only while the box has none yet, so "12" can take a comma but
            // "1,2" cannot take a second one.
            if (e.Text == ",")
            {
                if (!((TextBox)sender).Text.Contains(","))
                    isFirstComma = true;
            }
            // Only the last character of the input is tested: "5" passes, while ".", "-" and
            // letters are blocked, because setting Handled keeps them out of the TextBox.
            if (!(char.IsDigit(e.Text, e.Text.Length - 1) | isFirstComma))
                e.Handled = true;
        }

        private void DataBox_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                if (e.Key == Key.Return)
                {
                    TextBox textBox = sender as TextBox;
                    // With no WriteVariable nothing is sent, but Return still moves focus on and
                    // ends the edit.
                    if (WriteVariable != "")
                    {
                        double number;
                        // Parsing uses the current culture, so whether the accepted comma reads as
                        // a decimal separator depends on the machine's settings.
                        if (double.TryParse(textBox.Text, out number))
                        {
                            // Out-of-range entries are clamped rather than rejected: with limits 0
                            // and 10, typing 12 sends 10. All three branches send the value as a
                            // float.
                            if (number > Convert.ToSingle(LimitH))
                                OnWrite(new WriteDataChangeEvent() { device = Device, Value = Convert.ToSingle(LimitH), VariableName = WriteVariable, userLevel = UserLevel });
                            else if (number < Convert.ToSingle(LimitL))
                                OnWrite(new WriteDataChangeEvent() { device = Device, Value = Convert.ToSingle(LimitL), VariableName = WriteVariable, userLevel = UserLevel });
                            else
                                OnWrite(new WriteDataChangeEvent() { device = Device, Value = Convert.ToSingle(number), VariableName = WriteVariable, userLevel = UserLevel });
                        }
                    }
                    // Moving focus away, together with clearing Edit, lets incoming readings
                    // refresh the displayed Value again.
                    DataBox.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
                    Edit = false;
                }
            }
            catch
            {
            }
        }

        private void Plus_Click(object sender, RoutedEventArgs e)
        {
            if (ReadValue != null && ReadVariable != string.Empty)
            {
                double newValue;
                // The step is capped at LimitH: a reading of 9.5 with Step 1 and LimitH 10 gives
                // 10.5, which is over the limit, so 10 is sent.
                if (Convert.ToDouble(ReadValue) + Step <= LimitH)
                    newValue = Convert.ToDouble(ReadValue) + Step;
                else
                    newValue = LimitH;
                // Rounding to five decimals removes binary drift, turning 0.1 + 0.2 =
                // 0.30000000000000004 into 0.3; unlike the Return path, this value is sent as a
                // double.
                OnWrite(new WriteDataChangeEvent() { device = Device, Value = Math.Round(newValue, 5), VariableName = WriteVariable, userLevel = UserLevel });
            }
        }

        private void Minus_Click(object sender, RoutedEventArgs e)
        {
            if (ReadValue != null && ReadVariable != string.Empty)
            {
                double newValue;
                // The mirror image of Plus_Click: a reading of 0.5 with Step 1 and LimitL 0 gives
                // -0.5, which is under the limit, so 0 is sent.
                if (Convert.ToDouble(ReadValue) - Step >= LimitL)
                    newValue = Convert.ToDouble(ReadValue) - Step;
                else
                    newValue = LimitL;
                OnWrite(new WriteDataChangeEvent() { device = Device, Value = Math.Round(newValue, 5), VariableName = WriteVariable, userLevel = UserLevel });
            }
        }
    }
}
