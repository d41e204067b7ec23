using System;
using System.Collections.Generic;
using System.Globalization;

namespace TrackerBox
{
	/// <summary>
	/// Steps shared by the importers.
	/// </summary>
	static class ReportImporter
	{
		/// <summary>
		/// Finds the title a report row belongs to when no title of that name has the row's
		/// edition: first a stored edition with the same ISBN, then a title of the same name (and
		/// author, when one is given). The edition is added to the title found, or a new title is
		/// made with it. Titles on the publisher's skip list give null, and the row is dropped.
		/// </summary>
		public static Title ReconcileTitle(Vendor vendor, string title, string vbid, string isbn, Author author, int editionType = 1)
		{
			Publisher pub = Program.CurPublisher;
			if (pub.SkipList.Contains(title))
				return null;

			Title found = null;
			if (!string.IsNullOrEmpty(isbn)) {
				foreach (Title t in pub.GetTitles()) {
					if (t.ID != 0 && pub.GetEditions(t.ID).Exists(e => e.ISBN == isbn)) {
						found = t;
						break;
					}
				}
			}
			if (found == null) {
				foreach (Title t in pub.GetTitles()) {
					if (t.ID != 0 && t.Name == title && (author == null || t.AuthorId == author.ID)) {
						found = t;
						break;
					}
				}
			}
			if (found == null)
				return pub.AddTitle(title, new Edition(vbid, isbn, editionType), author == null ? 0 : author.ID);

			pub.AddEdition(found.ID, vbid, isbn, editionType);
			return found;
		}

		/// <summary>
		/// A record for the same title, edition, vendor, date and rate as one already in the list
		/// is added into that one, so a report that splits a sale over several rows stores their
		/// sum.
		/// </summary>
		public static void AddSalesRecord(List<SalesRecord> records, SalesRecord sr)
		{
			SalesRecord same = records.Find(r => r.IsSameRecord(sr));
			if (same == null) {
				records.Add(sr);
				return;
			}
			same.UnitsSold += sr.UnitsSold;
			same.UnitsRefunded += sr.UnitsRefunded;
			same.NetUnitsSold += sr.NetUnitsSold;
			same.NetIncome += sr.NetIncome;
			if (sr.TransactionType == SalesRecord.Sale)
				same.TransactionType = SalesRecord.Sale;
		}

		/// <summary>
		/// Every region the machine knows, the US first so that "$" reads as USD; built once, as
		/// importers read a currency on every row.
		/// </summary>
		static readonly List<RegionInfo> regions = LoadRegions();

		static List<RegionInfo> LoadRegions()
		{
			List<RegionInfo> list = new List<RegionInfo> { new RegionInfo("US") };
			foreach (CultureInfo ci in CultureInfo.GetCultures(CultureTypes.SpecificCultures)) {
				try {
					list.Add(new RegionInfo(ci.Name));
				} catch (ArgumentException) {
				}
			}
			return list;
		}

		/// <summary>
		/// The ISO code of a currency given by its code, English name or symbol, e.g. "US Dollar"
		/// or "$" gives "USD". Text that names no currency is returned trimmed.
		/// </summary>
		public static string CurrencyFromString(string currency)
		{
			string s = currency.Trim();
			foreach (RegionInfo r in regions) {
				if (string.Equals(s, r.ISOCurrencySymbol, StringComparison.OrdinalIgnoreCase))
					return r.ISOCurrencySymbol;
			}
			foreach (RegionInfo r in regions) {
				if (s == r.CurrencySymbol || s.IndexOf(r.CurrencyEnglishName, StringComparison.OrdinalIgnoreCase) >= 0)
					return r.ISOCurrencySymbol;
			}
			return s;
		}

		/// <summary>
		/// "Jan" gives 1, "dec" 12; anything else 0.
		/// </summary>
		public static int MonthFrom3Letter(string month)
		{
			string[] names = DataContainer.usCulture.DateTimeFormat.AbbreviatedMonthNames;
			for (int i = 0; i < 12; i++) {
				if (string.Equals(month.Trim(), names[i], StringComparison.OrdinalIgnoreCase))
					return i + 1;
			}
			return 0;
		}
	}
}
