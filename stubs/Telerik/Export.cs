// Stand-in for Telerik UI for WinForms: the grid's CSV and HTML exports, and what every export shares.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Windows.Forms;
using Telerik.WinControls.UI.Export.CSV;

namespace Telerik.WinControls.UI.Export
{
    public enum HiddenOption { ExportAlways, DoNotExport }

    /// <summary>
    /// How an ExcelML cell's number is shown; None leaves the cell unstyled.
    /// </summary>
    public enum DisplayFormatType { None, Date }

    internal static class GridExport
    {
        /// <summary>
        /// The grid's columns in order, less the hidden ones when those are not exported.
        /// </summary>
        internal static List<GridViewDataColumn> Columns(RadGridView grid, HiddenOption option)
        {
            return grid.Columns.Where(c => c.IsVisible || option != HiddenOption.DoNotExport).ToList();
        }

        /// <summary>
        /// The file name, with the extension added when it has none.
        /// </summary>
        internal static string FileName(string fileName, string extension)
        {
            if (Path.HasExtension(fileName) || string.IsNullOrEmpty(extension)) return fileName;
            return fileName + "." + extension.TrimStart('.');
        }

        internal static bool IsNumber(object value)
        {
            return value is sbyte || value is byte || value is short || value is ushort || value is int || value is uint
                || value is long || value is ulong || value is float || value is double || value is decimal;
        }

        internal static HorizontalAlignment Horizontal(ContentAlignment alignment)
        {
            switch (alignment)
            {
                case ContentAlignment.TopRight: case ContentAlignment.MiddleRight: case ContentAlignment.BottomRight:
                    return HorizontalAlignment.Right;
                case ContentAlignment.TopCenter: case ContentAlignment.MiddleCenter: case ContentAlignment.BottomCenter:
                    return HorizontalAlignment.Center;
                default:
                    return HorizontalAlignment.Left;
            }
        }
    }

    /// <summary>
    /// Writes the grid as comma-separated text (RFC 4180): a header line, then one line per data row
    /// with each value as the grid shows it.
    /// </summary>
    public class ExportToCSV
    {
        private readonly RadGridView grid;

        public ExportToCSV(RadGridView grid) { this.grid = grid; }

        public HiddenOption HiddenColumnOption { get; set; }
        public string FileExtension { get; set; } = "csv";
        public event CSVCellFormattingEventHandler CSVCellFormatting;

        public void RunExport(string fileName)
        {
            List<GridViewDataColumn> columns = GridExport.Columns(grid, HiddenColumnOption);
            StringBuilder csv = new StringBuilder();
            csv.Append(string.Join(",", columns.Select(c => Quote(c.HeaderText)))).Append("\r\n");
            foreach (GridViewRowInfo row in grid.OrderedRows())
            {
                List<string> fields = new List<string>();
                foreach (GridViewDataColumn column in columns)
                {
                    object value = row.Cells[column.Name].Value;
                    string text = column.FormatValue(value);
                    CSVCellFormatting?.Invoke(this, new CSVCellFormattingEventArgs(value ?? text));
                    fields.Add(Quote(text));
                }
                csv.Append(string.Join(",", fields)).Append("\r\n");
            }
            File.WriteAllText(GridExport.FileName(fileName, FileExtension), csv.ToString(), new UTF8Encoding(true));
        }

        private static string Quote(string field)
        {
            if (field == null) return "";
            return field.IndexOfAny(new[] { ',', '"', '\r', '\n' }) < 0 ? field : "\"" + field.Replace("\"", "\"\"") + "\"";
        }
    }

    /// <summary>
    /// Writes the grid as an HTML page holding one table: the caption, a header row, then one row per
    /// data row with each value as the grid shows it.
    /// </summary>
    public class ExportToHTML
    {
        private readonly RadGridView grid;

        public ExportToHTML(RadGridView grid) { this.grid = grid; }

        public HiddenOption HiddenColumnOption { get; set; }
        public string FileExtension { get; set; } = "htm";
        public string TableCaption { get; set; }

        public void RunExport(string fileName)
        {
            List<GridViewDataColumn> columns = GridExport.Columns(grid, HiddenColumnOption);
            StringBuilder html = new StringBuilder();
            string caption = WebUtility.HtmlEncode(TableCaption ?? "");
            html.Append("<!DOCTYPE html>\n<html>\n<head><meta charset=\"utf-8\"><title>").Append(caption).Append("</title></head>\n<body>\n");
            html.Append("<table border=\"1\" cellspacing=\"0\" cellpadding=\"3\">\n");
            if (!string.IsNullOrEmpty(TableCaption)) html.Append("<caption>").Append(caption).Append("</caption>\n");
            html.Append("<thead><tr>");
            foreach (GridViewDataColumn column in columns)
                html.Append("<th>").Append(WebUtility.HtmlEncode(column.HeaderText ?? "")).Append("</th>");
            html.Append("</tr></thead>\n<tbody>\n");
            foreach (GridViewRowInfo row in grid.OrderedRows())
            {
                html.Append("<tr>");
                foreach (GridViewDataColumn column in columns)
                {
                    HorizontalAlignment align = GridExport.Horizontal(column.TextAlignment);
                    html.Append(align == HorizontalAlignment.Left ? "<td>" : "<td style=\"text-align:" + align.ToString().ToLowerInvariant() + "\">");
                    html.Append(WebUtility.HtmlEncode(column.FormatValue(row.Cells[column.Name].Value))).Append("</td>");
                }
                html.Append("</tr>\n");
            }
            html.Append("</tbody>\n</table>\n</body>\n</html>\n");
            File.WriteAllText(GridExport.FileName(fileName, FileExtension), html.ToString(), new UTF8Encoding(false));
        }
    }
}

namespace Telerik.WinControls.UI.Export.CSV
{
    public delegate void CSVCellFormattingEventHandler(object sender, CSVCellFormattingEventArgs e);

    public class CSVCellFormattingEventArgs : EventArgs
    {
        internal CSVCellFormattingEventArgs(object innerCellValue) { InnerCellValue = innerCellValue; }

        /// <summary>
        /// The cell's value, or the text shown for it when it has none.
        /// </summary>
        public object InnerCellValue { get; }
    }
}
