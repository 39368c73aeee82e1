/*
 * Ties a read value string and a title to a display Color.
 */
using System.Windows.Media;


namespace ObjectLibrary
{
    public class ReadColor
    {
        public Color Color { get; set; }
        public string ReadValue { get; set; }
        public string Title { get; set; }
    }
}
