/*
 * Recognises three Barnes & Noble Press spreadsheet layouts and imports their rows as sales
 * records for the current publisher. CheckTypeAndImport accepts only single-table files and tests
 * the layouts one after another: 15 columns with the header in row 0, then 17 or 18 columns with
 * the header in row 5. Each import method uses a ColumnMap for its layout and walks the rows after
 * the header. It skips blank and total rows, resolves vendor, author, title and edition, and saves
 * all collected records in one call at the end. Any row with an unreadable date stops the import,
 * and nothing collected up to that point is saved.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace TrackerBox
{
    class ImporterBNPress : IReportImporter
    {
        protected override bool CheckTypeAndImport(DataContainer dc, bool import)
        {
            // Files with more than one table are never matched here.
            if (dc.TableCount == 1)
            {
                IDataTable dataTable = dc.Table(0);
                if (dataTable != null && dataTable.rows > 2)
                {
                    dataTable.setRow(0);
                    
                    // first version
                    if (dataTable.columns == 15)
                    {
                        // The first layout's header is in row 0 and is matched with CellContains
                        // for each of the 15 columns.
                        if ((dataTable.CellContains("SALES DATE", 0))
                            && (dataTable.CellContains("TITLE", 1))
                            && (dataTable.CellContains("BN ID / ISBN", 2))
                            && (dataTable.CellContains("EBOOK ISBN", 3))
                            && (dataTable.CellContains("AUTHOR", 4))
                            && (dataTable.CellContains("PUBLISHER", 5))
                            && (dataTable.CellContains("LIST PRICE", 6))
                            && (dataTable.CellContains("SALE CURRENCY", 7))
                            && (dataTable.CellContains("UNITS SOLD", 8))
                            && (dataTable.CellContains("UNITS RETURNED", 9))
                            && (dataTable.CellContains("NET UNITS SOLD", 10))
                            && (dataTable.CellContains("ROYALTY %", 11))
                            && (dataTable.CellContains("ROYALTY PER UNIT", 12))
                            && (dataTable.CellContains("TOTAL ROYALTY", 13))
                            && (dataTable.CellContains("PAYMENT CURRENCY", 14)))
                        {
                            if (!import)
                                return true;
                            return this.ImportV1(dataTable);
                        }
                    }

                    // second version
                    if (dataTable.columns == 17 && dataTable.rows > 6)
                    {
                        if (dataTable.setRow(5))
                        {
                            if ((dataTable.GetString(0) == "Sale Date")
                                && (dataTable.GetString(1) == "Title")
                                && (dataTable.GetString(2) == "Format")
                                && (dataTable.GetString(3) == "BN ID / ISBN")
                                && (dataTable.GetString(4) == "eBook ISBN (Optional)")
                                && (dataTable.GetString(5) == "Author")
                                && (dataTable.GetString(6) == "Publisher")
                                && (dataTable.GetString(7) == "List Price")
                                && (dataTable.GetString(8) == "Selling Currency")
                                && (dataTable.GetString(9) == "Units Sold")
                                && (dataTable.GetString(10) == "Units Returned")
                                && (dataTable.GetString(11) == "Net Units Sold")
                                && (dataTable.GetString(12) == "Royalty %")
                                && (dataTable.GetString(13) == "Print Cost in USD")
                                && (dataTable.GetString(14) == "Royalty per Unit")
                                && (dataTable.GetString(15) == "Total Royalty")
                                && (dataTable.GetString(16) == "Payment Currency"))
                            {
                                if (!import)
                                    return true;

                                return this.ImportV2(dataTable);
                            }
                        }
                    }

                    // third version
                    if (dataTable.columns == 18 && dataTable.rows > 6)
                    {
                        if (dataTable.setRow(5))
                        {
                            // The third layout is the second one with "Sale Price" added at index
                            // 8, which shifts every later column one place to the right.
                            if ((dataTable.GetString(0) == "Sale Date")
                                && (dataTable.GetString(1) == "Title")
                                && (dataTable.GetString(2) == "Format")
                                && (dataTable.GetString(3) == "BN ID / ISBN")
                                && (dataTable.GetString(4) == "eBook ISBN (Optional)")
                                && (dataTable.GetString(5) == "Author")
                                && (dataTable.GetString(6) == "Publisher")
                                && (dataTable.GetString(7) == "List Price")
                                && (dataTable.GetString(8) == "Sale Price")
                                && (dataTable.GetString(9) == "Selling Currency")
                                && (dataTable.GetString(10) == "Units Sold")
                                && (dataTable.GetString(11) == "Units Returned")
                                && (dataTable.GetString(12) == "Net Units Sold")
                                && (dataTable.GetString(13) == "Royalty %")
                                && (dataTable.GetString(14) == "Print Cost in USD")
                                && (dataTable.GetString(15) == "Royalty per Unit")
                                && (dataTable.GetString(16) == "Total Royalty")
                                && (dataTable.GetString(17) == "Payment Currency"))
                            {
                                if (!import)
                                    return true;

                                return this.ImportV3(dataTable);
                            }
                        }
                    }
                }
            }
            
            return false;
        }

        /// <summary>
        /// Reads the 15-column layout. Because the header is row 0, the loop starts there and
        /// curRow follows the absolute row index used for progress.
        /// </summary>
        private bool ImportV1(IDataTable dt)
        {
            // import data from worksheet
            ColumnMap map = new ColumnMap();
            map.DateCol = 0;
            map.TitleCol = 1;
            map.AuthorCol = 4;
            map.VBIDCol = 2;
            map.ISBNCol = 3;
            map.SoldCol = 8;
            map.ReturnedCol = 9;
            map.NetCol = 10;
            map.NetIncCol = 13;
            map.CurrencyCol = 14;

            List<SalesRecord> sales = new List<SalesRecord>();

            int curRow = 0;
            int maxRows = dt.rows;

            dt.setRow(curRow);
            while (dt.nextRow())
            {
                Program.MainForm.UpdateProgress(++curRow, maxRows, 1);

                // A first cell that is empty, or that contains "total" in any case, marks a row
                // that is skipped rather than imported.
                if (dt.GetString(0) == "" || dt.GetString(0).ToLower().Contains("total"))
                {
                    continue;
                }

                DateTime date = dt.GetDate((int)map.DateCol, "MM/dd/yyyy");
                // A date that cannot be read (MinValue) returns false at once, abandoning every
                // record collected so far, since they are saved only after the loop.
                if (date == DateTime.MinValue)
                    return false;
                String vbid = dt.GetString((int)map.VBIDCol);
                String isbn = Utils.FormatISBN(dt.GetString((int)map.ISBNCol));
                String title = dt.GetString((int)map.TitleCol);
                // The country is always "US". The vendor is looked up by the currency parsed from
                // the payment column, and the record then takes the vendor's currency.
                String country = "US";
                String vendorName = "Barnes & Noble Press";
                String currency = dt.GetString((int)map.CurrencyCol);
                Vendor vend = Program.CurPublisher.GetVendor(vendorName, ReportImporter.CurrencyFromString(currency)); 
                // Sold, returned and net units are taken as the report gives them, without
                // recalculation.
                int units = dt.GetInt((int)map.SoldCol);
                int returnUnits = dt.GetInt((int)map.ReturnedCol);
                int netUnits = dt.GetInt((int)map.NetCol);
                decimal net = dt.GetDecimal((int)map.NetIncCol);

                String authorName = dt.GetString((int)map.AuthorCol);
                Author author = null;
                // An empty or null author name leaves author null, so ReconcileTitle gets no
                // author for that row.
                if (authorName != null && authorName.Length > 0)
                    author = Program.CurPublisher.AddAuthor(authorName);

                Title titleObj = Program.CurPublisher.GetTitle(title, vbid, isbn);
                if (titleObj == null)
                {
                    titleObj = ReportImporter.ReconcileTitle(vend, title, vbid, isbn, author);
                    if (titleObj == null)
                        continue;
                }

                if (titleObj != null)
                {
                    Edition edition = Program.CurPublisher.GetEdition(vbid, isbn, titleObj.ID);
                    SalesRecord r = new SalesRecord(titleObj.ID, vend.ID, vbid, isbn, date, units, returnUnits, netUnits, net, vend.Currency, country, edition.Type, "");
                    ReportImporter.AddSalesRecord(sales, r);
                }
            }

            // The records are saved in one call after the whole table has been read.
            Program.CurPublisher.UpdateSalesRecords(sales);
            Program.MainForm.EndProgress();

            return true;
        }

        /// <summary>
        /// Reads the 17-column layout, whose header is row 5. Starting curRow at 5 keeps the
        /// progress count equal to the index of the row being read.
        /// </summary>
        private bool ImportV2(IDataTable dt)
        {
            // import data from worksheet
            ColumnMap map = new ColumnMap();
            map.DateCol = 0;
            map.TitleCol = 1;
            map.AuthorCol = 5;
            map.VBIDCol = 3;
            map.ISBNCol = 4;
            map.FormatCol = 2;
            map.SoldCol = 9;
            map.ReturnedCol = 10;
            map.NetCol = 11;
            map.NetIncCol = 15;
            map.CurrencyCol = 16;

            List<SalesRecord> sales = new List<SalesRecord>();

            int curRow = 5;
            int maxRows = dt.rows;

            dt.setRow(curRow);
            while (dt.nextRow())
            {
                Program.MainForm.UpdateProgress(++curRow, maxRows, 1);

                if (dt.GetString(0) == "" || dt.GetString(0).ToLower().Contains("total"))
                {
                    continue;
                }

                DateTime date = dt.GetDate((int)map.DateCol, "MM/dd/yyyy");
                // As in ImportV1, an unreadable date discards the whole import.
                if (date == DateTime.MinValue)
                    return false;
                String vbid = dt.GetString((int)map.VBIDCol);
                String isbn = Utils.FormatISBN(dt.GetString((int)map.ISBNCol));
                String title = dt.GetString((int)map.TitleCol);
                String country = "US";
                String vendorName = "Barnes & Noble Press";
                String currency = dt.GetString((int)map.CurrencyCol);
                Vendor vend = Program.CurPublisher.GetVendor(vendorName, ReportImporter.CurrencyFromString(currency)); 
                int units = dt.GetInt((int)map.SoldCol);
                int returnUnits = dt.GetInt((int)map.ReturnedCol);
                int netUnits = dt.GetInt((int)map.NetCol);
                decimal net = dt.GetDecimal((int)map.NetIncCol);

                String authorName = dt.GetString((int)map.AuthorCol);
                Author author = null;
                if (authorName != null && authorName.Length > 0)
                    author = Program.CurPublisher.AddAuthor(authorName);


                // The edition type is electronic only when the Format cell is exactly "eBook", and
                // print-on-demand otherwise, so "ebook" in lower case counts as print.
                int editionType = Program.CurPublisher.GetEditionTypeId(Publisher.EDITION_ELECTRONIC);
                if (dt.GetString((int)map.FormatCol) != "eBook")
                {
                    editionType = Program.CurPublisher.GetEditionTypeId(Publisher.EDITION_POD);
                }

                Title titleObj = Program.CurPublisher.GetTitle(title, vbid, isbn);
                if (titleObj == null)
                {
                    // The edition type is used only when the title has to be reconciled; records
                    // for known titles take their type from GetEdition.
                    titleObj = ReportImporter.ReconcileTitle(vend, title, vbid, isbn, author, editionType);
                    if (titleObj == null)
                        continue;
                }

                if (titleObj != null)
                {
                    Edition edition = Program.CurPublisher.GetEdition(vbid, isbn, titleObj.ID);
                    SalesRecord r = new SalesRecord(titleObj.ID, vend.ID, vbid, isbn, date, units, returnUnits, netUnits, net, vend.Currency, country, edition.Type, "");
                    ReportImporter.AddSalesRecord(sales, r);
                }
            }

            // The records are saved in one call after the loop.
            Program.CurPublisher.UpdateSalesRecords(sales);
            Program.MainForm.EndProgress();

            return true;
        }

        /// <summary>
        /// Reads the 18-column layout. It works the same way as ImportV2, with every column from
        /// units sold onward shifted one place right because of the "Sale Price" column.
        /// </summary>
        private bool ImportV3(IDataTable dt)
        {
            // import data from worksheet
            ColumnMap map = new ColumnMap();
            map.DateCol = 0;
            map.TitleCol = 1;
            map.AuthorCol = 5;
            map.VBIDCol = 3;
            map.ISBNCol = 4;
            map.FormatCol = 2;
            map.SoldCol = 10;
            map.ReturnedCol = 11;
            map.NetCol = 12;
            map.NetIncCol = 16;
            map.CurrencyCol = 17;

            List<SalesRecord> sales = new List<SalesRecord>();

            int curRow = 5;
            int maxRows = dt.rows;

            dt.setRow(curRow);
            while (dt.nextRow())
            {
                Program.MainForm.UpdateProgress(++curRow, maxRows, 1);

                if (dt.GetString(0) == "" || dt.GetString(0).ToLower().Contains("total"))
                {
                    continue;
                }

                DateTime date = dt.GetDate((int)map.DateCol, "MM/dd/yyyy");
                // Here too an unreadable date ends the import with nothing saved.
                if (date == DateTime.MinValue)
                    return false;
                String vbid = dt.GetString((int)map.VBIDCol);
                String isbn = Utils.FormatISBN(dt.GetString((int)map.ISBNCol));
                String title = dt.GetString((int)map.TitleCol);
                String country = "US";
                String vendorName = "Barnes & Noble Press";
                String currency = dt.GetString((int)map.CurrencyCol);
                Vendor vend = Program.CurPublisher.GetVendor(vendorName, ReportImporter.CurrencyFromString(currency)); 
                int units = dt.GetInt((int)map.SoldCol);
                int returnUnits = dt.GetInt((int)map.ReturnedCol);
                int netUnits = dt.GetInt((int)map.NetCol);
                decimal net = dt.GetDecimal((int)map.NetIncCol);

                String authorName = dt.GetString((int)map.AuthorCol);
                Author author = null;
                if (authorName != null && authorName.Length > 0)
                    author = Program.CurPublisher.AddAuthor(authorName);


                // The same format rule as ImportV2 applies: only "eBook" exactly is treated as
                // electronic.
                int editionType = Program.CurPublisher.GetEditionTypeId(Publisher.EDITION_ELECTRONIC);
                if (dt.GetString((int)map.FormatCol) != "eBook")
                {
                    editionType = Program.CurPublisher.GetEditionTypeId(Publisher.EDITION_POD);
                }

                Title titleObj = Program.CurPublisher.GetTitle(title, vbid, isbn);
                if (titleObj == null)
                {
                    // The edition type passed here only matters when a new title is reconciled.
                    titleObj = ReportImporter.ReconcileTitle(vend, title, vbid, isbn, author, editionType);
                    if (titleObj == null)
                        continue;
                }

                if (titleObj != null)
                {
                    Edition edition = Program.CurPublisher.GetEdition(vbid, isbn, titleObj.ID);
                    SalesRecord r = new SalesRecord(titleObj.ID, vend.ID, vbid, isbn, date, units, returnUnits, netUnits, net, vend.Currency, country, edition.Type, "");
                    ReportImporter.AddSalesRecord(sales, r);
                }
            }

            // Everything collected is saved in one call once the table has been fully read.
            Program.CurPublisher.UpdateSalesRecords(sales);
            Program.MainForm.EndProgress();

            return true;
        }
    }
}
