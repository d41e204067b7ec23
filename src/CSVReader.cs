using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace TrackerBox
{
	/// <summary>
	/// Reads a whole delimited text file into rows. Fields may be quoted with '"', a quoted field
	/// may hold the delimiter, line breaks and doubled quotes ("").
	/// </summary>
	class CSVReader
	{
		List<CSVRow> rowList = new List<CSVRow>();
		int fieldCount;

		public CSVReader(string fileName, char delimiter)
		{
			string text = File.ReadAllText(fileName);
			List<string> fields = new List<string>();
			StringBuilder field = new StringBuilder();
			bool quoted = false;
			for (int i = 0; i < text.Length; i++) {
				char c = text[i];
				if (quoted) {
					if (c != '"') {
						field.Append(c);
					} else if (i + 1 < text.Length && text[i + 1] == '"') {
						field.Append('"');
						i++;
					} else {
						quoted = false;
					}
				} else if (c == '"' && field.Length == 0) {
					quoted = true;
				} else if (c == delimiter) {
					fields.Add(field.ToString());
					field.Clear();
				} else if (c == '\r' || c == '\n') {
					if (c == '\r' && i + 1 < text.Length && text[i + 1] == '\n')
						i++;
					fields.Add(field.ToString());
					field.Clear();
					AddRow(fields);
					fields = new List<string>();
				} else {
					field.Append(c);
				}
			}
			if (field.Length > 0 || fields.Count > 0) {
				fields.Add(field.ToString());
				AddRow(fields);
			}
		}

		void AddRow(List<string> fields)
		{
			rowList.Add(new CSVRow(fields.ToArray()));
			fieldCount = Math.Max(fieldCount, fields.Count);
		}

		/// <summary>
		/// The widest row's field count, so preamble lines above the header do not hide columns.
		/// </summary>
		public int FieldCount()
		{
			return fieldCount;
		}

		public int RowCount()
		{
			return rowList.Count;
		}

		public CSVRow Row(int index)
		{
			if (index < 0 || index >= rowList.Count)
				return null;
			return rowList[index];
		}
	}

	/// <summary>
	/// One row of a CSVReader. Numbers without a culture are read the US way.
	/// </summary>
	class CSVRow
	{
		string[] fields;

		public CSVRow(string[] values)
		{
			fields = values;
		}

		public int FieldCount
		{
			get { return fields.Length; }
		}

		/// <summary>
		/// A column past the end of a short row reads as an empty cell.
		/// </summary>
		public string GetString(int column)
		{
			if (column < 0 || column >= fields.Length)
				return "";
			return fields[column];
		}

		public int IndexOf(string value)
		{
			return Array.IndexOf(fields, value);
		}

		public int IndexContains(string value, int startIndex)
		{
			for (int i = Math.Max(startIndex, 0); i < fields.Length; i++) {
				if (fields[i].Contains(value))
					return i;
			}
			return -1;
		}

		/// <summary>
		/// Text that does not parse is reported and gives DateTime.MinValue.
		/// </summary>
		public DateTime GetDate(int column, string datePattern = "", CultureInfo culture = null)
		{
			string s = GetString(column).Trim();
			try {
				if (datePattern.Length > 0)
					return Utils.StringToDate(s, datePattern, culture);
				return DateTime.Parse(s, culture ?? DataContainer.usCulture);
			} catch (Exception e) {
				Program.HandleException(e, "Date Value: " + s);
			}
			return DateTime.MinValue;
		}

		/// <summary>
		/// An empty cell gives 0; currency signs, thousands separators and brackets are allowed.
		/// </summary>
		public decimal GetDecimal(int column, CultureInfo culture = null)
		{
			string s = GetString(column).Trim();
			if (s.Length == 0)
				return 0;
			return decimal.Parse(s, NumberStyles.Any, culture ?? DataContainer.usCulture);
		}

		public int GetInt(int column)
		{
			string s = GetString(column).Trim();
			if (s.Length == 0)
				return 0;
			return int.Parse(s, NumberStyles.Any, DataContainer.usCulture);
		}
	}
}
