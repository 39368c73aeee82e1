/*
 * Lets the user type a six-part dotted identifier into six text boxes, digits only and each part
 * capped at 255. The read-only NetId is rebuilt from them whenever any box changes.
 */
using System.Text.RegularExpressions;
using System.Windows.Controls;
using System.Windows.Input;

namespace ObjectLibrary
{
    /// <summary>
    /// Логика взаимодействия для AmsNetId.xaml
    /// </summary>
    public partial class AmsNetId : UserControl
    {
        public string NetId
        {
            get
            {
                return this._NetId;
            }
            private set
            {
                if (this._NetId != value)
                    this._NetId = value;
            }
        }
        private string _NetId = "";

        public AmsNetId()
        {
            InitializeComponent();

        }

        /// <summary>
        /// Rejects any typed text that contains a non-digit, so a minus sign cannot be typed.
        /// </summary>
        private void NetId_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            Regex regex = new Regex("[^0-9]+");
            e.Handled = regex.IsMatch(e.Text);
        }

        private void NetId_TextChanged(object sender, TextChangedEventArgs e)
        {
            TextBox textBox = sender as TextBox;

            if (int.TryParse(textBox.Text, out int value))
            {
                // Rewriting Text raises TextChanged again; that second pass sees 255 and goes on
                // to rebuild NetId.
                if (value > 255)
                    textBox.Text = "255";
                else if (value < 0)
                    textBox.Text = "0";
            }

            // The null checks cover boxes not yet assigned. NetId is set only when all six boxes
            // are filled, for example parts 1 to 6 give "1.2.3.4.5.6"; otherwise it is reset to
            // empty.
            if (NetId1 != null && NetId2 != null && NetId3 != null && NetId4 != null && NetId5 != null && NetId6 != null)
                if (NetId1.Text != "" && NetId2.Text != "" && NetId3.Text != "" && NetId4.Text != "" && NetId5.Text != "" && NetId6.Text != "")
                    NetId = NetId1.Text + "." + NetId2.Text + "." + NetId3.Text + "." + NetId4.Text + "." + NetId5.Text + "." + NetId6.Text;
                else
                {
                    NetId = "";
                }
            else
                NetId = "";
        }


    }
}
