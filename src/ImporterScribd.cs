/*
 * Imports a per-title payout spreadsheet into one fixed US-dollar vendor. The sheet is recognised
 * by fixed header names in row 0 and a width of 20, 25 or 27 columns. Each data row is treated as
 * a single borrow. ImportV1 resolves author and title and builds a SalesRecord with quantity 1,
 * the row's amount and its country. After the scan it writes all records between BeginImport and
 * EndImport.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace TrackerBox
{
    class ImporterScribd : IReportImporter
    {
        public ImporterScribd() {
            licFile = "importPkg1.lic";
            pk = "YOUR_IMPORTER_KEY";
        }

        protected override bool CheckTypeAndImport(DataContainer dc, bool import)
        {
            IDataTable dt = dc.Table(0);
            if (dt != null && dt.rows > 0)
            {
                // Every checked header is at index 19 or below, so the three widths share the same
                // positions.
                if (dt.columns == 20 || dt.columns == 25 || dt.columns == 27)
                {
                    dt.setRow(0);
                    if (dt.GetString(0) == "Payout month" &&
                        dt.GetString(1) == "Publisher" &&
                        dt.GetString(8) == "ISBN" &&
                        dt.GetString(9) == "Title" &&
                        dt.GetString(10) == "Authors" &&
                        dt.GetString(19) == "Threshold Date"
                        )
                    {
                        if (import == false)
                            return true;
                        return ImportV1(dt);
                    }
                }
            }
            return false;
        }

        bool ImportV1(IDataTable dt) {
            string vendorName = "Scribd";
            string currencyCode = "USD";
            Vendor vendor = Program.CurPublisher.GetVendor(vendorName, currencyCode);

            dt.setRow(0);

            List<SalesRecord> srRecords = new List<SalesRecord>();

            int rows = dt.rows;
            int current = 0;
            while (dt.nextRow()) {
                Program.MainForm.UpdateProgress(++current, rows, 1);
                // Rows with an empty payout month produce no record.
                if (dt.GetString(0).Length == 0) {
                    continue;
                }

                string title = dt.GetString(9);
                string isbn = Utils.FormatISBN(dt.GetString(8));
                string vbid = "";
                string authors = dt.GetString(10);
                // The record is dated from column 14, not from the payout month in column 0.
                DateTime periodDate = dt.GetDate(14, "MM/dd/yyyy", null); // Convert "10/03/2011" periodName to Date

                Author tbAuthor = null;
                // An author is created only when the Authors cell has text; otherwise
                // ReconcileTitle receives null.
                if (authors.Length > 0)
                    tbAuthor = Program.CurPublisher.AddAuthor(authors);

                Title tbTitle = Program.CurPublisher.GetTitle(title, vbid, isbn);
                if (tbTitle == null) {
                    tbTitle = ReportImporter.ReconcileTitle(vendor, title, vbid, isbn, tbAuthor, 1);
                    if (tbTitle == null)
                        continue;
                }

                // No quantity column is read: every row counts as one unit with no returns.
                int quantity = 1;
                int returnQuantity = 0;
                int netQuantity = quantity;
                // The amount in column 2 is taken as proceeds.
                decimal proceeds = dt.GetDecimal(2, null);
                string countryCode = dt.GetString(17);

                if (tbTitle != null) {
                    Edition tbEdition = Program.CurPublisher.GetEdition(vbid, isbn, tbTitle.ID);
                    // Records carry the country from column 17 and the fixed transaction type
                    // "Borrow".
                    SalesRecord sr = new SalesRecord(tbTitle.ID, vendor.ID,
                                                        vbid, isbn,
                                                        periodDate,
                                                        quantity, returnQuantity, netQuantity,
                                                        proceeds,
                                                        vendor.Currency, // Scribd reports in USD (Wooo)
                                                        countryCode,
                                                        tbEdition.Type, "Borrow");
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
