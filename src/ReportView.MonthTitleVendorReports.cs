/*
 * Builds three grid-and-chart sales reports for the ReportView control: net units by month,
 * author, title and vendor; net income by month, title, vendor and currency; and net units by
 * month, author and title. Each report has a SetUp method that rebuilds the grid columns and
 * bottom summary row. Each also has a Run method that queries the publisher's SQLite connection,
 * adds all rows to the grid in one batch and then redraws the chart. The matching SetUp must run
 * first, because Run writes cells through the column keys SetUp added. Run and chart methods share
 * mTitles (plus mCurrencies and mVendors for income), mChartSeries, mCurPage and the paging
 * controls, so that at most MaxSeriesPerChart lines show at once.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Data.SQLite;

using Telerik.WinControls;
using Telerik.WinControls.UI;
using Telerik.WinControls.UI.Export;
using Telerik.WinControls.Data;

namespace TrackerBox
{
    public partial class ReportView : UserControl, IThemedUserControl
    {
        /// <summary>
        /// Prepares the grid for the units-by-vendor report with TitleID, Month, Author, Title,
        /// Vendor and Net Units columns and one bottom summary row.
        /// RunNetSalesByMonthByTitleByVendor fills cells through these columns, so this must run
        /// first.
        /// </summary>
        private void SetUpNetSalesByMonthByTitleByVendor()
        {
            // This report has no money values, so the currency panel is hidden.
            pnlCurrency.Hide();
            ClearGrid(this.radGridView1);
            AddTitleIDColumn(this.radGridView1);
            AddMonthColumn(this.radGridView1);
            AddAuthorColumn(this.radGridView1);
            AddTitleColumn(this.radGridView1);
            AddVendorColumn(this.radGridView1);
            AddNetUnitsColumn(this.radGridView1);
            // Both summary collections are cleared so that summaries from a previously shown
            // report don't stay beside the new one.
            this.radGridView1.SummaryRowsTop.Clear();
            this.radGridView1.SummaryRowsBottom.Clear();
            
            GridViewSummaryRowItem SummaryRow = new GridViewSummaryRowItem();
            GridViewSummaryItem Summary = new GridViewSummaryItem();

            //adding net units
            SummaryRow.Add(new GridViewSummaryItem("Net Units", "{0}", GridAggregateFunction.Sum));
            // The row sums the Net Units column across all rows and shows the plain number through
            // the "{0}" format.
            this.radGridView1.SummaryRowsBottom.Add(SummaryRow);
        }

        /// <summary>
        /// Queries net units sold per month, author, title and vendor, then loads the results into
        /// the grid. It also rebuilds mTitles as the distinct Title(Author) [Vendor] labels that
        /// key the chart series.
        /// </summary>
        private void RunNetSalesByMonthByTitleByVendor()
        {
            SQLiteCommand cmd = Program.CurPublisher.Connection.CreateCommand();
            // Reader ordinals follow this SELECT order: 0 is the title id, 2 the summed units, 3
            // the author, 4 the month text from strftime '%Y-%m', and 6 the vendor. Ordinals 1 and
            // 5 are selected but not read, so reordering columns breaks the Get calls below. The
            // join conditions come from TitleIdField, AuthorIdField and VendorIdField.
            string titleQuery = "SELECT titles.id, titles.name as titleName, sum(sales.net_units_sold)" +
                            " as netUnits, authors.name, strftime('%Y-%m', sales.date,'start of month') as date" +
                            ", sales.date as salesDate, vendors.name" +
                                " FROM sales" +
                                    " INNER JOIN titles on titles.id=" + TitleIdField +
                                    " JOIN authors ON authors.id=" + AuthorIdField +
                                    " JOIN vendors ON vendors.id=" + VendorIdField + " ";
            // Grouping by the first day of each month with author, title and vendor gives one
            // summed row per combination per month. Rows come out by author name, newest month
            // first.
            string orderGroup = "group by date(sales.date, 'start of month'), authors.id, titles.name, vendors.name order by authors.name, date desc";
            // The filter text from BuildWhereClause sits between the joins and GROUP BY. The
            // finished query text is then passed to AddWhereClauseParameters along with the
            // command.
            titleQuery += BuildWhereClause() + orderGroup;
            cmd.CommandText = titleQuery;
            AddWhereClauseParameters(cmd, titleQuery);
            mTitles = new List<string>();

            SQLiteDataReader reader = null;
            // The user's group descriptors are copied aside and cleared so rows load into an
            // ungrouped grid. They are re-added after the rows, so grouping survives a rerun.
            GroupDescriptorCollection grouping = new GroupDescriptorCollection();

            foreach (GroupDescriptor group in radGridView1.GroupDescriptors)
            {
                grouping.Add(group);
            }
            radGridView1.GroupDescriptors.Clear();
            // Rows are collected here and added to the grid with a single AddRange after the
            // reader is closed.
            List<GridViewRowInfo> rows = new List<GridViewRowInfo>();
            try
            {
                reader = cmd.ExecuteReader();
                // DeferRefresh holds off grid redraws while the old rows are cleared.
                using (radGridView1.DeferRefresh())
                {
                    radGridView1.Rows.Clear();
                    while (reader.Read())
                    {
                        // The displayed title name comes from the publisher's Title object, looked
                        // up by id, not from titleName in the query.
                        Title title = Program.CurPublisher.GetTitle(reader.GetInt32(0));
                        string titleAuthor = reader.GetString(3);
                        int netUnits = reader.GetInt32(2);
                        string month = reader.GetString(4);
                        string vendor = reader.GetString(6);
                        string titleString = title.Name;
                        // This label is the Hashtable key the chart uses, so it must match the
                        // itemName built in UpdateNetSalesByMonthTitleVendorChart. For example,
                        // title X, author Y and vendor Z give "X(Y) [Z]". The LastIndexOf check
                        // keeps each label once.
                        if (mTitles.LastIndexOf(titleString + "(" + titleAuthor + ") [" + vendor + "]") < 0)
                        {
                            mTitles.Add(titleString + "(" + titleAuthor + ") [" + vendor + "]");
                        }
                        GridViewRowInfo newRowView = new GridViewDataRowInfo(radGridView1.MasterView);
                        newRowView.Cells[csTitleId].Value = title.ID;
                        newRowView.Cells[csMonth].Value = month;
                        newRowView.Cells[csAuthor].Value = titleAuthor;
                        newRowView.Cells[csTitle].Value = titleString;
                        newRowView.Cells[csVendor].Value = vendor;
                        newRowView.Cells[csNetUnits].Value = netUnits;
                        rows.Add(newRowView);
                    }
                }
            }
            catch (Exception ex)
            {
                // The error is passed with the query text to Program.HandleException. Rows read
                // before the failure are still added and charted below.
                Program.HandleException(ex, titleQuery);
            }
            finally
            {
                // The reader is closed and the command disposed whether the query succeeded or
                // not.
                if (reader != null)
                {
                    reader.Close();
                }
                cmd.Dispose();
            }
            // All collected rows enter the grid in one call, then the saved grouping is restored.
            radGridView1.Rows.AddRange(rows.ToArray());
            foreach (GroupDescriptor group in grouping)
            {
                radGridView1.GroupDescriptors.Add(group);
            }
            // The chart reads the grid's rows and mTitles, so it must come after the rows are
            // added.
            UpdateNetSalesByMonthTitleVendorChart();
        }
        /// <summary>
        /// Redraws chart1 with one line per mTitles label and one point per month from the earliest
        /// to the latest Month in the grid, using zero points for months with no row. Only series
        /// with some positive value go into mChartSeries, and the first MaxSeriesPerChart of them
        /// are shown.
        /// </summary>
        public void UpdateNetSalesByMonthTitleVendorChart()
        {
            // Starting from the opposite extremes lets the first row set both bounds. With no rows
            // they stay at MaxValue and MinValue, so the month loop below doesn't run.
            DateTime minDate = DateTime.MaxValue;
            DateTime maxDate = DateTime.MinValue;
            foreach (GridViewRowInfo record in this.radGridView1.Rows)
            {
                DateTime month = (DateTime)record.Cells["Month"].Value;
                if (month < minDate)
                {
                    minDate = month;
                }
                if (month > maxDate)
                {
                    maxDate = month;
                }
            }

            // When every row falls in one month, the range widens by a month on each side. Data
            // only for March gives an axis from February to April, with zero points at both ends.
            if (minDate == maxDate) // ie. only one month's worth of data so space it out properly
            {
                minDate = minDate.AddMonths(-1);
                maxDate = maxDate.AddMonths(1);
            }
            chart1.Series.Clear();
            System.Windows.Forms.DataVisualization.Charting.ChartArea area = chart1.ChartAreas[0];
            // The X axis labels every third month at a 45-degree angle, and the cursor settings
            // let the user select and zoom a range with a scrollbar inside the plot.
            area.AxisY.IntervalAutoMode = System.Windows.Forms.DataVisualization.Charting.IntervalAutoMode.VariableCount;
            area.AxisX.MajorGrid.Enabled = false;
            area.AxisX.Interval = 3;
            area.AxisX.IntervalType = System.Windows.Forms.DataVisualization.Charting.DateTimeIntervalType.Months;
            area.AxisX.LabelStyle.Angle = 45;
            area.AxisX.MajorTickMark.Interval = 1;
            area.AxisX.IsLabelAutoFit = false;
            area.AxisX.MinorGrid.Enabled = false;
            area.AxisX.IntervalAutoMode = System.Windows.Forms.DataVisualization.Charting.IntervalAutoMode.FixedCount;
            area.CursorX.IsUserEnabled = true;
            area.CursorX.IsUserSelectionEnabled = true;
            area.AxisX.ScaleView.Zoomable = true;
            area.AxisX.ScrollBar.IsPositionedInside = true;

            // Series are keyed by the full mTitles label. The display name drops any "(Default)"
            // text, but the key keeps it so the itemName lookup still matches.
            Hashtable series = new Hashtable();
            foreach (string title in mTitles)
            {
                System.Windows.Forms.DataVisualization.Charting.Series set = new System.Windows.Forms.DataVisualization.Charting.Series(title.Replace("(Default)", ""));
                set.ChartType = System.Windows.Forms.DataVisualization.Charting.SeriesChartType.Line;
                set.BackGradientStyle = System.Windows.Forms.DataVisualization.Charting.GradientStyle.VerticalCenter;
                series.Add(title, set);
            }
            // xCount counts months already processed. After a month's real points are added, any
            // series whose point count still equals xCount had no row that month and gets a zero.
            // Over four months with data only in the second: month one adds a zero (0 == 0), month
            // two a real point (count 2), and months three and four add zeros (2 == 2, 3 == 3).
            int xCount = 0;
            for (DateTime iMonth = minDate; iMonth <= maxDate; iMonth = iMonth.AddMonths(1))
            {
                foreach (GridViewRowInfo record in this.radGridView1.Rows)
                {
                    if ((DateTime)record.Cells["Month"].Value == iMonth)
                    {
                        // The label is rebuilt from the row's cells in the same format as in Run,
                        // and must equal a stored mTitles label for the lookup to find a series.
                        string itemName = (string)record.Cells["Title"].Value + "(" + (string)record.Cells["Author"].Value + ") [" + (string)record.Cells["Vendor"].Value + "]";
                        System.Windows.Forms.DataVisualization.Charting.Series set = series[itemName] as System.Windows.Forms.DataVisualization.Charting.Series;
                        int result = set.Points.AddXY(record.Cells["Month"].Value, (int)record.Cells["Net Units"].Value);
                        // Axis labels show the month as MMM-yyyy, and tooltips show the series
                        // name with the unit count in brackets.
                        set.Points[result].AxisLabel = ((DateTime)record.Cells["Month"].Value).ToString("MMM-yyyy");
                        set.Points[result].ToolTip = set.Name + " [" + record.Cells["Net Units"].Value.ToString() + "]";
                    }
                }
                foreach (System.Windows.Forms.DataVisualization.Charting.Series lineSeries in series.Values)
                {
                    if (lineSeries.Points.Count == xCount)
                    {
                        int result = lineSeries.Points.AddXY(iMonth, 0);
                        lineSeries.Points[result].AxisLabel = iMonth.ToString("MMM-yyyy");
                        lineSeries.Points[result].ToolTip = lineSeries.Name + " [0]";
                    }
                }
                xCount++;
            }
            // mChartSeries keeps mTitles order. Any series whose points are all zero or negative
            // is left out, so titles with no positive monthly units don't appear.
            mChartSeries = new List<System.Windows.Forms.DataVisualization.Charting.Series>();
            foreach (string title in mTitles)
            {
                bool AddSeries = false;
                System.Windows.Forms.DataVisualization.Charting.Series set = series[title] as System.Windows.Forms.DataVisualization.Charting.Series;
                // check to make sure it's non-zero series
                foreach (System.Windows.Forms.DataVisualization.Charting.DataPoint point in set.Points)
                {
                    foreach (double yValue in point.YValues)
                    {
                        if (yValue > 0)
                        {
                            AddSeries = true;
                            break;
                        }
                    }
                    if (AddSeries)
                        break;
                }
                if (AddSeries)
                {
                    mChartSeries.Add(series[title] as System.Windows.Forms.DataVisualization.Charting.Series);
                }
            }
            // Paging restarts at the first page with next enabled and previous disabled. When one
            // page suffices, the paging bar is hidden below.
            mCurPage = 0;
            btnNextPage.Enabled = true;
            btnPreviousPage.Enabled = false;
            // Only the first MaxSeriesPerChart series go onto the chart now; the rest wait in
            // mChartSeries for paging.
            for (int ii = 0; ii < Math.Min(mChartSeries.Count, MaxSeriesPerChart); ii++)
            {
                chart1.Series.Add(mChartSeries[ii]);
            }
            // The paging bar is hidden when every series fits on one page.
            if (mChartSeries.Count <= MaxSeriesPerChart)
            {
                radCommandBar1.Visible = false;
            }
            else
            {
                radCommandBar1.Visible = true;
            }
            // make sure all values are displayed
            area.RecalculateAxesScale();
        }

        /// <summary>
        /// Prepares the grid for the net-income report with TitleID, Month, Author, Title, Vendor,
        /// Units, Currency and Income columns. It adds a bottom row summing Units and Income, and
        /// routes group summaries through radGridView_SummaryEvaluateNetIncome.
        /// </summary>
        private void SetupNetIncomeByMonthByTitleByVendor()
        {
            ClearGrid(this.radGridView1);
            AddTitleIDColumn(this.radGridView1);
            AddMonthColumn(this.radGridView1);
            AddAuthorColumn(this.radGridView1);
            AddTitleColumn(this.radGridView1);
            AddVendorColumn(this.radGridView1);
            AddUnitsColumn(this.radGridView1);
            AddCurrencyColumn(this.radGridView1);
            AddIncomeColumn(this.radGridView1);
            // The free-sales checkbox is unchecked whenever this report is set up.
            this.chkIncludeFreeSales.Checked = false;
            this.radGridView1.SummaryRowsTop.Clear();
            this.radGridView1.SummaryRowsBottom.Clear();

            GridViewSummaryRowItem SummaryRow = new GridViewSummaryRowItem();
            GridViewSummaryItem Summary = new GridViewSummaryItem();

            //adding net units
            SummaryRow.Add(new GridViewSummaryItem("Units", "{0}", GridAggregateFunction.Sum));
            SummaryRow.Add(new GridViewSummaryItem("Income", "{0}", GridAggregateFunction.Sum));
            radGridView1.GroupSummaryEvaluate += new GroupSummaryEvaluateEventHandler(radGridView_SummaryEvaluateNetIncome);

            this.radGridView1.SummaryRowsBottom.Add(SummaryRow);
        }

        /// <summary>
        /// Queries net units and net income per month, author, title, vendor and currency, then
        /// fills the grid. It rebuilds distinct lists of currencies, title names and vendors, and
        /// passes the loaded rows straight to the income chart.
        /// </summary>
        private void RunNetIncomeByMonthByTitleByVendor()
        {
            SQLiteCommand cmd = Program.CurPublisher.Connection.CreateCommand();
            // Reader ordinals: 0 is the title id, 2 the month text, 3 the summed units, 4 the
            // author, 5 the currency, 6 the summed income and 7 the vendor. salesDate, the first
            // day of the month, is used by GROUP BY and ORDER BY but isn't read.
            string titleQuery = "SELECT titles.id, titles.name as titleName, strftime('%Y-%m', sales.date,'start of month') as date, " +
                                "sum(sales.net_units_sold) as netUnits, authors.name, sales.income_currency, sum(sales.net_income) as netIncome" +
                                ", vendors.name, date(sales.date, 'start of month') as salesDate" +
                                " FROM sales" +
                                    " INNER JOIN titles on titles.id=" + TitleIdField +
                                    " JOIN authors ON authors.id=" + AuthorIdField +
                                    " JOIN vendors ON vendors.id=" + VendorIdField + " ";
            // Currency is part of the grouping, so a title sold in two currencies in one month
            // yields two rows rather than one mixed sum.
            string orderGroup = "group by salesDate, authors.id, titles.name, vendors.name, sales.income_currency order by authors.name, salesDate desc";
            cmd.CommandText = titleQuery;
            titleQuery += this.BuildWhereClause() + orderGroup;
            cmd.CommandText = titleQuery;
            AddWhereClauseParameters(cmd, titleQuery);
            // The three lists are rebuilt on each run, and each holds every value once in
            // first-seen order.
            mCurrencies = new List<string>();
            mTitles = new List<string>();
            mVendors = new List<string>();

            GroupDescriptorCollection grouping = new GroupDescriptorCollection();

            foreach (GroupDescriptor group in radGridView1.GroupDescriptors)
            {
                grouping.Add(group);
            }
            radGridView1.GroupDescriptors.Clear();
            List<GridViewRowInfo> rows = new List<GridViewRowInfo>();
            SQLiteDataReader reader = null;
            try
            {
                // Run the command and display the results 
                reader = cmd.ExecuteReader();
                using (radGridView1.DeferRefresh())
                {
                    radGridView1.Rows.Clear();
                    while (reader.Read())
                    {
                        Title title = Program.CurPublisher.GetTitle(reader.GetInt32(0));
                        string month = reader.GetString(2);
                        int netUnits = reader.GetInt32(3);
                        string titleAuthor = reader.GetString(4);
                        string currency = reader.GetString(5);
                        // The summed income is read as a decimal, and that is the type the chart
                        // later casts the Income cell to.
                        decimal income = reader.GetDecimal(6);
                        string vendor = reader.GetString(7);
                        string titleString = title.Name;
                        if (mCurrencies.LastIndexOf(currency) < 0)
                        {
                            mCurrencies.Add(currency);
                        }
                        // Unlike the vendor units report, mTitles here holds bare title names.
                        if (mTitles.LastIndexOf(titleString) < 0)
                        {
                            mTitles.Add(titleString);
                        }
                        if (mVendors.LastIndexOf(vendor) < 0)
                        {
                            mVendors.Add(vendor);
                        }
                        GridViewRowInfo newRowView = new GridViewDataRowInfo(radGridView1.MasterView);
                        newRowView.Cells[csTitleId].Value = title.ID;
                        newRowView.Cells[csMonth].Value = month;
                        newRowView.Cells[csAuthor].Value = titleAuthor;
                        newRowView.Cells[csTitle].Value = titleString;
                        newRowView.Cells[csVendor].Value = vendor;
                        newRowView.Cells[csUnits].Value = netUnits;
                        newRowView.Cells[csCurrency].Value = currency;
                        newRowView.Cells[csIncome].Value = income;
                        rows.Add(newRowView);
                    }
                }
            }
            catch (Exception ex)
            {
                Program.HandleException(ex, titleQuery);
            }
            finally
            {
                if (reader != null)
                {
                    reader.Close();
                }
                cmd.Dispose();
            }
            radGridView1.Rows.AddRange(rows.ToArray());
            foreach (GroupDescriptor group in grouping)
            {
                radGridView1.GroupDescriptors.Add(group);
            }
            // The chart receives the rows list directly instead of reading the grid back.
            UpdateNetIncomeMonthTitleVendorChart(rows);
        }
        /// <summary>
        /// Redraws chart1 with one line per title, vendor and currency found in rows and one point
        /// per month from the earliest to the latest Month, using zero points for missing months.
        /// Every series is kept, ordered by key, and the first MaxSeriesPerChart are shown.
        /// </summary>
        public void UpdateNetIncomeMonthTitleVendorChart(List<GridViewRowInfo> rows)
        {
            DateTime minDate = DateTime.MaxValue;
            DateTime maxDate = DateTime.MinValue;
            Hashtable series = new Hashtable();
            foreach (GridViewRowInfo record in rows)
            {
                DateTime month = (DateTime)record.Cells["Month"].Value;
                if (month < minDate)
                {
                    minDate = month;
                }
                if (month > maxDate)
                {
                    maxDate = month;
                }
                string title = (string)record.Cells["Title"].Value;
                string vendor = (string)record.Cells["Vendor"].Value;
                string currency = (string)record.Cells["Currency"].Value;
                // The key joins title, vendor and currency with no separator, while the display
                // name brackets them. Title X, vendor V and currency C give the key "XVC" and the
                // name "X[V](C)".
                if (!series.ContainsKey(title + vendor + currency))
                {
                    System.Windows.Forms.DataVisualization.Charting.Series set = new System.Windows.Forms.DataVisualization.Charting.Series(title + "[" + vendor + "](" + currency + ")");
                    set.ChartType = System.Windows.Forms.DataVisualization.Charting.SeriesChartType.Line;
                    set.BackGradientStyle = System.Windows.Forms.DataVisualization.Charting.GradientStyle.VerticalCenter;
                    series.Add(title + vendor + currency, set);
                }
            }

            if (minDate == maxDate) // ie. only one month's worth of data so space it out properly
            {
                minDate = minDate.AddMonths(-1);
                maxDate = maxDate.AddMonths(1);
            }
            this.chart1.Series.Clear();
            System.Windows.Forms.DataVisualization.Charting.ChartArea area = this.chart1.ChartAreas[0];
            area.AxisY.IntervalAutoMode = System.Windows.Forms.DataVisualization.Charting.IntervalAutoMode.VariableCount;
            area.AxisX.MajorGrid.Enabled = false;
            area.AxisX.Interval = 3;
            area.AxisX.IntervalType = System.Windows.Forms.DataVisualization.Charting.DateTimeIntervalType.Months;
            area.AxisX.LabelStyle.Angle = 45;
            area.AxisX.MajorTickMark.Interval = 1;
            area.AxisX.IsLabelAutoFit = false;
            area.AxisX.MinorGrid.Enabled = false;
            area.AxisX.IntervalAutoMode = System.Windows.Forms.DataVisualization.Charting.IntervalAutoMode.FixedCount;
            area.CursorX.IsUserEnabled = true;
            area.CursorX.IsUserSelectionEnabled = true;
            area.AxisX.ScaleView.Zoomable = true;
            area.AxisX.ScrollBar.IsPositionedInside = true;
            // This uses the same zero-fill scheme as the units chart: any series still holding
            // xCount points after this month's rows gets a zero income point.
            int xCount = 0;
            for (DateTime iMonth = minDate; iMonth <= maxDate; iMonth = iMonth.AddMonths(1))
            {
                // The LINQ filter scans the whole rows list for this month's rows on every pass of
                // the month loop.
                foreach (GridViewRowInfo record in from row in rows where (DateTime)row.Cells["Month"].Value == iMonth select row)
                {
                    string title = (string)record.Cells["Title"].Value;
                    string vendor = (string)record.Cells["Vendor"].Value;
                    string currency = (string)record.Cells["Currency"].Value;
                    System.Windows.Forms.DataVisualization.Charting.Series set = series[title + vendor + currency] as System.Windows.Forms.DataVisualization.Charting.Series;
                    int result = set.Points.AddXY(iMonth, (decimal)record.Cells["Income"].Value);
                    set.Points[result].AxisLabel = iMonth.ToString("MMM-yyyy");
                    // Tooltips show the income with two decimal places.
                    set.Points[result].ToolTip = set.Name + "(" + ((decimal)record.Cells["Income"].Value).ToString("0.00") + ")";
                }
                foreach (System.Windows.Forms.DataVisualization.Charting.Series lineSeries in from ser in series.Values.Cast<System.Windows.Forms.DataVisualization.Charting.Series>() where ser.Points.Count == xCount select ser)
                {
                    int result = lineSeries.Points.AddXY(iMonth, decimal.Zero);
                    lineSeries.Points[result].AxisLabel = iMonth.ToString("MMM-yyyy");
                    lineSeries.Points[result].ToolTip = lineSeries.Name + "(0.00)";
                }
                xCount++;
            }
            mChartSeries = new List<System.Windows.Forms.DataVisualization.Charting.Series>();
            // Sorting the string keys sets the page order, and unlike the units chart no series is
            // dropped for being all zero.
            List<string> seriesKeys = series.Keys.Cast<string>().ToList();
            seriesKeys.Sort();
            foreach (string seriesKey in seriesKeys)
            {
                mChartSeries.Add(series[seriesKey] as System.Windows.Forms.DataVisualization.Charting.Series);
            }
            // Paging restarts at page zero, and only the first MaxSeriesPerChart series are added
            // now.
            mCurPage = 0;
            btnNextPage.Enabled = true;
            btnPreviousPage.Enabled = false;
            for (int ii = 0; ii < Math.Min(mChartSeries.Count, MaxSeriesPerChart); ii++)
            {
                chart1.Series.Add(mChartSeries[ii]);
            }
            // The paging bar is shown once the series count passes MaxSeriesPerChart.
            if (mChartSeries.Count <= MaxSeriesPerChart)
            {
                radCommandBar1.Visible = false;
            }
            else
            {
                radCommandBar1.Visible = true;
            }
            // make sure all values are displayed
            area.RecalculateAxesScale();
        }

        /// <summary>
        /// Prepares the grid for net units by month, author and title with no vendor split, using
        /// TitleID, Month, Author, Title and Net Units columns and a bottom row summing Net Units.
        /// </summary>
        private void SetUpNetSalesByMonthByTitle()
        {
            pnlCurrency.Hide();
            ClearGrid(this.radGridView1);
            AddTitleIDColumn(this.radGridView1);
            AddMonthColumn(this.radGridView1);
            AddAuthorColumn(this.radGridView1);
            AddTitleColumn(this.radGridView1);
            AddNetUnitsColumn(this.radGridView1);
            this.radGridView1.SummaryRowsTop.Clear();
            this.radGridView1.SummaryRowsBottom.Clear();
            
            GridViewSummaryRowItem SummaryRow = new GridViewSummaryRowItem();
            GridViewSummaryItem Summary = new GridViewSummaryItem();

            //adding net units
            SummaryRow.Add(new GridViewSummaryItem("Net Units", "{0}", GridAggregateFunction.Sum));
            this.radGridView1.SummaryRowsBottom.Add(SummaryRow);
        }

        /// <summary>
        /// Queries net units per month, author and title, fills the grid, builds mTitles as
        /// distinct Title(Author) labels, then calls UpdateNetSalesByMonthTitleChart.
        /// </summary>
        private void RunNetSalesByMonthByTitle()
        {
            SQLiteCommand cmd = Program.CurPublisher.Connection.CreateCommand();
            // Reader ordinals: 0 is the title id, 2 the summed units, 3 the author and 4 the month
            // text. Ordinals 1 and 5 are not read.
            string titleQuery = "SELECT titles.id, titles.name as titleName, sum(sales.net_units_sold)" +
                            " as netUnits, authors.name, strftime('%Y-%m', sales.date,'start of month') as date" +
                            ", sales.date as salesDate" +
                                " FROM sales" +
                                    " INNER JOIN titles on titles.id=" + TitleIdField +
                                    " JOIN authors ON authors.id=" + AuthorIdField + " ";
            // Vendor is not in GROUP BY, so units from every vendor for one title, author and
            // month are summed into a single row. Rows are ordered newest month first.
            string orderGroup = "group by date(sales.date, 'start of month'), authors.id, titles.name order by date desc";
            titleQuery += BuildWhereClause() + orderGroup;
			mTitles = new List<string>();
            GroupDescriptorCollection grouping = new GroupDescriptorCollection();

            foreach (GroupDescriptor group in this.radGridView1.GroupDescriptors)
            {
                grouping.Add(group);
            }
            // The existing grouping is saved and cleared so rows load ungrouped, and it is
            // restored once the rows are in.
            this.radGridView1.GroupDescriptors.Clear();
            List<GridViewRowInfo> rows = new List<GridViewRowInfo>();
			
	            cmd.CommandText = titleQuery;
    	        AddWhereClauseParameters(cmd,titleQuery);
                
				SQLiteDataReader reader = null;
	            try
				{
	                // Run the command and display the results 
    	            reader = cmd.ExecuteReader();
	                using (radGridView1.DeferRefresh())
    	            {
					    radGridView1.Rows.Clear();
						while (reader.Read())
        	            {
	    	                Title title = Program.CurPublisher.GetTitle(reader.GetInt32(0));
        	                string titleAuthor = reader.GetString(3);
            	            int netUnits = reader.GetInt32(2);
                	        string month = reader.GetString(4);
                    	    string titleString = title.Name;
                        	// Labels have no vendor part here; title X by author Y gives "X(Y)".
                        	if (mTitles.LastIndexOf(titleString + "(" + titleAuthor + ")") < 0)
	                        {
    	                        mTitles.Add(titleString +"(" + titleAuthor + ")");
        	                }
            	            GridViewRowInfo newRowView = new GridViewDataRowInfo(this.radGridView1.MasterView);
                	        newRowView.Cells[csTitleId].Value = title.ID;
                    	    newRowView.Cells[csMonth].Value = month;
                        	newRowView.Cells[csAuthor].Value = titleAuthor;
	                        newRowView.Cells[csTitle].Value = titleString;
    	                    newRowView.Cells[csNetUnits].Value = netUnits;
        	                rows.Add(newRowView);
            	        }
						}
						}
						catch (Exception e)
						{
							// A failed query is reported with its text, and rows read before the
							// failure are still added.
							Program.HandleException(e, titleQuery);
						}
						finally
						{
							if (reader != null)
							{
								reader.Close();
							}
							cmd.Dispose();
						}
            // All rows enter the grid in one AddRange after the reader is closed.
            this.radGridView1.Rows.AddRange(rows.ToArray());
            foreach (GroupDescriptor group in grouping)
            {
                this.radGridView1.GroupDescriptors.Add(group);
            }
            // The chart is redrawn only after the rows and grouping are back in the grid.
            UpdateNetSalesByMonthTitleChart();
        }
	}
}
