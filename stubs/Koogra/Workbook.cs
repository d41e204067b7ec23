// Stand-in for Net.SourceForge.Koogra (not served): an Excel workbook, its worksheets, rows and
// cells, read through NPOI from .xls and .xlsx files alike.
using System.Collections.Generic;
using System.IO;
using NPOI.SS.UserModel;

namespace Net.SourceForge.Koogra.Excel
{
    public class Workbook
    {
        public Workbook(string fileName)
        {
            using (FileStream fs = new FileStream(fileName, FileMode.Open, FileAccess.Read))
            {
                IWorkbook wb = WorkbookFactory.Create(fs);
                for (int i = 0; i < wb.NumberOfSheets; i++)
                    Sheets.Add(new Worksheet(wb.GetSheetAt(i)));
            }
        }

        public List<Worksheet> Sheets { get; } = new List<Worksheet>();
    }

    public class Worksheet
    {
        internal Worksheet(ISheet sheet)
        {
            Name = sheet.SheetName;
            Rows = new Rows(sheet);
        }

        public string Name { get; }
        public Rows Rows { get; }
    }

    /// <summary>
    /// MinRow and MaxRow are the first and last row indexes; a row between them may be absent
    /// (null).
    /// </summary>
    public class Rows
    {
        private readonly ISheet sheet;

        internal Rows(ISheet sheet)
        {
            this.sheet = sheet;
        }

        public uint MinRow { get { return (uint)System.Math.Max(sheet.FirstRowNum, 0); } }
        public uint MaxRow { get { return (uint)System.Math.Max(sheet.LastRowNum, 0); } }

        public Row this[uint index]
        {
            get
            {
                IRow row = sheet.GetRow((int)index);
                return row == null ? null : new Row(row);
            }
        }
    }

    public class Row
    {
        internal Row(IRow row)
        {
            Cells = new Cells(row);
        }

        public Cells Cells { get; }
    }

    /// <summary>
    /// MinCol and MaxCol are the first and last cell indexes; a missing cell is null, a blank one
    /// holds no value.
    /// </summary>
    public class Cells
    {
        private readonly IRow row;

        internal Cells(IRow row)
        {
            this.row = row;
        }

        public uint MinCol { get { return (uint)System.Math.Max((int)row.FirstCellNum, 0); } }
        public uint MaxCol { get { return (uint)System.Math.Max(row.LastCellNum - 1, 0); } }

        public Cell this[uint index]
        {
            get
            {
                ICell cell = row.GetCell((int)index);
                return cell == null ? null : new Cell(cell);
            }
        }
    }

    public class Cell
    {
        private static readonly DataFormatter formatter = new DataFormatter(System.Globalization.CultureInfo.InvariantCulture);
        private readonly ICell cell;

        internal Cell(ICell cell)
        {
            this.cell = cell;
        }

        /// <summary>
        /// A number (dates too) as double, text as string, a truth value as bool; a formula gives
        /// its cached result.
        /// </summary>
        public object Value
        {
            get
            {
                CellType type = cell.CellType == CellType.Formula ? cell.CachedFormulaResultType : cell.CellType;
                switch (type)
                {
                    case CellType.Numeric: return cell.NumericCellValue;
                    case CellType.Boolean: return cell.BooleanCellValue;
                    case CellType.String: return cell.StringCellValue;
                    default: return null;
                }
            }
        }

        /// <summary>
        /// The text as the cell's number format shows it.
        /// </summary>
        public string FormattedValue()
        {
            if (cell.CellType == CellType.Formula)
            {
                object v = Value;
                return v == null ? "" : v.ToString();
            }
            return formatter.FormatCellValue(cell);
        }
    }
}
