/*
 * Each test builds its own EventAggregator and a ViewModelProperty subscribed to it, publishes an
 * event and checks the view model right after Publish. This works because Prism runs subscriptions
 * on the publisher thread by default, inside Publish.
 */
using System.Collections.ObjectModel;
using ModuleProperty;
using ObjectLibrary;
using Prism.Events;
using Xunit;

namespace HMI.Tests
{
    /// <summary>
    /// The property panel's view model as the module joins it: events from the shared aggregator.
    /// </summary>
    public class ViewModelPropertyTests
    {
        private readonly EventAggregator events = new EventAggregator();
        /// <summary>
        /// Kept in a field so the view model stays alive, because Prism subscriptions hold their
        /// subscriber weakly by default.
        /// </summary>
        private readonly ViewModelProperty viewModel;

        public ViewModelPropertyTests()
        {
            viewModel = new ViewModelProperty(events);
        }

        [Fact]
        public void DevicesEventAddsAndRemovesDevices()
        {
            var device = new Device { Name = "Line1", AmsNetId = "5.1.2.3.1.1" };

            events.GetEvent<DevicesEvent>().Publish(new Devices { device = device, action = Action.Add });
            Assert.Contains(device, viewModel.Devices);

            events.GetEvent<DevicesEvent>().Publish(new Devices { device = device, action = Action.Remove });
            Assert.DoesNotContain(device, viewModel.Devices);
        }

        [Fact]
        public void PropertyObjectEventSetsSelectedObject()
        {
            var selected = new Device { Name = "Line1" };

            events.GetEvent<PropertyObjectEvent>().Publish(new PropertyObject(selected));

            Assert.Same(selected, viewModel.SelectedObject);
        }

        [Fact]
        public void PagesAndAlarmListsAreKeptApart()
        {
            var pages = new ObservableCollection<string> { "Main", "Boiler" };
            var alarms = new ObservableCollection<string> { "Tank" };

            events.GetEvent<Pages>().Publish(pages);
            events.GetEvent<StringEvent>().Publish(alarms);

            // Both events carry an ObservableCollection<string>; Assert.Same shows each one lands,
            // uncopied, in its own property.
            Assert.Same(pages, viewModel.Pages);
            Assert.Same(alarms, viewModel.AlarmList);
        }
    }
}
