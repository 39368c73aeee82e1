/*
 * Edits alarm definitions kept in the SQLite file DB\Alarm.sqlite under the project folder, where
 * each user table is one group of alarms. The table names fill TableComboBox, and picking one
 * loads its rows into AlarmGrid. A committed edit to Description, IO or AlarmLevel is written back
 * to the row with the same id. Two buttons add a table or add a row to the selected table. Each
 * operation opens its own connection from ConnectionString and closes it when done, so no
 * connection stays open between calls.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Collections.ObjectModel;
using System.Data;
using System.Data.SQLite;

namespace ObjectLibrary
{
    /// <summary>
    /// Logika interakcji dla klasy AlarmsWindow.xaml
    /// </summary>
    public partial class AlarmsWindow : Window, INotifyPropertyChanged
    {
        /// <summary>
        /// Built once in the constructor from the project path; every query method opens a new
        /// pooled connection with it.
        /// </summary>
        string ConnectionString;
        /// <summary>
        /// Reassigned by each using block, so it only refers to the most recent connection, which
        /// is disposed when that block ends.
        /// </summary>
        private SQLiteConnection sQLiteConnection;

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Raises PropertyChanged for the given name; does nothing when no handler is attached.
        /// </summary>
        protected void Changed(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        public RelayCommand RemoveCommand { get; private set; }

        public string ProjectPath = "";

        /// <summary>
        /// Bound as the ItemsSource of TableComboBox and refilled in place by GetAllTables, so the
        /// same instance stays bound.
        /// </summary>
        private ObservableCollection<string> Tables = new ObservableCollection<string>();

        public AlarmsWindow(string ProjectPath)
        {
            InitializeComponent();
            // Makes the window itself the binding source for the XAML.
            DataContext = this;
            this.ProjectPath = ProjectPath;
            // For example, ProjectPath C:\Proj gives Data Source=C:\Proj\DB\Alarm.sqlite.
            ConnectionString = string.Format("Data Source={0};Version=3;Pooling=True;Max Pool Size=100;", Path.Combine(ProjectPath, @"DB\Alarm.sqlite"));
            // Must follow InitializeComponent, because GetAllTables assigns
            // TableComboBox.ItemsSource.
            GetAllTables();
            
            AlarmGrid.CellEditEnding += AlarmGrid_CellEditEnding;
        }

        /// <summary>
        /// Wraps the name in double quotes and doubles any quote inside, so my"tab becomes
        /// "my""tab" and can be used as an SQL table name.
        /// </summary>
        private static string QuoteName(string name)
        {
            return "\"" + name.Replace("\"", "\"\"") + "\"";
        }

        private void GetAllTables()
        {
            Tables.Clear();
            using (sQLiteConnection = new SQLiteConnection(ConnectionString))
            {
                sQLiteConnection.Open();
                using SQLiteCommand sQLiteCommand = new SQLiteCommand("SELECT name FROM sqlite_master WHERE type = 'table' ORDER BY 1", sQLiteConnection);
                using SQLiteDataReader Reader = sQLiteCommand.ExecuteReader();

                // SQLite creates sqlite_sequence itself for AUTOINCREMENT tables such as the ones
                // AddTable_Click makes, so it is not listed as an alarm table; names come out
                // sorted by the first column.
                while (Reader.Read())
                    if ((string)Reader[0] != "sqlite_sequence")
                        Tables.Add((string)Reader[0]);

                TableComboBox.ItemsSource = Tables;

                sQLiteConnection.Close();
            }
        }

        private void AlarmGrid_CellEditEnding(object sender, DataGridCellEditEndingEventArgs e)
        {
            DataRowView DataRow = e.Row.Item as DataRowView;
            if (e.EditAction == DataGridEditAction.Commit)
            {
                if (e.Row != null && e.Column != null)
                {
                    // Only these three columns are written to the database, and the header text is
                    // used as the column name, so the grid headers must match the table's column
                    // names.
                    if ((e.Column.Header.ToString() == "Description") || (e.Column.Header.ToString() == "IO") || e.Column.Header.ToString() == "AlarmLevel")
                    {
                        object value = null;
                        // A TextBox gives its text, and a ComboBox gives its selected value cast
                        // to int; either one is stored through ToString.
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
                            // The table comes from the current combo selection, and the row is
                            // found by the id column of the edited DataRowView.
                            SQLiteCommand sQLiteCommand = new SQLiteCommand("update " + QuoteName(TableComboBox.SelectedValue.ToString()) + " SET " + e.Column.Header.ToString() + " = @value where id = @id", sQLiteConnection);
                            sQLiteCommand.Parameters.AddWithValue("@value", value.ToString());
                            sQLiteCommand.Parameters.AddWithValue("@id", DataRow["id"]);
                            // A failed update is only reported in a message box; the edited value
                            // stays in the grid.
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
                    }
                }
            }
        }

        /// <summary>
        /// Fills a new DataTable with every row of the table in id order and binds the grid to its
        /// DefaultView, replacing the previous source.
        /// </summary>
        private void GetAllAlarms(string TableName)
        {
            using (sQLiteConnection = new SQLiteConnection(ConnectionString))
            {
                sQLiteConnection.Open();
                SQLiteCommand sQLiteCommand = new SQLiteCommand("SELECT * FROM " + QuoteName(TableName) + " order by id", sQLiteConnection);
                sQLiteCommand.ExecuteNonQueryAsync();

                SQLiteDataAdapter DataAdapter = new SQLiteDataAdapter(sQLiteCommand);
                DataTable Table = new DataTable("Alarms");

                DataAdapter.Fill(Table);

                AlarmGrid.ItemsSource = Table.DefaultView;
                sQLiteConnection.Close();
            }
        }

        private void AddAlarm_Click(object sender, RoutedEventArgs e)
        {
            // A row can only be added once a table is selected.
            if (TableComboBox.SelectedValue == null)
                return;

            using (sQLiteConnection = new SQLiteConnection(ConnectionString))
            {
                sQLiteConnection.Open();
                // The new row gets fixed Description and IO values and the int value of
                // AlarmsLevel.Information; its id comes from AUTOINCREMENT.
                SQLiteCommand sQLiteCommand = new SQLiteCommand("insert into " + QuoteName(TableComboBox.SelectedValue.ToString()) + "(Description, IO, AlarmLevel) values ('CoCaCoLa', 'DI1', "+(int)AlarmsLevel.Information+")", sQLiteConnection);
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

            // The grid is reloaded whether or not the insert succeeded.
            GetAllAlarms(TableComboBox.SelectedValue.ToString());
        }

        private void AddTable_Click(object sender, RoutedEventArgs e)
        {
            if (AlarmName.Text != string.Empty)
            {
                using (sQLiteConnection = new SQLiteConnection(ConnectionString))
                {
                    sQLiteConnection.Open();
                    // Because of "if not exists", an existing name causes no change; the columns
                    // match the ones that the insert and the cell edits use.
                    string SQLcmd = "create table if not exists " + QuoteName(AlarmName.Text) + " (id INTEGER PRIMARY KEY AUTOINCREMENT,Description varchar(255), IO varchar(100), AlarmLevel int)";
                    SQLiteCommand sQLiteCommand = new SQLiteCommand(SQLcmd, sQLiteConnection);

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

                // Refreshes the combo list so the new table can be selected.
                GetAllTables();
            }
        }

        private void TableComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            string TableName = (sender as ComboBox).SelectedItem as string;
            // SelectedItem can be null when nothing is selected; the grid is then left as it is.
            if (TableName == null)
                return;

            GetAllAlarms(TableName);
        }
    }
}
