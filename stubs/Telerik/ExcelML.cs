// Stand-in for Telerik UI for WinForms: the grid's ExcelML export (the Excel 2003 XML Spreadsheet format).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Xml;
using Telerik.WinControls.Export;
using Telerik.WinControls.UI.Export.ExcelML;

namespace Telerik.WinControls.Export
{
    /// <summary>
    /// The type an exported cell is written as.
    /// </summary>
    public enum DataType { String, Number, DateTime }
}

namespace Telerik.WinControls.UI.Export
{
    /// <summary>
    /// Writes the grid as an XML Spreadsheet: a bold header row, then one row per data row. Numbers are
    /// Number cells and the rest String cells holding the text the grid shows, unless ExcelCellFormatting
    /// retypes a cell (a DateTime cell holds the date; its style's number format shows it).
    /// </summary>
    public class ExportToExcelML
    {
        private const string SpreadsheetNs = "urn:schemas-microsoft-com:office:spreadsheet";
        private readonly RadGridView grid;

        public ExportToExcelML(RadGridView grid) { this.grid = grid; }

        public HiddenOption HiddenColumnOption { get; set; }
        public event ExcelCellFormattingEventHandler ExcelCellFormatting;

        public void RunExport(string fileName)
        {
            List<GridViewDataColumn> columns = GridExport.Columns(grid, HiddenColumnOption);
            List<List<ExcelCellFormattingEventArgs>> rows = new List<List<ExcelCellFormattingEventArgs>>();
            foreach (GridViewRowInfo row in grid.OrderedRows())
            {
                List<ExcelCellFormattingEventArgs> cells = new List<ExcelCellFormattingEventArgs>();
                foreach (GridViewDataColumn column in columns)
                {
                    object value = row.Cells[column.Name].Value;
                    DataType type = GridExport.IsNumber(value) ? DataType.Number : DataType.String;
                    ExcelCellFormattingEventArgs cell = new ExcelCellFormattingEventArgs(new CellElement(value, type, column.FormatValue(value)));
                    ExcelCellFormatting?.Invoke(this, cell);
                    cells.Add(cell);
                }
                rows.Add(cells);
            }

            XmlWriterSettings settings = new XmlWriterSettings { Indent = true, Encoding = new UTF8Encoding(false) };
            using (XmlWriter xml = XmlWriter.Create(fileName, settings))
            {
                xml.WriteStartDocument();
                xml.WriteProcessingInstruction("mso-application", "progid=\"Excel.Sheet\"");
                xml.WriteStartElement("", "Workbook", SpreadsheetNs);
                xml.WriteAttributeString("xmlns", "ss", null, SpreadsheetNs);
                xml.WriteStartElement("", "Styles", SpreadsheetNs);
                xml.WriteStartElement("", "Style", SpreadsheetNs);
                xml.WriteAttributeString("ss", "ID", SpreadsheetNs, "Header");
                xml.WriteStartElement("", "Font", SpreadsheetNs);
                xml.WriteAttributeString("ss", "Bold", SpreadsheetNs, "1");
                xml.WriteEndElement();
                xml.WriteEndElement();
                foreach (DisplayFormatType format in Enum.GetValues(typeof(DisplayFormatType)))
                {
                    if (format == DisplayFormatType.None) continue;
                    xml.WriteStartElement("", "Style", SpreadsheetNs);
                    xml.WriteAttributeString("ss", "ID", SpreadsheetNs, format.ToString());
                    xml.WriteStartElement("", "NumberFormat", SpreadsheetNs);
                    xml.WriteAttributeString("ss", "Format", SpreadsheetNs, NumberFormat(format));
                    xml.WriteEndElement();
                    xml.WriteEndElement();
                }
                xml.WriteEndElement();

                xml.WriteStartElement("", "Worksheet", SpreadsheetNs);
                // The sheet is always named Sheet1 here, while Telerik's own exporter takes the
                // worksheet's name from its SheetName property.
                xml.WriteAttributeString("ss", "Name", SpreadsheetNs, "Sheet1");
                xml.WriteStartElement("", "Table", SpreadsheetNs);
                xml.WriteStartElement("", "Row", SpreadsheetNs);
                foreach (GridViewDataColumn column in columns)
                    WriteCell(xml, "Header", DataType.String, column.HeaderText ?? "");
                xml.WriteEndElement();
                foreach (List<ExcelCellFormattingEventArgs> cells in rows)
                {
                    xml.WriteStartElement("", "Row", SpreadsheetNs);
                    foreach (ExcelCellFormattingEventArgs cell in cells)
                    {
                        DataElement data = cell.ExcelCellElement.Data;
                        DisplayFormatType format = cell.ExcelStyleElement.NumberFormat.FormatType;
                        string style = format == DisplayFormatType.None ? null : format.ToString();
                        if (data.DataType == DataType.Number && GridExport.IsNumber(data.DataItem))
                            WriteCell(xml, style, DataType.Number, Convert.ToString(data.DataItem, CultureInfo.InvariantCulture));
                        else if (data.DataType == DataType.DateTime && data.DataItem is DateTime)
                            WriteCell(xml, style, DataType.DateTime, ((DateTime)data.DataItem).ToString("yyyy-MM-dd'T'HH:mm:ss.fff", CultureInfo.InvariantCulture));
                        else
                            WriteCell(xml, style, DataType.String, data.Text);
                    }
                    xml.WriteEndElement();
                }
                xml.WriteEndElement();
                xml.WriteEndElement();
                xml.WriteEndElement();
                xml.WriteEndDocument();
            }
        }

        private static void WriteCell(XmlWriter xml, string style, DataType type, string text)
        {
            xml.WriteStartElement("", "Cell", SpreadsheetNs);
            if (style != null) xml.WriteAttributeString("ss", "StyleID", SpreadsheetNs, style);
            xml.WriteStartElement("", "Data", SpreadsheetNs);
            xml.WriteAttributeString("ss", "Type", SpreadsheetNs, type.ToString());
            xml.WriteString(text);
            xml.WriteEndElement();
            xml.WriteEndElement();
        }

        private static string NumberFormat(DisplayFormatType format)
        {
            switch (format)
            {
                case DisplayFormatType.Date: return "Short Date";
                default: return "General";
            }
        }
    }
}

namespace Telerik.WinControls.UI.Export.ExcelML
{
    public delegate void ExcelCellFormattingEventHandler(object sender, ExcelCellFormattingEventArgs e);

    public class ExcelCellFormattingEventArgs : EventArgs
    {
        internal ExcelCellFormattingEventArgs(CellElement cell) { ExcelCellElement = cell; }

        public CellElement ExcelCellElement { get; }
        public StyleElement ExcelStyleElement { get; } = new StyleElement();
    }

    public class CellElement
    {
        internal CellElement(object value, DataType type, string text) { Data = new DataElement(value, type, text); }

        public DataElement Data { get; }
    }

    public class DataElement
    {
        internal DataElement(object value, DataType type, string text)
        {
            DataItem = value;
            DataType = type;
            Text = text;
        }

        /// <summary>
        /// The grid cell's value.
        /// </summary>
        public object DataItem { get; }
        public DataType DataType { get; set; }

        /// <summary>
        /// The text the grid shows, written for a String cell.
        /// </summary>
        internal string Text { get; }
    }

    public class StyleElement
    {
        public NumberFormatElement NumberFormat { get; } = new NumberFormatElement();
    }

    public class NumberFormatElement
    {
        public DisplayFormatType FormatType { get; set; }
    }
}
