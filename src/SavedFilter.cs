/*
 * Stores a named report filter: the selected titles, authors, vendors, transaction types, formats
 * and currencies, a date range and five boolean options. The Set methods copy the current
 * selections out of list controls, and Serialize flattens everything into one pipe-separated
 * string of eight sections. The reader constructor takes that string from the filter column and
 * rebuilds the fields through the private Deserialize, which also translates numeric
 * transaction-type codes into names.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Telerik.WinControls.UI;
using System.Data.SQLite;

namespace TrackerBox
{
    class SavedFilter
    {
        public int ID { get; set; }
        public String Name { get; set; }

        public int DateType { get; set; }
        public bool StartDateEnabled { get; set; }
        public bool EndDateEnabled { get; set; }
        public DateTime StartDate { get; set; }
        public DateTime EndDate { get; set; }

        public List<int> Titles = new List<int>();
        public List<int> Authors = new List<int>();
        public List<int> Vendors = new List<int>();
        public List<String> TransTypes = new List<String>();
        public List<int> Formats = new List<int>();
        public List<String> Currencies = new List<String>();

        public bool TitleAliases { get; set; }
        public bool AuthorAliases { get; set; }
        public bool VendorAliases { get; set; }
        public bool AutoExpandGroups { get; set; }
        public bool IncludeFreeDownloads { get; set; }

        /// <summary>
        /// Raw serialized text as read from the database; Serialize does not update it.
        /// </summary>
        public String filterData = "";

        public SavedFilter() { }

        /// <summary>
        /// Each Set method clears its list and then adds only the selected items, so an empty
        /// selection leaves an empty list. SetTitles, SetAuthors and SetVendors store the ID of the
        /// object in item.Value, while SetTransactionTypes and SetCurrencies store the displayed
        /// text.
        /// </summary>
        public void SetTitles(RadListDataItemCollection rdic)
        {
            Titles.Clear();
            foreach (RadListDataItem item in rdic)
            {
                if (item.Selected)
                {
                    Titles.Add(((Title)item.Value).ID);
                }
            }
        }

        public void SetAuthors(RadListDataItemCollection rdic)
        {
            Authors.Clear();
            foreach (RadListDataItem item in rdic)
            {
                if (item.Selected)
                {
                    Authors.Add(((Author)item.Value).ID);
                }
            }
        }

        public void SetVendors(RadListDataItemCollection rdic)
        {
            Vendors.Clear();
            foreach (RadListDataItem item in rdic)
            {
                if (item.Selected)
                {
                    Vendors.Add(((Vendor)item.Value).ID);
                }
            }
        }

        public void SetTransactionTypes(RadListDataItemCollection rdic)
        {
            TransTypes.Clear();
            foreach (RadListDataItem item in rdic)
            {
                if (item.Selected)
                {
                    TransTypes.Add(item.Text);
                }
            }
        }

        /// <summary>
        /// Expects item.Value to be a boxed int; any other type throws an InvalidCastException.
        /// </summary>
        public void SetFormats(RadListDataItemCollection rdic)
        {
            Formats.Clear();
            foreach (RadListDataItem item in rdic)
            {
                if (item.Selected)
                {
                    Formats.Add((int)item.Value);
                }
            }
        }

        public void SetCurrencies(RadListDataItemCollection rdic)
        {
            Currencies.Clear();
            foreach (RadListDataItem item in rdic)
            {
                if (item.Selected)
                {
                    Currencies.Add(item.Text);
                }
            }
        }

        public static String ListToString<T>(List<T> l)
        {
            return String.Join(",",l.ToArray());
        }

        /// <summary>
        /// Empty pieces are skipped, so an empty section or a doubled comma adds nothing. Each
        /// remaining piece is converted with Convert.ChangeType, which throws if, for example, an
        /// int list meets text.
        /// </summary>
        public static void StringToList<T>(String s, List<T> l)
        {
            l.Clear();
            foreach (String ss in s.Split(','))
            {
                if (ss.Length > 0)
                {
                    l.Add((T)Convert.ChangeType(ss,typeof(T)));
                }
            }
        }

        /// <summary>
        /// Produces five comma-separated fields: date type, start enabled, start date, end enabled,
        /// end date. The dates use the current culture's short format, as does Convert.ToDateTime
        /// when they are read back.
        /// </summary>
        private String SerializeDateInfo()
        {
            StringBuilder sb = new StringBuilder();

            sb.Append(DateType.ToString()+",");
            sb.Append(StartDateEnabled.ToString() + ",");
            sb.Append(StartDate.ToShortDateString() + ",");
            sb.Append(EndDateEnabled.ToString() + ",");
            sb.Append(EndDate.ToShortDateString());

            return sb.ToString();
        }

        /// <summary>
        /// Returns false without changing anything unless there are exactly five fields. A flag is
        /// true only when its text equals bool.TrueString, which is what bool.ToString wrote. A
        /// date is parsed only when its flag is set; otherwise the property keeps its current
        /// value.
        /// </summary>
        private bool DeserializeDateInfo(String data)
        {
            String[] vals = data.Split(',');
            if (vals.Length != 5)
            {
                return false;
            }

            DateType = Convert.ToInt32(vals[0]);
            StartDateEnabled = vals[1] == bool.TrueString;
            if (StartDateEnabled)
            {
                StartDate = Convert.ToDateTime(vals[2]);
            }
            EndDateEnabled = vals[3] == bool.TrueString;
            if (EndDateEnabled)
            {
                EndDate = Convert.ToDateTime(vals[4]);
            }

            return true;
        }

        /// <summary>
        /// Numeric codes 0 to 4 become All, Sales, Borrows, Pages Read and Free, so 1,4 becomes
        /// Sales and Free. The loop stops at the first non-numeric entry, and other numbers are
        /// left as they are.
        /// </summary>
        private void DeserializeTranstypes(String data)
        {
            StringToList<String>(data, TransTypes);
            for (int i = 0; i < TransTypes.Count; i++)
            {
                if(Int32.TryParse(TransTypes[i], out _) == false)
                {
                    break;
                }

                switch (TransTypes[i])
                {
                    case "0":
                        TransTypes[i] = "All";
                        break;
                    case "1":
                        TransTypes[i] = "Sales";
                        break;
                    case "2":
                        TransTypes[i] = "Borrows";
                        break;
                    case "3":
                        TransTypes[i] = "Pages Read";
                        break;
                    case "4":
                        TransTypes[i] = "Free";
                        break;
                }
            }
        }

        /// <summary>
        /// Writes the five option flags in the order DeserializeOptionsInfo reads them, so the two
        /// must change together.
        /// </summary>
        private String SerializeOptionsInfo()
        {
            StringBuilder sb = new StringBuilder();

            sb.Append(TitleAliases.ToString() + ",");
            sb.Append(AuthorAliases.ToString() + ",");
            sb.Append(VendorAliases.ToString() + ",");
            sb.Append(AutoExpandGroups.ToString() + ",");
            sb.Append(IncludeFreeDownloads);

            return sb.ToString();
        }

        private bool DeserializeOptionsInfo(String data)
        {
            String[] vals = data.Split(',');
            if (vals.Length != 5)
            {
                return false;
            }

            TitleAliases = vals[0] == bool.TrueString;
            AuthorAliases = vals[1] == bool.TrueString;
            VendorAliases = vals[2] == bool.TrueString;
            AutoExpandGroups = vals[3] == bool.TrueString;
            IncludeFreeDownloads = vals[4] == bool.TrueString;

            return true;
        }

        /// <summary>
        /// Section order is titles, authors, vendors, transaction types, formats, currencies, date
        /// info, options. With only Titles 3 and 7 selected, the string starts 3,7 and then six
        /// pipes with nothing between them before the date fields.
        /// </summary>
        public String Serialize()
        {
            StringBuilder sb = new StringBuilder();

            sb.Append(ListToString<int>(Titles));
            sb.Append("|" + ListToString<int>(Authors));
            sb.Append("|" + ListToString<int>(Vendors));
            sb.Append("|" + ListToString<String>(TransTypes));
            sb.Append("|" + ListToString<int>(Formats));
            sb.Append("|" + ListToString<String>(Currencies));
            sb.Append("|" + SerializeDateInfo());
            sb.Append("|" + SerializeOptionsInfo());

            return sb.ToString();
        }

        /// <summary>
        /// Anything other than exactly eight sections returns false with no field changed. The
        /// results of the date and option helpers are ignored, so a malformed subsection leaves
        /// those properties as they were.
        /// </summary>
        private bool Deserialize(String data)
        {
            String[] parts = data.Split('|');

            if (parts.Length != 8)
            {
                return false;
            }

            StringToList<int>(parts[0], Titles);
            StringToList<int>(parts[1], Authors);
            StringToList<int>(parts[2], Vendors);
            DeserializeTranstypes(parts[3]);
            StringToList<int>(parts[4], Formats);
            StringToList<String>(parts[5], Currencies);
            DeserializeDateInfo(parts[6]);
            DeserializeOptionsInfo(parts[7]);

            return true;
        }

        /// <summary>
        /// The result of Deserialize is discarded, so a malformed filter string leaves the lists
        /// empty and the other settings at their defaults, while ID, Name and filterData are still
        /// set.
        /// </summary>
        public SavedFilter(SQLiteDataReader dr)
        {
            ID = dr.GetInt32(dr.GetOrdinal("id"));
            Name = dr.GetString(dr.GetOrdinal("name"));
            filterData = dr.GetString(dr.GetOrdinal("filter"));

            Deserialize(filterData);
        }
    }
}
