// Stand-in for System.Windows.Forms.DataVisualization.Charting (Mono's assembly is an empty shell).
using System.Drawing;
using System.Drawing.Printing;

namespace System.Windows.Forms.DataVisualization.Charting
{
    /// <summary>Prints a chart on one page, scaled to fit the page margins, through WinForms' own print dialog.</summary>
    public class PrintingManager
    {
        readonly Chart chart;

        internal PrintingManager(Chart chart)
        {
            this.chart = chart;
        }

        /// <summary>Prints the chart; with showPrintDialog the user first picks the printer and may cancel.</summary>
        public void Print(bool showPrintDialog)
        {
            using (var document = new PrintDocument { DocumentName = string.IsNullOrEmpty(chart.Name) ? "Chart" : chart.Name })
            {
                document.PrintPage += PrintPage;
                if (showPrintDialog)
                {
                    using (var dialog = new PrintDialog { Document = document })
                        if (dialog.ShowDialog(chart.FindForm()) != DialogResult.OK)
                            return;
                }
                document.Print();
            }
        }

        /// <summary>
        /// Paints the chart at its on-screen shape, as large as the margins allow, in points: Mono's printer graphics
        /// place text in points whatever the page unit, so in hundredths of an inch (the page's own unit) every label
        /// would stand 100/72 times as far from the page corner as the lines and bars.
        /// </summary>
        void PrintPage(object sender, PrintPageEventArgs e)
        {
            const float pointsPerHundredth = 0.72f;
            Size size = chart.ClientSize.Width > 0 && chart.ClientSize.Height > 0 ? chart.ClientSize : new Size(800, 500);
            Rectangle margins = e.MarginBounds;
            float scale = pointsPerHundredth * Math.Min((float)margins.Width / size.Width, (float)margins.Height / size.Height);
            e.Graphics.PageUnit = GraphicsUnit.Point;
            chart.PaintChart(e.Graphics, Rectangle.Round(new RectangleF(margins.Left * pointsPerHundredth, margins.Top * pointsPerHundredth, size.Width * scale, size.Height * scale)), null);
            e.HasMorePages = false;
        }
    }
}
