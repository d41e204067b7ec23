/*
 * Shows a sales dashboard as three charts built from the current publisher's SQLite sales table:
 * the ten titles with the most net units, the ten vendors with the most net units, and a monthly
 * net-units line for each author. The date-range dropdown and the transaction-type checked list
 * are read by BuildWhereClause to build one WHERE clause that all three queries share.
 * AddWhereClauseParameters then binds the matching @startdate and @enddate values, so both methods
 * must map each SelectedIndex the same way. Changing either filter redraws every chart and saves
 * the choice to the publisher settings, which the constructor reads back on the next load.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Windows.Forms.DataVisualization.Charting;

using FileHelpers;

using Telerik.WinControls;
using Telerik.WinControls.UI;

using System.Data.SQLite;
using System.Text.RegularExpressions;


namespace TrackerBox
{
    public partial class HomePage : UserControl
    {
        /// <summary>
        /// One aggregated row from a report query; each chart fills only the fields it reads back,
        /// such as Title and NetUnits for the title chart, or Author, NetUnits and Date for the
        /// trend chart.
        /// </summary>
        class SalesReport
        {
            public string Title { get; set; }
            public string Author { get; set; }
            public string Vendor { get; set; }
            public int NetUnits { get; set; }
            public float NetIncome { get; set; }
            public string Currency { get; set; }
            public string dateString { get; set; }
            public DateTime Date { get; set; }
        }

        class NetSalesSorter<T> : IComparer<T> where T : SalesReport
        {
            /// <summary>
            /// Sorts in descending order of NetUnits by negating the difference: x=5 and y=8 give
            /// -(5-8)=3, so x is placed after y.
            /// </summary>
            public int Compare(T x, T y)
            {
                return -(x.NetUnits - y.NetUnits);
            }
        }

        class DateSorter<T> : IComparer<T> where T : SalesReport
        {
            /// <summary>
            /// Sorts in ascending order of Date, so the trend chart adds each author's points
            /// oldest first.
            /// </summary>
            public int Compare(T x, T y)
            {
                if (x.Date < y.Date) return -1;
                if (x.Date > y.Date) return 1;

                return 0;
            }
        }

        public HomePage()
        {
            // The designer controls must exist before the theme is applied and before the saved
            // settings are copied into them.
            InitializeComponent();
            ThemeResolutionService.ApplyThemeToControlTree(this.radScrollablePanel1, Program.CurrentTheme);

            // The stored value is an item index into the six date ranges, and it defaults to 0,
            // "All Time".
            listDateRange.SelectedItem = listDateRange.Items[Program.CurPublisher.PubSettings.GetInt("homepage_dateindex", 0)];
            miCombineRelatedVendors.IsChecked = Program.CurPublisher.PubSettings.GetBool("CombineRelatedVendors", false);

            // One character per transaction-type item, in list order, where '1' means checked and
            // any other character unchecked. The default "10000" checks only Sales.
            string setting = Program.CurPublisher.PubSettings.GetString("homepage_transtypes", "10000");
            for (int i = 0; i < setting.Length; i++)
            {
                // Character i sets item i, so the string must not be longer than the five-item
                // list.
                lstTransactionType.Items[i].Checked = setting[i] == '1';
            }
        }

        /// <summary>
        /// Each chart runs its own query, built from whatever the filter controls hold at the
        /// moment of the call.
        /// </summary>
        public void UpdateReports()
        {
            UpdateTopTenSales();
            UpdateTopTenVendors();
            UpdateSalesTrend();
        }


        /// <summary>
        /// References to query: @startdate, @enddate.
        /// </summary>
        private string BuildWhereClause(IncludeFreeTitles includeFreeTitles = IncludeFreeTitles.None)
        {
            // Each clause carries its own leading and trailing spaces, so joining them with the
            // bare words "where" and "and" still gives valid SQL.
            ArrayList clauses = new ArrayList();

            // These cases must match the switch in AddWhereClauseParameters, which binds the
            // parameters named here; an index outside 0 to 5 adds no date clause.
            int dateOption = this.listDateRange.SelectedIndex;
            switch (dateOption)
            {
                case 0: // all time
                    break;

                // "This year", "past 12 months" and "past 6 months" have only a lower bound, so
                // the @enddate parameter is never bound for them.
                case 1: // this year
                    clauses.Add(" sales.date>=@startdate ");
                    break;

                // A closed range: @enddate is exclusive, so a row exactly on the end date is left
                // out.
                case 2: // last year
                    clauses.Add(" sales.date>=@startdate ");
                    clauses.Add(" sales.date<@enddate ");
                    break;

                case 3: // past 12 months
                    clauses.Add(" sales.date>=@startdate ");
                    break;

                case 4: // past 6 months
                    clauses.Add(" sales.date>=@startdate ");
                    break;

                case 5: // last completed month
                    clauses.Add(" sales.date>=@startdate ");
                    clauses.Add(" sales.date<@enddate ");
                    break;
            }

            // Items are read by position, so the order of the designer's list (Sales, Borrows,
            // Pages Read, Bounties, Free) must not change.
            bool showSales = this.lstTransactionType.Items[0].Checked;
            bool showBorrows = this.lstTransactionType.Items[1].Checked;
            bool showPagesRead = this.lstTransactionType.Items[2].Checked;
            bool showBounties = this.lstTransactionType.Items[3].Checked;
            bool showFree = this.lstTransactionType.Items[4].Checked;

            // With nothing checked, everything checked, or everything except Free checked, no
            // trans_type filter is applied. In those cases the default None option keeps only rows
            // with income, plus zero-income rows where every unit sold was also returned.
            if ( (!showSales && !showFree && !showPagesRead && !showBorrows && !showBounties) ||
                (showSales && showFree && showPagesRead && showBorrows && showBounties) ||
                (showSales && !showFree && showPagesRead && showBorrows && showBounties))
            {
                if (includeFreeTitles == IncludeFreeTitles.None)
                    clauses.Add(" (sales.net_income <> 0 OR  (sales.net_income = 0 AND sales.units_sold = sales.units_returned AND sales.units_returned > 0 )) ");

            }
            else
            {
                // Builds a quoted, comma-separated IN list from fixed literals only. The comma is
                // added only when something precedes it, so checking just Borrows gives 'Borrow'
                // with no stray comma.
                string types = "";
                if (showSales)
                {
                    types += "'Sale','Sale: Kindle Countdown','Sale: MatchBook'";
                }

                if (showBorrows)
                {
                    if (types.Length > 0) types += ",";
                    types += "'Borrow'";
                }

                if (showPagesRead)
                {
                    if (types.Length > 0) types += ",";
                    types += "'Pages Read'";
                }

                if (showFree)
                {
                    if (types.Length > 0) types += ",";
                    types += "'Free','Free: Price Match','Free: Promotion'";
                }

                if (showBounties)
                {
                    if (types.Length > 0) types += ",";
                    types += "'Bounty'";
                }
                clauses.Add(" sales.trans_type in (" + types + ") ");
            }
            // With no clauses the result is empty, so callers can append it straight before their
            // GROUP BY text. For "Last Year" with only Borrows checked, the result is "where
            // sales.date>=@startdate and sales.date<@enddate and sales.trans_type in ('Borrow') ".
            string whereClause = "";
            if (clauses.Count > 0)
                whereClause += "where";

            for (int i = 0; i < clauses.Count; i++)
            {
                whereClause += (string)clauses[i];
                if (i < clauses.Count - 1)
                    whereClause += "and";
            }
            return whereClause;
        }

        private void AddWhereClauseParameters(SQLiteCommand cmd, string cmdText)
        {
            // add the where clause filters for dates
            DateTime startDate = DateTime.MinValue;
            // MinValue and MaxValue act as open bounds, but they are bound only if the clause
            // refers to them, and for "All Time" it refers to neither.
            DateTime endDate = DateTime.MaxValue;

            int dateOption = this.listDateRange.SelectedIndex;
            switch (dateOption)
            {
                case 0: // all time
                    break;

                case 1: // this year
                    startDate = new DateTime(DateTime.Now.Year, 1, 1);
                    break;

                case 2: // last year
                    // The start is January 1 of the previous year and the end is January 1 of the
                    // current year, so the whole previous year falls in the half-open range.
                    int lastYear = DateTime.Now.Year;
                    lastYear--;
                    startDate = new DateTime(lastYear, 1, 1);
                    endDate = new DateTime(lastYear + 1, 1, 1);
                    break;

                case 3: // past 12 months
                    startDate = DateTime.Now;
                    // Counts back 365 days from the current moment, time of day included, not from
                    // a month boundary.
                    startDate = startDate.Subtract(TimeSpan.FromDays(365));
                    break;

                case 4: // past 6 months
                    int month = DateTime.Now.Month;
                    int year = DateTime.Now.Year;

                    // Steps back six calendar months and starts on day 1. In March, 3 < 7 gives
                    // month 9 of the previous year; in August, 8 - 6 gives February of the same
                    // year.
                    if (month < 7)
                    {
                        month += 6;
                        year -= 1;
                    }
                    else
                    {
                        month -= 6;
                    }
                    startDate = new DateTime(year, month, 1);
                    break;

                case 5: // Last completed month
                    int nowMonth = DateTime.Now.Month;
                    int nowYear = DateTime.Now.Year;

                    // January steps back to December of the previous year.
                    nowMonth--;
                    if (nowMonth == 0)
                    {
                        nowYear--;
                        nowMonth = 12;
                    }

                    startDate = new DateTime(nowYear, nowMonth, 1);
                    // Adding the month's length to its first day gives the first day of the
                    // current month, which serves as the exclusive upper bound.
                    endDate = startDate.AddDays(DateTime.DaysInMonth(nowYear, nowMonth));
                    break;
            }

            // Only parameters whose names appear in the final SQL are added, so queries without a
            // date filter get none.
            if (cmdText.Contains("@startdate"))
                cmd.Parameters.Add(new SQLiteParameter("@startdate", startDate));
            if (cmdText.Contains("@enddate"))
                cmd.Parameters.Add(new SQLiteParameter("@enddate", endDate));

        }

        /// <summary>
        /// Picks the sales column that the author join uses: the alias column when aliases are on,
        /// otherwise the raw id.
        /// </summary>
        private string AuthorIdField
        {
            get
            {
                if (Program.DisplayUsingAuthorAliases)
                    return "sales.author_alias";
                else
                    return "sales.author_id";
            }
        }

        /// <summary>
        /// Picks the sales column that the title join uses in the top-ten-titles query; the trend
        /// query joins titles on sales.title_id directly.
        /// </summary>
        private string TitleIdField
        {
            get
            {
                if (Program.DisplayUsingTitleAliases)
                    return "sales.title_alias";
                else
                    return "sales.title_id";
            }
        }

        /// <summary>
        /// Reads the context-menu toggle on every call, so the vendor query picks up a change the
        /// next time it is built.
        /// </summary>
        private string VendorIdField
        {
            get
            {
                string field = "sales.vendor_id";
                if (miCombineRelatedVendors.IsChecked)
                    field = "sales.vendor_alias";

                return field;
            }
        }

        /// <summary>
        /// Rebuilds the top-titles bar chart. Net units are summed per title name and author, and
        /// the rows come back largest first.
        /// </summary>
        private void UpdateTopTenSales()
        {
            SQLiteCommand cmd = Program.CurPublisher.Connection.CreateCommand();
            string cmdText = "SELECT titles.id, titles.name as titleName, sum(sales.net_units_sold) as netUnits, authors.name as authorName " +
                    "FROM sales INNER JOIN titles on titles.id=" + this.TitleIdField + " JOIN authors ON authors.id=" + this.AuthorIdField + " ";

            string endClause = "group by titles.name, authors.id order by netUnits desc";
            // The WHERE clause must come before the GROUP BY text; it is either empty or begins
            // with "where".
            cmdText += this.BuildWhereClause() + endClause;
            cmd.CommandText = cmdText;
            AddWhereClauseParameters(cmd, cmdText);

            SQLiteDataReader salesData = null;

            List<SalesReport> data = new List<SalesReport>();

            try
            {
                salesData = cmd.ExecuteReader();

                while (salesData.Read())
                {
                    int id = salesData.GetInt32(0);
				    // The title name shown on the chart comes from the publisher object for the
				    // row's id, not from the titleName column of the query.
				    string title = Program.CurPublisher.GetTitle(id).Name;
				    string author = salesData.GetString(3);
				    int netUnits = salesData.GetInt32(2);

				    SalesReport thisData = new SalesReport();
				    thisData.Title = title;
				    thisData.Author = author;
				    thisData.NetUnits = netUnits;


                    data.Add(thisData);
                }
            }
            catch (Exception e)
            {
                // NullReferenceExceptions are dropped without a report, while all other errors go
                // to the handler together with the SQL. Any rows read before the failure are still
                // charted.
                if(!(e is NullReferenceException))
                    Program.HandleException(e, cmdText);
            }
            finally
            {
                if (salesData != null)
                    salesData.Close();
                cmd.Dispose();
            }

            // Sorts again in memory by net units, highest first, so the first ten entries are the
            // top ten.
            data.Sort(new NetSalesSorter<SalesReport>());

            Series series = new Series();
            series.ChartType = SeriesChartType.Bar;

            int maxTitles = 10;
            if (data.Count < 10)
                maxTitles = data.Count;

            // Points are added from the tenth-highest down to the highest. A Bar chart draws its
            // category axis from bottom to top, so the best seller ends up on top.
            for (int i = maxTitles - 1; i >= 0; i--)
            {
                SalesReport thisData = data[i];
                // Because the X values are strings, the chart gives the points positions 1 to n
                // and uses AxisLabel for the text.
                int p = series.Points.AddXY(thisData.Title, thisData.NetUnits);
                series.Points[p].AxisLabel = thisData.Title;
                series.Points[p].ToolTip = thisData.Title + ": " + thisData.NetUnits;
            }


            series.ShadowOffset = 1;

            series.BackGradientStyle = GradientStyle.VerticalCenter;
            
            this.chartTopTenSales.Series.Clear();
            this.chartTopTenSales.Legends[0].Enabled = false;
            
            ChartArea chartArea = this.chartTopTenSales.ChartAreas[0];
            // With points at positions 1 to n, a maximum of n+1 leaves a slot of room after the
            // last bar. With no data the maximum is 1 and the chart is empty.
            chartArea.AxisX.Maximum = series.Points.Count + 1;
            chartArea.RecalculateAxesScale();
            chartArea.AxisX.MajorGrid.Enabled = false;
            chartArea.AxisX.Interval = 1;
            chartArea.AxisX.MajorTickMark.Interval = 1;
            chartArea.AxisX.IsLabelAutoFit = true;
            chartArea.AxisX.MinorGrid.Enabled = false;
            chartArea.AxisX.IntervalAutoMode = IntervalAutoMode.FixedCount;
            chartArea.CursorX.IsUserEnabled = true;
            chartArea.CursorX.IsUserSelectionEnabled = true;
            chartArea.AxisX.ScaleView.Zoomable = true;
            chartArea.AxisX.ScrollBar.IsPositionedInside = true;
            // The wider left inset of 28 percent leaves room for long title labels on the vertical
            // category axis.
            chartArea.InnerPlotPosition.X = 28.0F;
            chartArea.InnerPlotPosition.Height = 79.0625F;
            chartArea.InnerPlotPosition.Width = 85.96414F;
            chartArea.InnerPlotPosition.Y = 5.25F;
            chartArea.Position.Height = 80.0F;
            chartArea.Position.Width = 90.0F;
            chartArea.Position.X = 5.0F;
            chartArea.Position.Y = 20.0F;
            chartTopTenSales.Series.Add(series);

        }

        /// <summary>
        /// Works like the title chart but groups by vendor name on the column chosen by
        /// VendorIdField. Vendors that share a name, or share an alias when combining is on, are
        /// merged into one bar.
        /// </summary>
        private void UpdateTopTenVendors()
        {
            SQLiteCommand cmd = Program.CurPublisher.Connection.CreateCommand();
            string cmdText = "SELECT  vendors.name, sum(sales.net_units_sold) as netUnits, strftime('%Y-%m', sales.date,'start of month') as date, sales.date as salesDate " +
                            "FROM sales INNER JOIN vendors ON vendors.id=" + this.VendorIdField + " ";

            string endClause = "group by vendors.name order by netUnits desc";
            cmdText += this.BuildWhereClause() + endClause;

            cmd.CommandText = cmdText;
            AddWhereClauseParameters(cmd, cmdText);

            SQLiteDataReader salesData = null;

            List<SalesReport> data = new List<SalesReport>();

            try
            {
                salesData = cmd.ExecuteReader();

                while (salesData.Read())
                {
                    string vendor = salesData.GetString(0);
                    int netUnits = salesData.GetInt32(1);

                    SalesReport thisData = new SalesReport();
                    thisData.Vendor = vendor;
                    thisData.NetUnits = netUnits;

                    data.Add(thisData);
                }
            }
            catch (Exception e)
            {
                // Unlike the title chart, every exception here is passed to the handler.
                Program.HandleException(e, cmdText);
            }
            finally
            {
                if (salesData != null)
                    salesData.Close();
                cmd.Dispose();
            }

            data.Sort(new NetSalesSorter<SalesReport>());


            Series series = new Series();
            series.ChartType = SeriesChartType.Bar;


            int maxVendors = 10;
            if (data.Count < 10)
                maxVendors = data.Count;

            // Adds points from smallest to largest so that the leading vendor is drawn at the top
            // of the bar chart.
            for (int i = maxVendors - 1; i >= 0; i--)
            {
                SalesReport thisData = data[i];
                int p = series.Points.AddXY(thisData.Vendor, thisData.NetUnits);
                series.Points[p].AxisLabel = thisData.Vendor;
                series.Points[p].ToolTip = thisData.Vendor + ": " + thisData.NetUnits;
            }


            series.ShadowOffset = 1;

            series.BackGradientStyle = GradientStyle.VerticalCenter;

            this.chartTopVendors.Series.Clear();
            this.chartTopVendors.Legends[0].Enabled = false;

            ChartArea chartArea = this.chartTopVendors.ChartAreas[0];
            chartArea.AxisX.Maximum = series.Points.Count + 1;
            chartArea.RecalculateAxesScale();
            chartArea.AxisX.MajorGrid.Enabled = false;
            chartArea.AxisX.Interval = 1;
            chartArea.AxisX.MajorTickMark.Interval = 1;
            chartArea.AxisX.IsLabelAutoFit = true;
            chartArea.AxisX.MinorGrid.Enabled = false;
            chartArea.AxisX.IntervalAutoMode = IntervalAutoMode.FixedCount;
            // Cursor selection and zoom are turned off here, while the title and trend charts turn
            // them on.
            chartArea.CursorX.IsUserEnabled = false;
            chartArea.CursorX.IsUserSelectionEnabled = false;
            chartArea.AxisX.ScaleView.Zoomable = false;
            chartArea.AxisX.ScrollBar.IsPositionedInside = false;
            chartArea.InnerPlotPosition.X = 28.0F;
            chartArea.InnerPlotPosition.Height = 79.0625F;
            chartArea.InnerPlotPosition.Width = 85.96414F;
            chartArea.InnerPlotPosition.Y = 5.25F;
            chartArea.Position.Height = 80.0F;
            chartArea.Position.Width = 90.0F;
            chartArea.Position.X = 5.0F;
            chartArea.Position.Y = 20.0F;
            chartTopVendors.Series.Add(series);

        }

        /// <summary>
        /// Builds one line series per author from the monthly sums of net units. The rows arrive
        /// newest month first and are sorted by date before plotting.
        /// </summary>
        private void UpdateSalesTrend()
        {
            SQLiteCommand cmd = Program.CurPublisher.Connection.CreateCommand();
            string cmdText = "SELECT sum(sales.net_units_sold) as netUnits, authors.name, strftime('%Y-%m', sales.date,'start of month') as date " +
                "FROM sales INNER JOIN titles on titles.id=sales.title_id JOIN authors ON authors.id=" + this.AuthorIdField + " ";

            // Groups by month start and author id, so each author has at most one row per month.
            string endClause = "group by date(sales.date, 'start of month'), authors.id order by date desc";
            cmdText += this.BuildWhereClause() + endClause;

            cmd.CommandText = cmdText;
            AddWhereClauseParameters(cmd, cmdText);

            SQLiteDataReader salesData = null;

            List<string> authors = new List<string>();
            List<SalesReport> data = new List<SalesReport>();

            try
            {
                salesData = cmd.ExecuteReader();

                while (salesData.Read())
                {
                    int netUnits = salesData.GetInt32(0);
                    string author = salesData.GetString(1);
                    // Column 2 is 'YYYY-MM' text from strftime; it is split on '-' to build the
                    // first day of that month.
                    string date = salesData.GetString(2);

                    // Keeps each author name once, in order of first appearance, and because rows
                    // come newest first this is the order of most recent activity. Series names
                    // must be unique in the chart, which this de-duplication provides.
                    if (authors.LastIndexOf(author) < 0)
                        authors.Add(author);

                    SalesReport thisData = new SalesReport();
                    thisData.Author = author;
                    thisData.NetUnits = netUnits;
                    string[] dateParts = date.Split('-');
                    thisData.Date = new DateTime(Convert.ToInt32(dateParts[0]), Convert.ToInt32(dateParts[1]), 1);
                    data.Add(thisData);
                }
            }
            catch (Exception e)
            {
                Program.HandleException(e, cmdText);
            }
            finally
            {
                if (salesData != null)
                    salesData.Close();
                cmd.Dispose();
            }

            // After sorting oldest first, each series gets its points in time order and its line
            // runs left to right.
            data.Sort(new DateSorter<SalesReport>());

            chartSalesTrend.Series.Clear();

            System.Windows.Forms.DataVisualization.Charting.ChartArea chartArea;

            chartArea = this.chartSalesTrend.ChartAreas[0];

            chartArea.AxisY.IntervalAutoMode=IntervalAutoMode.VariableCount;
            chartArea.AxisX.MajorGrid.Enabled = false;
            // X values are DateTimes, so the labels appear every three months.
            chartArea.AxisX.Interval = 3;
            chartArea.AxisX.IntervalType =  DateTimeIntervalType.Months;
            chartArea.AxisX.LabelStyle.Angle = 45;
            chartArea.AxisX.MajorTickMark.Interval = 1;
            chartArea.AxisX.IsLabelAutoFit = false;
            chartArea.AxisX.MinorGrid.Enabled = false;
            chartArea.AxisX.IntervalAutoMode = IntervalAutoMode.FixedCount;
            chartArea.CursorX.IsUserEnabled = true;
            chartArea.CursorX.IsUserSelectionEnabled = true;
            chartArea.AxisX.ScaleView.Zoomable = true;
            chartArea.AxisX.ScrollBar.IsPositionedInside = true;
            chartArea.InnerPlotPosition.X = 10.0F;
            chartArea.InnerPlotPosition.Height = 79.0625F;
            chartArea.InnerPlotPosition.Width = 90.0F;
            chartArea.InnerPlotPosition.Y = 5.25F;
            chartArea.Position.Height = 70.0F;
            chartArea.Position.Width = 90.0F;
            chartArea.Position.X = 1.0F;
            chartArea.Position.Y = 20.0F;

            foreach (string author in authors)
            {
                Series series = new Series(author);
                series.ShadowOffset = 1;
                series.BackGradientStyle = GradientStyle.VerticalCenter;
                series.ChartType = SeriesChartType.Line;
                // Scans the full list once for each author. With A authors and R rows this is A×R
                // checks, and only that author's rows become points.
                foreach (SalesReport thisData in data)
                {
                    if (author != thisData.Author)
                        continue;

                    int p = series.Points.AddXY(thisData.Date, thisData.NetUnits);
                    series.Points[p].AxisLabel = thisData.Date.ToString("MMM-yyyy");
                    series.Points[p].ToolTip = thisData.Author + ": " + thisData.NetUnits;
                }

                chartSalesTrend.Series.Add(series);
            }

            // Rescales after all series are added so the axes cover every author's range.
            chartArea.RecalculateAxesScale();

            this.chartSalesTrend.Legends[0].Enabled = false;
        }//Update Sales Trend

        private void radToggleButton2_ToggleStateChanged(object sender, StateChangedEventArgs args)
        {

        }

        /// <summary>
        /// Redraws before saving the index; the saved value is the one the constructor restores.
        /// </summary>
        private void listDateRange_SelectedIndexChanged(object sender, Telerik.WinControls.UI.Data.PositionChangedEventArgs e)
        {
            UpdateReports();
            Program.CurPublisher.PubSettings.WriteSetting("homepage_dateindex", this.listDateRange.SelectedIndex);
        }

        /// <summary>
        /// Redraws every chart, then saves one '1' or '0' per item in list order, the same format
        /// the constructor parses.
        /// </summary>
        private void lstTransactionType_ItemCheckedChanged(object sender, RadCheckedListDataItemEventArgs e)
        {
            UpdateReports();
            string setting = "";
            for(int i=0;i<this.lstTransactionType.Items.Count;i++)
            {
                if (lstTransactionType.Items[i].Checked)
                    setting += "1";
                else
                    setting += "0";
            }
            Program.CurPublisher.PubSettings.WriteSetting("homepage_transtypes", setting);
        }

        private void radScrollablePanel1_PanelContainer_Resize(object sender, EventArgs e)
        {

            // Splits the panel into two columns and into two rows below the filter bar. With the
            // designer's 834×569 panel and a top chart at 46, halfWidth is 417 and halfHeight is
            // (569-46)/2+46 = 307.
            int halfWidth = this.radScrollablePanel1.Width / 2;
            int halfHeight = (this.radScrollablePanel1.Height - this.chartTopTenSales.Top) / 2 + chartTopTenSales.Top;

            // From those values, the top-left chart is 417-(14+3) = 400 wide and 307-3-46 = 258
            // tall, which leaves a 3-pixel gap on each side of the centre lines.
            this.chartTopTenSales.Width = halfWidth - (chartTopTenSales.Left + 3);
            this.chartTopTenSales.Height = halfHeight - 3 - chartTopTenSales.Top;

            chartTopVendors.Height = chartTopTenSales.Height;
            // The vendor chart starts 3 pixels right of the centre line and copies the first
            // chart's size, placing it at x=420 with the designer's panel size.
            chartTopVendors.Left = halfWidth + 3;
            chartTopVendors.Width = chartTopTenSales.Width;

            // The trend chart sits below the centre line. Its width follows its left and right
            // anchors, not this handler.
            chartSalesTrend.Top = halfHeight + 3;
            chartSalesTrend.Height = chartTopTenSales.Height;

            // reset the positions and widths of the combo and lstbox
            listDateRange.Left = halfWidth - (listDateRange.Width + 3);
            // The date list is right-aligned to the left of the centre line and the type list sits
            // to its right, placing them at x=234 and x=420 with the designer's panel size.
            lstTransactionType.Left = halfWidth + 3;
        }

        private void miCombineRelatedVendors_Click(object sender, EventArgs e)
        {
            // The handler flips the check state itself and saves it under the key the constructor
            // reads.
            miCombineRelatedVendors.IsChecked = !miCombineRelatedVendors.IsChecked;
            Program.CurPublisher.PubSettings.WriteSetting("CombineRelatedVendors", miCombineRelatedVendors.IsChecked);

            // Only the vendor chart depends on VendorIdField, so it is the only chart rebuilt.
            UpdateTopTenVendors();
        }

        private void miCombineRelatedVendors_ToggleStateChanged(object sender, StateChangedEventArgs args)
        {

        }


    }
}
