/*
 * Maps one comma-separated sales row to fields in column order, skipping the first and last lines
 * of the file.
 */
using FileHelpers;

namespace TrackerBox
{
	[IgnoreFirst(1)]
	[IgnoreLast(1)]
	[DelimitedRecord(",")]
	public sealed class CSVNookPressV1
	{
		/// <summary>
		/// Both dates stay as untrimmed strings, so their format is not checked during reading.
		/// </summary>
		[FieldQuoted('"', QuoteMode.OptionalForRead, MultilineMode.AllowForRead)]
		public string DateOfSale;
		[FieldQuoted('"', QuoteMode.OptionalForRead, MultilineMode.AllowForRead)]
		public string DateOfeGift;
		/// <summary>
		/// Only VBID and ISBN are trimmed; other text keeps any surrounding spaces.
		/// </summary>
		[FieldTrim(TrimMode.Both)]
		[FieldQuoted('"', QuoteMode.OptionalForRead, MultilineMode.AllowForRead)]
		public string VBID;
		[FieldTrim(TrimMode.Both)]
		[FieldQuoted('"', QuoteMode.OptionalForRead, MultilineMode.AllowForRead)]
		public string ISBN;
		[FieldQuoted('"', QuoteMode.OptionalForRead, MultilineMode.AllowForRead)]
		public string Title;
		[FieldQuoted('"', QuoteMode.OptionalForRead, MultilineMode.AllowForRead)]
		public string Publisher;
		[FieldQuoted('"', QuoteMode.OptionalForRead, MultilineMode.AllowForRead)]
		public string CountryOfSale;
		[FieldQuoted('"', QuoteMode.OptionalForRead, MultilineMode.AllowForRead)]
		public string ListPriceCurrency;
		/// <summary>
		/// Amounts are unquoted decimals, each paired with the currency text in the field before
		/// it; unit counts are integers.
		/// </summary>
		public decimal ListPrice;
		[FieldQuoted('"', QuoteMode.OptionalForRead, MultilineMode.AllowForRead)]
		public string eBookRevenueCurrency;
		public decimal eBookRevenue;
		public int UnitsSold;
		public int UnitsReturned;
		public int NetUnitsSold;
		[FieldQuoted('"', QuoteMode.OptionalForRead, MultilineMode.AllowForRead)]
		public string CurrencyOfTotal;
		public decimal TotalRevenue;
	}
}
