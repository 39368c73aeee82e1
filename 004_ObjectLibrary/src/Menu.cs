/*
 * Menu node of a project, tying its owning ProjectSolution to a WorkSpace.
 */
using System.Windows;
using Prism.Mvvm;
using System.Xml.Serialization;

namespace ObjectLibrary
{
    public class Menu
    {
        public ProjectSolution Parent { get; set; }
        public WorkSpace workSpace { get; set; }
    }
}
