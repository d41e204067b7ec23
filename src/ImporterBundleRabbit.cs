/*
 * Recognizes BundleRabbit royalty exports by their heading row and imports them as sales records.
 * CheckTypeAndImport reads the first row of the first table and picks the 14-column or the
 * 15-column layout by column count and heading text. When import is false it returns true without
 * importing, so the same method serves as a format probe. Each import method walks the data rows,
 * resolves vendor, author and title through Program.CurPublisher, and collects SalesRecords in a
 * local list that is written only after the loop. A row whose title cannot be resolved is skipped,
 * while an unparseable date aborts the whole file.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;

namespace TrackerBox
{
    class ImporterBundleRabbit : IReportImporter
    {
        public ImporterBundleRabbit()
            : base()
        {
        }

        /// <summary>
        /// Returns true when the first table matches one of the two layouts. With import false it
        /// stops there and changes no data. A missing table, an empty table or any other column
        /// count returns false.
        /// </summary>
        protected override bool CheckTypeAndImport(DataContainer dc, bool import)
        {
            IDataTable dt = dc.Table(0);
            if (dt != null && dt.rows > 0)
            {
                if (dt.columns == 14)
                {
                    dt.setRow(0);
                    // Columns 3 and 4 accept either the Bundle or the Project headings, so both
                    // namings of the 14-column file are handled as one layout.
                    if (dt.GetString(0) == "Date" &&
                        dt.GetString(1) == "Type" &&
                        (dt.GetString(3) == "Bundle Id" || dt.GetString(3) == "Project Id") &&
                        (dt.GetString(4) == "Bundle" || dt.GetString(4) == "Project") &&
                        dt.GetString(13) == "Royalty $")
                    {
                        if (!import) { return true; }
                        return ImportV1(dt);
                    }
                }
                else if (dt.columns == 15)
                {
                    dt.setRow(0);
                    // Only seven of the fifteen headings are checked; the other columns are read
                    // by position with no check.
                    if (dt.GetString(0) == "Date" &&
                        dt.GetString(1) == "Channel" &&
                        dt.GetString(2) == "Type" &&
                        dt.GetString(4) == "Project Id" &&
                        dt.GetString(5) == "Project" &&
                        dt.GetString(12) == "Currency" &&
                        dt.GetString(14) == "Royalty $")
                    {
                        if (!import) { return true; }
                        return ImportV2(dt);
                    }
                }
            }


            return false;
        }

        private bool ImportV1(IDataTable dt)
        {
            // Row 0 holds the headings, so a table with only that row has nothing to import and
            // still counts as a success.
            if (dt.rows <= 1) { return true; }

            List<SalesRecord> list = new List<SalesRecord>();
            for (int i = 1; i < dt.rows; ++i)
            {
                dt.setRow(i);
                string vendorName = "BundleRabbit";
                string currency = dt.GetString(10);
                // The vendor lookup is repeated for every row, using that row's currency from
                // column 10.
                Vendor vendor = Program.CurPublisher.GetVendor(vendorName, currency, Vendor.VENDOR_TYPE_ANY);
                string title = dt.GetString(6);
                string bundle = dt.GetString(4);
                // The bundle name is appended in brackets, so the same book in two bundles gives
                // two different title strings. For example, "Night Road" in bundle "Winter Reads"
                // becomes "Night Road [Winter Reads]".
                title = title + " [" + bundle + "]";
                string author = dt.GetString(2);

                Author vendorAuthor = null;
                if (author.Length > 0)
                {
                    vendorAuthor = Program.CurPublisher.AddAuthor(author);
                }

                // The vendor book id joins column 3 and column 5 with a dot, so "B12" and "407"
                // give "B12.407". It serves both as the lookup key and as the record's id, while
                // the ISBN stays empty.
                string vbid = dt.GetString(3) + '.' + dt.GetString(5);

                string isbn = "";
                Title pTitle = Program.CurPublisher.GetTitle(title, vbid, isbn);
                if (pTitle == null)
                {
                    // When no title matches, ReconcileTitle is called with edition type 1; a null
                    // result drops only this row.
                    pTitle = ReportImporter.ReconcileTitle(vendor, title, vbid, isbn, vendorAuthor, 1);
                    if (pTitle == null) { continue; }
                }

                // "Date"
                DateTime date = dt.GetDate(0, "MM-dd-yyyy");

                // An unparseable date returns false at once. Because records are written only
                // after the loop, nothing from the file is saved.
                if (date == DateTime.MinValue)
                {
                    return false;
                }

                int sold = dt.GetInt(7, null);
                int returned = dt.GetInt(8, null); ;
                int net = dt.GetInt(9, null);
                string royaltyText = dt.GetString(13);// ($)price 
                // A leading dollar sign is stripped before parsing, so "$12.50" becomes 12.50. An
                // empty cell leaves the royalty at zero, while other non-numeric text makes
                // Convert.ToDecimal throw.
                if (royaltyText.Length > 0 && royaltyText[0] == '$') { royaltyText = royaltyText.Substring(1); }
                decimal netRoyaltyDollars = 0.0M;
                if (royaltyText.Length > 0)
                {
                    netRoyaltyDollars = Convert.ToDecimal(royaltyText, DataContainer.usCulture);
                }
                string royaltyCurrency = dt.GetString(12);
                if (pTitle != null)
                {
                    Edition edition = Program.CurPublisher.GetEdition(vbid, isbn, pTitle.ID);
                    SalesRecord sale = new SalesRecord(pTitle.ID, vendor.ID, vbid, isbn, date,
                        sold, returned, net, netRoyaltyDollars, currency, royaltyCurrency, edition.Type, "");
                    ReportImporter.AddSalesRecord(list, sale);
                }
            }

            // All collected records are written in one pass, bracketed by BeginImport and
            // EndImport.
            Program.CurPublisher.BeginImport();
            foreach (SalesRecord rec in list)
            {
                Program.CurPublisher.UpdateSalesRecord(rec);
            }
            Program.CurPublisher.EndImport();

            return true;
        }

        /// <summary>
        /// Imports the 15-column layout. It is the same as ImportV1 except that every column index
        /// is shifted by one, the edition type comes from the Type column, and no royalty currency
        /// is stored.
        /// </summary>
        private bool ImportV2(IDataTable dt)
        {
            if (dt.rows <= 1) { return true; }

            List<SalesRecord> list = new List<SalesRecord>();
            for (int i = 1; i < dt.rows; ++i)
            {
                dt.setRow(i);
                string vendorName = "BundleRabbit";
                string currency = dt.GetString(12);
                Vendor vendor = Program.CurPublisher.GetVendor(vendorName, currency, Vendor.VENDOR_TYPE_ANY);
                string title = dt.GetString(7);
                string bundle = dt.GetString(5);
                title = title + " [" + bundle + "]";
                string author = dt.GetString(3);

                Author vendorAuthor = null;
                if (author.Length > 0)
                {
                    vendorAuthor = Program.CurPublisher.AddAuthor(author);
                }

                string vbid = dt.GetString(4) + '.' + dt.GetString(6);
                string isbn = "";
                // Any Type value other than "P", including an empty cell, keeps the electronic
                // edition type.
                string type = dt.GetString(8);

                int editionType = Program.CurPublisher.GetEditionTypeId(Publisher.EDITION_ELECTRONIC);

                if (type == "P")
                {
                    editionType = Program.CurPublisher.GetEditionTypeId(Publisher.EDITION_TRADE_PAPER);
                }

                Title pTitle = Program.CurPublisher.GetTitle(title, vbid, isbn);
                if (pTitle == null)
                {
                    pTitle = ReportImporter.ReconcileTitle(vendor, title, vbid, isbn, vendorAuthor, editionType);
                    if (pTitle == null) { continue; }
                }

                // "Date"
                DateTime date = dt.GetDate(0, "MM-dd-yyyy");

                if (date == DateTime.MinValue)
                {
                    return false;
                }

                int sold = dt.GetInt(9, null);
                int returned = dt.GetInt(10, null); 
                int net = dt.GetInt(11, null);
                string royaltyText = dt.GetString(14);// ($)price 
                if (royaltyText.Length > 0 && royaltyText[0] == '$')
                {
                    royaltyText = royaltyText.Substring(1);
                }

                decimal netRoyaltyDollars = 0.0M;

                if (royaltyText.Length > 0)
                {
                    netRoyaltyDollars = Convert.ToDecimal(royaltyText, DataContainer.usCulture);
                }

                if (pTitle != null)
                {
                    Edition edition = Program.CurPublisher.GetEdition(vbid, isbn, pTitle.ID);
                    SalesRecord sale = new SalesRecord(pTitle.ID, vendor.ID, vbid, isbn, date,
                        sold, returned, net, netRoyaltyDollars, currency, "", edition.Type, "");
                    ReportImporter.AddSalesRecord(list, sale);
                }
            }

            Program.CurPublisher.BeginImport();
            foreach (SalesRecord rec in list)
            {
                Program.CurPublisher.UpdateSalesRecord(rec);
            }
            Program.CurPublisher.EndImport();

            return true;
        }
    }
}
