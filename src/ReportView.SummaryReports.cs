/*
 * Builds three sales reports, each by running one grouped SQLite query over sales joined to titles
 * and authors, loading the rows into radGridView1 and then drawing chart1 from them. Each Run
 * method follows the same pattern: it saves and clears the grid's group descriptors, reads all
 * rows into a list inside a deferred refresh, adds them with one AddRange, restores the grouping
 * and rebuilds the chart. The monthly report also fills mAuthors, mCurrencies and mChartSeries and
 * resets mCurPage so its series can be paged. The summary handler replaces the income total with
 * one sum per currency.
 */
#region

using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Windows.Forms.DataVisualization.Charting;
using Telerik.WinControls;
using Telerik.WinControls.Data;
using Telerik.WinControls.UI;

#endregion

namespace TrackerBox
{
    public partial class ReportView : UserControl, IThemedUserControl
    {
        #region REPORTS

        /// <summary>
        /// Produces net units and net income per month, per author and per currency, newest month
        /// first. The chart is rebuilt afterwards from the grid rows, not from the reader.
        /// </summary>
        private void RunNetIncomeByMonth()
        {
            var cmd = Program.CurPublisher.Connection.CreateCommand();
            // strftime with 'start of month' gives a year-month string, and the GROUP BY on the
            // month start gives one row per month, author and currency. The alias checkboxes
            // decide which sales columns feed the joins, through TitleIdField and AuthorIdField.
            var sql = "SELECT strftime('%Y-%m', sales.date,'start of month') as date, sum(sales.net_units_sold) as netUnits, authors.name, sales.income_currency, sum(sales.net_income) as netIncome " +
                      "FROM sales INNER JOIN titles on titles.id=" + TitleIdField + " JOIN authors ON authors.id=" + AuthorIdField + " ";
            const string tail = "group by date(sales.date, 'start of month'), authors.id, sales.income_currency order by date desc";
            // The filter clause goes between the joins and the grouping tail. The finished text is
            // then passed to AddWhereClauseParameters so that the parameters match the clause that
            // was built.
            sql += BuildWhereClause() + tail;
            cmd.CommandText = sql;
            AddWhereClauseParameters(cmd, sql);

            // These lists are rebuilt on every run and sorted later in
            // UpdateNetIncomeByMonthChart.
            mAuthors = new List<string>();
            mCurrencies = new List<string>();

            // Disabling grouping on the grid-view
            GroupDescriptorCollection groupDescriptors = new GroupDescriptorCollection();
            foreach (GroupDescriptor g in radGridView1.GroupDescriptors)
            {
                groupDescriptors.Add(g);
            }

            radGridView1.GroupDescriptors.Clear();

            // Rows are collected here and added after the reader is closed. If reading fails
            // partway, HandleException runs and the rows read before the failure are still added
            // and charted.
            var toInsert = new List<GridViewRowInfo>();

            SQLiteDataReader rdr = null;
            try
            {
                rdr = cmd.ExecuteReader();
                using (radGridView1.DeferRefresh())
                {
                    radGridView1.Rows.Clear();
                    while (rdr.Read())
                    {
                        // Accumulate Data
                        string date = rdr.GetString(0);
                        int netUnits = rdr.GetInt32(1);
                        string authorName = rdr.GetString(2);
                        string currency = rdr.GetString(3);
                        var netIncome = rdr.GetDecimal(4);

                        // Insert lists, for year-to-year and author-to-author comparisons
                        if (mAuthors.LastIndexOf(authorName) < 0)
                        {
                            mAuthors.Add(authorName);
                        }
                        if (mCurrencies.LastIndexOf(currency) < 0)
                        {
                            mCurrencies.Add(currency);
                        }

                        // Add data to the grid
                        var row = new GridViewDataRowInfo(radGridView1.MasterView);
                        row.Cells[csMonth].Value = date;
                        row.Cells[csAuthor].Value = authorName;
                        row.Cells[csUnits].Value = netUnits;
                        row.Cells[csCurrency].Value = currency;
                        row.Cells[csIncome].Value = netIncome;

                        toInsert.Add(row);
                    }
                }
            }
            catch (Exception ex)
            {
                Program.HandleException(ex, sql);
            }
            finally
            {
                if (rdr != null)
                {
                    rdr.Close();
                }
                cmd.Dispose();
            }

            // This runs outside the try, so it also runs after a caught exception. In that case
            // toInsert may be empty or partial.
            radGridView1.Rows.AddRange(toInsert.ToArray());

            // Re-enable grouping on the grid-view
            foreach (GroupDescriptor g in groupDescriptors)
            {
                radGridView1.GroupDescriptors.Add(g);
            }

            // Update the chart
            UpdateNetIncomeByMonthChart();
        }

        /// <summary>
        /// Turns the grid rows into one line series per author and currency pair, with one point
        /// for every month from the earliest to the latest. Only the first page of series is shown.
        /// </summary>
        private void UpdateNetIncomeByMonthChart()
        {
            // Sort for consistency (so that graph lines don't bounce around from run-to-run)
            mAuthors.Sort();
            mCurrencies.Sort();

            // Clean the chart
            chart1.Series.Clear();
            ChartArea chartArea = chart1.ChartAreas[0];

            // Define the chart area
            SetChartAreaSettings(chartArea);

            // Keys are author + "-" + currency. The gap-filling loop below splits this key back
            // into author and currency.
            var seriesByKey = new Hashtable();
            // With no rows, firstMonth stays at MaxValue and lastMonth at MinValue. The month loop
            // then never runs and the chart gets no series.
            DateTime firstMonth = DateTime.MaxValue;
            DateTime lastMonth = DateTime.MinValue;

            // Pre-process the data, creating all data structures
            foreach (var dataRecord in radGridView1.Rows)
            {
                DateTime date = (DateTime)dataRecord.Cells["Month"].Value;
                if (date < firstMonth)
                {
                    firstMonth = date;
                }
                if (date > lastMonth)
                {
                    lastMonth = date;
                }

                string authorName = (string)dataRecord.Cells["Author"].Value;
                string currency = (string)dataRecord.Cells["Currency"].Value;

                // A series is created for a key only the first time it is seen. Its display name
                // uses parentheses, while its key uses a dash.
                if (!seriesByKey.ContainsKey(authorName + "-" + currency))
                {
                    var series = new Series(authorName + "(" + currency + ")") { ChartType = SeriesChartType.Line, BackGradientStyle = GradientStyle.VerticalCenter };
                    seriesByKey.Add(authorName + "-" + currency, series);
                }
            }

            // When every row falls in the same month M, the range is widened to M-1 through M+1.
            // This gives the axis three points instead of one.
            if (firstMonth == lastMonth)
            {
                firstMonth = firstMonth.AddMonths(-1);
                lastMonth = lastMonth.AddMonths(1);
            }

            // Sorting the keys fixes the series order. That order decides which series land on
            // each chart page.
            List<string> sortedSeriesKeys = seriesByKey.Keys.Cast<string>().ToList();
            sortedSeriesKeys.Sort();

            // Fill all month gaps with 0-value entries
            DateTime currentMonth = firstMonth;
            // xPos is the number of months already processed, which is also how many points every
            // series should have so far.
            int xPos = 0;
            while (currentMonth <= lastMonth)
            {
                // Adds the real points for currentMonth. The query groups by month, author and
                // currency, so each series normally gets at most one point here.
                foreach (var dataRecord in radGridView1.Rows.Where(record => (DateTime)record.Cells["Month"].Value == currentMonth))
                {
                    string authorName = (string)dataRecord.Cells["Author"].Value;
                    string currency = (string)dataRecord.Cells["Currency"].Value;

                    var series = seriesByKey[authorName + "-" + currency] as Series;
                    if (series != null)
                    {
                        int i = series.Points.AddXY(dataRecord.Cells["Month"].Value, (decimal)dataRecord.Cells["Income"].Value);
                        series.Points[i].AxisLabel = ((DateTime)dataRecord.Cells["Month"].Value).ToString("MMM-yyyy");
                        series.Points[i].ToolTip = ((decimal)dataRecord.Cells["Income"].Value).ToString("0.00") + "(" + currency + ") " + authorName;
                    }
                }

                foreach (string key in sortedSeriesKeys)
                {
                    var series = seriesByKey[key] as Series;
                    // If a series still has exactly xPos points, it got no row this month, so a
                    // zero point is added. For example, over Jan–Mar with rows only in Jan and
                    // Mar, the series has 1 point when Feb starts, gets a zero for Feb and ends
                    // with 3 points.
                    if (series != null && series.Points.Count == xPos)
                    {
                        // This assumes a three-letter currency code at the end of the key. For the
                        // key "X-USD" (length 5), Substring(2) gives "USD" and Substring(0, 1)
                        // gives "X", dropping the dash.
                        string currency = key.Substring(key.Length - 3);
                        string authorName = key.Substring(0, key.Length - 4);
                        int i = series.Points.AddXY(currentMonth, 0.0M);
                        series.Points[i].AxisLabel = currentMonth.ToString("MMM-yyyy");
                        series.Points[i].ToolTip = "0.00(" + currency + ") " + authorName;
                    }
                }

                xPos = xPos + 1;
                currentMonth = currentMonth.AddMonths(1);
            }

            // Store all the series in the list, so they can be paged
            mChartSeries = new List<Series>();
            foreach (string key in sortedSeriesKeys)
            {
                mChartSeries.Add(seriesByKey[key] as Series);
            }

            // Start on the first page
            mCurPage = 0;
            // The next button is enabled even when everything fits, but in that case the pager bar
            // is hidden below.
            btnNextPage.Enabled = true;
            btnPreviousPage.Enabled = false;

            // Load the chart with only the max allowed series
            for (int i = 0; i < Math.Min(mChartSeries.Count, MaxSeriesPerChart); i++)
            {
                chart1.Series.Add(mChartSeries[i]);
            }

            // The pager bar shows only when there are more than MaxSeriesPerChart series. Up to
            // that count every series already fits on the first page.
            if (mChartSeries.Count <= MaxSeriesPerChart)
            {
                radCommandBar1.Visible = false;
            }
            else
            {
                radCommandBar1.Visible = true;
            }

            // The axes are recalculated after the series change, so the scale fits the new points.
            chartArea.RecalculateAxesScale();
        }

        /// <summary>
        /// Sets up the columns and bottom summary row for the net income summary report. The Units
        /// sum keeps its default text, while the Income sum text is replaced by
        /// radGridView_SummaryEvaluateNetIncome.
        /// </summary>
        private void SetupNetIncomeSummaryGrid()
        {
            ClearGrid(radGridView1);
            AddAuthorColumn(radGridView1);
            AddTitleColumn(radGridView1);
            AddUnitsColumn(radGridView1);
            AddCurrencyColumn(radGridView1);
            AddIncomeColumn(radGridView1);
            AddTransactionTypeColumn(radGridView1);
            // Setting up this report always clears the free-sales option, so each fresh report
            // starts without it.
            chkIncludeFreeSales.Checked = false;

            radGridView1.SummaryRowsTop.Clear();
            radGridView1.SummaryRowsBottom.Clear();

            var netIncomeSummaryItem = new GridViewSummaryRowItem();
            netIncomeSummaryItem.Add(new GridViewSummaryItem("Units", "{0}", GridAggregateFunction.Sum));
            netIncomeSummaryItem.Add(new GridViewSummaryItem("Income", "{0}", GridAggregateFunction.Sum));

            // The handler is attached here, so the per-currency formatting applies to the summary
            // row added next.
            radGridView1.GroupSummaryEvaluate += radGridView_SummaryEvaluateNetIncome;
            radGridView1.SummaryRowsBottom.Add(netIncomeSummaryItem);
        }

        /// <summary>
        /// Produces net units and income per title, currency and transaction type, ordered by
        /// transaction type and then by income, highest first. It charts one series per currency
        /// and transaction type pair, with titles on the x axis.
        /// </summary>
        private void RunNetIncomeSummaryReport()
        {
            var cmd = Program.CurPublisher.Connection.CreateCommand();
            var sql = "SELECT titles.id, titles.name as titleName, sum(sales.net_units_sold) as netUnits, authors.name as authorName, sales.income_currency as currency, sum(sales.net_income) as netIncome, sales.trans_type as transactionType " +
                      "FROM sales INNER JOIN titles on titles.id=" + TitleIdField + " JOIN authors ON authors.id=" + AuthorIdField + " ";
            const string tail = "group by titles.name, sales.income_currency, transactionType order by transactionType, netIncome desc";
            sql += BuildWhereClause() + tail;
            cmd.CommandText = sql;
            AddWhereClauseParameters(cmd, sql);

            // Support for sorting graph
            var titlesList = new ArrayList();
            var currenciesList = new ArrayList();

            // Disabling grouping on the grid-view
            GroupDescriptorCollection groupDescriptors = new GroupDescriptorCollection();
            foreach (GroupDescriptor g in radGridView1.GroupDescriptors)
            {
                groupDescriptors.Add(g);
            }

            radGridView1.GroupDescriptors.Clear();

            var toInsert = new List<GridViewRowInfo>();

            SQLiteDataReader rdr = null;
            try
            {
                rdr = cmd.ExecuteReader();
                using (radGridView1.DeferRefresh())
                {
                    radGridView1.Rows.Clear();

                    while (rdr.Read())
                    {
                        // Accumulate Data
                        Title title = Program.CurPublisher.GetTitle(rdr.GetInt32(0));
                        string authorName = rdr.GetString(3);
                        int netUnits = rdr.GetInt32(2);
                        string currency = rdr.GetString(4);
                        float netIncome = rdr.GetFloat(5);
                        string transactionType = rdr.GetString(6);

                        string titleName = title.Name;

                        // Insert lists, for year-to-year and author-to-author comparisons
                        if (currenciesList.LastIndexOf(currency) < 0)
                        {
                            currenciesList.Add(currency);
                        }
                        // This list collects title names, which are the x-axis categories of this report.
                        if (titlesList.LastIndexOf(titleName) < 0)
                        {
                            titlesList.Add(titleName);
                        }

                        // Add data to the grid
                        var row = new GridViewDataRowInfo(radGridView1.MasterView);
                        row.Cells[csAuthor].Value = authorName;
                        row.Cells[csTitle].Value = titleName;
                        row.Cells[csUnits].Value = netUnits;
                        row.Cells[csCurrency].Value = currency;
                        row.Cells[csIncome].Value = netIncome;
                        row.Cells[csTransactionType].Value = transactionType;

                        toInsert.Add(row);
                    }
                }
            }
            catch (Exception ex)
            {
                Program.HandleException(ex, sql);
            }
            finally
            {
                if (rdr != null)
                {
                    rdr.Close();
                }
                cmd.Dispose();
            }

            // Update the grid
            radGridView1.Rows.AddRange(toInsert.ToArray());

            // Re-enable grouping on the grid-view
            foreach (GroupDescriptor g in groupDescriptors)
            {
                radGridView1.GroupDescriptors.Add(g);
            }

            // Update the chart
            chart1.Series.Clear();
            ChartArea chartArea = chart1.ChartAreas[0];
            // The axis setup lets the user drag-select and zoom along the title axis. Interval 1
            // labels every title, and the 45-degree angle keeps long names readable.
            chartArea.AxisY.IntervalAutoMode = IntervalAutoMode.FixedCount;
            chartArea.AxisX.MajorGrid.Enabled = false;
            chartArea.AxisX.Interval = 1;
            chartArea.AxisX.LabelStyle.Angle = 45;
            chartArea.AxisX.MajorTickMark.Interval = 1;
            chartArea.AxisX.IsLabelAutoFit = true;
            chartArea.AxisX.MinorGrid.Enabled = false;
            chartArea.AxisX.IntervalAutoMode = IntervalAutoMode.FixedCount;
            chartArea.CursorX.IsUserEnabled = true;
            chartArea.CursorX.IsUserSelectionEnabled = true;
            chartArea.AxisX.ScaleView.Zoomable = true;
            chartArea.AxisX.ScrollBar.IsPositionedInside = true;

            // Points come from toInsert in query order, so within each series the titles follow
            // the ordering by transaction type and income.
            foreach (GridViewRowInfo dataItem in toInsert)
            {
                // A series name such as "USD - Sale" joins the currency cell and the
                // transaction-type cell. FindByName reuses that series for every later row with
                // the same pair.
                var seriesName = dataItem.Cells[csCurrency].Value + " - " + dataItem.Cells[csTransactionType].Value;
                var series = chart1.Series.FindByName(seriesName);
                if (series == null)
                {
                    series = new Series(seriesName);
                    chart1.Series.Add(series);
                }

                int i = series.Points.AddXY(dataItem.Cells[csTitle].Value, (decimal)dataItem.Cells[csIncome].Value);
                series.Points[i].AxisLabel = (string)dataItem.Cells[csTitle].Value;
                series.Points[i].ToolTip = ((decimal)dataItem.Cells[csIncome].Value).ToString("0,0.00") + " (" + seriesName + ")";
            }

            try
            {
                // Alignment gives all series the same title categories in the same order, so bars
                // for one title line up. Any exception is discarded and the chart is drawn
                // unaligned.
                chart1.AlignDataPointsByAxisLabel();
            }
            catch
            {
            }

            chartArea.RecalculateAxesScale();
        }

        /// <summary>
        /// Sets up the net sales summary report. The currency panel is hidden because this report
        /// has only unit counts and no income column.
        /// </summary>
        private void SetUpNetSalesSummary()
        {
            pnlCurrency.Hide();

            ClearGrid(radGridView1);
            AddAuthorColumn(radGridView1);
            AddTitleColumn(radGridView1);
            AddNetUnitsColumn(radGridView1);
            AddTransactionTypeColumn(radGridView1);

            radGridView1.SummaryRowsTop.Clear();
            radGridView1.SummaryRowsBottom.Clear();

            var netSalesSummaryItem = new GridViewSummaryRowItem();
            netSalesSummaryItem.Add(new GridViewSummaryItem("Net Units", "{0}", GridAggregateFunction.Sum));
            radGridView1.SummaryRowsBottom.Add(netSalesSummaryItem);
        }

        /// <summary>
        /// Produces net units per title and transaction type, largest first, and charts one series
        /// per transaction type with titles on the x axis.
        /// </summary>
        private void RunNetSalesSummary()
        {
            var cmd = Program.CurPublisher.Connection.CreateCommand();
            var sql = "SELECT titles.id, titles.name as titleName, sum(sales.net_units_sold) as netUnits, authors.name as authorName, sales.trans_type as trans_type " +
                      "FROM sales INNER JOIN titles on titles.id=" + TitleIdField + " JOIN authors ON authors.id=" + AuthorIdField + " ";
            const string tail = "group by titles.name, trans_type order by netUnits desc";
            sql += BuildWhereClause() + tail;
            cmd.CommandText = sql;
            AddWhereClauseParameters(cmd, sql);

            // Disabling grouping on the grid-view
            GroupDescriptorCollection groupDescriptors = new GroupDescriptorCollection();
            foreach (GroupDescriptor g in radGridView1.GroupDescriptors)
            {
                groupDescriptors.Add(g);
            }

            radGridView1.GroupDescriptors.Clear();

            SQLiteDataReader rdr = null;
            var toInsert = new List<GridViewRowInfo>();
            try
            {
                rdr = cmd.ExecuteReader();
                using (radGridView1.DeferRefresh())
                {
                    radGridView1.Rows.Clear();

                    // Accumulate Data
                    while (rdr.Read())
                    {
                        // GetTitle is called for every row, and its Name replaces the titleName
                        // column of the query.
                        string title = Program.CurPublisher.GetTitle(rdr.GetInt32(0)).Name;
                        string authorName = rdr.GetString(3);
                        int netUnits = rdr.GetInt32(2);
                        string transactionType = rdr.GetString(4);

                        var row = new GridViewDataRowInfo(radGridView1.MasterView);
                        row.Cells[csAuthor].Value = authorName;
                        row.Cells[csTitle].Value = title;
                        row.Cells[csNetUnits].Value = netUnits;
                        row.Cells[csTransactionType].Value = transactionType;

                        toInsert.Add(row);
                    }
                }
            }
            catch (Exception ex)
            {
                Program.HandleException(ex, sql);
            }
            finally
            {
                if (rdr != null)
                {
                    rdr.Close();
                }
                cmd.Dispose();
            }

            // Update the grid
            radGridView1.Rows.AddRange(toInsert.ToArray());

            // Re-enable grouping on the grid-view
            foreach (GroupDescriptor g in groupDescriptors)
            {
                radGridView1.GroupDescriptors.Add(g);
            }

            // Update the chart
            chart1.Series.Clear();
            // Here the chart reads back from the grid rows after grouping is restored. The Y value
            // is cast to int because netUnits was stored as an int.
            foreach (var dataItem in radGridView1.Rows)
            {
                var seriesName = dataItem.Cells[csTransactionType].Value.ToString();
                var series = chart1.Series.FindByName(seriesName);
                if (series == null)
                {
                    series = new Series(seriesName);
                    chart1.Series.Add(series);
                }

                int i = series.Points.AddXY(dataItem.Cells["Title"].Value, (int)dataItem.Cells["Net Units"].Value);
                series.Points[i].AxisLabel = (string)dataItem.Cells["Title"].Value;
                series.Points[i].ToolTip = dataItem.Cells["Net Units"].Value.ToString();
            }

            // The legend is turned on because each series stands for one transaction type, and the
            // legend is what tells them apart.
            chart1.Legends[0].Enabled = true;
            ChartArea chartArea = chart1.ChartAreas[0];
            chartArea.AxisY.IntervalAutoMode = IntervalAutoMode.VariableCount;
            chartArea.AxisX.MajorGrid.Enabled = false;
            chartArea.AxisX.Interval = 1;
            chartArea.AxisX.LabelStyle.Angle = 45;
            chartArea.AxisX.MajorTickMark.Interval = 1;
            chartArea.AxisX.IsLabelAutoFit = true;
            chartArea.AxisX.MinorGrid.Enabled = false;
            chartArea.AxisX.IntervalAutoMode = IntervalAutoMode.FixedCount;
            chartArea.CursorX.IsUserEnabled = true;
            chartArea.CursorX.IsUserSelectionEnabled = true;
            chartArea.AxisX.ScaleView.Zoomable = true;
            chartArea.AxisX.ScrollBar.IsPositionedInside = true;
            // Unlike the income summary, this alignment call is not wrapped in a try, so an
            // exception here leaves the method before the axes are recalculated.
            chart1.AlignDataPointsByAxisLabel();

            chartArea.RecalculateAxesScale();
        }

        /// <summary>
        /// Builds the text of the Income (or Net Income) summary as one total per currency, so
        /// amounts in different currencies are never added together. It works on the whole grid, or
        /// only on the group's rows when e.Group is set.
        /// </summary>
        private void radGridView_SummaryEvaluateNetIncome(object sender, GroupSummaryEvaluationEventArgs e)
        {
            IEnumerable records = radGridView1.Rows;
            if (e.Group != null)
            {
                records = e.Group.ToList();
            }
            if (e.SummaryItem.Name == "Income" || e.SummaryItem.Name == "Net Income")
            {
                // Find all Currencies present
                var currencies = new List<string>();
                // The first pass collects the distinct currencies in first-seen order. Their
                // positions index the totals array in the second pass.
                foreach (GridViewRowInfo row in records)
                {
                    GridViewCellInfo currencyCell = row.Cells["Currency"];
                    if (row.Cells["Currency"] != null && currencies.IndexOf((string)currencyCell.Value) < 0)
                    {
                        currencies.Add((string)currencyCell.Value);
                    }
                }

                // Sum using multi-valued-array
                var totals = new decimal[currencies.Count];
                // The second pass adds each row's value into the slot for its currency. For
                // example, USD 10, EUR 5 and USD 2.5 give totals [12.5, 5].
                foreach (GridViewRowInfo row in records)
                {
                    var currency = (string)row.Cells["Currency"].Value;
                    var value = (decimal)row.Cells[e.SummaryItem.Name].Value;
                    int index = currencies.IndexOf(currency);
                    totals[index] += value;
                }

                var sb = new StringBuilder();
                // With codes, a total prints as "12.50 USD". With symbols, it prints as the symbol
                // followed by "12.50".
                bool useCode = Program.DisplaySummaryUsingCurrencyCode;
                for (int i = 0; i < currencies.Count; i++)
                {
                    string currencyName = currencies[i];
                    if (!useCode)
                    {
                        // The ISO code is mapped to a symbol by scanning the specific cultures and
                        // taking the symbol of the first region whose ISO currency symbol matches.
                        currencyName =
                            CultureInfo.GetCultures(CultureTypes.SpecificCultures).
                                Where(c => new RegionInfo(c.LCID).ISOCurrencySymbol == currencyName).
                                Select(c => new RegionInfo(c.LCID).CurrencySymbol).FirstOrDefault();
                    }
                    if (useCode)
                    {
                        sb.AppendFormat("{1:0.00} {0}", currencyName.ToUpper(), totals[i]);
                    }
                    else
                    {
                        sb.AppendFormat("{0}{1:0.00}", currencyName, totals[i]);
                    }
                    // A comma separator goes between entries but not after the last one.
                    if (i < currencies.Count - 1)
                    {
                        sb.Append(", ");
                    }
                }
                // Only the displayed text changes. Summary items with other names, such as Units,
                // keep their default sum.
                e.FormatString = sb.ToString();
            }
        }

        #endregion

        #region Design time properties

        /// <summary>
        /// Gives the sales column used to join authors. It is the alias column when chkAuthorAlias
        /// is checked, so the reports group under the alias author instead.
        /// </summary>
        private string AuthorIdField
        {
            get
            {
                if (chkAuthorAlias.Checked)
                {
                    return "sales.author_alias";
                }
                return "sales.author_id";
            }
        }

        /// <summary>
        /// Gives the sales column used to join titles. It switches to the alias column when
        /// chkDisplayAlias is checked.
        /// </summary>
        private string TitleIdField
        {
            get
            {
                var id = "sales.title_id";
                if (chkDisplayAlias.Checked)
                {
                    id = "sales.title_alias";
                }
                return id;
            }
        }

        /// <summary>
        /// Gives the vendor column in the same way, switched to the alias column by chkVendorAlias.
        /// </summary>
        private string VendorIdField
        {
            get
            {
                var id = "sales.vendor_id";
                if (chkVendorAlias.Checked)
                {
                    id = "sales.vendor_alias";
                }
                return id;
            }
        }

        #endregion
    }
}
