using System;
using System.Globalization;

namespace TrackerBox
{
	/// <summary>
	/// One table of a sales report (a CSV file or a worksheet), read a row at a time: setRow or
	/// nextRow picks the current row, and the getters read its cells by column index.
	/// </summary>
	interface IDataTable
	{
		int columns { get; }
		string name { get; }
		int rows { get; }

		int IndexOf(string value);
		int ColumnContains(string value, int startIndex = 0);
		bool CellContains(string value, int cellIndex);

		DateTime GetDate(int column, string datePattern = "", CultureInfo culture = null);
		decimal GetDecimal(int column, CultureInfo culture = null);
		double GetDouble(int column, CultureInfo culture = null);
		int GetInt(int column, CultureInfo culture = null);
		string GetString(int column);

		bool nextRow();
		bool setRow(int row);
	}
}
