using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Net.SourceForge.Koogra.Excel;

namespace TrackerBox
{
	/// <summary>
	/// The tables of one sales report file: a .csv, .txt or .tsv file gives one table, an .xls or
	/// .xlsx workbook one table per sheet. Reading errors are thrown to the caller.
	/// </summary>
	class DataContainer
	{
		public static CultureInfo usCulture = new CultureInfo("en-US");

		List<IDataTable> tables = new List<IDataTable>();
		string fileName;

		public DataContainer(string fileName)
		{
			this.fileName = fileName;
			string ext = Path.GetExtension(fileName).ToLower();
			if (ext == ".xls" || ext == ".xlsx") {
				Workbook wb = new Workbook(fileName);
				for (int i = 0; i < wb.Sheets.Count; i++)
					tables.Add(new XlsKoograDataTable(wb.Sheets[i]));
			} else if (ext == ".csv" || ext == ".txt" || ext == ".tsv") {
				// A file whose first line holds a tab is tab-separated, whatever its extension.
				string firstLine = "";
				using (StreamReader sr = new StreamReader(fileName))
					firstLine = sr.ReadLine() ?? "";
				char delimiter = (ext == ".tsv" || firstLine.Contains("\t")) ? '\t' : ',';
				tables.Add(new CsvDataTable(new CSVReader(fileName, delimiter)));
			} else {
				throw new NotSupportedException("Files of type " + ext + " are not sales reports.");
			}
		}

		public string FileName
		{
			get { return fileName; }
		}

		public int TableCount
		{
			get { return tables.Count; }
		}

		public IDataTable Table(int index)
		{
			if (index < 0 || index >= tables.Count)
				return null;
			return tables[index];
		}

		public IDataTable Table(string sheetName)
		{
			return tables.Find(t => t.name == sheetName);
		}
	}
}
