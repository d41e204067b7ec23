/*
 * Defines one comma-separated report row for FileHelpers, which fills the private fields from the
 * columns in declaration order after skipping the header line. Properties only wrap the fields.
 * Text columns may be quoted and span lines, while the period dates are kept as trimmed strings
 * rather than parsed. The unit counts, revenue and share figures are taken as given, with no
 * arithmetic done here.
 */
using FileHelpers;

namespace TrackerBox
{
	/// <summary>
	/// Represents a Draft2Digital CSV report (V1)
	/// </summary>
	[IgnoreFirst(1)]
	[DelimitedRecord(",")]
	public sealed class CSVDraft2DigitalV1
	{
		/// <summary>
		/// The period dates are not converted, so any date format in the file is accepted and
		/// interpreting it is left to the code that reads the record.
		/// </summary>
		[FieldTrim(TrimMode.Both)]
		string mStartDate;
		[FieldTrim(TrimMode.Both)]
		string mEndDate;

		[FieldTrim(TrimMode.Both)]
		[FieldQuoted('"', QuoteMode.OptionalForRead, MultilineMode.AllowForRead)]
		string mPublisher;

		/// <summary>
		/// TitleID has no trim or quote handling, so the raw cell text is stored.
		/// </summary>
		string mTitleID;

		[FieldTrim(TrimMode.Both)]
		[FieldQuoted('"', QuoteMode.OptionalForRead, MultilineMode.AllowForRead)]
		string mTitle;

		[FieldTrim(TrimMode.Both)]
		[FieldQuoted('"', QuoteMode.OptionalForRead, MultilineMode.AllowForRead)]
		string mAuthor;

		[FieldTrim(TrimMode.Both)]
		[FieldQuoted('"', QuoteMode.OptionalForRead, MultilineMode.AllowForRead)]
		string mVendor;

		[FieldTrim(TrimMode.Both)]
		[FieldQuoted('"', QuoteMode.OptionalForRead, MultilineMode.AllowForRead)]
		string mVendorOutlet;

		[FieldTrim(TrimMode.Both)]
		[FieldQuoted('"', QuoteMode.OptionalForRead, MultilineMode.AllowForRead)]
		string mCountry;

		/// <summary>
		/// The unit counts may be quoted; they are unquoted and trimmed before integer conversion,
		/// and NetUnitSales is read from the file rather than computed from sold minus returned.
		/// </summary>
		[FieldTrim(TrimMode.Both)]
		[FieldQuoted('"', QuoteMode.OptionalForRead, MultilineMode.AllowForRead)]
		int mUnitsSold;

		[FieldTrim(TrimMode.Both)]
		[FieldQuoted('"', QuoteMode.OptionalForRead, MultilineMode.AllowForRead)]
		int mUnitsReturned;

		[FieldTrim(TrimMode.Both)]
		[FieldQuoted('"', QuoteMode.OptionalForRead, MultilineMode.AllowForRead)]
		int mNetUnitSales;

		/// <summary>
		/// ListPrice, OfferPrice and ChannelFees are trimmed but not quote-aware, so a quoted value
		/// here keeps its quote characters and cannot convert to decimal.
		/// </summary>
		[FieldTrim(TrimMode.Both)]
		decimal mListPrice;

		[FieldTrim(TrimMode.Both)]
		[FieldQuoted('"', QuoteMode.OptionalForRead, MultilineMode.AllowForRead)]
		string mCurrency;

		[FieldTrim(TrimMode.Both)]
		decimal mOfferPrice;

		/// <summary>
		/// RoyaltyPct is a double while the money fields are decimal.
		/// </summary>
		[FieldTrim(TrimMode.Both)]
		double mRoyaltyPct;

		[FieldTrim(TrimMode.Both)]
		decimal mChannelFees;

		/// <summary>
		/// From here to the end the fields have neither trimming nor quote handling, so these cells
		/// must be bare numbers.
		/// </summary>
		decimal mChannelRevenue;

		decimal mExtendedChannelRevenue;

		decimal mChannelShare;

		decimal mD2DShare;

		decimal mPublisherShare;

		decimal mPublisherShareUSDEst;

		public string StartDate
		{
			get { return mStartDate; } set { mStartDate = value; }
		}
		public string EndDate
		{
			get { return mEndDate; } set { mEndDate = value; }
		}
		public string Publisher
		{
			get { return mPublisher; } set { mPublisher = value; }
		}
		public string TitleID
		{
			get { return mTitleID; } set { mTitleID = value; }
		}
		public string Title
		{
			get { return mTitle; } set { mTitle = value; }
		}
		public string Author
		{
			get { return mAuthor; } set { mAuthor = value; }
		}
		public string Vendor
		{
			get { return mVendor; } set { mVendor = value; }
		}
		public string VendorOutlet
		{
			get { return mVendorOutlet; } set { mVendorOutlet = value; }
		}
		public string Country
		{
			get { return mCountry; } set { mCountry = value; }
		}
		public int UnitsSold
		{
			get { return mUnitsSold; } set { mUnitsSold = value; }
		}
		public int UnitsReturned
		{
			get { return mUnitsReturned; } set { mUnitsReturned = value; }
		}
		public int NetUnitSales
		{
			get { return mNetUnitSales; } set { mNetUnitSales = value; }
		}
		public decimal ListPrice
		{
			get { return mListPrice; } set { mListPrice = value; }
		}
		public string Currency
		{
			get { return mCurrency; } set { mCurrency = value; }
		}
		public decimal OfferPrice
		{
			get { return mOfferPrice; } set { mOfferPrice = value; }
		}
		public double RoyaltyPct
		{
			get { return mRoyaltyPct; } set { mRoyaltyPct = value; }
		}
		public decimal ChannelFees
		{
			get { return mChannelFees; } set { mChannelFees = value; }
		}
		public decimal ChannelRevenue
		{
			get { return mChannelRevenue; } set { mChannelRevenue = value; }
		}
		public decimal ExtendedChannelRevenue
		{
			get { return mExtendedChannelRevenue; } set { mExtendedChannelRevenue = value; }
		}
		public decimal ChannelShare
		{
			get { return mChannelShare; } set { mChannelShare = value; }
		}
		public decimal D2DShare
		{
			get { return mD2DShare; } set { mD2DShare = value; }
		}
		public decimal PublisherShare
		{
			get { return mPublisherShare; } set { mPublisherShare = value; }
		}
		public decimal PublisherShareUSDEst
		{
			get { return mPublisherShareUSDEst; } set { mPublisherShareUSDEst = value; }
		}
	}
}
