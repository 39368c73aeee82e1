using System.Windows;

namespace ObjectLibrary
{
    /// <summary>
    /// Asks for a user name and password. OK closes it with DialogResult true; Cancel (IsCancel)
    /// closes it with false.
    /// </summary>
    public partial class LoginWindow : Window
    {
        public LoginWindow()
        {
            InitializeComponent();
        }

        private void Ok_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }
    }
}
