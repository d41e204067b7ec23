/*
 * Recognises an 11-column spreadsheet by header text on row 4 and imports each later row as a sale
 * for one fixed vendor in US dollars. CheckTypeAndImport tests the table and, when import is true,
 * hands it to importV1. importV1 reads one report date from row 0 and collects a SalesRecord for
 * each row whose ISBN and title resolve. It writes them all between BeginImport and EndImport.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace TrackerBox
{
    class ImporterMackin : IReportImporter
    {
        public ImporterMackin() {
            // licFile and pk are base-class fields, set here before any import runs.
            licFile = "importPkg1.lic";
            pk = "YOUR_IMPORTER_KEY";
        }

        protected override bool CheckTypeAndImport(DataContainer dc, bool import)
        {
            IDataTable dt = dc.Table(0);
            // More than five rows are required because the header sits on row 4 and data starts on
            // row 5.
            if (dt != null && dt.rows > 5)
            {
                if (dt.columns == 11)
                {
                    dt.setRow(4);
                    if (dt.GetString(0) == "Title" &&
                        dt.GetString(5) == "ISBN" &&
                        dt.GetString(6) == "Qty" &&
                        dt.GetString(9) == "Ext Cost")
                    {
                        if (import == false)
                            return true;
                        return importV1(dt);
                    }
                }
            }
            return false;
        }

        bool importV1(IDataTable dt) {
            string vendorName = "Mackin"; // We're not going to support importing of different seller ids for now.
            string currencyCode = "USD"; // The Mackin report doesn't tell us.
            Vendor vendor = Program.CurPublisher.GetVendor(vendorName, currencyCode);

            dt.setRow(0);
            // One date, from row 0, column 7, parsed as MM/dd/yyyy, dates every record in the
            // file.
            DateTime periodDate = dt.GetDate(7, "MM/dd/yyyy", null);

            List<SalesRecord> srRecords = new List<SalesRecord>();

            // The cursor is put on the header row, so the first nextRow reads row 5.
            dt.setRow(4);
            int rows = dt.rows;
            int current = 0;
            while (dt.nextRow()) {
                Program.MainForm.UpdateProgress(++current, rows, 1);
                string vbid = "";
                // Also, Mackin doesn't have any real info about edition numbers or formats
                string isbn = Utils.TryFormatISBN(dt.GetString(5));
                // When TryFormatISBN yields an empty string, the row is skipped before any title
                // lookup.
                if (isbn.Length == 0)
                    continue;

                string title = dt.GetString(0);

                // With an empty id, title and edition lookups depend on the title text and ISBN
                // alone.
                Title tbTitle = Program.CurPublisher.GetTitle(title, vbid, isbn);
                if (tbTitle == null) {
                    tbTitle = ReportImporter.ReconcileTitle(vendor, title, vbid, isbn, null, 1);
                    if (tbTitle == null)
                        continue;
                }

                // The layout has no returns column, so returns are zero and net equals quantity.
                // Rows with zero quantity are still recorded.
                int quantity = dt.GetInt(6, null);
                int returnQuantity = 0;
                int netQuantity = quantity;
                // Proceeds are the extended cost in column 9.
                decimal proceeds = dt.GetDecimal(9, null);
                string royaltyRate = "";

                if (tbTitle != null) {
                    Edition tbEdition = Program.CurPublisher.GetEdition(vbid, isbn, tbTitle.ID);
                    SalesRecord sr = new SalesRecord(tbTitle.ID, vendor.ID,
                                                        vbid, isbn,
                                                        periodDate,
                                                        quantity, returnQuantity, netQuantity,
                                                        proceeds,
                                                        vendor.Currency,
                                                        royaltyRate,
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
