// Stand-in for System.Windows.Forms.DataVisualization.Charting (Mono's assembly is an empty shell).
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;

namespace System.Windows.Forms.DataVisualization.Charting
{
    /// <summary>A named run of data points drawn in one style and one palette colour.</summary>
    public class Series : ChartNamedElement
    {
        public Series()
        {
            Points = new DataPointCollection(this);
        }

        public Series(string name) : this()
        {
            Name = name;
        }

        public SeriesChartType ChartType { get; set; } = SeriesChartType.Column;
        public GradientStyle BackGradientStyle { get; set; }
        /// <summary>Pixels a grey shadow is drawn below and to the right of bars and lines; 0 for none.</summary>
        public int ShadowOffset { get; set; }
        /// <summary>Name of the chart area to draw in; an unknown name means the first area.</summary>
        public string ChartArea { get; set; } = "";
        /// <summary>Name of the legend to list this series in; kept (the enabled legend lists every series).</summary>
        public string Legend { get; set; } = "";
        public DataPointCollection Points { get; }
    }

    /// <summary>One point: an X value and its Y values, with the text shown on the axis and as a tool tip.</summary>
    public class DataPoint
    {
        /// <summary>The X value; 0 for a point added with a text X value (such a series is drawn by point index).</summary>
        public double XValue { get; set; }
        public double[] YValues { get; set; } = { 0 };
        public string AxisLabel { get; set; } = "";
        public string ToolTip { get; set; } = "";

        /// <summary>A gap filler added by Chart.AlignDataPointsByAxisLabel: kept in place, not drawn.</summary>
        internal bool IsEmpty;
    }

    /// <summary>A series' points; adding or removing one repaints the chart the series is in.</summary>
    public class DataPointCollection : Collection<DataPoint>
    {
        readonly Series series;

        /// <summary>True once an X value was given as a DateTime, so unlabelled X values read as dates.</summary>
        internal bool XIsDate;

        internal DataPointCollection(Series series)
        {
            this.series = series;
        }

        /// <summary>
        /// Adds a point and returns its index. A DateTime X is stored as an OLE Automation date; a text X
        /// leaves XValue at 0 and becomes the point's AxisLabel. Y values may be any numeric type.
        /// </summary>
        public int AddXY(object xValue, params object[] yValue)
        {
            var point = new DataPoint { XValue = ToDouble(xValue) };
            if (yValue != null && yValue.Length > 0)
                point.YValues = yValue.Select(ToDouble).ToArray();
            if (xValue is string text)
                point.AxisLabel = text;
            if (xValue is DateTime)
                XIsDate = true;
            Add(point);
            return Count - 1;
        }

        static double ToDouble(object value)
        {
            if (value is DateTime date)
                return date.ToOADate();
            if (value == null || value is string)
                return 0;
            return Convert.ToDouble(value, CultureInfo.InvariantCulture);
        }

        protected override void InsertItem(int index, DataPoint item)
        {
            base.InsertItem(index, item ?? throw new ArgumentNullException(nameof(item)));
            series.Owner?.Changed();
        }

        protected override void SetItem(int index, DataPoint item)
        {
            base.SetItem(index, item ?? throw new ArgumentNullException(nameof(item)));
            series.Owner?.Changed();
        }

        protected override void RemoveItem(int index)
        {
            base.RemoveItem(index);
            series.Owner?.Changed();
        }

        protected override void ClearItems()
        {
            base.ClearItems();
            XIsDate = false;
            series.Owner?.Changed();
        }
    }
}
