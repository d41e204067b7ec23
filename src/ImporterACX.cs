/*
 * Recognizes two report layouts in a loaded spreadsheet container and imports their rows as sales
 * records. CheckTypeAndImport picks the table named "Sales Details" or, when there is none, the
 * only table, then tests fixed header cells. With import false it just reports a match; otherwise
 * it hands the table to ImportV1 for the royalty layout or ImportBountyV1 for the bounty layout.
 * Both importers move the table's shared row cursor and resolve vendor, author, title and edition
 * through Program.CurPublisher. They collect SalesRecord objects in a list and commit them in one
 * UpdateSalesRecords call before ending the progress display.
 */
using System;
using System.Collections.Generic;
using System.Text;
using FileHelpers;

namespace TrackerBox
{
    //***************************************************************
    class ImporterACX : IReportImporter
    {
        //***************************************************************
        protected override bool CheckTypeAndImport(DataContainer dc, bool import)
        {
            // The named sheet is preferred. If no table has that name and the container holds
            // exactly one table, that table is used instead; with several tables and no named
            // match, nothing is detected and false is returned.
            IDataTable dt = dc.Table("Sales Details");

            if (dt == null && dc.TableCount == 1)
                dt = dc.Table(0);

            // More than four rows are required because the bounty check reads row 3. The cursor is
            // set explicitly because every check reads cells from the current row.
            if (dt != null && dt.rows > 4)
            {
                dt.setRow(0);

                // check for Author Central Sales Report with ACX vendor
                if ((dt.GetString(1) == "Content Sales Royalty Report") && (dt.GetString(15) == "ACX"))
                {
                    // With import false, the match is reported without reading any data rows.
                    if (!import)
                        return true;

                    return ImportV1(dt);
                }

                // check for bounty report
                dt.setRow(1);
                // The bounty layout carries its title one row lower and its column header on row
                // 3, so it is tested only after the royalty test fails.
                if (dt.GetString(0) == "Content Sales Bounty Report")
                {
                    dt.setRow(3);
                    // All seven header cells must match exactly. A renamed or reordered column
                    // makes the method fall through to false.
                    if (dt.GetString(0) == "Parent Product ID" &&
                        dt.GetString(1) == "Title" &&
                        dt.GetString(2) == "Author" &&
                        dt.GetString(3) == "Marketplace Name" &&
                        dt.GetString(4) == "Digital_Isbn" &&
                        dt.GetString(5) == "Eligible ALs" &&
                        dt.GetString(6) == "Bounty Due")
                    {
                        if (!import)
                            return true;

                        return ImportBountyV1(dt);
                    }
                }
            }

            return false;
        }

        //***************************************************************
        private bool ImportV1(IDataTable dt)
        {
            List<SalesRecord> recs = new List<SalesRecord>();

            // add a single row for the month.
            dt.setRow(0);
            // Column 9 of row 0 holds the report month. Prefixing "1-" makes it parse as the first
            // day of that month, e.g. "March 2020" becomes "1-March 2020", which is 1 March 2020
            // in a culture with English month names. This sits outside the per-row try, so a parse
            // failure throws out of ImportV1.
            string monthYear = dt.GetString(9);
            DateTime reportDate = Convert.ToDateTime("1-" + monthYear);

            // Detection required this cell to be "ACX", so the vendor prefix is that value on this
            // path.
            string vendorName = dt.GetString(15);

            // skip a row
            if (!dt.nextRow())
                return false;

            // skip another to get to header
            if (!dt.nextRow())
                return false;


            // advance to the first product
            int netIncomeCol = 18;
            // i feeds only the progress bar. Pre-increment makes the first reported value 2.
            int i = 1;
            int numRows = dt.rows;

            // need to determine which col is the proper one since Amazon changes it...
            while (dt.nextRow())
            {
                Program.MainForm.UpdateProgress(++i, numRows, 1);
                try
                {
                    // get all the desired strings from the table
                    string asin = dt.GetString(1);
                    string isbn = "";

                    // Header rows reset the income column. If column 17 reads "Royalty Earned",
                    // income comes from 17; otherwise the previous choice stays, starting at 18.
                    // "Title Total" and blank rows are skipped, and "Grand Total" ends the scan.
                    if (asin == "Product ID")
                    {
                        // Header text may wrap inside the cell, so newlines are turned into spaces
                        // before comparing.
                        if (dt.GetString(17) != null && dt.GetString(17).Length > 0 && dt.GetString(17).Replace('\n', ' ') == "Royalty Earned")
                            netIncomeCol = 17;

                        continue;
                    }
                    else if (asin == "Title Total")
                        continue;
                    else if (asin == null || asin == "")
                        continue;
                    else if (asin == "Grand Total")
                        break;

                    string title = dt.GetString(2);
                    string author = dt.GetString(3);
                    string payeeName = dt.GetString(4);
                    string format = dt.GetString(5);

                    // Units always come from column 15, whichever income column is active.
                    int unitsSold = dt.GetInt(15, null);
                    decimal netIncome = 0;

                    // Rows with an empty income cell are dropped before any vendor, author or
                    // title is created for them.
                    if (dt.GetString(netIncomeCol) == "")
                        continue;

                    netIncome = dt.GetDecimal(netIncomeCol, null);

                    // Each payee gets its own USD vendor, named "<report vendor>: <payee>".
                    Vendor vendor = Program.CurPublisher.GetVendor(vendorName + ": " + payeeName, "USD", Vendor.VENDOR_TYPE_ANY);

                    // check the author
                    Author auth = null;
                    // Only non-empty author names are added. Otherwise auth stays null and
                    // ReconcileTitle receives null.
                    if (author.Length > 0)
                        auth = Program.CurPublisher.AddAuthor(author);

                    // check the title
                    Title t = Program.CurPublisher.GetTitle(title, asin, isbn);

                    if (t == null)
                    {
                        // Titles unknown to the publisher are reconciled as audiobook editions. A
                        // null result drops the row.
                        t = ReportImporter.ReconcileTitle(vendor,
                                  title, asin, isbn, auth,
                                  Program.CurPublisher.GetEditionTypeId(Publisher.EDITION_AUDIOBOOK));

                        if (t == null)
                            continue;
                    }

                    if (t != null)
                    {
                        Edition ed = Program.CurPublisher.GetEdition(asin, isbn, t.ID);

                        // Returns are recorded as zero, and units sold also serve as net units.
                        SalesRecord newRecord = new SalesRecord(t.ID, vendor.ID, asin,
                                    isbn, reportDate, unitsSold, 0, unitsSold, netIncome,
                                    vendor.Currency, format, ed.Type, "");
                        ReportImporter.AddSalesRecord(recs, newRecord);
                    }
                }
                catch (Exception ex)
                {
                    // A failing row is reported and the loop moves on, so earlier and later rows
                    // are still committed.
                    Program.HandleException(ex, "");
                }
            }

            // All collected rows are committed together after the scan ends.
            Program.CurPublisher.UpdateSalesRecords(recs);

            Program.MainForm.EndProgress();
            return true;
        }


        //***************************************************************
        private DateTime GetDate(string dateString, string datePattern)
        {
            // load a date from a string by formatting it according to the passed date format
            DateTime d = DateTime.MinValue;

            try
            {
                // A new DateTimeFormatInfo is culture-independent, so "MMM" expects English
                // abbreviations. The pattern is set as both the full and the short pattern for
                // Parse to use.
                System.Globalization.DateTimeFormatInfo dtFormat = new System.Globalization.DateTimeFormatInfo();
                dtFormat.FullDateTimePattern = datePattern;
                dtFormat.ShortDatePattern = datePattern;
                // NoCurrentDateDefault keeps parts missing from the text from defaulting to
                // today's date.
                d = DateTime.Parse(dateString, dtFormat, System.Globalization.DateTimeStyles.NoCurrentDateDefault);
            }
            catch (Exception ex)
            {
                // On failure the exception is reported and d keeps DateTime.MinValue, which is
                // returned instead of throwing.
                Program.HandleException(ex, "Date Value: " + dateString + " | Unformatted: " + dateString);
            }

            return d;
        }

        //***************************************************************
        private bool ImportBountyV1(IDataTable dt)
        {
            dt.setRow(1);
            DateTime reportDate = DateTime.MinValue;
            // The month cell on row 1, column 4 may end with an amount in parentheses. Only the
            // text before "($" is parsed, using the pattern MMM yyyy. A failed parse leaves
            // reportDate at DateTime.MinValue, and the import continues.
            if (dt.GetString(4).Contains("($"))
            {
                string monthText = dt.GetString(4).Substring(0, dt.GetString(4).IndexOf("($"));
                reportDate = GetDate(monthText, "MMM yyyy");
            }
            else
                reportDate = dt.GetDate(4, "MMM yyyy", null);

            // Row 3 is the header, so the first nextRow lands on the first data row.
            dt.setRow(3);
            // load all records into a list
            List<SalesRecord> recs = new List<SalesRecord>();
            // advance to the first product
            int i = 1;
            // The progress total excludes the four rows above the data.
            int numRows = dt.rows - 4;
            // The vendor prefix is fixed here rather than read from a cell.
            string vendorName = "ACX";
            // Rows with an empty first cell are skipped rather than ending the scan. There is no
            // per-row exception handler, so a bad cell throws out before anything is saved.
            while (dt.nextRow())
            {
                Program.MainForm.UpdateProgress(++i, numRows, 1);
                string asin = dt.GetString(0);
                if (asin.Length == 0)
                    continue;
                string isbn = "";

                string title = dt.GetString(1);
                string author = dt.GetString(2);
                string payeeName = dt.GetString(3);

                Vendor vendor = Program.CurPublisher.GetVendor(vendorName + ": " + payeeName, "USD", Vendor.VENDOR_TYPE_ANY);

                // check the author
                Author auth = null;
                if (author.Length > 0)
                    auth = Program.CurPublisher.AddAuthor(author);

                // check the title
                Title t = Program.CurPublisher.GetTitle(title, asin, isbn);

                if (t == null)
                {
                    t = ReportImporter.ReconcileTitle(vendor,
                              title, asin, isbn, auth,
                              Program.CurPublisher.GetEditionTypeId(Publisher.EDITION_AUDIOBOOK));

                    if (t == null)
                        continue;
                }

                // Eligible ALs fill both the sold and the net units, and the bounty amount is the
                // income. The final argument tags the record as "Bounty".
                int eligibleALs = dt.GetInt(5, null);
                decimal bountyDue = dt.GetDecimal(6, null);

                if (t != null)
                {
                    Edition ed = Program.CurPublisher.GetEdition(asin, isbn, t.ID);

                    SalesRecord newRecord = new SalesRecord(t.ID, vendor.ID, asin,
                                isbn, reportDate, eligibleALs, 0, eligibleALs, bountyDue,
                                vendor.Currency, "", ed.Type, "Bounty");
                    ReportImporter.AddSalesRecord(recs, newRecord);
                }
            }

            Program.CurPublisher.UpdateSalesRecords(recs);

            Program.MainForm.EndProgress();

            return true;
        }
    }
}
