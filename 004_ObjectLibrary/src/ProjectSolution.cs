/*
 * Root of a project, holding its name, path and one reference to each section node and folder.
 */
using System.Collections.Generic;

namespace ObjectLibrary
{
    public class ProjectSolution
    {
        #region File

        public string Name { get; set; }
        public string Path { get; set; }
        public User Users { get; set; }
        public Alarm Alarms { get; set; }
        public Properties Property { get; set; }
        public Design Design { get; set; }
        public Menu Menu { get; set; }
        public DeviceFolder FolderDevice { get; set; }
        public ScreenFolder FolderScreen { get; set; }

        /// <summary>
        /// Builds a new list on each read, in the fixed order Property, Users, Alarms,
        /// FolderScreen, FolderDevice, Design, Menu; unset members appear as null entries, and
        /// changing the returned list changes nothing on the solution.
        /// </summary>
        public IList<object> Items
        {
            get {
                IList<object> output = new List<object>() { Property, Users, Alarms, FolderScreen, FolderDevice ,Design,Menu};
                return output;
            }
        }
        #endregion
    }
}
