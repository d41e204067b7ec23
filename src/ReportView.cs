/*
 * Lets the user pick sales report filters (authors, titles, vendors, formats, currency, dates,
 * transaction type and display options) and runs a detail report of matching sales records into a
 * grid. The constructor fills the filter lists from `Program.CurPublisher`, applies the stored
 * display settings and subscribes to the publisher's saved-filter events, which `Unload` detaches
 * again. `SetupDetailReport` must run before `RunDetailReport`, because the row loop writes into
 * cells by the column names that setup creates. `RunDetailReport` uses a count query for the
 * progress total, reads the matching rows from SQLite and builds them off-grid. It then adds them
 * in one batch and puts the user's grouping back.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Telerik.WinControls.UI;
using Telerik.WinControls.UI.Export;
using Telerik.WinControls;
using Telerik.WinControls.Data;
using System.Data.SQLite;
using System.Windows.Forms.DataVisualization.Charting;

namespace TrackerBox {
    public partial class ReportView : UserControl, IThemedUserControl {
        private ReportType mReportId;
        private List<Series> mChartSeries;
        private int mCurPage;
        /// <summary>
        /// Default title for the report; `SetupDetailReport` replaces it with "Detail Report".
        /// </summary>
        private string mName = "Report";
        /// <summary>
        /// Exposed through `MaxSeriesPerChart` and defaults to 30 series per chart.
        /// </summary>
        private int mMaxSeriesPerChart = 30;
        private RadSortOrder mSortOrder = RadSortOrder.None;

        private List<string> mAuthors;
        private List<string> mCurrencies;
        private List<string> mTitles;
        private List<string> mVendors;
        private GridViewDataColumn mSortBy;
        private bool triggerRerunReport;

        private System.ComponentModel.IContainer components;
        private RadPanel radPanel1;
        private RadCheckBox chkEndDate;
        private RadCheckBox chkStartDate;
        private RadDateTimePicker dtEndDate;
        private RadDateTimePicker dtStartDate;
        private RadPageView tabView;
        private RadPageViewPage pageData;
        private RadGridView radGridView1;
        private RadCheckBox chkDisplayAlias;
        private RadButton btnRefresh;
        private RadOffice2007ScreenTipElement radOffice2007ScreenTipElement1;
        private RadSplitButton btnSave;
        private RadMenuItem miSaveXLS;
        private RadMenuItem miSaveCSV;
        private RadMenuItem miSavePDF;
        private RadMenuItem miSaveHTML;
        private RadPageViewPage pageChart;
        private Chart chart1;
        private ToolTip toolTip1;
        private RadListControl lstVendor;
        private RadListControl lstTitle;
        private RadSplitContainer radSplitContainer1;
        private SplitPanel splitPanel1;
        private SplitPanel splitPanel2;
        private RadListControl lstAuthor;
        private RadCheckBox chkAutoExpandGroups;
        private RadListControl lstCurrency;
        private RadCommandBar radCommandBar1;
        private CommandBarRowElement commandBarRowElement1;
        private CommandBarStripElement commandBarStripElement1;
        private CommandBarButton btnPreviousPage;
        private CommandBarButton btnNextPage;
        private RadListControl lstFormats;
        private RadContextMenuManager radContextMenuManager1;
        private RadContextMenu radContextMenu1;
        private RadMenuItem miEditRecord;
        private RadMenuItem miDeleteRecord;
        private RadDropDownList listDateRange;
        private RadButton btnPrintGrid;
        private System.Drawing.Printing.PrintDocument printDocument1;
        private RadCheckBox chkAuthorAlias;
        private RadListControl lstTransactionType;
        private RadCheckBox chkIncludeFreeSales;
        private RadScrollablePanel pnlFilters;
        private RadCollapsiblePanel pnlVendors;
        private RadCollapsiblePanel pnlDates;
        private RadCollapsiblePanel pnlOptions;
        private RadCollapsiblePanel pnlTransactionType;
        private RadCollapsiblePanel pnlCurrency;
        private RadCollapsiblePanel pnlAuthors;
        private RadCollapsiblePanel pnlFormats;
        private RadCollapsiblePanel pnlTitles;
        private RadMenuItem miSaveXLSX;
        private RadCheckBox chkVendorAlias;
        private RadPanel pnlFilterTemplate;
        private RadDropDownList lstSavedFilters;
        private RadMenuItem mnuSaveFilter;
        private RadMenuItem mnuRemoveFilter;
        private RadDropDownMenu radMenu1;
        private RadMenuItem mnuFilters;
        private RadButton btnSaveFilter;
        private RadButton btnTrashFilter;

        public string ReportName { get { return mName; } set { mName = value; } }
        public int MaxSeriesPerChart { get { return mMaxSeriesPerChart; } set { mMaxSeriesPerChart = value; } }

        private List<RadListDataItem> vendorSelectedItems = new List<RadListDataItem>(); 
        private List<RadListDataItem> authorSelectedItems = new List<RadListDataItem>();
        private List<RadListDataItem> titleSelectedItems = new List<RadListDataItem>();
        private List<RadListDataItem> currencySelectedItems = new List<RadListDataItem>();
        private List<RadListDataItem> formatSelectedItems = new List<RadListDataItem>();

        /// <summary>
        /// Builds the UI, restores the saved options into the checkboxes, and then fills the lists.
        /// The order matters, because the alias checkboxes decide which authors, titles and vendors
        /// the Load*Combo methods include.
        /// </summary>
        public ReportView() {
            InitializeComponent();
            // Every filter panel starts collapsed; their expanded heights are set further down.
            pnlAuthors.CollapsiblePanelElement.IsExpanded = false;
            pnlTitles.CollapsiblePanelElement.IsExpanded = false;
            pnlVendors.CollapsiblePanelElement.IsExpanded = false;
            pnlFormats.CollapsiblePanelElement.IsExpanded = false;
            pnlDates.CollapsiblePanelElement.IsExpanded = false;
            pnlDates.CollapsiblePanelElement.IsExpanded = false;
            pnlOptions.CollapsiblePanelElement.IsExpanded = false;
            pnlCurrency.CollapsiblePanelElement.IsExpanded = false;
            pnlTransactionType.CollapsiblePanelElement.IsExpanded = false;

            radCommandBar1.Visible = false;
            ChangeThemeTo(Program.CurrentTheme);
            // Stays raised until after `LoadSavedFilters`, so the whole initial population of the
            // filter controls happens with the flag set.
            LoadingFilterSelections = true;
            chkAutoExpandGroups.Checked = Program.AutoExpandGroups;
            chkIncludeFreeSales.Checked = Program.IncludeFreeSales;
            chkDisplayAlias.Checked = Program.DisplayUsingTitleAliases;
            chkAuthorAlias.Checked = Program.DisplayUsingAuthorAliases;
            chkVendorAlias.Checked = Program.DisplayUsingVendorAliases;
            // With id 0, the author and title lists select their entry whose ID is 0, which is
            // shown as "Any". The vendor and format lists fall back to their own added "Any" item
            // at index 0.
            LoadAuthorCombo(0);
            LoadTitleCombo(0);
            LoadVendorCombo(0);
            LoadFormatCombo(0);
            LoadCurrencyCombo("Any");
            // First day of the current month: subtract (Day - 1) days from today, so the 17th
            // minus 16 days gives the 1st.
            dtStartDate.Value = System.DateTime.Today.AddDays(-(System.DateTime.Today.Day - 1));
            // Last day of the current month: add (DaysInMonth - Day) days, so the 17th of a 30-day
            // month plus 13 days gives the 30th.
            dtEndDate.Value = System.DateTime.Today.AddDays(System.DateTime.DaysInMonth(System.DateTime.Today.Year, System.DateTime.Today.Month) - System.DateTime.Today.Day);
            lstTransactionType.Items[0].Selected = true;
            // The publisher keeps references to these handlers, and so to this control, until
            // `Unload` removes them.
            Program.CurPublisher.OnFilterListChanged += SavedFilterListChanged;
            Program.CurPublisher.OnFilterRemoved += SavedFilterRemoved;
            Program.CurPublisher.OnFilterUpdated += SavedFilterUpdated;

            // This runs after every filter list and checkbox is set, because the default entry is
            // built from the current selections through CaptureFilterSelections.
            LoadSavedFilters(0);
            LoadingFilterSelections = false;
            tabView.SelectedPage = pageChart;
            radGridView1.AutoExpandGroups = chkAutoExpandGroups.Checked;
            toolTip1.SetToolTip(btnRefresh, "Refresh Report");
            toolTip1.SetToolTip(btnSave, "Export Report");
            pnlAuthors.Height = 250;
            pnlTitles.Height = 250;
            pnlVendors.Height = 250;
            pnlFormats.Height = 200;
            pnlDates.Height = 180;
            // Sized to fit down to the bottom of the last checkbox, plus a 50-pixel margin.
            pnlOptions.Height = chkIncludeFreeSales.Bottom + 50;
            pnlCurrency.Height = 250;
            pnlFilterTemplate.Visible = true;
        }

        /// <summary>
        /// Detaches the three publisher event handlers that the constructor attached; call it when
        /// the view is discarded.
        /// </summary>
        public void Unload() {
            Program.CurPublisher.OnFilterListChanged -= SavedFilterListChanged;
            Program.CurPublisher.OnFilterRemoved -= SavedFilterRemoved;
            Program.CurPublisher.OnFilterUpdated -= SavedFilterUpdated;
        }

        private bool LoadingFilterSelections { get; set; }
        /// <summary>
        /// Rebuilds the saved-filter list with the "-- Default --" entry first and the publisher's
        /// saved filters after it. The item whose filter ID equals `selectedId` is selected; if no
        /// ID matches, nothing is selected.
        /// </summary>
        private void LoadSavedFilters(int selectedId) {
            lstSavedFilters.Items.Clear();
            // A null argument to CaptureFilterSelections is used here to build the unsaved default
            // filter from the current screen state.
            SavedFilter defaultFilter = CaptureFilterSelections(null);
            defaultFilter.Name = "-- Default --";
            RadListDataItem item = new RadListDataItem(defaultFilter.Name, defaultFilter);
            lstSavedFilters.Items.Add(item);
            if (defaultFilter.ID == selectedId)
                item.Selected = true;
            foreach (SavedFilter filter in Program.CurPublisher.GetSavedFilters()) {
                item = new RadListDataItem(filter.Name, filter);
                lstSavedFilters.Items.Add(item);
                if (filter.ID == selectedId)
                    item.Selected = true;
            }
        }

        /// <summary>
        /// "Any" is always the first item and stays selected unless a currency string exactly
        /// equals `selectedCurrency`. The comparison is ordinal string equality, so case must
        /// match.
        /// </summary>
        private void LoadCurrencyCombo(string selectedCurrency) {
            lstCurrency.Items.Clear();
            RadListDataItem selectedItem = new RadListDataItem("Any");
            List<string> currencies = Program.CurPublisher.GetCurrencies();
            lstCurrency.Items.Add(selectedItem);
            foreach (string currency in currencies) {
                RadListDataItem item = new RadListDataItem(currency);
                lstCurrency.Items.Add(item);
                if (selectedCurrency == currency)
                    selectedItem = item;
            }
            lstCurrency.SelectedItem = selectedItem;
        }

        /// <summary>
        /// When the author-alias box is checked, authors with Alias &gt; 0 are left out and only
        /// those with Alias &lt;= 0 are listed. The ID 0 entry is shown as "Any". If no author
        /// matches `selectedId`, SelectedItem is set to null and nothing is selected.
        /// </summary>
        private void LoadAuthorCombo(int selectedId) {
            lstAuthor.Items.Clear();
            RadListDataItem selectedItem = null;
            foreach (Author author in Program.CurPublisher.GetAuthors()) {
                if (!chkAuthorAlias.Checked || author.Alias <= 0) {
                    string authorname = author.Name;
                    if (author.ID == 0)
                        authorname = "Any";
                    RadListDataItem item = new RadListDataItem(authorname, author);
                    lstAuthor.Items.Add(item);
                    if (author.ID == selectedId)
                        selectedItem = item;
                }
            }
            lstAuthor.SelectedItem = selectedItem;
        }

        /// <summary>
        /// Formats come from the `EditionTypes` dictionary, with each key stored as the item value.
        /// Key 0 is skipped because "Any" is added by hand with value 0, so it is never listed
        /// twice.
        /// </summary>
        private void LoadFormatCombo(int selectedId) {
            lstFormats.Items.Clear();
            lstFormats.Items.Add(new RadListDataItem("Any", 0));
            RadListDataItem selectedItem = lstFormats.Items[0];
            foreach (int editionId in Program.CurPublisher.EditionTypes.Keys) {
                if (editionId != 0) {
                    RadListDataItem item = new RadListDataItem(Program.CurPublisher.EditionTypes[editionId], editionId);
                    lstFormats.Items.Add(item);
                    if (editionId == selectedId) {
                        selectedItem = item;
                    }
                }
            }
            lstFormats.SelectedItem = selectedItem;
        }

        /// <summary>
        /// Vendor rules, checked in order: with the vendor-alias box checked, vendors with Alias
        /// &gt; 0 are dropped. Aggregators appear only while the box is checked, and then only if
        /// they have aliased vendors or sales records. Non-aggregators pass both later tests, so
        /// for them only the alias rule applies.
        /// </summary>
        private void LoadVendorCombo(int selectedId) {
            lstVendor.Items.Clear();
            Vendor allVendor = new Vendor();
            allVendor.ID = 0;
            allVendor.Name = "(None)";
            allVendor.Currency = "USD";
            lstVendor.Items.Add(new RadListDataItem("Any", allVendor));
            RadListDataItem selectedItem = lstVendor.Items[0];
            foreach (Vendor vendor in Program.CurPublisher.GetVendors()) {
                if (!chkVendorAlias.Checked || vendor.Alias <= 0) {
                    if (chkVendorAlias.Checked || vendor.VendorType != Vendor.eVendorType.Aggregator) {
                        if (vendor.VendorType != Vendor.eVendorType.Aggregator || vendor.AliasedVendors.Count != 0 || vendor.HasSalesRecords) {
                            RadListDataItem item = new RadListDataItem(vendor.Name, vendor);
                            lstVendor.Items.Add(item);
                            if (vendor.ID == selectedId) {
                                selectedItem = item;
                            }
                        }
                    }
                }
            }
            lstVendor.SelectedItem = selectedItem;
        }

        /// <summary>
        /// Same alias and "Any" rules as `LoadAuthorCombo`. Title ID 0 is labelled "Any", and an
        /// unmatched `selectedId` leaves the list with no selection.
        /// </summary>
        private void LoadTitleCombo(int selectedId) {
            lstTitle.Items.Clear();
            RadListDataItem selectedItem = null;
            foreach (Title title in Program.CurPublisher.GetTitles()) {
                if (!chkDisplayAlias.Checked || title.Alias <= 0) {
                    RadListDataItem item = new RadListDataItem(title.Name, title);
                    if (title.ID == 0)
                        item.Text = "Any";
                    lstTitle.Items.Add(item);
                    if (title.ID == selectedId)
                        selectedItem = item;
                }
            }
            lstTitle.SelectedItem = selectedItem;
        }

        /// <summary>
        /// Adds a hidden int column that also stays out of the column chooser, so users cannot show
        /// it.
        /// </summary>
        private void AddTitleIDColumn(RadGridView rgv) {
            rgv.Columns.Add(csTitleId);
            rgv.Columns[csTitleId].IsVisible = false;
            rgv.Columns[csTitleId].VisibleInColumnChooser = false;
            rgv.Columns[csTitleId].DataType = typeof(int);
        }

        private void AddMonthColumn(RadGridView rgv) {
            rgv.Columns.Add(csMonth);
            rgv.Columns[csMonth].DataType = typeof(DateTime);
            rgv.Columns[csMonth].TextAlignment = ContentAlignment.MiddleCenter;
            // Displays dates as abbreviated month name plus four-digit year; the value stays a
            // `DateTime`, so sorting remains chronological.
            rgv.Columns[csMonth].FormatString = "{0:MMM-yyyy}";
        }

        private void AddUnitsColumn(RadGridView rgv) {
            rgv.Columns.Add(csUnits);
            rgv.Columns[csUnits].DataType = typeof(int);
            rgv.Columns[csUnits].TextAlignment = ContentAlignment.MiddleCenter;
        }

        private void AddNetUnitsColumn(RadGridView rgv) {
            rgv.Columns.Add(csNetUnits);
            rgv.Columns[csNetUnits].DataType = typeof(int);
            rgv.Columns[csNetUnits].TextAlignment = ContentAlignment.MiddleCenter;
        }

        private void AddIncomeColumn(RadGridView rgv) {
            rgv.Columns.Add(csIncome);
            rgv.Columns[csIncome].DataType = typeof(decimal);
            rgv.Columns[csIncome].TextAlignment = ContentAlignment.MiddleRight;
            // Two fixed decimals, so 12.5 is displayed as 12.50.
            rgv.Columns[csIncome].FormatString = "{0:F2}";
        }

        private void AddTransactionTypeColumn(RadGridView rgv) {
            rgv.Columns.Add(csTransactionType);
        }

        private void AddCurrencyColumn(RadGridView rgv) {
            rgv.Columns.Add(csCurrency);
            radGridView1.Columns[csCurrency].TextAlignment = ContentAlignment.MiddleCenter;
        }

        /// <summary>
        /// Rows are cleared before columns so no rows remain bound to removed columns.
        /// </summary>
        private void ClearGrid(RadGridView rgv) {
            rgv.Rows.Clear();
            rgv.Columns.Clear();
        }

        private void AddAuthorColumn(RadGridView rgv) {
            rgv.Columns.Add(csAuthor);
        }

        private void AddTitleColumn(RadGridView rgv) {
            rgv.Columns.Add(csTitle);
        }

        private void AddVendorColumn(RadGridView rgv) {
            rgv.Columns.Add(csVendor);
        }

        private void AddVendorTitleIDColumn(RadGridView rgv) {
            rgv.Columns.Add(csVendorTitleId);
        }

        /// <summary>
        /// Configures the grid for the detail report. The currency filter panel is hidden and the
        /// chart page removed, so only the data page remains. The numeric and date columns get
        /// explicit data types so that sorting and the Sum summaries work on values rather than
        /// text.
        /// </summary>
        private void SetupDetailReport() {
            pnlCurrency.Hide();
            mName = "Detail Report";
            ClearGrid(radGridView1);
            AddAuthorColumn(radGridView1);
            AddTitleColumn(radGridView1);
            AddVendorColumn(radGridView1);
            AddVendorTitleIDColumn(radGridView1);
            radGridView1.Columns.Add("ISBN");
            radGridView1.Columns.Add("Format");
            radGridView1.Columns.Add("Date");
            radGridView1.Columns.Add("Units Sold");
            radGridView1.Columns.Add("Units Refunded");
            radGridView1.Columns.Add("Net Units Sold");
            radGridView1.Columns.Add("Net Income");
            AddCurrencyColumn(radGridView1);
            radGridView1.Columns.Add("Trans. Type");
            radGridView1.Columns.Add("ID");
            radGridView1.Columns["ID"].IsVisible = false;
            radGridView1.Columns["ID"].DataType = typeof(int);
            radGridView1.Columns["Net Income"].DataType = typeof(decimal);
            radGridView1.Columns["Net Income"].TextAlignment = ContentAlignment.MiddleRight;
            radGridView1.Columns["Net Income"].FormatString = "{0:F2}";
            // An empty Net Income cell displays as 0.
            radGridView1.Columns["Net Income"].NullValue = 0;
            radGridView1.Columns["Units Sold"].DataType = typeof(int);
            radGridView1.Columns["Units Sold"].TextAlignment = ContentAlignment.MiddleCenter;
            radGridView1.Columns["Units Refunded"].DataType = typeof(int);
            radGridView1.Columns["Units Refunded"].TextAlignment = ContentAlignment.MiddleCenter;
            radGridView1.Columns["Net Units Sold"].DataType = typeof(int);
            radGridView1.Columns["Net Units Sold"].TextAlignment = ContentAlignment.MiddleCenter;
            radGridView1.Columns["Date"].DataType = typeof(DateTime);
            radGridView1.Columns["Date"].TextAlignment = ContentAlignment.MiddleCenter;
            radGridView1.Columns["Date"].FormatString = "{0:d}";
            tabView.Pages.Remove(pageChart);
            // Both summary row collections are emptied first, so the row added below is the only
            // bottom summary and `SummaryRowsBottom[0]` refers to it.
            radGridView1.SummaryRowsTop.Clear();
            radGridView1.SummaryRowsBottom.Clear();

            GridViewSummaryRowItem allRowSummary = new GridViewSummaryRowItem();
            allRowSummary.Add(new GridViewSummaryItem("Units Sold", "{0}", GridAggregateFunction.Sum));
            allRowSummary.Add(new GridViewSummaryItem("Units Refunded", "{0}", GridAggregateFunction.Sum));
            allRowSummary.Add(new GridViewSummaryItem("Net Units Sold", "{0}", GridAggregateFunction.Sum));
            allRowSummary.Add(new GridViewSummaryItem("Net Income", "{0}", GridAggregateFunction.Sum));
            // Group summaries are evaluated through `radGridView_SummaryEvaluateNetIncome`; the
            // handler is attached each time this method runs.
            radGridView1.GroupSummaryEvaluate += new GroupSummaryEvaluateEventHandler(radGridView_SummaryEvaluateNetIncome);
            radGridView1.SummaryRowsBottom.Add(allRowSummary);
            radGridView1.SummaryRowsBottom[0].Template.AllowRowResize = true;
        }

        /// <summary>
        /// Enables or disables the filter controls together. `Application.DoEvents` lets the new
        /// enabled state paint before any long work that follows.
        /// </summary>
        private void LockInput(bool locked) {
            lstVendor.Enabled = !locked;
            lstTitle.Enabled = !locked;
            lstAuthor.Enabled = !locked;
            lstCurrency.Enabled = !locked;
            lstFormats.Enabled = !locked;
            pnlDates.Enabled = !locked;
            lstTransactionType.Enabled = !locked;
            pnlOptions.Enabled = !locked;
            Application.DoEvents();
        }

        private void UnlockInput() {
        }

        /// <summary>
        /// The row query and the count query share the same joins and WHERE clause. Only the row
        /// query is ordered by date, since the order does not affect the count.
        /// </summary>
        private void RunDetailReport() {
            System.DateTime reportStart = System.DateTime.Now;
            Application.DoEvents();
            SQLiteCommand cmdDetailReport = Program.CurPublisher.Connection.CreateCommand();
            SQLiteCommand cmdCount = Program.CurPublisher.Connection.CreateCommand();
            string sql = "select sales.*, authors.name as authorName, titles.name as titleName, vendors.name as vendorName from sales " +
                "INNER JOIN titles on titles.id=" + TitleIdField + " " +
                "JOIN authors ON authors.id=" + AuthorIdField + " " +
                "JOIN vendors ON vendors.id=" + VendorIdField + " ";
            // Because the joins match the row query, the count matches the number of rows the
            // reader will return and serves as the progress total.
            string countsql = "select count(*) from sales " +
                "INNER JOIN titles on titles.id=" + TitleIdField + " " +
                "JOIN authors ON authors.id=" + AuthorIdField + " " +
                "JOIN vendors ON vendors.id=" + VendorIdField + " ";
            string orderBy = "order by date";
            string where = BuildWhereClause();
            // The WHERE clause goes before ORDER BY in the row query; the count query gets the
            // same clause with no ordering.
            sql += where + orderBy;
            countsql += where;
            Program.WriteDebug(sql);
            cmdDetailReport.CommandText = sql;
            cmdCount.CommandText = countsql;
            // Each SQLiteCommand has its own parameter collection, so parameters are added to both
            // commands separately.
            AddWhereClauseParameters(cmdDetailReport, sql);
            AddWhereClauseParameters(cmdCount, countsql);
            SQLiteDataReader rdr = null;
            // -1 means not yet resolved; the column ordinals are looked up once, on the first row
            // read.
            int iTitle = -1, iVendor = -1, iDate = -1, iAuthor = -1, iId = -1, iVendorTitleID = -1;
            int iISBN = -1, iFormat = -1, iRoyaltyRate = -1, iNetIncome = -1, iUnitsSold = -1, iUnitsReturned = -1, iNetUnitsSold = -1, iCurrency = -1;
            int iTransType = -1;
            // Grouping is copied aside and removed before the rows change. It is re-added after
            // the new rows are in place, so the user's grouping survives the refresh.
            GroupDescriptorCollection groups = new GroupDescriptorCollection();
            foreach (GroupDescriptor gd in radGridView1.GroupDescriptors)
                groups.Add(gd);
            radGridView1.GroupDescriptors.Clear();
            int count = 0;
            int expectedCount = 0;
            // `DeferRefresh` suspends grid updates until the using block ends, so clearing the
            // rows triggers one refresh.
            using (radGridView1.DeferRefresh()) {
                radGridView1.Rows.Clear();
            }
            Application.DoEvents();
            // Rows are collected here and added with a single AddRange after the reader closes,
            // rather than one at a time.
            List<GridViewRowInfo> rows = new List<GridViewRowInfo>();
            try {
                System.DateTime countStart = System.DateTime.Now;
                // ExecuteScalar returns the count as an object; Convert.ToInt32 turns it into an
                // int. With 0 matching rows the loop below never runs.
                expectedCount = Convert.ToInt32(cmdCount.ExecuteScalar());
                System.DateTime countEnd = System.DateTime.Now;
                Program.WriteDebug((countEnd - countStart).ToString());
                rdr = cmdDetailReport.ExecuteReader();
                using (radGridView1.DeferRefresh()) {
                    radGridView1.Rows.Clear();
                    while (rdr.Read()) {
                        count++;
                        Program.MainForm.UpdateProgress(count, expectedCount, 1000);
                        // The negative `iTitle` acts as the first-row flag that triggers the
                        // ordinal lookup.
                        if (iTitle < 0) {
                            iTitle = rdr.GetOrdinal("titleName");
                            iVendor = rdr.GetOrdinal("vendorName");
                            iDate = rdr.GetOrdinal("date");
                            iAuthor = rdr.GetOrdinal("authorName");
                            iId = rdr.GetOrdinal("id");
                            iVendorTitleID = rdr.GetOrdinal("vbid");
                            iISBN = rdr.GetOrdinal("isbn");
                            iFormat = rdr.GetOrdinal("format_id");
                            iRoyaltyRate = rdr.GetOrdinal("royalty_rate");
                            iNetIncome = rdr.GetOrdinal("net_income");
                            iUnitsSold = rdr.GetOrdinal("units_sold");
                            iUnitsReturned = rdr.GetOrdinal("units_returned");
                            iNetUnitsSold = rdr.GetOrdinal("net_units_sold");
                            iCurrency = rdr.GetOrdinal("income_currency");
                            iTransType = rdr.GetOrdinal("trans_type");
                        }
                        int id = rdr.GetInt32(iId);
                        int unitsSold = rdr.GetInt32(iUnitsSold);
                        int unitsReturned = rdr.GetInt32(iUnitsReturned);
                        string transactionType = rdr.GetString(iRoyaltyRate);
                        float netIncome = rdr.GetFloat(iNetIncome);
                        transactionType = getTransTypeString(transactionType, netIncome, unitsSold, unitsReturned);

                        // Created against the master view, so the row already has cells for every
                        // column that `SetupDetailReport` added.
                        GridViewDataRowInfo row = new GridViewDataRowInfo(radGridView1.MasterView);
                        row.Cells[csAuthor].Value = rdr.GetString(iAuthor);
                        row.Cells[csTitle].Value = rdr.GetString(iTitle);
                        row.Cells[csVendor].Value = rdr.GetString(iVendor);
                        row.Cells[csVendorTitleId].Value = rdr.GetString(iVendorTitleID);
                        row.Cells["ISBN"].Value = rdr.GetString(iISBN);
                        // Format name is looked up by format_id. An id missing from `EditionTypes`
                        // throws, which ends the loop through the catch below; rows read before
                        // that still get added.
                        row.Cells["Format"].Value = Program.CurPublisher.EditionTypes[rdr.GetInt32(iFormat)];
                        row.Cells["Date"].Value = rdr.GetDateTime(iDate);
                        row.Cells["Units Sold"].Value = rdr.GetInt32(iUnitsSold);
                        row.Cells["Units Refunded"].Value = rdr.GetInt32(iUnitsReturned);
                        row.Cells["Net Units Sold"].Value = rdr.GetInt32(iNetUnitsSold);
                        row.Cells["Net Income"].Value = netIncome;
                        row.Cells[csCurrency].Value = rdr.GetString(iCurrency);
                        row.Cells["Trans. Type"].Value = rdr.GetString(iTransType);
                        row.Cells["ID"].Value = id;
                        // The sales id is kept both in the hidden ID cell and in the row Tag.
                        row.Tag = id;
                        rows.Add(row);
                    }
                }
            } catch (Exception ex) {
                // The SQL text is passed along with the exception for reporting. Any rows already
                // collected are kept and still added after the finally block.
                Program.HandleException(ex, sql);
            } finally {
                // Runs whether or not the query failed, so the reader is closed and both commands
                // are disposed.
                if (rdr != null)
                    rdr.Close();
                cmdDetailReport.Dispose();
                cmdCount.Dispose();
            }
            // Adds all collected rows in one call, after the reader is closed and outside the
            // deferred-refresh blocks.
            radGridView1.Rows.AddRange(rows.ToArray());
            System.DateTime reportEnd = System.DateTime.Now;
            foreach (GroupDescriptor gd in groups)
                radGridView1.GroupDescriptors.Add(gd);
            // Logs the total report time, measured from method entry to after the rows are added.
            Program.WriteDebug((reportEnd - reportStart).ToString());
            // Ends the progress display that `UpdateProgress` advanced during the read loop.
            Program.MainForm.EndProgress();
        }
    }
}
