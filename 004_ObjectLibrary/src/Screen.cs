/*
 * One screen of a project, pointing to its ScreenFolder and to a WorkSpace.
 */
using System.Windows;
using Prism.Mvvm;
using System.Xml.Serialization;

namespace ObjectLibrary
{
    public class Screen
    {
        public ScreenFolder Parent { get; set; }
        public WorkSpace workSpace { get; set; }
    }
}
