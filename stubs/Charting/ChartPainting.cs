// Stand-in for System.Windows.Forms.DataVisualization.Charting (Mono's assembly is an empty shell).
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;

namespace System.Windows.Forms.DataVisualization.Charting
{
    public partial class Chart
    {
        static readonly Color[] BrightPastelColors =
        {
            Color.SteelBlue, Color.Orange, Color.Crimson, Color.SeaGreen, Color.MediumPurple, Color.Goldenrod,
            Color.Teal, Color.Tomato, Color.SlateGray, Color.OliveDrab, Color.DeepPink, Color.Sienna,
        };
        static readonly Color[] BerryColors =
        {
            Color.BlueViolet, Color.MediumVioletRed, Color.DarkOrchid, Color.Plum, Color.Purple, Color.HotPink,
            Color.SlateBlue, Color.Orchid, Color.DarkMagenta, Color.PaleVioletRed,
        };
        static readonly Color[] GrayscaleColors =
            new[] { 120, 160, 90, 190, 140, 70, 175, 105 }.Select(v => Color.FromArgb(v, v, v)).ToArray();

        /// <summary>A series' colour: its place in Series picks the palette colour, wrapping round.</summary>
        internal Color ColorOf(Series series)
        {
            Color[] colors = palette == ChartColorPalette.Berry ? BerryColors
                : palette == ChartColorPalette.Grayscale ? GrayscaleColors : BrightPastelColors;
            return colors[Math.Max(0, Series.IndexOf(series)) % colors.Length];
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            hotSpots.Clear();
            PaintChart(e.Graphics, ClientRectangle, hotSpots);
        }

        /// <summary>Paints the whole chart into bounds; the areas showing tool tips go to hotSpots unless it is null.</summary>
        internal void PaintChart(Graphics g, Rectangle bounds, List<(RectangleF Bounds, string Text)> hotSpots)
        {
            g.SmoothingMode = SmoothingMode.AntiAlias;
            using (var back = new SolidBrush(BackColor))
                g.FillRectangle(back, bounds);
            RectangleF free = PaintBorderSkin(g, bounds);
            free = PaintTitles(g, free);
            free = PaintLegend(g, free);
            for (int i = 0; i < ChartAreas.Count; i++)
            {
                ChartArea area = ChartAreas[i];
                float share = free.Height / ChartAreas.Count;
                RectangleF rect = area.Position.Auto ? new RectangleF(free.X, free.Y + i * share, free.Width, share) : area.Position.Within(bounds);
                List<Series> inArea = Series.Where(s => (ChartAreas.FindByName(s.ChartArea) ?? ChartAreas[0]) == area).ToList();
                new AreaPainter(this, g, area, inArea).Paint(rect, hotSpots);
            }
        }

        /// <summary>The text, cut short with an ellipsis if it is wider than width.</summary>
        internal static string Fit(Graphics g, string text, Font font, float width)
        {
            if (string.IsNullOrEmpty(text) || g.MeasureString(text, font).Width <= width)
                return text ?? "";
            for (int length = text.Length - 1; length > 0; length--)
            {
                string shorter = text.Substring(0, length).TrimEnd() + "\u2026";
                if (g.MeasureString(shorter, font).Width <= width)
                    return shorter;
            }
            return "";
        }

        RectangleF PaintBorderSkin(Graphics g, Rectangle bounds)
        {
            Rectangle inner = Rectangle.Inflate(bounds, -5, -5);
            if (BorderSkin.SkinStyle == BorderSkinStyle.None || inner.Width <= 4 || inner.Height <= 4)
                return bounds;
            using (var frame = new SolidBrush(BorderSkin.BackColor))
                g.FillRectangle(frame, bounds);
            using (var back = new SolidBrush(BackColor))
                g.FillRectangle(back, inner);
            ControlPaint.DrawBorder3D(g, inner, Border3DStyle.Sunken);
            return Rectangle.Inflate(inner, -2, -2);
        }

        RectangleF PaintTitles(Graphics g, RectangleF free)
        {
            float y = free.Top + 4;
            using (var text = new SolidBrush(ForeColor))
            using (var format = new StringFormat { Alignment = StringAlignment.Center })
                foreach (Title title in Titles)
                {
                    Font font = title.Font ?? Font;
                    SizeF size = g.MeasureString(title.Text ?? "", font, (int)Math.Max(1, free.Width), format);
                    g.DrawString(title.Text, font, text, new RectangleF(free.X, y, free.Width, size.Height), format);
                    y += size.Height + 2;
                }
            return RectangleF.FromLTRB(free.Left, Math.Min(y, free.Bottom), free.Right, free.Bottom);
        }

        /// <summary>Lists every series with its colour down the right side, when some legend is enabled.</summary>
        RectangleF PaintLegend(Graphics g, RectangleF free)
        {
            if (Series.Count == 0 || !Legends.Any(l => l.Enabled))
                return free;
            const float swatch = 10, pad = 4;
            float row = Font.GetHeight(g) + 2;
            float width = Math.Min(free.Width / 3, Series.Max(s => g.MeasureString(s.Name, Font).Width) + swatch + 3 * pad);
            float x = free.Right - width, y = free.Top + pad;
            using (var text = new SolidBrush(ForeColor))
            using (var format = new StringFormat(StringFormatFlags.NoWrap) { LineAlignment = StringAlignment.Center })
                foreach (Series series in Series)
                {
                    if (y + row > free.Bottom)
                        break;
                    using (var brush = new SolidBrush(ColorOf(series)))
                        g.FillRectangle(brush, x + pad, y + (row - swatch) / 2, swatch, swatch);
                    float room = width - swatch - 3 * pad;
                    g.DrawString(Fit(g, series.Name, Font, room), Font, text, new RectangleF(x + swatch + 2 * pad, y, room + pad, row), format);
                    y += row;
                }
            return new RectangleF(free.X, free.Y, free.Width - width, free.Height);
        }
    }

    /// <summary>
    /// Paints one chart area. The X axis holds categories: a series whose points have no X values (e.g. text X
    /// values) puts point i at i + 1, others use their X values. Bar charts turn the area so categories run up the
    /// left side, first point at the bottom. The Y axis spans zero and the data, in rounded steps.
    /// </summary>
    sealed class AreaPainter
    {
        readonly Chart chart;
        readonly Graphics g;
        readonly ChartArea area;
        readonly List<Series> series;
        readonly List<double[]> xs;
        readonly bool horizontal;
        /// <summary>Every category position of the area, with the label shown there.</summary>
        readonly SortedDictionary<double, string> categories = new SortedDictionary<double, string>();
        double xMin, xMax, yMin, yMax, yStep, spacing;
        RectangleF plot;

        public AreaPainter(Chart chart, Graphics g, ChartArea area, List<Series> series)
        {
            this.chart = chart;
            this.g = g;
            this.area = area;
            this.series = series;
            horizontal = series.Count > 0 && series[0].ChartType == SeriesChartType.Bar;
            xs = series.Select(Positions).ToList();
            Scale();
        }

        static bool IsIndexed(Series s) => s.Points.All(p => p.XValue == 0);

        static double[] Positions(Series s)
        {
            bool indexed = IsIndexed(s);
            return s.Points.Select((p, i) => indexed ? i + 1.0 : p.XValue).ToArray();
        }

        static double Y(DataPoint p) => p.YValues != null && p.YValues.Length > 0 ? p.YValues[0] : 0;
        static bool Drawn(DataPoint p) => !p.IsEmpty && !double.IsNaN(Y(p)) && !double.IsInfinity(Y(p));
        static string Format(double value) => value.ToString("#,0.##");

        static string Label(Series s, DataPoint p, double x)
        {
            if (!string.IsNullOrEmpty(p.AxisLabel))
                return p.AxisLabel;
            if (IsIndexed(s))
                return "";
            return s.Points.XIsDate ? DateTime.FromOADate(x).ToShortDateString() : Format(x);
        }

        void Scale()
        {
            for (int s = 0; s < series.Count; s++)
                for (int i = 0; i < xs[s].Length; i++)
                {
                    DataPoint p = series[s].Points[i];
                    if (!categories.TryGetValue(xs[s][i], out string known) || known.Length == 0)
                        categories[xs[s][i]] = Label(series[s], p, xs[s][i]);
                    if (Drawn(p))
                    {
                        yMin = Math.Min(yMin, Y(p));
                        yMax = Math.Max(yMax, Y(p));
                    }
                }

            double[] cats = categories.Keys.ToArray();
            spacing = 1;
            for (int i = 1; i < cats.Length; i++)
                spacing = i == 1 ? cats[1] - cats[0] : Math.Min(spacing, cats[i] - cats[i - 1]);
            // Bars get a whole category of room at each end, lines half of one.
            double pad = series.Any(s => s.ChartType != SeriesChartType.Line) ? spacing : spacing / 2;
            xMin = cats.Length > 0 ? cats[0] - pad : 0;
            xMax = cats.Length > 0 ? cats[cats.Length - 1] + pad : 1;
            if (!double.IsNaN(area.AxisX.Maximum))
                xMax = area.AxisX.Maximum;
            if (xMax <= xMin)
            {
                xMin -= 1;
                xMax = xMin + 2;
            }

            if (!double.IsNaN(area.AxisY.Maximum))
                yMax = area.AxisY.Maximum;
            if (yMax <= yMin)
                yMax = yMin + 1;
            double raw = (yMax - yMin) / 5, magnitude = Math.Pow(10, Math.Floor(Math.Log10(raw))), n = raw / magnitude;
            yStep = (n <= 1 ? 1 : n <= 2 ? 2 : n <= 5 ? 5 : 10) * magnitude;
            yMin = Math.Floor(yMin / yStep) * yStep;
            if (double.IsNaN(area.AxisY.Maximum))
                yMax = Math.Ceiling(yMax / yStep) * yStep;
        }

        /// <summary>Pixel position of a category along the category axis.</summary>
        float Cat(double x)
        {
            float f = (float)((x - xMin) / (xMax - xMin));
            return horizontal ? plot.Bottom - f * plot.Height : plot.Left + f * plot.Width;
        }

        /// <summary>Pixel position of a value along the value axis.</summary>
        float Val(double y)
        {
            float f = (float)((y - yMin) / (yMax - yMin));
            return horizontal ? plot.Left + f * plot.Width : plot.Bottom - f * plot.Height;
        }

        PointF At(float cat, float val) => horizontal ? new PointF(val, cat) : new PointF(cat, val);

        static int Step(double interval) => interval >= 1 ? (int)Math.Round(Math.Min(interval, 100000)) : 1;

        public void Paint(RectangleF rect, List<(RectangleF Bounds, string Text)> hotSpots)
        {
            if (rect.Width < 10 || rect.Height < 10)
                return;
            Font font = chart.Font;
            float textHeight = font.GetHeight(g);
            int count = (int)Math.Min(100, Math.Round((yMax - yMin) / yStep));
            List<double> values = Enumerable.Range(0, count + 1).Select(k => yMin + k * yStep).ToList();
            float valueWidth = values.Max(v => g.MeasureString(Format(v), font).Width);
            float labelWidth = categories.Count == 0 ? 0 : categories.Values.Max(l => g.MeasureString(l, font).Width);
            int angle = horizontal ? 0 : Math.Max(-90, Math.Min(90, area.AxisX.LabelStyle.Angle));
            double radians = Math.Abs(angle) * Math.PI / 180;

            if (area.InnerPlotPosition.Auto)
            {
                float left = Math.Min(rect.Width * 0.4f, (horizontal ? labelWidth : valueWidth) + 10);
                float below = horizontal ? textHeight : (float)(labelWidth * Math.Sin(radians) + textHeight * Math.Cos(radians));
                below = Math.Min(rect.Height * 0.4f, below + 10);
                plot = RectangleF.FromLTRB(rect.Left + left, rect.Top + textHeight / 2 + 4, rect.Right - 12, rect.Bottom - below);
            }
            else
                plot = area.InnerPlotPosition.Within(rect);
            if (plot.Width < 4 || plot.Height < 4)
                return;

            using (var text = new SolidBrush(chart.ForeColor))
            using (var format = new StringFormat(StringFormatFlags.NoWrap))
            {
                PaintValueAxis(values, font, text, format);
                PaintCategoryAxis(rect, font, text, format, textHeight, labelWidth, angle, radians);
            }
            PaintSeries(hotSpots);
            g.DrawLine(Pens.DimGray, plot.Left, plot.Top, plot.Left, plot.Bottom);
            g.DrawLine(Pens.DimGray, plot.Left, plot.Bottom, plot.Right, plot.Bottom);
        }

        void PaintValueAxis(List<double> values, Font font, Brush text, StringFormat format)
        {
            format.Alignment = horizontal ? StringAlignment.Center : StringAlignment.Far;
            format.LineAlignment = horizontal ? StringAlignment.Near : StringAlignment.Center;
            foreach (double v in values)
            {
                float p = Val(v);
                if (area.AxisY.MajorGrid.Enabled)
                    g.DrawLine(Pens.Gainsboro, At(Cat(xMin), p), At(Cat(xMax), p));
                g.DrawString(Format(v), font, text, horizontal ? new PointF(p, plot.Bottom + 4) : new PointF(plot.Left - 4, p), format);
            }
        }

        /// <summary>
        /// Ticks every MajorTickMark.Interval categories and labels every Interval categories, labelling less
        /// often when labels would overlap. Labels are turned by LabelStyle.Angle, ending at their tick.
        /// </summary>
        void PaintCategoryAxis(RectangleF rect, Font font, Brush text, StringFormat format, float textHeight, float labelWidth, int angle, double radians)
        {
            double[] cats = categories.Keys.Where(x => x >= xMin && x <= xMax).ToArray();
            if (cats.Length == 0)
                return;
            float slot = cats.Length > 1 ? Math.Max(1, Math.Abs(Cat(cats[cats.Length - 1]) - Cat(cats[0])) / (cats.Length - 1)) : float.MaxValue;
            float needed = horizontal ? textHeight : angle != 0 ? (float)(textHeight / Math.Sin(radians)) : labelWidth + 6;
            int labelStep = Math.Max(Step(area.AxisX.Interval), (int)Math.Min(cats.Length, Math.Ceiling(needed / slot)));
            int tickStep = Step(area.AxisX.MajorTickMark.Interval);
            for (int i = 0; i < cats.Length; i++)
            {
                float c = Cat(cats[i]);
                if (i % tickStep == 0)
                    g.DrawLine(Pens.DimGray, At(c, Val(yMin)), horizontal ? new PointF(plot.Left - 4, c) : new PointF(c, plot.Bottom + 4));
                if (i % labelStep != 0)
                    continue;
                if (area.AxisX.MajorGrid.Enabled)
                    g.DrawLine(Pens.Gainsboro, At(c, Val(yMin)), At(c, Val(yMax)));
                string label = categories[cats[i]];
                if (horizontal)
                {
                    float width = Math.Max(plot.Left - 6 - rect.Left, 40);
                    format.Alignment = StringAlignment.Far;
                    format.LineAlignment = StringAlignment.Center;
                    g.DrawString(Chart.Fit(g, label, font, width), font, text, new PointF(plot.Left - 6, c), format);
                }
                else if (angle == 0)
                {
                    format.Alignment = StringAlignment.Center;
                    format.LineAlignment = StringAlignment.Near;
                    g.DrawString(label, font, text, new PointF(c, plot.Bottom + 6), format);
                }
                else
                {
                    GraphicsState state = g.Save();
                    g.TranslateTransform(c, plot.Bottom + 6);
                    g.RotateTransform(-angle);
                    format.Alignment = StringAlignment.Far;
                    format.LineAlignment = StringAlignment.Center;
                    g.DrawString(label, font, text, PointF.Empty, format);
                    g.Restore(state);
                }
            }
        }

        /// <summary>Bars of one category stand side by side in 80% of the category's room; lines join the points in order.</summary>
        void PaintSeries(List<(RectangleF Bounds, string Text)> hotSpots)
        {
            GraphicsState state = g.Save();
            g.SetClip(RectangleF.Inflate(plot, 1, 1));
            int barCount = series.Count(s => s.ChartType != SeriesChartType.Line), bar = 0;
            float band = Math.Abs(Cat(xMin + spacing) - Cat(xMin)) * 0.8f;
            for (int s = 0; s < series.Count; s++)
            {
                Color color = chart.ColorOf(series[s]);
                if (series[s].ChartType == SeriesChartType.Line)
                    PaintLine(series[s], xs[s], color, hotSpots);
                else
                    PaintBars(series[s], xs[s], color, band / barCount, -band / 2 + bar++ * band / barCount, hotSpots);
            }
            g.Restore(state);
        }

        void PaintBars(Series s, double[] x, Color color, float thickness, float offset, List<(RectangleF Bounds, string Text)> hotSpots)
        {
            float zero = Val(Math.Max(yMin, Math.Min(yMax, 0)));
            for (int i = 0; i < x.Length; i++)
            {
                DataPoint p = s.Points[i];
                if (!Drawn(p))
                    continue;
                float c = Cat(x[i]) + offset, v = Val(Math.Max(yMin, Math.Min(yMax, Y(p))));
                RectangleF r = horizontal
                    ? new RectangleF(Math.Min(zero, v), c, Math.Abs(v - zero), thickness)
                    : new RectangleF(c, Math.Min(zero, v), thickness, Math.Abs(v - zero));
                if (s.ShadowOffset > 0)
                    using (var shadow = new SolidBrush(Color.FromArgb(70, Color.Black)))
                        g.FillRectangle(shadow, r.X + s.ShadowOffset, r.Y + s.ShadowOffset, r.Width, r.Height);
                FillBar(r, color, s.BackGradientStyle);
                if (!string.IsNullOrEmpty(p.ToolTip))
                    hotSpots?.Add((r, p.ToolTip));
            }
        }

        void FillBar(RectangleF r, Color color, GradientStyle style)
        {
            if (style == GradientStyle.VerticalCenter && r.Width >= 2 && r.Height >= 1)
            {
                Color light = Color.FromArgb(color.A, color.R + (255 - color.R) * 3 / 5, color.G + (255 - color.G) * 3 / 5, color.B + (255 - color.B) * 3 / 5);
                using (var brush = new LinearGradientBrush(RectangleF.Inflate(r, 1, 0), color, light, LinearGradientMode.Horizontal))
                {
                    brush.SetBlendTriangularShape(0.5f);
                    g.FillRectangle(brush, r);
                }
            }
            else
                using (var brush = new SolidBrush(color))
                    g.FillRectangle(brush, r);
        }

        void PaintLine(Series s, double[] x, Color color, List<(RectangleF Bounds, string Text)> hotSpots)
        {
            var points = new List<PointF>();
            for (int i = 0; i < x.Length; i++)
            {
                DataPoint p = s.Points[i];
                if (!Drawn(p))
                    continue;
                PointF point = At(Cat(x[i]), Val(Y(p)));
                points.Add(point);
                if (!string.IsNullOrEmpty(p.ToolTip))
                    hotSpots?.Add((new RectangleF(point.X - 4, point.Y - 4, 8, 8), p.ToolTip));
            }
            if (points.Count == 1)
                using (var brush = new SolidBrush(color))
                    g.FillEllipse(brush, points[0].X - 3, points[0].Y - 3, 6, 6);
            if (points.Count < 2)
                return;
            if (s.ShadowOffset > 0)
                using (var shadow = new Pen(Color.FromArgb(70, Color.Black), 2))
                    g.DrawLines(shadow, points.Select(p => new PointF(p.X + s.ShadowOffset, p.Y + s.ShadowOffset)).ToArray());
            using (var pen = new Pen(color, 2))
                g.DrawLines(pen, points.ToArray());
        }
    }
}
