/*
 * Defines the tab-separated monthly report row read by FileHelpers. The engine fills the private
 * fields in their declared order, one per column; the public properties only wrap those fields,
 * and their order has no effect on parsing. The first line and last three lines are skipped and
 * blank lines are ignored.
 */
using System;
using FileHelpers;

namespace TrackerBox
{
	/// <summary>
	/// Represents an Apple Monthly CSV report (V1)
	/// </summary>
	[IgnoreFirst(1)]
	[IgnoreLast(3)]
	[IgnoreEmptyLines()]
	[DelimitedRecord("\t")]
	public sealed class CSVAppleMonthlyV1
	{
		/// <summary>
		/// Dates use the pattern M/d/yyyy, so month comes before day and either may have one or two
		/// digits; a date in another order fails conversion.
		/// </summary>
		[FieldConverter(ConverterKind.Date, "M/d/yyyy")]
		DateTime mBeginDate;
		[FieldConverter(ConverterKind.Date, "M/d/yyyy")]
		DateTime mEndDate;
		/// <summary>
		/// UPC, ISBN and the other identifiers stay text, keeping any leading zeros.
		/// </summary>
		string mUPC;
		string mISBN;
		string mVendorID;
		/// <summary>
		/// Units is parsed as an integer and the money columns as decimal, so those cells must hold
		/// numbers.
		/// </summary>
		int mUnits;
		decimal mPartnerShare;
		decimal mTotalIncome;
		string mCurrency;
		string mTransactionType;
		string mAppleID;
		string mAuthor;
		string mTitle;
		string mPublisher;
		string mGrid;
		string mProductTypeID;
		string mISAN;
		string mCountryCode;
		string mPreOrder;
		string mPromoCode;
		decimal mCustomerPrice;
		string mCustomerCurrency;
		
		public DateTime BeginDate
		{
			get { return mBeginDate; } set { mBeginDate = value; }
		}
		public DateTime EndDate
		{
			get { return mEndDate; } set { mEndDate = value; }
		}
		public string UPC
		{
			get { return mUPC; } set { mUPC = value; }
		}
		public string ISBN
		{
			get { return mISBN; } set { mISBN = value; }
		}
		public string VendorID
		{
			get { return mVendorID; } set { mVendorID = value; }
		}
		public int Units
		{
			get { return mUnits; } set { mUnits = value; }
		}
		public decimal PartnerShare
		{
			get { return mPartnerShare; } set { mPartnerShare = value; }
		}
		public decimal TotalIncome
		{
			get { return mTotalIncome; } set { mTotalIncome = value; }
		}
		public string Currency
		{
			get { return mCurrency; } set { mCurrency = value; }
		}
		public string TransactionType
		{
			get { return mTransactionType; } set { mTransactionType = value; }
		}
		public string AppleID
		{
			get { return mAppleID; } set { mAppleID = value; }
		}
		public string Author
		{
			get { return mAuthor; } set { mAuthor = value; }
		}
		public string Title
		{
			get { return mTitle; } set { mTitle = value; }
		}
		public string Publisher
		{
			get { return mPublisher; } set { mPublisher = value; }
		}
		public string Grid
		{
			get { return mGrid; } set { mGrid = value; }
		}
		public string ProductTypeID
		{
			get { return mProductTypeID; } set { mProductTypeID = value; }
		}
		public string ISAN
		{
			get { return mISAN; } set { mISAN = value; }
		}
		public string CountryCode
		{
			get { return mCountryCode; } set { mCountryCode = value; }
		}
		public string PreOrder
		{
			get { return mPreOrder; } set { mPreOrder = value; }
		}
		public string PromoCode
		{
			get { return mPromoCode; } set { mPromoCode = value; }
		}
		public decimal CustomerPrice
		{
			get { return mCustomerPrice; } set { mCustomerPrice = value; }
		}
		public string CustomerCurrency
		{
			get { return mCustomerCurrency; } set { mCustomerCurrency = value; }
		}
	}
}
