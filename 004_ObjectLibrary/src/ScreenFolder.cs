/*
 * Keeps the project's screens in an observable collection, created empty by the constructor, under
 * one owning ProjectSolution.
 */
using System.Collections.ObjectModel;

namespace ObjectLibrary
{    
    public class ScreenFolder
    {
        public ProjectSolution Parent { get; set; }

        public ObservableCollection<Screen> Screens { get; set; }

        public ScreenFolder()
        {
            Screens = new ObservableCollection<Screen>();
        }
    }
}
