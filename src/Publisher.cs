/*
 * Keeps one SQLite publisher database open at a time: it opens or creates the file, upgrades older
 * schemas step by step, and caches vendors, authors, titles and edition types in memory. It also
 * reads and writes sales, editions, saved filters and a skip list. Open and Create attach the
 * settings store to the connection, write the 'open' flag, then fill the four caches; most lookups
 * search those caches, and adding a vendor, author or title reloads the matching cache before the
 * cached object is returned. Several commands are prepared once and reused, so ResetCommands must
 * drop them whenever the connection is replaced. Sales rows carry alias columns that copy the
 * alias ids of vendors, authors and titles, rewritten when those aliases are committed, and bulk
 * writes can share one transaction between BeginImport and EndImport.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Data.SQLite;
using System.IO;
using System.Data;
using System.Data.Common;

using Telerik.WinControls.Data;

namespace TrackerBox
{
    /// <summary>
    /// Only one connection is held at a time; Open and Create close a previous one first, and the
    /// finalizer calls Close, which writes the 'open' flag back as false when a connection is still
    /// set.
    /// </summary>
    class Publisher
    {
        /// <summary>
        /// Names seeded into edition_types by CreateEditionTypesTable in this order;
        /// LoadEditionTypes maps them to their table ids in both directions.
        /// </summary>
        public static string EDITION_ELECTRONIC     = "Electronic";
        public static string EDITION_POD            = "POD";
        public static string EDITION_HARDCOVER      = "Hardcover";
        public static string EDITION_TRADE_PAPER    = "Trade Paper";
        public static string EDITION_MASS_MARKET    = "Mass Market Paper";
        public static string EDITION_AUDIOBOOK      = "Audiobook";


        /// <summary>
        /// Settings store for the open file; it holds the schema version, the 'open' flag and other
        /// per-file values read and written through its Get and Write calls.
        /// </summary>
        public Settings PubSettings
        {
            get { return mSettings; }
        }

        public string FileName
        {
            get { return mFileName; }
        }
        /// <summary>
        /// Path of the current file; Open sets it before checking that the file exists, Close and
        /// the cancel and exception paths of Open reset it to empty, and Upgrade copies this path
        /// to make its backup.
        /// </summary>
        private string mFileName = "";

        /// <summary>
        /// Created unattached; it reads or writes the file only after AttachToOpenConnection is
        /// called in Open or Create.
        /// </summary>
        private Settings mSettings = new Settings("");

        /// <summary>
        /// Schema version written into new files; Open calls Upgrade when the stored version is
        /// below it, and the final Upgrade step writes this value.
        /// </summary>
        private const int mCurDBVersion = 73;

        /// <summary>
        /// Cached vendors in name order, rebuilt by LoadVendors; FindVendor, GetVendor and
        /// SetDefaultVendorAliases search only this list, so direct table changes stay invisible
        /// until the next reload.
        /// </summary>
        private List<Vendor> mVendors = new List<Vendor>();

        /// <summary>
        /// Cached authors in name order, with the id 0 default author moved to the front by
        /// LoadAuthors.
        /// </summary>
        private List<Author> mAuthors = new List<Author>();
        /// <summary>
        /// Cached titles in name order, preceded by a '(None)' entry with id 0 that LoadTitles adds
        /// in memory only.
        /// </summary>
        private List<Title> mTitles = new List<Title>();

        /// <summary>
        /// Edition types by id and by name; LoadEditionTypes puts an extra 'Unknown' entry under id
        /// 0 into both maps before reading the table.
        /// </summary>
        private Dictionary<int, string> mEditionTypes = new Dictionary<int, string>();
        private Dictionary<string, int> mEditionTypesRev = new Dictionary<string, int>();

        private SQLiteConnection mConnection;
        public SQLiteConnection Connection
        {
            get { return mConnection; }
        }
        /// <summary>
        /// Set by BeginImport and cleared by EndImport after its commit; null between imports.
        /// </summary>
        private SQLiteTransaction mBeginImportTransaction = null;
        /// <summary>
        /// Mirrors the 'open' flag stored in the file: true while this instance holds it, false
        /// after Close.
        /// </summary>
        private bool mOpen = false;


        /// <summary>
        /// Lazily prepared commands tied to mConnection; each is built on first use by its method
        /// and reused with new parameter values, and ResetCommands sets them back to null.
        /// </summary>
        private SQLiteCommand mAddVendorCommand = null;
        /// <summary>
        /// Whether the vendors table had an alias column when LoadVendors last read it; AddVendor
        /// chooses its insert statement from this flag.
        /// </summary>
        private bool mVendorAliasColumn = true;
        private SQLiteCommand mAddAuthorCommand = null;
        private SQLiteCommand mAddTitleCommand = null;
        /// <summary>
        /// Shared by the three vbid-and-isbn edition lookups; MakeGetEditionCommand builds it once.
        /// </summary>
        private SQLiteCommand mGetEditionCmd;
        private SQLiteCommand mGetEditionsCmd = null;

        /// <summary>
        /// Null until first use; GetSavedFilters, GetSavedFilter and AddSavedFilter call
        /// LoadSavedFilters while it is still null.
        /// </summary>
        private List<SavedFilter> mSavedFilters;
        /// <summary>
        /// Optional listeners raised after a filter row is deleted or saved and after the list
        /// gains or loses a filter; each is null-checked before the call.
        /// </summary>
        public Action<SavedFilter> OnFilterRemoved;
        public Action<SavedFilter> OnFilterUpdated;
        public Action OnFilterListChanged;

        /// <summary>
        /// Lazily prepared sales commands for the duplicate check, the insert and the partial
        /// update that UpdateSalesRecord uses.
        /// </summary>
        private SQLiteCommand mSalesRecExistsCmd = null;
        private SQLiteCommand mInsertSalesRecCmd = null;
        private SQLiteCommand mUpdateSalesCmd = null;

        /// <summary>
        /// Null until SkipList is first read, then kept for the life of the instance.
        /// </summary>
        private List<string> mSkipList = null;

        /// <summary>
        /// Record-not-found marker: SalesRecordExists returns it when no row matches, and
        /// UpdateSalesRecord and ForceUpdateSalesRecord compare RecordId against it to choose
        /// between insert and update.
        /// </summary>
        public static int RNF = -1;

        ~Publisher()
        {
            Close();
        }

        /// <summary>
        /// Dropping the commands makes the next call of each add, get or update method rebuild its
        /// command on the current connection; VerifyConnectionState and Close call this when the
        /// connection is reopened or closed.
        /// </summary>
        public void ResetCommands()
        {
            mAddAuthorCommand = null;
            mAddVendorCommand = null;
            mAddTitleCommand = null;
            mInsertSalesRecCmd = null;
            mUpdateSalesCmd = null;
            mSalesRecExistsCmd = null;
            mGetEditionCmd = null;
            mGetEditionsCmd = null;
        }

        /// <summary>
        /// Returns true only for an existing, non-broken connection. A broken one is closed, its
        /// cached commands are dropped and it is reopened, yet false is still returned, so the
        /// caller abandons the current step and only later calls go ahead.
        /// </summary>
        public bool VerifyConnectionState()
        {
            if (mConnection == null)
            {
                return false;
            }
            if ((mConnection != null) && (mConnection.State == ConnectionState.Broken))
            {
                mConnection.Close();
                // Commands made on the broken session are dropped between close and reopen so none
                // of them is reused on the new one.
                ResetCommands();
                mConnection.Open();
                return false;
            }

            return true;
        }

        /**
         * beginImport
         * 
         * Called to create a transaction before a series of database insert/update
         * operations. Normally, the transaction time includes syncing the new data
         * to the database file. When all updates are done, call endImport and the 
         * transaction will be committed, which will cause it to be synced to the
         * db file.
         */
        public bool BeginImport()
        {
            try
            {
                mBeginImportTransaction = mConnection.BeginTransaction();
            }
            catch (Exception e)
            {
                // The error goes to the application handler and false is returned;
                // UpdateSalesRecords then writes nothing from its batch.
                Program.HandleException(e, "Trying to create a transaction");
                return false;
            }

            return (mBeginImportTransaction != null);
        }

        /**
         * endImport
         * 
         * Call this to end the transaction started by beginImport, and cause the db
         * to be synced to the db file.
         */
        public void EndImport()
        {
            // Requires a transaction from a successful BeginImport; the field is cleared so the
            // next BeginImport starts a new one.
            mBeginImportTransaction.Commit();
            mBeginImportTransaction = null;
        }

        /**
         * Open
         * 
         * Open the database file at the specified path. If the file is not a database
         * file, or is corrupt, this function will fail.
         */
        public bool Open(string fileName)
        {
            // An already open file is closed first, which writes its 'open' flag as false and
            // drops the cached commands.
            if (mConnection != null)
                Close();

            try
            {
                // The path is stored before the existence check, so for a missing file Open
                // returns false with FileName still holding that path.
                mFileName = fileName;

                if (File.Exists(fileName) == false)
                {
                    return false;
                }

                mConnection = new SQLiteConnection("Data Source=" + fileName);
                mConnection.Open();

                // Settings must be attached before the 'open' flag and the version can be read
                // from this file.
                mSettings.AttachToOpenConnection(mConnection);

                // The stored flag is read with the in-memory flag as default; true means another
                // instance holds the file or an earlier session never ran Close, and the user
                // decides whether to go on.
                if (mSettings.GetBool("open", mOpen))
                {
                    if (Program.MainForm.ShowMessageBox("This TrackerBox database appears to be open in another instance of TrackerBox. If you are sure that it is not open somewhere else, click OK to continue. Otherwise, click Cancel and then close the database wherever else it may be open.", "TrackerBox Database File Conflict", MessageBoxButtons.OKCancel) == DialogResult.Cancel)
                    {
                        // On Cancel the open is undone in reverse order, leaving the instance with
                        // no connection and an empty FileName.
                        mSettings.CloseSettingsConnection();
                        mConnection.Close();
                        mConnection = null;
                        mFileName = "";
                        return false;
                    }
                }
                // Writing true here makes a second instance that opens the same file see the
                // conflict prompt above.
                mOpen = true;
                mSettings.WriteSetting("open", mOpen);

                mSettings.GetString("type", "TrackerBox Publisher File");
                // A file with no stored version reads as 0, so every upgrade step runs.
                int version = mSettings.GetInt("version", 0);
                if (version < mCurDBVersion)
                {
                    Upgrade();
                }

                // The caches are filled only after any upgrade, so they read the upgraded tables.
                LoadVendors();
                LoadAuthors();
                LoadTitles();
                LoadEditionTypes();
            }
            catch (Exception e)
            {
                // Any exception, including one from Upgrade or a cache load, closes the
                // connection, reports the file name with the error and clears FileName, so Open
                // returns false with no connection held.
                if (mConnection != null)
                    mConnection.Close();
                mConnection = null;
                Program.HandleException(e, fileName);
                mFileName = "";
                return false;
            }

            return true;
        }

        /**
         * Create
         * 
         * Create a new database file with the specified path.
         */
        public bool Create(string fileName)
        {
            if (mConnection != null)
                Close();

            // CreateFile makes the empty database file before the connection opens it.
            SQLiteConnection.CreateFile(fileName);
            mConnection = new SQLiteConnection("Data Source=" + fileName);
            mConnection.Open();
            mFileName = fileName;

            // Each setup step returns false on failure, and Create stops at the first failing step
            // and returns false.
            if (mSettings.AttachToOpenConnection(mConnection) == false)
            {
                return false;
            }

            if (CreateVendorsTable() == false)
            {
                return false;
            }

            if (CreateTitlesTable() == false)
            {
                return false;
            }

            if (CreateSalesTable() == false)
            {
                return false;
            }

            if (CreateAuthorsTable() == false)
            {
                return false;
            }

            if (CreateEditionTypesTable() == false)
            {
                return false;
            }

            if (CreateEditionsTable() == false)
            {
                return false;
            }

            if (CreateSkipListTable() == false)
            {
                return false;
            }

            if (CreateFiltersTable() == false)
            {
                return false;
            }

            mSettings.CreateSetting("GooglePlayIncomeColumn", true.ToString());
            // Storing the current version means a later Open of this file skips Upgrade.
            mSettings.CreateSetting("version", mCurDBVersion.ToString());
            mOpen = true;
            // Stored as true at once, so another instance opening the new file gets the conflict
            // prompt.
            mSettings.CreateSetting("open", mOpen.ToString());

            LoadVendors();
            LoadAuthors();
            LoadTitles();
            LoadEditionTypes();
            // Runs after LoadVendors so GetVendor can see the existing vendors; on a new file it
            // inserts each default head vendor.
            CreateDefaultVendorAliases();

            return true;
        }

        private int GetVersion()
        {
            return mSettings.GetInt("version", 0);
        }

        private void WriteNewVersionNumber(int version)
        {
            mSettings.WriteSetting("version", version);
        }

        /// <summary>
        /// Brings a file up to mCurDBVersion in steps. Each block runs when the stored version is
        /// below its threshold and then writes that threshold, so a file at version 20 skips the
        /// blocks for 7, 8, 19 and 20 and starts with the ISBN step. From the version 31 block on,
        /// a step writes its number only when its helper returns true, yet the later blocks still
        /// run and can write a higher number.
        /// </summary>
        private void Upgrade()
        {
            // The backup name carries the version being upgraded from: a file at version 28 is
            // copied to its own path plus '.v28.bak', replacing any earlier copy of that name.
            int OldVersion = mSettings.GetInt("version", 0);

            // Make a back-up of the current file before updating.
            File.Copy(mFileName, mFileName + ".v" + OldVersion + ".bak", true);


            // Files below version 7 gain the edition types table and a type column on editions
            // defaulting to 1; editions sold by vendors whose lowercased name contains one fixed
            // substring are then set to type 2.
            if (mSettings.GetInt("version", 0) < 7)
            {
                CreateEditionTypesTable();
                AddColumnToTable("editions", "type INTEGER DEFAULT 1");
                // Vendors are loaded here because Open calls Upgrade before its own LoadVendors.
                LoadVendors();
                foreach (Vendor vendor in mVendors)
                {
                    if (vendor.Name.ToLower().Contains("createspace"))
                    {
                        GiveVendorEditionsNewType(vendor.ID, 2);
                    }
                }
                mSettings.WriteSetting("version", 7);
            }
            if (mSettings.GetInt("version", 0) < 8)
            {
                // Adds the skip list table; if the CREATE fails because the table exists, the
                // error is reported but version 8 is still written.
                CreateSkipListTable();
                mSettings.WriteSetting("version", 8);
            }
            if (mSettings.GetInt("version", 0) < 19)
            {
                // Sales rows gain format_id, filled from the editions that share their vbid, isbn
                // and title id; rows left at 0 are handled by the next step.
                AddColumnToTable("sales", "format_id INTEGER DEFAULT 0");
                UpdateSalesTableWithFormatID();
                mSettings.WriteSetting("version", 19);
            }
            if (mSettings.GetInt("version", 0) < 20)
            {
                // Creates editions for sales still at format 0 and stamps their format.
                AddMissingEditions();
                mSettings.WriteSetting("version", 20);
            }
            if (mSettings.GetInt("version", 0) < 22)
            {
                // Normalizes ISBN text in editions and sales together; version 22 is written
                // whatever the outcome, because that method reports nothing back.
                FixISBN();
                mSettings.WriteSetting("version", 22);
            }
            if (mSettings.GetInt("version", 0) < 28)
            {
                // The new alias columns start at 0; title aliases are then copied from titles,
                // while author aliases start as each row's own author id.
                AddColumnToTable("authors", "alias INTEGER NOT NULL DEFAULT 0");
                AddColumnToTable("sales", "author_alias INTEGER NOT NULL DEFAULT 0");
                AddColumnToTable("sales", "title_alias INTEGER NOT NULL DEFAULT 0");

                UpdateSalesTableWithTitleAliases();
                UpgradeSalesTableAuthorAliasFirstTime();
                mSettings.WriteSetting("version", 28);
            }

            // The helper sits after && so it runs only while the version is below the threshold;
            // when it returns false the threshold is not written.
            if (mSettings.GetInt("version", 0) < 31
                && (FixCreateSpace() == true)
                )
            {
                mSettings.WriteSetting("version", 31);
            }

            if (mSettings.GetInt("version", 0) < 32
                && (FixLightningSource() == true)
                )
            {
                mSettings.WriteSetting("version", 32);
            }

            if (mSettings.GetInt("version", 0) < 33
                && (FixNookPressUSDVendor() == true)
                )
            {
                mSettings.WriteSetting("version", 33);
            }

            if (mSettings.GetInt("version", 0) < 50
                && (AddTransactionTypeColumn() == true)
                )
            {
                mSettings.WriteSetting("version", 50);
            }

            // Once the vendor alias columns exist, vendors are reloaded so LoadVendors sees the
            // new column and AddVendor's insert includes alias, and then the default head vendors
            // are created.
            if (mSettings.GetInt("version", 0) < 52
                && (AddVendorAliasColumns() == true)
                )
            {
                LoadVendors();
                CreateDefaultVendorAliases();
                mSettings.WriteSetting("version", 52);
            }

            if (mSettings.GetInt("version", 0) < 65
                && CreateFiltersTable() == true
                )
            {
                mSettings.WriteSetting("version", 65);
            }

            // Renames one fixed vendor; RenameVendor returns true even when no row has the old
            // name, so version 68 is written unless the statement itself fails.
            if (GetVersion() < 68
                && (RenameVendor("NOOK Press: US", "Barnes & Noble Press") == true)
                )
            {
                WriteNewVersionNumber(68);
            }

            // The last step is keyed to mCurDBVersion rather than a literal and writes that
            // constant when the title split and merge succeed.
            if (GetVersion() < mCurDBVersion
                 && (FixKoboOverdrive() == true)
               )
            {
                WriteNewVersionNumber(mCurDBVersion);
            }
        }

        /// <summary>
        /// Adds vendor_alias to sales and alias to vendors, then seeds vendor_alias with each row's
        /// own vendor id. ALTER fails on a column that already exists, so a file that already has
        /// either column returns false here and the version 52 block skips its body.
        /// </summary>
        private bool AddVendorAliasColumns()
        {
            if (false == AddColumnToTable("sales", "vendor_alias INTEGER NOT NULL DEFAULT 0"))
            {
                return false;
            }

            if (false == AddColumnToTable("vendors", "alias  INTEGER NOT NULL DEFAULT 0"))
            {
                return false;
            }

            UpgradeSalesTableVendorAliasFirstTime();
            return true;
        }

        /// <summary>
        /// Adds trans_type and classifies existing sales from their royalty_rate labels and
        /// amounts. The label-specific updates run first, and the last two touch only rows that are
        /// still empty, so the order of the statements sets precedence.
        /// </summary>
        private bool AddTransactionTypeColumn()
        {
            // The ALTER result is ignored, so the classification runs even when the column already
            // exists.
            AddColumnToTable("sales", "trans_type TEXT DEFAULT ''");

            SQLiteCommand cmd = mConnection.CreateCommand();
            // Each statement overwrites trans_type for the rows that its royalty_rate pattern or
            // exact label matches; LIKE with % on both sides matches the text anywhere in the
            // value.
            cmd.CommandText = "update sales set trans_type = 'Borrow' where royalty_rate like '%KOLL%'";
            try
            {
                cmd.ExecuteNonQuery();

                cmd.CommandText = "update sales set trans_type = 'Sale: MatchBook' where royalty_rate = 'MatchBook'";
                cmd.ExecuteNonQuery();

                cmd.CommandText = "update sales set trans_type = 'Pages Read' where royalty_rate like '%KENP%'";
                cmd.ExecuteNonQuery();

                cmd.CommandText = "update sales set trans_type = 'Sale: Kindle Countdown' where royalty_rate = 'Kindle Countdown Deals'";
                cmd.ExecuteNonQuery();

                cmd.CommandText = "update sales set trans_type = 'Free: Price Match' where royalty_rate = 'Free - Price Match'";
                cmd.ExecuteNonQuery();

                cmd.CommandText = "update sales set trans_type = 'Free: Promotion' where royalty_rate = 'Free - Promotion'";
                cmd.ExecuteNonQuery();

                // Among unclassified rows, non-zero income makes a sale, and so does a full
                // refund: 3 sold and 3 returned with zero income qualifies, while 0 sold and 0
                // returned fails the units_returned > 0 test.
                cmd.CommandText = "update sales set trans_type = 'Sale' where (net_income <> 0 or (units_returned > 0 and units_sold = units_returned)) and trans_type = ''";
                cmd.ExecuteNonQuery();

                // Anything still empty, such as a zero-income row with no returns, becomes 'Free'.
                cmd.CommandText = "update sales set trans_type = 'Free' where trans_type = ''";
                cmd.ExecuteNonQuery();
            }
            catch (Exception e)
            {
                // The error text is shown with the failing statement as the caption; returning
                // false leaves version 50 unwritten.
                Program.MainForm.ShowMessageBox(e.ToString(), cmd.CommandText, MessageBoxButtons.OK);
                return false;
            }
            return true;
        }

        private bool FixGoogleIncomeIssues()
        {
            if (HasGooglePlayRecords())
            {
                if (Program.MainForm.ShowMessageBox(
                    "Your publisher file has records from Google Play.\n" +
                    "These records used income data from a column that Google\n" +
                    "only fills in after you have been paid. This means that, until\n" +
                    "you are paid, any records in this state will show as FREE,\n" +
                    "instead of as a paid sale.\n" +
                    "\n" +
                    "This update allows you to choose to use the data from the\n" +
                    "'Publisher Revenue' column. Using this column (the new Default)\n" +
                    "means that you will not have to wait until you are paid to import\n" +
                    "your sales data. Also, it will report the income in the currency in\n" +
                    "which the sale was made, and not the currency in which you were paid.\n" +
                    "\n" +
                    "If you would like to switch to using the 'Publisher Revenue' data,\n" +
                    "TrackerBox will need to delete your existing sales records for Google Play,\n" +
                    "and you will need to re-import them. If you are not sure what you would like\n" +
                    "to do, click 'NO' below. You can switch, later, from the Preferences.\n\n" +
                    "Switch to using the 'Publisher Revenue' column and erase the existing\n" +
                    "Google Play records?", "Switch Google Play Income Column?", MessageBoxButtons.YesNo) == DialogResult.Yes)
                {
                    mSettings.CreateSetting("GooglePlayIncomeColumn", true.ToString());
                    DeleteGooglePlayRecords();
                }
                else
                {
                    mSettings.CreateSetting("GooglePlayIncomeColumn", false.ToString());
                }
            }
            else
            {
                mSettings.CreateSetting("GooglePlayIncomeColumn", true.ToString());
            }

            return true;
        }

        /// <summary>
        /// Renames one vendor, then sets format_id 2 on the sales of another fixed vendor and type
        /// 2 on editions whose vbid appears in that vendor's sales. The edition update matches on
        /// vbid alone, so it reaches editions of that vbid under any title. Any failing statement
        /// makes the method return false.
        /// </summary>
        private bool FixNookPressUSDVendor()
        {
            SQLiteCommand cmd = mConnection.CreateCommand();
            cmd.CommandText = "update vendors set name = 'NOOK Press: US' where name = 'NOOK Press: USD'";
            try
            {
                cmd.ExecuteNonQuery();

                cmd.CommandText = "update sales set format_id=2 where vendor_id in (select id from vendors where name = 'LS-United States')";
                cmd.ExecuteNonQuery();

                cmd.CommandText = "update editions set type=2 where vbid in (select distinct vbid from sales inner join vendors on sales.vendor_id = vendors.id where vendors.name = 'LS-United States')";
                cmd.ExecuteNonQuery();
            }
            catch
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Renames one vendor; with no row of that name nothing changes and true is returned.
        /// </summary>
        private bool FixLightningSource()
        {
            SQLiteCommand cmd = mConnection.CreateCommand();
            cmd.CommandText = "update vendors set name = 'LS-United States' where name = 'Lightning Source'";
            try
            {
                cmd.ExecuteNonQuery();
            }
            catch
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Splits titles whose names contain a fixed parenthesized marker. For a name 'Foo ' +
        /// marker + 'Bar)', the title becomes 'Foo', and each of its sales gets royalty_rate marker
        /// + 'Bar)' and moves to a fixed vendor in that sale's currency. Titles that then share a
        /// name are merged by ConsolidateTitles.
        /// </summary>
        private bool FixKoboOverdrive()
        {
            // This probably won't handle well any published works with standalone titles that end in parentheses,
            // but I think none of our users are doing that - hopefully. And, if so, feel free to alias the
            // 'standalone' title back together.

            LoadTitles(); // We will be updating the titles.
            LoadVendors(); // We will be adding vendors.


            SQLiteCommand cmd = mConnection.CreateCommand();
            // Reads a title's sales to get each row's id and currency; the currency picks which
            // vendor the row moves to.
            cmd.CommandText = "select id, title_id, vendor_id, income_currency from sales where title_id=@title_id";
            cmd.Parameters.Add(new SQLiteParameter("@title_id"));

            SQLiteCommand updateCmd = mConnection.CreateCommand();
            updateCmd.CommandText = "update sales set vendor_id=@vendor_id, royalty_rate=@suffix where id=@recordId";
            updateCmd.Parameters.Add(new SQLiteParameter("@vendor_id"));
            updateCmd.Parameters.Add(new SQLiteParameter("@suffix"));
            updateCmd.Parameters.Add(new SQLiteParameter("@recordId"));

            SQLiteCommand updateTitleCmd = mConnection.CreateCommand();
            updateTitleCmd.CommandText = "update titles set name=@name where id=@id";
            updateTitleCmd.Parameters.Add(new SQLiteParameter("@name"));
            updateTitleCmd.Parameters.Add(new SQLiteParameter("@id"));

            bool res = true;

            SQLiteDataReader reader = null;

            // The title renames and sales moves are committed when ConsolidateTitles reports
            // success and rolled back otherwise.
            SQLiteTransaction trans = mConnection.BeginTransaction();
            try
            {
                foreach (Title title in mTitles)
                {
                    if (title.Name.Contains(("(Overdrive: ")))
                    {
                        // Only the first occurrence of the marker counts: everything from it
                        // onward becomes the suffix, and the trimmed text before it becomes the
                        // name.
                        String overdriveSuffix = title.Name.Substring(title.Name.IndexOf("(Overdrive: "));
                        // The cached Title is renamed in place, so mTitles already holds the new
                        // name before the table update below.
                        title.Name = (title.Name.Substring(0, title.Name.IndexOf("(Overdrive: "))).Trim();

                        cmd.Parameters["@title_id"].Value = title.ID;

                        // The reader stays open while updateCmd runs for each row on the same
                        // connection.
                        reader = cmd.ExecuteReader();

                        while (reader.Read())
                        {
                            String saleCurrency = reader.GetString(3);
                            // GetVendor may insert the vendor and reload mVendors; the loop walks
                            // mTitles, so that reload does not disturb it.
                            Vendor newVendor = GetVendor("Kobo: Overdrive", saleCurrency, Vendor.VENDOR_TYPE_ANY);

                            updateCmd.Parameters["@vendor_id"].Value = newVendor.ID;
                            updateCmd.Parameters["@suffix"].Value = overdriveSuffix;
                            updateCmd.Parameters["@recordId"].Value = reader["id"];
                            updateCmd.ExecuteNonQuery();
                        }
                        // Closing and nulling the reader here leaves the finally block to close
                        // only a reader that an exception left open.
                        reader.Close();
                        reader = null;

                        updateTitleCmd.Parameters["@name"].Value = title.Name;
                        updateTitleCmd.Parameters["@id"].Value = title.ID;

                        updateTitleCmd.ExecuteNonQuery();
                    }
                }

                // Merging runs after every title is renamed, so names that are now equal sit next
                // to each other in its ordered scan.
                res = ConsolidateTitles();
            }
            catch (Exception e)
            {
                Program.HandleException(e, cmd.ToString());
                res = false;
            }
            finally
            {
                if (reader != null)
                {
                    reader.Close();
                }
                if (res)
                {
                    trans.Commit();
                }
                else
                {
                    trans.Rollback();
                }
            }

            return res;
        }

        /// <summary>
        /// Merges titles that Title.IsSameTitle treats as equal. Rows come ordered by name then id,
        /// and lastTitle changes only on a mismatch, so each later match in a run is compared with,
        /// and folded into, the first one. If titles 4, 9 and 12 share a name and match, the sales
        /// and editions of 9 and 12 move to 4 and rows 9 and 12 are deleted.
        /// </summary>
        private bool ConsolidateTitles()
        {
            SQLiteCommand cmd = mConnection.CreateCommand();
            cmd.CommandText = "select * from titles order by name, id";

            SQLiteCommand updateSalesCmd = mConnection.CreateCommand();
            updateSalesCmd.CommandText = "update sales set title_id=@newid where title_id=@title_id";
            updateSalesCmd.Parameters.Add(new SQLiteParameter("@newid"));
            updateSalesCmd.Parameters.Add(new SQLiteParameter("@title_id"));

            SQLiteCommand updateEditionCmd = mConnection.CreateCommand();
            updateEditionCmd.CommandText = "update editions set title_id=@newid where title_id=@title_id";
            updateEditionCmd.Parameters.Add(new SQLiteParameter("@newid"));
            updateEditionCmd.Parameters.Add(new SQLiteParameter("@title_id"));

            SQLiteCommand deleteCmd = mConnection.CreateCommand();
            deleteCmd.CommandText = "delete from titles where id=@title_id";
            deleteCmd.Parameters.Add(new SQLiteParameter("@title_id"));

            bool res = true;
            SQLiteDataReader reader = null;

            // mTitles is not reloaded here; merged ids stay in the cache until the next
            // LoadTitles, which Open runs after Upgrade.
            SQLiteTransaction trans = mConnection.BeginTransaction();
            Title lastTitle = null;
            try
            {
                reader = cmd.ExecuteReader();

                while (reader.Read())
                {
                    Title title = new Title(reader);
                    if (lastTitle != null && lastTitle.IsSameTitle(title))
                    {
                        // Sales and editions are repointed before the duplicate row is deleted, so
                        // no row is left holding an id that no longer exists.
                        updateSalesCmd.Parameters["@newid"].Value = lastTitle.ID;
                        updateSalesCmd.Parameters["@title_id"].Value = title.ID;
                        updateSalesCmd.ExecuteNonQuery();

                        updateEditionCmd.Parameters["@newid"].Value = lastTitle.ID;
                        updateEditionCmd.Parameters["@title_id"].Value = title.ID;
                        updateEditionCmd.ExecuteNonQuery();

                        deleteCmd.Parameters["@title_id"].Value = title.ID;
                        deleteCmd.ExecuteNonQuery();
                    }
                    else
                    {
                        // A non-matching title starts a new run and becomes the target for the
                        // rows that follow it.
                        lastTitle = title;
                    }
                }
            }
            catch (Exception e)
            {
                Program.HandleException(e, cmd.ToString());
                res = false;
            }
            finally
            {
                if (reader != null)
                {
                    reader.Close();
                }
                if (res)
                {
                    trans.Commit();
                }
                else
                {
                    trans.Rollback();
                }
            }

            return res;
        }

        /// <summary>
        /// Splits the USD vendor with a fixed base name into one vendor per distinct royalty_rate
        /// channel, named from the base name, ': ' and the channel. It moves each channel's sales,
        /// sets their currency and then deletes the base vendor, all in one transaction.
        /// </summary>
        private bool FixCreateSpace()
        {
            // Vendors are reloaded so FindVendor sees the current table during Upgrade.
            LoadVendors();

            Vendor cs = FindVendor("CreateSpace", "USD");
            // With no such vendor there is nothing to split, which counts as success and lets
            // version 31 be written.
            if (cs == null)
            {
                return true;
            }

            SQLiteCommand updateCmd = Connection.CreateCommand();
            // The base vendor id is written into the command text, while the new vendor, currency
            // and channel are bound per row.
            updateCmd.CommandText = "update sales set vendor_id = @newVendor, income_currency = @newCurrency where vendor_id = " + cs.ID + " and royalty_rate = @channel";
            updateCmd.Parameters.Add(new SQLiteParameter("@newVendor"));
            updateCmd.Parameters.Add(new SQLiteParameter("@newCurrency"));
            updateCmd.Parameters.Add(new SQLiteParameter("@channel"));

            SQLiteCommand channelsCmd = Connection.CreateCommand();
            channelsCmd.CommandText = "select distinct royalty_rate from sales where vendor_id = " + cs.ID;

            SQLiteDataReader reader = null;
            SQLiteTransaction trans = Connection.BeginTransaction();
            bool res = true;
            try
            {
                reader = channelsCmd.ExecuteReader();
                while (reader.Read())
                {
                    string channel = reader.GetString(0);
                    string currency = "USD";

                    // The channel's last three characters pick the currency: a channel ending in
                    // 'GBP' or 'EUR' uses that code, and any other keeps USD. A channel shorter
                    // than three characters makes Substring throw, which rolls the whole step
                    // back.
                    string postfix = channel.Substring(channel.Length - 3, 3);
                    if (postfix == "GBP" || postfix == "EUR")
                    {
                        currency = postfix;
                    }

                    // Finds or inserts the channel vendor in the chosen currency; an insert
                    // reloads mVendors, which is not being walked here.
                    Vendor vendor = GetVendor("CreateSpace: " + channel, currency);

                    updateCmd.Parameters["@newVendor"].Value = vendor.ID;
                    updateCmd.Parameters["@newCurrency"].Value = vendor.Currency;
                    updateCmd.Parameters["@channel"].Value = channel;

                    updateCmd.ExecuteNonQuery();
                }

                // The delete takes no parameters, so the old ones are cleared before the command
                // is reused.
                updateCmd.Parameters.Clear();
                updateCmd.CommandText = "delete from vendors where id = " + cs.ID;

                updateCmd.ExecuteNonQuery();
            }
            catch (Exception e)
            {
                Program.HandleException(e, updateCmd.CommandText);
                res = false;
            }
            finally
            {
                if (reader != null)
                {
                    reader.Close();
                }
                if (res)
                {
                    trans.Commit();
                }
                else
                {
                    trans.Rollback();
                }
            }

            return res;
        }

        /// <summary>
        /// Rewrites each distinct non-empty ISBN found in editions through Utils.FormatISBN and
        /// applies the same old-to-new pair to sales, so the two tables still match on isbn. Sales
        /// ISBNs with no edition row are not visited, and the method returns no success or failure.
        /// </summary>
        private void FixISBN()
        {
            SQLiteCommand cmd = mConnection.CreateCommand();

            SQLiteCommand updateEditionsCmd = mConnection.CreateCommand();
            updateEditionsCmd.CommandText = "update editions set isbn=@newisbn where isbn=@oldisbn";
            updateEditionsCmd.Parameters.Add(new SQLiteParameter("@newisbn"));
            updateEditionsCmd.Parameters.Add(new SQLiteParameter("@oldisbn"));

            SQLiteCommand updateSalesCmd = mConnection.CreateCommand();
            updateSalesCmd.CommandText = "update sales set isbn=@newisbn where isbn=@oldisbn";
            updateSalesCmd.Parameters.Add(new SQLiteParameter("@newisbn"));
            updateSalesCmd.Parameters.Add(new SQLiteParameter("@oldisbn"));

            SQLiteDataReader reader = null;
            SQLiteTransaction trans = mConnection.BeginTransaction();
            bool res = true;
            try
            {
                cmd.CommandText = "select distinct isbn from editions";
                reader = cmd.ExecuteReader();
                while (reader.Read())
                {
                    string isbn = reader.GetString(0);
                    // Empty ISBNs are left as they are.
                    if (isbn != "")
                    {
                        updateEditionsCmd.Parameters["@oldisbn"].Value = isbn;
                        updateEditionsCmd.Parameters["@newisbn"].Value = Utils.FormatISBN(isbn);
                        updateEditionsCmd.ExecuteNonQuery();

                        updateSalesCmd.Parameters["@oldisbn"].Value = isbn;
                        updateSalesCmd.Parameters["@newisbn"].Value = Utils.FormatISBN(isbn);
                        updateSalesCmd.ExecuteNonQuery();
                    }
                }
            }
            catch
            {
                res = false;
            }
            finally
            {
                if (reader != null)
                {
                    reader.Close();
                }
            }

            // The commit or rollback waits until the finally block above has closed the reader.
            if (res)
            {
                trans.Commit();
            }
            else
            {
                trans.Rollback();
            }
        }

        /// <summary>
        /// Retypes every edition that shares a vbid and isbn pair with this vendor's sales, one
        /// CommitEdition call at a time; errors are reported but not returned.
        /// </summary>
        private void GiveVendorEditionsNewType(int vendorId, int newType)
        {
            // Here, we're just gonna loop through all the unique editions sold by the vendor, and give them the new type
            // e.g. any createspace editions get POD.

            SQLiteCommand cmd = mConnection.CreateCommand();

            SQLiteDataReader reader = null;
            try
            {
                cmd.CommandText = "select distinct vbid, isbn from sales where vendor_id=@vendor_id";
                cmd.Parameters.Add(new SQLiteParameter("@vendor_id", vendorId));
                reader = cmd.ExecuteReader();

                while (reader.Read())
                {
                    // GetEditions matches on vbid and isbn alone, so editions of that pair under
                    // other titles are retyped too.
                    List<Edition> editions = GetEditions(reader.GetString(0), reader.GetString(1));
                    foreach (Edition ed in editions)
                    {
                        ed.Type = newType;
                        CommitEdition(ed);
                    }
                }
            }
            catch (Exception e)
            {
                Program.HandleException(e, cmd.CommandText);
            }
            finally
            {
                if (reader != null)
                {
                    reader.Close();
                }
            }
        }

        /// <summary>
        /// Copies each edition's type onto the sales rows with the same vbid, isbn and title id, in
        /// one transaction. Sales with no matching edition keep format_id 0, which
        /// AddMissingEditions later selects.
        /// </summary>
        public void UpdateSalesTableWithFormatID()
        {
            string sEditionsCmd = "select * from editions";
            SQLiteCommand cmd = mConnection.CreateCommand();
            cmd.CommandText = sEditionsCmd;

            SQLiteTransaction trans = mConnection.BeginTransaction();
            bool res = true;
            SQLiteDataReader reader = null;
            try
            {
                string sUpdateSalesCmd = "update sales set format_id=@format where vbid=@vbid and isbn=@isbn and title_id=@title_id";
                SQLiteCommand updateCmd = mConnection.CreateCommand();

                updateCmd.CommandText = sUpdateSalesCmd;
                updateCmd.Parameters.Add(new SQLiteParameter("@format"));
                updateCmd.Parameters.Add(new SQLiteParameter("@vbid"));
                updateCmd.Parameters.Add(new SQLiteParameter("@isbn"));
                updateCmd.Parameters.Add(new SQLiteParameter("@title_id"));

                reader = cmd.ExecuteReader();
                while (reader.Read())
                {
                    string vbid = reader.GetString(reader.GetOrdinal("vbid"));
                    string isbn = reader.GetString(reader.GetOrdinal("isbn"));
                    int type = reader.GetInt32(reader.GetOrdinal("type"));
                    int titleId = reader.GetInt32(reader.GetOrdinal("title_id"));

                    updateCmd.Parameters["@format"].Value = type;
                    updateCmd.Parameters["@vbid"].Value = vbid;
                    updateCmd.Parameters["@isbn"].Value = isbn;
                    updateCmd.Parameters["@title_id"].Value = titleId;

                    updateCmd.ExecuteNonQuery();
                }
            }
            catch (Exception e)
            {
                Program.WriteException(e);
                res = false;
            }
            finally
            {
                reader.Close();
                if (res)
                {
                    trans.Commit();
                }
                else
                {
                    trans.Rollback();
                }
            }
        }

        /// <summary>
        /// Recomputes author_alias and title_alias on all sales rows from the tables; vendor_alias
        /// is left as it is.
        /// </summary>
        public void UpdateSalesTableAliases()
        {
            UpdateSalesTableWithAuthorAliases();
            UpdateSalesTableWithTitleAliases();
        }

        /// <summary>
        /// Two passes give each sales row the id of the title it is grouped under: first the
        /// title's alias is copied, then rows left at 0 take their own title id. A title 7 aliased
        /// to 3 gives 3, and an unaliased title 7 gives 7.
        /// </summary>
        private void UpdateSalesTableWithTitleAliases()
        {
            try
            {
                SQLiteCommand cmd = mConnection.CreateCommand();
                cmd.CommandText = "update sales set title_alias = (select titles.alias from titles where titles.id=sales.title_id)";
                cmd.ExecuteNonQuery();

                cmd.CommandText = "update sales set title_alias = title_id where title_alias = 0";
                cmd.ExecuteNonQuery();
            }
            catch (Exception e)
            {
                Program.WriteException(e);
            }
        }
        /// <summary>
        /// Same two passes for authors, inside a transaction; CommitAuthorAliasChanges runs this
        /// after saving author aliases.
        /// </summary>
        private void UpdateSalesTableWithAuthorAliases()
        {
            try
            {
                SQLiteCommand cmd = mConnection.CreateCommand();
                SQLiteTransaction trans = mConnection.BeginTransaction();
                cmd.CommandText = "update sales set author_alias = (select authors.alias from authors where authors.id=sales.author_id)";
                cmd.ExecuteNonQuery();

                cmd.CommandText = "update sales set author_alias = author_id where author_alias = 0";
                cmd.ExecuteNonQuery();
                trans.Commit();
            }
            catch (Exception e)
            {
                Program.WriteException(e);
            }
        }

        /// <summary>
        /// Same two passes for vendors; CommitVendorAliasChanges runs this after saving vendor
        /// aliases.
        /// </summary>
        private void UpdateSalesTableWithVendorAliases()
        {
            try
            {
                SQLiteCommand cmd = mConnection.CreateCommand();
                SQLiteTransaction trans = mConnection.BeginTransaction();
                cmd.CommandText = "update sales set vendor_alias = (select vendors.alias from vendors where vendors.id=sales.vendor_id)";
                cmd.ExecuteNonQuery();

                cmd.CommandText = "update sales set vendor_alias = vendor_id where vendor_alias = 0";
                cmd.ExecuteNonQuery();
                trans.Commit();
            }
            catch (Exception e)
            {
                Program.WriteException(e);
            }
        }

        /// <summary>
        /// Right after vendor_alias is added every row holds 0, so each row is pointed at its own
        /// vendor id, the value the two-pass rule gives an unaliased vendor.
        /// </summary>
        private void UpgradeSalesTableVendorAliasFirstTime()
        {
            try
            {
                SQLiteCommand cmd = mConnection.CreateCommand();
                cmd.CommandText = "update sales set vendor_alias = vendor_id";
                cmd.ExecuteNonQuery();
            }
            catch (Exception e)
            {
                Program.WriteException(e);
            }
        }

        /// <summary>
        /// Same seeding for author_alias when that column is added.
        /// </summary>
        private void UpgradeSalesTableAuthorAliasFirstTime()
        {
            try
            {
                SQLiteCommand cmd = mConnection.CreateCommand();
                cmd.CommandText = "update sales set author_alias = author_id";
                cmd.ExecuteNonQuery();
            }
            catch (Exception e)
            {
                Program.WriteException(e);
            }
        }

        /// <summary>
        /// Creates editions for sales still at format 0 and writes the chosen type back to those
        /// sales. The type is borrowed from the same vbid and isbn under a related title: the head
        /// title when this title has an alias, otherwise the first title aliased to this one,
        /// otherwise 0.
        /// </summary>
        public void AddMissingEditions()
        {
            // The inner join drops sales whose title id has no row in titles, such as 0, the id of
            // the in-memory '(None)' title.
            string sSalesCmd = "SELECT distinct title_id, vendor_id, vbid, isbn, author_id, titles.alias FROM sales inner join titles on sales.title_id=titles.id where format_id=0";
            SQLiteCommand cmd = mConnection.CreateCommand();
            cmd.CommandText = sSalesCmd;

            SQLiteTransaction trans = mConnection.BeginTransaction();
            bool res = true;
            SQLiteDataReader reader = null;
            try
            {
                string sUpdateSalesCmd = "update sales set format_id=@format where vbid=@vbid and isbn=@isbn and title_id=@title_id";
                SQLiteCommand updateCmd = mConnection.CreateCommand();

                updateCmd.CommandText = sUpdateSalesCmd;
                updateCmd.Parameters.Add(new SQLiteParameter("@format"));
                updateCmd.Parameters.Add(new SQLiteParameter("@vbid"));
                updateCmd.Parameters.Add(new SQLiteParameter("@isbn"));
                updateCmd.Parameters.Add(new SQLiteParameter("@title_id"));

                reader = cmd.ExecuteReader();
                while (reader.Read())
                {
                    int titleId = reader.GetInt32(reader.GetOrdinal("title_id"));
                    int vendorId = reader.GetInt32(reader.GetOrdinal("vendor_id"));
                    string vbid = reader.GetString(reader.GetOrdinal("vbid"));
                    string isbn = reader.GetString(reader.GetOrdinal("isbn"));
                    int alias = reader.GetInt32(reader.GetOrdinal("alias"));

                    // Type 0 is the 'Unknown' id in the edition type maps, and it is kept when no
                    // related edition is found.
                    int type = 0;

                    if (alias != 0)
                    {
                        Edition existingEdition = GetEdition(vbid, isbn, alias); // assume the correct format
                        if (existingEdition != null)
                        {
                            type = existingEdition.Type;
                        }
                    }
                    else
                    {
                        List<Title> aliasedTitles = GetAliasedTitles(titleId);
                        if (aliasedTitles != null && aliasedTitles.Count > 0)
                        {
                            Edition aliasedTitleEdition = GetEdition(vbid, isbn, aliasedTitles[0].ID);
                            if (aliasedTitleEdition != null)
                            {
                                type = aliasedTitleEdition.Type;
                            }
                        }
                    }

                    // AddEdition returns the existing edition when one already matches, so nothing
                    // is duplicated, and it inserts nothing when both vbid and isbn are empty; the
                    // sales update below runs in both cases.
                    AddEdition(titleId, vbid, isbn, type);

                    updateCmd.Parameters["@format"].Value = type;
                    updateCmd.Parameters["@vbid"].Value = vbid;
                    updateCmd.Parameters["@isbn"].Value = isbn;
                    updateCmd.Parameters["@title_id"].Value = titleId;

                    // Updates every sales row with this vbid, isbn and title id, not only those
                    // read by this pass.
                    updateCmd.ExecuteNonQuery();
                }
            }
            catch (Exception e)
            {
                Program.WriteException(e);
                trans.Rollback();
                res = false;
            }
            finally
            {
                reader.Close();
                if (res)
                {
                    trans.Commit();
                }
            }
        }

        /// <summary>
        /// Returns titles whose alias points at titleId, read from the table rather than the cache;
        /// an empty list means nothing is aliased to it. A read error is reported and the rows read
        /// so far are returned.
        /// </summary>
        private List<Title> GetAliasedTitles(int titleId)
        {
            List<Title> list = new List<Title>();

            string sCmd = "select * from titles where alias=@title_id";
            SQLiteCommand cmd = mConnection.CreateCommand();
            cmd.CommandText = sCmd;
            cmd.Parameters.Add(new SQLiteParameter("@title_id", titleId));

            SQLiteDataReader reader = null;
            try
            {
                reader = cmd.ExecuteReader();
                while (reader.Read())
                {
                    Title title = new Title();
                    title.ID = reader.GetInt32(reader.GetOrdinal("id"));
                    title.Name = reader.GetString(reader.GetOrdinal("name"));
                    title.AuthorId = reader.GetInt32(reader.GetOrdinal("authorid"));
                    title.Alias = reader.GetInt32(reader.GetOrdinal("alias"));
                    list.Add(title);

                }
            }
            catch (Exception e)
            {
                Program.WriteException(e);
            }
            finally
            {
                reader.Close();
            }

            return list;
        }

        /// <summary>
        /// An edition with a negative ID is inserted through AddEdition; any other is treated as
        /// stored and only its type is saved, with update errors ignored and the same object
        /// returned.
        /// </summary>
        private Edition CommitEdition(Edition edition)
        {
            if (edition.ID < 0)
            {
                return AddEdition(edition.TitleID, edition.VBID, edition.ISBN, edition.Type);
            }

            // Else, just save some updated properties, like type.
            try
            {
                string sCommitCmd = "update editions set type = @type where id = @id";
                SQLiteCommand updateCmd = mConnection.CreateCommand();
                updateCmd.CommandText = sCommitCmd;
                updateCmd.Parameters.Add(new SQLiteParameter("@id", edition.ID));
                updateCmd.Parameters.Add(new SQLiteParameter("@type", edition.Type));
                updateCmd.ExecuteNonQuery();
            }
            catch
            {

            }

            return edition;
        }

        /// <summary>
        /// Renames every vendor with exactly the current name; mVendors is not reloaded, and true
        /// is returned even when no row matched.
        /// </summary>
        private bool RenameVendor(string curName, string newName)
        {
            bool result = true;

            SQLiteCommand cmd = mConnection.CreateCommand();
            cmd.CommandText = "update vendors set name=@newname where name=@curname";
            cmd.Parameters.AddWithValue("@newname", newName);
            cmd.Parameters.AddWithValue("@curname", curName);
            try
            {
                cmd.ExecuteNonQuery();
            }
            catch
            {
                result = false;
            }

            return result;
        }

        /// <summary>
        /// Builds 'alter table &lt;table&gt; add &lt;definition&gt;' from the two strings. Any
        /// error, including a column that already exists, comes back only as false, so upgrade
        /// steps can run again on a partly upgraded file.
        /// </summary>
        private bool AddColumnToTable(string tableName, string colDef)
        {
            bool result = true;

            SQLiteCommand cmd = mConnection.CreateCommand();
            cmd.CommandText = "alter table " + tableName + " add " + colDef;
            try
            {
                cmd.ExecuteNonQuery();
            }
            catch
            {
                result = false;
            }

            return result;
        }

        /// <summary>
        /// The schema for new files already has the alias column, so AddVendor's four-column insert
        /// fits a created file.
        /// </summary>
        private bool CreateVendorsTable()
        {
            // A broken connection is reset by VerifyConnectionState, but this step still fails and
            // Create stops.
            if (VerifyConnectionState() == false)
            {
                return false;
            }

            string sCmd = "CREATE TABLE vendors (id INTEGER NOT NULL PRIMARY KEY AUTOINCREMENT," +
                                "name TEXT DEFAULT ''," +
                                "currency_type STRING DEFAULT 'USD'," +
                                "entry_type INTEGER DEFAULT 0," +
                                "alias INTEGER DEFAULT 0)";
            SQLiteCommand addCmd = mConnection.CreateCommand();
            try
            {
                addCmd.CommandText = sCmd;
                addCmd.ExecuteNonQuery();
            }
            catch (Exception e)
            {
                Program.HandleException(e, "Create Vendor Table: " + sCmd);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Titles carry an author id and an alias id; GetTitle(name, authorId) treats name plus
        /// author as the identity.
        /// </summary>
        private bool CreateTitlesTable()
        {
            if (VerifyConnectionState() == false)
            {
                return false;
            }

            string sCmd = "CREATE TABLE titles (id INTEGER NOT NULL PRIMARY KEY AUTOINCREMENT," +
                                "name TEXT DEFAULT ''," +
                                "authorid INTEGER DEFAULT 0," +
                                "alias INTEGER DEFAULT 0)";
            SQLiteCommand addCmd = mConnection.CreateCommand();
            try
            {
                addCmd.CommandText = sCmd;
                addCmd.ExecuteNonQuery();
            }
            catch (Exception e)
            {
                Program.HandleException(e, "Create Titles Table: " + sCmd);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Creates the table and seeds the six standard names. Where the table already exists, the
        /// CREATE fails and the method returns before seeding, so the existing types stay
        /// unchanged.
        /// </summary>
        private bool CreateEditionTypesTable()
        {
            if (VerifyConnectionState() == false)
            {
                return false;
            }

            // The UNIQUE name makes a repeated AddEditionType fail instead of adding a second row.
            string sCmd = "CREATE TABLE edition_types (id INTEGER NOT NULL PRIMARY KEY AUTOINCREMENT," +
                                "name TEXT NOT NULL UNIQUE)";
            SQLiteCommand addCmd = mConnection.CreateCommand();
            try
            {
                addCmd.CommandText = sCmd;
                addCmd.ExecuteNonQuery();
            }
            catch (Exception e)
            {
                Program.HandleException(e, "Create Editions Table: " + sCmd);
                return false;
            }

            AddEditionType(EDITION_ELECTRONIC);
            AddEditionType(EDITION_POD);
            AddEditionType(EDITION_HARDCOVER);
            AddEditionType(EDITION_TRADE_PAPER);
            AddEditionType(EDITION_MASS_MARKET);
            AddEditionType(EDITION_AUDIOBOOK);

            return true;
        }

        /// <summary>
        /// Inserts one type name. A SQLite error, such as the UNIQUE violation from a duplicate,
        /// returns false silently, while other errors are reported. The in-memory maps change only
        /// at the next LoadEditionTypes, which Open and Create call.
        /// </summary>
        public bool AddEditionType(string name)
        {
            if (VerifyConnectionState() == false)
            {
                return false;
            }

            String sCmd = "insert into edition_types (name) values (@name)";
            SQLiteCommand addCmd = mConnection.CreateCommand();
            try
            {
                addCmd.CommandText = sCmd;
                addCmd.Parameters.Add(new SQLiteParameter("@name", name));
                addCmd.ExecuteNonQuery();
            }
            catch (SQLiteException)
            {
                // Swallow constraint exceptions caused by inserting duplicates.
                return false;
            }
            catch (Exception e)
            {
                Program.HandleException(e, sCmd);
                return false;
            }

            return true;
        }

        /// <summary>
        /// One text column per skipped title with no key, so a title can be stored more than once.
        /// </summary>
        private bool CreateSkipListTable()
        {
            if (VerifyConnectionState() == false)
            {
                return false;
            }

            String sCmd = "CREATE TABLE skiplist (title TEXT DEFAULT '')";
            SQLiteCommand addCmd = Connection.CreateCommand();
            try
            {
                addCmd.CommandText = sCmd;
                addCmd.ExecuteNonQuery();
            }
            catch (Exception e)
            {
                Program.HandleException(e, "Create SkipList Table: " + sCmd);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Each row holds a filter name and its serialized text under an autoincrement id, which
        /// SaveFilter copies back into the filter.
        /// </summary>
        private bool CreateFiltersTable()
        {
            if (VerifyConnectionState() == false)
            {
                return false;
            }

            String sCmd = "CREATE TABLE filters (id INTEGER NOT NULL PRIMARY KEY AUTOINCREMENT,name TEXT DEFAULT '',filter TEXT DEFAULT '')";
            SQLiteCommand addCmd = Connection.CreateCommand();
            try
            {
                addCmd.CommandText = sCmd;
                addCmd.ExecuteNonQuery();
            }
            catch (Exception e)
            {
                Program.HandleException(e, "Create Filters Table: " + sCmd);
                return false;
            }

            return true;
        }

        /// <summary>
        /// An edition links a title to a vbid and isbn pair with a type id; the type defaults to 1,
        /// the same default AddEdition uses.
        /// </summary>
        private bool CreateEditionsTable()
        {
            if (VerifyConnectionState() == false)
            {
                return false;
            }

            string sCmd = "CREATE TABLE editions (id INTEGER NOT NULL PRIMARY KEY AUTOINCREMENT," +
                                "title_id INTEGER DEFAULT 0," +
                                "vbid TEXT DEFAULT ''," +
                                "isbn TEXT DEFAULT ''," +
                                "type INTEGER DEFAULT 1)";
            SQLiteCommand addCmd = mConnection.CreateCommand();
            try
            {
                addCmd.CommandText = sCmd;
                addCmd.ExecuteNonQuery();
            }
            catch (Exception e)
            {
                Program.HandleException(e, "Create Editions Table: " + sCmd);
                return false;
            }

            return true;
        }

        /// <summary>
        /// The full sales schema, including every column the upgrades add, so InsertSalesRecord's
        /// column list fits a new file as well as an upgraded one.
        /// </summary>
        private bool CreateSalesTable()
        {
            if (VerifyConnectionState() == false)
            {
                return false;
            }

            string sCmd = "CREATE TABLE sales (id INTEGER NOT NULL PRIMARY KEY AUTOINCREMENT," +
                                "title_id INTEGER DEFAULT 0," +
                                "author_id INTEGER DEFAULT 0," +
                                "vendor_id INTEGER DEFAULT 0," +
                                "vbid TEXT DEFAULT ''," +
                                "isbn TEXT DEFAULT ''," +
                                "date DATETIME," +
                                "units_sold INTEGER DEFAULT 0," +
                                "units_returned INTEGER DEFAULT 0," +
                                "net_units_sold INTEGER DEFAULT 0," +
                                "royalty_rate TEXT DEFAULT ''," +
                                "net_income FLOAT DEFAULT 0.00," +
                                "income_currency STRING DEFAULT 'USD'," +
                                "format_id INTEGER DEFAULT 0," +
                                "author_alias INTEGER NOT NULL DEFAULT 0," +
                                "title_alias INTEGER NOT NULL DEFAULT 0," +
                                "vendor_alias INTEGER NOT NULL DEFAULT 0," +
                               "trans_type TEXT DEFAULT ''" +
                                ")";
            SQLiteCommand addCmd = mConnection.CreateCommand();
            try
            {
                addCmd.CommandText = sCmd;
                addCmd.ExecuteNonQuery();
            }
            catch (Exception e)
            {
                Program.HandleException(e, "Create Sales Table: " + sCmd);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Besides creating the table, inserts a '(Default)' author with the explicit id 0, which
        /// AUTOINCREMENT does not hand out, and LoadAuthors puts that row first.
        /// </summary>
        private bool CreateAuthorsTable()
        {
            if (VerifyConnectionState() == false)
            {
                return false;
            }

            string sCmd = "CREATE TABLE authors (id INTEGER NOT NULL PRIMARY KEY AUTOINCREMENT," +
                                "name TEXT DEFAULT ''," +
                                "alias INTEGER NOT NULL DEFAULT 0)";
            SQLiteCommand addCmd = mConnection.CreateCommand();
            try
            {
                addCmd.CommandText = sCmd;
                addCmd.ExecuteNonQuery();
            }
            catch (Exception e)
            {
                Program.HandleException(e, "Create Authors Table: " + sCmd);
                return false;
            }

            sCmd = "insert into authors(id, name) values (0, '(Default)')";
            try
            {
                addCmd.CommandText = sCmd;
                addCmd.ExecuteNonQuery();
            }
            catch (Exception e)
            {
                Program.HandleException(e, "Insert default author: " + sCmd);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Rebuilds both maps from scratch. The 'Unknown' entry goes in first, so a table row using
        /// id 0 or that name makes Dictionary.Add throw, and the empty catch ends the load there.
        /// </summary>
        private void LoadEditionTypes()
        {
            mEditionTypesRev.Clear();
            mEditionTypes.Clear();

            mEditionTypes.Add(0, "Unknown");
            mEditionTypesRev.Add("Unknown", 0);

            string sCmd = "select * from edition_types";
            SQLiteCommand cmd = mConnection.CreateCommand();
            cmd.CommandText = sCmd;

            SQLiteDataReader reader = null;
            try
            {
                reader = cmd.ExecuteReader();
                while (reader.Read())
                {
                    int id = reader.GetInt32(reader.GetOrdinal("id"));
                    string name = reader.GetString(reader.GetOrdinal("name"));

                    mEditionTypes.Add(id, name);
                    mEditionTypesRev.Add(name, id);
                }
            }
            catch
            {
            }
            finally
            {
                reader.Close();
            }
        }

        private void LoadVendors()
        {
            // The list is cleared in place; arrays returned earlier by GetVendors are copies and
            // keep the old vendors.
            mVendors.Clear();

            string sCmd = "select * from vendors order by name";
            SQLiteCommand cmd = mConnection.CreateCommand();
            cmd.CommandText = sCmd;

            SQLiteDataReader reader = null;
            try
            {
                reader = cmd.ExecuteReader();
                // A file below version 52 has no alias column yet: its vendors keep Alias 0, and
                // AddVendor leaves the column out until the upgrade adds it.
                bool hasAlias = Enumerable.Range(0, reader.FieldCount).Any(i => reader.GetName(i) == "alias");
                // The cached insert command is dropped when the column's presence changes, so
                // AddVendor rebuilds it with the matching column list.
                if (hasAlias != mVendorAliasColumn)
                    mAddVendorCommand = null;
                mVendorAliasColumn = hasAlias;
                while (reader.Read())
                {
                    Vendor vendor = new Vendor();
                    vendor.Name = reader.GetString(reader.GetOrdinal("name"));
                    vendor.ID = reader.GetInt32(reader.GetOrdinal("id"));
                    vendor.VendorType = reader.GetInt32(reader.GetOrdinal("entry_type"));
                    if (hasAlias)
                        vendor.Alias = reader.GetInt32(reader.GetOrdinal("alias"));
                    // A vendor whose currency_type cannot be read as a string, such as a NULL
                    // value, is skipped rather than cached without a currency.
                    try
                    {
                        vendor.Currency = reader.GetString(reader.GetOrdinal("currency_type"));
                    }
                    catch
                    {
                        continue;
                    }
                    mVendors.Add(vendor);
                }
            }
            catch
            {
            }
            finally
            {
                reader.Close();
            }

            // Alias links are rebuilt once the whole list is read: a vendor with Alias 0 gathers
            // its members through UpdateAliases, and a member's own list is emptied.
            foreach (Vendor vendor in mVendors)
            {
                if (vendor.Alias == 0)
                    vendor.UpdateAliases(mVendors);
                else
                    vendor.AliasedVendors.Clear();
            }
        }

        /// <summary>
        /// Exact, case-sensitive match on name and currency; type narrows the match unless
        /// VENDOR_TYPE_ANY is passed. Returns the first match in name order, or null.
        /// </summary>
        public Vendor FindVendor(string name, string currency, int type = Vendor.VENDOR_TYPE_ANY)
        {
            foreach (Vendor vendor in mVendors)
            {
                if (vendor.Name == name && vendor.Currency == currency)
                {
                    if (type == Vendor.VENDOR_TYPE_ANY || vendor.VendorType == type)
                    {
                        return vendor;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Same search as FindVendor, but inserts a vendor when nothing matches and stores an 'any'
        /// request as a retail vendor. With only an X/USD vendor cached, GetVendor("X", "GBP")
        /// inserts X/GBP and returns it.
        /// </summary>
        public Vendor GetVendor(string name, string currency, int type = Vendor.VENDOR_TYPE_ANY)
        {
            foreach (Vendor vendor in mVendors)
            {
                if (vendor.Name == name && vendor.Currency == currency)
                {
                    if (type == Vendor.VENDOR_TYPE_ANY || vendor.VendorType == type)
                    {
                        return vendor;
                    }
                }
            }

            if (type == Vendor.VENDOR_TYPE_ANY)
            {
                type = Vendor.VENDOR_TYPE_RETAIL;
            }
            return AddVendor(name, currency, type);
        }

        /// <summary>
        /// Inserts a vendor and returns the cached object for it: the new id comes from
        /// LastInsertRowId, mVendors is reloaded, and the vendor is looked up by that id. Returns
        /// null when the connection is broken or no row was inserted.
        /// </summary>
        public Vendor AddVendor(string name, string currency, int entryType, int alias = 0)
        {
            if (VerifyConnectionState() == false)
            {
                return null;
            }

            if (mAddVendorCommand == null)
            {
                mAddVendorCommand = mConnection.CreateCommand();
                string sCmd = "insert into vendors (name, currency_type, entry_type, alias) values (@name, @currency_type, @entry_type, @alias)";
                // Without the alias column the three-column insert is used; @alias is still added
                // and set below, but that text does not reference it.
                if (!mVendorAliasColumn)
                    sCmd = "insert into vendors (name, currency_type, entry_type) values (@name, @currency_type, @entry_type)";
                mAddVendorCommand.CommandText = sCmd;
                mAddVendorCommand.Parameters.Add(new SQLiteParameter("@name"));
                mAddVendorCommand.Parameters.Add(new SQLiteParameter("@currency_type"));
                mAddVendorCommand.Parameters.Add(new SQLiteParameter("@entry_type"));
                mAddVendorCommand.Parameters.Add(new SQLiteParameter("@alias"));
            }

            mAddVendorCommand.Parameters["@name"].Value = name;
            mAddVendorCommand.Parameters["@currency_type"].Value = currency;
            mAddVendorCommand.Parameters["@entry_type"].Value = entryType;
            mAddVendorCommand.Parameters["@alias"].Value = alias;

            int vendorId = -1;
            if (mAddVendorCommand.ExecuteNonQuery() == 1)
            {
                vendorId = Convert.ToInt32(mConnection.LastInsertRowId);
                LoadVendors();
            }

            if (vendorId >= 0)
            {
                return GetVendor(vendorId);
            }

            return null;
        }

        /// <summary>
        /// Rebuilds mAuthors in name order with the id 0 default author moved to index 0, then
        /// rebuilds the alias groups the same way LoadVendors does.
        /// </summary>
        private void LoadAuthors()
        {
            mAuthors.Clear();

            string sCmd = "select * from authors order by name";
            SQLiteCommand cmd = mConnection.CreateCommand();
            cmd.CommandText = sCmd;

            // ExecuteReader runs before the try, so a failed query reaches the caller, while read
            // errors below are swallowed.
            SQLiteDataReader reader = cmd.ExecuteReader();
            try
            {
                while (reader.Read())
                {
                    Author author = new Author();
                    author.Name = reader.GetString(reader.GetOrdinal("name"));
                    author.ID = reader.GetInt32(reader.GetOrdinal("id"));
                    author.Alias = reader.GetInt32(reader.GetOrdinal("alias"));
                    if (author.ID == 0)
                    {
                        mAuthors.Insert(0, author);
                    }
                    else
                    {
                        mAuthors.Add(author);
                    }
                }
            }
            catch
            {
            }
            finally
            {
                reader.Close();
            }

            foreach (Author author in mAuthors)
            {
                if (author.Alias == 0)
                    author.UpdateAliases(mAuthors);
                else
                    author.mAliasedAuthors.Clear();
            }
        }

        /// <summary>
        /// Returns a copy of the cache; callers may change the array, and later reloads do not
        /// reach it.
        /// </summary>
        public Author[] GetAuthors()
        {
            return mAuthors.ToArray();
        }

        public Title[] GetTitles()
        {
            return mTitles.ToArray();
        }

        public Vendor[] GetVendors()
        {
            return mVendors.ToArray();
        }

        /// <summary>
        /// Lists the distinct income currencies stored on sales rows, not the vendor currencies; an
        /// unavailable connection gives an empty list.
        /// </summary>
        public List<string> GetCurrencies()
        {
            List<string> currencies = new List<string>();

            if (VerifyConnectionState() == false)
            {
                return currencies;
            }

            string sCurrenciesCmd = "SELECT distinct income_currency from sales";
            SQLiteCommand cmd = mConnection.CreateCommand();
            cmd.CommandText = sCurrenciesCmd;

            SQLiteDataReader reader = null;
            try
            {
                reader = cmd.ExecuteReader();
                while (reader.Read())
                {
                    currencies.Add(reader.GetString(0));
                }
            }
            catch
            {
            }
            finally
            {
                reader.Close();
            }

            return currencies;
        }



        /// <summary>
        /// Live maps rather than copies, so callers see the result of the next LoadEditionTypes.
        /// </summary>
        public Dictionary<int, string> EditionTypes
        {
            get { return mEditionTypes; }
        }

        public Dictionary<string, int> EditionTypesByName
        {
            get { return mEditionTypesRev; }
        }

        /// <summary>
        /// Names not in the map give 0, the same id as the 'Unknown' entry.
        /// </summary>
        public int GetEditionTypeId(string name)
        {

            if (mEditionTypesRev.ContainsKey(name))
            {
                return mEditionTypesRev[name];
            }
            return 0;
        }

        /// <summary>
        /// Linear scan of the cache; null when no author has the id.
        /// </summary>
        public Author GetAuthor(int id)
        {
            // First the easy find, finding by ID
            for (int i = 0; i < mAuthors.Count; i++)
            {
                Author author = mAuthors[i];
                if (author.ID == id)
                    return author;
            }

            return null;
        }

        /// <summary>
        /// Case-insensitive through ToLower, so 'abc' finds a cached 'ABC'; AddAuthor uses it to
        /// avoid duplicate names.
        /// </summary>
        public Author GetAuthor(string name)
        {
            for (int i = 0; i < mAuthors.Count; i++)
            {
                Author author = mAuthors[i];
                if (author.Name.ToLower() == name.ToLower())
                    return author;
            }

            return null;
        }

        /// <summary>
        /// Writes the Alias of every cached author in one transaction, then recomputes author_alias
        /// on all sales rows. Only the cached instances are saved, so alias edits must be made on
        /// objects taken from this publisher. On a broken connection the user is told and nothing
        /// is written.
        /// </summary>
        public void CommitAuthorAliasChanges()
        {
            string sAliasCmd = "update authors set alias=@alias where id=@id";
            if (VerifyConnectionState() == false)
            {
                Program.MainForm.ShowMessageBox("An file i/o error occurred and your alias changes did not get saved.", "File Error", MessageBoxButtons.OK);
                return;
            }
            SQLiteCommand aliasCmd = mConnection.CreateCommand();
            aliasCmd.CommandText = sAliasCmd;
            aliasCmd.Parameters.Add(new SQLiteParameter("@alias"));
            aliasCmd.Parameters.Add(new SQLiteParameter("@id"));

            try
            {
                SQLiteTransaction trans = mConnection.BeginTransaction();
                foreach (Author author in mAuthors)
                {
                    aliasCmd.Parameters["@alias"].Value = author.Alias;
                    aliasCmd.Parameters["@id"].Value = author.ID;
                    aliasCmd.ExecuteNonQuery();
                }
                trans.Commit();
                UpdateSalesTableWithAuthorAliases();
            }
            catch (Exception e)
            {
                Program.HandleException(e, sAliasCmd);
            }
        }

        /// <summary>
        /// Same for vendors: every cached vendor's Alias is written in one transaction, then
        /// vendor_alias on sales is recomputed. SetDefaultVendorAliases finishes through this
        /// method.
        /// </summary>
        public void CommitVendorAliasChanges()
        {
            string sAliasCmd = "update vendors set alias=@alias where id=@id";
            if (VerifyConnectionState() == false)
            {
                Program.MainForm.ShowMessageBox("An file i/o error occurred and your alias changes did not get saved.", "File Error", MessageBoxButtons.OK);
                return;
            }
            SQLiteCommand aliasCmd = mConnection.CreateCommand();
            aliasCmd.CommandText = sAliasCmd;
            aliasCmd.Parameters.Add(new SQLiteParameter("@alias"));
            aliasCmd.Parameters.Add(new SQLiteParameter("@id"));

            try
            {
                SQLiteTransaction trans = mConnection.BeginTransaction();
                foreach (Vendor vendor in mVendors)
                {
                    aliasCmd.Parameters["@alias"].Value = vendor.Alias;
                    aliasCmd.Parameters["@id"].Value = vendor.ID;
                    aliasCmd.ExecuteNonQuery();
                }
                trans.Commit();
                UpdateSalesTableWithVendorAliases();
            }
            catch (Exception e)
            {
                Program.HandleException(e, sAliasCmd);
            }
        }

        /// <summary>
        /// Empty names give null, and a case-insensitive name match returns the existing author.
        /// Otherwise the name is inserted, the new id is read as max(id), mAuthors is reloaded and
        /// the cached instance is returned.
        /// </summary>
        public Author AddAuthor(string name)
        {

            if (name.Length == 0)
            {
                return null;
            }

            if (false == VerifyConnectionState())
            {
                return null;
            }

            Author author = GetAuthor(name);
            if (author != null)
                return author;

            if (mAddAuthorCommand == null)
            {
                mAddAuthorCommand = mConnection.CreateCommand();
                string sCmd = "insert into authors (name) values (@name)";
                mAddAuthorCommand.CommandText = sCmd;
                mAddAuthorCommand.Parameters.Add(new SQLiteParameter("@name"));
            }

            mAddAuthorCommand.Parameters["@name"].Value = name;

            int newId = -1;
            if (mAddAuthorCommand.ExecuteNonQuery() == 1)
            {
                SQLiteCommand cmd = mConnection.CreateCommand();
                cmd.CommandText = "select max(id) from authors";

                SQLiteDataReader reader = cmd.ExecuteReader();
                while (reader.Read())
                {
                    author = new Author();
                    newId = reader.GetInt32(0);
                    author.Name = name;
                    author.ID = newId;
                    // This Alias stays on the temporary object only: the row keeps its default 0,
                    // and GetAuthor below returns the reloaded cache entry.
                    author.Alias = author.ID;
                }
                reader.Close();
                LoadAuthors();
            }


            if (author != null)
            {
                return GetAuthor(author.ID);
            }

            return author;
        }

        /// <summary>
        /// Rebuilds mTitles with '(None)' first, then the stored titles in name order, then the
        /// alias groups as for vendors.
        /// </summary>
        private void LoadTitles()
        {
            mTitles.Clear();

            Title noneTitle = new Title();
            noneTitle.Name = "(None)";
            noneTitle.ID = 0;
            mTitles.Add(noneTitle);

            string sCmd = "select * from titles order by name";
            SQLiteCommand cmd = mConnection.CreateCommand();
            cmd.CommandText = sCmd;

            // As in LoadAuthors, the query runs before the try, so a failed query reaches the
            // caller.
            SQLiteDataReader reader = cmd.ExecuteReader();
            try
            {
                while (reader.Read())
                {
                    Title title = new Title();
                    title.Name = reader.GetString(reader.GetOrdinal("name"));
                    title.ID = reader.GetInt32(reader.GetOrdinal("id"));
                    title.AuthorId = reader.GetInt32(reader.GetOrdinal("authorid"));
                    title.Alias = reader.GetInt32(reader.GetOrdinal("alias"));
                    mTitles.Add(title);
                }
            }
            catch (Exception e)
            {
                Program.HandleException(e, "");
            }
            finally
            {
                reader.Close();
            }

            foreach (Title title in mTitles)
            {
                if (title.Alias == 0)
                    title.UpdateAliasedTitles(mTitles);
                else
                    title.mAliasedTitles.Clear();
            }
        }

        /// <summary>
        /// Needs a vbid or an isbn; with both empty or null, nothing is stored and null is
        /// returned. An edition already matching vbid, isbn and title id is returned as it is;
        /// otherwise the row is inserted and read back, so the result carries its database id.
        /// </summary>
        public Edition AddEdition(int titleId, string vbid, string isbn, int type = 1)
        {
            if ((vbid == null || vbid.Length == 0) && (isbn == null || isbn.Length == 0))
                return null;

            Edition edition = GetEdition(vbid, isbn, titleId);
            if (edition != null)
                return edition;

            string sCmd = "insert into editions (title_id, vbid, isbn, type) values (@title_id, @vbid, @isbn, @type)";
            SQLiteCommand addCmd = mConnection.CreateCommand();
            addCmd.CommandText = sCmd;

            try
            {
                addCmd.Parameters.Add(new SQLiteParameter("@title_id", titleId));
                addCmd.Parameters.Add(new SQLiteParameter("@vbid", vbid));
                addCmd.Parameters.Add(new SQLiteParameter("@isbn", isbn));
                addCmd.Parameters.Add(new SQLiteParameter("@type", type));
                addCmd.ExecuteNonQuery();
            }
            catch (Exception e)
            {
                Program.HandleException(e, sCmd);
                return null;
            }

            return GetEdition(vbid, isbn, titleId);
        }

        /// <summary>
        /// Saves only the type of an already stored edition; a null argument gives null, as does a
        /// failed update.
        /// </summary>
        public Edition UpdateEdition(Edition ed)
        {
            if (ed == null)
            {
                return null;
            }

            SQLiteCommand cmd = mConnection.CreateCommand();
            cmd.CommandText = "update editions set type = @type where id = @id";

            try
            {
                cmd.Parameters.Add(new SQLiteParameter("@id", ed.ID));
                cmd.Parameters.Add(new SQLiteParameter("@type", ed.Type));
                cmd.ExecuteNonQuery();
            }
            catch (Exception e)
            {
                Program.HandleException(e, cmd.CommandText);
                return null;
            }

            return ed;
        }

        /// <summary>
        /// Same pattern for titles: every cached title's Alias is written in one transaction, then
        /// title_alias on sales is recomputed.
        /// </summary>
        public void CommitTitleAliasChanges()
        {
            string sAliasCmd = "update titles set alias=@alias where id=@id";
            if (VerifyConnectionState() == false)
            {
                Program.MainForm.ShowMessageBox("An file i/o error occurred and your alias changes did not get saved.", "File Error", MessageBoxButtons.OK);
                return;
            }
            SQLiteCommand aliasCmd = mConnection.CreateCommand();
            aliasCmd.CommandText = sAliasCmd;
            aliasCmd.Parameters.Add(new SQLiteParameter("@alias"));
            aliasCmd.Parameters.Add(new SQLiteParameter("@id"));

            try
            {
                SQLiteTransaction trans = mConnection.BeginTransaction();
                foreach (Title title in mTitles)
                {
                    aliasCmd.Parameters["@alias"].Value = title.Alias;
                    aliasCmd.Parameters["@id"].Value = title.ID;
                    aliasCmd.ExecuteNonQuery();
                }
                trans.Commit();
                UpdateSalesTableWithTitleAliases();
            }
            catch (Exception e)
            {
                Program.HandleException(e, sAliasCmd);
            }
        }

        /// <summary>
        /// Name plus author id identify a title. An existing title only gets the edition attached.
        /// A new one is inserted, its id is read as max(id), mTitles is reloaded, the edition is
        /// attached and the cached instance is returned.
        /// </summary>
        public Title AddTitle(string name, Edition edition, int authorId, int alias = 0)
        {
            if (VerifyConnectionState() == false)
            {
                return null;
            }

            Title existingTitle = GetTitle(name, authorId);
            if (existingTitle != null)
            {
                // AddEdition skips an edition with empty vbid and isbn, so a title can end up with
                // no edition.
                AddEdition(existingTitle.ID, edition.VBID, edition.ISBN, edition.Type);
                return existingTitle;
            }

            if (mAddTitleCommand == null)
            {
                mAddTitleCommand = mConnection.CreateCommand();
                string sCmd = "insert into titles (name, authorid, alias) values (@name, @authorid, @alias)";
                mAddTitleCommand.CommandText = sCmd;
                mAddTitleCommand.Parameters.Add(new SQLiteParameter("@name"));
                mAddTitleCommand.Parameters.Add(new SQLiteParameter("@authorid"));
                mAddTitleCommand.Parameters.Add(new SQLiteParameter("@alias"));
            }

            mAddTitleCommand.Parameters["@name"].Value = name;
            mAddTitleCommand.Parameters["@authorid"].Value = authorId;
            mAddTitleCommand.Parameters["@alias"].Value = alias;

            Title addedTitle = null;
            int titleId = -1;
            if (mAddTitleCommand.ExecuteNonQuery() == 1)
            {
                SQLiteCommand cmd = mConnection.CreateCommand();
                cmd.CommandText = "select max(id) from titles";

                SQLiteDataReader reader = cmd.ExecuteReader();
                while (reader.Read())
                {
                    addedTitle = new Title();
                    titleId = reader.GetInt32(0);
                    addedTitle.Name = name;
                    addedTitle.ID = titleId;
                    addedTitle.AuthorId = authorId;
                    addedTitle.Alias = alias;
                }
                reader.Close();

                LoadTitles();
            }

            if (addedTitle != null)
            {
                AddEdition(addedTitle.ID, edition.VBID, edition.ISBN, edition.Type);
                return GetTitle(addedTitle.ID);
            }

            return addedTitle;
        }

        /// <summary>
        /// Wraps vbid and isbn in an Edition of type 1 and passes it to the overload above.
        /// </summary>
        public Title AddTitle(string name, string vbid, string isbn, int authorId, int alias = 0)
        {
            return AddTitle(name, new Edition(vbid, isbn, 1), authorId, alias: alias);
        }

        /// <summary>
        /// Exact, case-sensitive name comparison, unlike GetAuthor(string).
        /// </summary>
        public Title GetTitle(string name, int authorId)
        {
            foreach (Title title in mTitles)
            {
                if (title.Name == name && title.AuthorId == authorId)
                {
                    return title;
                }
            }

            return null;
        }

        /// <summary>
        /// Lists every edition of one title through its own cached command, in table order.
        /// </summary>
        public List<Edition> GetEditions(int titleid)
        {
            string sCmd = "select * from editions where title_id = @title_id";
            if (mGetEditionsCmd == null)
            {
                mGetEditionsCmd = mConnection.CreateCommand();
                mGetEditionsCmd.CommandText = sCmd;
                mGetEditionsCmd.Parameters.Add(new SQLiteParameter("@title_id"));
            }

            mGetEditionsCmd.Parameters["@title_id"].Value = titleid;

            List<Edition> list = new List<Edition>();
            SQLiteDataReader reader = null;
            try
            {
                reader = mGetEditionsCmd.ExecuteReader();
                while (reader.Read())
                {
                    Edition edition = new Edition();
                    edition.ID = reader.GetInt32(reader.GetOrdinal("id"));
                    edition.TitleID = reader.GetInt32(reader.GetOrdinal("title_id"));
                    edition.VBID = reader.GetString(reader.GetOrdinal("vbid"));
                    edition.ISBN = reader.GetString(reader.GetOrdinal("isbn"));
                    edition.Type = reader.GetInt32(reader.GetOrdinal("type"));
                    list.Add(edition);
                }
            }
            catch (Exception e)
            {
                Program.HandleException(e, (mGetEditionsCmd == null) ? sCmd : mGetEditionsCmd.CommandText);
            }
            finally
            {
                reader.Close();
            }

            return list;
        }



        /// <summary>
        /// Builds the shared vbid-and-isbn query once, and each caller sets both parameters before
        /// executing it. The join brings in the title name for the name-based lookup.
        /// </summary>
        bool MakeGetEditionCommand()
        {
            string sCmd = "select editions.*, titles.name from editions inner join titles on editions.title_id=titles.id where vbid=@vbid and isbn=@isbn";
            if (mGetEditionCmd == null)
            {
                mGetEditionCmd = mConnection.CreateCommand();
                mGetEditionCmd.CommandText = sCmd;
                mGetEditionCmd.Parameters.Add(new SQLiteParameter("@vbid"));
                mGetEditionCmd.Parameters.Add(new SQLiteParameter("@isbn"));
            }

            return mGetEditionCmd != null;
        }

        /// <summary>
        /// Among editions with this exact vbid and isbn, returns the first whose title name equals
        /// titleName, or null. Returning inside the try still closes the reader in finally.
        /// </summary>
        public Edition GetEdition(string vbid, string isbn, string titleName)
        {
            MakeGetEditionCommand();

            mGetEditionCmd.Parameters["@vbid"].Value = vbid;
            mGetEditionCmd.Parameters["@isbn"].Value = isbn;

            Edition e = null;
            SQLiteDataReader reader = null;
            try
            {
                reader = mGetEditionCmd.ExecuteReader();
                while (reader.Read())
                {
                    if (reader.GetString(reader.GetOrdinal("name")) == titleName)
                    {
                        e = new Edition();
                        e.ID = reader.GetInt32(reader.GetOrdinal("id"));
                        e.TitleID = reader.GetInt32(reader.GetOrdinal("title_id"));
                        e.VBID = reader.GetString(reader.GetOrdinal("vbid"));
                        e.ISBN = reader.GetString(reader.GetOrdinal("isbn"));
                        e.Type = reader.GetInt32(reader.GetOrdinal("type"));
                        return e;
                    }
                }
            }
            catch (Exception exception)
            {
                Program.HandleException(exception, mGetEditionCmd.CommandText);
            }
            finally
            {
                reader.Close();
            }

            return e;
        }

        /// <summary>
        /// Scans every row and keeps the last one whose title id matches, so with duplicate rows
        /// the later one read wins; null when none match.
        /// </summary>
        public Edition GetEdition(string vbid, string isbn, int titleId)
        {
            MakeGetEditionCommand();

            mGetEditionCmd.Parameters["@vbid"].Value = vbid;
            mGetEditionCmd.Parameters["@isbn"].Value = isbn;

            Edition e = null;
            SQLiteDataReader reader = null;
            try
            {
                reader = mGetEditionCmd.ExecuteReader();
                while (reader.Read())
                {
                    if (reader.GetInt32(reader.GetOrdinal("title_id")) == titleId)
                    {
                        e = new Edition();
                        e.ID = reader.GetInt32(reader.GetOrdinal("id"));
                        e.TitleID = reader.GetInt32(reader.GetOrdinal("title_id"));
                        e.VBID = reader.GetString(reader.GetOrdinal("vbid"));
                        e.ISBN = reader.GetString(reader.GetOrdinal("isbn"));
                        e.Type = reader.GetInt32(reader.GetOrdinal("type"));
                    }
                }
            }
            catch (Exception exception)
            {
                Program.HandleException(exception, mGetEditionCmd.CommandText);
            }
            finally
            {
                reader.Close();
            }

            return e;
        }

        /// <summary>
        /// Returns every edition with this vbid and isbn under any title.
        /// </summary>
        public List<Edition> GetEditions(string vbid, string isbn)
        {
            MakeGetEditionCommand();

            List<Edition> editionList = new List<Edition>();

            mGetEditionCmd.Parameters["@vbid"].Value = vbid;
            mGetEditionCmd.Parameters["@isbn"].Value = isbn;

            Edition e = null;
            SQLiteDataReader reader = null;
            try
            {
                reader = mGetEditionCmd.ExecuteReader();
                while (reader.Read())
                {
                    e = new Edition();
                    e.ID = reader.GetInt32(reader.GetOrdinal("id"));
                    e.TitleID = reader.GetInt32(reader.GetOrdinal("title_id"));
                    e.VBID = reader.GetString(reader.GetOrdinal("vbid"));
                    e.ISBN = reader.GetString(reader.GetOrdinal("isbn"));
                    e.Type = reader.GetInt32(reader.GetOrdinal("type"));
                    editionList.Add(e);
                }
            }
            catch (Exception exception)
            {
                Program.HandleException(exception, mGetEditionCmd.CommandText);
            }
            finally
            {
                reader.Close();
            }

            return editionList;
        }

        /// <summary>
        /// Finds the edition by vbid, isbn and title name, then the cached title with that id and
        /// name; null when either one is missing.
        /// </summary>
        public Title GetTitle(string name, string vbid, string isbn)
        {
            Edition e = GetEdition(vbid, isbn, name);
            if (e != null)
            {
                foreach (Title title in mTitles)
                {
                    if (title.Name == name && title.ID == e.TitleID)
                    {
                        return title;
                    }
                }
            }

            return null;
        }

        public Title GetTitle(int titleId)
        {
            foreach (Title title in mTitles)
            {
                if (title.ID == titleId)
                {
                    return title;
                }
            }

            return null;
        }

        /// <summary>
        /// Linear scan of the vendor cache; null when no vendor has the id.
        /// </summary>
        public Vendor GetVendor(int vendorId)
        {
            foreach (Vendor vendor in mVendors)
            {
                if (vendor.ID == vendorId)
                {
                    return vendor;
                }
            }

            return null;
        }

        /// <summary>
        /// Returns the live list and loads it on first use, so callers see later additions and
        /// removals.
        /// </summary>
        public List<SavedFilter> GetSavedFilters()
        {
            if (mSavedFilters == null)
            {
                LoadSavedFilters();
            }

            return mSavedFilters;
        }

        public SavedFilter GetSavedFilter(int id)
        {
            if (mSavedFilters == null)
            {
                LoadSavedFilters();
            }

            return mSavedFilters.Find(x => x.ID == id);
        }

        /// <summary>
        /// Fills the existing list again rather than replacing it, so holders of the list see the
        /// new contents. A read error ends the load with the filters read so far.
        /// </summary>
        public bool LoadSavedFilters()
        {
            if (mSavedFilters != null)
            {
                mSavedFilters.Clear();
            }
            else
            {
                mSavedFilters = new List<SavedFilter>();
            }

            string sCmd = "select * from filters";
            SQLiteCommand cmd = Connection.CreateCommand();
            cmd.CommandText = sCmd;

            SQLiteDataReader reader = null;
            SavedFilter filter = null;
            try
            {
                reader = cmd.ExecuteReader();

                while (reader.Read())
                {
                    filter = new SavedFilter(reader);
                    mSavedFilters.Add(filter);
                }
            }
            catch (Exception e)
            {
                // The error context is the data of the last filter read, or the query text when
                // none was read.
                Program.HandleException(e, (filter != null) ? filter.filterData : sCmd);
            }
            finally
            {
                if (reader != null)
                {
                    reader.Close();
                }
            }

            return false;
        }

        /// <summary>
        /// Accepts only unsaved filters, those with ID 0: the filter is added to the list, inserted
        /// so it gets an ID, and the list-changed listener is raised. A filter that already has an
        /// ID returns false.
        /// </summary>
        public bool AddSavedFilter(SavedFilter sf)
        {
            if (mSavedFilters == null)
            {
                LoadSavedFilters();
            }

            if (sf.ID == 0)
            {
                mSavedFilters.Add(sf);
                SaveFilter(sf);
                if (OnFilterListChanged != null)
                    OnFilterListChanged();
                return true;
            }

            return false;
        }

        /// <summary>
        /// Removes the filter from the list first; an unsaved filter with ID 0 stops there with no
        /// listener calls. Otherwise the row is deleted, and the removed and list-changed listeners
        /// run only when the delete succeeds.
        /// </summary>
        public void RemoveSavedFilter(SavedFilter sf)
        {
            mSavedFilters.Remove(sf);

            if (sf.ID == 0)
            {
                return;
            }

            string sCmd = "delete from filters where id=@id";
            SQLiteCommand cmd = mConnection.CreateCommand();
            cmd.CommandText = sCmd;
            cmd.Parameters.Add(new SQLiteParameter("@id", sf.ID));
            try
            {
                cmd.ExecuteNonQuery();
                if (OnFilterRemoved != null)
                {
                    OnFilterRemoved(sf);
                }
                if (OnFilterListChanged != null)
                    OnFilterListChanged();
            }
            catch (Exception e)
            {
                Program.HandleException(e, sCmd);
            }
        }

        /// <summary>
        /// ID 0 means insert, and any other ID updates that row; after an insert the new row id is
        /// stored in the filter so later saves update it. OnFilterUpdated runs on success.
        /// </summary>
        public bool SaveFilter(SavedFilter filter)
        {
            string sCmd = "sql";
            if (filter.ID == 0)
            {
                sCmd = "insert into filters (name, filter) values (@name, @filter)";
            }
            else
            {
                sCmd = "update filters set name=@name, filter=@filter where id=@id";
            }

            SQLiteCommand saveCmd = mConnection.CreateCommand();
            saveCmd.CommandText = sCmd;
            if (filter.ID != 0)
            {
                saveCmd.Parameters.Add(new SQLiteParameter("@id", filter.ID));
            }
            saveCmd.Parameters.Add(new SQLiteParameter("@name", filter.Name));
            saveCmd.Parameters.Add(new SQLiteParameter("@filter", filter.Serialize()));

            try
            {
                saveCmd.ExecuteNonQuery();
                if (filter.ID == 0)
                {
                    filter.ID = (int)Connection.LastInsertRowId;
                }
                if (OnFilterUpdated != null)
                {
                    OnFilterUpdated(filter);
                }
            }
            catch (Exception e)
            {
                Program.HandleException(e, sCmd);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Writes every loaded filter within one BeginImport and EndImport transaction.
        /// </summary>
        public bool SaveFilters()
        {
            BeginImport();
            foreach (SavedFilter sf in mSavedFilters)
            {
                SaveFilter(sf);
            }
            EndImport();

            return true;
        }
        /// <summary>
        /// A record whose RecordId is 0 or more is taken as existing. Otherwise, rows with the same
        /// title, vendor, vbid, isbn, date, royalty rate and currency are fetched and IsSameRecord
        /// decides; if several pass, the last one read wins. RNF means no match.
        /// </summary>
        public int SalesRecordExists(SalesRecord sr)
        {
            if (sr.RecordId >= 0)
            {
                return sr.RecordId;
            }

            // Called so a broken connection gets reset; its result does not stop the query.
            VerifyConnectionState();
            string sCmd = "select * from sales where title_id=@title_id and vendor_id=@vendor_id and vbid=@vbid and isbn=@isbn and date=@date and royalty_rate=@royalty_rate and income_currency=@income_currency";
            if (mSalesRecExistsCmd == null)
            {
                mSalesRecExistsCmd = mConnection.CreateCommand();
                mSalesRecExistsCmd.CommandText = sCmd;
                mSalesRecExistsCmd.Parameters.Add(new SQLiteParameter("@title_id"));
                mSalesRecExistsCmd.Parameters.Add(new SQLiteParameter("@vendor_id"));
                mSalesRecExistsCmd.Parameters.Add(new SQLiteParameter("@vbid"));
                mSalesRecExistsCmd.Parameters.Add(new SQLiteParameter("@isbn"));
                mSalesRecExistsCmd.Parameters.Add(new SQLiteParameter("@date"));
                mSalesRecExistsCmd.Parameters.Add(new SQLiteParameter("@royalty_rate"));
                mSalesRecExistsCmd.Parameters.Add(new SQLiteParameter("@income_currency"));
            }

            mSalesRecExistsCmd.Parameters["@title_id"].Value = sr.TitleID;
            mSalesRecExistsCmd.Parameters["@vendor_id"].Value = sr.VendorID;
            mSalesRecExistsCmd.Parameters["@vbid"].Value = sr.VBID;
            mSalesRecExistsCmd.Parameters["@isbn"].Value = sr.ISBN;
            mSalesRecExistsCmd.Parameters["@date"].Value = sr.SalesDate;
            mSalesRecExistsCmd.Parameters["@royalty_rate"].Value = sr.RoyaltyRate;
            mSalesRecExistsCmd.Parameters["@income_currency"].Value = sr.Currency;

            int recordId = RNF;
            SQLiteDataReader reader = null;
            try
            {
                reader = mSalesRecExistsCmd.ExecuteReader();

                while (reader.Read())
                {
                    SalesRecord sr2 = new SalesRecord(reader);
                    if (sr2.IsSameRecord(sr))
                    {
                        recordId = sr2.RecordId;
                    }
                }
            }
            catch (Exception e)
            {
                Program.HandleException(e, sCmd);
            }
            finally
            {
                reader.Close();
            }

            return recordId;
        }

        /// <summary>
        /// Returns the row with this id, or null when there is none or reading fails.
        /// </summary>
        public SalesRecord GetSalesRecord(int id)
        {
            string sCmd = "select * from sales where id=@id";
            SQLiteCommand cmd = mConnection.CreateCommand();
            cmd.CommandText = sCmd;
            cmd.Parameters.Add(new SQLiteParameter("@id", id));

            SQLiteDataReader reader = null;
            try
            {
                reader = cmd.ExecuteReader();
                while (reader.Read())
                {
                    return new SalesRecord(reader);
                }
            }
            catch (Exception e)
            {
                Program.WriteException(e);
            }
            finally
            {
                if (reader != null)
                {
                    reader.Close();
                }
            }

            return null;
        }

        /// <summary>
        /// Author id and the three alias columns come from the cached title, its author and the
        /// vendor rather than from the record: each alias column takes the entity's Alias, or its
        /// own id when Alias is 0. A title 12 with Alias 5 stores title_alias 5, and a vendor 8
        /// with Alias 0 stores vendor_alias 8.
        /// </summary>
        public void InsertSalesRecord(SalesRecord sr)
        {
            string sCmd = "insert into sales (title_id, author_id, vendor_id, vbid, isbn, date, units_sold, units_returned, net_units_sold, royalty_rate, net_income, income_currency, format_id, author_alias, title_alias, trans_type, vendor_alias) " +
                          "values (@title_id, @author_id, @vendor_id, @vbid, @isbn, @date, @units_sold, @units_returned, @net_units_sold, @royalty_rate, @net_income, @income_currency, @format_id, @author_alias, @title_alias, @trans_type, @vendor_alias)";

            if (mInsertSalesRecCmd == null)
            {
                mInsertSalesRecCmd = mConnection.CreateCommand();
                mInsertSalesRecCmd.CommandText = sCmd;
                mInsertSalesRecCmd.Parameters.Add(new SQLiteParameter("@title_id"));
                mInsertSalesRecCmd.Parameters.Add(new SQLiteParameter("@author_id"));
                mInsertSalesRecCmd.Parameters.Add(new SQLiteParameter("@vendor_id"));
                mInsertSalesRecCmd.Parameters.Add(new SQLiteParameter("@vbid"));
                mInsertSalesRecCmd.Parameters.Add(new SQLiteParameter("@isbn"));
                mInsertSalesRecCmd.Parameters.Add(new SQLiteParameter("@date"));
                mInsertSalesRecCmd.Parameters.Add(new SQLiteParameter("@units_sold"));
                mInsertSalesRecCmd.Parameters.Add(new SQLiteParameter("@units_returned"));
                mInsertSalesRecCmd.Parameters.Add(new SQLiteParameter("@net_units_sold"));
                mInsertSalesRecCmd.Parameters.Add(new SQLiteParameter("@royalty_rate"));
                mInsertSalesRecCmd.Parameters.Add(new SQLiteParameter("@net_income"));
                mInsertSalesRecCmd.Parameters.Add(new SQLiteParameter("@income_currency"));
                mInsertSalesRecCmd.Parameters.Add(new SQLiteParameter("@format_id"));
                mInsertSalesRecCmd.Parameters.Add(new SQLiteParameter("@author_alias"));
                mInsertSalesRecCmd.Parameters.Add(new SQLiteParameter("@title_alias"));
                mInsertSalesRecCmd.Parameters.Add(new SQLiteParameter("@trans_type"));
                mInsertSalesRecCmd.Parameters.Add(new SQLiteParameter("@vendor_alias"));
            }

            // These lookups go through Program.CurPublisher rather than this instance's own
            // caches.
            Title t = Program.CurPublisher.GetTitle(sr.TitleID);
            Author a = Program.CurPublisher.GetAuthor(t.AuthorId);
            Vendor v = Program.CurPublisher.GetVendor(sr.VendorID);
            // The vendor is told about new records before the insert runs, whether or not the
            // insert then succeeds.
            v.AddedSalesRecords();

            mInsertSalesRecCmd.Parameters["@title_id"].Value = sr.TitleID;
            mInsertSalesRecCmd.Parameters["@author_id"].Value = a.ID;
            mInsertSalesRecCmd.Parameters["@vendor_id"].Value = sr.VendorID;
            mInsertSalesRecCmd.Parameters["@vbid"].Value = sr.VBID;
            mInsertSalesRecCmd.Parameters["@isbn"].Value = sr.ISBN;
            mInsertSalesRecCmd.Parameters["@date"].Value = sr.SalesDate;
            mInsertSalesRecCmd.Parameters["@units_sold"].Value = sr.UnitsSold;
            mInsertSalesRecCmd.Parameters["@units_returned"].Value = sr.UnitsRefunded;
            mInsertSalesRecCmd.Parameters["@net_units_sold"].Value = sr.NetUnitsSold;
            mInsertSalesRecCmd.Parameters["@royalty_rate"].Value = sr.RoyaltyRate;
            mInsertSalesRecCmd.Parameters["@net_income"].Value = sr.NetIncome;
            mInsertSalesRecCmd.Parameters["@income_currency"].Value = sr.Currency;
            mInsertSalesRecCmd.Parameters["@format_id"].Value = sr.FormatId;
            mInsertSalesRecCmd.Parameters["@author_alias"].Value = (a.Alias == 0) ? a.ID : a.Alias;
            mInsertSalesRecCmd.Parameters["@title_alias"].Value = (t.Alias == 0) ? t.ID : t.Alias;
            mInsertSalesRecCmd.Parameters["@trans_type"].Value = sr.TransactionType;
            mInsertSalesRecCmd.Parameters["@vendor_alias"].Value = (v.Alias == 0) ? v.ID : v.Alias;

            try
            {
                mInsertSalesRecCmd.ExecuteNonQuery();
            }
            catch (Exception e)
            {
                Program.HandleException(e, sCmd);
            }
        }

        /// <summary>
        /// Overwrites every column of the row named by RecordId and recomputes author and aliases
        /// as InsertSalesRecord does; a record at RNF is ignored.
        /// </summary>
        public void ForceUpdateSalesRecord(SalesRecord sr)
        {
            if (sr.RecordId == Publisher.RNF)
            {
                return;
            }

            string sCmd = "update sales set title_id=@title_id, author_id=@author_id, vendor_id=@vendor_id, vbid=@vbid, isbn=@isbn, date=@date, " +
                          "units_sold=@units_sold, units_returned=@units_returned, royalty_rate=@royalty_rate, net_income=@net_income, net_units_sold=@net_units_sold, income_currency=@income_currency, " +
                          "format_id=@format_id, author_alias=@author_alias, title_alias=@title_alias, trans_type=@trans_type, vendor_alias=@vendor_alias where id=@id";

            Title t = Program.CurPublisher.GetTitle(sr.TitleID);
            Author a = Program.CurPublisher.GetAuthor(t.AuthorId);
            Vendor v = Program.CurPublisher.GetVendor(sr.VendorID);

            SQLiteCommand cmd = mConnection.CreateCommand();
            cmd.CommandText = sCmd;
            cmd.Parameters.Add(new SQLiteParameter("@id", sr.RecordId));
            cmd.Parameters.Add(new SQLiteParameter("@title_id", sr.TitleID));
            cmd.Parameters.Add(new SQLiteParameter("@author_id", a.ID));
            cmd.Parameters.Add(new SQLiteParameter("@vendor_id", sr.VendorID));
            cmd.Parameters.Add(new SQLiteParameter("@vbid", sr.VBID));
            cmd.Parameters.Add(new SQLiteParameter("@isbn", sr.ISBN));
            cmd.Parameters.Add(new SQLiteParameter("@date", sr.SalesDate));
            cmd.Parameters.Add(new SQLiteParameter("@units_sold", sr.UnitsSold));
            cmd.Parameters.Add(new SQLiteParameter("@units_returned", sr.UnitsRefunded));
            cmd.Parameters.Add(new SQLiteParameter("@net_units_sold", sr.NetUnitsSold));
            cmd.Parameters.Add(new SQLiteParameter("@royalty_rate", sr.RoyaltyRate));
            cmd.Parameters.Add(new SQLiteParameter("@net_income", sr.NetIncome));
            cmd.Parameters.Add(new SQLiteParameter("@income_currency", sr.Currency));
            cmd.Parameters.Add(new SQLiteParameter("@format_id", sr.FormatId));
            cmd.Parameters.Add(new SQLiteParameter("@author_alias", (a.Alias == 0) ? a.ID : a.Alias));
            cmd.Parameters.Add(new SQLiteParameter("@title_alias", (t.Alias == 0) ? t.ID : t.Alias));
            cmd.Parameters.Add(new SQLiteParameter("@trans_type", sr.TransactionType));
            cmd.Parameters.Add(new SQLiteParameter("@vendor_alias", (v.Alias == 0) ? v.ID : v.Alias));

            try
            {
                cmd.ExecuteNonQuery();
            }
            catch (Exception e)
            {
                Program.HandleException(e, sCmd);
            }
        }

        /// <summary>
        /// Applies a batch inside one import transaction; a null list does nothing, and a failed
        /// BeginImport writes none of the records.
        /// </summary>
        public void UpdateSalesRecords(List<SalesRecord> records)
        {
            if (records != null)
            {
                if (BeginImport())
                {

                    foreach (SalesRecord sr in records)
                    {
                        UpdateSalesRecord(sr);
                    }

                    EndImport();
                }
            }
        }

        /// <summary>
        /// Takes one of three paths. A known RecordId rewrites the whole row. Otherwise a row found
        /// by SalesRecordExists gets only its units, income, currency and transaction type
        /// refreshed, keeping its title, vendor, date and aliases, and with no match the record is
        /// inserted.
        /// </summary>
        public void UpdateSalesRecord(SalesRecord sr)
        {
            if (sr.RecordId != Publisher.RNF)
            {
                ForceUpdateSalesRecord(sr);
                return;
            }

            int id = SalesRecordExists(sr);
            if (id != Publisher.RNF)
            {
                string sCmd = "update sales set units_sold=@units_sold, units_returned=@units_returned, net_income=@net_income, net_units_sold=@net_units_sold, income_currency=@income_currency, trans_type=@trans_type where id=@id";
                if (mUpdateSalesCmd == null)
                {
                    mUpdateSalesCmd = mConnection.CreateCommand();
                    mUpdateSalesCmd.CommandText = sCmd;
                    mUpdateSalesCmd.Parameters.Add(new SQLiteParameter("@units_sold"));
                    mUpdateSalesCmd.Parameters.Add(new SQLiteParameter("@units_returned"));
                    mUpdateSalesCmd.Parameters.Add(new SQLiteParameter("@net_income"));
                    mUpdateSalesCmd.Parameters.Add(new SQLiteParameter("@net_units_sold"));
                    mUpdateSalesCmd.Parameters.Add(new SQLiteParameter("@id"));
                    mUpdateSalesCmd.Parameters.Add(new SQLiteParameter("@income_currency"));
                    mUpdateSalesCmd.Parameters.Add(new SQLiteParameter("@trans_type"));
                }

                mUpdateSalesCmd.Parameters["@units_sold"].Value = sr.UnitsSold;
                mUpdateSalesCmd.Parameters["@units_returned"].Value = sr.UnitsRefunded;
                mUpdateSalesCmd.Parameters["@net_income"].Value = sr.NetIncome;
                mUpdateSalesCmd.Parameters["@net_units_sold"].Value = sr.NetUnitsSold;
                mUpdateSalesCmd.Parameters["@id"].Value = id;
                mUpdateSalesCmd.Parameters["@income_currency"].Value = sr.Currency;
                mUpdateSalesCmd.Parameters["@trans_type"].Value = sr.TransactionType;

                try
                {
                    mUpdateSalesCmd.ExecuteNonQuery();
                }
                catch (Exception e)
                {
                    Program.HandleException(e, sCmd);
                }
            }
            else
            {
                InsertSalesRecord(sr);
            }
        }

        /// <summary>
        /// Counts vendors whose name starts with a fixed prefix; SQLite LIKE ignores ASCII case,
        /// and vendors with no sales count too. An error is reported and false returned.
        /// </summary>
        public bool HasGooglePlayRecords()
        {
            String sCmd = "select count(*) from vendors where name like 'Google%'";

            SQLiteCommand cmd = Connection.CreateCommand();
            cmd.CommandText = sCmd;

            try
            {
                Int64 res = (Int64)cmd.ExecuteScalar();
                return res > 0;
            }
            catch (Exception e)
            {
                Program.HandleException(e, sCmd);
            }

            return false;
        }

        /// <summary>
        /// Deletes the sales of every vendor matched by the same prefix; the vendor rows stay.
        /// </summary>
        public void DeleteGooglePlayRecords()
        {
            String sCmd = "delete from sales where vendor_id in (select id from vendors where name like 'Google%')";

            SQLiteCommand cmd = Connection.CreateCommand();
            cmd.CommandText = sCmd;

            try
            {
                cmd.ExecuteNonQuery();
            }
            catch (Exception e)
            {
                Program.WriteException(e);
            }
        }

        /// <summary>
        /// Loaded on first read and kept in memory afterward; AddToSkipList appends to this same
        /// list.
        /// </summary>
        public List<String> SkipList
        {
            get
            {
                if (mSkipList == null)
                {
                    LoadSkipList();
                }
                return mSkipList;
            }
        }

        /// <summary>
        /// Reads the single title column of every row; a read error leaves the list with the rows
        /// read so far.
        /// </summary>
        private void LoadSkipList()
        {
            String sCmd = "select * from skiplist";

            SQLiteCommand cmd = Connection.CreateCommand();
            cmd.CommandText = sCmd;

            mSkipList = new List<string>();

            SQLiteDataReader reader = null;
            try
            {
                reader = cmd.ExecuteReader();
                while (reader.Read())
                {
                    mSkipList.Add(reader.GetString(0));
                }
            }
            catch
            { }
            finally
            {
                reader.Close();
            }
        }

        /// <summary>
        /// The title goes into the in-memory list before the insert, so it stays there even when
        /// the insert fails; duplicates are not checked.
        /// </summary>
        public void AddToSkipList(String title)
        {
            String sCmd = "insert into skiplist (title) values (@title)";

            SQLiteCommand cmd = Connection.CreateCommand();
            cmd.CommandText = sCmd;
            cmd.Parameters.Add(new SQLiteParameter("@title", title));

            try
            {
                SkipList.Add(title);
                cmd.ExecuteNonQuery();
            }
            catch
            {
            }
        }

        /// <summary>
        /// Makes sure a USD head vendor of the alias type exists for each of seven fixed names;
        /// GetVendor inserts the missing ones, so repeated calls add nothing new.
        /// </summary>
        private void CreateDefaultVendorAliases()
        {
            GetVendor("ACX", "USD", Vendor.VENDOR_TYPE_ALIAS);
            GetVendor("Amazon Kindle", "USD", Vendor.VENDOR_TYPE_ALIAS);
            GetVendor("Apple", "USD", Vendor.VENDOR_TYPE_ALIAS);
            GetVendor("Google", "USD", Vendor.VENDOR_TYPE_ALIAS);
            GetVendor("Kobo", "USD", Vendor.VENDOR_TYPE_ALIAS);
            GetVendor("Barnes & Noble", "USD", Vendor.VENDOR_TYPE_ALIAS);
            GetVendor("CreateSpace", "USD", Vendor.VENDOR_TYPE_ALIAS);
        }

        /// <summary>
        /// Clears every cached alias and groups vendors under the seven head vendors by
        /// case-insensitive substring tests on their names. It then groups vendors under two fixed
        /// name prefixes by exact name and saves the result through CommitVendorAliasChanges. A
        /// vendor matching several substring groups keeps the Alias of the last group it matches.
        /// </summary>
        public void SetDefaultVendorAliases()
        {
            Vendor headVendor;

            // Remove all aliases first.
            foreach (Vendor vendor in mVendors)
            {
                vendor.AliasedVendors.Clear();
                vendor.Alias = 0;
            }

            var aliasedVendors = from vendor in mVendors
                                 where vendor.Name.ToLower().Contains("acx")
                                 orderby vendor.Name.Length
                                 select vendor;


            // The query above is deferred and runs in the loop below, after this lookup; the head
            // vendor matches its own filter, which is why the loop skips it.
            headVendor = GetVendor("ACX", "USD", Vendor.VENDOR_TYPE_ALIAS);

            foreach (Vendor vendor in aliasedVendors)
            {
                if (vendor != headVendor)
                {
                    vendor.Alias = headVendor.ID;
                    headVendor.AliasedVendors.Add(vendor);
                }
            }

            headVendor = GetVendor("Amazon Kindle", "USD", Vendor.VENDOR_TYPE_ALIAS);

            // Ordered by name rather than name length, unlike the other groups; names containing
            // the excluded substring are left for a later group.
            aliasedVendors = from vendor in mVendors
                             where vendor.Name.ToLower().Contains("amazon") && !vendor.Name.ToLower().Contains("createspace")
                             orderby vendor.Name
                             select vendor;

            foreach (Vendor vendor in aliasedVendors)
            {
                if (vendor != headVendor)
                {
                    vendor.Alias = headVendor.ID;
                    headVendor.AliasedVendors.Add(vendor);
                }
            }

            headVendor = GetVendor("Apple", "USD", Vendor.VENDOR_TYPE_ALIAS);

            aliasedVendors = from vendor in mVendors
                             where vendor.Name.ToLower().Contains("apple") ||
                                   vendor.Name.ToLower().Contains("ibookstore")
                             orderby vendor.Name.Length
                             select vendor;

            foreach (Vendor vendor in aliasedVendors)
            {
                if (vendor != headVendor)
                {
                    vendor.Alias = headVendor.ID;
                    headVendor.AliasedVendors.Add(vendor);
                }
            }

            headVendor = GetVendor("Google", "USD", Vendor.VENDOR_TYPE_ALIAS);

            aliasedVendors = from vendor in mVendors
                             where vendor.Name.ToLower().Contains("google") 
                             orderby vendor.Name.Length
                             select vendor;

            foreach (Vendor vendor in aliasedVendors)
            {
                if (vendor != headVendor)
                {
                    vendor.Alias = headVendor.ID;
                    headVendor.AliasedVendors.Add(vendor);
                }
            }

            headVendor = GetVendor("Kobo", "USD", Vendor.VENDOR_TYPE_ALIAS);

            aliasedVendors = from vendor in mVendors
                             where vendor.Name.ToLower().Contains("kobo")
                             orderby vendor.Name.Length
                             select vendor;

            foreach (Vendor vendor in aliasedVendors)
            {
                if (vendor != headVendor)
                {
                    vendor.Alias = headVendor.ID;
                    headVendor.AliasedVendors.Add(vendor);
                }
            }

            headVendor = GetVendor("Barnes & Noble", "USD", Vendor.VENDOR_TYPE_ALIAS);


            aliasedVendors = from vendor in mVendors
                             where vendor.Name.ToLower().Contains("nook") ||
                                   vendor.Name.ToLower().Contains("pubit") ||
                                   vendor.Name.ToLower().Contains("barnes")
                             orderby vendor.Name.Length
                             select vendor;

            foreach (Vendor vendor in aliasedVendors)
            {
                if (vendor != headVendor)
                {
                    vendor.Alias = headVendor.ID;
                    headVendor.AliasedVendors.Add(vendor);
                }
            }

            headVendor = GetVendor("CreateSpace", "USD", Vendor.VENDOR_TYPE_ALIAS);

            aliasedVendors = from vendor in mVendors
                             where vendor.Name.ToLower().Contains("createspace")
                             orderby vendor.Name.Length
                             select vendor;

            foreach (Vendor vendor in aliasedVendors)
            {
                if (vendor != headVendor)
                {
                    vendor.Alias = headVendor.ID;
                    headVendor.AliasedVendors.Add(vendor);
                }
            }

            // Now handle vendors from the same source as we expect to find
            // importing files from.

            var sortedVendors = from vendor in mVendors
                                where vendor.Name.ToLower().StartsWith("sw: ")
                                orderby vendor.Name
                                select vendor;

            // Unaliased vendors with the prefix are walked in name order: the first of each run of
            // identical names becomes the head, and later ones with that name join it. Three
            // vendors sharing one name in different currencies become one head with two members.
            headVendor = null;
            String lastName = null;
            foreach (Vendor vendor in sortedVendors)
            {
                // Vendors already placed in a group above keep their head.
                if (vendor.Alias > 0)
                    continue;

                if (headVendor == null)
                {
                    headVendor = vendor;
                    lastName = vendor.Name;
                }
                else if (lastName != vendor.Name)
                {
                    headVendor = vendor;
                    lastName = vendor.Name;
                }
                else
                {
                    lastName = vendor.Name;
                    vendor.Alias = headVendor.ID;
                    headVendor.AliasedVendors.Add(vendor);
                }
            }

            // Same exact-name grouping for the second prefix.
            sortedVendors = from vendor in mVendors
                            where vendor.Name.ToLower().StartsWith("d2d: ")
                            orderby vendor.Name
                            select vendor;

            headVendor = null;
            lastName = null;
            foreach (Vendor vendor in sortedVendors)
            {
                if (vendor.Alias > 0)
                    continue;

                if (headVendor == null)
                {
                    headVendor = vendor;
                    lastName = vendor.Name;
                }
                else if (lastName != vendor.Name)
                {
                    headVendor = vendor;
                    lastName = vendor.Name;
                }
                else
                {
                    lastName = vendor.Name;
                    vendor.Alias = headVendor.ID;
                    headVendor.AliasedVendors.Add(vendor);
                }
            }

            // Writes every cached Alias to the table and refreshes vendor_alias on sales.
            CommitVendorAliasChanges();
        }

        /// <summary>
        /// With a connection open, clears the 'open' flag in the file, detaches the settings,
        /// closes the connection and drops the cached commands; with none, it only clears the file
        /// name. Either way it returns true.
        /// </summary>
        public bool Close()
        {
            if (mConnection != null)
            {
                mOpen = false;
                mSettings.WriteSetting("open", mOpen);
                mSettings.CloseSettingsConnection();
                mConnection.Close();
                ResetCommands();
            }
            mConnection = null;
            mFileName = "";
            return true;
        }
    }
}
