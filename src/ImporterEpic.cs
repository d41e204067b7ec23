/*
 * Imports five-column Epic reports, where each row gives a title, an ISBN, a view count and
 * revenue. The file carries no period, so GetDate builds one from a quarter and year in the file
 * name and confirms it through a DatePrompt dialog. ImportV1 then uses that date for every row.
 * Views are stored as borrow counts with no returns, under a fixed Epic vendor in USD, and records
 * are saved only after the whole table has been read.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;

namespace TrackerBox
{
    class ImporterEpic : IReportImporter
    {
        public ImporterEpic()
            : base()
        {
            this.licFile = "importPkg1.lic";
            this.pk = "xistpublishingimporters";
        }

        protected override bool CheckTypeAndImport(DataContainer dc, bool import)
        {
            IDataTable dt = dc.Table(0);
            if (dt != null && dt.rows > 0 && dt.columns == 5)
            {
                dt.setRow(0);
                // The first heading only needs to contain "Title", while the others must match
                // exactly. The file name is passed on because the period comes from it.
                if (dt.GetString(0).Contains("Title") &&
                    dt.GetString(1) == "ISBN" &&
                    dt.GetString(2) == "Views" &&
                    dt.GetString(4) == "Revenue")
                {
                    if (!import) { return true; }
                    return ImportV1(dt, dc.FileName);
                }
            }
            return false;
        }

        /// <summary>
        /// Expects a file name that ends in "-qN-YYYY...", for example "report-q2-2019.csv", which
        /// gives June 30, 2019. A name that cannot give a quarter leaves the date to the prompt;
        /// cancelling the prompt returns MinValue.
        /// </summary>
        private DateTime GetDate(string fileName)
        {
            DateTime date = DateTime.MinValue;
            // Only the part after the last backslash is used. A name without a dot leaves parts at
            // one element, skips the whole block and returns MinValue without showing the prompt.
            string[] parts = fileName.Substring(fileName.LastIndexOf('\\') + 1).Split(new char[] { '.' });
            if (parts.Length > 1)
            {
                parts = parts[0].Split(new char[] { '-' });
                if(parts.Length < 2)
                {
                    // No dash, so no quarter: the name falls to the default case and the prompt.
                    parts = new string[] { "", parts[0] };
                }
                // The quarter and year come from the last two dash-separated parts. For example,
                // "epic-sales-q4-2021.csv" still yields "q4" and "2021".
                int quarterIndex = parts.Length - 2;
                int yearIndex = parts.Length - 1;

                string dateText = "";
                switch (parts[quarterIndex])
                {
                    case "q1":
                        // At most the first four characters of the year part are used, so a suffix
                        // after the year is ignored and a shorter part goes to the parse below.
                        dateText = "3/31/" + parts[yearIndex].Substring(0, Math.Min(4, parts[yearIndex].Length));
                        break;
                    case "q2":
                        dateText = "6/30/" + parts[yearIndex].Substring(0, Math.Min(4, parts[yearIndex].Length));
                        break;
                    case "q3":
                        dateText = "9/30/" + parts[yearIndex].Substring(0, Math.Min(4, parts[yearIndex].Length));
                        break;
                    case "q4":
                        dateText = "12/31/" + parts[yearIndex].Substring(0, Math.Min(4, parts[yearIndex].Length));
                        break;
                    default:
                        break;
                }

                // An empty dateText means no quarter was recognized. A parse failure is reported
                // through HandleException and also falls back to MinValue.
                if (dateText.Length > 0)
                {
                    try
                    {
                        date = DateTime.Parse(dateText);
                    }
                    catch (Exception e)
                    {
                        Program.HandleException(e, "File Path: " + fileName);
                        date = DateTime.MinValue;
                    }
                }

                // The prompt is shown in every case. A found date is offered for confirmation;
                // otherwise today's date is offered with an explanatory label.
                DatePrompt prompt = new DatePrompt();
                if (date != DateTime.MinValue)
                {
                    prompt.Date = date;
                }
                else
                {
                    prompt.Date = DateTime.Now;
                    prompt.SetLabel("TrackerBox cannot determine the period of time this file covers. Please select the last day of the period and click 'Ok'. Clicking cancel will abort the import of the file.");
                }
                prompt.FileName = fileName;
                if (prompt.ShowDialog(Program.MainForm) == DialogResult.OK)
                {
                    date = prompt.Date;
                }
                else
                {
                    // Cancelling yields MinValue, which ImportV1 treats as a reason to abort.
                    date = DateTime.MinValue;
                }
            }
            return date;
        }

        private bool ImportV1(IDataTable dt, string fileName)
        {
            // Row 0 is the heading row, so a table with fewer than two rows has no data and
            // succeeds with no changes.
            if (dt.rows < 2) { return true; }

            DateTime date = GetDate(fileName);

            // The date is settled before any row is read, so cancelling the prompt leaves the
            // database untouched.
            if (date == DateTime.MinValue)
            {
                return false;
            }

            // Find the vendor for these records.
            // The vendorID is what links sales records to the Source's we have in the database
            string vendorName = "Epic";
            string currency = "USD";
            Vendor vendor = Program.CurPublisher.GetVendor(vendorName, currency);

            // look for a title that matches the one in the data we are currently importing
            dt.setRow(0);
            List<SalesRecord> list = new List<SalesRecord>();
            int numRows = dt.rows;
            int i = 0;
            while (dt.nextRow())
            {
                Program.MainForm.UpdateProgress(++i, numRows,1);
                // the title comes first in Epics report
                if (dt.GetString(0).Length == 0)
                {
                    continue;
                }
                string title = dt.GetString(0);
                if (title.Length == 0) { continue; }


                string eisbn = "";
                // Only the ISBN slot is filled, after Utils.FormatISBN; eisbn stays empty for
                // lookup, reconciliation and the record.
                String isbn = Utils.FormatISBN(dt.GetString(1));

                Title pTitle = Program.CurPublisher.GetTitle(title, eisbn, isbn);
                if (pTitle == null)
                {
                    pTitle = ReportImporter.ReconcileTitle(vendor, title, eisbn, isbn, null, 1);
                    if (pTitle == null) { continue; }
                }

                // Views fill both sold and net, with returned fixed at zero. For example, 40 views
                // give sold 40, returned 0 and net 40.
                int sold = dt.GetInt(2, null);
                int returned = 0;
                int net = sold;

                decimal netRoyaltyDollars = dt.GetDecimal(4, null);
                // The Borrow text is passed in two argument positions of the record.
                string saleType = "Borrow";

                if (pTitle != null)
                {
                    Edition edition = Program.CurPublisher.GetEdition(eisbn, isbn, pTitle.ID);
                    SalesRecord sale = new SalesRecord(pTitle.ID, vendor.ID, eisbn, isbn, date,
                        sold, returned, net, netRoyaltyDollars, vendor.Currency, saleType, edition.Type, saleType);
                    ReportImporter.AddSalesRecord(list, sale);
                }
            }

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
