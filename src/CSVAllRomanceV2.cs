/*
 * Maps each non-blank comma-separated line to one record, filling fields in declaration order;
 * every value is trimmed, may be quoted, and a quoted value may span lines.
 */
using FileHelpers;

namespace TrackerBox
{
    [DelimitedRecord(",")]
    [IgnoreEmptyLines()]
    public sealed class CSVAllRomanceV2
    {
        [FieldTrimAttribute(TrimMode.Both)]
        [FieldQuotedAttribute('"', QuoteMode.OptionalForRead, MultilineMode.AllowForRead)]
        public string ISBN;

        [FieldTrimAttribute(TrimMode.Both)]
        [FieldQuotedAttribute('"', QuoteMode.OptionalForRead, MultilineMode.AllowForRead)]
        public string Title;

        [FieldTrimAttribute(TrimMode.Both)]
        [FieldQuotedAttribute('"', QuoteMode.OptionalForRead, MultilineMode.AllowForRead)]
        public string Author;

        /// <summary>
        /// An empty cell here reads as 0 instead of failing the int conversion.
        /// </summary>
        [FieldNullValue(typeof(int), "0")]
        [FieldTrimAttribute(TrimMode.Both)]
        [FieldQuotedAttribute('"', QuoteMode.OptionalForRead, MultilineMode.AllowForRead)]
        public int TotalSold;

        /// <summary>
        /// This and the last field stay strings, so no number parsing or validation happens on
        /// read.
        /// </summary>
        [FieldTrimAttribute(TrimMode.Both)]
        [FieldQuotedAttribute('"', QuoteMode.OptionalForRead, MultilineMode.AllowForRead)]
        public string CommissionEarned;

        [FieldTrimAttribute(TrimMode.Both)]
        [FieldQuotedAttribute('"', QuoteMode.OptionalForRead, MultilineMode.AllowForRead)]
        public string CurrentListPrice;
    }
}
