/*
 * A button control that exposes its appearance, layout, label text and target page as notifying
 * properties for its XAML to bind to. When its button is clicked, it raises PageChange carrying
 * the Page string. Setting DataContext to itself lets those bindings resolve against this
 * instance. Each setter calls Changed only when the new value differs, so assigning the same value
 * again raises no notification.
 */
using System;
using System.ComponentModel;
using System.Windows;

namespace ObjectLibrary
{
    /// <summary>
    /// Interaction logic for PageButton.xaml
    /// </summary>
    public partial class PageButton : ControlBase
    {
        /// <summary>
        /// Starts with an empty handler, so the event always has a subscriber and invoking it never
        /// hits a null delegate.
        /// </summary>
        public event EventHandler<string> PageChange = delegate { };
        public PageButton()
        {
            InitializeComponent();
            this.DataContext = this;
            // Typ is assigned after DataContext, and its setter notifies, so bindings to Typ
            // receive the runtime type name.
            Typ = this.GetType().Name;
        }
        /// <summary>
        /// The setter is private; only the constructor assigns it.
        /// </summary>
        [Category("Information")]
        public string Typ
        {
            get
            { return _Typ; }
            private set
            {
                if (Typ != value) { _Typ = value; Changed("Typ"); }
            }
        }
        /// <summary>
        /// Together with ObjectHeight, this defaults to 140 by 30 from the backing fields.
        /// </summary>
        [Category("Appearance")]
        public double ObjectWidth
        {
            get { return _ObjectWidth; }
            set { if (ObjectWidth != value) { _ObjectWidth = value; Changed("ObjectWidth"); } }
        }
        [Category("Appearance")]
        public double ObjectHeight
        {
            get { return _ObjectHeight; }
            set { if (ObjectHeight != value) { _ObjectHeight = value; Changed("ObjectHeight"); } }
        }
        [Category("Appearance")]
        public double LeftShift
        {
            get { return _LeftShift; }
            set { if (LeftShift != value) { _LeftShift = value; Changed("LeftShift"); } }
        }
        [Category("Appearance")]
        public double TopShift
        {
            get { return _TopShift; }
            set { if (TopShift != value) { _TopShift = value; Changed("TopShift"); } }
        }
        [Category("Appearance")]
        public int ZIndex
        {
            get { return _ZIndex; }
            set { if (ZIndex != value) { _ZIndex = value; Changed("ZIndex"); } }
        }

        /// <summary>
        /// Color is a struct compared by channel values, so assigning an equal color built
        /// separately raises no notification.
        /// </summary>
        [Category("Appearance")]
        public System.Windows.Media.Color BackColor
        {
            get { return _BackColor; }
            set
            {
                if (BackColor != value) { _BackColor = value; Changed("BackColor"); }
            }
        }
        [Category("Appearance")]
        public System.Windows.Media.Color ForeColor
        {
            get { return _ForeColor; }
            set
            {
                if (ForeColor != value) { _ForeColor = value; Changed("ForeColor"); }
            }
        }
        [Category("Appearance")]
        public System.Windows.Media.FontFamily Font_Family
        {
            get { return _Font_Family; }
            set { if (Font_Family != value) { _Font_Family = value; Changed("Font_Family"); } }
        }
        [Category("Appearance")]
        public double Font_Size
        {
            get { return _Font_Size; }
            set { if (Font_Size != value) { _Font_Size = value; Changed("Font_Size"); } }
        }
        [Category("Appearance")]
        public System.Windows.FontStyle Font_Style
        {
            get { return _Font_Style; }
            set { if (Font_Style != value) { _Font_Style = value; Changed("Font_Style"); } }
        }
        [Category("Appearance")]
        public System.Windows.FontWeight Font_Weight
        {
            get { return _Font_Weight; }
            set { if (Font_Weight != value) { _Font_Weight = value; Changed("Font_Weight"); } }
        }
        [Category("Appearance")]
        public System.Windows.Media.Color Border_Color
        {
            get { return _Border_Color; }
            set
            {
                if (Border_Color != value) { _Border_Color = value; Changed("Border_Color"); }
            }
        }
        /// <summary>
        /// Defaults to 1 here, so a new button shows a one-unit border in the opaque black
        /// Border_Color default.
        /// </summary>
        [Category("Appearance")]
        public int Border_Thickness
        {
            get { return _Border_Thickness; }
            set { if (Border_Thickness != value) { _Border_Thickness = value; Changed("Border_Thickness"); } }
        }
        /// <summary>
        /// Horizontal and Vertical both default to Center.
        /// </summary>
        [Category("Layout")]
        public HorizontalAlignment Horizontal
        {
            get { return _Horizontal; }
            set { if (Horizontal != value) { _Horizontal = value; Changed("Horizontal"); } }
        }

        [Category("Layout")]
        public VerticalAlignment Vertical
        {
            get { return _Vertical; }
            set { if (Vertical != value) { _Vertical = value; Changed("Vertical"); } }
        }
        /// <summary>
        /// Defaults to the literal "Text" until a label is assigned.
        /// </summary>
        [Category("Layout")]
        public string Text
        {
            get { return _Text; }
            set
            {
                if (Text != value) { _Text = value; Changed("Text"); }
            }
        }
        /// <summary>
        /// Passed unchanged as the PageChange argument. With the empty default, a click sends an
        /// empty string until a page is assigned.
        /// </summary>
        [Category("Communication")]
        public string Page
        {
            get { return _Page; }
            set
            {
                if (Page != value) { _Page = value; Changed("Page"); }
            }
        }

        #region Private Members
        string _Typ;
        double _LeftShift;
        double _TopShift;
        int _ZIndex;
        double _ObjectWidth = 140;
        double _ObjectHeight = 30;
        System.Windows.Media.Color _BackColor = System.Windows.Media.Color.FromRgb(255, 255, 255);
        System.Windows.Media.Color _ForeColor = System.Windows.Media.Color.FromRgb(0, 0, 0);
        System.Windows.Media.FontFamily _Font_Family = new System.Windows.Media.FontFamily("Segoe UI");
        double _Font_Size = 12;
        FontStyle _Font_Style = new FontStyle();
        FontWeight _Font_Weight = new FontWeight();
        System.Windows.Media.Color _Border_Color = System.Windows.Media.Color.FromArgb(255, 0, 0, 0);
        int _Border_Thickness = 1;
        HorizontalAlignment _Horizontal = HorizontalAlignment.Center;
        VerticalAlignment _Vertical = VerticalAlignment.Center;
        String _Text = "Text";
        String _Page = "";
        #endregion
        #region Private Methods
        /// <summary>
        /// Raises PageChange with the current Page value and this button as sender.
        /// </summary>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            PageChange?.Invoke(this, Page);
        }
        #endregion

    }
}
