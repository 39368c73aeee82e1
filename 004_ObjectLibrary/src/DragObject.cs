/*
 * Pairs a ControlBase control with an optional desired Size.
 */
using System.Windows;

namespace ObjectLibrary
{
    public class DragObject
    {
        public ControlBase UI { get; set; }
        public Size? DesiredSize { get; set; }
    }
}
