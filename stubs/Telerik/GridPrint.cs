// Stand-in for Telerik UI for WinForms: the grid's print preview, a text table in WinForms' own dialog.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Printing;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Telerik.WinControls.UI.Export;

namespace Telerik.WinControls.UI
{
    public partial class RadGridView
    {
        /// <summary>
        /// Shows the shown columns' headers, the data rows in display order and the bottom summary
        /// rows as a text table, in as many pages as it takes, in a print preview dialog.
        /// </summary>
        public void PrintPreview()
        {
            List<GridViewDataColumn> shown = Columns.Where(c => c.IsVisible).ToList();
            List<string[]> lines = new List<string[]> { shown.Select(c => c.HeaderText ?? "").ToArray() };
            lines.AddRange(OrderedRows().Select(r => shown.Select(c => c.FormatValue(r.Cells[c.Name].Value)).ToArray()));
            int dataEnd = lines.Count;
            foreach (GridViewSummaryRowItem summaryRow in SummaryRowsBottom)
                lines.Add(SummaryCells(summaryRow, shown));

            int next = 1;
            float[] widths = null;
            float gap = 0;
            Font font = null, bold = null;
            // Draws the header and the lines from next on that fit in bounds; true while lines are left.
            Func<Graphics, Rectangle, bool> drawPage = (graphics, bounds) =>
            {
                if (widths == null)
                {
                    // Column widths at the grid's font, then a smaller font if the table is wider than the page.
                    using (Font measureBold = new Font(Font, FontStyle.Bold))
                    {
                        widths = new float[shown.Count];
                        for (int l = 0; l < lines.Count; l++)
                            for (int i = 0; i < shown.Count; i++)
                                widths[i] = Math.Max(widths[i], graphics.MeasureString(lines[l][i], l == 0 || l >= dataEnd ? measureBold : Font).Width);
                    }
                    float total = widths.Sum() + Font.Size * Math.Max(shown.Count - 1, 0);
                    float factor = total > bounds.Width ? bounds.Width / total : 1;
                    font = new Font(Font.FontFamily, Font.Size * factor);
                    bold = new Font(font, FontStyle.Bold);
                    widths = widths.Select(w => w * factor).ToArray();
                    gap = Font.Size * factor;
                }
                float lineHeight = bold.GetHeight(graphics) * 1.2f;
                float y = bounds.Top;
                DrawLine(graphics, lines[0], shown, widths, gap, bold, bounds.Left, y);
                y += lineHeight;
                graphics.DrawLine(Pens.Black, bounds.Left, y - lineHeight * 0.1f, bounds.Right, y - lineHeight * 0.1f);
                while (next < lines.Count && y + lineHeight <= bounds.Bottom)
                {
                    if (next == dataEnd) graphics.DrawLine(Pens.Black, bounds.Left, y, bounds.Right, y);
                    DrawLine(graphics, lines[next], shown, widths, gap, next >= dataEnd ? bold : font, bounds.Left, y);
                    y += lineHeight;
                    next++;
                }
                return next < lines.Count;
            };

            List<PreviewPageInfo> pages = new List<PreviewPageInfo>();
            using (PrintDocument document = new PrintDocument { DocumentName = FindForm()?.Text ?? Name })
            using (PrintPreviewDialog dialog = new PrintPreviewDialog { Document = document, Width = 800, Height = 600 })
            {
                document.BeginPrint += (s, e) => next = 1;
                document.PrintPage += (s, e) => e.HasMorePages = drawPage(e.Graphics, e.MarginBounds);

                // Without a printer Mono's preview cannot run the document (its page settings then
                // throw), so the pages are drawn here, on paper of the region's size with inch
                // margins, and handed to the preview control.
                FieldInfo previewPages = typeof(PrintPreviewControl).GetField("page_infos", BindingFlags.NonPublic | BindingFlags.Instance);
                if (previewPages != null && !document.PrinterSettings.IsValid)
                {
                    Size paper = RegionInfo.CurrentRegion.IsMetric ? new Size(827, 1169) : new Size(850, 1100);
                    bool more;
                    do
                    {
                        Bitmap image = new Bitmap(paper.Width, paper.Height);
                        image.SetResolution(100, 100);
                        using (Graphics graphics = Graphics.FromImage(image))
                        {
                            graphics.Clear(Color.White);
                            more = drawPage(graphics, new Rectangle(100, 100, paper.Width - 200, paper.Height - 200));
                        }
                        pages.Add(new PreviewPageInfo(image, paper));
                    }
                    while (more);
                    previewPages.SetValue(dialog.PrintPreviewControl, pages.ToArray());
                }
                try { dialog.ShowDialog(FindForm()); }
                finally
                {
                    font?.Dispose();
                    bold?.Dispose();
                    foreach (PreviewPageInfo page in pages) page.Image.Dispose();
                }
            }
        }

        private static void DrawLine(Graphics graphics, string[] cells, List<GridViewDataColumn> columns, float[] widths, float gap, Font font, float x, float y)
        {
            for (int i = 0; i < cells.Length; i++)
            {
                HorizontalAlignment align = GridExport.Horizontal(columns[i].TextAlignment);
                using (StringFormat format = new StringFormat(StringFormatFlags.NoWrap) { Trimming = StringTrimming.EllipsisCharacter })
                {
                    format.Alignment = align == HorizontalAlignment.Right ? StringAlignment.Far : align == HorizontalAlignment.Center ? StringAlignment.Center : StringAlignment.Near;
                    graphics.DrawString(cells[i], font, Brushes.Black, new RectangleF(x, y, widths[i], font.GetHeight(graphics) * 1.2f), format);
                }
                x += widths[i] + gap;
            }
        }
    }
}
