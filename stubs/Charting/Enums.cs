// Stand-in for System.Windows.Forms.DataVisualization.Charting (Mono's assembly is an empty shell).
namespace System.Windows.Forms.DataVisualization.Charting
{
    /// <summary>How a series is drawn. Column (the default) and Bar are bars; Bar lays them horizontally.</summary>
    public enum SeriesChartType { Column, Bar, Line }

    /// <summary>The colour set series take their colours from, in order.</summary>
    public enum ChartColorPalette { BrightPastel, Berry, Grayscale }

    /// <summary>Ways axis labels may be fitted; kept, the stand-in only drops labels that would overlap.</summary>
    [Flags]
    public enum LabelAutoFitStyles { None = 0, IncreaseFont = 1, DecreaseFont = 2, StaggeredLabels = 4, WordWrap = 8 }

    /// <summary>Frame drawn around the whole chart.</summary>
    public enum BorderSkinStyle { None, Sunken }

    /// <summary>Shading of bars: VerticalCenter is lightest along each bar's vertical centre line.</summary>
    public enum GradientStyle { None, VerticalCenter }

    /// <summary>How interval counts are chosen; kept only.</summary>
    public enum IntervalAutoMode { FixedCount, VariableCount }

    /// <summary>Unit of an axis interval on a date axis; kept only (labels are stepped per category).</summary>
    public enum DateTimeIntervalType { Auto, Months }
}
