/*
 * Maps an integer value to a Color.
 */
using System.Windows.Media;


namespace ObjectLibrary
{
    public class ValueColor
    {
        public Color Color { get; set; }
        public int Value { get; set; }
    }
}
