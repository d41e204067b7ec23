/*
 * Builds month-by-month sales and income reports: it fills the grid from grouped SQLite queries
 * and draws the grid rows as line charts. Setup methods define the grid columns and summary rows.
 * Run methods run the filtered query with grouping removed, load all rows in one batch, restore
 * grouping and then call the matching chart method. Chart methods find the month range from the
 * grid, give each series one point per month with zeros filling the gaps, store every series in
 * mChartSeries and show the first page of MaxSeriesPerChart. The state shared across these steps
 * is mTitles, mCurrencies, mAuthors, mChartSeries and mCurPage.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Windows.Forms.DataVisualization.Charting;
using System.Data.SQLite;
using Telerik.WinControls.UI;
using FileHelpers;
using System.Collections;
using Telerik.WinControls.Data;
using Telerik.Windows.Documents.Spreadsheet.Model;

namespace TrackerBox
{
    public partial class ReportView : UserControl, IThemedUserControl
    {
        /// <summary>
        /// Draws one line per entry of mTitles. Rows are matched by the key "Title(Author)", and
        /// each title's rows are walked in month order with a cursor month, so every series spans
        /// firstMonth through lastMonth.
        /// </summary>
        public void UpdateNetSalesByMonthTitleChart()
        {
            // Sorting here fixes the series order and so decides which titles appear on the first
            // chart page.
            mTitles.Sort();

            // Starting at the extreme values lets the first row set both bounds. With no rows,
            // firstMonth stays above lastMonth and every fill loop adds no points.
            DateTime firstMonth = DateTime.MaxValue;
            DateTime lastMonth = DateTime.MinValue;
            foreach (GridViewRowInfo record in radGridView1.Rows)
            {
                DateTime currentMonth = (DateTime)record.Cells["Month"].Value;
                if (currentMonth < firstMonth) firstMonth = currentMonth;
                if (currentMonth > lastMonth) lastMonth = currentMonth;
            }
            // A single month would give a one-point line. For example, rows only in March widen
            // the range to February through April, giving a zero, the real value and a zero.
            if (firstMonth == lastMonth)
            {
                firstMonth = firstMonth.AddMonths(-1);
                lastMonth = lastMonth.AddMonths(1);
            }

            chart1.Series.Clear();
            ChartArea ca = chart1.ChartAreas[0];
            // The Y axis uses VariableCount here, while SetChartAreaSettings uses FixedCount. The
            // X axis shows a label every three months at 45 degrees and can be zoomed by dragging
            // a selection.
            ca.AxisY.IntervalAutoMode = IntervalAutoMode.VariableCount;
            ca.AxisX.MajorGrid.Enabled = false;
            ca.AxisX.Interval = 3;
            ca.AxisX.IntervalType = DateTimeIntervalType.Months;
            ca.AxisX.LabelStyle.Angle = 45;
            ca.AxisX.MajorTickMark.Interval = 1;
            ca.AxisX.IsLabelAutoFit = false;
            ca.AxisX.MinorGrid.Enabled = false;
            ca.AxisX.IntervalAutoMode = IntervalAutoMode.FixedCount;
            ca.CursorX.IsUserEnabled = true;
            ca.CursorX.IsUserSelectionEnabled = true;
            ca.AxisX.ScaleView.Zoomable = true;
            ca.AxisX.ScrollBar.IsPositionedInside = true;

            // The table is keyed by the raw title string, while the visible series name has
            // "(Default)" removed.
            Hashtable serieses = new Hashtable();
            foreach (string title in mTitles)
            {
                Series series = new Series(title.Replace("(Default)", ""));
                series.ChartType = SeriesChartType.Line;
                series.BackGradientStyle = GradientStyle.VerticalCenter;
                // Hashtable.Add throws on a duplicate key, so mTitles must not hold repeats.
                serieses.Add(title, series);
            }

            foreach (string title in mTitles)
            {
                // Ordering by month lets the cursor only move forward through the range.
                var records = from row in this.radGridView1.Rows
                              where (string)row.Cells["Title"].Value + "(" + (string)row.Cells["Author"].Value + ")" == title
                              orderby (DateTime)row.Cells["Month"].Value
                              select row;

                Series series = serieses[title] as Series;

                DateTime currentMonth = firstMonth;
                foreach (var record in records)
                {
                    // Adds zero points for the months before this record's month. For example,
                    // with firstMonth January and a first record in March, January and February
                    // get zeros. The lastMonth test stops the loop if no month matches.
                    while (((DateTime)record.Cells["Month"].Value != currentMonth) && (currentMonth <= lastMonth))
                    {
                        int i = series.Points.AddXY(currentMonth, 0);
                        series.Points[i].AxisLabel = currentMonth.ToString("MMM-yyyy");
                        series.Points[i].ToolTip = series.Name + " [0]";
                        currentMonth = currentMonth.AddMonths(1);
                    }
                    // Once the cursor has passed the range, the remaining records are ignored.
                    if (currentMonth > lastMonth) break;

                    bool dataWritten = false;
                    // The title check repeats the query filter. A match adds the record's net
                    // units, and any other case falls to the zero point below, so each cursor
                    // month still gets one point.
                    if (((DateTime)record.Cells["Month"].Value == currentMonth) && (title == (string)record.Cells["Title"].Value + "(" + (string)record.Cells["Author"].Value + ")"))
                    {
                        dataWritten = true;
                        int i = series.Points.AddXY(record.Cells["Month"].Value, (int)record.Cells["Net Units"].Value);
                        series.Points[i].AxisLabel = ((DateTime)record.Cells["Month"].Value).ToString("MMM-yyyy");
                        series.Points[i].ToolTip = series.Name + " [" + record.Cells["Net Units"].Value.ToString() + "]";
                    }
                    if (dataWritten == false)
                    {
                        int i = series.Points.AddXY(currentMonth, 0);
                        series.Points[i].AxisLabel = currentMonth.ToString("MMM-yyyy");
                        series.Points[i].ToolTip = series.Name + " [0]";
                    }
                    // Each record uses up one month slot, so the next record is compared with the
                    // following month.
                    currentMonth = currentMonth.AddMonths(1);
                }
                // Pads zeros after the title's last record up to lastMonth, so all series end on
                // the same month.
                while (currentMonth <= lastMonth)
                {
                    int i = series.Points.AddXY(currentMonth, 0);
                    series.Points[i].AxisLabel = currentMonth.ToString("MMM-yyyy");
                    series.Points[i].ToolTip = series.Name + " [0]";
                    currentMonth = currentMonth.AddMonths(1);
                }
            }

            // mChartSeries keeps every series in sorted order for the paging buttons. Only page 0
            // is added to the chart, and Previous stays disabled on that page.
            mChartSeries = new List<Series>();
            foreach (string title in mTitles)
            {
                mChartSeries.Add(serieses[title] as Series);
            }
            mCurPage = 0;
            btnNextPage.Enabled = true;
            btnPreviousPage.Enabled = false;
            for (int i = 0; i < Math.Min(mChartSeries.Count, MaxSeriesPerChart); i++)
            {
                chart1.Series.Add(mChartSeries[i]);
            }
            // The bar is hidden when the count is at most MaxSeriesPerChart, so an exact full page
            // has no bar.
            if (mChartSeries.Count <= MaxSeriesPerChart)
            {
                radCommandBar1.Visible = false;
            }
            else
            {
                radCommandBar1.Visible = true;
            }
            // The axes are rescaled after the new series are in place, so the zoom and range fit
            // the new points.
            ca.RecalculateAxesScale();
        }

        /// <summary>
        /// Prepares the grid for income by month and title. It adds the column set, unchecks the
        /// free-sales box and adds a bottom summary row that sums Units and Income. It also
        /// attaches radGridView_SummaryEvaluateNetIncome to group summary evaluation.
        /// </summary>
        private void SetupNetIncomeByMonthByTitle()
        {
            ClearGrid(radGridView1);
            AddTitleIDColumn(radGridView1);
            AddMonthColumn(radGridView1);
            AddAuthorColumn(radGridView1);
            AddTitleColumn(radGridView1);
            AddUnitsColumn(radGridView1);
            AddCurrencyColumn(radGridView1);
            AddIncomeColumn(radGridView1);
            chkIncludeFreeSales.Checked = false;
            radGridView1.SummaryRowsTop.Clear();
            radGridView1.SummaryRowsBottom.Clear();
            GridViewSummaryRowItem summaryRowItem = new GridViewSummaryRowItem();
            GridViewSummaryItem summaryItem = new GridViewSummaryItem();
            summaryRowItem.Add(new GridViewSummaryItem("Units", "{0}", Telerik.WinControls.UI.GridAggregateFunction.Sum));
            summaryRowItem.Add(new GridViewSummaryItem("Income", "{0}", Telerik.WinControls.UI.GridAggregateFunction.Sum));
            radGridView1.GroupSummaryEvaluate += radGridView_SummaryEvaluateNetIncome;
            radGridView1.SummaryRowsBottom.Add(summaryRowItem);
        }

        /// <summary>
        /// Result columns are: 0 title id, 1 title name, 2 month as 'YYYY-MM', 3 summed units, 4
        /// author, 5 currency, 6 summed income and 7 month-start date. Rows come back in ascending
        /// month order.
        /// </summary>
        private void RunNetIncomeByMonthByTitle()
        {
            SQLiteCommand command = Program.CurPublisher.Connection.CreateCommand();
            string commandText = "SELECT titles.id, titles.name as titleName, strftime('%Y-%m', sales.date,'start of month') as date, " +
                                    "sum(sales.net_units_sold) as netUnits, authors.name, sales.income_currency, sum(sales.net_income) as netIncome, " +
                                    "date(sales.date, 'start of month') as salesDate FROM sales " +
                                    "INNER JOIN titles on titles.id=" + TitleIdField + " "+
                                    "JOIN authors ON authors.id=" + AuthorIdField + " ";
            // Grouping by currency keeps income sums in different currencies in separate rows, so
            // no amounts in different currencies are added together.
            string postAmble = "group by salesDate, authors.id, titles.name, sales.income_currency order by salesDate";
            command.CommandText = commandText;
            // The where clause from BuildWhereClause sits between the joins and the group by.
            // AddWhereClauseParameters then receives the finished text.
            commandText = commandText + BuildWhereClause() + postAmble;
            command.CommandText = commandText;

            AddWhereClauseParameters(command, commandText);

            // Both lists are rebuilt for each run and hold distinct values in first-seen order.
            // The chart method sorts them.
            mCurrencies = new List<string>();
            mTitles = new List<string>();
            GroupDescriptorCollection tempGroupDescriptors = new GroupDescriptorCollection();

            // Group descriptors are set aside and cleared so rows load ungrouped. They are put
            // back after AddRange, so the user's grouping survives a rerun.
            foreach (GroupDescriptor gd in radGridView1.GroupDescriptors)
            {
                tempGroupDescriptors.Add(gd);
            }
            radGridView1.GroupDescriptors.Clear();

            // Rows are gathered in a list and added in one AddRange after the reader is closed.
            List<GridViewRowInfo> rows = new  List<GridViewRowInfo>();
            SQLiteDataReader reader = null;
            try
            {
                reader = command.ExecuteReader();
                using (radGridView1.DeferRefresh())
                {
                    radGridView1.Rows.Clear();
                    while (reader.Read())
                    {
                        // The title name comes from the publisher's Title object for the id in
                        // column 0, not from column 1.
                        Title title = Program.CurPublisher.GetTitle(reader.GetInt32(0));
                        string month = reader.GetString(2);
                        int units = reader.GetInt32(3);
                        string author = reader.GetString(4);
                        string currency = reader.GetString(5);
                        decimal income = reader.GetDecimal(6);

                        string titleName = title.Name;

                        // LastIndexOf below zero means the value is not in the list yet. This is a
                        // linear scan for each row read.
                        if (mCurrencies.LastIndexOf(currency) < 0)
                        {
                            mCurrencies.Add(currency);
                        }
                        if (mTitles.LastIndexOf(titleName) < 0)
                        {
                            mTitles.Add(titleName);
                        }

                        GridViewRowInfo record = new GridViewDataRowInfo(radGridView1.MasterView);
                        record.Cells[csTitleId].Value = title.ID;
                        record.Cells[csMonth].Value = month;
                        record.Cells[csAuthor].Value = author;
                        record.Cells[csTitle].Value = titleName;
                        record.Cells[csUnits].Value = units;
                        record.Cells[csCurrency].Value = currency;
                        record.Cells[csIncome].Value = income;
                        rows.Add(record);
                    }
                }
            }
            catch (Exception ex)
            {
                // The SQL text is passed along with the exception. Rows read before the error are
                // still added below, and the chart is still drawn.
                Program.HandleException(ex, commandText);
            }
            finally
            {
                // The reader stays null if ExecuteReader threw, so only an opened reader is
                // closed. The command is disposed in every case.
                if (reader != null)
                {
                    reader.Close();
                }
                command.Dispose();
            }

            radGridView1.Rows.AddRange(rows.ToArray());

            foreach (GroupDescriptor gd in tempGroupDescriptors)
            {
                radGridView1.GroupDescriptors.Add(gd);
            }

            // The chart is built from the grid rows, not from the query, so it shows what the grid
            // now holds.
            UpdateNetIncomeByMonthTitleChart();
        }

        /// <summary>
        /// Holds the axis setup shared by the income chart and the net sales chart: quarterly X
        /// labels at 45 degrees, no X grid lines, and user cursor selection with zoom.
        /// </summary>
        private void SetChartAreaSettings(ChartArea ca)
        {
            ca.AxisY.IntervalAutoMode = IntervalAutoMode.FixedCount;
            ca.AxisX.MajorGrid.Enabled = false;
            ca.AxisX.Interval = 3;
            ca.AxisX.IntervalType = DateTimeIntervalType.Months;
            ca.AxisX.LabelStyle.Angle = 45;
            ca.AxisX.MajorTickMark.Interval = 1;
            ca.AxisX.IsLabelAutoFit = false;
            ca.AxisX.MinorGrid.Enabled = false;
            ca.AxisX.IntervalAutoMode = IntervalAutoMode.FixedCount;
            ca.CursorX.IsUserEnabled = true;
            ca.CursorX.IsUserSelectionEnabled = true;
            ca.AxisX.ScaleView.Zoomable = true;
            ca.AxisX.ScrollBar.IsPositionedInside = true;
        }

        /// <summary>
        /// Draws one line per title-and-currency pair. Months are walked in order, and the counter
        /// i tracks how many months have been processed, so a series holding fewer than i+1 points
        /// after a month gets a zero point for it.
        /// </summary>
        public void UpdateNetIncomeByMonthTitleChart()
        {
            mTitles.Sort();
            // Sorting the lists here keeps them ordered for later use. The series order below
            // comes from the sorted keys.
            mCurrencies.Sort();

            DateTime firstMonth = DateTime.MaxValue;
            DateTime lastMonth = DateTime.MinValue;
            foreach (GridViewRowInfo record in radGridView1.Rows)
            {
                DateTime recordMonth = (DateTime)record.Cells["Month"].Value;
                if (recordMonth < firstMonth) firstMonth = recordMonth;
                if (recordMonth > lastMonth) lastMonth = recordMonth;
            }
            if (firstMonth == lastMonth)
            {
                firstMonth = firstMonth.AddMonths(-1);
                lastMonth = lastMonth.AddMonths(1);
            }

            chart1.Series.Clear();
            ChartArea ca = chart1.ChartAreas[0];
            SetChartAreaSettings(ca);

            Hashtable serieses = new Hashtable();
            // The key joins the title and currency with no separator, while the series name shows
            // the currency in brackets, as in "Title(CUR)".
            foreach (GridViewRowInfo record in radGridView1.Rows)
            {
                string title = (string)record.Cells["Title"].Value;
                string currency = (string)record.Cells["Currency"].Value;

                if (!serieses.ContainsKey(title + currency))
                {
                    Series series = new Series(title + "(" + currency + ")");
                    series.ChartType = SeriesChartType.Line;
                    series.BackGradientStyle = GradientStyle.VerticalCenter;
                    serieses.Add(title + currency, series);
                }
            }
            // Sorted keys set both the series order and the paging order.
            List<string> strSeriesKeys = serieses.Keys.Cast<string>().ToList();
            strSeriesKeys.Sort();
            DateTime currentMonth = firstMonth;
            int i = 0;
            while (currentMonth <= lastMonth)
            {
                // Selects every row for the cursor month, so each title-and-currency row for that
                // month adds its income point.
                var records = from @record in radGridView1.Rows
                              where (DateTime)record.Cells["Month"].Value == currentMonth
                              select @record;

                foreach (var record in records)
                {
                    string title = (string)record.Cells["Title"].Value;
                    string currency = (string)record.Cells["Currency"].Value;

                    Series series = serieses[title + currency] as Series;
                    // The null check skips any row whose title-and-currency key has no series in
                    // the table.
                    if (series != null)
                    {
                        int point = series.Points.AddXY(record.Cells["Month"].Value,
                            (decimal)record.Cells["Income"].Value);
                        series.Points[point].AxisLabel = ((DateTime)record.Cells["Month"].Value).ToString("MMM-yyyy");
                        series.Points[point].ToolTip = title + " - " +
                            ((decimal)record.Cells["Income"].Value).ToString("0.00") + "(" + currency + ")";
                    }
                }

                foreach (string seriesKey in strSeriesKeys)
                {
                    Series series = serieses[seriesKey] as Series;
                    // A series that got no row this month still has i points. For example, in the
                    // third month (i = 2) a series with two points receives a zero point, bringing
                    // it to three.
                    if ((series != null) &&
                        (series.Points.Count == i))
                    {
                        // The key is split by taking its last three characters as the currency,
                        // which requires three-character currency codes.
                        string currency = seriesKey.Substring(seriesKey.Length-3);
                        string title = seriesKey.Substring(0, seriesKey.Length-3);

                        int point = series.Points.AddXY(currentMonth, 0m);
                        series.Points[point].AxisLabel = currentMonth.ToString("MMM-yyyy");
                        series.Points[point].ToolTip = title + " - " + "0.00" + "(" + currency + ")";
                    }
                }
                // i moves with the month, so it stays equal to the number of points each series
                // should have before the next month.
                i++;
                currentMonth = currentMonth.AddMonths(1);
            }

            mChartSeries = new List<Series>();
            foreach (string seriesKey in strSeriesKeys)
            {
                mChartSeries.Add(serieses[seriesKey] as Series);
            }
            mCurPage = 0;
            btnNextPage.Enabled = true;
            btnPreviousPage.Enabled = false;
            // Reuses i as the index for adding the first page of series.
            for (i = 0; i < Math.Min(mChartSeries.Count, MaxSeriesPerChart); i++)
            {
                chart1.Series.Add(mChartSeries[i]);
            }
            if (mChartSeries.Count <= MaxSeriesPerChart)
            {
                radCommandBar1.Visible = false;
            }
            else
            {
                radCommandBar1.Visible = true;
            }
            ca.RecalculateAxesScale();
        }

        /// <summary>
        /// Counts calendar months inclusively and ignores days. For example, month 11 of year Y
        /// through month 2 of year Y+1 gives 2 + 12*1 - 11 + 1 = 4. A lastMonth before firstMonth
        /// gives zero or less.
        /// </summary>
        private int NumMonths(DateTime firstMonth, DateTime lastMonth)
        {
            int firstMonthNum = firstMonth.Month;
            int lastMonthNum = lastMonth.Month;
            int firstMonthYear = firstMonth.Year;
            int lastMonthYear = lastMonth.Year;
            return lastMonthNum + 12 * (lastMonthYear - firstMonthYear) - firstMonthNum + 1;
        }

        /// <summary>
        /// Prepares the grid for net units by month and author. The currency panel is hidden
        /// because units have no currency, and the bottom summary row sums Net Units.
        /// </summary>
        private void SetUpNetSalesByMonth()
        {
            pnlCurrency.Hide();
            ClearGrid(radGridView1);
            AddMonthColumn(radGridView1);
            AddAuthorColumn(radGridView1);
            AddNetUnitsColumn(radGridView1);
            radGridView1.SummaryRowsTop.Clear();
            radGridView1.SummaryRowsBottom.Clear();
            GridViewSummaryRowItem summaryRowItem = new GridViewSummaryRowItem();
            GridViewSummaryItem summaryItem = new GridViewSummaryItem();
            summaryRowItem.Add(new GridViewSummaryItem("Net Units", "{0}", Telerik.WinControls.UI.GridAggregateFunction.Sum));
            radGridView1.SummaryRowsBottom.Add(summaryRowItem);
        }

        /// <summary>
        /// Sums net units for each month and author, newest month first. mAuthors is filled with
        /// the distinct authors, and the chart is then redrawn from the grid.
        /// </summary>
        private void RunNetSalesByMonth()
        {
            SQLiteCommand command = Program.CurPublisher.Connection.CreateCommand();
            string commandText = "SELECT sum(sales.net_units_sold) as netUnits, authors.name, strftime('%Y-%m', sales.date,'start of month') as date " +
                                    "FROM sales INNER JOIN titles on titles.id=" + TitleIdField + " "+
                                    "JOIN authors ON authors.id=" + AuthorIdField + " ";
            // The descending order affects only the grid. The chart method scans all rows for each
            // month, so it does not depend on row order.
            string postAmble = "group by date(sales.date, 'start of month'), authors.id order by date desc";
            commandText = commandText + BuildWhereClause() + postAmble;
            command.CommandText = commandText;

            AddWhereClauseParameters(command, commandText);

            // mAuthors is rebuilt for each run and then sorted by the chart method, which creates
            // one series per entry.
            mAuthors = new List<string>();
            GroupDescriptorCollection tempGroupDescriptors = new GroupDescriptorCollection();

            foreach (GroupDescriptor gd in radGridView1.GroupDescriptors)
            {
                tempGroupDescriptors.Add(gd);
            }
            // As in the income query, grouping is removed while rows load and put back after
            // AddRange.
            radGridView1.GroupDescriptors.Clear();

            List<GridViewRowInfo> rows = new List<GridViewRowInfo>();
            SQLiteDataReader reader = null;
            try
            {
                reader = command.ExecuteReader();
                using (radGridView1.DeferRefresh())
                {
                    radGridView1.Rows.Clear();
                    while (reader.Read())
                    {
                        int units = reader.GetInt32(0);
                        string author = reader.GetString(1);
                        string month = reader.GetString(2);

                        if (mAuthors.LastIndexOf(author) < 0)
                        {
                            mAuthors.Add(author);
                        }
 
                        GridViewRowInfo record = new GridViewDataRowInfo(radGridView1.MasterView);
                        record.Cells[csMonth].Value = month;
                        record.Cells[csAuthor].Value = author;
                        record.Cells[csNetUnits].Value = units;
                        rows.Add(record);
                    }
                }
            }
            catch (Exception ex)
            {
                // Rows read before a failure are still added, and the chart is drawn from them.
                Program.HandleException(ex, commandText);
            }
            finally
            {
                if (reader != null)
                {
                    reader.Close();
                }
                command.Dispose();
            }

            radGridView1.Rows.AddRange(rows.ToArray());

            foreach (GroupDescriptor gd in tempGroupDescriptors)
            {
                radGridView1.GroupDescriptors.Add(gd);
            }

            UpdateNetSalesByMonthChart();
        }

        /// <summary>
        /// Draws one line per author. For each month and each author it scans every grid row, so
        /// the work grows as months times authors times rows.
        /// </summary>
        private void UpdateNetSalesByMonthChart()
        {
            mAuthors.Sort();

            // Clearing the chart first removes the previous report's series before the new ones
            // are built.
            chart1.Series.Clear();

            DateTime firstMonth = DateTime.MaxValue;
            DateTime lastMonth = DateTime.MinValue;
            foreach (GridViewRowInfo record in radGridView1.Rows)
            {
                DateTime currentMonth = (DateTime)record.Cells["Month"].Value;
                if (currentMonth < firstMonth) firstMonth = currentMonth;
                if (currentMonth > lastMonth) lastMonth = currentMonth;
            }
            // Widens a single-month range to three months, as in the other chart methods.
            if (firstMonth == lastMonth)
            {
                firstMonth = firstMonth.AddMonths(-1);
                lastMonth = lastMonth.AddMonths(1);
            }

            ChartArea ca = chart1.ChartAreas[0];
            SetChartAreaSettings(ca);

            Hashtable serieses = new Hashtable();
            foreach (string author in mAuthors)
            {
                Series series = new Series(author);
                series.ChartType = SeriesChartType.Line;
                // These series get no gradient style, unlike the title charts.
                serieses.Add(author, series);
            }

            for (DateTime currentMonth = firstMonth; currentMonth <= lastMonth; currentMonth = currentMonth.AddMonths(1))
            {
                foreach (string author in mAuthors)
                {
                    Series series = serieses[author] as Series;
                    bool dataWritten = false;
                    // Every matching row adds a point, so an author with two rows in one month
                    // would get two points for that month.
                    foreach (GridViewRowInfo record in radGridView1.Rows)
                    {
                        if (((DateTime)record.Cells["Month"].Value == currentMonth) && (author == (string)record.Cells["Author"].Value))
                        {
                            dataWritten = true;
                            int i = series.Points.AddXY(record.Cells["Month"].Value, (int)record.Cells["Net Units"].Value);
                            series.Points[i].AxisLabel = ((DateTime)record.Cells["Month"].Value).ToString("MMM-yyyy");
                            series.Points[i].ToolTip = author + " - " + record.Cells["Net Units"].Value.ToString();
                        }
                    }
                    // A month with no row for this author gets a zero point, keeping each line
                    // continuous across the range.
                    if (dataWritten == false)
                    {
                        int i = series.Points.AddXY(currentMonth, 0);
                        series.Points[i].AxisLabel = currentMonth.ToString("MMM-yyyy");
                        series.Points[i].ToolTip = author + " - " + 0;
                    }
                }
            }

            // The series are stored in sorted author order so the paging buttons can move through
            // them page by page.
            mChartSeries = new List<Series>();
            foreach (string author in mAuthors)
            {
                mChartSeries.Add(serieses[author] as Series);
            }
            // Resets paging to the first page, so only the first MaxSeriesPerChart authors are
            // drawn at first.
            mCurPage = 0;
            btnNextPage.Enabled = true;
            btnPreviousPage.Enabled = false;
            for (int i = 0; i < Math.Min(mChartSeries.Count, MaxSeriesPerChart); i++)
            {
                chart1.Series.Add(mChartSeries[i]);
            }
            // As above, the bar shows once the series fill more than a page.
            if (mChartSeries.Count <= MaxSeriesPerChart)
            {
                radCommandBar1.Visible = false;
            }
            else
            {
                radCommandBar1.Visible = true;
            }
            ca.RecalculateAxesScale();
        }

        /// <summary>
        /// Prepares the grid for income by month and author, without the title columns. It unchecks
        /// the free-sales box, adds a bottom summary row that sums Units and Income, and attaches
        /// the same group summary handler as the by-title setup.
        /// </summary>
        private void SetupNetIncomeByMonth()
        {
            ClearGrid(radGridView1);
            AddMonthColumn(radGridView1);
            AddAuthorColumn(radGridView1);
            AddUnitsColumn(radGridView1);
            AddCurrencyColumn(radGridView1);
            AddIncomeColumn(radGridView1);
            chkIncludeFreeSales.Checked = false;
            radGridView1.SummaryRowsTop.Clear();
            radGridView1.SummaryRowsBottom.Clear();
            GridViewSummaryRowItem summaryRowItem = new GridViewSummaryRowItem();
            GridViewSummaryItem summaryItem = new GridViewSummaryItem();
            summaryRowItem.Add(new GridViewSummaryItem("Units", "{0}", Telerik.WinControls.UI.GridAggregateFunction.Sum));
            summaryRowItem.Add(new GridViewSummaryItem("Income", "{0}", Telerik.WinControls.UI.GridAggregateFunction.Sum));
            radGridView1.GroupSummaryEvaluate += radGridView_SummaryEvaluateNetIncome;
            radGridView1.SummaryRowsBottom.Add(summaryRowItem);
        }
    }
}
