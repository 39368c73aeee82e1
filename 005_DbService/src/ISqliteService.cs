/*
 * Declares the database operations a project needs: creating or opening its store, checking logins
 * that are reported through UserChanged, listing alarm tables and appending journal rows.
 */
using ObjectLibrary;
using System;
using System.Collections.ObjectModel;

namespace DbService
{
    public interface ISqliteService
    {
        event EventHandler<UserChangeEvent> UserChanged;

        void CreateProject(string ProjectPath);
        void OpenProject(string ProjectPath);
        bool Login(string UserName, string Password);
        ObservableCollection<string> GetAlarmTable(string ProjectPath);

        void AddUserJournal(string UserName, string Description, string New);
        void AddProcessJournal(string UserName, string Description);
    }
}
