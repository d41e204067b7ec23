/*
 * Holds one sales row for a title from a vendor, built either from a SQLite query result or from
 * individual values, and classifies that row into a transaction type. The type is derived lazily
 * from the royalty-rate text, the income and the unit counts the first time it is read, and then
 * cached. Those fields must therefore be set before TransactionType is first read. IsSameRecord
 * compares two records by their identifying fields, ignoring quantities and income.
 */
using System;
using System.Linq;
using System.Text;
using System.Data.SQLite;

namespace TrackerBox
{
    public class SalesRecord
    {
        public int RecordId { get; set; }

        private int mTitleId = 0;
		public int TitleID
		{
			get { return mTitleId; }
			set { mTitleId = value; }
		}

        public int AuthorId { get; set; }

        private int mFormatId = 0;
		public int FormatId
		{
			get { return mFormatId; }
			set { mFormatId = value; }
		}

		private int mVendorId = 0;
		public int VendorID
		{
			get { return mVendorId; }
			set { mVendorId = value; }
		}

		/// <summary>
		/// The string setters here turn null into an empty string, so VBID, ISBN, Currency and
		/// RoyaltyRate never hold null through their setters.
		/// </summary>
		private String mVBID = "";
		public String VBID
		{
			get { return mVBID; }
			set { mVBID = value == null ? "" : value; }
		}

        private String mISBN = "";
        public String ISBN
        {
            get { return mISBN; }
            set { mISBN = value == null ? "" : value; }
        }

		private DateTime mSalesDate = DateTime.MinValue;
		public DateTime SalesDate
		{
			get { return mSalesDate; }
			set { mSalesDate = value; }
		}

		private int mUnitsSold = 0;
		public int UnitsSold
		{
			get { return mUnitsSold; }
			set { mUnitsSold = value; }
		}

		private int mUnitsRefunded = 0;
		public int UnitsRefunded
		{
			get { return mUnitsRefunded; }
			set { mUnitsRefunded = value; }
		}

		private int mNetUnits = 0;
		public int NetUnitsSold
		{
			get { return mNetUnits; }
			set { mNetUnits = value; }
		}

		private decimal mNetIncome = 0;
		public decimal NetIncome
		{
			get { return mNetIncome; }
			set { mNetIncome = value; }
		}

        /// <summary>
        /// Currency starts as USD, but assigning null makes it empty, not USD.
        /// </summary>
        private String mCurrency = "USD";
		public String Currency
		{
			get { return mCurrency; }
			set { mCurrency = value == null ? "" : value; }
		}

		private String mRoyaltyRate = "";
		public String RoyaltyRate
		{
			get { return mRoyaltyRate; }
			set { mRoyaltyRate = value == null ? "" : value; }
		}

        public int AuthorAliasID { get; set; }
        public int TitleAliasID { get; set; }

        /// <summary>
        /// Empty means not yet classified, and the TransactionType getter fills it on the next
        /// read. The constants below are the only values the setter keeps.
        /// </summary>
        private String mTransactionType = "";
        public const String SaleMatchBook = "Sale: MatchBook";
        public const String SaleCountdown = "Sale: Kindle Countdown";
        public const String Sale = "Sale";
        public const String Borrow = "Borrow";
        public const string KENP = "Pages Read";
        public const String FreePriceMatch = "Free: Price Match";
        public const String FreePromotion = "Free: Promotion";
        public const String Free = "Free";
        public const String Bounty = "Bounty";
        
        public String TransactionType
        {
            get
            {
                if (mTransactionType != "")
                {
                    return mTransactionType;
                }

                // The checks run in this order and the first match wins. A rate containing KOLL or
                // Borrow is a borrow even if it also mentions pages read, and all royalty-rate
                // labels are tested before any look at the money.
                if (mRoyaltyRate.Contains("KOLL") || mRoyaltyRate.Contains(Borrow))
                {
                    mTransactionType = Borrow;
                }
                else if (mRoyaltyRate == Bounty)
                {
                    mTransactionType = Bounty;
                }
                else if (mRoyaltyRate == "MatchBook")
                {
                    mTransactionType = SaleMatchBook;
                }
                else if (mRoyaltyRate.Contains("KENP") || mRoyaltyRate.Contains(KENP))
                {
                    mTransactionType = KENP;
                }
                else if (mRoyaltyRate == "Kindle Countdown Deals")
                {
                    mTransactionType = SaleCountdown;
                }
                else if (mRoyaltyRate == "Free - Price Match")
                {
                    mTransactionType = FreePriceMatch;
                }
                else if (mRoyaltyRate == "Free - Promotion")
                {
                    mTransactionType = FreePromotion;
                }
                else if ((NetIncome < 0) || (NetIncome > 0) || (UnitsRefunded > 0 && UnitsSold == UnitsRefunded))
                {
                    mTransactionType = Sale;
                }
                else
                {
                    mTransactionType = Free;
                }

                return mTransactionType;
            }
            set
            {
                switch (value)
                {
                    case Borrow:
                    case SaleMatchBook:
                    case KENP:
                    case SaleCountdown:
                    case FreePriceMatch:
                    case FreePromotion:
                    case Sale:
                    case Free:
                    case Bounty:
                        mTransactionType = value;
                        break;
                    // An unrecognised value clears the cache. Reading the getter in the condition
                    // below then derives and caches the type from RoyaltyRate and the amounts.
                    default:
                        mTransactionType = "";
                        if (TransactionType == null || TransactionType == null)
                        {
                            mTransactionType = "";
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Reads every column by name, so the query must return all of them. trans_type is assigned
        /// last so that, when it holds an unrecognised value, the derivation sees the royalty rate,
        /// income and units already loaded.
        /// </summary>
        public SalesRecord(SQLiteDataReader dr)
        {
            RecordId = dr.GetInt32(dr.GetOrdinal("id"));
            TitleID = dr.GetInt32(dr.GetOrdinal("title_id"));
            AuthorId = dr.GetInt32(dr.GetOrdinal("author_id"));
            VendorID = dr.GetInt32(dr.GetOrdinal("vendor_id"));
            VBID = dr.GetString(dr.GetOrdinal("vbid"));
            ISBN = dr.GetString(dr.GetOrdinal("isbn"));
            SalesDate = dr.GetDateTime(dr.GetOrdinal("date"));
            UnitsSold = dr.GetInt32(dr.GetOrdinal("units_sold"));
            UnitsRefunded = dr.GetInt32(dr.GetOrdinal("units_returned"));
            NetUnitsSold = dr.GetInt32(dr.GetOrdinal("net_units_sold"));
            NetIncome = dr.GetDecimal(dr.GetOrdinal("net_income"));
            Currency = dr.GetString(dr.GetOrdinal("income_currency"));
            RoyaltyRate = dr.GetString(dr.GetOrdinal("royalty_rate"));
            FormatId = dr.GetInt32(dr.GetOrdinal("format_id"));
            AuthorAliasID = dr.GetInt32(dr.GetOrdinal("author_alias"));
            TitleAliasID = dr.GetInt32(dr.GetOrdinal("title_alias"));
            TransactionType = dr.GetString(dr.GetOrdinal("trans_type"));
        }

        /// <summary>
        /// Unlike the reader constructor, this sets RecordId to Publisher.RNF, and AuthorId and the
        /// alias IDs stay 0.
        /// </summary>
        public SalesRecord(int titleid, int vendorid, String vbid, String isbn,
		DateTime date, int unitsSold, int unitsReturned, int netUnits,
		decimal netIncome, String currency, String royaltyRate, int formatId, String transactionType = "")
        {
            if(transactionType == null)
            {
                transactionType = "";
            }

            RecordId = Publisher.RNF;
            TitleID = titleid;
            VendorID = vendorid;
            VBID = vbid;
            ISBN = isbn;
            SalesDate = date;
            UnitsSold = unitsSold;
            UnitsRefunded = unitsReturned;
            NetUnitsSold = netUnits;
            NetIncome = netIncome;
            Currency = currency;
            RoyaltyRate = royaltyRate;
            FormatId = formatId;
            // Written to the field directly, so a nonempty string is kept as given even if it is
            // not one of the constants. An empty one is classified by the getter read on the next
            // line.
            mTransactionType = transactionType;
            var temp = TransactionType;
        }

        /// <summary>
        /// Two records match when date, title, vendor, VBID, ISBN, currency, royalty rate and
        /// format are equal, whatever their units, income or record IDs. Their transaction types
        /// must also agree, except that Free and Sale count as equal, since the same row can
        /// classify either way depending on its income.
        /// </summary>
        public Boolean IsSameRecord(SalesRecord sr)
        {
            if (SalesDate == sr.SalesDate && TitleID == sr.TitleID && VendorID == sr.VendorID && VBID == sr.VBID && ISBN == sr.ISBN && Currency == sr.Currency && RoyaltyRate == sr.RoyaltyRate && FormatId == sr.FormatId)
            {
                if (TransactionType == sr.TransactionType || (TransactionType == Free && sr.TransactionType == Sale) || (TransactionType == Sale && sr.TransactionType == Free))
                {
                    return true;
                }
            }

            return false;
        }
    }
}
