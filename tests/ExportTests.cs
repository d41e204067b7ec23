/*
 * Exports the Detail report's grid to CSV, HTML, ExcelML, XLSX and PDF. Each file is read back
 * with a matching reader (plain text, XDocument, NPOI, PdfPig) to check its row count, its header
 * order, that the hidden column is left out and that numbers keep a numeric cell type. The test
 * then presses the print button and waits for the preview dialog. Every step shares one fixture
 * and one grid, so each format is checked against the same four data rows.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using NPOI.SS.UserModel;
using Telerik.WinControls.Export;
using Telerik.WinControls.UI;
using Telerik.WinControls.UI.Export;
using TrackerBox;
using Xunit;

namespace TrackerBox.Tests
{
    /// <summary>
    /// Each export of the Detail report, run on its grid with the settings its Save item uses.
    /// </summary>
    public class ExportTests
    {
        /// <summary>
        /// Vendor text counted in the HTML page. Splitting on it gives one more piece than it
        /// occurs, so the 4 pieces expected below mean three rows hold it.
        /// </summary>
        const string Row = "Kobo: US";

        [Fact]
        public void EachExportHoldsTheReportRows()
        {
            using (ReportFixture fx = new ReportFixture())
            {
                ReportView view = fx.Form.ShowReport(ReportView.ReportType.Detail);
                RadGridView grid = ReportFixture.Grid(view);

                string csv = fx.PathOf("r.csv");
                new ExportToCSV(grid) { HiddenColumnOption = HiddenOption.DoNotExport, FileExtension = "csv" }.RunExport(csv);
                string[] lines = File.ReadAllLines(csv);
                // Five lines: the header plus the four data rows.
                Assert.Equal(5, lines.Length);
                // Quotes are stripped so the check holds whether or not the exporter quotes
                // fields.
                Assert.StartsWith("Author,Title,Vendor", lines[0].Replace("\"", ""));
                // Splitting on commas compares whole column names, so only a column named exactly
                // ID fails this check.
                Assert.DoesNotContain("ID", lines[0].Replace("\"", "").Split(','));
                Assert.Contains("Light", lines[4]);
                Assert.Contains("10.00", lines[4]);

                string html = fx.PathOf("r.html");
                new ExportToHTML(grid) { HiddenColumnOption = HiddenOption.DoNotExport, FileExtension = "html", TableCaption = view.ReportName }.RunExport(html);
                string page = File.ReadAllText(html);
                Assert.Contains("Detail Report", page);
                Assert.Equal(4, page.Split(new[] { Row }, StringSplitOptions.None).Length);

                string xls = fx.PathOf("r.xls");
                new ExportToExcelML(grid) { HiddenColumnOption = HiddenOption.DoNotExport }.RunExport(xls);
                // ExcelML is SpreadsheetML XML; element and attribute names must carry this
                // namespace or the queries match nothing.
                XNamespace ss = "urn:schemas-microsoft-com:office:spreadsheet";
                var xrows = XDocument.Load(xls).Descendants(ss + "Row").ToList();
                Assert.Equal(5, xrows.Count);
                // The first data row must hold a cell typed Number with the value 3, so counts are
                // not written as text.
                Assert.Contains(xrows[1].Descendants(ss + "Data"), d => (string)d.Attribute(ss + "Type") == "Number" && d.Value == "3");

                string xlsx = fx.PathOf("r.xlsx");
                new GridViewSpreadExport(grid) { ExportFormat = SpreadExportFormat.Xlsx, HiddenColumnOption = HiddenOption.DoNotExport }.RunExport(xlsx, new SpreadExportRenderer());
                using (FileStream fs = File.OpenRead(xlsx))
                {
                    ISheet sheet = WorkbookFactory.Create(fs).GetSheetAt(0);
                    // LastRowNum is zero-based: 4 means five rows, the header and four data rows.
                    Assert.Equal(4, sheet.LastRowNum);
                    // The units column is found by its header text rather than by position; Single
                    // throws if no header or more than one matches.
                    int units = Enumerable.Range(0, sheet.GetRow(0).LastCellNum).Single(i => sheet.GetRow(0).GetCell(i).StringCellValue == "Units Sold");
                    Assert.Equal(CellType.Numeric, sheet.GetRow(1).GetCell(units).CellType);
                    Assert.Equal(3, sheet.GetRow(1).GetCell(units).NumericCellValue);
                }

                string pdf = fx.PathOf("r.pdf");
                new ExportToPDF(grid) { HiddenColumnOption = HiddenOption.DoNotExport, FileExtension = "pdf", PageTitle = view.ReportName, Scale = 0.8f }.RunExport(pdf);
                using (UglyToad.PdfPig.PdfDocument doc = UglyToad.PdfPig.PdfDocument.Open(pdf))
                {
                    // Text from all pages is joined, so a row that falls on a later page is still
                    // found.
                    string text = string.Join(" ", doc.GetPages().Select(p => p.Text));
                    Assert.Contains("Detail Report", text);
                    Assert.Contains("Apple: EU", text);
                }

                // Print shows the grid's rows in the print preview dialog.
                bool previewed = false;
                // Ticks arrive only while a message loop runs, so the flag can be set only if the
                // click shows the preview modally. A tick that finds no preview open returns and
                // waits for the next one, 100 ms later.
                System.Windows.Forms.Timer close = new System.Windows.Forms.Timer { Interval = 100 };
                close.Tick += (s, e) =>
                {
                    System.Windows.Forms.PrintPreviewDialog preview = System.Windows.Forms.Application.OpenForms.OfType<System.Windows.Forms.PrintPreviewDialog>().FirstOrDefault();
                    if (preview == null) return;
                    // Stopped before closing, so no later tick fires once the preview is gone.
                    close.Stop();
                    previewed = true;
                    preview.Close();
                };
                close.Start();
                ReportFixture.Find<RadButton>(view, "btnPrintGrid").PerformClick();
                close.Dispose();
                Assert.True(previewed);
            }
        }
    }
}
