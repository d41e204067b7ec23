/*
 * Detects three Apple report layouts from the header and column count, then imports their rows as
 * sales records for the current publisher. CheckTypeAndImport picks a layout, and an import method
 * reads the data rows from row 1 onward, resolves each row's vendor, author, title and edition,
 * and collects SalesRecord objects. Each import method calls AppleTypeChecker on the first data
 * row's date range before anything is kept, so a rejected period or type ends the import with
 * nothing written. The chosen report type is stored in the publisher setting "applereporttype",
 * after which only reports of that type are accepted.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using System.Windows.Forms;

namespace TrackerBox
{
    class ImporterApple : IReportImporter
    {
        /// <summary>
        /// The map's text values are both what is stored in the "applereporttype" setting and what
        /// appears in the user messages; UNKNOWN maps to the empty string, which also serves as the
        /// setting's default.
        /// </summary>
        public enum AppleReportType { WEEKLY_SALES, MONTHLY_SALES, MONTHLY_EARNINGS, UNKNOWN };
        private static Dictionary<AppleReportType, String> reportTypeMap = new Dictionary<AppleReportType,string>() {
            {AppleReportType.WEEKLY_SALES, "Weekly Sales" },
            {AppleReportType.MONTHLY_SALES, "Monthly Sales" },
            {AppleReportType.MONTHLY_EARNINGS, "Monthly Earnings" },
            {AppleReportType.UNKNOWN, ""}
        };

        /// <summary>
        /// Returns true when table 0 matches a known layout; with import false that is the whole
        /// result, and with import true the result is whatever the chosen import method returns, so
        /// a recognised file that then gets rejected still reports true.
        /// </summary>
        protected override bool CheckTypeAndImport(DataContainer dc, bool import)
        {
            IDataTable dataTable;

            dataTable = dc.Table(0);
            if (dataTable != null)
            {
                // The column count is checked first and the header text second, because the 21-
                // and 20-column layouts both carry "Apple Identifier" at index 12 and differ only
                // in width and the "Category" column.
                if (dataTable.columns == 21)
                {
                    if ((dataTable.GetString(12) == "Apple Identifier")
                        && (dataTable.GetString(20) == "Category"))
                    {
                        if (!import)
                            return true;
                        return this.ImportSalesV2(dataTable);
                    }
                }
                else if (dataTable.columns == 20)
                {
                    if ((dataTable.GetString(12) == "Apple Identifier"))
                    {
                        if (!import)
                            return true;
                        return this.ImportSalesV1(dataTable);
                    }
                }
                else if (dataTable.columns == 22 && dataTable.ColumnContains("Apple Identifier", 0) >= 0 && dataTable.ColumnContains("ISAN/Other Identifier", 0) >= 0)
                {
                    // The 22-column earnings layout is recognised by header text found through
                    // ColumnContains, where a negative result counts as not found.
                    if (!import)
                        return true;
                    return this.ImportAppleEarningsV1(dataTable);
                }
            }

            return false;
        }

        /// <summary>
        /// Reads title from column 0, author from 1, units from 2, unit price from 3, currency from
        /// 4, ISBN from 11, the identifier from 12, and the begin and end dates from columns 15 and
        /// 16; each record is dated with the end date.
        /// </summary>
        private bool ImportSalesV1(IDataTable reader)
        {
            bool hasReportType = false;
            if (reader.rows > 1)
            {
                List<SalesRecord> sales = new List<SalesRecord>();
                int maxRows = reader.rows;
                int curRow = 0;

                // Starting at 1 skips the header in row 0; a table with only a header row imports
                // nothing and still returns true.
                for (int i = 1; i < reader.rows; i++)
                {
                    Program.MainForm.UpdateProgress(++curRow, maxRows, 1);
                    reader.setRow(i);
                    DateTime endDate = reader.GetDate(16, "MM-dd-yyyy");
                    DateTime beginDate = reader.GetDate(15, "MM-dd-yyyy");

                    // Only the first data row's period is checked. If it is rejected, the method
                    // returns true before any record is saved, so the file counts as handled while
                    // nothing is stored.
                    if (!hasReportType)
                    {
                        hasReportType = true;
                        if (!AppleTypeChecker(AppleReportType.WEEKLY_SALES, beginDate, endDate))
                            return true;
                    }

                    String currency = reader.GetString(4);
                    Vendor vend = Program.CurPublisher.GetVendor("Apple", currency);

                    // get columns
                    String title = reader.GetString(0);
                    String authorName = reader.GetString(1);
                    Author author = Program.CurPublisher.AddAuthor(authorName);

                    // Negative units are treated as returns: for units -2 at price 3.50,
                    // returnUnits becomes 2, units becomes 0, salesUnits stays -2 and net is 3.50
                    // × -2 = -7.00.
                    int units = reader.GetInt(2);
                    int salesUnits = units;
                    decimal net = reader.GetDecimal(3) * (decimal)salesUnits;
                    int returnUnits = 0;
                    if (units < 0)
                    {
                        returnUnits = Math.Abs(units);
                        units = 0;
                    }

                    String vbid = reader.GetString(12);

                    String isbn = reader.GetString(11);

                    isbn = Utils.FormatISBN(isbn);

                    // A title not found by name, identifier or ISBN goes to ReconcileTitle; if
                    // that also yields null the row is dropped. This lookup runs before the unit
                    // check, so rows with zero units can still reach ReconcileTitle.
                    Title titleObj = Program.CurPublisher.GetTitle(title, vbid, isbn);
                    if (titleObj == null)
                    {
                        titleObj = ReportImporter.ReconcileTitle(vend, title, vbid, isbn, author);
                        if (titleObj == null)
                            continue;
                    }

                    // Because salesUnits keeps the signed count, this condition is true exactly
                    // when the row's unit count is non-zero.
                    if (units != 0 || returnUnits != 0 || salesUnits != 0)
                    {
                        if (titleObj != null)
                        {
                            Edition edition = Program.CurPublisher.GetEdition(vbid, isbn, titleObj.ID);
                            SalesRecord r = new SalesRecord(titleObj.ID, vend.ID, vbid, isbn, endDate, units, returnUnits, salesUnits, net, currency, "", edition.Type, "");
                            ReportImporter.AddSalesRecord(sales, r);
                        }
                    }
                }

                // All collected records are written in one UpdateSalesRecords call after the loop,
                // so a row that is skipped or rejected earlier never leaves partial data.
                Program.CurPublisher.UpdateSalesRecords(sales);
                Program.MainForm.EndProgress();
            }
            return true;
        }

        /// <summary>
        /// Reads the same columns, in the same way, as ImportSalesV1; the differences are the rows
        /// &gt; 0 guard and where hasReportType is declared.
        /// </summary>
        private bool ImportSalesV2(IDataTable reader)
        {
            if (reader.rows > 0)
            {
                List<SalesRecord> sales = new List<SalesRecord>();
                bool hasReportType = false;
                int maxRows = reader.rows;
                int curRow = 0;

                for (int i = 1; i < reader.rows; i++)
                {
                    Program.MainForm.UpdateProgress(++curRow, maxRows, 1);
                    reader.setRow(i);
                    DateTime endDate = reader.GetDate(16, "MM-dd-yyyy");
                    DateTime beginDate = reader.GetDate(15, "MM-dd-yyyy");

                    if (!hasReportType)
                    {
                        hasReportType = true;
                        if (!AppleTypeChecker(AppleReportType.WEEKLY_SALES, beginDate, endDate))
                            return true;
                    }

                    String currency = reader.GetString(4);
                    Vendor vend = Program.CurPublisher.GetVendor("Apple", currency);

                    // get columns
                    String title = reader.GetString(0);
                    String authorName = reader.GetString(1);
                    Author author = Program.CurPublisher.AddAuthor(authorName);

                    int units = reader.GetInt(2);
                    int salesUnits = units;
                    decimal net = reader.GetDecimal(3) * (decimal)salesUnits;
                    int returnUnits = 0;
                    if (units < 0)
                    {
                        returnUnits = Math.Abs(units);
                        units = 0;
                    }

                    String vbid = reader.GetString(12);

                    String isbn = reader.GetString(11);

                    isbn = Utils.FormatISBN(isbn);

                    Title titleObj = Program.CurPublisher.GetTitle(title, vbid, isbn);
                    if (titleObj == null)
                    {
                        titleObj = ReportImporter.ReconcileTitle(vend, title, vbid, isbn, author);
                        if (titleObj == null)
                            continue;
                    }

                    if (units != 0 || returnUnits != 0 || salesUnits != 0)
                    {
                        if (titleObj != null)
                        {
                            Edition edition = Program.CurPublisher.GetEdition(vbid, isbn, titleObj.ID);
                            SalesRecord r = new SalesRecord(titleObj.ID, vend.ID, vbid, isbn, endDate, units, returnUnits, salesUnits, net, currency, "", edition.Type, "");
                            ReportImporter.AddSalesRecord(sales, r);
                        }
                    }
                }

                Program.CurPublisher.UpdateSalesRecords(sales);
                Program.MainForm.EndProgress();
            }

            return true;
        }

        private bool ImportAppleEarningsV1(IDataTable dt)
        {
            // Column positions for the earnings layout; currency at 8 is read once for the vendor
            // and again for the record.
            ColumnMap map = new ColumnMap();

            // import data from worksheet
            map.CurrencyCol = 8;
            map.ISBNCol = 3;
            map.VBIDCol = 10;
            map.TitleCol = 12;
            map.AuthorCol = 11;
            map.SoldCol = 5;
            map.NetIncCol = 7;
            map.TransTypeCol = 9;

            bool hasType = false;

            List<SalesRecord> sales = new List<SalesRecord>();
            int maxRows = dt.rows;
            int curRow = 0;

            // Row 0 is the header; progress counts every row visited, including the one that ends
            // the loop.
            for (int i = 1; i < dt.rows; i++)
            {
                Program.MainForm.UpdateProgress(++curRow, maxRows, 1);
                dt.setRow(i);
                // A first cell of "Total_Rows" marks the end of the data, and no rows after it are
                // read.
                if (dt.GetString(0) == "Total_Rows")
                    break;

                // Earnings dates use slashes and sit in columns 0 (begin) and 1 (end), unlike the
                // dash format in columns 15 and 16 of the sales layouts.
                DateTime endDate = dt.GetDate(1, "MM/dd/yyyy");
                DateTime beginDate = dt.GetDate(0, "MM/dd/yyyy");

                if (!hasType)
                {
                    hasType = true;
                    if (!AppleTypeChecker(AppleReportType.MONTHLY_EARNINGS, beginDate, endDate))
                        return true;
                }

                // The stored record date is derived from the range through MakeDateFromRange, not
                // taken from the end column as it is.
                endDate = MakeDateFromRange(beginDate, endDate);

                Vendor vend = Program.CurPublisher.GetVendor("Apple", dt.GetString((int)map.CurrencyCol));

                String title = dt.GetString((int)map.TitleCol);

                String authorName = dt.GetString((int)map.AuthorCol);
                Author author = Program.CurPublisher.AddAuthor(authorName);

                String type = dt.GetString((int)map.TransTypeCol);
                int units = 0;
                int returnUnits = 0;
                // Column 9 decides how column 5 is counted: "s" in any case makes it sold units,
                // and any other value makes it returns. soldUnits is their sum, so 4 with type "S"
                // gives units 4, returns 0, soldUnits 4.
                if (type.ToLower() == "s")
                    units = dt.GetInt((int)map.SoldCol);
                else
                    returnUnits = dt.GetInt((int)map.SoldCol);
                int soldUnits = units + returnUnits;

                decimal net = dt.GetDecimal((int)map.NetIncCol);

                String vbid = dt.GetString((int)map.VBIDCol);
                String isbn = Utils.FormatISBN(dt.GetString((int)map.ISBNCol));

                // All-zero rows are skipped here, before the title lookup, so in this layout they
                // never reach ReconcileTitle.
                if (units == 0 && returnUnits == 0 && soldUnits == 0)
                    continue;

                Title titleObj = Program.CurPublisher.GetTitle(title, vbid, isbn);
                if (titleObj == null)
                {
                    titleObj = ReportImporter.ReconcileTitle(vend, title, vbid, isbn, author);
                    if (titleObj == null)
                        continue;
                }

                if (titleObj != null)
                {
                    Edition edition = Program.CurPublisher.GetEdition(vbid, isbn, titleObj.ID);
                    SalesRecord r = new SalesRecord(titleObj.ID, vend.ID, vbid, isbn, endDate, units, returnUnits, soldUnits, net, dt.GetString((int)map.CurrencyCol), "", edition.Type, "");
                    ReportImporter.AddSalesRecord(sales, r);
                }

            }
            Program.CurPublisher.UpdateSalesRecords(sales);
            Program.MainForm.EndProgress();

            return true;
        }

        /// <summary>
        /// All callers pass the begin column first, so beginDate here receives the report's begin date
        /// and endDate its end date, and days comes out negative only if the columns are the other
        /// way round. Returns false after showing a message when the period or type is rejected;
        /// callers then return true so the file counts as recognised but nothing is written.
        /// </summary>
        public bool AppleTypeChecker(AppleReportType importType, DateTime beginDate, DateTime endDate)
        {
            // check type
            String appleReportType = Program.CurPublisher.PubSettings.GetString("applereporttype", reportTypeMap[AppleReportType.UNKNOWN]);
            // The stored setting may hold the short values "Weekly" or "Monthly"; these are turned
            // into the full map text ("Monthly" becomes Monthly Earnings) before the reverse
            // lookup below.
            if (appleReportType == "Weekly")
            {
                appleReportType = reportTypeMap[AppleReportType.WEEKLY_SALES];
            }
            else if (appleReportType == "Monthly")
            {
                appleReportType = reportTypeMap[AppleReportType.MONTHLY_EARNINGS];
            }
            // A stored value that matches no map text leaves typeInDB UNKNOWN, which leads to the
            // first-import prompt further down.
            AppleReportType typeInDB = AppleReportType.UNKNOWN;
            foreach (KeyValuePair<AppleReportType, String> i in reportTypeMap)
            {
                if (i.Value == appleReportType)
                {
                    typeInDB = i.Key;
                    break;
                }
            }

            // Counts both ends of the range: the 1st to the 7th gives 6 + 1 = 7 days (a week), and
            // a February running from the 1st to the 28th in a non-leap year gives 28 days.
            int days = (endDate.Subtract(beginDate)).Days + 1;
            Boolean isWeek = false;
            Boolean isMonth28 = false;
            Boolean isMonth = false;

            if (days == 7)
                isWeek = true;
            // isMonth needs the range to start on day 1 and end on the last day of that same
            // month, so a range spanning two months never counts as a month even if it has 30
            // days.
            if (beginDate.Month == endDate.Month)
                if (beginDate.Day == 1)
                    if (endDate.Day == DateTime.DaysInMonth(endDate.Year, endDate.Month))
                        isMonth = true;
            // A 28-day range that covers a whole February is both isMonth and isMonth28; a 35-day
            // range can only be isMonth28.
            if (days == 28 || days == 35)
                isMonth28 = true;

            // A range that is not 7 days, not a calendar month and not 28 or 35 days is refused
            // before the type is considered.
            if (!isWeek && !isMonth && !isMonth28)
            {
                Program.MainForm.ShowMessageBox("TrackerBox does not support custom date ranges from Apple. You must use the preset periods.", "Apple Importer Error", System.Windows.Forms.MessageBoxButtons.OK);
                return false;
            }
            else
            {
                switch (importType)
                {
                    // Sales callers pass WEEKLY_SALES. A full calendar month is turned into
                    // MONTHLY_SALES; a 28- or 35-day range that is not a calendar month is
                    // refused, and a 7-day range stays weekly.
                    case AppleReportType.WEEKLY_SALES:
                        if (isMonth)
                            importType = AppleReportType.MONTHLY_SALES;
                        else if(isMonth28)
                        {
                            Program.MainForm.ShowMessageBox("TrackerBox only supports monthly Sales Reports that start on the first day of the month and end on the last day of the month.", "Apple Importer Error", System.Windows.Forms.MessageBoxButtons.OK);
                            return false;
                        }
                        break;
                    case AppleReportType.MONTHLY_SALES:
                        // Here a 7-day range switches the type to weekly, and any other range must
                        // be a full calendar month.
                        if (isWeek)
                            importType = AppleReportType.WEEKLY_SALES;
                        else if (!isMonth)
                        {
                            Program.MainForm.ShowMessageBox("TrackerBox only supports monthly Sales Reports that start on the first day of the month and end on the last day of the month.", "Apple Importer Error", System.Windows.Forms.MessageBoxButtons.OK);
                            return false;
                        }
                        break;
                    case AppleReportType.MONTHLY_EARNINGS:
                        // Earnings are accepted only for 28- or 35-day ranges that are not weeks.
                        if (isWeek || !isMonth28)
                        {
                            // Display Dialog
                            Program.MainForm.ShowMessageBox("TrackerBox does not support weekly Earnings Reports from Apple. The Earnings Reports must be monthly.", "Apple Importer Error", System.Windows.Forms.MessageBoxButtons.OK);
                            return false;
                        }
                        break;
                }
                // Past this point importType is final, and it is compared with, or stored as, the
                // database's type.
                if (typeInDB == AppleReportType.UNKNOWN)
                {
                    // user has not selected a report type to import for this database yet
                    DialogResult ret = Program.MainForm.ShowMessageBox("You are importing an Apple " + ImporterApple.reportTypeMap[importType] + " sales report. If you want to import this type of report, you will not be able to switch to other report types in the future. Do you wish to continue and import the " + ImporterApple.reportTypeMap[importType] + " report?", "Import " + ImporterApple.reportTypeMap[importType] + " Reports?", System.Windows.Forms.MessageBoxButtons.YesNo);
                    // Answering Yes stores the map text for importType, and later imports are then
                    // checked against it; answering No refuses this import and leaves the setting
                    // unset.
                    if (ret == DialogResult.Yes)
                    {
                        // set the type in the db
                        Program.CurPublisher.PubSettings.WriteSetting("applereporttype", reportTypeMap[importType]);
                        return true;
                    }
                    else
                    {
                        // do nothing
                        return false;
                    }
                }
                else
                {
                    // user has selected a report type already
                    if (importType == typeInDB)
                    {
                        return true;
                    }
                    else
                    {
                        // A database already tied to a different Apple type refuses the import;
                        // the text names both the stored type and the one in the file.
                        Program.MainForm.ShowMessageBox("Your publisher database is set to import " + ImporterApple.reportTypeMap[typeInDB] + " reports from Apple and cannot be changed due to the possibility of duplicating numbers. If you wish to import " + ImporterApple.reportTypeMap[importType] + " reports, you will need to create a fresh database.", "Wrong Apple Report Type", System.Windows.Forms.MessageBoxButtons.OK);
                        return false;
                    }
                }
            }
        }
    }
}
