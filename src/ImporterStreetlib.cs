/*
 * Imports an order export in two layouts told apart by width: 21 columns, read by ImportV1, and 28
 * columns, read by ImportV2. Both layouts use the same header names in row 0 and differ only in
 * where revenue and currency sit. Each importer walks every data row, adds the author, gets a
 * vendor named from the store, resolves the title, and maps the order type to "Borrow" or "Sale".
 * A row with negative revenue becomes a return, and all records are written in one
 * UpdateSalesRecords call.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace TrackerBox
{
    class ImporterStreetlib : IReportImporter
    {
        protected override bool CheckTypeAndImport(DataContainer dc, bool import)
        {
            IDataTable dt = dc.Table(0);
            if (dt != null && dt.rows > 0)
            {
                dt.setRow(0);
                // Revenue and currency are at 18 and 19 in the 21-column layout and at 23 and 24
                // in the 28-column one; every other checked header stays in place.
                if (dt.columns == 21)
                {
                    if (dt.GetString(0) == "Billing date" &&
                        dt.GetString(1) == "Order date" &&
                        dt.GetString(2) == "Isbn" &&
                        dt.GetString(3) == "Title" &&
                        dt.GetString(4) == "Authors" &&
                        dt.GetString(6) == "Store" &&
                        dt.GetString(8) == "Order type" &&
                        dt.GetString(10) == "Quantity" &&
                        dt.GetString(18) == "Revenues converted" &&
                        dt.GetString(19) == "Currency converted")
                    {
                        if (import == false)
                            return true;
                        return ImportV1(dt);
                    }
                }
                else if (dt.columns == 28)
                {
                    if (dt.GetString(0) == "Billing date" &&
                        dt.GetString(1) == "Order date" &&
                        dt.GetString(2) == "Isbn" &&
                        dt.GetString(3) == "Title" &&
                        dt.GetString(4) == "Authors" &&
                        dt.GetString(6) == "Store" &&
                        dt.GetString(8) == "Order type" &&
                        dt.GetString(10) == "Quantity" &&
                        dt.GetString(23) == "Revenues converted" &&
                        dt.GetString(24) == "Currency converted")
                    {
                        if (import == false)
                            return true;
                        return ImportV2(dt);
                    }
                }
            }
            return false;
        }

        bool ImportV1(IDataTable dt) {
            // A header-only table has nothing to import and counts as handled.
            if (dt.rows < 2)
                return true;
            List<SalesRecord> srRecords = new List<SalesRecord>();

            dt.setRow(0);
            int rows = dt.rows;
            int current = 0;
            while (dt.nextRow()) {
                Program.MainForm.UpdateProgress(++current, rows, 1);
                string vendorName = "Streetlib: " + dt.GetString(6);
                // The currency comes from the converted-currency column, matching the converted
                // revenue read below.
                string currency = dt.GetString(19);

                string isbn = Utils.FormatISBN(dt.GetString(2));
                string vbid = "";
                string title = dt.GetString(3);
                string authors = dt.GetString(4);
                // The order date in column 1 dates the record; the billing date in column 0 is not
                // used.
                DateTime periodDate = dt.GetDate(1, "yyyy-MM-dd", null); // Convert "2011-05-17" periodName to Date

                // Add author here
                Author author = Program.CurPublisher.AddAuthor(authors);
                // The vendor is keyed by store name and currency, so one store reporting in two
                // currencies gives two vendors.
                Vendor vendor = Program.CurPublisher.GetVendor(vendorName, currency);

                Title tbTitle = Program.CurPublisher.GetTitle(title, vbid, isbn);
                if (tbTitle == null) {
                    tbTitle = ReportImporter.ReconcileTitle(vendor, title, vbid, isbn, author, 1);
                    if (tbTitle == null)
                        continue;
                }
                int quantity = dt.GetInt(10, null);
                int returnQuantity = 0;
                // Returns start at zero, so net equals quantity here, and rows with zero quantity
                // are skipped.
                int netQuantity = quantity + returnQuantity;
                if (quantity != 0 || returnQuantity != 0 || netQuantity != 0) {
                    decimal proceeds = dt.GetDecimal(18, null);
                    string transType = dt.GetString(8);
                    // Only "rent", in any case, becomes "Borrow"; every other order type is stored
                    // as "Sale".
                    if (transType.ToLower() == "rent")
                        transType = "Borrow";
                    else
                        transType = "Sale";
                    // Negative revenue turns the row into a return with proceeds kept negative:
                    // quantity 3 with revenue -4.20 gives quantity 0, return 3 and net -3.
                    if (proceeds < 0) {
                        returnQuantity = quantity;
                        quantity = 0;
                        netQuantity = quantity - returnQuantity;
                    }

                    if (tbTitle != null) {
                        Edition tbEdition = Program.CurPublisher.GetEdition(vbid, isbn, tbTitle.ID);
                        SalesRecord sr = new SalesRecord(tbTitle.ID, vendor.ID,
                                                            vbid, isbn,
                                                            periodDate,
                                                            quantity, returnQuantity, netQuantity,
                                                            proceeds,
                                                            currency,
                                                            dt.GetString(11),
                                                            tbEdition.Type, transType);
                        ReportImporter.AddSalesRecord(srRecords, sr);
                    }
                }
            }

            Program.CurPublisher.UpdateSalesRecords(srRecords);
            Program.MainForm.EndProgress();
            return true;
        }
        /// <summary>
        /// Same steps as ImportV1 for the 28-column layout, reading revenue and currency from
        /// columns 23 and 24.
        /// </summary>
        bool ImportV2(IDataTable dt) {
            if (dt.rows < 2)
                return true;
            List<SalesRecord> srRecords = new List<SalesRecord>();

            dt.setRow(0);
            int rows = dt.rows;
            int current = 0;
            while (dt.nextRow()) {
                Program.MainForm.UpdateProgress(++current, rows, 1);
                string vendorName = "Streetlib: " + dt.GetString(6);
                string currency = dt.GetString(24);

                string isbn = Utils.FormatISBN(dt.GetString(2));
                string vbid = "";
                string title = dt.GetString(3);
                string authors = dt.GetString(4);
                // The order date is parsed month-first here, unlike the yyyy-MM-dd format in
                // ImportV1.
                DateTime periodDate = dt.GetDate(1, "MM-dd-yyyy", null);

                // Add author here
                Author author = Program.CurPublisher.AddAuthor(authors);
                Vendor vendor = Program.CurPublisher.GetVendor(vendorName, currency);

                Title tbTitle = Program.CurPublisher.GetTitle(title, vbid, isbn);
                if (tbTitle == null) {
                    tbTitle = ReportImporter.ReconcileTitle(vendor, title, vbid, isbn, author, 1);
                    if (tbTitle == null)
                        continue;
                }
                int quantity = dt.GetInt(10, null);
                int returnQuantity = 0;
                int netQuantity = quantity + returnQuantity;
                if (quantity != 0 || returnQuantity != 0 || netQuantity != 0) {
                    decimal proceeds = dt.GetDecimal(23, null);
                    string transType = dt.GetString(8);
                    if (transType.ToLower() == "rent")
                        transType = "Borrow";
                    else
                        transType = "Sale";
                    // Negative revenue is handled as a return exactly as in ImportV1.
                    if (proceeds < 0) {
                        returnQuantity = quantity;
                        quantity = 0;
                        netQuantity = quantity - returnQuantity;
                    }

                    if (tbTitle != null) {
                        Edition tbEdition = Program.CurPublisher.GetEdition(vbid, isbn, tbTitle.ID);
                        SalesRecord sr = new SalesRecord(tbTitle.ID, vendor.ID,
                                                            vbid, isbn,
                                                            periodDate,
                                                            quantity, returnQuantity, netQuantity,
                                                            proceeds,
                                                            currency,
                                                            dt.GetString(11),
                                                            tbEdition.Type, transType);
                        ReportImporter.AddSalesRecord(srRecords, sr);
                    }
                }
            }

            Program.CurPublisher.UpdateSalesRecords(srRecords);
            Program.MainForm.EndProgress();
            return true;
        }
    }
}
