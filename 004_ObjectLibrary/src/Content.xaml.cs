/*
 * Container control whose named grid, GridContent, hosts child elements added at run time,
 * together with notifying size, shift, layer, color and border properties. It inherits identity,
 * selection and change notification from ControlBase and binds to itself by being its own
 * DataContext. Callers fill it through AddChild and empty it through ClearChildren; no other
 * method here touches the grid's children.
 */
using System.Windows;
using System.Windows.Media;
using System.ComponentModel;
using System.Windows.Controls;

namespace ObjectLibrary
{
    /// <summary>
    /// Interaction logic for Content.xaml
    /// </summary>
    public partial class Content : ControlBase
    {
        #region Información
        private string _Typ = "";
        [Category("Information")]
        public string Typ
        {
            get { return _Typ; }
            // Only the constructor sets this, to the runtime type name.
            private set
            {
                // Setters here raise Changed only when the value actually differs, so repeated
                // assignments of the same value stay silent.
                if (Typ != value)
                {
                    _Typ = value; Changed("Typ");
                }
            }
        }
        #endregion

        #region Apariencia
        /// <summary>
        /// Defaults are 800 by 800 with shifts of 10 and 60; of these, only the height and TopShift
        /// differ from AlarmHeader's defaults.
        /// </summary>
        private double _ObjectWidth = 800.0;
        [Category("Appearance")]
        public double ObjectWidth
        {
            get { return _ObjectWidth; }
            set
            {
                if (ObjectWidth != value)
                {
                    _ObjectWidth = value; Changed("ObjectWidth");
                }
            }
        }
        private double _ObjectHeight = 800.0;
        [Category("Appearance")]
        public double ObjectHeight
        {
            get { return _ObjectHeight; }
            set
            {
                if (ObjectHeight != value)
                {
                    _ObjectHeight = value; Changed("ObjectHeight");
                }
            }
        }
        private double _LeftShift = 10.0;
        [Category("Appearance")]
        public double LeftShift
        {
            get { return _LeftShift; }
            set
            {
                if (LeftShift != value)
                {
                    _LeftShift = value; Changed("LeftShift");
                }
            }
        }
        private double _TopShift = 60.0;
        [Category("Appearance")]
        public double TopShift
        {
            get { return _TopShift; }
            set
            {
                if (TopShift != value)
                {
                    _TopShift = value; Changed("TopShift");
                }
            }
        }
        private int _ZIndex = 0;
        [Category("Appearance")]
        public int ZIndex
        {
            get { return _ZIndex; }
            set
            {
                if (ZIndex != value)
                {
                    _ZIndex = value; Changed("ZIndex");
                }
            }
        }
        private System.Windows.Media.Color _BackColor = System.Windows.Media.Color.FromRgb(255, 255, 255);
        [Category("Appearance")]
        public System.Windows.Media.Color BackColor
        {
            get { return _BackColor; }
            set
            {
                if (BackColor != value)
                {
                    _BackColor = value; Changed("BackColor");
                }
            }
        }
        private System.Windows.Media.Color _Border_Color = System.Windows.Media.Color.FromArgb(255, 0, 0, 0);
        [Category("Appearance")]
        public System.Windows.Media.Color Border_Color
        {
            get { return _Border_Color; }
            set
            {
                if (Border_Color != value)
                {
                    _Border_Color = value; Changed("Border_Color");
                }
            }
        }
        private int _Border_Thickness = 1;
        [Category("Appearance")]
        public int Border_Thickness
        {
            get { return _Border_Thickness; }
            set
            {
                if (Border_Thickness != value)
                {
                    _Border_Thickness = value; Changed("Border_Thickness");
                }
            }
        }
        #endregion

        /// <summary>
        /// Makes the control its own DataContext so its XAML bindings read these properties, and
        /// stores the type name in Typ.
        /// </summary>
        public Content()
        {
            InitializeComponent();
            this.DataContext = this;
            this.Typ = this.GetType().Name;

            this.SnapsToDevicePixels = false;
        }

        /// <summary>
        /// Appends to GridContent, which arranges children by its own layout rules; in WPF an
        /// element that already has a parent panel cannot be added here.
        /// </summary>
        public void AddChild(UIElement child)
        {
            this.GridContent.Children.Add(child);
        }
        /// <summary>
        /// Removes every child from the grid; the control's own properties are left untouched.
        /// </summary>
        public void ClearChildren()
        {
            this.GridContent.Children.Clear();
        }
    }
}
