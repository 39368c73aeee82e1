/*
 * Alarm node of a project, holding only a reference to its owning ProjectSolution.
 */
using Prism.Mvvm;
using System.Xml.Serialization;

namespace ObjectLibrary
{
    public class Alarm
    {
        public ProjectSolution Parent { get; set; }
    }
}
