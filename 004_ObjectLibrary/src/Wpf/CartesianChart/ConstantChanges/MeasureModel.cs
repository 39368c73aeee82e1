/*
 * Plain data pair: a point in time and a numeric value.
 */
namespace Wpf.CartesianChart.ConstantChanges
{
    public class MeasureModel
    {
        public System.DateTime DateTime { get; set; }
        public double Value { get; set; }
    }
}
