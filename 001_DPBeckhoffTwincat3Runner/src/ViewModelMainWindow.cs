/*
 * Turns a project folder named in the registry into a running HMI and keeps it in step with the
 * PLC devices and the SQLite user database. Load reads the devices, the main layout with its menu
 * and alarm header, and every screen, then subscribes to service events; Run then registers each
 * device with the TwinCAT service. Menu page changes swap the matching screen into the layout's
 * Content control. TwinCAT data and connection events are applied to screen controls on the UI
 * thread, while login, write and process events are recorded through the SQLite service. The
 * handlers share the screen list, the design space and the current user name and level.
 */
using Microsoft.Win32;
using ObjectLibrary;
using Prism.Mvvm;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Xml.Linq;
using TwincatService;
using System.IO;
using System.Reflection;
using Prism.Events;
using DbService;
using System.Collections.ObjectModel;

namespace DP_BeckhoffTwincat3_Runner
{

    public class ViewModelMainWindow : BindableBase
    {
        /// <summary>
        /// Screens read from the project's .hmi file; a page change selects from this list, and the
        /// data, device, user and journal handlers walk it.
        /// </summary>
        List<WorkSpace> ScreenList { get; set; }
        /// <summary>
        /// Starts empty, so Run adds nothing when no project was loaded.
        /// </summary>
        ObservableCollection<Device> DeviceList { get; set; } = new ObservableCollection<Device>();
        /// <summary>
        /// Construction time; process journal entries are not written during the first five seconds
        /// after it.
        /// </summary>
        DateTime started;
        /// <summary>
        /// Current user's level, compared against the level each write request requires; it changes
        /// only through the UserChanged event.
        /// </summary>
        UserLevels userLevel = UserLevels.Operator;
        string UserName = "";
        public WorkSpace DesignSpace = null;
        public AlarmHeader alarmHeader = null;
        ITCService tCService;
        ISqliteService sqliteService;
        string path;
        /// <summary>
        /// Both services arrive through the Unity container and are held for the window's lifetime.
        /// </summary>
        public ViewModelMainWindow(ITCService tCService, ISqliteService sqliteService)
        {
            started = DateTime.Now;
            this.tCService = tCService;
            this.sqliteService = sqliteService;
        }
        public void Load()
        {
            // Any exception here is swallowed and DesignSpace is then null, so MainWindow shows a
            // message instead of a layout without menu, data, device or user handlers.
            try
            {
                using RegistryKey rkey = Registry.CurrentUser.OpenSubKey(@"SOFTWARE\DRATEREX\StartUp");
                if (rkey != null)
                {
                    // The stored path is the project folder, and each loader below builds its file
                    // paths from it.
                    path = rkey.GetValue("Path").ToString();
                    // Devices must be read before the layout and screens, because LoadProject
                    // deserializes controls against the DeviceList field and Pages receives it as
                    // a parameter.
                    DeviceList = GetDevices(path);
                    DesignSpace = LoadProject(path);
                    ScreenList = Pages(path, DeviceList);
                    // The SQLite service opens its data from the same project folder, so the login
                    // and journal handlers below record into this project.
                    sqliteService.OpenProject(path);
                    // LoadProject places the menu workspace inside the VisuMenu control, and this
                    // line fetches it back from there to listen for page selections.
                    var menuSpace = DesignSpace.Children.OfType<VisuMenu>().First().GetChilds().OfType<WorkSpace>().First();
                    menuSpace.PageChange += MenuSpace_PageChange;
                }
                // These subscriptions also run when the registry key is missing, in which case
                // DesignSpace and ScreenList are still null.
                sqliteService.UserChanged += SqliteService_UserChanged;
                tCService.DataChanged += TCService_DataChanged;
                tCService.DeviceChanged += TCService_DeviceChanged;
            }
            catch { DesignSpace = null; }
        }

        /// <summary>
        /// Swaps the screen named by the menu into the layout's Content control, which holds one
        /// screen at a time.
        /// </summary>
        private void MenuSpace_PageChange(object sender, string e)
        {
            try
            {
                WorkSpace space = new WorkSpace();
                // The whole list is scanned, so with duplicate names the last match wins; with no
                // match an empty new WorkSpace is shown.
                foreach (var screen in ScreenList)
                {
                    if (screen.ScreenName == e)
                        space = screen;
                }
                var Content = DesignSpace.Children.OfType<Content>().First();
                Content.ClearChildren();
                Content.AddChild(space);
            }
            catch (Exception ex)
            {
                // Failures, such as a layout without a Content control, are shown to the user
                // rather than thrown out of the event.
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Builds the main layout from Design.xml and the menu from Menu.xml, but only when the
        /// folder holds a .hmi file with the folder's own name; otherwise an empty WorkSpace is
        /// returned.
        /// </summary>
        private WorkSpace LoadProject(string path)
        {

            WorkSpace designSpace = new WorkSpace();

            // For path C:\Projects\Line1 the file name is Line1, so the checked file is
            // C:\Projects\Line1\Line1.hmi.
            string fileName = System.IO.Path.GetFileName(path);
            if (File.Exists(System.IO.Path.Combine(path, fileName + ".hmi")))
            {
                XElement designXml = XElement.Load(path + @"\Design.xml");
                // The size and colours are applied only when the stored Type equals WorkSpace's
                // assembly-qualified name; the objects below are loaded in either case.
                if (designXml.Element("WorkSpace").Element("Type").Value == designSpace.GetType().AssemblyQualifiedName)
                {
                    designSpace.ScreenName = designXml.Element("WorkSpace").Element("ScreenName").Value;
                    // Invariant culture makes "1024.5" parse as 1024.5 whatever the machine's
                    // regional decimal separator is.
                    designSpace.Width = Convert.ToDouble(designXml.Element("WorkSpace").Element("Width").Value, System.Globalization.CultureInfo.InvariantCulture);
                    designSpace.Height = Convert.ToDouble(designXml.Element("WorkSpace").Element("Height").Value, System.Globalization.CultureInfo.InvariantCulture);
                    designSpace.BackColor = (Color)ColorConverter.ConvertFromString(designXml.Element("WorkSpace").Element("BackColor").Value);
                    designSpace.Border_Color = (Color)ColorConverter.ConvertFromString(designXml.Element("WorkSpace").Element("Border_Color").Value);
                    designSpace.AllowDrop = false;
                }
                var lists = from objs in designXml.Elements("Objects").Elements() select objs;
                foreach (var list in lists)
                {
                    designSpace.AddChildren(WorkSpace.DeserializeObjects(list, 0, 0, DeviceList));
                }
                foreach (ControlBase control in designSpace.Children.OfType<ControlBase>())
                {
                    control.SnapsToDevicePixels = true;
                    // Run is set on every control so it behaves as live runtime content.
                    control.Run = true;
                    if (control is AlarmHeader header)
                        header.ProjectPath = path;
                }
                designSpace.LoginChange += WorkSpace_LoginChange;

                // First() throws when the layout has no VisuMenu or no AlarmHeader; Load catches
                // that and leaves DesignSpace null.
                var visuMenu = designSpace.Children.OfType<VisuMenu>().First();
                alarmHeader = designSpace.Children.OfType<AlarmHeader>().First();
                XElement menuXml = XElement.Load(path + @"\Menu.xml");
                WorkSpace menuSpace = new WorkSpace();
                // Same header check as the main layout, applied to the menu's own workspace
                // description.
                if (menuXml.Element("WorkSpace").Element("Type").Value == menuSpace.GetType().AssemblyQualifiedName)
                {
                    menuSpace.ScreenName = menuXml.Element("WorkSpace").Element("ScreenName").Value;
                    menuSpace.Width = Convert.ToDouble(menuXml.Element("WorkSpace").Element("Width").Value, System.Globalization.CultureInfo.InvariantCulture);
                    menuSpace.Height = Convert.ToDouble(menuXml.Element("WorkSpace").Element("Height").Value, System.Globalization.CultureInfo.InvariantCulture);
                    menuSpace.BackColor = (Color)ColorConverter.ConvertFromString(menuXml.Element("WorkSpace").Element("BackColor").Value);
                    menuSpace.Border_Color = (Color)ColorConverter.ConvertFromString(menuXml.Element("WorkSpace").Element("Border_Color").Value);

                }
                var menuLists = from objs in menuXml.Elements("Objects").Elements() select objs;
                foreach (var menuList in menuLists)
                {
                    menuSpace.AddChildren(WorkSpace.DeserializeObjects(menuList, 0, 0, DeviceList));
                }
                foreach (ControlBase menuControl in menuSpace.Children.OfType<ControlBase>())
                {
                    menuControl.SnapsToDevicePixels = true;
                    menuControl.Run = true;
                }

                // The menu workspace lives inside the VisuMenu control, which is where Load looks
                // for it to subscribe to page changes.
                visuMenu.AddChild(menuSpace);

            }

            return designSpace;
        }
        /// <summary>
        /// Reads Devices\Devices.xml; each child of the Devices element becomes one Device with its
        /// Name and AmsNetId.
        /// </summary>
        private ObservableCollection<Device> GetDevices(string path)
        {
            var devices = new ObservableCollection<Device>();
            XElement devicesXml = XElement.Load(path + @"\Devices\Devices.xml");
            var deviceElements = from element in devicesXml.Elements("Devices").Elements() select element;
            foreach (var deviceElement in deviceElements)
            {
                // A device entry without a Name or AmsNetId element throws here, which ends Load
                // through its catch.
                Device device = new Device
                {
                    Name = deviceElement.Element("Name").Value,
                    AmsNetId = deviceElement.Element("AmsNetId").Value,
                };
                devices.Add(device);
            }
            return devices;

        }

        /// <summary>
        /// Loads every screen listed under Screens in the .hmi file, reading each from
        /// Screens\&lt;Name&gt;.xml, and wires its login and write events.
        /// </summary>
        private List<WorkSpace> Pages(string path, ObservableCollection<Device> DeviceList)
        {
            List<WorkSpace> designSpaces = new List<WorkSpace>();
            string fileName = System.IO.Path.GetFileName(path);
            if (File.Exists(System.IO.Path.Combine(path, fileName + ".hmi")))
            {
                XElement xElement = XElement.Load(System.IO.Path.Combine(path, fileName + ".hmi"));
                var screenElements = from files in xElement.Elements("Screens").Elements() select files;
                foreach (var screenElement in screenElements)
                {
                    WorkSpace screen = new WorkSpace();
                    string file = screenElement.Element("Name").Value;
                    // A listed screen whose XML file is missing throws, so one bad entry stops the
                    // whole project load.
                    XElement screenXml = XElement.Load(path + @"\Screens\" + file + ".xml");

                    if (screenXml.Element("WorkSpace").Element("Type").Value == screen.GetType().AssemblyQualifiedName)
                    {
                        screen.ScreenName = screenXml.Element("WorkSpace").Element("ScreenName").Value;
                        screen.Width = Convert.ToDouble(screenXml.Element("WorkSpace").Element("Width").Value, System.Globalization.CultureInfo.InvariantCulture);
                        screen.Height = Convert.ToDouble(screenXml.Element("WorkSpace").Element("Height").Value, System.Globalization.CultureInfo.InvariantCulture);
                        screen.BackColor = (Color)ColorConverter.ConvertFromString(screenXml.Element("WorkSpace").Element("BackColor").Value);
                        screen.Border_Color = (Color)ColorConverter.ConvertFromString(screenXml.Element("WorkSpace").Element("Border_Color").Value);
                    }
                    var lists = from objs in screenXml.Elements("Objects").Elements() select objs;
                    foreach (var list in lists)
                    {
                        screen.AddChildren(WorkSpace.DeserializeObjects(list, 0, 0, DeviceList));
                    }
                    foreach (ControlBase control in screen.Children.OfType<ControlBase>())
                    {
                        control.SnapsToDevicePixels = true;
                        control.Run = true;
                        if (control is Alarms alarms)
                            alarms.ProjectPath = path;
                        if (control is Journal journal)
                        {
                            // Journals get the project path before refreshing, so the user and
                            // process entries are read from this project.
                            journal.ProjectPath = path;
                            journal.Refresh();
                            journal.RefreshProcess();
                        }
                    }
                    // Screens raise write requests as well as logins, while the main layout is
                    // subscribed only to logins.
                    screen.LoginChange += WorkSpace_LoginChange;
                    screen.WriteChange += WorkSpace_WriteChange;
                    designSpaces.Add(screen);
                }
            }
            return designSpaces;
        }

        /// <summary>
        /// Checks the credentials with the SQLite service and journals the attempt under the name
        /// held before it, with the attempted name as detail.
        /// </summary>
        private void WorkSpace_LoginChange(object sender, UserLoginEvent e)
        {
            // UserName is changed only by the UserChanged event, so it is captured here before any
            // login work.
            string previousUser = UserName;
            bool loggedIn = sqliteService.Login(e.UserName, e.Password);
            if (loggedIn) sqliteService.AddUserJournal(previousUser, "User logged.", e.UserName);
            else sqliteService.AddUserJournal(previousUser, "User failed login.", e.UserName);
            UserJournalRefresh();
        }
        private void WorkSpace_WriteChange(object sender, WriteDataChangeEvent e)
        {
            // Levels are compared as enum values: a request needing a higher level than the
            // current one is dropped without writing or journaling.
            if (userLevel < e.userLevel) return;
            tCService.WriteData(e.device, e.VariableName, e.Value);
            // The write is journaled under the current user with the variable and device in the
            // text and the value as detail.
            sqliteService.AddUserJournal(UserName, $"Write to device {e.device.Name} variable {e.VariableName}", e.Value.ToString());
            UserJournalRefresh();
        }
        /// <summary>
        /// Mirrors the new user and level into the view model and into every Login control that is
        /// a direct child of a screen or of the main layout.
        /// </summary>
        private void SqliteService_UserChanged(object sender, UserChangeEvent e)
        {
            UserName = e.UserName;
            userLevel = e.userLevels;
            foreach (var screen in ScreenList)
            {
                foreach (Login login in screen.Children.OfType<Login>())
                {
                    login.UserName = e.UserName;
                    login.UserLevel = e.userLevels;
                }
            }
            foreach (Login headerLogin in DesignSpace.Children.OfType<Login>())
            {
                headerLogin.UserName = e.UserName;
                headerLogin.UserLevel = e.userLevels;
            }
        }
        /// <summary>
        /// Dispatcher.Invoke runs the refresh synchronously on the layout's UI thread, so this can
        /// be called from service event threads.
        /// </summary>
        private void UserJournalRefresh()
        {
            DesignSpace.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, (System.Action)(() =>
            {
                foreach (var screen in ScreenList)
                {
                    foreach (Journal journal in screen.Children.OfType<Journal>())
                    {
                        journal.Refresh();
                    }
                }

            }));
        }
        /// <summary>
        /// Same UI-thread marshalling as UserJournalRefresh, but reloads the process part of each
        /// journal.
        /// </summary>
        private void ProcessJournalRefresh()
        {
            DesignSpace.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, (System.Action)(() =>
            {
                foreach (var screen in ScreenList)
                {
                    foreach (Journal journal in screen.Children.OfType<Journal>())
                    {
                        journal.RefreshProcess();
                    }
                }

            }));
        }
        /// <summary>
        /// Routes one PLC value change to every screen control bound to that device and variable,
        /// all on the layout's UI thread.
        /// </summary>
        private void TCService_DataChanged(object sender, DataChangeEvent e)
        {
            DesignSpace.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, (System.Action)(() =>
            {
                foreach (var screen in ScreenList)
                {
                    foreach (ControlBase controlBase in screen.Children.OfType<ControlBase>())
                    {
                        try
                        {
                            // Device, ReadVariable and ReadError are looked up by name through
                            // reflection, so any control type that has them takes part; a control
                            // without them gets an empty Device and empty strings.
                            Device device = controlBase.GetType().GetProperty("Device") == null ? new Device() : (Device)controlBase.GetType().GetProperty("Device").GetValue(controlBase);
                            string read = controlBase.GetType().GetProperty("ReadVariable") == null ? "" : (string)controlBase.GetType().GetProperty("ReadVariable").GetValue(controlBase);
                            string error = controlBase.GetType().GetProperty("ReadError") == null ? "" : (string)controlBase.GetType().GetProperty("ReadError").GetValue(controlBase);

                            if (device != new Device() && read != string.Empty)
                            {
                                // A value is applied only when both device name and variable name
                                // match, since different devices can use the same variable name.
                                if (e.DeviceName == device.Name)
                                {
                                    if (read == e.VariableName)
                                    {
                                        controlBase.GetType().GetProperty("ReadValue").SetValue(controlBase, e.Data);
                                    }
                                }
                            }
                            if (device != new Device() && error != string.Empty)
                            {
                                if (e.DeviceName == device.Name)
                                {
                                    if (error == e.VariableName)
                                    {
                                        // The same event can feed both ReadValue and
                                        // ReadErrorValue when a control's read and error variables
                                        // are the same.
                                        controlBase.GetType().GetProperty("ReadErrorValue").SetValue(controlBase, e.Data);
                                    }
                                }
                            }
                            if (controlBase is Chart chart)
                            {
                                if (device != new Device())
                                {
                                    if (e.DeviceName == device.Name)
                                    {
                                        if (chart.ChartLines.Count > 0)
                                        {
                                            foreach (ReadColor readColor in chart.ChartLines)
                                            {
                                                if (readColor.ReadValue != string.Empty)
                                                {
                                                    if (readColor.ReadValue == e.VariableName)
                                                    {
                                                        // The line's position in ChartLines is its chart
                                                        // series index; for ChartLines [A, B] a change of B
                                                        // adds a point to series 1.
                                                        chart.AddValues(chart.ChartLines.IndexOf(readColor), Convert.ToDouble(e.Data));
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                            // Process events in the first five seconds are ignored: with started
                            // at 10:00:00 nothing is journaled before 10:00:05, so values present
                            // at connection time are not logged as new events.
                            if (controlBase is Journal journal && started.AddSeconds(5) < DateTime.Now)
                            {

                                foreach (var process in journal.Process)
                                {
                                    if (e.DeviceName == process.DeviceName)
                                    {
                                        if (e.VariableName == process.ReadVariable)
                                        {
                                            // The value is converted to an integer and compared
                                            // with the process's trigger value; the first matching
                                            // process is journaled and the loop stops.
                                            if (Convert.ToInt32(e.Data) == process.Value)
                                            {
                                                sqliteService.AddProcessJournal(UserName, process.Description);
                                                ProcessJournalRefresh();
                                                break;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        catch
                        { }

                    }
                }
                // The alarm header lives in the main layout, not in a screen, so it is updated
                // here apart from the screen loop.
                if (alarmHeader != null)
                {
                    if (alarmHeader.Device.Name == e.DeviceName && alarmHeader.ReadVariable == e.VariableName)
                    {
                        alarmHeader.ReadValue = e.Data;
                    }
                }

            }));
        }
        /// <summary>
        /// Applies each connection and ADS state change to the DeviceControl items that are direct
        /// children of the screens, using each screen's own dispatcher.
        /// </summary>
        private void TCService_DeviceChanged(object sender, DeviceChangeEvent e)
        {
            foreach (var screen in ScreenList)
            {
                screen.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, (System.Action)(() =>
                {
                    foreach (DeviceControl deviceControl in screen.Children.OfType<DeviceControl>())
                    {
                        try
                        {
                            // Both properties are set through reflection by name, and failures are
                            // swallowed for each control.
                            deviceControl.GetType().GetProperty("ConnectionState").SetValue(deviceControl, e.ConnectionState);
                            deviceControl.GetType().GetProperty("ADSState").SetValue(deviceControl, e.AdsState);
                        }
                        catch
                        { }
                    }

                }));
            }
        }
        /// <summary>
        /// Registers each loaded device with the TwinCAT service; MainWindow calls this after Load,
        /// once the data and device handlers are subscribed.
        /// </summary>
        public void Run()
        {
            foreach (Device device in DeviceList)
                tCService.Add(device);
        }
    }
}
