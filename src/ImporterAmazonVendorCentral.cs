/*
 * Recognizes a single-table payment report by its first-row headers and imports each row as a
 * sales record. CheckTypeAndImport requires 21 or 22 columns and twelve named header cells.
 * ImportV2 maps fixed indices into a ColumnMap and reads rows until a blank or repeated header
 * row. It chooses the date format and ISBN column for each row from its currency and format.
 * Records are written one by one between BeginImport and EndImport.
 */
using System;
using System.Collections.Generic;
using System.Text;
using FileHelpers;

namespace TrackerBox
{
    //***************************************************************
    class ImporterAmazonVendorCentral : IReportImporter
    {
        //***************************************************************
        protected override bool CheckTypeAndImport(DataContainer dc, bool import)
        {
            IDataTable dt = dc.Table(0);

            if (dt != null && dt.rows > 0)
            {
                dt.setRow(0);
                if ((dt.columns == 21 || dt.columns == 22) &&
                    dt.CellContains("Invoice Date", 0) &&
                    dt.CellContains("ASIN", 1) &&
                    dt.CellContains("Physical ISBN-13", 3) &&
                    dt.CellContains("Digital ISBN", 4) &&
                    dt.CellContains("Title", 5) &&
                    dt.CellContains("Author", 6) &&
                    dt.CellContains("Format", 8) &&
                    dt.CellContains("Units Purchased", 9) &&
                    dt.CellContains("Units Refunded", 10) &&
                    dt.CellContains("Net Units", 11) &&
                    dt.CellContains("Payment Amount", 19) &&
                    dt.CellContains("Payment Amount Currency", 20))
                {                    
                    // The result is true when only probing, or when ImportV2 reports success.
                    if (!import || ImportV2(dt))
                        return true;
                }
            }

            return false;
        }

        //***************************************************************
        private bool ImportV2(IDataTable dt)
        {
            // must have enough rows to be parseable
            if (dt.rows < 2)
                return true;

            dt.setRow(0);
            ColumnMap cm = new ColumnMap();
            cm.DateCol = 0;

            cm.VBIDCol = 1;
            
            cm.TitleCol = 5;
            cm.AuthorCol = 6;
            cm.FormatCol = 8;
            cm.SoldCol = 9;
            cm.ReturnedCol = 10;
            cm.NetCol = 11;
            cm.CurrencyCol = 20;
            cm.NetIncCol = 19;
            // Column 21 exists only in the 22-column variant, so it is checked against the column
            // count before it is read.
            cm.TransTypeCol = 21;
            
            string vendorName = "Amazon Vendor Central";

            // load all records into a list
            List<SalesRecord> recs = new List<SalesRecord>();

            // advance to the first product
            int i = 0;
            int numRows = dt.rows;
            while (dt.nextRow())
            {
                Program.MainForm.UpdateProgress(++i, numRows, 1);
                // Rows end at a null or empty date cell, or at a repeated header row.
                if (dt.GetString(0) == null ||
                    dt.CellContains("Invoice Date", 0) ||
                    dt.GetString(0).Length == 0)
                    break;

                string paymentCurrency = dt.GetString((int)cm.CurrencyCol);

                string dateFormat = "MM/dd/yyyy"; // USD      
                // Dates are parsed row by row according to currency: USD as MM/dd/yyyy, CAD as
                // yyyy-MM-dd, and anything else as dd/MM/yyyy.
                if (paymentCurrency == "CAD")
                    dateFormat = "yyyy-MM-dd";
                else if (paymentCurrency != "USD")
                    dateFormat = "dd/MM/yyyy";      // bit of a guess here, but these other formats have never been seen

                DateTime dateTime = dt.GetDate((int)cm.DateCol, dateFormat, null);

                int editionType = 0;
                // cm is shared across rows, so ISBNCol is set again for every row. Kindle eBook
                // rows use the digital ISBN and edition type 1, and other formats use the physical
                // ISBN-13 and type 0.
                if (dt.GetString((int)cm.FormatCol) == "Kindle eBook")
                {
                    cm.ISBNCol = 4;
                    editionType = 1;
                }
                else
                    cm.ISBNCol = 3;

                Vendor vendor = Program.CurPublisher.GetVendor(vendorName, paymentCurrency, Vendor.VENDOR_TYPE_ANY);

                string title = dt.GetString((int)cm.TitleCol);
                string author = dt.GetString((int)cm.AuthorCol);
                Author auth = null;
                if (author.Length > 0)
                    auth = Program.CurPublisher.AddAuthor(author);

                string vbid = dt.GetString((int)cm.VBIDCol);
                string isbn = dt.GetString((int)cm.ISBNCol);

                // check the title
                Title t = Program.CurPublisher.GetTitle(title, vbid, isbn);
                if (t == null)
                {
                    t = ReportImporter.ReconcileTitle(vendor, title, vbid, isbn, auth, editionType);
                    if (t == null)
                        continue;
                }

                int unitsSold = dt.GetInt((int)cm.SoldCol, null);
                int unitsRefunded = dt.GetInt((int)cm.ReturnedCol, null);
                int netUnits = dt.GetInt((int)cm.NetCol, null);

                decimal royaltyEarned = 0;
                // Accounting-style negatives in parentheses are turned around, e.g. "(4.50)"
                // becomes "-4.50", which parses to -4.50. Any other text that fails to parse is
                // rethrown.
                try
                {
                    royaltyEarned = dt.GetDecimal((int)cm.NetIncCol, null);
                }
                catch
                {
                    string tryStr = dt.GetString((int)cm.NetIncCol);
                    if (tryStr[0] == '(' && tryStr[tryStr.Length - 1] == ')')
                    {
                        tryStr = "-" + tryStr.Substring(1, tryStr.Length - 2);
                        royaltyEarned = decimal.Parse(tryStr);
                    }
                    else
                        throw;
                }

                // A column-14 value of "0.00" is stored as "0"; otherwise column 18 supplies the
                // rate string.
                string royaltyRate = dt.GetString(14);
                if (royaltyRate == "0.00")
                    royaltyRate = "0";
                else
                    royaltyRate = dt.GetString(18);

                string transType = "Sale";
                // Without the type column every row is a "Sale". "Lending" maps to "Borrow" and
                // "Matchbook" to "Sale: MatchBook".
                if (cm.TransTypeCol < dt.columns)
                {
                    transType = dt.GetString((int)cm.TransTypeCol);
                    if (transType == "Lending")
                        transType = "Borrow";
                    if (transType == "Matchbook")
                        transType = "Sale: MatchBook";
                }

                if (t != null)
                {
                    Edition ed = Program.CurPublisher.GetEdition(vbid, isbn, t.ID);
                    // The row's own currency string is stored rather than vendor.Currency. The
                    // rate fills the slot the other importers use for a transaction type, and
                    // transType goes last.
                    SalesRecord newRecord = new SalesRecord(t.ID, vendor.ID, vbid, isbn,
                        dateTime, unitsSold, unitsRefunded, netUnits, royaltyEarned,
                        paymentCurrency, royaltyRate, ed.Type, transType);
                    ReportImporter.AddSalesRecord(recs, newRecord);
                }
            }

            // Nothing is written until every row has been read, so an exception in the loop leaves
            // no records saved.
            Program.CurPublisher.BeginImport();

            foreach (SalesRecord sr in recs)
            {
                Program.CurPublisher.UpdateSalesRecord(sr);
            }

            Program.CurPublisher.EndImport();

            Program.MainForm.EndProgress();
            return true;
        }
    }
}
