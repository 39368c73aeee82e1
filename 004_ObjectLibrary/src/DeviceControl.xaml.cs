/*
 * Holds the settings of a device tile: size, position, z-order, colours, font, border, rotation
 * and the Device it stands for. It also holds two text fields, ConnectionState and ADSState. The
 * control is its own DataContext, so its XAML binds straight to these properties. Each setter
 * compares with the current value and, only on a difference, stores it and calls the inherited
 * Changed with the property name. Category groups the properties in a property grid, and
 * Browsable(false) keeps the two state fields out of it.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace ObjectLibrary
{
    /// <summary>
    /// Логика взаимодействия для DeviceControl.xaml
    /// </summary>
    public partial class DeviceControl : ControlBase
    {

        /// <summary>
        /// Тип объекта
        /// </summary>
        [Category("Information")]
        public string Typ
        {
            get
            {
                return _Typ;
            }
            // Only the constructor sets this, so editors cannot change the reported type.
            private set
            {
                if (Typ != value)
                {
                    _Typ = value;
                    this.Changed("Typ");
                }
            }
        }
        private string _Typ;

        /// <summary>
        /// Ширина объектов
        /// </summary>
        [Category("Appearance")]
        public double ObjectWidth
        {
            get
            {
                return _ObjectWidth;
            }
            set
            {
                if (ObjectWidth != value)
                {
                    _ObjectWidth = value;
                    this.Changed("ObjectWidth");
                }
            }
        }
        /// <summary>
        /// Default size is 140 by 30, wider than the 30 by 30 default of Alarms.
        /// </summary>
        private double _ObjectWidth = 140;
        /// <summary>
        /// Высота объектов
        /// </summary>
        [Category("Appearance")]
        public double ObjectHeight
        {
            get
            {
                return _ObjectHeight;
            }
            set
            {
                if (ObjectHeight != value)
                {
                    _ObjectHeight = value;
                    this.Changed("ObjectHeight");
                }
            }
        }
        private double _ObjectHeight = 30;
        /// <summary>
        /// Смещение объекта по горизонтали
        /// </summary>
        [Category("Appearance")]
        public double LeftShift
        {
            get
            {
                return _LeftShift;
            }
            set
            {
                if (LeftShift != value)
                {
                    _LeftShift = value;
                    this.Changed("LeftShift");
                }
            }
        }
        private double _LeftShift;

        /// <summary>
        /// Смещение объекта по вертикали
        /// </summary>
        [Category("Appearance")]
        public double TopShift
        {
            get
            {
                return _TopShift;
            }
            set
            {
                if (TopShift != value)
                {
                    _TopShift = value;
                    this.Changed("TopShift");
                }
            }
        }
        private double _TopShift;
        /// <summary>
        /// Порядок объекта на экране
        /// </summary>
        [Category("Appearance")]
        public int ZIndex
        {
            get
            {
                return _ZIndex;
            }
            set
            {
                // Stored and reported as given; no range is enforced.
                if (ZIndex != value)
                {
                    _ZIndex = value;
                    this.Changed("ZIndex");
                }
            }
        }
        private int _ZIndex;


        /// <summary>
        /// Цвет фона объекта
        /// </summary>
        [Category("Appearance")]
        public Color BackColor
        {
            get
            {
                return this._BackColor;
            }
            set
            {
                if (this.BackColor != value)
                {
                    this._BackColor = value;
                    this.Changed("BackColor");
                }
            }
        }
        /// <summary>
        /// Opaque white background and black text by default.
        /// </summary>
        private Color _BackColor = Color.FromRgb(255, 255, 255);
        /// <summary>
        /// Цвет текста
        /// </summary>
        [Category("Appearance")]
        public Color ForeColor
        {
            get
            {
                return this._ForeColor;
            }
            set
            {
                if (this.ForeColor != value)
                {
                    this._ForeColor = value;
                    this.Changed("ForeColor");
                }
            }
        }
        private Color _ForeColor = Color.FromRgb(0, 0, 0);


        /// <summary>
        /// Семейство шрифта
        /// </summary>
        [Category("Appearance")]
        public FontFamily Font_Family
        {
            get
            {
                return _Font_Family;
            }
            set
            {
                if (Font_Family != value)
                {
                    _Font_Family = value;
                    this.Changed("Font_Family");
                }
            }
        }
        /// <summary>
        /// Segoe UI at size 12 unless changed.
        /// </summary>
        private FontFamily _Font_Family = new FontFamily("Segoe UI");
        /// <summary>
        /// Размер шрифта
        /// </summary>
        [Category("Appearance")]
        public double Font_Size
        {
            get
            {
                return _Font_Size;
            }
            set
            {
                if (Font_Size != value)
                {
                    _Font_Size = value;
                    this.Changed("Font_Size");
                }
            }
        }
        private double _Font_Size = 12;
        /// <summary>
        /// Стиль шрифта
        /// </summary>
        [Category("Appearance")]
        public FontStyle Font_Style
        {
            get
            {
                return _Font_Style;
            }
            set
            {
                if (Font_Style != value)
                {
                    _Font_Style = value;
                    this.Changed("Font_Style");
                }
            }
        }
        /// <summary>
        /// Left at the default value of the FontStyle struct; the shown code assigns it only
        /// through this setter.
        /// </summary>
        private FontStyle _Font_Style;
        /// <summary>
        /// Жирность шрифта
        /// </summary>
        [Category("Appearance")]
        public FontWeight Font_Weight
        {
            get
            {
                return _Font_Weight;
            }
            set
            {
                if (Font_Weight != value)
                {
                    _Font_Weight = value;
                    this.Changed("Font_Weight");
                }
            }
        }
        /// <summary>
        /// Likewise left at the FontWeight struct's default value.
        /// </summary>
        private FontWeight _Font_Weight;

        /// <summary>
        /// Цвет границы
        /// </summary>
        [Category("Appearance")]
        public Color Border_Color
        {
            get
            {
                return this._Border_Color;
            }
            set
            {
                if (this.Border_Color != value)
                {
                    this._Border_Color = value;
                    this.Changed("Border_Color");
                }
            }
        }
        /// <summary>
        /// Alpha 255 makes the default border fully opaque black, 1 unit thick.
        /// </summary>
        private Color _Border_Color = Color.FromArgb(255, 0, 0, 0);
        /// <summary>
        /// Ширина границы
        /// </summary>
        [Category("Appearance")]
        public int Border_Thickness
        {
            get
            {
                return this._Border_Thickness;
            }
            set
            {
                // Unlike Rotation there is no range check: any int, negative included, is stored
                // as given.
                if (this.Border_Thickness != value)
                {
                    _Border_Thickness = value;
                    this.Changed("Border_Thickness");
                }
            }
        }
        private int _Border_Thickness = 1;
        /// <summary>
        /// Угол поворота объекта против часовой стрелки
        /// </summary>
        [Category("Layout")]
        public int Rotation
        {
            get
            {
                return this._Rotation;
            }
            set
            {
                if (Rotation != value)
                {
                    // Clamped to 0..360: 720 becomes 360 and -1 becomes 0. Changed is called
                    // whenever the raw input differs, even if clamping leaves the stored value the
                    // same.
                    if (value > 360)
                        _Rotation = 360;
                    else if (value < 0)
                        _Rotation = 0;
                    else
                        _Rotation = value;

                    this.Changed("Rotation");
                }
            }
        }
        private int _Rotation = 0;

        /// <summary>
        /// Устройство
        /// </summary>
        [Category("Communication")]
        public Device Device
        {
            get { return _Device; }
            set
            {
                if (this.Device != value)
                {
                    _Device = value;
                    this.Changed("Device");
                }
            }
        }
        /// <summary>
        /// Each control gets its own new Device, so two tiles never share a default Device object.
        /// </summary>
        private Device _Device = new Device();

        /// <summary>
        /// Both state strings start empty and are hidden from the property grid; this class only
        /// stores and reports them.
        /// </summary>
        [Browsable(false)]
        public string ConnectionState
        {
            get
            {
                return _ConnectionState;
            }
            set
            {
                if (ConnectionState != value)
                {
                    _ConnectionState = value;
                    this.Changed("ConnectionState");
                }
            }
        }
        private string _ConnectionState = "";

        [Browsable(false)]
        public string ADSState
        {
            get
            {
                return _ADSState;
            }
            set
            {
                // Same compare, store and report pattern as ConnectionState.
                if (ADSState != value)
                {
                    _ADSState = value;
                    this.Changed("ADSState");
                }
            }
        }
        private string _ADSState = "";

        public DeviceControl()
        {
            this.InitializeComponent();

            // XAML bindings resolve against this control itself.
            this.DataContext = this;

            // For this class Typ becomes "DeviceControl".
            this.Typ = this.GetType().Name;
        }
    }
}
