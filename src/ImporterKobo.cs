/*
 * Imports Kobo workbooks whose first sheet is named Summary and whose second sheet, named Details,
 * holds the rows. The column count of Details picks the layout: 19 columns are Kobo Plus reads,
 * sent to ImportKoboPlusV1, and 27 columns are regular sales, sent to ImportV2. Both methods walk
 * the rows after the heading and resolve vendor, author and title. They turn quantities into sold,
 * returned and net counts, skip rows whose counts are all zero, and save the collected records
 * after the loop.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace TrackerBox
{
    class ImporterKobo : IReportImporter
    {
        public ImporterKobo()
            : base()
        {
        }

        protected override bool CheckTypeAndImport(DataContainer dc, bool import)
        {
            IDataTable dt = dc.Table(0);
            // Only the sheet names and the Details headings are checked; the Summary sheet is
            // otherwise never read.
            if (dt != null && dt.rows > 0 && dt.name == "Summary")
            {
                IDataTable details = dc.Table(1);
                if (details != null && details.rows > 0 && details.name == "Details")
                {
                    details.setRow(0);
                    if (details.columns == 19)
                    {
                        if (details.GetString(0) == "Read date" &&
                           details.GetString(2) == "eISBN" &&
                           details.GetString(3) == "Author" &&
                           details.GetString(4) == "Title" &&
                           details.GetString(10) == "Reads" &&
                           details.GetString(13) == "Total in payable currency" &&
                           details.GetString(14) == "Payable Currency")
                        {
                            if (!import) { return true; }
                            return ImportKoboPlusV1(details);
                        }
                    }
                    else if (details.columns == 27)
                    {                    
                        // nonKoboPlus
                        if(details.GetString(0) == "Date" &&
                            details.GetString(4) == "Content Type" &&
                            details.GetString(5) == "Total Qty" &&
                            details.GetString(10) == "eISBN" &&
                            details.GetString(11) == "Author" &&
                            details.GetString(12) == "Title" &&
                            details.GetString(24) == "Net Due (Payable Currency)" &&
                            details.GetString(25) == "Payable Currency")
                        {
                            if (!import) { return true; }
                            return ImportV2(details);
                        }
                    }
                }
            }
            return false;
        }

        private bool ImportV2(IDataTable dt)
        {
            // Row 0 of Details is the heading, so fewer than two rows means no data and a
            // successful import that changes nothing.
            if (dt.rows < 2) { return true; }

            List<SalesRecord> list = new List<SalesRecord>();
            
            dt.setRow(0);
            int numRows = dt.rows;
            int i = 0;

            string vendorName = "Kobo";

            while (dt.nextRow())
            {
                Program.MainForm.UpdateProgress(++i, numRows, 1);

                // Dates are month first, for example 05-31-2021.
                DateTime date = dt.GetDate(0, "MM-dd-yyyy");

                string currency = dt.GetString(25);
                string title = dt.GetString(12);
                String description = "";

                Vendor vendor;

                // Titles carrying an Overdrive marker are split. For example, "Night Road
                // (Overdrive: Metro)" gives the title "Night Road", the description "(Overdrive:
                // Metro)" and the separate vendor "Kobo: Overdrive" in the row's currency.
                if (title.Contains("(Overdrive: "))
                {
                    description = title.Substring(title.IndexOf("(Overdrive: "));
                    title = title.Substring(0, title.IndexOf("(Overdrive: ")).Trim();
                    vendor = Program.CurPublisher.GetVendor(vendorName + ": Overdrive", currency);
                }
                else
                {
                    vendor = Program.CurPublisher.GetVendor(vendorName, currency);
                }

                string author = dt.GetString(11);
                string eisbn = "";
                // The value from the eISBN column is formatted into the ISBN slot, while eisbn
                // stays empty for lookup and records.
                String isbn = Utils.FormatISBN(dt.GetString(10));

                Author vendorAuthor = null;
                if (author != null && author.Length > 0)
                {
                    // A non-empty author is added to the publisher and passed to ReconcileTitle
                    // when the title has no match.
                    vendorAuthor = Program.CurPublisher.AddAuthor(author);
                }

                Title pTitle = Program.CurPublisher.GetTitle(title, eisbn, isbn);
                if (pTitle == null)
                {
                    pTitle = ReportImporter.ReconcileTitle(vendor, title, eisbn, isbn, vendorAuthor, 1);
                    if (pTitle == null) { continue; }
                }


                int quantity = dt.GetInt(5, null);
                // A signed quantity is split by its sign. For example, 3 gives sold 3, returned 0
                // and net 3, while -2 gives sold 0, returned 2 and net -2.
                int sold = quantity > 0 ? quantity : 0;
                int returned = quantity < 0 ? Math.Abs(quantity) : 0;
                int net = quantity;
                // Royalty comes from the net due in payable currency, which matches the currency
                // taken from column 25.
                decimal netRoyaltyDollars = dt.GetDecimal(24, null);

                // All three counts are zero only when the quantity is zero, so exactly the
                // zero-quantity rows are skipped, whatever their royalty.
                if (sold != 0 || returned != 0 || net != 0)
                {
                    Edition edition = Program.CurPublisher.GetEdition(eisbn, isbn, pTitle.ID);
                    SalesRecord sr = new SalesRecord(pTitle.ID, vendor.ID, eisbn, isbn, date,
                        sold, returned, net, netRoyaltyDollars, vendor.Currency, description, edition.Type, "");
                    ReportImporter.AddSalesRecord(list, sr);
                }
            }
            Program.CurPublisher.BeginImport();
            foreach (SalesRecord rec in list)
            {
                Program.CurPublisher.UpdateSalesRecord(rec);
            }
            Program.CurPublisher.EndImport();
            Program.MainForm.EndProgress();
            return true;
        }

        private bool ImportKoboPlusV1(IDataTable dt)
        {
            if (dt.rows < 2) { return true; }

            List<SalesRecord> list = new List<SalesRecord>();

            dt.setRow(0);

            int numRows = dt.rows;
            int i = 0;

            string vendorName = "Kobo";

            while (dt.nextRow())
            {
                Program.MainForm.UpdateProgress(++i, numRows, 1);

                DateTime date = dt.GetDate(0, "MM-dd-yyyy");

                // Currency comes from the Payable Currency column and selects the vendor for this
                // row.
                string currency = dt.GetString(14);

                Vendor vendor = Program.CurPublisher.GetVendor(vendorName, currency);

                string title = dt.GetString(4);// "Title");
                string author = dt.GetString(3);// "Author");
                string eisbn = "";
                String isbn = Utils.FormatISBN(dt.GetString(2));

                Author vendorAuthor = null;
                if (author != null  && author.Length > 0)
                {
                    vendorAuthor = Program.CurPublisher.AddAuthor(author);
                }

                Title pTitle = Program.CurPublisher.GetTitle(title, eisbn, isbn);
                if (pTitle == null)
                {
                    pTitle = ReportImporter.ReconcileTitle(vendor, title, eisbn, isbn, vendorAuthor, 1);
                    if (pTitle == null) { continue; }
                }

                int reads = dt.GetInt(10, null);
                int returned = 0;
                // Reads are borrows. Returned stays 0, and a positive read count is put in the
                // sold variable, with negative counts clamped to 0.
                int sold = reads > 0 ? reads : 0;
                // Royalty is the total in payable currency, from column 13.
                decimal netRoyaltyDollars = dt.GetDecimal(13, null);

                // Rows with zero reads are skipped, because returned is always 0 here.
                if (sold != 0 || returned != 0 || reads != 0)
                {
                    Edition edition = Program.CurPublisher.GetEdition(eisbn, isbn, pTitle.ID);
                    // Reads, not the clamped sold value, are passed in the net position. A row
                    // with -1 reads is therefore kept with sold 0 and net -1, and "Borrow" is
                    // passed as the final argument.
                    SalesRecord sr = new SalesRecord(pTitle.ID, vendor.ID, eisbn, isbn, date,
                        sold, returned, reads, netRoyaltyDollars, vendor.Currency, "", edition.Type,"Borrow");
                    ReportImporter.AddSalesRecord(list, sr);
                }
            }
            // Saving waits until every row is read, bracketed by BeginImport and EndImport.
            Program.CurPublisher.BeginImport();
            foreach (SalesRecord rec in list)
            {
                Program.CurPublisher.UpdateSalesRecord(rec);
            }
            Program.CurPublisher.EndImport();
            Program.MainForm.EndProgress();
            return true;
        }
    }
}
