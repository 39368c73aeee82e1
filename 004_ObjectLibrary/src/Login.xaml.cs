/*
 * Presents one button that asks for credentials when nobody is logged in and signals a logout
 * otherwise, leaving the actual check to whoever handles LoginChange. When UserName is empty,
 * Button_Click opens LoginWindow modally and, only if the dialog returns true, raises LoginChange
 * with the typed name and password. When a name is set, it raises LoginChange with both fields
 * empty. The click never assigns UserName itself, so the caption switches between "Login" and
 * "Logout" only when outside code sets UserName. The other setters skip equal values, store, and
 * pass the property name to Changed; their backing fields and defaults sit in the second partial
 * declaration at the end.
 */
using System;
using System.ComponentModel;
using System.Xml.Schema;
using System.Xml.Serialization;
using System.Xaml;

using System.Windows;
using System.Windows.Media;
using System.Windows.Controls;

namespace ObjectLibrary
{
    public partial class Login : ControlBase
    {
        public Login()
        {
            InitializeComponent();
            // Making the control its own data context lets path-only markup bindings read the
            // font, colour and alignment properties below.
            this.DataContext = this;
            // GetType returns the runtime type, so this is "Login" here and a derived type's name
            // in a subclass.
            Typ = this.GetType().Name;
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
                if (Font_Family != value)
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
        public int Rotation
        {
            get { return _Rotation; }
            set
            {
                if (Rotation != value)
                {
                    // Clamps rather than wraps: 370 becomes 360 and -5 becomes 0. The comparison
                    // above uses the raw value, so 370 while already at 360 still calls Changed.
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
        /// <summary>
        /// Browsable(false) keeps the logged-in name and level out of the property grid; they are
        /// assigned at run time.
        /// </summary>
        [Category("Layout"), Browsable(false)]
        public string UserName
        {
            get { return _UserName; }
            set
            {
                if (UserName != value)
                {
                    _UserName = value;

                    // Only the exact empty string shows "Login". Null fails this test, so a null
                    // name shows "Logout", and a click then takes the logout branch.
                    if (UserName == "")
                        LogButton.Content = "Login";
                    else
                        LogButton.Content = "Logout";

                    Changed("UserName");
                }
            }
        }
        /// <summary>
        /// The level is stored and announced only; nothing in this control reads it.
        /// </summary>
        [Category("Layout"), Browsable(false)]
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

        /// <summary>
        /// Starting with a no-op handler keeps the delegate non-null before anyone subscribes; the
        /// ?. in the raise calls still guards the case where every handler is removed.
        /// </summary>
        public event EventHandler<UserLoginEvent> LoginChange = new EventHandler<UserLoginEvent>((object e, UserLoginEvent x) => { });
        /// <summary>
        /// Raises LoginChange with this control as sender; a derived class can override it to add
        /// work around the raise.
        /// </summary>
        protected virtual void OnLogin(UserLoginEvent e)
        {
            LoginChange?.Invoke(this, e);
        }

        private void Button_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // This is the same test the UserName setter uses for the caption, so the button's
            // label and its action agree.
            if (UserName == "")
            {
                LoginWindow loginWindow = new LoginWindow();
                // ShowDialog blocks until the window closes. DialogResult is a nullable bool, so a
                // window closed without accepting (null or false) raises nothing.
                loginWindow.ShowDialog();
                if (loginWindow.DialogResult == true)
                {
                    // The name and password are passed as typed and no check happens here;
                    // UserName stays unchanged until something assigns it.
                    LoginChange?.Invoke(this, new UserLoginEvent() { UserName = loginWindow.User.Text, Password = loginWindow.Password.Password });
                }
            }
            else
            {
                // An empty name and password mark a logout request. UserName keeps its value until
                // it is assigned, so the caption still reads "Logout" until then.
                LoginChange?.Invoke(this, new UserLoginEvent() { UserName = "", Password = "" });
            }
        }
    }

    #region member variables
    partial class Login
    {
        /// <summary>
        /// These fields back the properties above; their initializers are the defaults a new
        /// control shows.
        /// </summary>
        string _Typ;
        double _LeftShift;
        double _TopShift;
        int _ZIndex;

        /// <summary>
        /// The default footprint is 140 by 30.
        /// </summary>
        double _ObjectWidth = 140;
        double _ObjectHeight = 30;
        Color _BackColor = Color.FromRgb(255, 255, 255);
        Color _ForeColor = Color.FromRgb(0, 0, 0);
        FontFamily _Font_Family = new FontFamily("Segoe UI");
        double _Font_Size = 12;
        FontStyle _Font_Style = new FontStyle();
        FontWeight _Font_Weight = new FontWeight();
        /// <summary>
        /// The border is opaque black and one unit thick; text defaults to black on white in Segoe
        /// UI at size 12.
        /// </summary>
        Color _Border_Color = Color.FromArgb(255, 0, 0, 0);
        int _Border_Thickness = 1;
        HorizontalAlignment _Horizontal = HorizontalAlignment.Center;
        VerticalAlignment _Vertical = VerticalAlignment.Center;
        int _Rotation = 0;

        /// <summary>
        /// An empty name means logged out, matching the test in Button_Click and the UserName
        /// setter; the level starts at None.
        /// </summary>
        string _UserName = "";
        UserLevels _UserLevel = UserLevels.None;
    }
    #endregion
}
