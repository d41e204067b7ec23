/*
 * Recognises two layouts of a single-table sales export and imports its sale rows.
 * CheckTypeAndImport first maps named columns through ColumnMapper for the newer layout, read by
 * ImportV5. Failing that, it checks fixed header positions for the older layout, which
 * ImportPaidV1 maps again by its own names after a confirmation prompt. Both importers take the
 * currency from the brackets in the income header and skip other transaction types. They turn
 * negative or refunded quantities into returns and write all records in one UpdateSalesRecords
 * call.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;

namespace TrackerBox
{
    class ImporterSmashwords : IReportImporter {

        protected override bool CheckTypeAndImport(DataContainer dc, bool import)
        {
            // Only a file with exactly one table is considered.
            if (dc.TableCount == 1)
            {
                IDataTable dt = dc.Table(0);
                if (dt != null)
                {
                    // The mapper reads header names from row 0. Every Map in the condition must
                    // find its column, and the && chain stops at the first that does not.
                    ColumnMapper cm = new ColumnMapper(dt, 0);
                    // ColumnContains must report more than 1 for the cut column before any mapping
                    // is tried.
                    if (dt.ColumnContains("smashwordsCut", 0) > 1 &&
                        cm.Map(ColumnMapper.ColTypes.Date, "date", 0) &&
                        cm.Map(ColumnMapper.ColTypes.Title, "title", 0) &&
                        cm.Map(ColumnMapper.ColTypes.ISBN, "isbn", 0) &&
                        cm.Map(ColumnMapper.ColTypes.VBID, "id", 0) &&
                        cm.Map(ColumnMapper.ColTypes.TransType, "type", 0) &&
                        cm.Map(ColumnMapper.ColTypes.Vendor, "channel", 0) &&
                        cm.Map(ColumnMapper.ColTypes.Author, "author", 0) &&
                        cm.Map(ColumnMapper.ColTypes.NetIncome, "amountFinal", 0) &&
                        cm.Map(ColumnMapper.ColTypes.Sold, "qty", 0) &&
                        cm.Map(ColumnMapper.ColTypes.Country, "location", 0))
                    {
                        if (import == false)
                            return true;
                        // The mapper built during the check is passed on, so ImportV5 reads
                        // columns by the indexes found here.
                        return ImportV5(dt, cm);
                    }
                    // The older layout is recognised by exact header text in the first four
                    // positions rather than by mapping.
                    if (dt.ColumnContains("Smashwords Cut", 0) > 1 &&
                        dt.GetString(0) == "Sale Date" && dt.GetString(1) == "Balance Adjusted" &&
                        dt.GetString(2) == "Transaction Type" && dt.GetString(3) == "Channel")
                    {
                        if (import == false)
                            return true;
                        return ImportPaidV1(dt);
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Maps the older layout's columns by name. If any required column is missing the import
        /// returns false; Location is mapped only when present, and its result is ignored.
        /// </summary>
        bool ImportPaidV1(IDataTable dt) {

            ColumnMapper cm = new ColumnMapper(dt, 0);
            bool valid = false;
            if (cm.Map(ColumnMapper.ColTypes.Date, "Sale Date", 0) &&
                cm.Map(ColumnMapper.ColTypes.Title, "Book Title", 0) &&
                cm.Map(ColumnMapper.ColTypes.ISBN, "ISBN", 0) &&
                cm.Map(ColumnMapper.ColTypes.VBID, "Book ID", 0) &&
                cm.Map(ColumnMapper.ColTypes.TransType, "Transaction Type", 0) &&
                cm.Map(ColumnMapper.ColTypes.Vendor, "Channel", 0) &&
                cm.Map(ColumnMapper.ColTypes.Author, "Book Author", 0) &&
                cm.Map(ColumnMapper.ColTypes.NetIncome, "Final Amount", 0) &&
                cm.Map(ColumnMapper.ColTypes.Sold, "Quantity", 0))
                valid = true;
            if (!valid)
                return false;
            cm.Map(ColumnMapper.ColTypes.Country, "Location", 0);
            Program.WriteDebug("Importing From SmashwordsQuarterlyV3 csv File");
            // Answering No ends the import with true, so the file counts as handled and nothing is
            // written.
            if (Program.MainForm.ShowMessageBox("You have selected a Smashwords Quarterly File to import. If you have imported data from this Smashwords account using the yearly report in the past, continuing will result in duplicate records. Are you sure you want to continue?",
                                                 "Import Smashwords Quarterly Report?", System.Windows.Forms.MessageBoxButtons.YesNo) == System.Windows.Forms.DialogResult.No) {
                return true;
            }

            dt.setRow(0);
            int quantityCol = cm.Index(ColumnMapper.ColTypes.Sold);
            int revenueCol = cm.Index(ColumnMapper.ColTypes.NetIncome);
            // The currency code is the three characters after the first "(" in the income header;
            // "Final Amount (USD)" gives "USD".
            string currencyCode = cm.columnNames[ColumnMapper.ColTypes.NetIncome];
            currencyCode = currencyCode.Substring(currencyCode.IndexOf("(") + 1, 3);

            // With only the header row there is nothing to read, and the method returns true
            // without writing.
            if (dt.rows > 1) {
                List<SalesRecord> srRecords = new List<SalesRecord>();

                int current = 0;
                int rows = dt.rows;
                while (dt.nextRow()) {
                    Program.MainForm.UpdateProgress(++current, rows, 1);
                    string transType = dt.GetString(cm.Index(ColumnMapper.ColTypes.TransType)).ToLower();
                    // Rows of any other transaction type are passed over.
                    if (transType == "sale" || transType == "refunded sale" || transType == "retailer sale") {

                        string vendorName = dt.GetString(cm.Index(ColumnMapper.ColTypes.Vendor));
                        // Channels whose name does not already contain the retailer's own name get
                        // a fixed prefix before the vendor lookup.
                        if (vendorName.ToLower().Contains("smashwords") == false)
                            vendorName = "SW: " + vendorName;

                        Vendor vendor = Program.CurPublisher.GetVendor(vendorName, currencyCode);

                        string title = dt.GetString(cm.Index(ColumnMapper.ColTypes.Title));
                        string author = dt.GetString(cm.Index(ColumnMapper.ColTypes.Author)).Trim();
                        Author tbAuthor = null;
                        if (author.Length > 0) {
                            // The author text is cut at its last "(", so "Name (details)" becomes
                            // "Name".
                            author = author.Substring(0, author.LastIndexOf('(')).Trim();
                            tbAuthor = Program.CurPublisher.AddAuthor(author);
                        }

                        // Quotes around the id and ISBN are removed before the ISBN is formatted
                        // and used for lookup.
                        string id = Utils.StripQuotes(dt.GetString(cm.Index(ColumnMapper.ColTypes.VBID)));
                        string isbn = Utils.FormatISBN(Utils.StripQuotes(dt.GetString(cm.Index(ColumnMapper.ColTypes.ISBN))));
                        Title tbTitle = Program.CurPublisher.GetTitle(title, id, isbn);
                        if (tbTitle == null) {
                            tbTitle = ReportImporter.ReconcileTitle(vendor, title, id, isbn, tbAuthor, 1);
                            if (tbTitle == null)
                                continue;
                        }

                        DateTime periodDate = dt.GetDate(cm.Index(ColumnMapper.ColTypes.Date), "MM-dd-yyyy", null); // Convert to Date

                        decimal quantity = 0;
                        decimal returnQuantity = 0;
                        decimal netQuantity = 0;

                        decimal quantityRaw = dt.GetDecimal(quantityCol, null);
                        decimal proceeds = dt.GetDecimal(revenueCol, null);

                        // A sale of -2 gives quantity 0, return 2 and net -2, with proceeds
                        // unchanged. A refunded sale of 1 with amount 3.50 gives return 1, net -1
                        // and proceeds -3.50.
                        if (transType == "sale" || transType == "retailer sale") {
                            quantity = quantityRaw;
                            if (quantity < 0) {
                                returnQuantity = quantity * -1;
                                quantity = 0;
                            }
                        }
                        else if (transType == "refunded sale") {
                            returnQuantity = quantityRaw;
                            proceeds *= -1;
                        }
                        netQuantity = quantity - returnQuantity;

                        // Quantities stay decimal until here and are rounded with Utils.RoundUp
                        // before the int casts below.
                        quantity = Utils.RoundUp(quantity);
                        netQuantity = Utils.RoundUp(netQuantity);
                        returnQuantity = Utils.RoundUp(returnQuantity);

                        string countryCode = "";
                        // The country is filled only when a Location column was mapped.
                        if (cm.Contains(ColumnMapper.ColTypes.Country))
                            countryCode = dt.GetString(cm.Index(ColumnMapper.ColTypes.Country));

                        if (tbTitle != null) {
                            Edition tbEdition = Program.CurPublisher.GetEdition(id, isbn, tbTitle.ID);
                            SalesRecord sr = new SalesRecord(tbTitle.ID, vendor.ID,
                                                                id, isbn,
                                                                periodDate,
                                                                (int)quantity, (int)returnQuantity, (int)netQuantity,
                                                                proceeds,
                                                                currencyCode,
                                                                countryCode,
                                                                tbEdition.Type, "");
                            ReportImporter.AddSalesRecord(srRecords, sr);
                        }
                    }
                }

                Program.CurPublisher.UpdateSalesRecords(srRecords);
                Program.MainForm.EndProgress();
            }
            return true;
        }

        /// <summary>
        /// Reads the newer layout with the mapper prepared in CheckTypeAndImport. Every column used
        /// here, Country included, was required there, so none is checked again.
        /// </summary>
        bool ImportV5(IDataTable dt, ColumnMapper cm) {

            string currencyCode = cm.columnNames[ColumnMapper.ColTypes.NetIncome];
            currencyCode = currencyCode.Substring(currencyCode.IndexOf("(") + 1, 3);

            List<SalesRecord> srRecords = new List<SalesRecord>();

            int rows = dt.rows;
            // Rows are addressed by index from 1, skipping the header at row 0.
            for (int i = 1; i < dt.rows; ++i) {
                Program.MainForm.UpdateProgress(i, rows, 1);
                dt.setRow(i);
                string transType = dt.GetString(cm.Index(ColumnMapper.ColTypes.TransType)).ToLower();
                // Gifts are accepted here in addition to the types ImportPaidV1 takes.
                if (transType == "sale" || transType == "refunded sale" || transType == "retailer sale" || transType == "gift") {

                    string vendorName = dt.GetString(cm.Index(ColumnMapper.ColTypes.Vendor));
                    if (vendorName.ToLower().Contains("smashwords") == false)
                        vendorName = "SW: " + vendorName;

                    Vendor vendor = Program.CurPublisher.GetVendor(vendorName, currencyCode);

                    string title = dt.GetString(cm.Index(ColumnMapper.ColTypes.Title));
                    string author = dt.GetString(cm.Index(ColumnMapper.ColTypes.Author)).Trim();
                    Author tbAuthor = null;
                    if (author.Length > 0) {
                        author = author.Substring(0, author.LastIndexOf('(')).Trim();
                        tbAuthor = Program.CurPublisher.AddAuthor(author);
                    }

                    string id = Utils.StripQuotes(dt.GetString(cm.Index(ColumnMapper.ColTypes.VBID)));
                    string isbn = Utils.FormatISBN(Utils.StripQuotes(dt.GetString(cm.Index(ColumnMapper.ColTypes.ISBN))));
                    Title tbTitle = Program.CurPublisher.GetTitle(title, id, isbn);
                    if (tbTitle == null) {
                        tbTitle = ReportImporter.ReconcileTitle(vendor, title, id, isbn, tbAuthor, 1);
                        if (tbTitle == null)
                            continue;
                    }

                    DateTime periodDate = dt.GetDate(cm.Index(ColumnMapper.ColTypes.Date), "MM-dd-yyyy", null); // Convert to Date

                    int quantity = 0;
                    int returnQuantity = 0;
                    int netQuantity = 0;

                    // The quantity is rounded before any branch, so the int casts below work on
                    // rounded values.
                    decimal quantityRaw = Utils.RoundUp(dt.GetDecimal(cm.Index(ColumnMapper.ColTypes.Sold), null));
                    decimal proceeds = dt.GetDecimal(cm.Index(ColumnMapper.ColTypes.NetIncome), null);

                    // A sale or gift with a positive quantity counts as sold. A refunded sale
                    // records the same number as both sold and returned, giving net 0, and its
                    // proceeds are zeroed.
                    if ((transType == "sale" || transType == "retailer sale" || transType == "gift") && quantityRaw > 0) {
                        quantity = (int)quantityRaw;
                    }
                    else if (transType == "refunded sale") {
                        quantity = (int)quantityRaw;
                        returnQuantity = (int)quantityRaw;
                        proceeds = 0;
                    }
                    else if (quantityRaw < 0) {
                        // Any other row with a negative quantity becomes a return and its proceeds
                        // change sign: a sale of -1 with amount -2.00 gives return 1, net -1 and
                        // proceeds 2.00. A sale of 0 falls through every branch and is recorded
                        // with zero quantities.
                        returnQuantity = (int)(quantityRaw * -1);
                        proceeds *= -1;
                    }
                    netQuantity = quantity - returnQuantity;

                    string countryCode = dt.GetString(cm.Index(ColumnMapper.ColTypes.Country));
                    if (tbTitle != null) {
                        Edition tbEdition = Program.CurPublisher.GetEdition(id, isbn, tbTitle.ID);
                        SalesRecord sr = new SalesRecord(tbTitle.ID, vendor.ID,
                                                            id, isbn,
                                                            periodDate,
                                                            quantity, returnQuantity, netQuantity,
                                                            proceeds,
                                                            currencyCode,
                                                            countryCode,
                                                            tbEdition.Type, "");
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
