// Stand-in for Telerik UI for WinForms: the grid's xlsx export and the spreadsheet model types it hands out, over NPOI.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;
using Telerik.WinControls.UI;
using Telerik.WinControls.UI.Export;
using Telerik.Windows.Documents.Spreadsheet.Model;

namespace Telerik.WinControls.Export
{
    public enum SpreadExportFormat { Xlsx }

    public delegate void CellFormattingEventHandler(object sender, CellFormattingEventArgs e);

    public class CellFormattingEventArgs : EventArgs
    {
        internal CellFormattingEventArgs(Type rowType, GridViewCellInfo cell, CellSelection selection)
        {
            GridRowInfoType = rowType;
            GridCellInfo = cell;
            CellSelection = selection;
        }

        /// <summary>
        /// typeof(GridViewTableHeaderRowInfo) for a header cell, typeof(GridViewDataRowInfo) for a data cell.
        /// </summary>
        public Type GridRowInfoType { get; }
        public GridViewCellInfo GridCellInfo { get; }

        /// <summary>
        /// The written cell, a Telerik.Windows.Documents.Spreadsheet.Model.CellSelection.
        /// </summary>
        public object CellSelection { get; }
    }

    public delegate void WorkbookCreatedEventHandler(object sender, WorkbookCreatedEventArgs e);

    public class WorkbookCreatedEventArgs : EventArgs
    {
        internal WorkbookCreatedEventArgs(Workbook workbook) { Workbook = workbook; }
        public Workbook Workbook { get; }
    }

    public class SpreadExportRenderer
    {
        /// <summary>
        /// Raised once every cell is written, before the file is saved.
        /// </summary>
        public event WorkbookCreatedEventHandler WorkbookCreated;

        internal void OnWorkbookCreated(Workbook workbook) { WorkbookCreated?.Invoke(this, new WorkbookCreatedEventArgs(workbook)); }
    }

    /// <summary>
    /// Writes the grid as an xlsx workbook of one sheet: a bold header row, then one row per data row.
    /// Numbers are numeric cells, dates date-formatted numeric cells and the rest the text the grid
    /// shows; CellFormatting then sees each cell and may change it.
    /// </summary>
    public class GridViewSpreadExport
    {
        private readonly RadGridView grid;

        public GridViewSpreadExport(RadGridView grid) { this.grid = grid; }

        public SpreadExportFormat ExportFormat { get; set; }
        public HiddenOption HiddenColumnOption { get; set; }
        public event CellFormattingEventHandler CellFormatting;

        public void RunExport(string fileName, SpreadExportRenderer renderer)
        {
            List<GridViewDataColumn> columns = GridExport.Columns(grid, HiddenColumnOption);
            XSSFWorkbook book = new XSSFWorkbook();
            Workbook workbook = new Workbook(book);
            ISheet sheet = book.CreateSheet("Sheet1");

            IRow header = sheet.CreateRow(0);
            GridViewTableHeaderRowInfo headerInfo = new GridViewTableHeaderRowInfo(grid.MasterView);
            for (int i = 0; i < columns.Count; i++)
            {
                ICell cell = header.CreateCell(i);
                cell.SetCellValue(columns[i].HeaderText ?? "");
                cell.CellStyle = workbook.HeaderStyle;
                CellFormatting?.Invoke(this, new CellFormattingEventArgs(typeof(GridViewTableHeaderRowInfo),
                    new GridViewCellInfo(headerInfo, columns[i]), new CellSelection(workbook, cell)));
            }

            int rowIndex = 1;
            foreach (GridViewRowInfo row in grid.OrderedRows())
            {
                IRow sheetRow = sheet.CreateRow(rowIndex++);
                for (int i = 0; i < columns.Count; i++)
                {
                    GridViewCellInfo info = row.Cells[columns[i].Name];
                    object value = info.Value;
                    ICell cell = sheetRow.CreateCell(i);
                    if (GridExport.IsNumber(value))
                        cell.SetCellValue(Convert.ToDouble(value));
                    else if (value is DateTime)
                    {
                        cell.SetCellValue((DateTime)value);
                        cell.CellStyle = workbook.Style("m/d/yy");
                    }
                    else
                        cell.SetCellValue(columns[i].FormatValue(value));
                    CellFormatting?.Invoke(this, new CellFormattingEventArgs(row.GetType(), info, new CellSelection(workbook, cell)));
                }
            }

            renderer?.OnWorkbookCreated(workbook);
            using (FileStream stream = File.Create(fileName))
                book.Write(stream);
        }
    }
}

namespace Telerik.Windows.Documents.Spreadsheet.Model
{
    public class Workbook
    {
        private readonly IWorkbook book;
        private readonly Dictionary<string, ICellStyle> styles = new Dictionary<string, ICellStyle>();
        private ICellStyle header;

        internal Workbook(IWorkbook book) { this.book = book; }

        /// <summary>
        /// The workbook's sheets, read when asked for.
        /// </summary>
        public ReadOnlyCollection<Worksheet> Sheets
        {
            get
            {
                List<Worksheet> sheets = new List<Worksheet>();
                for (int i = 0; i < book.NumberOfSheets; i++) sheets.Add(new Worksheet(book.GetSheetAt(i)));
                return sheets.AsReadOnly();
            }
        }

        internal ICellStyle HeaderStyle
        {
            get
            {
                if (header == null)
                {
                    IFont bold = book.CreateFont();
                    bold.IsBold = true;
                    header = book.CreateCellStyle();
                    header.SetFont(bold);
                }
                return header;
            }
        }

        /// <summary>
        /// One shared style per number format, so a large export stays within the workbook's styles.
        /// </summary>
        internal ICellStyle Style(string format)
        {
            ICellStyle style;
            if (!styles.TryGetValue(format, out style))
            {
                style = book.CreateCellStyle();
                style.DataFormat = book.CreateDataFormat().GetFormat(format);
                styles[format] = style;
            }
            return style;
        }
    }

    public class Worksheet
    {
        private readonly ISheet sheet;

        internal Worksheet(ISheet sheet) { this.sheet = sheet; }

        public WorksheetColumns Columns { get { return new WorksheetColumns(sheet); } }

        /// <summary>
        /// The columns from the first to the last that hold a cell in any row.
        /// </summary>
        public CellRange UsedCellRange
        {
            get
            {
                int first = int.MaxValue, last = -1;
                for (int r = sheet.FirstRowNum; r <= sheet.LastRowNum; r++)
                {
                    IRow row = sheet.GetRow(r);
                    if (row == null || row.LastCellNum <= 0) continue;
                    first = Math.Min(first, row.FirstCellNum);
                    last = Math.Max(last, row.LastCellNum - 1);
                }
                return last < 0 ? new CellRange(0, -1) : new CellRange(first, last);
            }
        }
    }

    /// <summary>
    /// A block of a sheet; the stand-in keeps only its columns.
    /// </summary>
    public class CellRange
    {
        internal CellRange(int firstColumn, int lastColumn)
        {
            FirstColumn = firstColumn;
            LastColumn = lastColumn;
        }

        internal int FirstColumn { get; }
        internal int LastColumn { get; }
    }

    public class WorksheetColumns
    {
        private readonly ISheet sheet;

        internal WorksheetColumns(ISheet sheet) { this.sheet = sheet; }

        public ColumnSelection this[CellRange range] { get { return new ColumnSelection(sheet, range); } }
    }

    public class ColumnSelection
    {
        private readonly ISheet sheet;
        private readonly CellRange range;

        internal ColumnSelection(ISheet sheet, CellRange range)
        {
            this.sheet = sheet;
            this.range = range;
        }

        /// <summary>
        /// Widens or narrows each column to fit its cells.
        /// </summary>
        public void AutoFitWidth()
        {
            for (int c = range.FirstColumn; c <= range.LastColumn; c++)
                sheet.AutoSizeColumn(c);
        }
    }

    /// <summary>
    /// One written cell.
    /// </summary>
    public class CellSelection
    {
        private readonly Workbook workbook;
        private readonly ICell cell;

        internal CellSelection(Workbook workbook, ICell cell)
        {
            this.workbook = workbook;
            this.cell = cell;
        }

        public void SetValue(ICellValue value) { cell.SetCellValue(((NumberCellValue)value).Value); }

        public void SetFormat(CellValueFormat format) { cell.CellStyle = workbook.Style(format.Code); }
    }

    public interface ICellValue { }

    internal sealed class NumberCellValue : ICellValue
    {
        internal NumberCellValue(double value) { Value = value; }
        internal double Value { get; }
    }

    public static class CellValueFactory
    {
        public static ICellValue Create(double value) { return new NumberCellValue(value); }
    }

    public class CellValueFormat
    {
        public static readonly CellValueFormat GeneralFormat = new CellValueFormat("General");

        private CellValueFormat(string code) { Code = code; }

        /// <summary>
        /// The Excel number format code.
        /// </summary>
        internal string Code { get; }
    }
}
