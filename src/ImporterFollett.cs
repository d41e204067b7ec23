/*
 * Imports ten-column Follett payment reports whose headings sit on the third row. The report date
 * is read from the first row and passed through Utils.LastDayInMonth using only its month and
 * year, and every record shares that result. Data rows begin after row 5, and rows with a blank
 * ISBN, a Totals line or an ISBN that cannot be formatted are skipped. Each remaining row becomes
 * a sale of its units and payable amount under a fixed Follett vendor in USD.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;

namespace TrackerBox
{
    class ImporterFollett : IReportImporter
    {
        public ImporterFollett()
            : base()
        {
            this.licFile = "importPkg1.lic";
            this.pk = "xistpublishingimporters";
        }

        protected override bool CheckTypeAndImport(DataContainer dc, bool import)
        {
            IDataTable dt = dc.Table(0);
            if (dt != null && dt.rows > 3 && dt.columns == 10 && dt.rows > 3)
            {
                dt.setRow(2);
                if (dt.GetString(1).Trim() == "FLR#" &&
                        dt.GetString(2).Trim() == "eISBN" &&
                        dt.GetString(3).Trim() == "Title" &&
                        dt.GetString(8).Trim() == "Units" &&
                        dt.GetString(9).Trim() == "Payable Amount")
                {
                    // A probe returns here. For an import, the table is put back on row 0 because
                    // ImportV1 reads the report date from the current row.
                    if (!import) { return true; }


                    // get the date out of the first cell
                    dt.setRow(0);
                    return ImportV1(dt);
                }

            }
            return false;
        }

        private bool ImportV1(IDataTable dt)
        {
            DateTime date = dt.GetDate(6, "MM/dd/yyyy");
            // Only the month and year of the cell are used, so 03/14/2021 and 03/02/2021 lead to
            // the same record date.
            date = Utils.LastDayInMonth(date.Month, date.Year);

            // Find the vendor for these records.
            // The vendorID is what links sales records to the Source's we have in the database
            string vendorName = "Follett";
            string currency = "USD";
            Vendor vendor = Program.CurPublisher.GetVendor(vendorName, currency);

            // look for a title that matches the one in the data we are currently importing
            List<SalesRecord> list = new List<SalesRecord>();
            // Rows up to 5 are report headers; starting here makes the first nextRow land on row
            // 6.
            dt.setRow(5);

            int numRows = dt.rows;
            int i = 0;
            while (dt.nextRow())
            {
                Program.MainForm.UpdateProgress(++i, numRows, 1);
                string isbn = dt.GetString(2);
                // Blank ISBN cells and lines starting with "Totals" are passed over, and so is any
                // value that TryFormatISBN returns as empty.
                if (isbn.Length == 0 || isbn.StartsWith("Totals"))
                {
                    continue;
                }
                isbn = Utils.TryFormatISBN(isbn);
                if (isbn.Length == 0)
                {
                    continue;
                }

                string eisbn = "";
                string title = dt.GetString(3).Trim();
                if (title.Length == 0) { continue; }



                Title pTitle = Program.CurPublisher.GetTitle(title, eisbn, isbn);
                if (pTitle == null)
                {
                    pTitle = ReportImporter.ReconcileTitle(vendor, title, eisbn, isbn, null, 1);
                    if (pTitle == null) { continue; }

                }

                // Units fill both sold and net, with returned fixed at zero.
                int sold = dt.GetInt(8, null);
                int returned = 0;
                int net = sold;

                decimal netRoyaltyDollars = dt.GetDecimal(9, null);
                string saleType = "Sale";

                if (pTitle != null)
                {
                    Edition edition = Program.CurPublisher.GetEdition(eisbn, isbn, pTitle.ID);
                    SalesRecord sale = new SalesRecord(pTitle.ID, vendor.ID, eisbn, isbn, date,
                        sold, returned, net, netRoyaltyDollars, vendor.Currency, saleType, edition.Type,"");
                    ReportImporter.AddSalesRecord(list, sale);
                }

            }

            // Records are written only after the whole table has been read, between BeginImport
            // and EndImport.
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
