/*
 * Pairs a Device with an Action; new instances start with a fresh Device and Action.None.
 */
using Prism.Mvvm;


namespace ObjectLibrary
{
    public class Devices : BindableBase
    {
        public Device device { get; set; }
        public Action action { get; set; }

        public Devices()
        {
            device = new Device();
            action = Action.None;
        }
    }
}
