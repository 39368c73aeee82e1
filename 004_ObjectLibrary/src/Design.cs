/*
 * Design node of a project, linking its owning ProjectSolution to a WorkSpace.
 */
using Prism.Mvvm;
using System.Xml.Serialization;

namespace ObjectLibrary
{
    public class Design
    {
        public ProjectSolution Parent { get; set; }
        public WorkSpace workSpace { get; set; }
    }
}
