/*
 * Maps a comma-separated sales row to fields in column order; no lines are skipped, and the money
 * columns stay as trimmed text.
 */
using FileHelpers;

namespace TrackerBox
{
	[DelimitedRecord(",")]
	public sealed class CSVAllRomanceV1
	{
		/// <summary>
		/// ISBN takes the raw cell text, with no trimming or quote handling.
		/// </summary>
		public string ISBN;
		[FieldTrim(TrimMode.Both)]
		[FieldQuoted('"', QuoteMode.OptionalForRead, MultilineMode.AllowForRead)]
		public string Title;
		[FieldTrim(TrimMode.Both)]
		[FieldQuoted('"', QuoteMode.OptionalForRead, MultilineMode.AllowForRead)]
		public string Author;
		[FieldTrim(TrimMode.Both)]
		[FieldQuoted('"', QuoteMode.OptionalForRead, MultilineMode.AllowForRead)]
		public string CurrentListPrice;
		/// <summary>
		/// An empty TotalSold cell becomes 0.
		/// </summary>
		[FieldNullValue(typeof(int), "0")]
		public int TotalSold;
		[FieldTrim(TrimMode.Both)]
		[FieldQuoted('"', QuoteMode.OptionalForRead, MultilineMode.AllowForRead)]
		public string GrossIncome;
		[FieldTrim(TrimMode.Both)]
		[FieldQuoted('"', QuoteMode.OptionalForRead, MultilineMode.AllowForRead)]
		public string CommissionEarned;
	}
}
