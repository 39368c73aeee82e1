/*
 * Holds the visualisation's width and height as whole numbers.
 */
namespace ObjectLibrary
{
    public class Properties
    {
        public int VisualisationWidth { get; set; }
        public int VisualisationHeight { get; set; }
    }
}
