/*
 * Imports a 9-column earnings statement identified by the heading text in row 0 and a fixed header
 * on row 6. Below the header, a line with both ISBN and title names a book, and each line after it
 * up to the next such line gives one sales channel. ImportV1 carries the current title and ISBN
 * from line to line and dates every record with the single period on row 3. It stops at the TOTAL
 * line and writes the collected records in one UpdateSalesRecords call.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace TrackerBox
{
    class ImporterPronoun : IReportImporter {

        protected override bool CheckTypeAndImport(DataContainer dc, bool import)
        {
            IDataTable dt = dc.Table(0);
            if (dt != null && dt.rows > 0)
            {
                if (dt.columns == 9)
                {
                    dt.setRow(0);
                    if (dt.GetString(0) == "Pronoun Earnings Statement")
                    {
                        dt.setRow(6);
                        if (dt.GetString(0) == "ISBN" &&
                            dt.GetString(1) == "Title" &&
                            dt.GetString(2) == "Sales Channel" &&
                            dt.GetString(3) == "Copies" &&
                            dt.GetString(4) == "Gross Sales" &&
                            dt.GetString(5) == "Distributor Fee" &&
                            dt.GetString(6) == "Net Sales" &&
                            dt.GetString(7) == "Royalty" &&
                            dt.GetString(8) == "Payable Earnings")
                        {
                            if (import == false)
                                return true;
                            return ImportV1(dt);
                        }
                    }
                }
            }
            return false;
        }

        bool ImportV1(IDataTable dt) {
            // With the header on row 6, a table of seven rows or fewer has no data rows and counts
            // as imported.
            if (dt.rows <= 7)
                return true;
            List<SalesRecord> srRecords = new List<SalesRecord>();

            dt.setRow(3);
            // The period in row 3, column 1, is parsed as a month abbreviation and a year using
            // the US culture.
            DateTime periodDate = dt.GetDate(1, "MMM yyyy", DataContainer.usCulture); // Convert "Aug " periodName to Date
            string isbn = "";
            string title = "";
            int rows = dt.rows;
            // Scanning starts at the header row itself. Its ISBN and Title cells are both
            // non-empty, so it passes through the book branch and is replaced by the first real
            // book line.
            for (int i = 6; i < dt.rows; ++i) {
                dt.setRow(i);
                Program.MainForm.UpdateProgress(i, rows, 1);// Do this first because of all continue statements
                // A line with both ISBN and title is a book heading; it only updates the carried
                // title and ISBN and produces no record.
                if (dt.GetString(0).Length > 0 && dt.GetString(1).Length > 0) {
                    title = dt.GetString(1);
                    isbn = Utils.TryFormatISBN(dt.GetString(0));
                    continue;
                }
                //Make sure we don't add the total row
                if (dt.GetString(0) == "TOTAL")
                    break;
                // Each channel line becomes its own vendor, named from column 2 with a fixed
                // prefix.
                string vendorName = "Pronoun: " + dt.GetString(2);
                string currencyCode = "USD"; // Pronoun reports in USD (Wooo)
                Vendor vendor = Program.CurPublisher.GetVendor(vendorName, currencyCode);

                // The title and ISBN carried from the title line are passed with an
                // empty vbid.
                string vbid = "";

                // Copies in column 3 are the quantity, with no returns. Proceeds are the net sales
                // in column 6, not the payable earnings.
                int quantity = dt.GetInt(3, null);
                int returnQuantity = 0;
                int netQuantity = quantity;
                decimal proceeds = dt.GetDecimal(6, null);

                // A channel line met before any book heading would look up with the "Title" and
                // "ISBN" header values still carried from row 6.
                Title tbTitle = Program.CurPublisher.GetTitle(title, vbid, isbn);
                if (tbTitle == null) {
                    tbTitle = ReportImporter.ReconcileTitle(vendor, title, vbid, isbn, null, 1);
                    if (tbTitle == null)
                        continue;
                }

                if (quantity != 0 || returnQuantity != 0 || netQuantity != 0) {
                    if (tbTitle != null) {
                        Edition tbEdition = Program.CurPublisher.GetEdition(vbid, isbn, tbTitle.ID);
                        // The royalty text from column 7 goes in the argument slot that the other
                        // importers fill with a country code or an empty string.
                        SalesRecord sr = new SalesRecord(tbTitle.ID, vendor.ID,
                                                            vbid, isbn,
                                                            periodDate,
                                                            quantity, returnQuantity, netQuantity,
                                                            proceeds,
                                                            currencyCode,
                                                            dt.GetString(7),
                                                            tbEdition.Type, "");
                        ReportImporter.AddSalesRecord(srRecords, sr);
                    }
                }
            }
            Program.CurPublisher.UpdateSalesRecords(srRecords);
            Program.MainForm.EndProgress();
            return true;
        }
    }
}
