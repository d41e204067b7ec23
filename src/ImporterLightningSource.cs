/*
 * Recognises two layouts of a sales spreadsheet by column count and exact header text in row 0,
 * then turns each data row into a SalesRecord for the current publisher. CheckTypeAndImport either
 * only tests a table (import false) or tests and imports it. A 77- or 81-column match goes to
 * importV1 and a 65-column match goes to importEbookV1. Both import methods walk the rows after
 * the header, resolve vendor, author and title through Program.CurPublisher, and collect records
 * in a list. Only after the scan do they write every record between BeginImport and EndImport.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace TrackerBox
{
    class ImporterLightningSource : IReportImporter
    {
        public ImporterLightningSource() {
        }

        /// <summary>
        /// Returns true only when table 0 matches one of the layouts. With import false it stops
        /// there; otherwise it returns the chosen import method's result, so false means either no
        /// match or a failed import.
        /// </summary>
        protected override bool CheckTypeAndImport(DataContainer dc, bool import)
        {
            IDataTable dt = dc.Table(0);
            if (dt != null && dt.rows > 0)
            {
                // Both widths are accepted, and every checked header lies at index 75 or below, so
                // both share one set of positions.
                if (dt.columns == 77 || dt.columns == 81)
                {
                    dt.setRow(0);
                    // Headers are compared exactly, case included, so a renamed or shifted column
                    // leaves the table unrecognised rather than misread.
                    if (dt.GetString(1) == "publisher_name" &&
                        dt.GetString(2) == "isbn" &&
                        dt.GetString(3) == "sku" &&
                        dt.GetString(5) == "title" &&
                        dt.GetString(6) == "author" &&
                        dt.GetString(40) == "period_name" &&
                        dt.GetString(39) == "reporting_currency_code" &&
                        dt.GetString(75) == "market" &&
                        dt.GetString(12) == "MTD_Quantity" &&
                        dt.GetString(50) == "MTD_net_quantity" &&
                        dt.GetString(42) == "MTD_return_quantity" &&
                        dt.GetString(52) == "MTD_net_pub_comp"
                        )
                    {
                        if (import == false)
                            return true;
                        return importV1(dt);
                    }
                }
                else if (dt.columns == 65)
                {
                    dt.setRow(0);
                    if (dt.GetString(14) == "TransactionDateTime" &&
                        dt.GetString(27) == "PublisherName" &&
                        dt.GetString(23) == "ProductTitle" &&
                        dt.GetString(24) == "ProductAuthor(s)" &&
                        dt.GetString(19) == "MainProductID#Type" &&
                        dt.GetString(20) == "MainProductID#" &&
                        dt.GetString(21) == "AlternativeProductID#Type" &&
                        dt.GetString(22) == "AlternativeProductID#" &&
                        dt.GetString(31) == "GrossSoldQuantity" &&
                        dt.GetString(32) == "ReturnedRefundedQuantity" &&
                        dt.GetString(33) == "NetSoldQuantity" &&
                        dt.GetString(64) == "TotalProceedsDueToPublisher"
                        && dt.GetString(8) == "ReportingCurrency"
                        )
                    {
                        if (import == false)
                            return true;
                        return importEbookV1(dt);
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Reads the print layout into one record per row with a non-zero quantity, dated to the
        /// first day of that row's period month.
        /// </summary>
        bool importV1(IDataTable dt) {
            // A table holding only the header row has no data; it counts as handled without
            // touching the publisher.
            if (dt.rows < 2)
                return true;
            List<SalesRecord> srRecords = new List<SalesRecord>();

            dt.setRow(0);
            int rows = dt.rows;
            int current = 0;
            // setRow(0) puts the cursor on the header, so the first nextRow lands on the first
            // data row.
            while (dt.nextRow()) {
                Program.MainForm.UpdateProgress(++current, rows, 1);
                string sku = dt.GetString(3);
                // The loop ends at the first row whose sku is one of these fee or tax codes. That
                // row and every later row are not read, but records already collected are still
                // written.
                if (sku == "FREIGHT/DRM" || sku == "TAX-SIBI" || sku == "DSFUL" || sku == "CC_FEE")
                    break;
                string isbn = dt.GetString(2);

                string market = dt.GetString(75);
                string currencyCode = dt.GetString(39);
                // The vendor is keyed by the market and currency pair, so one file can feed
                // several vendors.
                Vendor vendor = Program.CurPublisher.GetVendor(market, currencyCode);

                string periodName = dt.GetString(40);
                // A row without a period, such as a blank line, holds no sale and is skipped.
                if (periodName.Length == 0)
                    continue;
                // A single leading apostrophe is removed so it does not end up in the month part.
                if (periodName[0] == '\'')
                    periodName = periodName.Substring(1);
                // The period must be a month and a year joined by one hyphen; "Jan-15" splits into
                // "Jan" and "15".
                string[] periodArr = periodName.Split('-');
                // A custom period, or any period that does not split into exactly two parts, shows
                // a message and ends the import with true. Records gathered from earlier rows are
                // discarded because the write step below is never reached.
                if (periodName.ToLower().Contains("custom") || periodArr.Length != 2) {
                    Program.MainForm.ShowMessageBox("TrackerBox does not support custom date ranges from Lightning Source. You must use the preset periods.", "Lightning Source Importer Error", System.Windows.Forms.MessageBoxButtons.OK);
                    return true;
                }
                int month = ReportImporter.MonthFrom3Letter(periodArr[0]);
                // Convert the SECOND 2 digits of the year into a datetime
                int year = Convert.ToInt32(periodArr[1]);
                // A two-digit year such as 15 becomes 2015; a four-digit year is left as is.
                if (year < 1000) year += 2000;

                periodName = periodArr[0] + "/01/" + periodArr[1];
                DateTime periodDate = DateTime.MinValue;
                // An impossible month value makes the DateTime constructor throw. The exception is
                // logged and the whole import returns false with nothing written.
                try {
                    periodDate = new DateTime(year, month, 1);
                }
                catch (Exception e) {
                    Program.WriteException(e);
                    return false;
                }

                if (periodDate == DateTime.MinValue)
                    return false;

                string title = dt.GetString(5);
                string author = dt.GetString(6);

                // "Last, First, Middle" becomes "First Middle Last", and blank parts after the
                // second are dropped. "Last," becomes just "Last", and a name with no comma is
                // kept unchanged.
                if (author.Contains(",")) {
                    string[] authorArr = author.Split(',');
                    if (authorArr.Length >= 2) {
                        string givenNames = "";
                        givenNames = authorArr[1].Trim();
                        if (authorArr.Length > 2) {
                            for (int i = 2; i < authorArr.Length; ++i) {
                                if (authorArr[i].Trim().Length > 0) {
                                    givenNames += " " + authorArr[i].Trim();
                                }
                            }
                        }
                        author = givenNames;
                        if (author.Length > 0)
                            author += " ";
                        author += authorArr[0].Trim();
                    }
                }
                Author tbAuthor = Program.CurPublisher.AddAuthor(author);
                // Gross, net and returned quantities and proceeds come from columns 12, 50, 42 and
                // 52, the positions whose headers CheckTypeAndImport verified.
                int quantity = dt.GetInt(12, null);
                int netQuantity = dt.GetInt(50, null);
                int returnQuantity = dt.GetInt(42, null);
                decimal proceeds = dt.GetDecimal(52, null);

                // Lookup uses title, sku and isbn. When it fails, ReconcileTitle gets a chance,
                // and a null from it skips the row without error.
                Title tbTitle = Program.CurPublisher.GetTitle(title, sku, isbn);
                if (tbTitle == null) {
                    tbTitle = ReportImporter.ReconcileTitle(vendor, title, sku, isbn, tbAuthor, 2);
                    if (tbTitle == null)
                        continue;
                }


                // Rows where all three quantities are zero produce no record, even when proceeds
                // are non-zero.
                if (quantity != 0 || returnQuantity != 0 || netQuantity != 0) {
                    // The edition found by sku and isbn under this title supplies the edition type
                    // stored on the record.
                    Edition tbEdition = Program.CurPublisher.GetEdition(sku, isbn, tbTitle.ID);
                    SalesRecord sr = new SalesRecord(tbTitle.ID, vendor.ID,
                                                        sku, isbn,
                                                        periodDate,
                                                        quantity, returnQuantity, netQuantity,
                                                        proceeds,
                                                        vendor.Currency,
                                                        "",
                                                        tbEdition.Type, "");
                    ReportImporter.AddSalesRecord(srRecords, sr);
                }
            }

            // Writing happens only after the whole scan, in one BeginImport/EndImport pair, so an
            // early return leaves the publisher untouched.
            Program.CurPublisher.BeginImport();
            foreach (SalesRecord srRecord in srRecords) {
                Program.CurPublisher.UpdateSalesRecord(srRecord);
            }
            Program.CurPublisher.EndImport();
            Program.MainForm.EndProgress();

            return true;
        }

        /// <summary>
        /// Reads the ebook layout with the same flow as importV1, but with other columns, a per-row
        /// transaction date, and an ISBN that may sit in either product ID column.
        /// </summary>
        bool importEbookV1(IDataTable dt) {
            if (dt.rows < 2)
                return true;
            List<SalesRecord> srRecords = new List<SalesRecord>();

            dt.setRow(0);
            int rows = dt.rows;
            int current = 0;
            while (dt.nextRow()) {
                Program.MainForm.UpdateProgress(++current, rows, 1);
                // Column 20 holds the ISBN by default. Column 22 is used only when the main ID
                // type is not an ISBN and the alternative type is ISBN-13 or ISBN-10.
                int isbnCol = 20;
                int idCol = 22;
                string mainIdType = dt.GetString(19);
                string altIdType = dt.GetString(21);
                if (mainIdType == "ISBN-13" || mainIdType == "ISBN-10")
                    isbnCol = 20;
                else if (altIdType == "ISBN-13" || altIdType == "ISBN-10")
                    isbnCol = 22;
                // The other ID column becomes the product id. A non-ISBN main type with an ISBN-13
                // alternative gives isbnCol 22 and idCol 20. When neither type is an ISBN, column
                // 20 is still formatted as the ISBN.
                if (isbnCol == 20)
                    idCol = 22;
                else if (isbnCol == 22)
                    idCol = 20;
                string id = dt.GetString(idCol);
                string isbn = Utils.FormatISBN(dt.GetString(isbnCol));

                // The vendor name is a fixed prefix plus column 13, so each distinct value there
                // becomes its own vendor per currency.
                string vendorName = "Ingram: " + dt.GetString(13);
                string currencyCode = dt.GetString(8);
                Vendor vendor = Program.CurPublisher.GetVendor(vendorName, currencyCode);

                // Each record is dated by the transaction date in column 14, parsed as MM-dd-yyyy,
                // not by a month period.
                DateTime periodDate = dt.GetDate(14, "MM-dd-yyyy", null);

                string title = dt.GetString(23);
                string author = dt.GetString(24);

                if (author.Contains(",")) {
                    string[] authorArr = author.Split(',');
                    if (authorArr.Length >= 2) {
                        string givenNames = "";
                        givenNames = authorArr[1].Trim();
                        if (authorArr.Length > 2) {
                            for (int i = 2; i < authorArr.Length; ++i) {
                                if (authorArr[i].Trim().Length > 0) {
                                    givenNames += " " + authorArr[i].Trim();
                                }
                            }
                        }
                        author = givenNames;
                        if (author.Length > 0)
                            author += " ";
                        author += authorArr[0].Trim();
                    }
                }
                Author tbAuthor = Program.CurPublisher.AddAuthor(author);
                // Quantities come from columns 31, 33 and 32, and proceeds from column 64.
                int quantity = dt.GetInt(31, null);
                int netQuantity = dt.GetInt(33, null);
                int returnQuantity = dt.GetInt(32, null);
                decimal proceeds = dt.GetDecimal(64, null);

                // The id from the non-ISBN column takes the place the sku has in importV1 for
                // title and edition lookup.
                Title tbTitle = Program.CurPublisher.GetTitle(title, id, isbn);
                if (tbTitle == null) {
                    tbTitle = ReportImporter.ReconcileTitle(vendor, title, id, isbn, tbAuthor, 1);
                    if (tbTitle == null)
                        continue;
                }


                if (quantity != 0 || returnQuantity != 0 || netQuantity != 0) {
                    Edition tbEdition = Program.CurPublisher.GetEdition(id, isbn, tbTitle.ID);
                    SalesRecord sr = new SalesRecord(tbTitle.ID, vendor.ID,
                                                        id, isbn,
                                                        periodDate,
                                                        quantity, returnQuantity, netQuantity,
                                                        proceeds,
                                                        vendor.Currency,
                                                        "",
                                                        tbEdition.Type, "");
                    ReportImporter.AddSalesRecord(srRecords, sr);
                }
            }

            Program.CurPublisher.BeginImport();
            foreach (SalesRecord srRecord in srRecords) {
                Program.CurPublisher.UpdateSalesRecord(srRecord);
            }
            Program.CurPublisher.EndImport();
            Program.MainForm.EndProgress();

            return true;
        }

    }
}
