/*
 * Builds the SQL filter for the sales reports from the filter controls, runs and re-runs the
 * selected report, pages chart series, and exports the report grid to several file formats.
 * RerunReport first copies the selected list items into the vendor, author, title, currency and
 * format selection lists. BuildWhereClause and AddWhereClauseParameters then read those lists and
 * the date controls, so they must see the same state. The first writes the "where" text with named
 * placeholders, and the second binds only the placeholders that occur in the final command text.
 * LoadingFilterSelections blocks RerunReport while combos are being reloaded. The mName field
 * supplies both the default export file name and the export title.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Telerik.WinControls;
using Telerik.WinControls.UI;
using Net.SourceForge.Koogra;
using NPOI.SS.UserModel;
using System.IO;
using Telerik.WinControls.UI.Data;
using Telerik.WinControls.UI.Export;
using Telerik.WinControls.Data;
using Telerik.WinControls.Export;
using System.Windows.Forms.DataVisualization.Charting;
using Telerik.WinControls.Export;
using Telerik.WinControls.UI.Export;
using Telerik.WinControls.UI.Export.CSV;

namespace TrackerBox
{
    public partial class ReportView : UserControl, IThemedUserControl
    {

        string BuildWhereClause()
        {
            // what date range should we be showing?
            ArrayList whereClauses = new ArrayList();
            // The clauses added here must match how AddWhereClauseParameters computes @startdate
            // and @enddate for the same index. Ranges 1, 3 and 4 have only a lower bound, while 2
            // and 5 also have an exclusive upper bound.
            int dateRangeIndex = listDateRange.SelectedIndex;
            switch (dateRangeIndex)
            {
                case 1:// This Year
                    whereClauses.Add(" sales.date>=@startdate ");
                    break;
                case 2:// Last Year
                    whereClauses.Add(" sales.date>=@startdate ");
                    whereClauses.Add(" sales.date<@enddate ");
                    break;
                case 3://last year rolling
                    whereClauses.Add(" sales.date>=@startdate ");
                    break;
                case 4:
                    whereClauses.Add(" sales.date>=@startdate ");
                    break;
                case 5:
                    whereClauses.Add(" sales.date>=@startdate ");
                    whereClauses.Add(" sales.date<@enddate ");
                    break;
                case 6:// Custom Range
                    // A custom range adds each bound only when its check box is ticked, so it can
                    // have none, one or both bounds.
                    if (chkStartDate.Checked)
                    {
                        whereClauses.Add(" sales.date>=@startdate ");
                    }
                    if (chkEndDate.Checked)
                    {
                        whereClauses.Add(" sales.date<@enddate ");
                    }
                    break;
                case 0:// All Time, need no where clause for this.
                    break;
            }

            // did the user pick more than one title?
            List<Title> titlesToQuery = new List<Title>();

            // titleSelectedItems is the copy taken in RerunReport. When alias display is on, each
            // selected title also pulls in its aliased titles.
            foreach (RadListDataItem item in titleSelectedItems)
            {
                if (item.Selected)
                {
                    Title title = item.Value as Title;
                    if (title != null)
                    {
                        titlesToQuery.Add(title);
                    }
                    // and does the user want us or not want us to do that (if the title has aliases)
                    if (chkDisplayAlias.Checked && title.mAliasedTitles.Count > 0)
                    {
                        foreach (Title aliasedTitle in title.mAliasedTitles)
                        {
                            titlesToQuery.Add(aliasedTitle);
                        }
                    }

                }
            }

            // With two or more titles the IDs go into an "in" list. With zero or one, the clause
            // falls back to the combo's own selection, and index 0 adds no title filter.
            if (titlesToQuery.Count > 1)
            {
                StringBuilder titleClause = new StringBuilder();
                titleClause.Append(" sales.title_id in (");
                bool first = true;
                foreach (Title title in titlesToQuery)
                {
                    if (!first)
                        titleClause.Append(",");
                    first = false;
                    if (title != null)
                    {
                        titleClause.Append(title.ID);
                    }
                }
                titleClause.Append(") ");
                whereClauses.Add(titleClause.ToString());
            }
            else
            {
                // This placeholder is bound in AddWhereClauseParameters from
                // lstTitle.SelectedValue cast to Title.
                if (lstTitle.SelectedIndex > 0)
                {
                    whereClauses.Add(" sales.title_id=@title_id ");
                }
            }
            // did the user pick more than one vendor?

            List<Vendor> vendorsToQuery = new List<Vendor>();

            // Same expansion as for titles: selected vendors plus, when chkVendorAlias is ticked,
            // their aliased vendors.
            foreach (RadListDataItem item in vendorSelectedItems)
            {
                if (item.Selected)
                {
                    Vendor vendor = item.Value as Vendor;
                    if (vendor != null)
                    {
                        vendorsToQuery.Add(vendor);
                    }
                    // and does the user want us or not want us to do that (if the vendor has aliases)
                    if (chkVendorAlias.Checked && vendor.AliasedVendors.Count > 0)
                    {
                        foreach (Vendor aliasedVendor in vendor.AliasedVendors)
                        {
                            vendorsToQuery.Add(aliasedVendor);
                        }
                    }

                }
            }

            // Two or more vendors become an ID list. Otherwise lstVendor's selection decides, and
            // index 0 adds no vendor filter.
            if (vendorsToQuery.Count > 1)
            {
                StringBuilder vendorClause = new StringBuilder();
                vendorClause.Append(" sales.vendor_id in (");
                bool first = true;
                foreach (Vendor vendor in vendorsToQuery)
                {
                    if (!first)
                        vendorClause.Append(",");
                    first = false;
                    if (vendor != null)
                    {
                        vendorClause.Append(vendor.ID);
                    }
                }
                vendorClause.Append(") ");
                whereClauses.Add(vendorClause.ToString());
            }
            else
            {
                if (this.lstVendor.SelectedIndex > 0)
                {
                    whereClauses.Add(" sales.vendor_id=@vendor_id ");
                }
            }
            // did the user pick more than one format?
            if (formatSelectedItems.Count > 1)
            {
                StringBuilder formatClause = new StringBuilder();
                formatClause.Append(" sales.format_id in (");
                bool first = true;
                foreach (RadListDataItem item in formatSelectedItems)
                {
                    if (item.Selected)
                    {
                        if (!first)
                            formatClause.Append(",");
                        first = false;

                        formatClause.Append(item.Value.ToString());
                        
                    }
                }
                formatClause.Append(") ");
                whereClauses.Add(formatClause.ToString());
            }
            else
            {
                // A single format is bound as @format_id by casting lstFormats.SelectedValue to
                // int.
                if (this.lstFormats.SelectedIndex > 0)
                {
                    whereClauses.Add(" sales.format_id=@format_id ");
                }
            }
            // Currency codes are text, so each selected one gets its own numbered placeholder
            // instead of being inlined. The numbering counts only selected items, and
            // AddWhereClauseParameters repeats the same loop to bind matching names.
            if (currencySelectedItems.Count > 1)
            {
                StringBuilder currencyClause = new StringBuilder();
                currencyClause.Append(" sales.income_currency in (");
                bool first = true;
                int currencyIndex = 0;
                foreach (RadListDataItem item in currencySelectedItems)
                {
                    if (item.Selected)
                    {
                        if (!first)
                            currencyClause.Append(",");
                        first = false;

                        // The trailing underscore keeps names apart under a Contains test:
                        // "@income_currency_1_" is not a substring of "@income_currency_10_".
                        currencyClause.Append("@income_currency_" + currencyIndex + "_");
                        currencyIndex++;
                        
                    }
                }
                currencyClause.Append(") ");
                whereClauses.Add(currencyClause.ToString());
            }
            else
            {
                if (this.lstCurrency.SelectedIndex > 0)
                {
                    whereClauses.Add(" sales.income_currency=@currency ");
                }
            }
            // did the user pick more than one author?

            List<Author> authorsToQuery = new List<Author>();

            // Authors follow the same rule: selected authors plus, when chkAuthorAlias is ticked,
            // their aliased authors.
            foreach (RadListDataItem item in authorSelectedItems)
            {
                if (item.Selected)
                {
                    Author author = item.Value as Author;
                    if (author != null)
                    {
                        authorsToQuery.Add(author);
                    }
                    // and does the user want us or not want us to do that (if the author has aliases)
                    if (chkAuthorAlias.Checked && author.mAliasedAuthors.Count > 0)
                    {
                        foreach (Author aliasedAuthor in author.mAliasedAuthors)
                        {
                            authorsToQuery.Add(aliasedAuthor);
                        }
                    }

                }
            }

            // Two or more authors become an ID list. Otherwise lstAuthor's selection decides, and
            // index 0 adds no author filter.
            if (authorsToQuery.Count > 1)
            {
                StringBuilder authorClause = new StringBuilder();
                authorClause.Append(" sales.author_id in (");
                bool first = true;
                foreach (Author author in authorsToQuery)
                {
                    if (!first)
                        authorClause.Append(",");
                    first = false;
                    if (author != null)
                    {
                        authorClause.Append(author.ID);
                    }
                }
                authorClause.Append(") ");
                whereClauses.Add(authorClause.ToString());
            }
            else
            {
                if (this.lstAuthor.SelectedIndex > 0)
                {
                    whereClauses.Add(" sales.author_id=@author_id ");
                }
            }
            // Transaction Type.
            bool sale = this.lstTransactionType.Items[1].Selected;
            // Items 1 to 5 of lstTransactionType are read by fixed position, so the list must keep
            // at least six items in this order.
            bool borrow = this.lstTransactionType.Items[2].Selected;
            bool readthrough = this.lstTransactionType.Items[3].Selected;
            bool bounty = this.lstTransactionType.Items[4].Selected;
            bool free = this.lstTransactionType.Items[5].Selected;
            // When none or all five types are selected, there is no type filter. The only
            // exception is that free transactions are dropped unless chkIncludeFreeSales is
            // ticked.
            if ((!sale && !free && !readthrough && !borrow && !bounty) ||
                (sale && free && readthrough && borrow && bounty))
            {
                if (!chkIncludeFreeSales.Checked)
                {
                    whereClauses.Add(" sales.trans_type not like '%free%' ");
                }
            }
            else
            {
                // Each ticked type adds its quoted trans_type values, with a comma only when text
                // already exists. Ticking Sale and Bounty, for example, gives "'Sale','Sale:
                // Kindle Countdown','Sale: MatchBook','Bounty'". These strings match the labels
                // produced by getTransTypeString.
                string transExpression = "";
                // if none or all are checked, then we want all transactions
                if (sale)
                {
                    transExpression += "'Sale','Sale: Kindle Countdown','Sale: MatchBook'";
                }
                if (borrow)
                {
                    if (transExpression.Length > 0)
                        transExpression += ",";
                    transExpression += "'Borrow'";
                }
                if (readthrough)
                {
                    if (transExpression.Length > 0)
                        transExpression += ",";
                    transExpression += "'Pages Read'";
                }
                if (free)
                {
                    if (transExpression.Length > 0)
                        transExpression += ",";
                    transExpression += "'Free','Free: Price Match','Free: Promotion'";
                }
                if (bounty)
                {
                    if (transExpression.Length > 0)
                        transExpression += ",";
                    transExpression += "'Bounty'";
                }
                whereClauses.Add(" sales.trans_type in (" + transExpression + ") ");
            }

            // Joins the clauses with "and" between them, so a single clause gets no trailing
            // "and".
            string query = "";
            if (whereClauses.Count > 0)
                query += "where";
            for (int i = 0; i < whereClauses.Count; i++)
            {
                query += (string)whereClauses[i];
                if (i < whereClauses.Count - 1)
                    query += "and";
            }
            return query;
        }

        /// <summary>
        /// Binds values for the placeholders BuildWhereClause may have written. Each parameter is
        /// added only when its name occurs in cmdText, so cmdText must be the full command text
        /// that includes the where clause. The dates are recomputed here from listDateRange and the
        /// current clock, not read back from BuildWhereClause. Unbounded ends default to
        /// DateTime.MinValue and DateTime.MaxValue, but those are only bound when their placeholder
        /// is present.
        /// </summary>
        void AddWhereClauseParameters(SQLiteCommand cmd, string cmdText)
        {
            DateTime startDate = DateTime.MinValue;
            DateTime endDate = DateTime.MaxValue;
            int dateRangeIndex = listDateRange.SelectedIndex;
            switch (dateRangeIndex)
            {
                case 1:// This Year
                    startDate = new DateTime(DateTime.Now.Year, 1, 1);
                    break;
                case 2:// Last Year
                    {
                        // Last calendar year: from January 1 of the previous year up to, but not
                        // including, January 1 of this year.
                        int year = DateTime.Now.Year;
                        year = year - 1;
                        startDate = new DateTime(year, 1, 1);
                        endDate = new DateTime(year + 1, 1, 1);
                    }
                    break;
                case 3:// last year (rolling)
                    startDate = DateTime.Now;
                    // Rolling year: exactly 365 days back from the current moment, including the
                    // time of day.
                    startDate = startDate.Subtract(TimeSpan.FromDays(365));
                    break;
                case 4:// last six months (rolling)
                    {
                        // Goes six months back to the first day of that month. Month 3 becomes
                        // month 9 of the previous year, and month 9 becomes month 3 of the same
                        // year.
                        int month = DateTime.Now.Month;
                        int year = DateTime.Now.Year;
                        if (month < 7)
                        {
                            month = month + 6;
                            year = year - 1;
                        }
                        else
                        {
                            month = month - 6;
                        }
                        startDate = new DateTime(year, month, 1);
                    }
                    break;
                case 5:// last month (calendar)
                    {
                        // Previous calendar month. In month 1, month drops to 0, so it wraps to 12
                        // and the year goes down by one. The end is the start plus that month's
                        // day count, which lands on the first of the current month and serves as
                        // the exclusive upper bound.
                        int month = DateTime.Now.Month;
                        int year = DateTime.Now.Year;
                        month = month - 1;
                        if (month == 0)
                        {
                            year = year - 1;
                            month = 12;
                        }
                        startDate = new DateTime(year, month, 1);
                        endDate = startDate.AddDays(DateTime.DaysInMonth(year, month));
                    }
                    break;
                case 6:// Custom Range
                    startDate = this.dtStartDate.Value;
                    // One day is added to the picked end date because BuildWhereClause uses "<".
                    // This keeps sales on the chosen end date, at any time of day, inside the
                    // range.
                    endDate = this.dtEndDate.Value.AddDays(1);
                    break;
                case 0:// All Time, need no where clause for this.
                    break;
            }

            if (cmdText.Contains("@startdate"))
            {
                cmd.Parameters.Add(new SQLiteParameter("@startdate", startDate));
            }
            if (cmdText.Contains("@enddate"))
            {
                cmd.Parameters.Add(new SQLiteParameter("@enddate", endDate));
            }
            if (cmdText.Contains("@title_id"))
            {
                // The casts expect the combos' SelectedValue to be a Title, Vendor or Author.
                // These placeholders only appear when there is a single selection with an index
                // above 0.
                cmd.Parameters.Add(new SQLiteParameter("@title_id", ((Title)this.lstTitle.SelectedValue).ID));
            }
            if (cmdText.Contains("@vendor_id"))
            {
                cmd.Parameters.Add(new SQLiteParameter("@vendor_id", ((Vendor)this.lstVendor.SelectedValue).ID));
            }
            if (cmdText.Contains("@author_id"))
            {
                cmd.Parameters.Add(new SQLiteParameter("@author_id", ((Author)this.lstAuthor.SelectedValue).ID));
            }
            // "@currency" is not a substring of "@income_currency_N_", because that name has
            // "income_" between the "@" and "currency". The single-currency check therefore does
            // not match the multi-currency names.
            if (cmdText.Contains("@currency"))
            {
                cmd.Parameters.Add(new SQLiteParameter("@currency", lstCurrency.SelectedItem.Text));
            }
            // Walks currencySelectedItems in the same order and with the same selected-only
            // counting as BuildWhereClause, so index N binds the text of the Nth selected
            // currency.
            int currencyIndex = 0;
            foreach (RadListDataItem item in currencySelectedItems)
            {
                if (item.Selected)
                {
                    string currencyParameter = "@income_currency_" + currencyIndex + "_";
                    if (cmdText.Contains(currencyParameter))
                        cmd.Parameters.Add(new SQLiteParameter(currencyParameter, item.Text));
                    currencyIndex++;
                }
            }
            if (cmdText.Contains("@format_id"))
            {
                cmd.Parameters.Add(new SQLiteParameter("@format_id",(int) lstFormats.SelectedValue));
            }
        }

        /// <summary>
        /// Records the sorted column and its order in mSortBy and mSortOrder, then removes the sort
        /// from the grid. If several columns are sorted, the last one found is the one recorded.
        /// RerunReport calls this before loading rows and calls RestoreSorting afterwards.
        /// </summary>
        private void StoreSorting()
        {
            mSortBy = null;
            foreach (GridViewDataColumn col in this.radGridView1.Columns)
            {
                if (col.SortOrder != RadSortOrder.None)
                {
                    mSortBy = col;
                    mSortOrder = col.SortOrder;
                    col.Sort(RadSortOrder.None, false);
                }
            }
        }

        /// <summary>
        /// Reapplies the saved sort order to the same column object if it is still in the grid,
        /// then clears mSortBy so a later restore does nothing until StoreSorting runs again.
        /// </summary>
        private void RestoreSorting()
        {
            if (mSortBy != null)
            {
                foreach (GridViewDataColumn col in this.radGridView1.Columns)
                {
                    if (col == mSortBy)
                    {
                        col.Sort(mSortOrder, false);
                    }
                }
            }
            mSortBy = null;
        }

        #region Chart Functions
        /// <summary>
        /// Chart series are paged from mChartSeries in groups of mMaxSeriesPerChart, and mCurPage
        /// is the zero-based page. For example, with 25 series and 10 per page, moving from page 1
        /// to page 2 shows series 20 to 24, and Next is disabled because 30 &gt;= 25.
        /// </summary>
        void NextChartPage()
        {
            if (mCurPage * mMaxSeriesPerChart >= mChartSeries.Count)
            {
                return;
            }
            this.btnPreviousPage.Enabled = true;
            mCurPage++;
            int start = mCurPage * mMaxSeriesPerChart;
            int end = start + mMaxSeriesPerChart;
            if (end > mChartSeries.Count)
            {
                end = mChartSeries.Count;
            }
            chart1.Series.Clear();
            for (int i = start; i < end; i++)
            {
                chart1.Series.Add(mChartSeries[i]);
            }
            // The axes are rescaled because the new set of series can have a different value range
            // than the one it replaces.
            chart1.ChartAreas[0].RecalculateAxesScale();
            if((mCurPage + 1) * mMaxSeriesPerChart >= mChartSeries.Count)
            {
                this.btnNextPage.Enabled = false;
            }
        }

        /// <summary>
        /// Steps back one page, refilling the chart the same way NextChartPage does. Previous is
        /// disabled on reaching page 0. Next is enabled again because the page being left lies
        /// after this one.
        /// </summary>
        void PreviousChartPage()
        {
            if (mCurPage == 0)
            {
                return;
            }
            mCurPage--;
            int start = mCurPage * mMaxSeriesPerChart;
            int end = start + mMaxSeriesPerChart;
            if (end > mChartSeries.Count)
            {
                end = mChartSeries.Count;
            }
            chart1.Series.Clear();
            for (int i = start; i < end; i++)
            {
                chart1.Series.Add(mChartSeries[i]);
            }
            chart1.ChartAreas[0].RecalculateAxesScale();
            if (mCurPage == 0)
            {
                this.btnPreviousPage.Enabled = false;
            }
            if((mCurPage * mMaxSeriesPerChart) < mChartSeries.Count)
            {
                this.btnNextPage.Enabled = true;
            }
        }
        #endregion

        #region Debug Code
        /// <summary>
        /// Maps a raw transaction label and its amounts to one of the category strings that
        /// BuildWhereClause filters on. Named labels are checked first, in order. Anything else
        /// counts as "Sale" when net income is nonzero or when all sold units were returned.
        /// Otherwise it counts as "Free". For example, income 0 with 2 sold and 2 returned gives
        /// "Sale", and income 0 with 1 sold and 0 returned gives "Free".
        /// </summary>
        string getTransTypeString(string transaction, float netIncome, int unitsSold, int unitsReturned)
        {
            if (transaction.Contains("KOLL"))
                return "Borrow";
            if (transaction == "MatchBook")
                return "Sale: MatchBook";
            if (transaction.Contains("KENP"))
                return "Pages Read";
            if (transaction == "Kindle Countdown Deals")
                return "Sale: Kindle Countdown";
            if (transaction == "Free - Price Match")
                return "Free: Price Match";
            if (transaction == "Free - Promotion")
                return "Free: Promotion";
            if (netIncome < 0 || netIncome > 0 || (unitsReturned > 0 && unitsSold == unitsReturned))
                return "Sale";
            return "Free";
        }
        #endregion

        /// <summary>
        /// Reloads the vendor, title and author combos while keeping the current choices. Each
        /// loader receives the previous item's ID, or 0 when nothing typed was selected.
        /// LoadingFilterSelections is held true during the reload so selection changes do not start
        /// RerunReport.
        /// </summary>
        public void UpdateCombos()
        {
            // cache selections
            Vendor savedVendor = lstVendor.SelectedValue as Vendor;
            Author savedAuthor = lstAuthor.SelectedValue as Author;
            Title savedTitle = lstTitle.SelectedValue as Title;
            this.LoadingFilterSelections = true;
            LoadVendorCombo(savedVendor == null ? 0 : savedVendor.ID);
            LoadTitleCombo(savedTitle == null ? 0 : savedTitle.ID);
            LoadAuthorCombo(savedAuthor == null ? 0 : savedAuthor.ID);
            this.LoadingFilterSelections = false;

        }

        /// <summary>
        /// Switches to a new report. It does nothing when the publisher connection check fails.
        /// Otherwise it resets the filters, sets up the grid columns for the report type, and runs
        /// the report once with input locked. The report type is stored in both Tag and mReportId,
        /// and RerunReport relies on mReportId.
        /// </summary>
        public void ShowReport(ReportType reportId, TransactionType tt = TransactionType.All)
        {
            if (!Program.CurPublisher.VerifyConnectionState())
                return;

            radGridView1.Rows.Clear();
            this.Tag = (int)reportId;
            mReportId = reportId;
            chkEndDate.Checked = false;
            chkStartDate.Checked = false;
            // The date check boxes are disabled unless the date range is Custom (index 6).
            if (listDateRange.SelectedIndex != 6)
            {
               
                chkStartDate.Enabled = false;
                chkEndDate.Enabled = false;
            }
            lstTitle.SelectedIndex = 0;
            lstVendor.SelectedIndex = 0;
            // The TransactionType value is used directly as a list index, so the enum order must
            // match the items in lstTransactionType.
            lstTransactionType.SelectedIndex = (int)tt;

            // When a single transaction type was requested, its item text prefixes the report
            // name, for example "Borrow - Net Income Summary". That name is later used for export
            // file names and titles.
            string namePrefix = "";
            if (tt != TransactionType.All)
            {
                namePrefix = lstTransactionType.SelectedItem.Text + " - ";
            }


            LockInput(true);

            switch (reportId)
            {
                case ReportType.Detail:
                    // setup grid
                    SetupDetailReport();
                    // run report
                    RunDetailReport();
                    break;
                case ReportType.NetUnits:
                    mName = namePrefix +  "Net Sales Summary";
                    SetUpNetSalesSummary();
                    RunNetSalesSummary();
                    break;
                case ReportType.NetIncome:
                    mName = namePrefix + "Net Income Summary";
                    SetupNetIncomeSummaryGrid();
                    RunNetIncomeSummaryReport();
                    break;
                case ReportType.MonthUnits:
                    mName = namePrefix + "Net Units By Month";
                    SetUpNetSalesByMonth();
                    RunNetSalesByMonth();
                    break;
                case ReportType.MonthIncome:
                    mName = namePrefix + "Net Income By Month";
                    SetupNetIncomeByMonth();
                    RunNetIncomeByMonth();
                    break;
                case ReportType.MonthTitleUnits:
                    mName = namePrefix + "Net Units By Month and Title";
                    SetUpNetSalesByMonthByTitle();
                    RunNetSalesByMonthByTitle();
                    break;
                case ReportType.MonthTitleIncome:
                    mName = namePrefix + "Net Income By Month and Title";
                    SetupNetIncomeByMonthByTitle();
                    RunNetIncomeByMonthByTitle();
                    break;
                case ReportType.MonthTitleVendorUnits:
                    mName = namePrefix + "Net Units By Month, Title, and Vendor";
                    SetUpNetSalesByMonthByTitleByVendor();
                    RunNetSalesByMonthByTitleByVendor();
                    break;
                case ReportType.MonthTitleVendorIncome:
                    mName = namePrefix + "Net Income By Month, Title, and Vendor";
                    SetupNetIncomeByMonthByTitleByVendor();
                    RunNetIncomeByMonthByTitleByVendor();
                    break;

            }

            LockInput(false);
        }

        /// <summary>
        /// Runs the current report again with the current filters. It clears triggerRerunReport
        /// first, and returns early while combos are loading or before any report has been chosen.
        /// </summary>
        public void RerunReport()
        {
            triggerRerunReport = false;
            if (LoadingFilterSelections) return;
            if (mReportId == ReportType.None)
                return;
            // Lets pending UI messages finish, such as the last click on a list, before the
            // selections are read.
            Application.DoEvents();

            radGridView1.AutoExpandGroups = chkAutoExpandGroups.Checked;

            // cache all the selected items so that we have a copy of this over multiple runs
            StoreSorting();
            // Copies the selected items of each filter list into the matching cached list.
            // BuildWhereClause and AddWhereClauseParameters read these copies rather than the live
            // lists.
            vendorSelectedItems.Clear();
            foreach (RadListDataItem item in this.lstVendor.Items)
            {
                if (item.Selected)
                { 
                    vendorSelectedItems.Add(item);
                }
            }
            authorSelectedItems.Clear();
            foreach (RadListDataItem item in this.lstAuthor.Items)
            {
                if (item.Selected)
                {
                    authorSelectedItems.Add(item);
                }
            }
            titleSelectedItems.Clear();
            foreach (RadListDataItem item in this.lstTitle.Items)
            {
                if (item.Selected)
                {
                    titleSelectedItems.Add(item);
                }
            }
            currencySelectedItems.Clear();
            foreach (RadListDataItem item in this.lstCurrency.Items)
            {
                if (item.Selected)
                {
                    currencySelectedItems.Add(item);
                }
            }
            formatSelectedItems.Clear();
            foreach (RadListDataItem item in this.lstFormats.Items)
            {
                if (item.Selected)
                {
                    this.formatSelectedItems.Add(item);
                }
            }
            LockInput(true);
            switch (mReportId)
            {
                case ReportType.Detail:
                    // run report
                    RunDetailReport();
                    break;
                case ReportType.NetUnits:
                    RunNetSalesSummary();
                    break;
                case ReportType.NetIncome:
                    RunNetIncomeSummaryReport();
                    break;
                case ReportType.MonthUnits:
                    RunNetSalesByMonth();
                    break;
                case ReportType.MonthIncome:
                    RunNetIncomeByMonth();
                    break;
                case ReportType.MonthTitleUnits:
                    RunNetSalesByMonthByTitle();
                    break;
                case ReportType.MonthTitleIncome:
                    RunNetIncomeByMonthByTitle();
                    break;
                case ReportType.MonthTitleVendorUnits:
                    RunNetSalesByMonthByTitleByVendor();
                    break;
                case ReportType.MonthTitleVendorIncome:
                    RunNetIncomeByMonthByTitleByVendor();
                    break;

            }
            RestoreSorting();
            LockInput(false);
        }

        private void chkStartDate_ToggleStateChanged(object sender, StateChangedEventArgs args)
        {

            this.dtStartDate.Enabled = chkStartDate.Checked;

        }

        private void chkEndDate_ToggleStateChanged(object sender, StateChangedEventArgs args)
        {


            this.dtEndDate.Enabled = chkEndDate.Checked;


        }

        public void ChangeThemeTo(string themeName)
        {
            ThemeResolutionService.ApplyThemeToControlTree(radSplitContainer1, themeName);
            btnSave.DropDownDirection = RadDirection.Up;
        }
        /// <summary>
        /// Reloads the title combo so it reflects the alias setting, then reruns the report. The
        /// flag is raised only if it was not already set, and lowered only in that case, so an
        /// outer load keeps its block. If an outer load is still running, RerunReport returns
        /// without running.
        /// </summary>
        private void chkDisplayAlias_ToggleStateChanged(object sender, StateChangedEventArgs args)
        {
            bool isLoadingState = LoadingFilterSelections;
            if (!isLoadingState)
            {
                this.LoadingFilterSelections = true;
            }
            LoadTitleCombo(0);
            if (!isLoadingState)
            {
                this.LoadingFilterSelections = false;
            }
            RerunReport();
        }
        /// <summary>
        /// Same pattern as chkDisplayAlias_ToggleStateChanged, applied to the author combo.
        /// </summary>
        private void chkAuthorAlias_ToggleStateChanged(object sender, StateChangedEventArgs args)
        {

            bool isLoadingState = LoadingFilterSelections;
            if (!isLoadingState)
            {
                this.LoadingFilterSelections = true;
            }
            LoadAuthorCombo(0);
            if (!isLoadingState)
            {
                this.LoadingFilterSelections = false;
            }

            RerunReport();
        }
        /// <summary>
        /// Same pattern as chkDisplayAlias_ToggleStateChanged, applied to the vendor combo.
        /// </summary>
        private void chkVendorAlias_ToggleStateChanged(object sender, StateChangedEventArgs args)
        {
            bool isLoadingState = LoadingFilterSelections;
            if (!isLoadingState)
            {
                this.LoadingFilterSelections = true;
            }
            LoadVendorCombo(0);
            if (!isLoadingState)
            {
                this.LoadingFilterSelections = false;
            }

            RerunReport();
        }

        private void btnRefresh_Click(object sender, EventArgs e)
        {
            RerunReport();
        }

        private void radGridView1_ViewCellFormatting(object sender, Telerik.WinControls.UI.CellFormattingEventArgs e)
        {
            if (e.CellElement is GridDataCellElement)
            {
                GridViewDataColumn column = radGridView1.Columns[e.CellElement.ColumnIndex];
                     
            }
        }

        /// <summary>
        /// Exports the grid as ExcelML to a .xls file whose default name comes from mName, leaving
        /// out hidden columns. Only IOException is caught and shown to the user.
        /// </summary>
        private void miSaveXLS_Click(object sender, EventArgs e)
        {
            // setup the file path
            SaveFileDialog dialog = new SaveFileDialog();
            dialog.AddExtension = true;
            dialog.DefaultExt = "xls";
            dialog.FileName = mName + ".xls";
            dialog.Filter = "Excel Spreadsheet|*.xls";
            if (dialog.ShowDialog() == DialogResult.OK)
            {
                ExportToExcelML exporter = new ExportToExcelML(radGridView1);
                exporter.ExcelCellFormatting += new Telerik.WinControls.UI.Export.ExcelML.ExcelCellFormattingEventHandler(exporter_ExcelCellFormatting);
                exporter.HiddenColumnOption = HiddenOption.DoNotExport;
                try { exporter.RunExport(dialog.FileName); }
                catch (System.IO.IOException ex)
                {
                    Program.MainForm.ShowMessageBox(ex.Message, "An error occured saving the file.", MessageBoxButtons.OK);
                }
            }
            // The clicked menu item becomes the save button's default, even when the dialog was
            // cancelled, so the button repeats the last chosen format.
            btnSave.DefaultItem = (RadMenuItem)sender;
        }

        /// <summary>
        /// Marks DateTime cell values as date-typed with a date number format, so they are written
        /// as dates in the ExcelML output.
        /// </summary>
        private void exporter_ExcelCellFormatting(object sender, Telerik.WinControls.UI.Export.ExcelML.ExcelCellFormattingEventArgs e)
        {
            if (e == null)
                return;
                     
            if(e.ExcelCellElement.Data.DataItem is DateTime)
            {
                e.ExcelCellElement.Data.DataType = Telerik.WinControls.Export.DataType.DateTime;
                e.ExcelStyleElement.NumberFormat.FormatType = DisplayFormatType.Date;
            }
        }

        /// <summary>
        /// Exports the grid to CSV without hidden columns. Every cell passes through
        /// exporter_CSVCellFormatting, which writes the cell value to debug output.
        /// </summary>
        private void miSaveCSV_Click(object sender, EventArgs e)
        {
            // setup the file path
            SaveFileDialog dialog = new SaveFileDialog();
            dialog.AddExtension = true;
            dialog.DefaultExt = "csv";
            dialog.FileName = mName + ".csv";
            dialog.Filter = "Comma Separated File|*.csv";
            if (dialog.ShowDialog() == DialogResult.OK)
            {
                ExportToCSV exporter = new ExportToCSV(radGridView1);
                
                exporter.HiddenColumnOption = HiddenOption.DoNotExport;
                exporter.CSVCellFormatting += new CSVCellFormattingEventHandler(exporter_CSVCellFormatting);
                exporter.FileExtension = "csv";
                try { exporter.RunExport(dialog.FileName); }
                catch (System.IO.IOException ex)
                {
                    Program.MainForm.ShowMessageBox(ex.Message, "An error occured saving the file.", MessageBoxButtons.OK);
                }
            }
            btnSave.DefaultItem = (RadMenuItem)sender;
        }

        private void exporter_CSVCellFormatting(object sender, CSVCellFormattingEventArgs e)
        {
           Program.WriteDebug(Convert.ToString(e.InnerCellValue));
        }

        /// <summary>
        /// Exports the grid to .xlsx. An existing file is deleted first. If that delete fails, the
        /// error is shown and the export is still attempted.
        /// </summary>
        private void miSaveXLSX_Click(object sender, EventArgs e)
        {
            SaveFileDialog dialog = new SaveFileDialog();
            dialog.AddExtension = true;
            dialog.DefaultExt = "xlsx";
            dialog.FileName = mName + ".xlsx";
            dialog.Filter = "XLSX|*.xlsx";
            if (dialog.ShowDialog() == DialogResult.OK)
            {
                try
                {
                    if (File.Exists(dialog.FileName))
                    {
                        File.Delete(dialog.FileName);
                    }
                }
                catch (System.IO.IOException ex)
                {
                    Program.MainForm.ShowMessageBox(ex.Message, "An error occured saving the file.", MessageBoxButtons.OK);
                }
                
                GridViewSpreadExport exporter = new GridViewSpreadExport(radGridView1);
                SpreadExportRenderer exportRenderer = new SpreadExportRenderer();
                // The renderer's WorkbookCreated event sizes the columns, and the exporter's
                // CellFormatting event turns numeric cells into real spreadsheet numbers.
                exportRenderer.WorkbookCreated += new WorkbookCreatedEventHandler(exportRenderer_WorkbookCreated);
                exporter.CellFormatting += new Telerik.WinControls.Export.CellFormattingEventHandler(spreadExporter_CellFormatting);
                exporter.ExportFormat = SpreadExportFormat.Xlsx;
                exporter.HiddenColumnOption = HiddenOption.DoNotExport;
                try { exporter.RunExport(dialog.FileName, exportRenderer); }
                catch (System.IO.IOException ex)
                {
                    Program.MainForm.ShowMessageBox(ex.Message, "An error occured saving the file.", MessageBoxButtons.OK);
                }
            }
            btnSave.DefaultItem = (RadMenuItem)sender;
        }

        /// <summary>
        /// Header and hierarchy rows pass through unchanged. For data rows, int and decimal values
        /// are written as doubles with General format, and float and double values are written as
        /// doubles with their format left as it was.
        /// </summary>
        private void spreadExporter_CellFormatting(object sender, Telerik.WinControls.Export.CellFormattingEventArgs e)
        {
            if(e == null)// not sure why this would ever happen
                return;
            if(e.GridRowInfoType == typeof(GridViewTableHeaderRowInfo))
            {

            }
            else if (e.GridRowInfoType == typeof(GridViewHierarchyRowInfo))
            {

            }
            else if (e.GridRowInfoType == typeof(GridViewDataRowInfo))
            {
                // is this a float or an int?
                Program.WriteDebug(e.GridCellInfo.ColumnInfo.GetCellType(e.GridCellInfo.RowInfo));
                if (e.GridCellInfo.Value is int || e.GridCellInfo.Value is decimal)
                {
                    Telerik.Windows.Documents.Spreadsheet.Model.CellSelection selection = e.CellSelection as Telerik.Windows.Documents.Spreadsheet.Model.CellSelection;
                    selection.SetValue(Telerik.Windows.Documents.Spreadsheet.Model.CellValueFactory.Create(Convert.ToDouble(e.GridCellInfo.Value)));
                    selection.SetFormat(Telerik.Windows.Documents.Spreadsheet.Model.CellValueFormat.GeneralFormat);
                }
                else if (e.GridCellInfo.Value is float || e.GridCellInfo.Value is double)
                {
                    Telerik.Windows.Documents.Spreadsheet.Model.CellSelection selection = e.CellSelection as Telerik.Windows.Documents.Spreadsheet.Model.CellSelection;
                    selection.SetValue(Telerik.Windows.Documents.Spreadsheet.Model.CellValueFactory.Create(Convert.ToDouble(e.GridCellInfo.Value)));
                }
            }
        }

        /// <summary>
        /// Auto-fits the width of every column that has data on the first sheet.
        /// </summary>
        private void exportRenderer_WorkbookCreated(object sender, WorkbookCreatedEventArgs e)
        {
            Telerik.Windows.Documents.Spreadsheet.Model.Worksheet sheet =
                (Telerik.Windows.Documents.Spreadsheet.Model.Worksheet)e.Workbook.Sheets[0];
            sheet.Columns[sheet.UsedCellRange].AutoFitWidth();
        }

        /// <summary>
        /// Exports the grid to PDF at 0.8 scale, with mName as the page title.
        /// </summary>
        private void miSavePDF_Click(object sender, EventArgs e)
        {
            SaveFileDialog dialog = new SaveFileDialog();
            dialog.AddExtension = true;
            dialog.DefaultExt = "pdf";
            dialog.FileName = mName + ".pdf";
            dialog.Filter = "PDF|*.pdf";
            if (dialog.ShowDialog() == DialogResult.OK)
            {
                ExportToPDF exporter = new ExportToPDF(this.radGridView1);
                exporter.HiddenColumnOption = HiddenOption.DoNotExport;
                exporter.FileExtension = "pdf";
                exporter.PageTitle = mName;
                exporter.Scale = 0.8f;
                // Grids with more than six columns get a page that is wider than it is tall.
                if (radGridView1.Columns.Count > 6)
                {
                    exporter.PdfExportSettings.PageWidth = 280;
                    exporter.PdfExportSettings.PageHeight = 210;
                }

                try { exporter.RunExport(dialog.FileName); }
                catch (System.IO.IOException ex)
                {
                    Program.MainForm.ShowMessageBox(ex.Message, "An error occured saving the file.", MessageBoxButtons.OK);
                }
            }
            btnSave.DefaultItem = (RadMenuItem)sender;
        }

        /// <summary>
        /// Exports the grid to an HTML table captioned with mName, leaving out hidden columns.
        /// </summary>
        private void miSaveHTML_Click(object sender, EventArgs e)
        {
            // setup the file path
            SaveFileDialog dialog = new SaveFileDialog();
            dialog.AddExtension = true;
            dialog.DefaultExt = "html";
            dialog.FileName = mName + ".html";
            dialog.Filter = "HTML|*.html";
            if (dialog.ShowDialog() == DialogResult.OK)
            {
                ExportToHTML exporter = new ExportToHTML(radGridView1);
                exporter.HiddenColumnOption = HiddenOption.DoNotExport;
                exporter.FileExtension = "html";
                exporter.TableCaption = mName;
                try { exporter.RunExport(dialog.FileName); }
                catch (System.IO.IOException ex)
                {
                    Program.MainForm.ShowMessageBox(ex.Message, "An error occured saving the file.", MessageBoxButtons.OK);
                }
            }
            btnSave.DefaultItem = (RadMenuItem)sender;
        }

        /// <summary>
        /// Reruns the report on mouse release only when triggerRerunReport has been set.
        /// RerunReport clears that flag, so one release causes at most one run.
        /// </summary>
        private void lst_MouseUp(object sender, MouseEventArgs e)
        {
            Program.WriteDebug("mouseup");
            if (triggerRerunReport)
                RerunReport();
        }
    }
}
