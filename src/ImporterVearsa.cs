/*
 * Recognises a 15-column sales report by the header labels in its fourth row and imports its rows
 * as sales records. Detection and import share the base-class routine. Import takes the report's
 * end date from the second row and resolves the vendor and title for each data row. It then writes
 * the collected records to the current publisher in one import pass.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace TrackerBox {
	class ImporterVearsa : IReportImporter {
		public ImporterVearsa() {
			licFile = "importPkg1.lic";
			pk = "<license-product-key>";
		}

		override protected bool CheckTypeAndImport(DataContainer dc, bool import) {
			IDataTable dt = dc.Table(0);
			// At least five rows are needed: the title rows, the header at index 3, and one data
			// row.
			if (dt == null || dt.columns != 15 || dt.rows <= 4) return false;
			dt.setRow(3);
			if (dt.GetString(0) != "Title" ||
				dt.GetString(1) != "Parent ISBN" ||
				dt.GetString(6) != "Sales Group" ||
				dt.GetString(7) != "Outlet" ||
				dt.GetString(8) != "Format" ||
				dt.GetString(10) != "Currency" ||
				dt.GetString(11) != "Units" ||
				dt.GetString(12) != "USD" ||
				dt.GetString(13) != "GBP" ||
				dt.GetString(14) != "EUR") return false;

			if (!import) return true;
			return ImportV1(dt);
		}

		private bool ImportV1(IDataTable dt) {
			if (dt.rows < 5) return true;
			dt.setRow(1);
			// The first cell should hold the report label followed by a range of the form "start
			// to end". Only the end date is kept, and it is used for every record.
			string salesDateRange = dt.GetString(0).Substring("Sales Report: ".Length);
			string[] dates = salesDateRange.Split(new string[] { " to " }, StringSplitOptions.None);
			if (dates.Length != 2) return false;
			DateTime salesDate = DateTime.Parse(dates[1]);

			// nextRow advances before the first read, so reading starts at index 4, just past the
			// header row.
			dt.setRow(3);
			List<SalesRecord> salesRecords = new List<SalesRecord>();
			int totalRows = dt.rows;
			int rowCount = 0;

			while (dt.nextRow()) {
				Program.MainForm.UpdateProgress(++rowCount, totalRows, 1);
				string vendorName = "Vearsa: ";
				string saleGroup = dt.GetString(6);
				string outlet = dt.GetString(7);
				vendorName += saleGroup;
				// The vendor name joins the sales group with the outlet when there is one, so each
				// pair maps to its own vendor.
				if (outlet.Length > 0) vendorName += ": " + outlet;
				string currency = dt.GetString(10);
				Vendor vendor = Program.CurPublisher.GetVendor(vendorName, currency, Vendor.VENDOR_TYPE_ANY);

				string title = dt.GetString(0);
				string vbid = "";
				string isbn = Utils.FormatISBN(dt.GetString(1));
				Title t = Program.CurPublisher.GetTitle(title, vbid, isbn);
				if (t == null) {
					t = ReportImporter.ReconcileTitle(vendor, title, vbid, isbn, null, 1);
					// Rows whose title can't be found or reconciled are skipped.
					if (t == null) continue;
				}

				int units = dt.GetInt(11); 
				int returned = 0;
				int net = units;
				decimal amount = 0;
				// The amount column is chosen by the row's currency, and any other currency leaves
				// the amount at zero.
				if (currency == "USD") amount = dt.GetDecimal(12);
				else if (currency == "GBP") amount = dt.GetDecimal(13);
				else if (currency == "EUR") amount = dt.GetDecimal(14);
				string format = dt.GetString(8);
				string type = "";
				// Formats that contain " Read" are recorded as borrows.
				if (format.Contains(" Read")) type = "Borrow";

				if (t != null) {
					Edition edition = Program.CurPublisher.GetEdition(vbid, isbn, t.ID);
					SalesRecord sr = new SalesRecord(t.ID, vendor.ID, vbid, isbn, salesDate, units, returned, net, amount, vendor.Currency, type, edition.Type, type);
					ReportImporter.AddSalesRecord(salesRecords, sr);
				}
			}

			// Records are written only after every row has been read, between BeginImport and
			// EndImport.
			Program.CurPublisher.BeginImport();
			foreach (SalesRecord sr in salesRecords) {
				Program.CurPublisher.UpdateSalesRecord(sr);
			}
			Program.CurPublisher.EndImport();
			Program.MainForm.EndProgress();
			return true;
		}
	}
}
