/*
 * Defines a tab-separated sales row for FileHelpers: the private fields receive the columns in
 * declaration order and the properties wrap them. Only the header line is skipped; unlike the
 * monthly layout, no trailing or blank lines are dropped.
 */
using System;
using FileHelpers;

namespace TrackerBox
{
	[IgnoreFirst(1)]
	[DelimitedRecord("\t")]
	public sealed class CSVAppleV1
	{
		string mTitle;
		string mAuthor;
		/// <summary>
		/// Units is an integer and PublisherProceeds and CustomerPrice are decimal, so these cells
		/// must hold numbers for the row to convert.
		/// </summary>
		int mUnits;
		decimal mPublisherProceeds;

		string mCurrency;

		decimal mCustomerPrice;

		string mCustomerCurrency;

		string mCountryCode;

		string mProductTypeID;

		string mPreOrder;

		string mPromoCode;

		/// <summary>
		/// Identifiers are kept as text, so leading zeros and non-numeric codes survive.
		/// </summary>
		string mISBN;

		string mAppleID;

		string mVendorID;
		string mVendorOfferCode;

		/// <summary>
		/// BeginDate and EndDate come late in this layout and use M/d/yyyy, so month precedes day
		/// and either may have one or two digits.
		/// </summary>
		[FieldConverter(ConverterKind.Date, "M/d/yyyy")]
		DateTime mBeginDate;
		[FieldConverter(ConverterKind.Date, "M/d/yyyy")]
		DateTime mEndDate;

		string mPublisher;

		string mImprint;

		/// <summary>
		/// No field is marked optional, so every row must supply all columns, Version included.
		/// </summary>
		string mVersion;
		
		public string Title
		{
			get { return mTitle; } set { mTitle = value; }
		}
		public string Author
		{
			get { return mAuthor; } set { mAuthor = value; }
		}
		public int Units
		{
			get { return mUnits; } set { mUnits = value; }
		}
		public decimal PublisherProceeds
		{
			get { return mPublisherProceeds; } set { mPublisherProceeds = value; }
		}
		public string Currency
		{
			get { return mCurrency; } set { mCurrency = value; }
		}
		public decimal CustomerPrice
		{
			get { return mCustomerPrice; } set { mCustomerPrice = value; }
		}
		public string CustomerCurrency
		{
			get { return mCustomerCurrency; } set { mCustomerCurrency = value; }
		}
		public string CountryCode
		{
			get { return mCountryCode; } set { mCountryCode = value; }
		}
		public string ProductTypeID
		{
			get { return mProductTypeID; } set { mProductTypeID = value; }
		}
		public string PreOrder
		{
			get { return mPreOrder; } set { mPreOrder = value; }
		}
		public string PromoCode
		{
			get { return mPromoCode; } set { mPromoCode = value; }
		}
		public string ISBN
		{
			get { return mISBN; } set { mISBN = value; }
		}
		public string AppleID
		{
			get { return mAppleID; } set { mAppleID = value; }
		}
		public string VendorID
		{
			get { return mVendorID; } set { mVendorID = value; }
		}

		public string VendorOfferCode
		{
			get { return mVendorOfferCode; } set { mVendorOfferCode = value; }
		}

		public DateTime BeginDate
		{
			get { return mBeginDate; } set { mBeginDate = value; }
		}

		public DateTime EndDate
		{
			get { return mEndDate; } set { mEndDate = value; }
		}
		public string Publisher
		{
			get { return mPublisher; } set { mPublisher = value; }
		}
		public string Imprint
		{
			get { return mImprint; } set { mImprint = value; }
		}

		public string Version
		{
			get { return mVersion; } set { mVersion = value; }
		}
	}
}
