/*
 * Maps one comma-separated order line to public fields in column order, skipping the header and
 * blank lines.
 */
using System;
using FileHelpers;

namespace TrackerBox
{
	[IgnoreFirst(1)]
	[IgnoreEmptyLines()]
	[DelimitedRecord(",")]
	public sealed class CSVDrivethruFictionV1
	{
		public string OrderNo;
		public string CustomerNo;
		/// <summary>
		/// Dates follow yyyy-M-dd HH:mm:ss: a four-digit year, a one- or two-digit month, a
		/// two-digit day and a 24-hour time.
		/// </summary>
		[FieldTrim(TrimMode.Both)]
		[FieldQuoted('"', QuoteMode.OptionalForRead, MultilineMode.AllowForRead)]
		[FieldConverter(ConverterKind.Date, "yyyy-M-dd HH:mm:ss")]
		public DateTime Date;
		[FieldTrim(TrimMode.Both)]
		[FieldQuoted('"', QuoteMode.OptionalForRead, MultilineMode.AllowForRead)]
		public string ISBN;
		[FieldTrim(TrimMode.Both)]
		[FieldQuoted('"', QuoteMode.OptionalForRead, MultilineMode.AllowForRead)]
		public string ProductModel;
		[FieldTrim(TrimMode.Both)]
		[FieldQuoted('"', QuoteMode.OptionalForRead, MultilineMode.AllowForRead)]
		public string Name;
		/// <summary>
		/// Prices, totals and earnings are unquoted decimals, and Quantity is an integer.
		/// </summary>
		public decimal ProductPrice;
		public decimal SellPrice;
		public int Quantity;
		public string Affiliate;
		public decimal Total;
		public decimal Earnings;
		[FieldTrim(TrimMode.Both)]
		[FieldQuoted('"', QuoteMode.OptionalForRead, MultilineMode.AllowForRead)]
		public string OrderType;
		}
}
