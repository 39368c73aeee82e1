/*
 * Keeps a project's SQLite data under its DB folder. CreateProject builds data.sqlite with a users
 * table and two journal tables, while OpenProject only points the service at an existing file.
 * Both store the connection string that Login, AddUserJournal and AddProcessJournal later read, so
 * one of them must run before those calls. Each operation opens a fresh connection in a using
 * block, reusing the sQLiteConnection field, and closes it before returning. Login reports a match
 * through UserChanged instead of changing the service's own UserName and UserLevel.
 */
using ObjectLibrary;
using System;
using System.Collections.ObjectModel;
using System.Data.SQLite;
using System.Globalization;
using System.IO;

namespace DbService
{
    public class SqliteService : ISqliteService
    {
        private string _UserName = "";
        private UserLevels _UserLevel;
        /// <summary>
        /// Set by CreateProject or OpenProject, and null until one of them runs.
        /// </summary>
        private string connectionString;
        /// <summary>
        /// Overwritten by every method that opens a connection, so it holds no open connection
        /// between calls.
        /// </summary>
        private SQLiteConnection sQLiteConnection;

        public string UserName
        {
            get { return _UserName; }
            set
            {
                // Assigns only when the value differs and raises nothing, so UserChanged is not
                // tied to this property.
                if (UserName != value)
                {
                    _UserName = value;
                }
            }
        }

        public UserLevels UserLevel
        {
            get { return _UserLevel; }
            set
            {
                if(UserLevel!=value)
                _UserLevel = value;
            }
        }

        public event EventHandler<UserChangeEvent> UserChanged;

        public SqliteService()
        {
            // A new service starts as Noname at Operator level, the same state that CreateProject
            // and OpenProject reset to.
            UserName = "Noname";
            UserLevel = UserLevels.Operator;
        }

        public void CreateProject(string ProjectPath)
        {
            UserName = "Noname";
            UserLevel = UserLevels.Operator;
            string FolderPath = Path.Combine(ProjectPath, "DB");
            // CreateDirectory is harmless if DB already exists, but on an existing data.sqlite the
            // first create table statement throws because Users is already there.
            Directory.CreateDirectory(FolderPath);

            // The same connection string format is rebuilt in OpenProject and, for Alarm.sqlite,
            // in GetAlarmTable.
            connectionString = string.Format("Data Source={0};Version=3;Pooling=True;Max Pool Size=100;", Path.Combine(FolderPath, "data.sqlite"));
            using (sQLiteConnection = new SQLiteConnection(connectionString))
            {
                sQLiteConnection.Open();
                string sql = "create table Users (id INTEGER PRIMARY KEY AUTOINCREMENT,Name varchar(50), Password varchar(100), UserLevel int)";
                SQLiteCommand command = new SQLiteCommand(sql, sQLiteConnection);
                command.ExecuteNonQuery();


                // Seeds one account per level, with UserLevel values 1 to 4, and Login matches
                // Name and Password against these rows exactly.
                sql = "insert into Users (Name, Password, UserLevel) values ('Operator', '111', 1)" + ",('Technician', '222', 2)" + ",('Technologist', '333', 3)" + ",('Admin', '999', 4)";
                command = new SQLiteCommand(sql, sQLiteConnection);
                command.ExecuteNonQuery();

                // DateTime is stored as text, in the format the journal methods write.
                sql = "create table UserJournal (id INTEGER PRIMARY KEY AUTOINCREMENT,UserName varchar(255), DateTime varchar(255), Description varchar(255), New varchar(100))";
                command = new SQLiteCommand(sql, sQLiteConnection);
                command.ExecuteNonQuery();

                sql = "create table ProcessJournal (id INTEGER PRIMARY KEY AUTOINCREMENT,UserName varchar(255), DateTime varchar(255), Description varchar(255))";
                command = new SQLiteCommand(sql, sQLiteConnection);
                command.ExecuteNonQuery();

                sQLiteConnection.Close();

            }
        }

        public void OpenProject(string ProjectPath)
        {
            UserName = "Noname";
            UserLevel = UserLevels.Operator;
            string FolderPath = Path.Combine(ProjectPath, "DB");
            // No file is opened or checked here, and the path is used only when a later method
            // opens a connection.
            connectionString = string.Format("Data Source={0};Version=3;Pooling=True;Max Pool Size=100;", Path.Combine(FolderPath, "data.sqlite"));
        }

        public bool Login(string UserName, string Password)
        {
            // An empty name or password is treated as a logout: listeners receive an empty name at
            // Operator level, and the call returns true.
            if (UserName != "" && Password != "")
            {
                using (sQLiteConnection = new SQLiteConnection(connectionString))
                {

                    sQLiteConnection.Open();
                    string sql = "select Name, UserLevel from Users where Name = @name and Password = @password";
                    using SQLiteCommand command = new SQLiteCommand(sql, sQLiteConnection);
                    command.Parameters.AddWithValue("@name", UserName);
                    command.Parameters.AddWithValue("@password", Password);
                    string loggedUserName = "";
                    using SQLiteDataReader reader = command.ExecuteReader();
                    // Each matching row raises UserChanged with its Name and UserLevel; with the
                    // seeded data, Admin and 999 give one event at level 4.
                    while (reader.Read())
                    {
                        loggedUserName = (string)reader[0];
                        UserChanged.Invoke(this, new UserChangeEvent() { UserName = (string)reader[0], userLevels = (UserLevels)reader[1] });
                    }
                    sQLiteConnection.Close();
                    // When no row matched, loggedUserName is still empty, so a wrong name or
                    // password returns false without raising the event.
                    if (loggedUserName == "") return false;
                }

                return true;
            }
            else
            {
                UserChanged.Invoke(this, new UserChangeEvent() { UserName = "", userLevels = UserLevels.Operator });

                return true;
            }

        }
        public ObservableCollection<string> GetAlarmTable(string ProjectPath)
        {
            // Alarm data lives in a separate Alarm.sqlite under the given ProjectPath, not in
            // data.sqlite.
            string alarmConnectionString = string.Format("Data Source={0};Version=3;Pooling=True;Max Pool Size=100;", Path.Combine(ProjectPath, @"DB\Alarm.sqlite"));
            using (sQLiteConnection = new SQLiteConnection(alarmConnectionString))
            {
                ObservableCollection<string> AlarmList = new ObservableCollection<string>();

                sQLiteConnection.Open();

                using SQLiteCommand command = new SQLiteCommand("SELECT name FROM sqlite_master WHERE type = 'table' ORDER BY 1", sQLiteConnection);

                using SQLiteDataReader reader = command.ExecuteReader();
                while (reader.Read())
                {
                    // sqlite_sequence is SQLite's internal table for AUTOINCREMENT counters, so it
                    // is kept out of the list, and the remaining names arrive sorted by ORDER BY
                    // 1.
                    if ((string)reader[0] != "sqlite_sequence")
                        AlarmList.Add((string)reader[0]);
                }

                sQLiteConnection.Close();

                return AlarmList;
            }
        }

        public void AddUserJournal(string UserName, string Description, string New)
        {
            using (sQLiteConnection = new SQLiteConnection(connectionString))
            {
                sQLiteConnection.Open();
                string sql = "insert into UserJournal (UserName, DateTime, Description, New) values (@userName, @dateTime, @description, @new)";
                SQLiteCommand command = new SQLiteCommand(sql, sQLiteConnection);
                command.Parameters.AddWithValue("@userName", UserName);
                // Invariant culture keeps the month-first format with milliseconds the same
                // whatever the machine's regional settings.
                command.Parameters.AddWithValue("@dateTime", DateTime.Now.ToString("MM/dd/yyyy HH:mm:ss.fff", CultureInfo.InvariantCulture));
                command.Parameters.AddWithValue("@description", Description);
                command.Parameters.AddWithValue("@new", New);
                command.ExecuteNonQueryAsync();
                sQLiteConnection.Close();

            }
        }

        public void AddProcessJournal(string UserName, string Description)
        {
            using (sQLiteConnection = new SQLiteConnection(connectionString))
            {
                sQLiteConnection.Open();
                string sql = "insert into ProcessJournal (UserName, DateTime, Description) values (@userName, @dateTime, @description)";
                SQLiteCommand command = new SQLiteCommand(sql, sQLiteConnection);
                command.Parameters.AddWithValue("@userName", UserName);
                command.Parameters.AddWithValue("@dateTime", DateTime.Now.ToString("MM/dd/yyyy HH:mm:ss.fff", CultureInfo.InvariantCulture));
                command.Parameters.AddWithValue("@description", Description);
                command.ExecuteNonQueryAsync();
                sQLiteConnection.Close();

            }
        }
    }
}
