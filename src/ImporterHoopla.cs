/*
 * Imports 21-column Hoopla circulation reports, where each row is a single borrow.
 * CheckTypeAndImport accepts two layouts. In one, the first cell mentions Hoopla, the headings sit
 * on row 5 and dates are month first. In the other, the headings are on the first row, compared
 * after trimming, and dates are year first. Both import methods read the same columns, look up the
 * Hoopla vendor per row by the net-due currency, and save the collected records only after every
 * row is read.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;

namespace TrackerBox
{
    class ImporterHoopla : IReportImporter
    {
        public ImporterHoopla()
            : base()
        {
            this.licFile = "importPkg1.lic";
            this.pk = "xistpublishingimporters";
        }

        protected override bool CheckTypeAndImport(DataContainer dc, bool import)
        {
            IDataTable dt = dc.Table(0);
            if (dt != null && dt.rows > 5 && dt.columns == 21)
            {
                dt.setRow(0);
                // The check is case-insensitive. If the first cell mentions Hoopla but the row-5
                // headings differ, the file is rejected without trying the other layout.
                if (dt.GetString(0).ToLower().Contains("hoopla"))
                {
                    dt.setRow(5);
                    if (dt.GetString(0) == "circId" &&
                                dt.GetString(1) == "borrowed" &&
                                dt.GetString(2) == "title" &&
                                dt.GetString(3) == "groupTitle" &&
                                dt.GetString(4) == "artist" &&
                                dt.GetString(5) == "format" &&
                                dt.GetString(6) == "isbn" &&
                                 dt.GetString(13) == "revenue" &&
                                 dt.GetString(14) == "revenueCurrency" &&
                                 dt.GetString(19) == "netDue" &&
                                 dt.GetString(20) == "netDueCurrency")
                    {
                        if (!import) { return true; }
                        return ImportV1(dt);
                    }
                }
                else if (dt.GetString(0).Trim() == "circId" &&
                    dt.GetString(1).Trim() == "borrowed" &&
                    dt.GetString(2).Trim() == "title" &&
                    dt.GetString(3).Trim() == "groupTitle" &&
                    dt.GetString(4).Trim() == "artist" &&
                    dt.GetString(5).Trim() == "format" &&
                    dt.GetString(6).Trim() == "isbn" &&
                    dt.GetString(13).Trim() == "revenue" &&
                    dt.GetString(14).Trim() == "revenueCurrency" &&
                    dt.GetString(19).Trim() == "netDue" &&
                    dt.GetString(20).Trim() == "netDueCurrency")
                {
                    if (!import) { return true; }
                    return ImportV2(dt);
                }
            }

            return false;
        }


        private bool ImportV1(IDataTable dt)
        {
            List<SalesRecord> list = new List<SalesRecord>();

            // Find the vendor for these records.
            // The vendorID is what links sales records to the Source's we have in the database
            string vendorName = "Hoopla";
            string saleType = "Borrow";

            // look for a title that matches the one in the data we are currently importing
            int numRows = dt.rows;
            int i = 0;

            // Positioning on the heading row at index 5 makes the first nextRow land on the first
            // data row. Progress then counts processed rows against the full row count, which
            // includes the header rows.
            dt.setRow(5);
            while (dt.nextRow())
            {
                Program.MainForm.UpdateProgress(++i, numRows, 1);
                // Dates in this layout are month first, for example 03-15-2020.
                DateTime date = dt.GetDate(1, "MM-dd-yyyy");

                string title = dt.GetString(2);
                // The artist column serves as the author and is added to the publisher when it is
                // not empty.
                string author = dt.GetString(4);
                string isbn = Utils.FormatISBN(dt.GetString(6));
                string eisbn = "";
                // Royalty and currency come from netDue and netDueCurrency, not from the revenue
                // columns.
                string currency = dt.GetString(20);
                decimal royalties = dt.GetDecimal(19, null);

                // The vendor lookup uses each row's own currency, so it runs once per row.
                Vendor vendor = Program.CurPublisher.GetVendor(vendorName, currency);

                Author vendorAuthor = null;
                if (author.Length > 0)
                {
                    vendorAuthor = Program.CurPublisher.AddAuthor(author);
                }

                Title pTitle = Program.CurPublisher.GetTitle(title, eisbn, isbn);
                if (pTitle == null)
                {
                    // Unmatched titles are reconciled as edition type 1 with the row's author; if
                    // that fails, the row is skipped.
                    pTitle = ReportImporter.ReconcileTitle(vendor, title, eisbn, isbn, vendorAuthor, 1);
                    if (pTitle == null) { continue; }
                }

                // No count column is read: every row is one borrow, with sold 1, returned 0 and
                // net 1.
                int sold = 1;
                int returned = 0;
                int net = 1;

                if (pTitle != null)
                {
                    Edition edition = Program.CurPublisher.GetEdition(eisbn, isbn, pTitle.ID);
                    SalesRecord sale = new SalesRecord(pTitle.ID, vendor.ID, eisbn, isbn, date,
                        sold, returned, net, royalties, vendor.Currency, saleType, edition.Type, saleType);
                    ReportImporter.AddSalesRecord(list, sale);
                }
            }

            // Writing starts only after the loop, so a row that throws midway leaves nothing
            // written from this file.
            Program.CurPublisher.BeginImport();
            foreach (SalesRecord rec in list)
            {
                Program.CurPublisher.UpdateSalesRecord(rec);
            }
            Program.CurPublisher.EndImport();
            Program.MainForm.EndProgress();
            return true;

        }

        private bool ImportV2(IDataTable dt)
        {
            List<SalesRecord> list = new List<SalesRecord>();

            // Find the vendor for these records.
            // The vendorID is what links sales records to the Source's we have in the database
            string vendorName = "Hoopla";
            string saleType = "Borrow";

            // look for a title that matches the one in the data we are currently importing
            int numRows = dt.rows;
            int i = 0;

            // Headings are on row 0 in this layout, so data begins on row 1.
            dt.setRow(0);
            while (dt.nextRow())
            {
                Program.MainForm.UpdateProgress(++i, numRows, 1);
                // This layout uses year-first dates, for example 2020-03-15. That format is the
                // only difference in how rows are read.
                DateTime date = dt.GetDate(1, "yyyy-MM-dd");

                string title = dt.GetString(2);
                string author = dt.GetString(4);
                string isbn = Utils.FormatISBN(dt.GetString(6));
                string eisbn = "";
                string currency = dt.GetString(20);
                decimal royalties = dt.GetDecimal(19, null);

                Vendor vendor = Program.CurPublisher.GetVendor(vendorName, currency);

                Author vendorAuthor = null;
                if (author.Length > 0)
                {
                    vendorAuthor = Program.CurPublisher.AddAuthor(author);
                }

                Title pTitle = Program.CurPublisher.GetTitle(title, eisbn, isbn);
                if (pTitle == null)
                {
                    pTitle = ReportImporter.ReconcileTitle(vendor, title, eisbn, isbn, vendorAuthor, 1);
                    if (pTitle == null) { continue; }
                }

                int sold = 1;
                int returned = 0;
                int net = 1;

                if (pTitle != null)
                {
                    Edition edition = Program.CurPublisher.GetEdition(eisbn, isbn, pTitle.ID);
                    SalesRecord sale = new SalesRecord(pTitle.ID, vendor.ID, eisbn, isbn, date,
                        sold, returned, net, royalties, vendor.Currency, saleType, edition.Type, saleType);
                    ReportImporter.AddSalesRecord(list, sale);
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
    }
}
