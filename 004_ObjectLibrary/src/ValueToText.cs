/*
 * Maps an integer value to display text and a Color.
 */
using System.Windows.Media;


namespace ObjectLibrary
{
    public class ValueToText
    {
        public string Text { get; set; }
        public Color Color { get; set; }
        public int Value { get; set; }
    }
}
