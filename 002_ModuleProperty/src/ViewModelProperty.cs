/*
 * Holds the state shown by the property view and keeps it in step with events published through
 * the Prism event aggregator. The constructor subscribes four handlers, and each one updates a
 * single bindable property. Each setter raises change notification only when the new value is a
 * different reference. Devices is edited in place, so bindings see each item added or removed,
 * while Pages, AlarmList and SelectedObject are replaced wholesale.
 */
using ObjectLibrary;
using Prism.Events;
using Prism.Mvvm;
using System.Collections.ObjectModel;

namespace ModuleProperty
{
    public class ViewModelProperty : BindableBase
    {
        private IEventAggregator _ea  = null;

        public ObservableCollection<Device> Devices
        {
            get { return _Devices; }
            set
            {
                if (Devices != value)
                { SetProperty<ObservableCollection<Device>>(ref _Devices, value, "Devices"); }
            }
        }

        public ObservableCollection<string> Pages
        {
            get { return _Pages; }
            set
            {
                if (Pages != value)
                { SetProperty<ObservableCollection<string>>(ref _Pages, value, "Pages"); }
            }
        }

        public ObservableCollection<string> AlarmList
        {
            get { return _AlarmList; }
            set
            {
                if (AlarmList != value)
                { SetProperty<ObservableCollection<string>>(ref _AlarmList, value, "AlarmList"); }
            }
        }

        public object SelectedObject
        {
            get { return _SelectedObject; }
            set { 
                if (SelectedObject != value)
                { SetProperty<object>(ref _SelectedObject, value, "SelectedObject"); }
            }
        }

        private ObservableCollection<Device> _Devices = new ObservableCollection<Device>();
        private ObservableCollection<string> _Pages   = new ObservableCollection<string>();
        private ObservableCollection<string> _AlarmList = new ObservableCollection<string>();
        private object _SelectedObject = null;

        public ViewModelProperty(IEventAggregator ea)
        {
            _ea = ea;

            // With default options, Subscribe holds the handler weakly and runs it on the
            // publisher's thread.
            _ea.GetEvent<PropertyObjectEvent>().Subscribe(PropertyObjectReceived);
            _ea.GetEvent<DevicesEvent>().Subscribe(DevicesReceived);
            _ea.GetEvent<StringEvent>().Subscribe(AlarmListReceived);

            // Update page list
            _ea.GetEvent<Pages>().Subscribe(PagesReceived);

            // Workaround. Crash
            Devices.Add(new Device() { Name = "" });
        }

        private void PropertyObjectReceived(PropertyObject obj) 
        { 
            // A null PropertyObj clears the selection.
            SelectedObject = obj.PropertyObj;
        }

        private void DevicesReceived(Devices obj)
        {
            // Any other action is ignored, and Remove does nothing when no item equals obj.device.
            if (obj.action == Action.Add)
                Devices.Add(obj.device);
            else if (obj.action == Action.Remove)
                Devices.Remove(obj.device);
        }

        private void AlarmListReceived(ObservableCollection<string> obj)
        {
            // The received instance itself becomes AlarmList, so later edits the publisher makes
            // to that collection reach the view.
            AlarmList = obj;
        }

        private void PagesReceived(ObservableCollection<string> obj)
        {
            Pages = obj;
        }

    }
}
