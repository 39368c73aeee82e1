/*
 * Plots one live line per ChartLines entry on a LiveCharts chart with time on the X axis. Callers
 * store each line's latest reading with AddValues. While Run is true, a DispatcherTimer calls Read
 * every Period seconds; Read stamps all the readings with one time, appends them to their series,
 * trims each series to Samples points and slides the axis window. Series, SeriesCollection and
 * Values are all indexed in ChartLines order, so any rebuild of the lines must rebuild all three
 * together. The control is its own DataContext, so its XAML binds straight to these properties.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Threading;
using LiveCharts;
using LiveCharts.Configurations;
using LiveCharts.Defaults;
using LiveCharts.Wpf;
using System.Windows.Media;
using Wpf.CartesianChart.ConstantChanges;
using System.ComponentModel;

namespace ObjectLibrary
{
    /// <summary>
    /// Interaction logic for Chart.xaml
    /// </summary>
    public partial class Chart : ControlBase
    {
        public Chart()
        {
            // Uses the runtime type name, so a subclass reports its own name rather than Chart.
            Typ = this.GetType().Name;
            InitializeComponent();
            SeriesCollection = new SeriesCollection();
            timer = new DispatcherTimer();
            timer.Tick += timer_Tick;
            // Period's setter has not run yet, so this reads the 30-second field default directly.
            timer.Interval = TimeSpan.FromSeconds(Period);

            var mapper = Mappers.Xy<MeasureModel>()
                .X(model => model.DateTime.Ticks)   //use DateTime.Ticks as X
                .Y(model => model.Value);           //use the value property as Y
            // Registers the mapping for MeasureModel with LiveCharts globally, so any chart
            // plotting MeasureModel points uses DateTime ticks as X and Value as Y.
            Charting.For<MeasureModel>(mapper);

            ChartValues = new ChartValues<MeasureModel>();
            //lets set how to display the X Labels
            DateTimeFormatter = value => new DateTime((long)value).ToString("HH:mm");
            //AxisStep forces the distance between each separator in the X axis
            AxisStep = TimeSpan.FromMinutes(5).Ticks;
            //AxisUnit lets the axis know that we are plotting minutes
            //this is not always necessary, but it can prevent wrong labeling
            AxisUnit = TimeSpan.FromMinutes(1).Ticks;

            // Gives the axis a window before any point exists, so an empty chart already shows the
            // current time range.
            SetAxisLimits(DateTime.Now);

            // Y labels use two decimals; for example, 3.14159 shows as 3.14.
            LiveChart.AxisY.Add(new LiveCharts.Wpf.Axis
            {
                LabelFormatter = value => value.ToString("N2"),
                Separator = new Separator()
            });

            // Lets the XAML bind to SeriesCollection, AxisMin, AxisMax and the other properties of
            // this instance.
            this.DataContext = this;

            // The timer is started and stopped from change notifications for Run, not from a
            // setter in this class.
            this.PropertyChanged += Chart_PropertyChanged;
            // Only the initial collection is hooked here; the ChartLines setter moves this
            // subscription to any replacement collection.
            ChartLines.CollectionChanged += ChartLines_CollectionChanged;
        }
        #region Chart Requisites
        
        [Browsable(false)]
        public SeriesCollection SeriesCollection { get; set; }
        [Browsable(false)]
        public ChartValues<MeasureModel> ChartValues { get; set; }
        [Browsable(false)]
        public Func<double, string> DateTimeFormatter { get; set; }
        [Browsable(false)]
        public double AxisStep { get; set; }
        [Category("Information")]
        public string Typ
        {
            get
            { return _Typ; }
            private set
            {
                if (Typ != value) { _Typ = value; Changed("Typ"); }
            }
        }
        [Category("Appearance")]
        public double ObjectWidth
        {
            get { return _ObjectWidth; }
            set { if (ObjectWidth != value) { _ObjectWidth = value; Changed("ObjectWidth"); } }
        }
        [Category("Appearance")]
        public double ObjectHeight
        {
            get { return _ObjectHeight; }
            set { if (ObjectHeight != value) { _ObjectHeight = value; Changed("ObjectHeight"); } }
        }
        [Category("Appearance")]
        public double LeftShift
        {
            get { return _LeftShift; }
            set { if (LeftShift != value) { _LeftShift = value; Changed("LeftShift"); } }
        }
        [Category("Appearance")]
        public double TopShift
        {
            get { return _TopShift; }
            set { if (TopShift != value) { _TopShift = value; Changed("TopShift"); } }
        }
        [Category("Appearance")]
        public int ZIndex
        {
            get { return _ZIndex; }
            set { if (ZIndex != value) { _ZIndex = value; Changed("ZIndex"); } }
        }

        [Category("Appearance")]
        public Color BackColor
        {
            get { return _BackColor; }
            set
            {
                if (BackColor != value) { _BackColor = value; Changed("BackColor"); }
            }

        }
        [Category("Appearance")]
        public Color ForeColor
        {
            get { return _ForeColor; }
            set
            {
                if (ForeColor != value) { _ForeColor = value; Changed("ForeColor"); }
            }

        }
        [Category("Appearance")]
        public FontFamily Font_Family
        {
            get { return _Font_Family; }
            set { if (Font_Family != value) { _Font_Family = value; Changed("Font_Family"); } }
        }
        [Category("Appearance")]
        public double Font_Size
        {
            get { return _Font_Size; }
            set { if (Font_Size != value) { _Font_Size = value; Changed("Font_Size"); } }
        }
        [Category("Appearance")]
        public FontStyle Font_Style
        {
            get { return _Font_Style; }
            set { if (Font_Style != value) { _Font_Style = value; Changed("Font_Style"); } }
        }
        [Category("Appearance")]
        public FontWeight Font_Weight
        {
            get { return _Font_Weight; }
            set { if (Font_Weight != value) { _Font_Weight = value; Changed("Font_Weight"); } }
        }
        [Category("Appearance")]
        public Color Border_Color
        {
            get { return _Border_Color; }
            set
            {
                if (Border_Color != value) { _Border_Color = value; Changed("Border_Color"); }
            }
        }
        [Category("Appearance")]
        public int Border_Thickness
        {
            get { return _Border_Thickness; }
            set { if (Border_Thickness != value) { _Border_Thickness = value; Changed("Border_Thickness"); } }
        }
        [Browsable(false)]
        public double AxisUnit { get; set; }
        [Browsable(false)]
        public double AxisMax
        {
            get { return _axisMax; }
            set
            {
                _axisMax = value;
                Changed("AxisMax");
            }
        }
        [Browsable(false)]
        public double AxisMin
        {
            get { return _axisMin; }
            set
            {
                _axisMin = value;
                Changed("AxisMin");
            }
        }
        /// <summary>
        /// This is the point limit per series that Read enforces. It also sets the width of the
        /// axis window, which SetAxisLimits recomputes on the next tick.
        /// </summary>
        [Category("Communication")]
        public int Samples
        {
            get { return _Samples; }
            set { if (Samples != value) { _Samples = value; Changed("Samples"); } }
        }
        [Category("Communication")]
        public int Period
        {
            get { return _Period; }
            // Period is in seconds; the constructor applies the default. Zero keeps the timer
            // from starting.
            set { _Period = value; timer.Interval = TimeSpan.FromSeconds(Period); Changed("Period"); }
        }
        /// <summary>
        /// Minutes between X axis separators, stored in AxisStep as ticks; for example, 10 gives
        /// 6,000,000,000 ticks. Until this is set, AxisStep keeps the constructor's 5 minutes, not
        /// the field default of 10.
        /// </summary>
        [Category("Communication")]
        public int AxisStepInit
        {
            get { return _AxisStepInit; }
            set {
                _AxisStepInit = value; Changed("AxisStepInit");
                AxisStep = TimeSpan.FromMinutes(AxisStepInit).Ticks;
                
            }
        }
        [Category("Communication")]
        public Device Device
        {
            get { return _Device; }
            set
            {
                if (this.Device != value) { _Device = value; Changed("Device"); }
            }
        }
        /// <summary>
        /// Each ReadColor gives a line its stroke color and title, and its position is the index
        /// that AddValues and Read use for that line.
        /// </summary>
        [Category("Communication")]
        [Editor(typeof(Xceed.Wpf.Toolkit.PropertyGrid.Editors.CollectionEditor), typeof(Xceed.Wpf.Toolkit.PropertyGrid.Editors.CollectionEditor))]
        public ObservableCollection<ReadColor> ChartLines
        {
            get
            { return _ChartLines; }
            set
            {
                // A new collection rebuilds every series empty, so all plotted history is dropped.
                // Later changes to the new collection rebuild them as well.
                if (ChartLines != value)
                {
                    // Detaches from the old collection so that later edits to it no longer rebuild
                    // this chart.
                    ChartLines.CollectionChanged -= ChartLines_CollectionChanged;
                    _ChartLines = value;
                    ChartLines.CollectionChanged += ChartLines_CollectionChanged;
                    SeriesCollection.Clear();
                    Series.Clear();
                    foreach (ReadColor line in ChartLines)
                    {
                        LineSeries lineSeries = new LineSeries
                        {
                            Stroke = new SolidColorBrush(line.Color),
                            Title = line.Title,
                            PointGeometry = LiveCharts.Wpf.DefaultGeometries.None,
                            Values = new ChartValues<MeasureModel>(),
                            Fill = Brushes.Transparent,
                        };
                        SeriesCollection.Add(lineSeries);
                        Series.Add(lineSeries);
                    }
                    // A fresh array resets every stored reading to 0 until AddValues supplies new
                    // ones.
                    Values = new double[ChartLines.Count];
                }
            }
        }
        #endregion
        #region Private Members
        string _Typ;
        double _LeftShift;
        double _TopShift;
        int _ZIndex;
        double _ObjectWidth = 140;
        double _ObjectHeight = 30;
        Color _BackColor = Color.FromRgb(255, 255, 255);
        Color _ForeColor = Color.FromRgb(0, 0, 0);
        FontFamily _Font_Family = new FontFamily("Segoe UI");
        double _Font_Size = 12;
        FontStyle _Font_Style = new FontStyle();
        FontWeight _Font_Weight = new FontWeight();
        Color _Border_Color = Color.FromArgb(255, 0, 0, 0);
        int _Border_Thickness = 0;
        [Browsable(false)]
        ObservableCollection<LineSeries> Series = new ObservableCollection<LineSeries>();
        int _Samples = 120;
        int _Period = 30;
        int _AxisStepInit = 10;
        Device _Device = new Device();
        ObservableCollection<ReadColor> _ChartLines = new ObservableCollection<ReadColor>();
        [Browsable(false)]
        double _axisMax;
        [Browsable(false)]
        double _axisMin;

        [Browsable(false)]
        double[] Values;
        DispatcherTimer timer;
        #endregion
        #region Handlers
        /// <summary>
        /// DispatcherTimer raises Tick on the dispatcher thread, so Read can change the chart
        /// series directly.
        /// </summary>
        private void timer_Tick(object sender, EventArgs e)
        {
            Read();
        }

        /// <summary>
        /// Any add, remove, move or replace rebuilds every series empty, so lines that did not
        /// change lose their plotted history too.
        /// </summary>
        private void ChartLines_CollectionChanged(object sender,System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            SeriesCollection.Clear();
            Series.Clear();
            foreach (ReadColor line in ChartLines)
            {
                LineSeries lineSeries = new LineSeries
                {
                    Stroke = new SolidColorBrush(line.Color),
                    Title = line.Title,
                    Fill = Brushes.Transparent,
                    PointGeometry = LiveCharts.Wpf.DefaultGeometries.None,
                    Values = new ChartValues<MeasureModel>(),
                };
                SeriesCollection.Add(lineSeries);
                Series.Add(lineSeries);
            }
            Values = new double[ChartLines.Count];
        }

        private void Chart_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "Run")
            {
                // The timer runs only while Run is true and the interval is above zero; any other
                // combination stops it.
                if (Run && timer.Interval > TimeSpan.FromSeconds(0))
                    timer.Start();
                else timer.Stop();
            }
        }
        #endregion
        #region Public Methods
        /// <summary>
        /// Only stores the value; nothing is plotted until the next tick. Index 1 feeds the second
        /// ChartLines entry, and an index outside the array throws IndexOutOfRangeException.
        /// </summary>
        public void AddValues(int index, double Value)
        {
            // Creates the array on first use, sized to the current number of lines.
            if (Values == null) Values = new double[ChartLines.Count];
            Values[index] = Value;
        }
        #endregion
        #region Private Methods
        private void Read()
        {
            // A single timestamp for all series keeps their points aligned on X.
            var now = DateTime.Now;
            foreach (LineSeries Serie in Series)
            {
                Serie.Values.Add(new MeasureModel
                {
                    DateTime = now,
                    Value = Values[SeriesCollection.IndexOf(Serie)]
                });
                // With Samples at 120, adding the 121st point removes the oldest, so the series
                // keeps 120; only one point is removed per tick.
                if (Serie.Values.Count > Samples) Serie.Values.RemoveAt(0);
            }
            SetAxisLimits(now);
        }
        /// <summary>
        /// With Period 30 and Samples 120, the window runs from 3601 seconds before now (120 × 30 +
        /// 1) to 30 seconds after.
        /// </summary>
        private void SetAxisLimits(DateTime now)
        {
            AxisMax = now.Ticks + TimeSpan.FromSeconds(Period).Ticks; // one period ahead
            AxisMin = now.Ticks - TimeSpan.FromSeconds(Samples * Period + 1).Ticks; // and all samples behind
        }
        #endregion

    }
}
