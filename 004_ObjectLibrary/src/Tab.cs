/*
 * Wraps a WPF UIElement as the content of one tab, the payload of TabEvent.
 */
using System.Windows;

namespace ObjectLibrary
{
    public class Tab
    {
        public UIElement Content { get; set; }

        public Tab(UIElement content)
        {
            this.Content = content;
        }
    }
}
