/*
 * Backs the editable properties of one visual object: type label, name, size, position, colors,
 * font, border, alignment and text. Each setter first compares the new value with the current one
 * through the getter and, only when they differ, stores it and calls Changed with the property
 * name, which raises PropertyChanged for bound views. Category attributes sort the properties into
 * Information, Appearance and Layout groups for a property grid. Typ can only be set through the
 * constructor; every other property is publicly settable and starts from its field initializer or
 * the language default.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Media;

namespace ObjectLibrary
{
    public class ObjectProperties : INotifyPropertyChanged
    {
        #region Import

        /// <summary>
        /// Fields without initializers start at the language defaults: null for the two strings and
        /// 0 for size and position.
        /// </summary>
        private string _Typ;
        private string _Name;
        private double _Width;
        private double _Height;
        private double _x;
        private double _y;

        #endregion


        /// <summary>
        /// Typ is assigned before any handler can subscribe, so the Changed call it triggers
        /// reaches no one; passing null leaves _Typ null and raises nothing at all.
        /// </summary>
        public ObjectProperties(string Typ)
        {
            this.Typ = Typ;
        }
        #region Information

        [Category("Information")]
        public string Typ
        {
            get { return _Typ; }
            // Private setter: the type label stays fixed once the constructor has run.
            private set
            {
                if (Typ != value)
                {
                    _Typ = value;
                    Changed("Typ");
                }
            }
        }


        [Category("Information")]
        public string Name
        {
            get { return _Name; }
            set
            {
                // A repeated value raises no event; for example, setting Name to the text it
                // already holds leaves PropertyChanged silent.
                if (Name != value)
                {
                    _Name = value;
                    Changed("Name");
                }
            }
        }
        #endregion

        #region Appearance
        [Category("Appearance")]
        public double Width
        {
            get { return _Width; }
            set
            {
                // For doubles NaN never equals itself, so assigning double.NaN raises Changed on
                // every set, even when the field already holds NaN; the same holds for Height, x,
                // y and FontSize.
                if (Width != value)
                {
                    _Width = value;
                    Changed("Width");
                }
            }
        }
        [Category("Appearance")]
        public double Height
        {
            get { return _Height; }
            set
            {
                if (Height != value)
                {
                    _Height = value;
                    Changed("Height");
                }
            }
        }
        [Category("Appearance")]
        public double x
        {
            get { return _x; }
            set
            {
                if (x != value)
                {
                    _x = value;
                    Changed("x");
                }
            }
        }
        [Category("Appearance")]
        public double y
        {
            get { return _y; }
            set
            {
                if (y != value)
                {
                    _y = value;
                    Changed("y");
                }
            }
        }


        /// <summary>
        /// Starts as opaque white.
        /// </summary>
        private Color _Background = Color.FromRgb(255, 255, 255);
        [Category("Appearance")]
        public Color Background
        {
            get { return _Background; }
            set
            {
                if (Background != value)
                {
                    _Background = value;
                    Changed(nameof(Background));
                }
            }
        }
        /// <summary>
        /// Starts as opaque black.
        /// </summary>
        private Color _Foreground = Color.FromRgb(0, 0, 0);
        [Category("Appearance")]
        public Color Foreground
        {
            get { return _Foreground; }
            set
            {
                if (Foreground != value)
                {
                    _Foreground = value;
                    Changed(nameof(Foreground));
                }
            }
        }
        /// <summary>
        /// Each instance creates its own Segoe UI FontFamily object as the default, paired with
        /// size 12 below.
        /// </summary>
        private FontFamily _FontFamily = new FontFamily("Segoe UI");
        [Category("Appearance")]
        public FontFamily FontFamily
        {
            get { return _FontFamily; }
            set
            {
                if (FontFamily != value)
                {
                    _FontFamily = value;
                    Changed(nameof(FontFamily));
                }
            }
        }
        private double _FontSize = 12;
        [Category("Appearance")]
        public double FontSize
        {
            get { return _FontSize; }
            set
            {
                if (FontSize != value)
                {
                    _FontSize = value;
                    Changed(nameof(FontSize));
                }
            }
        }
        /// <summary>
        /// Starts from the struct's default value rather than a named FontStyles entry.
        /// </summary>
        private FontStyle _FontStyle = new FontStyle();
        [Category("Appearance")]
        public FontStyle FontStyle
        {
            get { return _FontStyle; }
            set
            {
                if (FontStyle != value)
                {
                    _FontStyle = value;
                    Changed(nameof(FontStyle));
                }
            }
        }
        /// <summary>
        /// Starts from the struct's default value rather than a named FontWeights entry.
        /// </summary>
        private FontWeight _FontWeight = new FontWeight();
        [Category("Appearance")]
        public FontWeight FontWeight
        {
            get { return _FontWeight; }
            set
            {
                if (FontWeight != value)
                {
                    _FontWeight = value;
                    Changed(nameof(FontWeight));
                }
            }
        }
        /// <summary>
        /// Border starts opaque black, written with an explicit alpha of 255.
        /// </summary>
        private Color _BorderColor = Color.FromArgb(255,0,0,0);
        [Category("Appearance")]
        public Color BorderColor
        {
            get { return _BorderColor; }
            set
            {
                if (BorderColor != value)
                {
                    _BorderColor = value;
                    Changed(nameof(BorderColor));
                }
            }
        }
        /// <summary>
        /// Stored as a whole number, default 1, so fractional thicknesses cannot be held here.
        /// </summary>
        private int _BorderThickness = 1;
        [Category("Appearance")]
        public int BorderThickness
        {
            get { return _BorderThickness; }
            set
            {
                if (BorderThickness != value)
                {
                    _BorderThickness = value;
                    Changed(nameof(BorderThickness));
                }
            }
        }
        #endregion

        #region Layout

        /// <summary>
        /// Content is centered both horizontally and vertically by default.
        /// </summary>
        private HorizontalAlignment _HorizontalAlignment = HorizontalAlignment.Center;
        [Category("Layout")]
        public HorizontalAlignment HorizontalAlignment
        {
            get { return _HorizontalAlignment; }
            set
            {
                if (HorizontalAlignment != value)
                {
                    _HorizontalAlignment = value;
                    Changed(nameof(HorizontalAlignment));
                }
            }
        }
        private VerticalAlignment _VerticalAlignment = VerticalAlignment.Center;
        [Category("Layout")]
        public VerticalAlignment VerticalAlignment
        {
            get { return _VerticalAlignment; }
            set
            {
                if (VerticalAlignment != value)
                {
                    _VerticalAlignment = value;
                    Changed(nameof(VerticalAlignment));
                }
            }
        }

        #endregion


        #region Text
        /// <summary>
        /// Defaults to the literal string "Text"; its Category attribute places it in the Layout
        /// group of a property grid, not in a Text group.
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
                    Changed(nameof(Text));
                }
            }
        }
        #endregion

        #region INotifyPropertyChanged Member
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Raises PropertyChanged only when at least one handler is attached; the names passed by
        /// setters must match the property names exactly, or bound views will miss the update.
        /// </summary>
        protected void Changed(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion
    }
}
