// Stand-in for Telerik UI for WinForms: the grid's PDF export, a text table written with PdfPig.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using UglyToad.PdfPig.Core;
using UglyToad.PdfPig.Fonts.Standard14Fonts;
using UglyToad.PdfPig.Writer;

namespace Telerik.WinControls.UI.Export
{
    /// <summary>
    /// The page size of the PDF export, in millimetres; A4 portrait unless set.
    /// </summary>
    public class PdfExportSettings
    {
        public float PageWidth { get; set; } = 210;
        public float PageHeight { get; set; } = 297;
    }

    /// <summary>
    /// Writes the grid as a PDF: on each page the title, the column headers and as many data rows as
    /// fit, each value as the grid shows it, in a sans font. A table wider than the page is set smaller.
    /// </summary>
    public class ExportToPDF
    {
        private const double PointsPerMm = 72 / 25.4;
        private const double Margin = 15 * PointsPerMm;
        private readonly RadGridView grid;

        /// <summary>
        /// Regular and bold font files to look for: Windows' Arial, then DejaVu Sans and Liberation Sans.
        /// </summary>
        private static readonly string WindowsFonts = Path.Combine(Environment.GetEnvironmentVariable("WINDIR") ?? @"C:\Windows", "Fonts");
        private static readonly string[][] FontFiles =
        {
            new[] { Path.Combine(WindowsFonts, "arial.ttf"), Path.Combine(WindowsFonts, "arialbd.ttf") },
            new[] { "/usr/share/fonts/truetype/dejavu/DejaVuSans.ttf", "/usr/share/fonts/truetype/dejavu/DejaVuSans-Bold.ttf" },
            new[] { "/usr/share/fonts/truetype/liberation/LiberationSans-Regular.ttf", "/usr/share/fonts/truetype/liberation/LiberationSans-Bold.ttf" },
        };

        public ExportToPDF(RadGridView grid) { this.grid = grid; }

        public HiddenOption HiddenColumnOption { get; set; }
        public string FileExtension { get; set; } = "pdf";
        public string PageTitle { get; set; }

        /// <summary>
        /// The size of the text, 1 for 10 pt.
        /// </summary>
        public float Scale { get; set; } = 1;
        public PdfExportSettings PdfExportSettings { get; } = new PdfExportSettings();

        public void RunExport(string fileName)
        {
            List<GridViewDataColumn> columns = GridExport.Columns(grid, HiddenColumnOption);
            double width = PdfExportSettings.PageWidth * PointsPerMm, height = PdfExportSettings.PageHeight * PointsPerMm;
            using (PdfDocumentBuilder builder = new PdfDocumentBuilder())
            {
                // A TrueType sans font of the system, so accented text shows as it is; else Helvetica,
                // whose PdfPig encoding holds ASCII only, so accents are dropped there.
                string[] files = FontFiles.FirstOrDefault(pair => File.Exists(pair[0]) && File.Exists(pair[1]));
                PdfDocumentBuilder.AddedFont font = files == null ? builder.AddStandard14Font(Standard14Font.Helvetica) : builder.AddTrueTypeFont(File.ReadAllBytes(files[0]));
                PdfDocumentBuilder.AddedFont bold = files == null ? builder.AddStandard14Font(Standard14Font.HelveticaBold) : builder.AddTrueTypeFont(File.ReadAllBytes(files[1]));
                PdfPageBuilder page = builder.AddPage(width, height);
                Dictionary<char, bool> writable = new Dictionary<char, bool>();
                Func<string, string> safe = text =>
                {
                    text = text ?? "";
                    if (files == null)
                        text = new string(text.Normalize(NormalizationForm.FormD).Where(ch => ch < 128 || CharUnicodeInfo.GetUnicodeCategory(ch) != UnicodeCategory.NonSpacingMark)
                            .Select(ch => ch < 128 ? ch : '?').ToArray());
                    return new string(text.Select(ch =>
                    {
                        if (char.IsControl(ch)) return ' ';
                        bool ok;
                        if (!writable.TryGetValue(ch, out ok))
                        {
                            try { page.MeasureText(ch.ToString(), 10, new PdfPoint(0, 0), font); page.MeasureText(ch.ToString(), 10, new PdfPoint(0, 0), bold); ok = true; }
                            catch (InvalidOperationException) { ok = false; }
                            writable[ch] = ok;
                        }
                        return ok ? ch : '?';
                    }).ToArray());
                };
                Func<string, PdfDocumentBuilder.AddedFont, double, double> measure = (text, f, size) =>
                {
                    if (text.Length == 0) return 0;
                    IReadOnlyList<UglyToad.PdfPig.Content.Letter> letters = page.MeasureText(text, size, new PdfPoint(0, 0), f);
                    return letters[letters.Count - 1].EndBaseLine.X - letters[0].StartBaseLine.X;
                };

                string title = safe(PageTitle);
                string[] headers = columns.Select(c => safe(c.HeaderText)).ToArray();
                List<string[]> rows = grid.OrderedRows().Select(r => columns.Select(c => safe(c.FormatValue(r.Cells[c.Name].Value))).ToArray()).ToList();

                // Widths at 10 pt, then everything scaled to the wanted size, or smaller to fit the page.
                double[] widths = headers.Select(h => measure(h, bold, 10)).ToArray();
                foreach (string[] row in rows)
                    for (int i = 0; i < row.Length; i++)
                        widths[i] = Math.Max(widths[i], measure(row[i], font, 10));
                double gap = 10, usable = width - 2 * Margin;
                double size = 10 * Math.Max(Scale, 0.1f);
                double natural = (widths.Sum() + gap * Math.Max(widths.Length - 1, 0)) * size / 10;
                if (natural > usable) size *= usable / natural;
                double factor = size / 10;
                double lineHeight = size * 1.4;

                int next = 0;
                do
                {
                    if (next > 0) page = builder.AddPage(width, height);
                    double y = height - Margin - size;
                    if (title.Length > 0)
                    {
                        page.AddText(title, size * 1.4, new PdfPoint(Margin, y), bold);
                        y -= lineHeight * 1.8;
                    }
                    WriteRow(page, headers, columns, widths, factor, gap, size, y, bold, measure);
                    page.DrawLine(new PdfPoint(Margin, y - size * 0.45), new PdfPoint(width - Margin, y - size * 0.45), 0.5);
                    y -= lineHeight * 1.15;
                    do
                    {
                        if (next < rows.Count) WriteRow(page, rows[next++], columns, widths, factor, gap, size, y, font, measure);
                        y -= lineHeight;
                    }
                    while (next < rows.Count && y > Margin);
                }
                while (next < rows.Count);
                File.WriteAllBytes(GridExport.FileName(fileName, FileExtension), builder.Build());
            }
        }

        private static void WriteRow(PdfPageBuilder page, string[] cells, List<GridViewDataColumn> columns, double[] widths, double factor,
            double gap, double size, double y, PdfDocumentBuilder.AddedFont font, Func<string, PdfDocumentBuilder.AddedFont, double, double> measure)
        {
            double x = Margin;
            for (int i = 0; i < cells.Length; i++)
            {
                if (cells[i].Length > 0)
                {
                    double room = widths[i] * factor - measure(cells[i], font, size);
                    HorizontalAlignment align = GridExport.Horizontal(columns[i].TextAlignment);
                    double offset = align == HorizontalAlignment.Right ? room : align == HorizontalAlignment.Center ? room / 2 : 0;
                    page.AddText(cells[i], size, new PdfPoint(x + offset, y), font);
                }
                x += (widths[i] + gap) * factor;
            }
        }
    }
}
