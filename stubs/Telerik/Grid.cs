// Stand-in for Telerik UI for WinForms: RadGridView keeps its columns, rows (cell values converted to
// the column's DataType), group descriptors, sorting and summary rows, and shows them in a plain
// DataGridView: rows in group and sort order, then one line per bottom summary row.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using Telerik.WinControls.Data;

namespace Telerik.WinControls.UI
{
    public enum RadSortOrder { None, Ascending, Descending }
    public enum GridAggregateFunction { Sum }

    public partial class RadGridView : UserControl, ISupportInitialize
    {
        private readonly DataGridView view = new GridView
        {
            Dock = DockStyle.Fill, ReadOnly = true, AllowUserToAddRows = false, AllowUserToDeleteRows = false,
            AutoGenerateColumns = false, RowHeadersVisible = false, SelectionMode = DataGridViewSelectionMode.FullRowSelect,
            AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.AllCells
        };
        private int deferred;

        /// <summary>
        /// A right-click on a selected row keeps the selection, for the context menu to act on.
        /// </summary>
        private sealed class GridView : DataGridView
        {
            protected override void OnMouseDown(MouseEventArgs e)
            {
                int row = HitTest(e.X, e.Y).RowIndex;
                if (e.Button != MouseButtons.Right || row < 0 || !Rows[row].Selected)
                    base.OnMouseDown(e);
            }
        }

        public RadGridView()
        {
            MasterView = new GridViewInfo(this);
            Columns = new GridViewColumnCollection(this);
            Rows = new GridViewRowCollection(this);
            // GroupByChanging's Cancel is never read in this stub, so a handler cannot stop the
            // change. In Telerik, setting Cancel keeps the grouping as it was.
            GroupDescriptors.Changing = () => GroupByChanging?.Invoke(this, new GridViewCollectionChangingEventArgs());
            GroupDescriptors.Changed = RefreshView;
            Controls.Add(view);
            view.ColumnHeaderMouseClick += (s, e) =>
            {
                GridViewDataColumn col = (GridViewDataColumn)view.Columns[e.ColumnIndex].Tag;
                col.Sort(col.SortOrder == RadSortOrder.Ascending ? RadSortOrder.Descending : RadSortOrder.Ascending, false);
            };
        }

        public GridViewInfo MasterView { get; }
        public GridViewColumnCollection Columns { get; }
        public GridViewRowCollection Rows { get; }
        public GroupDescriptorCollection GroupDescriptors { get; } = new GroupDescriptorCollection();
        /// <summary>
        /// Top summary rows are kept but never shown or printed in this stub. Telerik shows them
        /// above the data rows.
        /// </summary>
        public GridViewSummaryRowItemCollection SummaryRowsTop { get; } = new GridViewSummaryRowItemCollection();
        public GridViewSummaryRowItemCollection SummaryRowsBottom { get; } = new GridViewSummaryRowItemCollection();
        /// <summary>
        /// Has no effect in this stub, which draws no group rows to expand.
        /// </summary>
        public bool AutoExpandGroups { get; set; }
        /// <summary>
        /// Ignored in this stub, while Telerik applies the named theme to the grid.
        /// </summary>
        public string ThemeName { get; set; }

        public event GroupSummaryEvaluateEventHandler GroupSummaryEvaluate;
        public event CellFormattingEventHandler ViewCellFormatting;
        /// <summary>
        /// Never raised in this stub. Telerik raises it before it shows the grid's context menu.
        /// </summary>
        public event ContextMenuOpeningEventHandler ContextMenuOpening;
        public event GridViewCollectionChangingEventHandler GroupByChanging;

        /// <summary>
        /// The shown data rows that are selected, in display order.
        /// </summary>
        public GridViewSelectedRowsCollection SelectedRows
        {
            get
            {
                return new GridViewSelectedRowsCollection(view.Rows.Cast<DataGridViewRow>()
                    .Where(r => r.Selected && r.Tag is GridViewRowInfo).Select(r => (GridViewRowInfo)r.Tag).ToList());
            }
        }

        /// <summary>
        /// Holds back the shown rows until the returned object is disposed.
        /// </summary>
        public IDisposable DeferRefresh()
        {
            deferred++;
            return new Deferral(this);
        }

        private sealed class Deferral : IDisposable
        {
            private RadGridView grid;
            public Deferral(RadGridView grid) { this.grid = grid; }
            public void Dispose()
            {
                if (grid == null) return;
                grid.deferred--;
                grid.RefreshView();
                grid = null;
            }
        }

        /// <summary>
        /// Data rows in the order shown: by each group's column, then by the sorted column.
        /// </summary>
        public List<GridViewRowInfo> OrderedRows()
        {
            IEnumerable<GridViewRowInfo> rows = Rows;
            IOrderedEnumerable<GridViewRowInfo> ordered = null;
            // Groups only order the rows in this stub, with no group header rows and no per-group
            // summaries. Telerik draws a header row for each group.
            foreach (GridViewDataColumn col in GroupDescriptors.Select(g => Columns[g.PropertyName]).Where(c => c != null))
                ordered = ordered == null ? rows.OrderBy(r => r.Cells[col.Name].Value, ValueComparer.Instance)
                                          : ordered.ThenBy(r => r.Cells[col.Name].Value, ValueComparer.Instance);
            GridViewDataColumn sorted = Columns.FirstOrDefault(c => c.SortOrder != RadSortOrder.None);
            if (sorted != null)
            {
                Func<GridViewRowInfo, object> key = r => r.Cells[sorted.Name].Value;
                if (ordered == null)
                    ordered = sorted.SortOrder == RadSortOrder.Ascending ? rows.OrderBy(key, ValueComparer.Instance) : rows.OrderByDescending(key, ValueComparer.Instance);
                else
                    ordered = sorted.SortOrder == RadSortOrder.Ascending ? ordered.ThenBy(key, ValueComparer.Instance) : ordered.ThenByDescending(key, ValueComparer.Instance);
            }
            return (ordered ?? rows).ToList();
        }

        /// <summary>
        /// A summary row's line under the shown columns: each item's aggregate over all rows, put
        /// into its format after GroupSummaryEvaluate had its say, in its column's place.
        /// </summary>
        internal string[] SummaryCells(GridViewSummaryRowItem summaryRow, List<GridViewDataColumn> shown)
        {
            string[] cells = shown.Select(c => "").ToArray();
            foreach (GridViewSummaryItem item in summaryRow)
            {
                decimal sum = 0;
                if (Columns[item.Name] != null)
                    foreach (GridViewRowInfo row in Rows)
                        if (row.Cells[item.Name].Value != null)
                            sum += Convert.ToDecimal(row.Cells[item.Name].Value, CultureInfo.InvariantCulture);
                GroupSummaryEvaluationEventArgs e = new GroupSummaryEvaluationEventArgs(sum, null, item) { FormatString = item.FormatString };
                GroupSummaryEvaluate?.Invoke(this, e);
                int at = shown.FindIndex(c => c.Name == item.Name);
                if (at >= 0) cells[at] = string.Format(e.FormatString, e.Value);
            }
            return cells;
        }

        internal void RefreshView()
        {
            if (deferred > 0) return;
            view.SuspendLayout();
            view.Rows.Clear();
            view.Columns.Clear();
            List<GridViewDataColumn> shown = Columns.Where(c => c.IsVisible).ToList();
            foreach (GridViewDataColumn col in shown)
            {
                DataGridViewTextBoxColumn column = new DataGridViewTextBoxColumn { Name = col.Name, HeaderText = col.HeaderText, Tag = col, SortMode = DataGridViewColumnSortMode.Programmatic };
                column.DefaultCellStyle.Alignment = (DataGridViewContentAlignment)(int)col.TextAlignment;
                if (col.SortOrder != RadSortOrder.None)
                    column.HeaderCell.SortGlyphDirection = col.SortOrder == RadSortOrder.Ascending ? SortOrder.Ascending : SortOrder.Descending;
                view.Columns.Add(column);
            }
            if (shown.Count > 0)
            {
                foreach (GridViewRowInfo row in OrderedRows())
                {
                    int index = view.Rows.Add(shown.Select(c => (object)c.FormatValue(row.Cells[c.Name].Value)).ToArray());
                    view.Rows[index].Tag = row;
                    for (int i = 0; i < shown.Count; i++)
                        ViewCellFormatting?.Invoke(this, new CellFormattingEventArgs(new GridDataCellElement(Columns.IndexOf(shown[i]))));
                }
                foreach (GridViewSummaryRowItem summaryRow in SummaryRowsBottom)
                {
                    int index = view.Rows.Add(SummaryCells(summaryRow, shown));
                    view.Rows[index].DefaultCellStyle.Font = new Font(view.Font, FontStyle.Bold);
                }
            }
            view.ResumeLayout();
        }

        void ISupportInitialize.BeginInit() { }
        void ISupportInitialize.EndInit() { }

        private sealed class ValueComparer : IComparer<object>
        {
            public static readonly ValueComparer Instance = new ValueComparer();
            public int Compare(object x, object y)
            {
                if (x == null || y == null) return x == null ? (y == null ? 0 : -1) : 1;
                return x is IComparable c && x.GetType() == y.GetType() ? c.CompareTo(y) : string.CompareOrdinal(x.ToString(), y.ToString());
            }
        }
    }

    public class GridViewInfo
    {
        internal GridViewInfo(RadGridView grid) { Grid = grid; }
        internal RadGridView Grid { get; }
    }

    public class GridViewTemplate
    {
        /// <summary>
        /// Ignored in this stub, while in Telerik it decides whether the user may resize rows.
        /// </summary>
        public bool AllowRowResize { get; set; }
    }

    public class GridViewDataColumn
    {
        internal RadGridView Grid;

        public GridViewDataColumn(string name) { Name = name; HeaderText = name; }

        public string Name { get; set; }
        public string HeaderText { get; set; }
        public Type DataType { get; set; } = typeof(string);
        public bool IsVisible { get; set; } = true;
        public bool VisibleInColumnChooser { get; set; } = true;
        public ContentAlignment TextAlignment { get; set; } = ContentAlignment.MiddleLeft;
        public string FormatString { get; set; } = "{0}";
        public object NullValue { get; set; }
        public RadSortOrder SortOrder { get; private set; }

        /// <summary>
        /// Sorts the grid by this column; without multiSort every other column's sort is cleared.
        /// </summary>
        public void Sort(RadSortOrder order, bool multiSort)
        {
            if (!multiSort && Grid != null)
                foreach (GridViewDataColumn other in Grid.Columns)
                    other.SortOrder = RadSortOrder.None;
            SortOrder = order;
            Grid?.RefreshView();
        }

        public Type GetCellType(GridViewRowInfo row) { return DataType; }

        internal object Convert(object value)
        {
            if (value == null || value is DBNull) return null;
            if (DataType.IsInstanceOfType(value)) return value;
            return System.Convert.ChangeType(value, DataType, CultureInfo.CurrentCulture);
        }

        internal string FormatValue(object value)
        {
            if (value == null) return NullValue == null ? "" : NullValue.ToString();
            return string.Format(CultureInfo.CurrentCulture, FormatString, value);
        }
    }

    public class GridViewColumnCollection : Collection<GridViewDataColumn>
    {
        private readonly RadGridView grid;

        internal GridViewColumnCollection(RadGridView grid) { this.grid = grid; }

        public GridViewDataColumn Add(string name)
        {
            GridViewDataColumn col = new GridViewDataColumn(name);
            Add(col);
            return col;
        }

        /// <summary>
        /// The column of that name, or null.
        /// </summary>
        public GridViewDataColumn this[string name]
        {
            get { return this.FirstOrDefault(c => c.Name == name); }
        }

        protected override void InsertItem(int index, GridViewDataColumn item) { item.Grid = grid; base.InsertItem(index, item); grid.RefreshView(); }
        protected override void RemoveItem(int index) { this[index].Grid = null; base.RemoveItem(index); grid.RefreshView(); }
        protected override void ClearItems() { foreach (GridViewDataColumn c in this) c.Grid = null; base.ClearItems(); grid.RefreshView(); }
    }

    public class GridViewRowInfo
    {
        internal readonly Dictionary<GridViewDataColumn, object> Values = new Dictionary<GridViewDataColumn, object>();

        protected GridViewRowInfo(GridViewInfo view)
        {
            ViewInfo = view;
            Cells = new GridViewCellInfoCollection(this);
        }

        internal GridViewInfo ViewInfo { get; }
        public GridViewCellInfoCollection Cells { get; }
        public object Tag { get; set; }
    }

    public class GridViewDataRowInfo : GridViewRowInfo
    {
        public GridViewDataRowInfo(GridViewInfo view) : base(view) { }
    }

    public class GridViewTableHeaderRowInfo : GridViewRowInfo
    {
        public GridViewTableHeaderRowInfo(GridViewInfo view) : base(view) { }
    }

    public class GridViewHierarchyRowInfo : GridViewRowInfo
    {
        public GridViewHierarchyRowInfo(GridViewInfo view) : base(view) { }
    }

    public class GridViewCellInfoCollection : IEnumerable<GridViewCellInfo>
    {
        private readonly GridViewRowInfo row;

        internal GridViewCellInfoCollection(GridViewRowInfo row) { this.row = row; }

        /// <summary>
        /// The row's cell in the column of that name, or null when the grid has no such column.
        /// </summary>
        public GridViewCellInfo this[string name]
        {
            get
            {
                GridViewDataColumn col = row.ViewInfo.Grid.Columns[name];
                return col == null ? null : new GridViewCellInfo(row, col);
            }
        }

        public IEnumerator<GridViewCellInfo> GetEnumerator()
        {
            return row.ViewInfo.Grid.Columns.Select(c => new GridViewCellInfo(row, c)).GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }

    public class GridViewCellInfo
    {
        internal GridViewCellInfo(GridViewRowInfo row, GridViewDataColumn column)
        {
            RowInfo = row;
            ColumnInfo = column;
        }

        public GridViewRowInfo RowInfo { get; }
        public GridViewDataColumn ColumnInfo { get; }

        /// <summary>
        /// A value set is converted to the column's DataType, e.g. "2020-01" to a DateTime.
        /// </summary>
        public object Value
        {
            get { object v; return RowInfo.Values.TryGetValue(ColumnInfo, out v) ? v : null; }
            set { RowInfo.Values[ColumnInfo] = ColumnInfo.Convert(value); }
        }
    }

    public class GridViewRowCollection : IEnumerable<GridViewRowInfo>
    {
        private readonly RadGridView grid;
        private readonly List<GridViewRowInfo> rows = new List<GridViewRowInfo>();

        internal GridViewRowCollection(RadGridView grid) { this.grid = grid; }

        public int Count { get { return rows.Count; } }
        public GridViewRowInfo this[int index] { get { return rows[index]; } }

        public void Add(GridViewRowInfo row) { rows.Add(row); grid.RefreshView(); }
        public void AddRange(params GridViewRowInfo[] newRows) { rows.AddRange(newRows); grid.RefreshView(); }
        public bool Remove(GridViewRowInfo row) { bool removed = rows.Remove(row); grid.RefreshView(); return removed; }
        public void Clear() { rows.Clear(); grid.RefreshView(); }

        public IEnumerator<GridViewRowInfo> GetEnumerator() { return rows.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }

    public class GridViewSelectedRowsCollection : ReadOnlyCollection<GridViewRowInfo>
    {
        internal GridViewSelectedRowsCollection(IList<GridViewRowInfo> rows) : base(rows) { }
    }

    public class GridViewSummaryItem
    {
        public GridViewSummaryItem() { }
        public GridViewSummaryItem(string name, string formatString, GridAggregateFunction aggregate)
        {
            Name = name;
            FormatString = formatString;
            Aggregate = aggregate;
        }

        public string Name { get; set; }
        public string FormatString { get; set; } = "{0}";
        public GridAggregateFunction Aggregate { get; set; }
    }

    public class GridViewSummaryRowItem : Collection<GridViewSummaryItem>
    {
        public GridViewTemplate Template { get; } = new GridViewTemplate();
    }

    public class GridViewSummaryRowItemCollection : Collection<GridViewSummaryRowItem> { }

    /// <summary>
    /// The rows of one group; the bottom summary of the whole grid has none.
    /// </summary>
    public class DataGroup : ReadOnlyCollection<GridViewRowInfo>
    {
        public DataGroup(IList<GridViewRowInfo> rows) : base(rows) { }
    }

    public delegate void GroupSummaryEvaluateEventHandler(object sender, GroupSummaryEvaluationEventArgs e);

    public class GroupSummaryEvaluationEventArgs : EventArgs
    {
        public GroupSummaryEvaluationEventArgs(object value, DataGroup group, GridViewSummaryItem item)
        {
            Value = value;
            Group = group;
            SummaryItem = item;
        }

        public object Value { get; set; }
        public DataGroup Group { get; }
        public GridViewSummaryItem SummaryItem { get; }
        public string FormatString { get; set; }
    }

    public class GridCellElement
    {
        public GridCellElement(int columnIndex) { ColumnIndex = columnIndex; }
        public int ColumnIndex { get; }
    }

    public class GridDataCellElement : GridCellElement
    {
        public GridDataCellElement(int columnIndex) : base(columnIndex) { }
    }

    public delegate void CellFormattingEventHandler(object sender, CellFormattingEventArgs e);

    public class CellFormattingEventArgs : EventArgs
    {
        public CellFormattingEventArgs(GridCellElement cell) { CellElement = cell; }
        public GridCellElement CellElement { get; }
    }

    public delegate void ContextMenuOpeningEventHandler(object sender, ContextMenuOpeningEventArgs e);

    public class ContextMenuOpeningEventArgs : CancelEventArgs { }

    public delegate void GridViewCollectionChangingEventHandler(object sender, GridViewCollectionChangingEventArgs e);

    public class GridViewCollectionChangingEventArgs : CancelEventArgs { }
}
