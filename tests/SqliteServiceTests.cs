/*
 * Tests SqliteService against a fresh project folder per test. The constructor creates the project
 * with a separate SqliteService, then opens it with the service under test, whose UserChanged
 * events are collected in a list. Login results are checked from that list, while journal rows and
 * the seeded user count are checked with direct SQL counts against DB/data.sqlite. Dispose clears
 * the SQLite connection pools before deleting the folder, so pooled connections holding the files
 * open do not block the delete.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.IO;
using DbService;
using ObjectLibrary;
using Xunit;

namespace HMI.Tests
{
    public class SqliteServiceTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance of this class for each test, so each test gets its own
        /// GUID-named folder and database.
        /// </summary>
        private readonly string path = Path.Combine(Path.GetTempPath(), "hmi-" + Guid.NewGuid().ToString("N"));
        private readonly SqliteService service = new SqliteService();
        private readonly List<UserChangeEvent> changes = new List<UserChangeEvent>();

        public SqliteServiceTests()
        {
            Directory.CreateDirectory(path);
            // Subscribed before OpenProject runs; since the tests assert a single event after one
            // login, opening the project must raise no UserChanged.
            service.UserChanged += (s, e) => changes.Add(e);
            // The editor makes the project folder; the runner opens it with its own service.
            new SqliteService().CreateProject(path);
            service.OpenProject(path);
        }

        public void Dispose()
        {
            SQLiteConnection.ClearAllPools();
            try { Directory.Delete(path, true); } catch (IOException) { }
        }

        private long Count(string database, string sql)
        {
            using (var connection = new SQLiteConnection("Data Source=" + database + ";Version=3;"))
            {
                connection.Open();
                // count(*) comes back boxed as a 64-bit integer, hence the cast to long.
                return (long)new SQLiteCommand(sql, connection).ExecuteScalar();
            }
        }

        [Fact]
        public void LoginOfSeededUserRaisesItsNameAndLevel()
        {
            Assert.True(service.Login("Technologist", "333"));

            var change = Assert.Single(changes);
            Assert.Equal("Technologist", change.UserName);
            Assert.Equal(UserLevels.Technologist, change.userLevels);
        }

        [Fact]
        public void WrongPasswordFailsWithoutEvent()
        {
            Assert.False(service.Login("Admin", "111"));
            Assert.Empty(changes);
        }

        [Fact]
        public void EmptyNameAndPasswordLogsOut()
        {
            Assert.True(service.Login("", ""));

            var change = Assert.Single(changes);
            Assert.Equal("", change.UserName);
            Assert.Equal(UserLevels.Operator, change.userLevels);
        }

        [Fact]
        public void CreatingAnExistingProjectFailsAndAddsNoUsers()
        {
            // The constructor already created this project, so a second CreateProject on the same
            // path has to throw, and the user table must still hold its four seeded rows, not
            // eight.
            Assert.ThrowsAny<SQLiteException>(() => new SqliteService().CreateProject(path));

            Assert.Equal(4, Count(Path.Combine(path, "DB", "data.sqlite"), "select count(*) from Users"));
        }

        [Fact]
        public void JournalsAddTheirRows()
        {
            service.AddUserJournal("Admin", "User logged.", "Operator");
            service.AddProcessJournal("Admin", "Pump started");
            service.AddProcessJournal("Admin", "Pump stopped");

            string database = Path.Combine(path, "DB", "data.sqlite");
            Assert.Equal(1, Count(database, "select count(*) from UserJournal where UserName = 'Admin' and Description = 'User logged.' and New = 'Operator'"));
            Assert.Equal(2, Count(database, "select count(*) from ProcessJournal where UserName = 'Admin'"));
        }

        [Fact]
        public void AlarmTableListsAlarmTablesWithoutSequence()
        {
            // Made as AlarmsWindow makes it, at the path the code names.
            string alarms = Path.Combine(path, @"DB\Alarm.sqlite");
            using (var connection = new SQLiteConnection("Data Source=" + alarms + ";Version=3;"))
            {
                connection.Open();
                // AUTOINCREMENT makes SQLite add its own sqlite_sequence table, and the insert
                // gives it a row; the expected list therefore shows that GetAlarmTable leaves
                // sqlite_sequence out and sorts the names, since Tank was created before Boiler.
                foreach (string table in new[] { "Tank", "Boiler" })
                    new SQLiteCommand("create table if not exists \"" + table + "\" (id INTEGER PRIMARY KEY AUTOINCREMENT,Description varchar(255), IO varchar(100), AlarmLevel int)", connection).ExecuteNonQuery();
                new SQLiteCommand("insert into Tank (Description, IO, AlarmLevel) values ('Level high', 'DI1', 1)", connection).ExecuteNonQuery();
            }

            Assert.Equal(new[] { "Boiler", "Tank" }, service.GetAlarmTable(path));
        }
    }
}
