/*
 * Holds a vendor's name, type, currency and alias link, and caches whether the sales table has any
 * rows for it. UpdateAliases rebuilds the list of vendors whose Alias points at this one and then
 * re-queries the sales check. HasSalesRecords runs that query only until it succeeds once, and
 * AddedSalesRecords lets callers set the cached answer without a query. Both queries go through
 * Program.CurPublisher's connection.
 */
using System.Collections.Generic;
using System.Data.SQLite;
using System;

namespace TrackerBox
{
    public class Vendor
    {
        public const int VENDOR_TYPE_ANY = -1;
        public const int VENDOR_TYPE_RETAIL = 0;
        public const int VENDOR_TYPE_PUBLISHER = 1;
        public const int VENDOR_TYPE_ALIAS = 2;

        /// <summary>
        /// Names for VendorType values: an aggregator is a head vendor that related vendors are
        /// aliased to.
        /// </summary>
        public static class eVendorType
        {
            public const int Aggregator = VENDOR_TYPE_ALIAS;
        }
 
        private string mName;
        private int mId = 0;
        private int mType = VENDOR_TYPE_RETAIL;
        private int mAlias = 0;
        private string mCurrency;
   
        public string Name
        {
            get { return mName; }
            set { mName = value; }
        }

        public int ID
        {
            get { return mId; }
            set { mId = value; }
        }

        public int Alias
        {
            get { return mAlias; }
            set { mAlias = value; }
        }

        public int VendorType
        {
            get { return mType; }
            set { mType = value; }
        }

        public string Currency
        {
            get { return mCurrency; }
            set { mCurrency = value; }
        }

        public List<Vendor> AliasedVendors = new List<Vendor>();

        public void UpdateAliases(List<Vendor> vendors)
        {
            AliasedVendors.Clear();
            // An ID of 0 leaves the list empty, which also keeps vendors with Alias 0 from being
            // collected.
            if (mId == 0) return;

            foreach (Vendor vendor in vendors)
            {
                if (vendor != this && vendor.Alias == mId)
                {
                    AliasedVendors.Add(vendor);
                }
            }

            // Runs on every call, even when the result was already cached.
            CheckHasSalesRecords();
        }

        private bool salesRecordsChecked = false;
        private bool mHasSalesRecords = false;

        /// <summary>
        /// Marks the cache as checked and true without touching the database.
        /// </summary>
        public void AddedSalesRecords()
        {
            salesRecordsChecked = true;
            mHasSalesRecords = true;
        }

        private void CheckHasSalesRecords()
        {
            SQLiteCommand cmd = Program.CurPublisher.Connection.CreateCommand();
            cmd.CommandText = "select count(*) from sales where vendor_id = " + ID;
            try
            {
                int count = Convert.ToInt32(cmd.ExecuteScalar());
                // Only ever sets the flag to true, so a count of 0 leaves any earlier true value
                // in place.
                if (count > 0) mHasSalesRecords = true;

                salesRecordsChecked = true;
            }
            catch (Exception ex)
            {
                // On failure salesRecordsChecked stays false, so the next HasSalesRecords read
                // queries again.
                Program.HandleException(ex, "Checking Sales Records for Vendor " + Name + "(" + ID + ")");
            }
            finally
            {
                cmd.Dispose();
            }
        }

        public bool HasSalesRecords
        {
            get
            {
                if (salesRecordsChecked) return mHasSalesRecords;

                CheckHasSalesRecords();

                return mHasSalesRecords;
            }
        }

    }
}
