/*
 * Recognises one Barnes & Noble spreadsheet layout by its column count and header names, then
 * turns each data row into a sales record for the current publisher. CheckTypeAndImport checks row
 * 0 of table 0 and hands the table to ImportV1, which collects records in memory and writes them
 * one at a time between BeginImport and EndImport.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;

namespace TrackerBox
{
    class ImporterBN : IReportImporter
    {
        /// <summary>
        /// Sets the licFile and pk fields that the base importer declares.
        /// </summary>
        public ImporterBN()
        {
            this.licFile = "importPkg1.lic";
            this.pk = "IMPORTER_PACKAGE_KEY_PLACEHOLDER";
        }

        protected override bool CheckTypeAndImport(DataContainer dc, bool import)
        {
            IDataTable dataTable;

            dataTable = dc.Table(0);
            if (dataTable != null && dataTable.rows > 0)
            {
                // Only the 35-column layout is accepted, and ten of its header cells in row 0 must
                // match exactly.
                if (dataTable.columns == 35)
                {
                    dataTable.setRow(0);
                    if ((dataTable.GetString(0) == "Vendor Number")
                        && (dataTable.GetString(1) == "Ean")
                        && (dataTable.GetString(2) == "Title")
                        && (dataTable.GetString(3) == "Author")
                        && (dataTable.GetString(6) == "Format")
                        && (dataTable.GetString(19) == "Units Sold")
                        && (dataTable.GetString(20) == "Units Returned")
                        && (dataTable.GetString(24) == "Payment Currency")
                        && (dataTable.GetString(8) == "Po Date")
                        && (dataTable.GetString(26) == "Total Cost Payment Currency"))
                    {
                        if (!import)
                            return true;
                        return this.ImportV1(dataTable);
                    }
                }
            }

            return false;
        }

        private bool ImportV1(IDataTable dt)
        {

            // A table holding only its header row imports nothing and still counts as handled.
            if (dt.rows < 2)
                return true;

            List<SalesRecord> sales = new List<SalesRecord>();
            String vendorName = "Barnes & Noble";

            // The loop starts from the header row, so the first row nextRow yields is row 1.
            dt.setRow(0);

            int maxRows = dt.rows;
            int curRow = 0;

            while (dt.nextRow())
            {
                Program.MainForm.UpdateProgress(++curRow, maxRows, 1);

                // Rows with an empty first cell or an empty title are skipped. An empty author
                // name leaves author null instead of adding a blank author.
                if (dt.GetString(0) == "")
                    continue;

                String currency = dt.GetString(24);


                Vendor vend = Program.CurPublisher.GetVendor(vendorName, currency);

                // get columns
                String title = dt.GetString(2);
                String authorName = dt.GetString(3);
                Author author = null;
                if (authorName.Length > 0)
                    author = Program.CurPublisher.AddAuthor(authorName);

                if (title == "")
                    continue;

                // No identifier column is used for this vendor, so titles and editions are matched
                // on title and ISBN only.
                String vbid = "";
                String isbn = Utils.FormatISBN(dt.GetString(1));

                Title titleObj = Program.CurPublisher.GetTitle(title, vbid, isbn);
                if (titleObj == null)
                {
                    titleObj = ReportImporter.ReconcileTitle(vend, title, vbid, isbn, author);
                    if (titleObj == null)
                        continue;
                }

                int units = dt.GetInt(19);
                // The returned column's sign is flipped, and the net is sold minus that value:
                // sold 5 with returned -2 gives returnUnits 2 and salesUnits 3.
                int returnUnits = -1 * dt.GetInt(20);
                int salesUnits = units - returnUnits;

                decimal net = dt.GetDecimal(26);
                // The record is dated with the "Po Date" column, and its currency comes from the
                // vendor rather than from column 24.
                DateTime beginDate = dt.GetDate(8, "MM/dd/yyyy");

                if (titleObj != null)
                {
                    Edition edition = Program.CurPublisher.GetEdition(vbid, isbn, titleObj.ID);
                    SalesRecord r = new SalesRecord(titleObj.ID, vend.ID, vbid, isbn, beginDate, units, returnUnits, salesUnits, net, vend.Currency, "", edition.Type, "");
                    ReportImporter.AddSalesRecord(sales, r);
                }
            }

            // Records are saved one by one inside a BeginImport/EndImport pair, unlike the single
            // UpdateSalesRecords call used elsewhere.
            Program.CurPublisher.BeginImport();
            foreach (SalesRecord r in sales)
            {
                Program.CurPublisher.UpdateSalesRecord(r);
            }
            Program.CurPublisher.EndImport();

            Program.MainForm.EndProgress();
            return true;
        }
    }
}
