/*
 * Recognizes a single-sheet CreateSpace paperback royalty report and imports it as sales records
 * for one period. CheckTypeAndImport needs exactly one table named "Paperback Royalty" with twelve
 * columns and the expected headings on its second row. It reads the report month from the first
 * row and imports only months before November 2016; for later months it shows a notice and returns
 * true. ImportKDPCreateSpace gives every record the same report date and hands the collected list
 * to UpdateSalesRecords in one call.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Forms;

namespace TrackerBox
{
    class ImporterCreateSpace : IReportImporter
    {
        protected override bool CheckTypeAndImport(DataContainer dc, bool import)
        {
            if (dc.TableCount == 1)
            {
                IDataTable dt = dc.Table("Paperback Royalty");
                if (dt != null && dt.rows >= 2)
                {
                    dt.setRow(1);
                    // Headings sit on row 1 rather than row 0, because row 0 holds the report
                    // period that GetDateTime reads.
                    if (dt.columns == 12 &&
                        dt.CellContains("Title", 0)
                        && dt.CellContains("Author", 1)
                        && dt.CellContains("ISBN", 2)
                        && dt.CellContains("Marketplace", 3)
                        && dt.CellContains("Units Sold", 4)
                        && dt.CellContains("Units Refunded", 5)
                        && dt.CellContains("Royalty Type", 6)
                        && dt.CellContains("Royalty", 10)
                        && dt.CellContains("Currency", 11))
                    {
                        DateTime reportDate = GetDateTime(dt);

                        if (!import) { return true; }
                        if (reportDate < new DateTime(2016, 11, 1))
                        {
                            return ImportKDPCreateSpace(dt);
                        }
                        else
                        {
                            Program.MainForm.ShowMessageBox("For dates after October of 2016, please use the Amazon KDP New Format file instead of the Amazon KDP Createspace file.", "Createspace Data Import File Notice", MessageBoxButtons.OK);
                            // Returning true marks the file as recognized even though nothing is
                            // imported.
                            return true;
                        }
                    }
                }
            }

            return false;
        }

        private DateTime GetDateTime(IDataTable dt)
        {
            CultureInfo culture = DataContainer.usCulture;
            dt.setRow(0);
            // A "Título" heading in the first cell switches parsing to the Spanish culture so
            // Spanish month abbreviations can be read. Otherwise the US culture is used.
            if (dt.CellContains("Título", 0))
            {
                culture = new CultureInfo("es");
            }
            dt.setRow(0);
            return dt.GetDate(1, "MMM-yyyy", culture);
        }

        public bool ImportKDPCreateSpace(IDataTable dt)
        {
            // Rows 0 and 1 are the period and the headings, so a table of two rows or fewer has no
            // data and succeeds without changes.
            if (dt.rows <= 2)
            {
                return true;
            }

            DateTime fileDate = GetDateTime(dt);

            List<SalesRecord> list = new List<SalesRecord>();
            int i = 2;
            int numRows = dt.rows;

            // Positioning on the heading row lets the first nextRow land on the first data row.
            // The progress counter starts at 2, so that row reports as 3 of numRows.
            dt.setRow(1);
            while (dt.nextRow())
            {
                Program.MainForm.UpdateProgress(++i, numRows, 1);
                string title = dt.GetString(0);
                string author = dt.GetString(1);
                if (title.Length == 0)
                {
                    // The first row with an empty title ends the import, so nothing below it is
                    // ever read.
                    break;
                }

                Author vendorAuthor = null;
                if (author.Length > 0)
                {
                    vendorAuthor = Program.CurPublisher.AddAuthor(author);
                }

                string eisbn = dt.GetString(2);
                // The one ISBN cell fills both the eISBN and the ISBN slots, and unmatched titles
                // are reconciled as print-on-demand editions.
                string isbn = dt.GetString(2);
                string currency = dt.GetString(11);
                string vendorName = dt.GetString(3);

                // find the vendor
                Vendor vendor = Program.CurPublisher.GetVendor(vendorName, currency, Vendor.VENDOR_TYPE_ANY);

                // find the title
                Title pTitle = Program.CurPublisher.GetTitle(title, eisbn, isbn);
                if (pTitle == null)
                {
                    pTitle = ReportImporter.ReconcileTitle(vendor, title, eisbn, isbn, vendorAuthor,Program.CurPublisher.GetEditionTypeId(Publisher.EDITION_POD));
                    if (pTitle == null) 
                    { 
                        continue; 
                    }
                }

                int sold = dt.GetInt(4, null);
                int returned = dt.GetInt(5, null); 
                // Net is derived from the two counts, so 10 sold and 2 refunded give a net of 8.
                int net = sold - returned;
                decimal netRoyaltyDollars = dt.GetDecimal(10, null);
                if (pTitle != null)
                {
                    Edition edition = Program.CurPublisher.GetEdition(eisbn, isbn, pTitle.ID);
                    if (edition != null)
                    {
                        SalesRecord sale = new SalesRecord(pTitle.ID, vendor.ID, eisbn, isbn,
                            fileDate, sold, returned, net, netRoyaltyDollars, vendor.Currency, "Sale", edition.Type,"");
                        ReportImporter.AddSalesRecord(list, sale);
                    }
                }
            }
            
            Program.CurPublisher.UpdateSalesRecords(list);

            Program.MainForm.EndProgress();

            return true;
        }
    }
}
