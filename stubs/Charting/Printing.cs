// Stand-in for System.Windows.Forms.DataVisualization.Charting (Mono's assembly is an empty shell).
using System.Drawing;
using System.Drawing.Drawing2D;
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

        void PrintPage(object sender, PrintPageEventArgs e)
        {
            Size size = chart.ClientSize.Width > 0 && chart.ClientSize.Height > 0 ? chart.ClientSize : new Size(800, 500);
            Rectangle margins = e.MarginBounds;
            float scale = Math.Min((float)margins.Width / size.Width, (float)margins.Height / size.Height);
            GraphicsState state = e.Graphics.Save();
            e.Graphics.TranslateTransform(margins.Left, margins.Top);
            e.Graphics.ScaleTransform(scale, scale);
            chart.PaintChart(e.Graphics, new Rectangle(Point.Empty, size), null);
            e.Graphics.Restore(state);
            e.HasMorePages = false;
        }
    }
}
