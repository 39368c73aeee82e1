/*
 * User node of a project, holding only a reference to its owning ProjectSolution.
 */
using Prism.Mvvm;
using System.Xml.Serialization;

namespace ObjectLibrary
{
    public class User
    {
        public ProjectSolution Parent { get; set; }
    }
}
