using System.Collections.Generic;

namespace TrackerBox
{
	/// <summary>
	/// Finds a report's columns by their header text in one header row, so a layout whose columns
	/// move still imports. columnNames keeps each header as found, e.g. "Final Amount (USD)".
	/// </summary>
	class ColumnMapper
	{
		public enum ColTypes { Date, Title, Author, ISBN, VBID, TransType, Vendor, Sold, NetIncome, Country }

		public Dictionary<ColTypes, string> columnNames = new Dictionary<ColTypes, string>();
		Dictionary<ColTypes, int> indexes = new Dictionary<ColTypes, int>();
		IDataTable table;
		int headerRow;

		public ColumnMapper(IDataTable dt, int row)
		{
			table = dt;
			headerRow = row;
		}

		/// <summary>
		/// A header equal to name wins; otherwise the first header from startIndex on that holds
		/// name. Returns false when there is neither.
		/// </summary>
		public bool Map(ColTypes type, string name, int startIndex)
		{
			table.setRow(headerRow);
			int col = table.IndexOf(name);
			if (col < startIndex)
				col = table.ColumnContains(name, startIndex);
			if (col < 0)
				return false;
			indexes[type] = col;
			columnNames[type] = table.GetString(col);
			return true;
		}

		public bool Contains(ColTypes type)
		{
			return indexes.ContainsKey(type);
		}

		/// <summary>
		/// -1 for a column that was not mapped.
		/// </summary>
		public int Index(ColTypes type)
		{
			int col;
			return indexes.TryGetValue(type, out col) ? col : -1;
		}
	}
}
