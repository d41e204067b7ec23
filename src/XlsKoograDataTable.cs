/*
 * Wraps one Koogra Excel worksheet behind IDataTable as a row cursor. The constructor positions on
 * the sheet's first row, and setRow and nextRow move the cursor. The cell getters and searches
 * read only the current row, while name and rows describe the whole sheet. Missing rows or cells
 * mostly give empty strings, zero, -1 or false. Dates are parsed first with a caller-supplied
 * pattern, then as Excel serial numbers.
 */
using System;
using System.Globalization;
using System.Net.Mime;
using Net.SourceForge.Koogra.Excel;

namespace TrackerBox
{
    class XlsKoograDataTable : IDataTable
    {
        Net.SourceForge.Koogra.Excel.Worksheet worksheet;
        uint rowIndex;
        Row curRow;

        public XlsKoograDataTable(Net.SourceForge.Koogra.Excel.Worksheet ws)
        {
            worksheet = ws;

            // The cursor is only positioned when MaxRow is above zero; otherwise curRow stays null
            // and the row readers return their empty defaults until setRow succeeds.
            if (ws.Rows.MaxRow > 0)
            {
                rowIndex = worksheet.Rows.MinRow;
                curRow = worksheet.Rows[rowIndex];
            }
        }

        #region IDataTable Members

        public int columns
        {
            get
            {
                // The count is MaxCol plus one, so it counts from index 0 whatever MinCol is; for
                // example, MaxCol 4 gives 5.
                return curRow != null ? ((int)curRow.Cells.MaxCol) + 1 : 0;
            }
        }

        public string name
        {
            get { return worksheet.Name; }
        }

        public int rows
        {
            // Like columns, this is MaxRow plus one and does not depend on the current row.
            get { return ((int)worksheet.Rows.MaxRow) + 1; }
        }

        public DateTime GetDate(int column, String datePattern = "MM-dd-yyyy", CultureInfo culture = null)
        {
            // The formatted text is used rather than the raw value, so the parse sees the same
            // text Excel displays.
            string s = curRow?.Cells[(uint)column]?.FormattedValue() ?? "";
            DateTime dt = DateTime.MinValue;

            try
            {
                System.Globalization.DateTimeFormatInfo dateFormatInfo = new System.Globalization.DateTimeFormatInfo();
                dateFormatInfo.FullDateTimePattern = datePattern;
                dateFormatInfo.ShortDatePattern = datePattern;
                if (culture != null)
                {
                    dateFormatInfo.DayNames = culture.DateTimeFormat.DayNames;
                    dateFormatInfo.MonthNames = culture.DateTimeFormat.MonthNames;
                    dateFormatInfo.AbbreviatedMonthNames = culture.DateTimeFormat.AbbreviatedMonthNames;
                }
                // Apart from the pattern and any day and month names copied from culture, format
                // settings come from a fresh DateTimeFormatInfo, not the current culture.
                dt = DateTime.Parse(s, dateFormatInfo, System.Globalization.DateTimeStyles.NoCurrentDateDefault);
            }
            catch (Exception)
            {
                // Excel's own date style. Convert
                try
                {
                    // The fallback reads the text as an OLE Automation day count whose fraction is
                    // the time of day, so 0.5 means noon. If this also fails, the error is
                    // reported and DateTime.MinValue is returned.
                    dt = DateTime.FromOADate(Convert.ToDouble(s));
                }
                catch (Exception e2)
                {
                    Program.HandleException(e2, "Date Value: " + s);
                }
            }
            return dt;
        }

        public decimal GetDecimal(int column, CultureInfo culture = null)
        {
            string s = curRow?.Cells[(uint)column]?.Value?.ToString();
            // A missing or empty cell gives 0 instead of a conversion attempt.
            if (s != null && s.Length > 0)
            {
                return Convert.ToDecimal(s);
            }
            return 0;
        }

        public double GetDouble(int column, CultureInfo culture = null)
        {
            // Convert turns a null from a missing row or cell into 0.
            return Convert.ToDouble(curRow?.Cells[(uint)column]?.Value);
        }

        public Int32 GetInt(int column, CultureInfo culture = null)
        {
            return Convert.ToInt32(curRow?.Cells[(uint)column]?.Value);
        }

        public System.String GetString(int column)
        {
            if (curRow == null)
                return "";

            // An empty first cell makes the row count as empty here, in IndexOf and in
            // ColumnContains.
            if (curRow.Cells[0] == null)
                return "";

            Cell cell = curRow.Cells[(uint)column];
            if (cell == null)
                return "";

            object value = cell.Value;
            return value != null ? value.ToString() : "";
        }

        public Int32 IndexOf(String value)
        {
            if (curRow == null)
                return -1;

            if (curRow.Cells[0] == null)
                return -1;

            // This needs an exact match on the formatted text, and the leftmost matching column
            // wins.
            for (uint i = curRow.Cells.MinCol; i <= curRow.Cells.MaxCol; i++)
            {
                if (curRow.Cells[i] != null && curRow.Cells[i].FormattedValue() == value)
                {
                    return (int)i;
                }
            }
            return -1;
        }

        public int ColumnContains(string value, int startIndex = 0)
        {
            if (curRow == null)
                return -1;

            if (curRow.Cells[0] == null)
                return -1;

            // boundscheck
            if (startIndex < curRow.Cells.MinCol)
                startIndex = (int)curRow.Cells.MinCol;

            // For example, with MinCol 2 and startIndex 0 the scan starts at 2; a start past
            // MaxCol returns -1.
            for (uint i = (uint)startIndex; i <= curRow.Cells.MaxCol; i++)
            {
                if (curRow.Cells[i] != null && curRow.Cells[i].FormattedValue().Contains(value))
                {
                    return (int)i;
                }
            }
            return -1;
        }

        public bool CellContains(string value, int cellIndex)
        {
            if (curRow == null)
                return false;

            // An index outside the populated column range returns false before any cell lookup.
            if (cellIndex < curRow.Cells.MinCol || cellIndex > curRow.Cells.MaxCol)
                return false;

            Cell cell = curRow.Cells[(uint)cellIndex];
            if (cell != null)
            {
                return cell.FormattedValue().Contains(value);
            }
            return false;
        }

        public Boolean nextRow()
        {
            // This returns false past MaxRow without moving the cursor, so while (nextRow()) walks
            // the remaining rows.
            return setRow((int)(rowIndex + 1));
        }

        public Boolean setRow(int row)
        {
            // On failure, rowIndex and curRow keep their previous values.
            if (row >= 0 && row <= worksheet.Rows.MaxRow)
            {
                rowIndex = (uint)row;
                curRow = worksheet.Rows[rowIndex];
                return true;
            }
            else
            {
                return false;
            }
        }

        #endregion
    }
}
