/*
 * Container control with a named grid, GridMenu, into which callers add child elements, plus the
 * same notifying size, shift, layer, color and border properties as the other controls. It binds
 * to itself as DataContext and inherits identity, selection and change notification from
 * ControlBase. Unlike Content, it hands out its children through GetChilds but has no method to
 * clear them.
 */
using System.Windows;
using System.Windows.Media;
using System.ComponentModel;
using System.Windows.Controls;

namespace ObjectLibrary
{
    /// <summary>
    /// Interaction logic for VisuMenu.xaml
    /// </summary>
    public partial class VisuMenu : ControlBase
    {
        #region Información
        private string _Typ = "";
        [Category("Information")]
        public string Typ
        {
            get { return _Typ; }
            // Set once by the constructor to the runtime type name.
            private set
            {
                // Change notification fires only when the new value differs from the stored one.
                if (Typ != value)
                {
                    _Typ = value; Changed("Typ");
                }
            }
        }
        #endregion

        #region Apariencia
        /// <summary>
        /// Defaults are 150 wide and 800 high, shifted 820 and 60; compared with Content, the width
        /// and LeftShift differ while the height and TopShift match.
        /// </summary>
        private double _ObjectWidth = 150.0;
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
        private double _LeftShift = 820.0;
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
        /// Same setup as the other controls: the control is its own DataContext, Typ gets the type
        /// name and pixel snapping is turned off.
        /// </summary>
        public VisuMenu()
        {
            InitializeComponent();
            this.DataContext = this;
            this.Typ = this.GetType().Name;

            this.SnapsToDevicePixels = false;
        }

        /// <summary>
        /// Appends to GridMenu; in WPF an element that already has a parent panel cannot be added
        /// here.
        /// </summary>
        public void AddChild(UIElement child)
        {
            this.GridMenu.Children.Add(child);
        }

        /// <summary>
        /// Returns the grid's live collection, not a copy, so adding or removing through it changes
        /// the menu directly.
        /// </summary>
        public UIElementCollection GetChilds()
        {
            return this.GridMenu.Children;
        }
    }
}
