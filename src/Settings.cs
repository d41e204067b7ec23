using System;

using System.Data.SQLite;
using System.Windows.Forms;


namespace TrackerBox
{
	/// <summary>
	/// This sets the program up to use an external database file stored wherever someone wants
	/// </summary>
	class Settings
	{
		//support open and close on-the-fly when database name is set
        private SQLiteConnection mSettingsConnection;

        private string mFileName = "";
		//holder declarations - will only be DECLARED once
        private SQLiteCommand mCreateSettingCmd;
        private SQLiteCommand mReadSettingCmd;
        private SQLiteCommand mWriteSettingCmd;

		/// <summary>
		/// Creates a new Settings that exists in an external file with the given name
		/// 
		/// There are lazily created Command instances stored here when they are requested to prevent repeatedly
		/// having to create new ones.
		/// </summary>
		/// <param name="fileName">Specify the filename for the external SQLite database to be used.  If the
		/// file does not exist, it will be created</param>
		public Settings(string fileName = "")
		{
            mFileName = fileName;
		}

        private bool VerifySettingsConnection()
        {
            // With no connection yet, the file named in the constructor is opened or created on
            // first use.
            if (mSettingsConnection is null)
            {
                return OpenSettingsConnection();
            }
            else if (mSettingsConnection.State == System.Data.ConnectionState.Broken)
            {
                mSettingsConnection.Close();
                // Cached commands are bound to the connection they were created on, so they are
                // dropped before reopening and rebuilt lazily on the next call.
                ResetSettingsCommands();
                try
                {
                    mSettingsConnection.Open();
                }
                catch (Exception ex)
                {
                    Program.HandleException(ex, "");
                    return false;
                }
            }
            return true;
        }

        public bool AttachToOpenConnection(SQLiteConnection connection)
        {
            if (connection is null)
                return false;

            if (mSettingsConnection is not null)
            {
                CloseSettingsConnection();
            }

            mFileName = "";
            // The connection is borrowed, so mFileName is cleared to make CloseSettingsConnection
            // drop the reference without closing it. Commands cached from an earlier connection
            // are dropped and rebuilt on the new one.
            mSettingsConnection = connection;
            ResetSettingsCommands();

            // An attached database gets the settings table only if it lacks one; false means the
            // table neither existed nor could be created.
            return TableExists("settings") || CreateSettingsTable();
        }

        public bool TableExists(string tableName)
        {
            bool output = false;
            SQLiteCommand cmd = mSettingsConnection.CreateCommand();
            cmd.CommandText = "select name from sqlite_master where type = 'table' and name = @name";
            cmd.Parameters.Add(new SQLiteParameter("@name", tableName));

            SQLiteDataReader reader = null;
            try
            {
                reader = cmd.ExecuteReader();
                if (reader.Read())
                    output = true;
            }
            catch (Exception)
            {
                
            }
            finally
            {
                reader?.Close();
            }

            return output;
        }

        private bool CreateSettingsTable()
        {
            try
            {
                var createCommand = mSettingsConnection.CreateCommand();
                createCommand.CommandText = "CREATE TABLE settings (name TEXT NOT NULL UNIQUE,value TEXT)";
                createCommand.ExecuteNonQuery();
            }
            catch (Exception ex)
            {
                Program.HandleException(ex, "");
                return false;
            }

            return true;
        }

        public bool OpenSettingsConnection()
        {
            if (mSettingsConnection is null)
            {
                if (!System.IO.File.Exists(mFileName))
                {
                    try
                    {
                        SQLiteConnection.CreateFile(mFileName);
                        mSettingsConnection = new SQLiteConnection("Data Source=" + mFileName);
                        mSettingsConnection.Open();
                        // The table is made only for a newly created file; an existing file is
                        // assumed to have it already, and a failure here is reported but still
                        // leaves the connection open.
                        CreateSettingsTable();   
                    }
                    catch (Exception ex)
                    {
                        mSettingsConnection = null;
                        Program.HandleException(ex, "Tried to create file: " + mFileName);
                        return false;
                    }
                }
                else
                {
                    try
                    {
                        mSettingsConnection = new SQLiteConnection("Data Source=" + mFileName);
                        mSettingsConnection.Open();
                    }
                    catch (Exception ex)
                    {
                        mSettingsConnection = null;
                        Program.HandleException(ex, "Tried to open settings File: " + mFileName);
                        return false;
                    }
                }
            }
			else if (mSettingsConnection.State == System.Data.ConnectionState.Broken)
			{
				mSettingsConnection.Close();
				ResetSettingsCommands();
                try
				{
					mSettingsConnection.Open();
				}
				catch (Exception ex)
				{
					Program.HandleException(ex, "");
					return false;
				}
			}
            return true;
        }
		/// <summary>
		/// Sets all of the settings commands to null.  We have to start with fresh commands in case there
		/// is a new connection that was created
		/// </summary>
        private void ResetSettingsCommands()
        {
			mCreateSettingCmd = null;
            mReadSettingCmd = null;
            mWriteSettingCmd = null;
        }
		/// <summary>
		/// Close the current connection
		/// </summary>
        public void CloseSettingsConnection()
        {
            if (mSettingsConnection is null)
                return;

            // Only a connection this class opened from a file is closed; one passed to
            // AttachToOpenConnection leaves mFileName empty and stays open for its owner.
            if (mFileName?.Length > 0)
                mSettingsConnection.Close();

            mSettingsConnection = null;
        }
        /// <summary>
        /// Gets and returns a bool for a given setting name.  See GetString for default
        /// <returns>A bool for the setting, or the default value</returns>
        /// </summary>
        public bool GetBool(string settingName, object defaultValue)
        {
            // Convert.ToBoolean parses "True" or "False" ignoring case; a stored value such as "1"
            // throws FormatException to the caller.
            return Convert.ToBoolean(GetString(settingName, defaultValue));
        }
        /// <summary>
        /// Gets and returns an int for a given setting name.  See GetString for default
        /// <returns>An int for the setting, or the default value</returns>
        /// </summary>
        public int GetInt(string settingName, object defaultValue)
        {
            // A stored value that is not a valid Int32 makes Convert.ToInt32 throw to the caller,
            // not fall back to the default.
            return Convert.ToInt32(GetString(settingName, defaultValue));
        }
        /// <summary>
        /// Gets and returns a string for a given setting name.  If the setting does not already exist,
        /// it is created with the given default value and the default value is returned
        /// </summary>
        /// <param name="settingName">The name of the setting to get</param>
        /// <param name="defaultValue">The default value to use in the case that the setting does not already exist,
        /// Or either the setting name or value is invalid</param>
        /// <returns>A string for the setting, or the default value for one of a few cases when the default is used</returns>
        /// <example>
        /// GetSetting("favoritecolor", "blue") would return the value of "favoritecolor" in the External Settings DB.  If "favoritecolor"
        /// didn't already exist, it would be set to "blue" and "blue" would be returned
        /// </example>
        public string GetString(string settingName, object defaultValue) 
        {
			// A null default becomes an empty string, and that is what gets stored and returned.
			string sDefVal = "";
			if (defaultValue is not null) sDefVal = defaultValue.ToString();
			if (!VerifySettingsConnection())
				return sDefVal;

			string curValue = sDefVal;

			//create the read setting command only once and then store it as a member variable
			try
			{
				if (mReadSettingCmd is null)
				{
					mReadSettingCmd = mSettingsConnection.CreateCommand();
					mReadSettingCmd.CommandText = "select value from settings where name=@name";
					mReadSettingCmd.Parameters.Add(new SQLiteParameter("@name"));
				}
			
				// The parameter value is set on every call because the cached command keeps the
				// previous name.
				mReadSettingCmd.Parameters["@name"].Value = settingName;
			}
			catch (Exception ex)
			{
                Program.HandleException( ex, "Setting Name: "+settingName );
				return sDefVal;
			}
			//execute the read setting command outside the command creation routine ;)
			try
			{
				// ExecuteScalar yields null when no row matches, and the cast keeps that null,
				// which is how a missing setting is detected below. A NULL stored value comes back
				// as DBNull, which fails the cast and leaves curValue at the default.
				curValue = (string)mReadSettingCmd.ExecuteScalar();
			}
			catch (Exception ex)
			{
				Program.HandleException( ex, "" );
			}
			// A missing setting is inserted with the default, so the next read returns the stored
			// value. If the read itself failed, curValue is still the default and not null, so
			// nothing is inserted.
			if (curValue is null)
			{
				//no return data - the setting doesn't exist.  Insert it.
				CreateSetting(settingName, sDefVal);
				return sDefVal;
			}

			return curValue;
        }
        /// <summary>
        /// Creates a new setting in the setting DB
        /// </summary>
        /// <param name="settingName">The name of the new setting</param>
        /// <param name="value">The default value for the setting</param>
        public void CreateSetting(string settingName, string value)
        {
			if (!VerifySettingsConnection())
				return;

			//create the create setting command only once and then store it as a member variable
			if (mCreateSettingCmd is null)
			{
				mCreateSettingCmd = mSettingsConnection.CreateCommand();
				string createCommand = "insert into settings (name, value) values (@name, @value)";
				mCreateSettingCmd.CommandText = createCommand;
				mCreateSettingCmd.Parameters.Add(new SQLiteParameter("@name"));
				mCreateSettingCmd.Parameters.Add(new SQLiteParameter("@value"));
			}
			mCreateSettingCmd.Parameters["@name"].Value = settingName;
			mCreateSettingCmd.Parameters["@value"].Value = value;
			try
			{
				// The name column is UNIQUE, so inserting an existing name fails and is reported
				// through HandleException without changing the stored value.
				mCreateSettingCmd.ExecuteNonQuery();
			}
			catch (Exception ex)
			{
				Program.HandleException(ex, "Failed to create setting in "+mFileName+": "+settingName);
			}
        }

        /// <summary>
        /// Changes the value for a given setting name
        /// </summary>
        /// <param name="settingName">The setting name to change</param>
        /// <param name="value">The new value to use</param>
        public void WriteSetting(string settingName, object value) 
        {
			//no conn, return
			if (!VerifySettingsConnection())
				return;

			if (mWriteSettingCmd is null)
			{
				mWriteSettingCmd = mSettingsConnection.CreateCommand();
				// An update for a name that does not exist changes no rows and gives no error, so
				// a setting must exist, for example through GetString, before it can be written.
				mWriteSettingCmd.CommandText = "update settings set value = @value where name = @name";

				mWriteSettingCmd.Parameters.Add(new SQLiteParameter("@value"));
				mWriteSettingCmd.Parameters.Add(new SQLiteParameter("@name"));
			}
			//execute the command
			try
			{
				// A null value throws here and is reported by the handler.
				mWriteSettingCmd.Parameters["@value"].Value = value.ToString();
				mWriteSettingCmd.Parameters["@name"].Value = settingName;
				mWriteSettingCmd.ExecuteNonQuery();
			}
			catch (Exception ex)
			{
				Program.HandleException( ex, "Failed To Write Setting "+settingName+"["+value+"]");
			}
        }
	}
}
