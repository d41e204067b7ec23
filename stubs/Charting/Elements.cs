// Stand-in for System.Windows.Forms.DataVisualization.Charting (Mono's assembly is an empty shell).
using System.Drawing;

namespace System.Windows.Forms.DataVisualization.Charting
{
    /// <summary>A plotting region with an X (category) and a Y (value) axis.</summary>
    public class ChartArea : ChartNamedElement
    {
        public Axis AxisX { get; } = new Axis();
        public Axis AxisY { get; } = new Axis();
        /// <summary>Where the area sits, in percent of the chart; Auto fills the space titles and legend leave.</summary>
        public ElementPosition Position { get; } = new ElementPosition();
        /// <summary>Where the plot sits, in percent of the area; Auto leaves room for the axis labels.</summary>
        public ElementPosition InnerPlotPosition { get; } = new ElementPosition();
        public Cursor CursorX { get; } = new Cursor();

        /// <summary>Axes are scaled to the data each time the chart paints; this repaints it.</summary>
        public void RecalculateAxesScale() => Owner?.Changed();
    }

    /// <summary>An axis. Maximum, Interval, MajorTickMark.Interval, LabelStyle.Angle and the grids' Enabled are drawn; the rest is kept.</summary>
    public class Axis
    {
        /// <summary>Largest value shown; NaN (the default) fits the data.</summary>
        public double Maximum { get; set; } = double.NaN;
        /// <summary>Label every this many categories; 0 means every one that fits.</summary>
        public double Interval { get; set; }
        public DateTimeIntervalType IntervalType { get; set; }
        public IntervalAutoMode IntervalAutoMode { get; set; }
        public bool IsLabelAutoFit { get; set; } = true;
        public LabelAutoFitStyles LabelAutoFitStyle { get; set; }
        public LabelStyle LabelStyle { get; } = new LabelStyle();
        public Grid MajorGrid { get; } = new Grid { Enabled = true };
        public Grid MinorGrid { get; } = new Grid();
        public TickMark MajorTickMark { get; } = new TickMark();
        public AxisScaleView ScaleView { get; } = new AxisScaleView();
        public AxisScrollBar ScrollBar { get; } = new AxisScrollBar();
    }

    public class LabelStyle
    {
        /// <summary>Degrees the X axis labels are turned, rising to the right.</summary>
        public int Angle { get; set; }
    }

    public class Grid
    {
        public bool Enabled { get; set; }
    }

    public class TickMark
    {
        /// <summary>A tick every this many categories; 0 means every one.</summary>
        public double Interval { get; set; }
    }

    /// <summary>Zooming settings; kept only (the stand-in does not zoom).</summary>
    public class AxisScaleView
    {
        public bool Zoomable { get; set; } = true;
    }

    /// <summary>Scroll bar settings; kept only (the stand-in shows no scroll bar).</summary>
    public class AxisScrollBar
    {
        public bool IsPositionedInside { get; set; } = true;
    }

    /// <summary>Mouse cursor and selection settings of an area; kept only.</summary>
    public class Cursor
    {
        public bool IsUserEnabled { get; set; }
        public bool IsUserSelectionEnabled { get; set; }
    }

    /// <summary>A rectangle in percent of its container. Setting any coordinate turns Auto off.</summary>
    public class ElementPosition
    {
        float x, y, width, height;

        public bool Auto { get; set; } = true;
        public float X { get => x; set { x = value; Auto = false; } }
        public float Y { get => y; set { y = value; Auto = false; } }
        public float Width { get => width; set { width = value; Auto = false; } }
        public float Height { get => height; set { height = value; Auto = false; } }

        /// <summary>This position inside the container, cut so it does not reach past the container's edges.</summary>
        internal RectangleF Within(RectangleF container)
        {
            float left = Clamp(x), top = Clamp(y);
            float right = Math.Min(100, left + Clamp(width)), bottom = Math.Min(100, top + Clamp(height));
            return RectangleF.FromLTRB(
                container.Left + container.Width * left / 100, container.Top + container.Height * top / 100,
                container.Left + container.Width * right / 100, container.Top + container.Height * bottom / 100);
        }

        static float Clamp(float percent) => Math.Max(0, Math.Min(100, percent));
    }

    /// <summary>The list of series names with their colours, drawn at the chart's right edge when Enabled.</summary>
    public class Legend : ChartNamedElement
    {
        public bool Enabled { get; set; } = true;
    }

    /// <summary>A line of text centred at the top of the chart.</summary>
    public class Title : ChartNamedElement
    {
        public string Text { get; set; } = "";
        /// <summary>The title's font; null uses the chart's Font.</summary>
        public Font Font { get; set; }
    }

    /// <summary>Frame around the chart: Sunken draws a band of BackColor and a sunken edge.</summary>
    public class BorderSkin
    {
        public BorderSkinStyle SkinStyle { get; set; }
        public Color BackColor { get; set; } = Color.LightGray;
        /// <summary>Colour of the page behind the frame; kept only.</summary>
        public Color PageColor { get; set; } = Color.White;
    }
}
