// Stand-in for LiveCharts.Wpf: a plain chart that holds its series and axes and draws nothing.
using System;
using System.Collections;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace LiveCharts
{
    public interface IChartValues : IList
    {
    }

    public class ChartValues<T> : ObservableCollection<T>, IChartValues
    {
    }

    public class SeriesCollection : ObservableCollection<Wpf.Series>
    {
    }

    public static class Charting
    {
        /// <summary>Accepts how points of type T are plotted; the stand-in plots nothing.</summary>
        public static void For<T>(object mapper)
        {
        }
    }
}

namespace LiveCharts.Configurations
{
    /// <summary>Accepts how points are plotted; the stand-in plots nothing.</summary>
    public class CartesianMapper<T>
    {
        public CartesianMapper<T> X(Func<T, double> value) { return this; }

        public CartesianMapper<T> Y(Func<T, double> value) { return this; }
    }

    public static class Mappers
    {
        public static CartesianMapper<T> Xy<T>() { return new CartesianMapper<T>(); }
    }
}

namespace LiveCharts.Defaults
{
    internal class Marker
    {
    }
}

namespace LiveCharts.Wpf
{
    public static class DefaultGeometries
    {
        public static readonly Geometry None = null;
    }

    public abstract class Series : FrameworkElement
    {
        /// <summary>
        /// Plain properties in this stub, so XAML bindings to them fail; in LiveCharts.Wpf these
        /// are dependency properties.
        /// </summary>
        public IChartValues Values { get; set; }
        public string Title { get; set; }
        public Brush Stroke { get; set; }
        public Brush Fill { get; set; }
        public Geometry PointGeometry { get; set; }
    }

    public class LineSeries : Series
    {
    }

    public class Separator : FrameworkElement
    {
        public static readonly DependencyProperty StepProperty = DependencyProperty.Register("Step", typeof(double), typeof(Separator));
        public double Step { get { return (double)GetValue(StepProperty); } set { SetValue(StepProperty, value); } }
    }

    public class Axis : FrameworkElement
    {
        public static readonly DependencyProperty LabelFormatterProperty = DependencyProperty.Register("LabelFormatter", typeof(Func<double, string>), typeof(Axis));
        public static readonly DependencyProperty MaxValueProperty = DependencyProperty.Register("MaxValue", typeof(double), typeof(Axis));
        public static readonly DependencyProperty MinValueProperty = DependencyProperty.Register("MinValue", typeof(double), typeof(Axis));
        public static readonly DependencyProperty UnitProperty = DependencyProperty.Register("Unit", typeof(double), typeof(Axis));

        public Func<double, string> LabelFormatter { get { return (Func<double, string>)GetValue(LabelFormatterProperty); } set { SetValue(LabelFormatterProperty, value); } }
        public double MaxValue { get { return (double)GetValue(MaxValueProperty); } set { SetValue(MaxValueProperty, value); } }
        public double MinValue { get { return (double)GetValue(MinValueProperty); } set { SetValue(MinValueProperty, value); } }
        public double Unit { get { return (double)GetValue(UnitProperty); } set { SetValue(UnitProperty, value); } }
        public Separator Separator { get; set; }
    }

    public class AxesCollection : ObservableCollection<Axis>
    {
    }

    /// <summary>
    /// Draws nothing here, as it has no template, unlike the LiveCharts.Wpf chart, which plots its
    /// series against its axes.
    /// </summary>
    public class CartesianChart : Control
    {
        public static readonly DependencyProperty SeriesProperty = DependencyProperty.Register("Series", typeof(SeriesCollection), typeof(CartesianChart));

        public SeriesCollection Series { get { return (SeriesCollection)GetValue(SeriesProperty); } set { SetValue(SeriesProperty, value); } }
        public AxesCollection AxisX { get; } = new AxesCollection();
        public AxesCollection AxisY { get; } = new AxesCollection();
    }
}
