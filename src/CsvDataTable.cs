/*
 * Adapts CSVReader to IDataTable as a row cursor that starts at row 0: setRow or nextRow selects
 * the current CSVRow, and every lookup and getter reads from that row.
 */
using System;
using System.Data;
using System.Globalization;
using System.Linq;

namespace TrackerBox
{
	/// <summary>
	/// Interpret CSVReader as an IDataTable
	/// </summary>
	class CsvDataTable : IDataTable
	{
		CSVReader reader;
		CSVRow curRow;
		int rowIndex;
		
		public CsvDataTable(CSVReader csvReader)
		{
			reader = csvReader;
			curRow = reader.Row(0);
		}
		
		public int columns { get { return reader.FieldCount(); } }
		public string name { get { return ""; } }
		public int rows { get { return reader.RowCount(); } }

		public int IndexOf(string value)
		{
			return curRow.IndexOf(value);
		}
		
		public int ColumnContains(string value, int startIndex=0)
		{
			return curRow.IndexContains(value, startIndex);
		}
		
		public bool CellContains(string value, int cellIndex)
		{
			// A missing row or an index past the row's last field yields false.
			if (curRow == null) {
				return false;
			}
			if (cellIndex >= curRow.FieldCount) {
				return false;
			}
			
			return curRow.GetString(cellIndex).Contains(value);
		}

		public DateTime GetDate(int column, string datePattern = "", CultureInfo culture = null)
		{
			// An empty pattern falls back to the row's own date parsing; culture is passed along
			// only together with a pattern.
			if (datePattern.Length > 0) {
				return curRow.GetDate(column, datePattern, culture);
			} else {
				return curRow.GetDate(column);
			}
		}

		public decimal GetDecimal(int column, CultureInfo culture = null)
		{
			return curRow.GetDecimal(column, culture);
		}

		public double GetDouble(int column, CultureInfo culture = null)
		{
			return Convert.ToDouble(curRow.GetString(column), culture);
		}

		public int GetInt(int column, CultureInfo culture = null)
		{
			// culture is ignored here; the row's own integer parsing applies.
			return curRow.GetInt(column);
		}

		public bool nextRow()
		{
			// Example: with 3 rows and the cursor on row 2, setRow(3) fails and the cursor stays
			// on row 2.
			return setRow(this.rowIndex + 1);
		}

		public bool setRow(int row)
		{
			if (row >= 0 && row < rows) {
				rowIndex = row;
				curRow = reader.Row(rowIndex);
				return true;
			}
			return false;
		}

		public string GetString(int column)
		{
			return curRow.GetString(column);
		}
	}
}
