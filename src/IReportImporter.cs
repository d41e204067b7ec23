/*
 * Base for report importers: one abstract routine either only recognises a report layout or also
 * imports it, chosen by a flag. It also offers a license-file check and a helper that turns a
 * sales date range into one month-end date.
 */
using System;

namespace TrackerBox {
	abstract class IReportImporter {

		protected abstract bool CheckTypeAndImport(DataContainer dc, bool import);

		protected string pk = "notvalid";
		protected string licFile = "default";

		public virtual bool IsLicensed() {
			// The file name "default" means no license is needed.
			if (licFile == "default") return true;
			string[] licData = Program.GetLicenseData(licFile);
			if (licData == null) return false;
			if (!Program.ValidateLicenseData(licData[0], licData[1], pk)) return false;
			return true;
		}

		public virtual bool IsReportType(DataContainer dc) {
			return CheckTypeAndImport(dc, false);
		}

		public virtual bool Import(DataContainer dc) {
			return CheckTypeAndImport(dc, true);
		}

		public virtual DateTime MakeDateFromRange(DateTime startDate, DateTime endDate) {
			if (startDate == endDate) return endDate;
			// Only the month difference counts, wrapping across a year end and ignoring years, so
			// November to January gives 2.
			int deltaMonths = endDate.Month - startDate.Month;
			if (deltaMonths < 0) deltaMonths += 12;
			if (deltaMonths == 2) {
				int month = endDate.Month - 1;
				int year = endDate.Year;
				if (month < 1) {
					month += 12;
					year -= 1;
				}
				return new DateTime(year, month, DateTime.DaysInMonth(year, month));
			}
			if (deltaMonths == 1) {
				int month = startDate.Month;
				int year = startDate.Year;
				// When the range spans one month, the later month is used if the range starts
				// after the 15th: Jan 20 to Feb 10 gives Feb's last day, while Jan 10 gives Jan
				// 31.
				if (startDate.Day > 15) {
					month = endDate.Month;
					year = endDate.Year;
				}
				return new DateTime(year, month, DateTime.DaysInMonth(year, month));
			}
			if (deltaMonths == 0) {
				return new DateTime(endDate.Year, endDate.Month, DateTime.DaysInMonth(endDate.Year, endDate.Month));
			}
			return endDate;
		}
	}
}
