/*
 * Tests the table reader behind imports and MainForm.ImportFile. WriteXlsx builds NPOI workbooks
 * in the test folder, and both these tests and ImporterTests use them as sample reports. The
 * container test walks a CSV file, a tab-separated text file and a two-sheet workbook through
 * IDataTable's row cursor (setRow, nextRow) and typed getters, including cells a row does not
 * hold. The other tests import sample files and check the stored sales records, that a re-import
 * adds nothing, and the messages given for unknown, empty, licensed and missing files.
 */
using System;
using System.IO;
using System.Linq;
using NPOI.XSSF.UserModel;
using NPOI.SS.UserModel;
using TrackerBox;
using Xunit;

namespace TrackerBox.Tests
{
    public class ImportTests
    {
        /// <summary>
        /// Writes an .xlsx workbook: each sheet is a name and its rows of cells; a cell that is a
        /// number is stored as a number.
        /// </summary>
        internal static string WriteXlsx(string path, params (string name, object[][] rows)[] sheets)
        {
            // Sheets are created in the order given, so the first tuple becomes table 0 when read
            // back.
            XSSFWorkbook wb = new XSSFWorkbook();
            foreach (var sheet in sheets)
            {
                ISheet ws = wb.CreateSheet(sheet.name);
                for (int r = 0; r < sheet.rows.Length; r++)
                {
                    IRow row = ws.CreateRow(r);
                    for (int c = 0; c < sheet.rows[r].Length; c++)
                    {
                        object v = sheet.rows[r][c];
                        // A null leaves the cell absent rather than empty; sample rows use this
                        // for their gaps and to test reads past a row's end.
                        if (v == null) continue;
                        if (v is string s) row.CreateCell(c).SetCellValue(s);
                        else row.CreateCell(c).SetCellValue(Convert.ToDouble(v));
                    }
                }
            }
            // File.Create replaces an existing file. The stream is closed before the path is
            // returned, so an importer can open the file at once.
            using (FileStream fs = File.Create(path))
                wb.Write(fs);
            return path;
        }

        [Fact]
        public void ContainerReadsCsvAndXlsxTables()
        {
            using (ProgramFixture fx = new ProgramFixture(false))
            {
                DataContainer csv = new DataContainer(ProgramFixture.Data("smashwords.csv"));
                Assert.Equal(1, csv.TableCount);
                IDataTable t = csv.Table(0);
                // Four rows, header included: row 2 below is the same "Light, Again" row that
                // becomes the second imported sale.
                Assert.Equal(4, t.rows);
                Assert.Equal(11, t.columns);
                // Finds the amountFinal column at index 9, the same index GetDecimal reads below.
                Assert.Equal(9, t.ColumnContains("amountFinal"));
                Assert.True(t.setRow(2));
                Assert.Equal("Light, Again", t.GetString(1));
                Assert.Equal(2.5m, t.GetDecimal(9));
                // The date text is parsed with the given format.
                Assert.Equal(new DateTime(2020, 1, 20), t.GetDate(0, "MM-dd-yyyy"));
                // setRow accepts 0 through rows - 1; 4 equals rows and is refused.
                Assert.False(t.setRow(4));

                string tsv = fx.PathOf("report.txt");
                // A .txt file with tabs. The comma in b,c stays inside one field, and the doubled
                // quote in the quoted field "2""x" stands for one quote character.
                File.WriteAllText(tsv, "a\tb,c\n1\t\"2\"\"x\"\n");
                IDataTable tabbed = new DataContainer(tsv).Table(0);
                Assert.Equal(2, tabbed.columns);
                // The cursor starts on the header row, so this reads the header text b,c before
                // any move.
                Assert.Equal("b,c", tabbed.GetString(1));
                tabbed.nextRow();
                Assert.Equal("2\"x", tabbed.GetString(1));

                // Two sheets, so the container reports two tables; Summary is table 0 and Details
                // is table 1.
                string xlsx = WriteXlsx(fx.PathOf("book.xlsx"),
                    ("Summary", new[] { new object[] { "Total" } }),
                    ("Details", new[] { new object[] { "Title", "Qty" }, new object[] { "Dark Tide", 3, "Okt 2016" } }));
                DataContainer xc = new DataContainer(xlsx);
                Assert.Equal(2, xc.TableCount);
                // An unknown sheet name gives null rather than throwing.
                Assert.Null(xc.Table("Missing"));
                IDataTable details = xc.Table("Details");
                // Lookup by name and by index return the same table object.
                Assert.Same(xc.Table(1), details);
                Assert.Equal(0, details.IndexOf("Title"));
                Assert.True(details.nextRow());
                Assert.Equal("Dark Tide", details.GetString(0));
                // The 3 was stored as a double and reads back as an int.
                Assert.Equal(3, details.GetInt(1));
                // A cell the row does not hold reads as nothing.
                Assert.Equal(0m, details.GetDecimal(4));
                Assert.Equal(0d, details.GetDouble(4));
                Assert.Equal(0, details.GetInt(4));
                // A missing date reads as DateTime.MinValue.
                Assert.Equal(DateTime.MinValue, details.GetDate(4, "MM-dd-yyyy"));
                // With the de-DE culture, Okt matches the MMM pattern; the format has no day, so
                // the day is 1, giving 1 October 2016.
                Assert.Equal(new DateTime(2016, 10, 1), details.GetDate(2, "MMM yyyy", new System.Globalization.CultureInfo("de-DE")));
                // The sheet has only one data row, so a second move fails.
                Assert.False(details.nextRow());
            }
        }

        [Fact]
        public void SmashwordsReportAddsItsSales()
        {
            using (ProgramFixture fx = new ProgramFixture())
            {
                // Sets in advance the reply to any question the form asks during the import.
                fx.Form.Answer = System.Windows.Forms.DialogResult.Yes;
                Assert.True(fx.Form.ImportFile(ProgramFixture.Data("smashwords.csv")));
                var sales = fx.Sales();
                // One record per data row of the four-row table read above.
                Assert.Equal(3, sales.Count);
                SalesRecord first = sales[0];
                Assert.Equal("Dark Tide", fx.TitleOf(first));
                Assert.Equal("SW: Apple", fx.VendorOf(first));
                Assert.Equal("Jane Roe", fx.Publisher.GetAuthor(fx.Publisher.GetTitle(first.TitleID).AuthorId).Name);
                Assert.Equal(new DateTime(2020, 1, 15), first.SalesDate);
                Assert.Equal(2, first.UnitsSold);
                Assert.Equal(5.00m, first.NetIncome);
                Assert.Equal("978-1-2345-6789-7", first.ISBN);
                Assert.Equal("USD", first.Currency);
                Assert.Equal("Light, Again", fx.TitleOf(sales[1]));
                // Vendor names come from each row, so rows of one report can land under different
                // vendors.
                Assert.Equal("Smashwords Store", fx.VendorOf(sales[1]));
                // A refunded sale counts its copies as returned and keeps no income.
                Assert.Equal(1, sales[2].UnitsRefunded);
                Assert.Equal(0, sales[2].NetUnitsSold);
                Assert.Equal(0m, sales[2].NetIncome);
                Assert.Empty(fx.Form.Messages);

                // Importing the same report again updates the rows instead of adding more.
                Assert.True(fx.Form.ImportFile(ProgramFixture.Data("smashwords.csv")));
                // Still three: the second import matched the existing records.
                Assert.Equal(3, fx.Sales().Count);
            }
        }

        [Fact]
        public void KoboWorkbookAddsItsSales()
        {
            using (ProgramFixture fx = new ProgramFixture())
            {
                // 27 cells, mostly null, so the named columns sit at fixed positions and the cells
                // between are absent in the workbook.
                object[] header = new object[27];
                header[0] = "Date"; header[4] = "Content Type"; header[5] = "Total Qty"; header[10] = "eISBN";
                header[11] = "Author"; header[12] = "Title"; header[24] = "Net Due (Payable Currency)"; header[25] = "Payable Currency";
                header[26] = "Notes";
                object[] row1 = new object[27];
                // The date is text in MM-dd-yyyy form, while 3 and 7.5 become numeric cells.
                row1[0] = "01-31-2020"; row1[5] = 3; row1[10] = "9781234567897"; row1[11] = "Jane Roe"; row1[12] = "Dark Tide"; row1[24] = 7.5; row1[25] = "CAD";
                // A shallow copy is enough, since the cells are strings and boxed numbers that are
                // replaced, not changed.
                object[] row2 = (object[])row1.Clone();
                // A negative quantity and amount with a suffix in parentheses. It is stored as
                // title "Dark Tide" with that suffix as RoyaltyRate, under the vendor "Kobo:
                // Overdrive", with 1 refunded and net units -1.
                row2[5] = -1; row2[24] = -2.5; row2[12] = "Dark Tide (Overdrive: Lib)";
                // The Summary sheet comes first, so the importer has to find the data on the
                // second sheet.
                string file = WriteXlsx(fx.PathOf("kobo.xlsx"),
                    ("Summary", new[] { new object[] { "Kobo" } }),
                    ("Details", new[] { header, row1, row2 }));

                Assert.True(fx.Form.ImportFile(file));
                var sales = fx.Sales();
                Assert.Equal(2, sales.Count);
                Assert.All(sales, s => Assert.Equal("Dark Tide", fx.TitleOf(s)));
                Assert.Equal("Kobo", fx.VendorOf(sales[0]));
                Assert.Equal("CAD", sales[0].Currency);
                Assert.Equal(3, sales[0].UnitsSold);
                Assert.Equal(7.5m, sales[0].NetIncome);
                Assert.Equal(new DateTime(2020, 1, 31), sales[0].SalesDate);
                Assert.Equal("Kobo: Overdrive", fx.VendorOf(sales[1]));
                Assert.Equal(1, sales[1].UnitsRefunded);
                Assert.Equal(-1, sales[1].NetUnitsSold);
                Assert.Equal("(Overdrive: Lib)", sales[1].RoyaltyRate);
            }
        }

        [Fact]
        public void UnknownFileAndLicensedReportAreRefused()
        {
            using (ProgramFixture fx = new ProgramFixture())
            {
                Assert.False(fx.Form.ImportFile(ProgramFixture.Data("unknown.csv")));
                // Single: exactly one message is raised for the refused file.
                Assert.Contains("does not recognise", fx.Form.Messages.Single());

                File.WriteAllText(fx.PathOf("empty.csv"), "");
                // An empty file gets the same message as an unrecognised one rather than an error.
                Assert.False(fx.Form.ImportFile(fx.PathOf("empty.csv")));
                Assert.Contains("does not recognise", fx.Form.Messages.Last());

                Assert.False(fx.Form.ImportFile(ProgramFixture.Data("vearsa.csv")));
                Assert.Contains("licence", fx.Form.Messages.Last());
                // The licensed report stores nothing.
                Assert.Empty(fx.Sales());

                Assert.False(fx.Form.ImportFile(fx.PathOf("missing.csv")));
                // A missing file returns false with a message instead of throwing.
                Assert.Contains("could not be read", fx.Form.Messages.Last());
            }
        }
    }
}
