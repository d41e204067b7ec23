/*
 * Describes one comma-separated sales row for FileHelpers to read; columns map to fields in
 * declaration order, so reordering fields changes which column each one receives. Quoted values
 * may span lines, and most text fields are trimmed on both sides.
 */
using FileHelpers;

namespace TrackerBox
{
	/// <summary>
	/// Skips six leading lines and the final line of the file, so only the rows between them become
	/// records.
	/// </summary>
	[IgnoreFirst(6)]
	[IgnoreLast(1)]
	[DelimitedRecord(",")]
	public sealed class CSBookRecord
	{
		[FieldTrim(TrimMode.Both)]
		[FieldQuoted('"', QuoteMode.OptionalForRead, MultilineMode.AllowForRead)]
		public string Date;
		[FieldTrim(TrimMode.Both)]
		[FieldQuoted('"', QuoteMode.OptionalForRead, MultilineMode.AllowForRead)]
		public string Title;
		[FieldTrim(TrimMode.Both)]
		[FieldQuoted('"', QuoteMode.OptionalForRead, MultilineMode.AllowForRead)]
		public string TrackName;
		[FieldTrim(TrimMode.Both)]
		[FieldQuoted('"', QuoteMode.OptionalForRead, MultilineMode.AllowForRead)]
		public string ProductType;
		[FieldTrim(TrimMode.Both)]
		[FieldQuoted('"', QuoteMode.OptionalForRead, MultilineMode.AllowForRead)]
		public string Location;
		[FieldTrim(TrimMode.Both)]
		[FieldQuoted('"', QuoteMode.OptionalForRead, MultilineMode.AllowForRead)]
		public string Channel;
		/// <summary>
		/// The identifier fields from here to DiscountCode, plus PaymentID and PaymentStatus, are
		/// not trimmed, so surrounding spaces stay in the value.
		/// </summary>
		[FieldQuoted('"', QuoteMode.OptionalForRead, MultilineMode.AllowForRead)]
		public string UPCISBN;
		[FieldQuoted('"', QuoteMode.OptionalForRead, MultilineMode.AllowForRead)]
		public string EANISBN;
		[FieldQuoted('"', QuoteMode.OptionalForRead, MultilineMode.AllowForRead)]
		public string ASIN;
		[FieldQuoted('"', QuoteMode.OptionalForRead, MultilineMode.AllowForRead)]
		public string TitleID;
		[FieldQuoted('"', QuoteMode.OptionalForRead, MultilineMode.AllowForRead)]
		public string DiscountCode;
		/// <summary>
		/// ListPrice and UnitFees are read as double while Royalty is decimal; a cell that isn't a
		/// number cannot be converted to these types.
		/// </summary>
		[FieldTrim(TrimMode.Both)]
		[FieldQuoted('"', QuoteMode.OptionalForRead, MultilineMode.AllowForRead)]
		public double ListPrice;
		[FieldTrim(TrimMode.Both)]
		[FieldQuoted('"', QuoteMode.OptionalForRead, MultilineMode.AllowForRead)]
		public double UnitFees;
		[FieldTrim(TrimMode.Both)]
		[FieldQuoted('"', QuoteMode.OptionalForRead, MultilineMode.AllowForRead)]
		public int Quantity;
		[FieldTrim(TrimMode.Both)]
		[FieldQuoted('"', QuoteMode.OptionalForRead, MultilineMode.AllowForRead)]
		public decimal Royalty;
		[FieldQuoted('"', QuoteMode.OptionalForRead, MultilineMode.AllowForRead)]
		public string PaymentID;
		[FieldQuoted('"', QuoteMode.OptionalForRead, MultilineMode.AllowForRead)]
		public string PaymentStatus;
	}
}
