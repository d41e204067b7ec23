/*
 * Detects a four-sheet royalty workbook in English or Spanish and imports its eBook, paperback and
 * KENP sheets as sales records. CheckTypeAndImport confirms the layout from the header row of the
 * summary sheet. ImportV7 then runs the three sheet importers in a fixed order, each only after
 * the previous one returned true. Each sheet importer takes the month via GetDateTime and walks
 * rows from row 2 until an empty title. It resolves vendor, author, title and edition through
 * Program.CurPublisher and commits its own batch with UpdateSalesRecords, so each sheet is saved
 * separately.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using FileHelpers;

namespace TrackerBox
{
    //***************************************************************
    class ImporterAmazonKDP : IReportImporter
    {
        //***************************************************************
        protected override bool CheckTypeAndImport(DataContainer dc, bool import)
        {
            // Exactly four tables are required. The summary sheet is used only for detection: its
            // header sits on row 1, and it must have 15 columns.
            if (dc.TableCount == 4)
            {
                // check for V7.0 format 
                IDataTable dt = dc.Table("Total Royalty");

                if (dt != null && dt.rows > 2)
                {
                    dt.setRow(1);
                    if (dt.columns == 15 &&
                        dt.CellContains("Title", 0) &&
                        dt.CellContains("Author", 1) &&
                        dt.CellContains("ASIN/ISBN", 2) &&
                        dt.CellContains("Marketplace", 3) &&
                        dt.CellContains("Units Sold", 4) &&
                        dt.CellContains("Units Refunded", 5) &&
                        dt.CellContains("Net Units Sold or KENP Read", 6) &&
                        dt.CellContains("Royalty", 14))
                    {
                        if (!import)
                            return true;

                        return ImportV7(dc);
                    }
                }

                // check for V7.0 format (spanish)
                dt = dc.Table("Regalías totales");

                // The Spanish sheet name and headers are matched separately, and both variants
                // lead to the same ImportV7.
                if (dt != null && dt.rows > 2)
                {
                    dt.setRow(1);
                    if (dt.columns == 15 &&
                        dt.CellContains("Título", 0) &&
                        dt.CellContains("Autor", 1) &&
                        dt.CellContains("ASIN/ISBN", 2) &&
                        dt.CellContains("Mercado", 3) &&
                        dt.CellContains("Unidades vendidas", 4) &&
                        dt.CellContains("Unidades devueltas", 5) &&
                        dt.CellContains("Unidades netas vendidas o KENP leídas", 6) &&
                        dt.CellContains("Regalías", 14))
                    {
                        if (!import)
                            return true;

                        return ImportV7(dc);
                    }
                }
            }
            return false;
        }

        //***************************************************************
        private bool ImportV7(DataContainer dc)
        {
            // Each sheet is looked up by its English name first and then by its Spanish one.
            IDataTable dt = dc.Table("eBook Royalty");
            if (dt == null)
                dt = dc.Table("Regalías de eBooks");

            bool importSuccess = ImportV7eBook(dt);

            // The sheet importers return true on every path that finishes, so only a thrown
            // exception stops the eBook, paperback, KENP chain.
            if (importSuccess)
            {
                dt = dc.Table("Paperback Royalty");
                if (dt == null)
                    dt = dc.Table("Regalías de libros impresos");
                importSuccess = ImportV7Paperback(dt);
            }

            if (importSuccess)
            {
                dt = dc.Table("KENP Read");
                if (dt == null)
                    dt = dc.Table("KENP leídas");

                importSuccess = ImportV7KENP(dt);
            }

            return importSuccess;
        }

        //***************************************************************
        private DateTime GetDateTime(IDataTable dt)
        {
            // The language is taken from the header row: "Título" in row 1, column 0 selects the
            // "es" culture so Spanish month abbreviations parse; otherwise GetDate receives a null
            // culture.
            System.Globalization.CultureInfo culture = null;
            dt.setRow(1);
            if (dt.CellContains("Título", 0))
                culture = new System.Globalization.CultureInfo("es");

            dt.setRow(0);
            // The month comes from row 0, column 1, with the pattern MMM-yyyy. This moves the row
            // cursor, so callers set it again afterward.
            return dt.GetDate(1, "MMM-yyyy", culture);
        }

        //***************************************************************
        private bool ImportV7Paperback(IDataTable dt)
        {
            // Two rows are only the title and header, so the sheet counts as empty and succeeds.
            if (dt.rows <= 2)
                return true;

            DateTime dateTime = GetDateTime(dt);

            // load all records into a list
            List<SalesRecord> recs = new List<SalesRecord>();

            // advance to the first product
            int i = 1;
            int numRows = dt.rows;
            dt.setRow(1);
            // Some layouts have an extra "ASIN" column at index 2 before the ISBN, and adjustCols
            // shifts every later column by one. With it, currency is read from 12 and royalty from
            // 11; without it, from 11 and 10, and asin and isbn both come from column 2.
            int adjustCols = 0;
            if (dt.GetString(2) == "ASIN")
                adjustCols = 1;

            while (dt.nextRow())
            {
                Program.MainForm.UpdateProgress(++i, numRows, 1);
                string title = dt.GetString(0);
                // An empty title marks the end of the data, and later rows are not read.
                if (title.Length == 0)
                    break;

                string author = dt.GetString(1);

                Author auth = null;
                if (author.Length > 0)
                    auth = Program.CurPublisher.AddAuthor(author);

                string asin = dt.GetString(2);
                string isbn = dt.GetString(2 + adjustCols);
                string paymentCurrency = dt.GetString(11 + adjustCols);
                // Rows whose payment currency is "N/A" are skipped.
                if (paymentCurrency == "N/A")
                    continue;

                string marketplace = dt.GetString(3  + adjustCols);

                // The marketplace names the vendor, so one marketplace paid in two currencies
                // gives two vendor lookups.
                Vendor vendor = Program.CurPublisher.GetVendor(marketplace, paymentCurrency, Vendor.VENDOR_TYPE_ANY);

                // check the title
                Title t = Program.CurPublisher.GetTitle(title, asin, isbn);
                if (t == null)
                {
                    // Unknown titles are reconciled as print-on-demand editions.
                    t = ReportImporter.ReconcileTitle(vendor, title, asin, isbn, auth, Program.CurPublisher.GetEditionTypeId(Publisher.EDITION_POD));
                    if (t == null)
                        continue;
                }
                string royaltyType = dt.GetString(6 + adjustCols);
                string transType = dt.GetString(7 + adjustCols);
                // Types containing "KENP" collapse to "KENP". "Standard" gets the royalty type
                // appended, e.g. a royalty type of "60%" gives "Standard60%".
                if (transType.Contains("KENP"))
                    transType = "KENP";

                if (transType == "Standard")
                    transType = transType + royaltyType;

                int unitsSold = dt.GetInt(4 + adjustCols, null);
                int unitsRefunded = dt.GetInt(5 + adjustCols, null);
                // Net units are computed here as sold minus refunded, while the eBook sheet reads
                // them from a column.
                int netUnits = unitsSold - unitsRefunded;
                decimal royaltyEarned = dt.GetDecimal(10 + adjustCols, null);

                if (t != null)
                {
                    Edition ed = Program.CurPublisher.GetEdition(asin, isbn, t.ID);
                    // Rows whose edition can't be found are dropped without notice.
                    if (ed != null)
                    {
                        SalesRecord newRecord = new SalesRecord(t.ID, vendor.ID, asin, isbn,
                            dateTime, unitsSold, unitsRefunded, netUnits, royaltyEarned,
                            vendor.Currency, transType, ed.Type, "");

                        ReportImporter.AddSalesRecord(recs, newRecord);
                    }
                }
            }

            Program.CurPublisher.UpdateSalesRecords(recs);

            Program.MainForm.EndProgress();
            return true;
        }

        //***************************************************************
        private bool ImportV7KENP(IDataTable dt)
        {
            if (dt.rows <= 2)
                return true;

            // Row 2 is the first data row. An empty first cell there means the sheet has no reads
            // yet, and nothing is imported.
            if (dt.rows >= 3)
            {
                dt.setRow(2);
                if (dt.GetString(0).Length == 0) // no records yet
                    return true;
            }

            DateTime dateTime = GetDateTime(dt);

            // load all records into a list
            List<SalesRecord> recs = new List<SalesRecord>();

            // advance to the first product
            int i = 1;
            int numRows = dt.rows;
            dt.setRow(1);
            string royalty = dt.GetString(5);
            // Any header in column 5 other than "Royalty" or "Regalías" means royalties aren't
            // final. The user is told, and the sheet is skipped while still returning true, so
            // ImportV7 reports success.
            if (!(royalty == "Royalty" || royalty == "Regalías"))
            {
                Program.MainForm.ShowMessageBox("You have KENP pages read, but the royalty information is not finalized in this report. You will need to download the report once KENP royalties are finalized and import it again.", "Amazon KDP Importer", MessageBoxButtons.OK);
                return true;
            }

            while (dt.nextRow())
            {
                Program.MainForm.UpdateProgress(++i, numRows, 1);
                string title = dt.GetString(0);
                if (title.Length == 0)
                    break;

                string author = dt.GetString(1);
                string asin = dt.GetString(2);
                // This sheet supplies no ISBN, so title and edition lookups rely on title and
                // ASIN.
                string isbn = "";
                string marketplace = dt.GetString(3);
                int pages = dt.GetInt(4, null);
                decimal royaltyEarned = dt.GetDecimal(5, null);
                string paymentCurrency = dt.GetString(6);

                Author auth = null;
                if (author.Length > 0)
                    auth = Program.CurPublisher.AddAuthor(author);

                Vendor vendor = Program.CurPublisher.GetVendor(marketplace, paymentCurrency, Vendor.VENDOR_TYPE_ANY);

                // check the title
                Title t = Program.CurPublisher.GetTitle(title, asin, isbn);
                if (t == null)
                {
                    t = ReportImporter.ReconcileTitle(vendor, title, asin, isbn, auth, 1); // assume all KENP are eBooks
                    if (t == null)
                        continue;
                }

                string transType = "KENP";
                if (t != null)
                {
                    Edition ed = Program.CurPublisher.GetEdition(asin, isbn, t.ID);
                    if (ed != null)
                    {
                        // Pages read go into the net-units slot, with zero sold and zero refunded.
                        SalesRecord newRecord = new SalesRecord(t.ID, vendor.ID, asin, isbn,
                            dateTime, 0, 0, pages, royaltyEarned,
                            vendor.Currency, transType, ed.Type, "");

                        ReportImporter.AddSalesRecord(recs, newRecord);
                    }
                }
            }
            Program.CurPublisher.UpdateSalesRecords(recs);

            Program.MainForm.EndProgress();
            return true;
        }

        //***************************************************************
        private bool ImportV7eBook(IDataTable dt)
        {
            if (dt.rows <= 2)
                return true;

            DateTime dateTime = GetDateTime(dt);

            // load all records into a list
            List<SalesRecord> recs = new List<SalesRecord>();

            // advance to the first product
            int i = 1;
            int numRows = dt.rows;
            dt.setRow(1);
            // The cursor starts at header row 1, so nextRow reaches the first data row.
            while (dt.nextRow())
            {
                Program.MainForm.UpdateProgress(++i, numRows, 1);
                string title = dt.GetString(0);
                string author = dt.GetString(1);
                if (title.Length == 0)
                    break;

                Author auth = null;
                if (author.Length > 0)
                    auth = Program.CurPublisher.AddAuthor(author);

                string asin = dt.GetString(2);
                string paymentCurrency = dt.GetString(9);
                // Rows paid in currency "N/A" are skipped before any vendor lookup.
                if (paymentCurrency == "N/A")
                    continue;
                string marketplace = dt.GetString(3);

                Vendor vendor = Program.CurPublisher.GetVendor(marketplace, paymentCurrency, Vendor.VENDOR_TYPE_ANY);

                // check the title
                Title t = Program.CurPublisher.GetTitle(title, asin, "");
                if (t == null)
                {
                    // Edition type 1 is used for reconciling, as in the KENP sheet, and the ISBN
                    // is always empty.
                    t = ReportImporter.ReconcileTitle(vendor, title, asin, "", auth, 1);
                    if (t == null)
                        continue;
                }

                string royaltyType = dt.GetString(7);
                string transType = dt.GetString(8);
                if (transType.Contains("KENP"))
                    transType = "KENP";

                if (transType == "Standard")
                    transType = transType + royaltyType;

                int unitsSold = dt.GetInt(4, null);
                int unitsRefunded = dt.GetInt(5, null);
                // Net units are read straight from column 6 and royalty from column 14, with no
                // column shifting on this sheet.
                int netUnits = dt.GetInt(6, null);
                decimal royaltyEarned = dt.GetDecimal(14, null);

                if (t != null)
                {
                    Edition ed = Program.CurPublisher.GetEdition(asin, "", t.ID);
                    if (ed != null)
                    {
                        SalesRecord newRecord = new SalesRecord(t.ID, vendor.ID, asin, "",
                            dateTime, unitsSold, unitsRefunded, netUnits, royaltyEarned,
                            vendor.Currency, transType, ed.Type, "");

                        ReportImporter.AddSalesRecord(recs, newRecord);
                    }
                }
            }

            Program.CurPublisher.UpdateSalesRecords(recs);

            Program.MainForm.EndProgress();
            return true;
        }
    }
}
