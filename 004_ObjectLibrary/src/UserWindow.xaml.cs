/*
 * Manages user accounts in the Users table of DB\data.sqlite under the project folder. The grid
 * shows each user's id, Name and UserLevel, and a committed edit to Name or UserLevel is written
 * back by id. Button_Click adds a user with a name, password and level, and RemoveCommand runs
 * Remove_Execute to delete a user by id. After every change the grid is reloaded from a fresh
 * query, and each database call uses its own short-lived connection.
 */
using System.ComponentModel;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Data;
using System.Data.SQLite;

namespace ObjectLibrary
{
    /// <summary>
    /// Logika interakcji dla klasy UserWindow.xaml
    /// </summary>
    public partial class UserWindow : Window, INotifyPropertyChanged
    {
        /// <summary>
        /// Points to data.sqlite under the project folder and is set once in the constructor.
        /// </summary>
        string ConnectionString;
        private SQLiteConnection sQLiteConnection;

        UserLevels _userLevels = UserLevels.None;
        /// <summary>
        /// Starts at None, and raises Changed only when the assigned value differs from the current
        /// one.
        /// </summary>
        public UserLevels userLevels
        {
            get { return _userLevels; }
            set
            {
                if (userLevels != value)
                {
                    _userLevels = value;
                    Changed("userLevels");
                }
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Raises PropertyChanged for the given name if any handler is attached.
        /// </summary>
        protected void Changed(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        public RelayCommand RemoveCommand { get; private set; }

        public UserWindow(string ProjectPath)
        {
            InitializeComponent();
            DataContext = this;
            ConnectionString = string.Format("Data Source={0};Version=3;Pooling=True;Max Pool Size=100;", Path.Combine(ProjectPath, @"DB\data.sqlite"));
            GetAllUsers();

            // RemoveCommand uses Remove_Execute as its action; it is created after the first load.
            RemoveCommand = new RelayCommand(Remove_Execute);

            UserGrid.CellEditEnding += UserGrid_CellEditEnding;
        }

        private void UserGrid_CellEditEnding(object sender, DataGridCellEditEndingEventArgs e)
        {
            DataRowView DataRow = e.Row.Item as DataRowView;
            if (e.EditAction == DataGridEditAction.Commit)
            {
                if (e.Row != null && e.Column != null)
                {
                    // Only Name and UserLevel are saved; the header text is used as the column
                    // name in the update.
                    if ((e.Column.Header.ToString() == "Name") || (e.Column.Header.ToString() == "UserLevel"))
                    {
                        object value = null;
                        // Text edits are saved as strings; a ComboBox value is cast to int and
                        // then saved as its string form.
                        if (e.EditingElement is TextBox)
                            value = (e.EditingElement as TextBox).Text;
                        else if (e.EditingElement is ComboBox)
                        {
                            ComboBox Combo = e.EditingElement as ComboBox;
                            value = (int)Combo.SelectedValue;
                        }

                        using (sQLiteConnection = new SQLiteConnection(ConnectionString))
                        {
                            sQLiteConnection.Open();
                            SQLiteCommand sQLiteCommand = new SQLiteCommand("update Users SET " + e.Column.Header.ToString() + " = @value where id = @id", sQLiteConnection);
                            sQLiteCommand.Parameters.AddWithValue("@value", value.ToString());
                            // The id column of the edited row selects the record to change.
                            sQLiteCommand.Parameters.AddWithValue("@id", DataRow["id"]);
                            try
                            {
                                sQLiteCommand.ExecuteNonQuery();
                            }
                            catch (SQLiteException ex)
                            {
                                MessageBox.Show(ex.Message);
                            }
                            sQLiteConnection.Close();
                        }

                        // Reloading after each committed edit, even one that failed, makes the
                        // grid show what is actually stored.
                        GetAllUsers();
                    }
                }
            }
        }

        private void GetAllUsers()
        {
            using (sQLiteConnection = new SQLiteConnection(ConnectionString))
            {
                sQLiteConnection.Open();
                // The Password column is not selected, so passwords never reach the grid.
                SQLiteCommand sQLiteCommand = new SQLiteCommand("SELECT id, Name, UserLevel FROM Users order by id", sQLiteConnection);
                sQLiteCommand.ExecuteNonQueryAsync();

                SQLiteDataAdapter DataAdapter = new SQLiteDataAdapter(sQLiteCommand);
                DataTable Table = new DataTable("Users");

                DataAdapter.Fill(Table);

                UserGrid.ItemsSource = Table.DefaultView;
                sQLiteConnection.Close();
            }
        }

        /// <summary>
        /// The ID is converted with Convert.ToInt32, so a value of 5, whether an int, a long or
        /// "5", deletes row 5. The grid is then reloaded.
        /// </summary>
        public void Remove_Execute(object ID)
        {
            using (sQLiteConnection = new SQLiteConnection(ConnectionString))
            {
                sQLiteConnection.Open();
                SQLiteCommand sQLiteCommand = new SQLiteCommand("delete from Users where id = " + System.Convert.ToInt32(ID), sQLiteConnection);
                sQLiteCommand.ExecuteNonQuery();
                sQLiteConnection.Close();
            }

            GetAllUsers();
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // A user is added only if the name and password are not empty and a level other than
            // None is selected; otherwise the click does nothing.
            if (UserName.Text != string.Empty && Password.Password != string.Empty && UserLevel.SelectedItem != null && (UserLevels)UserLevel.SelectedItem != UserLevels.None)
            {
                using (sQLiteConnection = new SQLiteConnection(ConnectionString))
                {
                    sQLiteConnection.Open();
                    // The level is inserted as its int value, while the name and password are
                    // passed as parameters.
                    SQLiteCommand sQLiteCommand = new SQLiteCommand("insert into Users(Name, Password, UserLevel) values (@name, @password, " + (int)UserLevel.SelectedItem + ")", sQLiteConnection);
                    sQLiteCommand.Parameters.AddWithValue("@name", UserName.Text);
                    sQLiteCommand.Parameters.AddWithValue("@password", Password.Password);
                    try
                    {
                        sQLiteCommand.ExecuteNonQuery();
                    }
                    catch (SQLiteException ex)
                    {
                        MessageBox.Show(ex.Message);
                    }
                    sQLiteConnection.Close();
                }

                // Reloads the grid so the new row and its assigned id appear.
                GetAllUsers();
            }
        }
    }
}
