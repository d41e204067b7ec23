namespace TrackerBox
{
    partial class ReportView
    {
        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.Windows.Forms.DataVisualization.Charting.ChartArea chartArea1 = new System.Windows.Forms.DataVisualization.Charting.ChartArea();
            System.Windows.Forms.DataVisualization.Charting.Legend legend1 = new System.Windows.Forms.DataVisualization.Charting.Legend();
            this.radSplitContainer1 = new Telerik.WinControls.UI.RadSplitContainer();
            this.splitPanel1 = new Telerik.WinControls.UI.SplitPanel();
            this.splitPanel2 = new Telerik.WinControls.UI.SplitPanel();
            this.pnlFilters = new Telerik.WinControls.UI.RadScrollablePanel();
            this.pnlFilterTemplate = new Telerik.WinControls.UI.RadPanel();
            this.lstSavedFilters = new Telerik.WinControls.UI.RadDropDownList();
            this.btnSaveFilter = new Telerik.WinControls.UI.RadButton();
            this.btnTrashFilter = new Telerik.WinControls.UI.RadButton();
            this.radMenu1 = new Telerik.WinControls.UI.RadDropDownMenu();
            this.mnuFilters = new Telerik.WinControls.UI.RadMenuItem();
            this.mnuSaveFilter = new Telerik.WinControls.UI.RadMenuItem();
            this.mnuRemoveFilter = new Telerik.WinControls.UI.RadMenuItem();
            this.pnlDates = new Telerik.WinControls.UI.RadCollapsiblePanel();
            this.listDateRange = new Telerik.WinControls.UI.RadDropDownList();
            this.chkStartDate = new Telerik.WinControls.UI.RadCheckBox();
            this.dtStartDate = new Telerik.WinControls.UI.RadDateTimePicker();
            this.chkEndDate = new Telerik.WinControls.UI.RadCheckBox();
            this.dtEndDate = new Telerik.WinControls.UI.RadDateTimePicker();
            this.pnlTitles = new Telerik.WinControls.UI.RadCollapsiblePanel();
            this.lstTitle = new Telerik.WinControls.UI.RadListControl();
            this.pnlAuthors = new Telerik.WinControls.UI.RadCollapsiblePanel();
            this.lstAuthor = new Telerik.WinControls.UI.RadListControl();
            this.pnlVendors = new Telerik.WinControls.UI.RadCollapsiblePanel();
            this.lstVendor = new Telerik.WinControls.UI.RadListControl();
            this.pnlFormats = new Telerik.WinControls.UI.RadCollapsiblePanel();
            this.lstFormats = new Telerik.WinControls.UI.RadListControl();
            this.pnlCurrency = new Telerik.WinControls.UI.RadCollapsiblePanel();
            this.lstCurrency = new Telerik.WinControls.UI.RadListControl();
            this.pnlTransactionType = new Telerik.WinControls.UI.RadCollapsiblePanel();
            this.lstTransactionType = new Telerik.WinControls.UI.RadListControl();
            this.pnlOptions = new Telerik.WinControls.UI.RadCollapsiblePanel();
            this.chkDisplayAlias = new Telerik.WinControls.UI.RadCheckBox();
            this.chkAuthorAlias = new Telerik.WinControls.UI.RadCheckBox();
            this.chkVendorAlias = new Telerik.WinControls.UI.RadCheckBox();
            this.chkAutoExpandGroups = new Telerik.WinControls.UI.RadCheckBox();
            this.chkIncludeFreeSales = new Telerik.WinControls.UI.RadCheckBox();
            this.tabView = new Telerik.WinControls.UI.RadPageView();
            this.pageChart = new Telerik.WinControls.UI.RadPageViewPage();
            this.chart1 = new System.Windows.Forms.DataVisualization.Charting.Chart();
            this.radCommandBar1 = new Telerik.WinControls.UI.RadCommandBar();
            this.commandBarRowElement1 = new Telerik.WinControls.UI.CommandBarRowElement();
            this.commandBarStripElement1 = new Telerik.WinControls.UI.CommandBarStripElement();
            this.btnPreviousPage = new Telerik.WinControls.UI.CommandBarButton();
            this.btnNextPage = new Telerik.WinControls.UI.CommandBarButton();
            this.pageData = new Telerik.WinControls.UI.RadPageViewPage();
            this.radGridView1 = new Telerik.WinControls.UI.RadGridView();
            this.radContextMenuManager1 = new Telerik.WinControls.UI.RadContextMenuManager();
            this.radContextMenu1 = new Telerik.WinControls.UI.RadContextMenu(this.components);
            this.miEditRecord = new Telerik.WinControls.UI.RadMenuItem();
            this.miDeleteRecord = new Telerik.WinControls.UI.RadMenuItem();
            this.radPanel1 = new Telerik.WinControls.UI.RadPanel();
            this.btnRefresh = new Telerik.WinControls.UI.RadButton();
            this.btnSave = new Telerik.WinControls.UI.RadSplitButton();
            this.miSaveXLS = new Telerik.WinControls.UI.RadMenuItem();
            this.miSaveXLSX = new Telerik.WinControls.UI.RadMenuItem();
            this.miSaveCSV = new Telerik.WinControls.UI.RadMenuItem();
            this.miSavePDF = new Telerik.WinControls.UI.RadMenuItem();
            this.miSaveHTML = new Telerik.WinControls.UI.RadMenuItem();
            this.btnPrintGrid = new Telerik.WinControls.UI.RadButton();
            this.radOffice2007ScreenTipElement1 = new Telerik.WinControls.UI.RadOffice2007ScreenTipElement();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.printDocument1 = new System.Drawing.Printing.PrintDocument();
            ((System.ComponentModel.ISupportInitialize)(this.chart1)).BeginInit();
            this.SuspendLayout();
            // 
            // radSplitContainer1: filters on the left, the report on the right
            // 
            this.radSplitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.radSplitContainer1.Name = "radSplitContainer1";
            this.radSplitContainer1.Size = new System.Drawing.Size(1000, 600);
            this.radSplitContainer1.SplitterDistance = 240;
            this.radSplitContainer1.FixedPanel = System.Windows.Forms.FixedPanel.Panel1;
            this.radSplitContainer1.AddSplitPanels(this.splitPanel1, this.splitPanel2);
            this.splitPanel1.Name = "splitPanel1";
            this.splitPanel1.Controls.Add(this.pnlFilters);
            this.splitPanel2.Name = "splitPanel2";
            this.splitPanel2.Controls.Add(this.tabView);
            this.splitPanel2.Controls.Add(this.radPanel1);
            // 
            // pnlFilters: the filter panels, stacked from the top
            // 
            this.pnlFilters.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlFilters.Name = "pnlFilters";
            this.pnlFilters.PanelContainer.Controls.Add(this.pnlOptions);
            this.pnlFilters.PanelContainer.Controls.Add(this.pnlTransactionType);
            this.pnlFilters.PanelContainer.Controls.Add(this.pnlCurrency);
            this.pnlFilters.PanelContainer.Controls.Add(this.pnlFormats);
            this.pnlFilters.PanelContainer.Controls.Add(this.pnlVendors);
            this.pnlFilters.PanelContainer.Controls.Add(this.pnlAuthors);
            this.pnlFilters.PanelContainer.Controls.Add(this.pnlTitles);
            this.pnlFilters.PanelContainer.Controls.Add(this.pnlDates);
            this.pnlFilters.PanelContainer.Controls.Add(this.pnlFilterTemplate);
            // 
            // pnlFilterTemplate: saved filters
            // 
            this.pnlFilterTemplate.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlFilterTemplate.Name = "pnlFilterTemplate";
            this.pnlFilterTemplate.Size = new System.Drawing.Size(220, 34);
            this.pnlFilterTemplate.Visible = false;
            this.pnlFilterTemplate.Controls.Add(this.lstSavedFilters);
            this.pnlFilterTemplate.Controls.Add(this.btnSaveFilter);
            this.pnlFilterTemplate.Controls.Add(this.btnTrashFilter);
            this.pnlFilterTemplate.ContextMenuStrip = this.radMenu1;
            this.lstSavedFilters.DropDownStyle = Telerik.WinControls.RadDropDownStyle.DropDown;
            this.lstSavedFilters.Location = new System.Drawing.Point(4, 6);
            this.lstSavedFilters.Name = "lstSavedFilters";
            this.lstSavedFilters.Size = new System.Drawing.Size(140, 22);
            this.lstSavedFilters.SelectedIndexChanged += new Telerik.WinControls.UI.Data.PositionChangedEventHandler(this.lstSavedFilters_SelectedIndexChanged);
            this.lstSavedFilters.TextChanged += new System.EventHandler(this.lstSavedFilters_TextChanged);
            this.btnSaveFilter.Location = new System.Drawing.Point(148, 5);
            this.btnSaveFilter.Name = "btnSaveFilter";
            this.btnSaveFilter.Size = new System.Drawing.Size(40, 24);
            this.btnSaveFilter.Text = "Save";
            this.btnSaveFilter.Click += new System.EventHandler(this.mnuFilterSave_Click);
            this.btnTrashFilter.Location = new System.Drawing.Point(190, 5);
            this.btnTrashFilter.Name = "btnTrashFilter";
            this.btnTrashFilter.Size = new System.Drawing.Size(28, 24);
            this.btnTrashFilter.Text = "X";
            this.btnTrashFilter.Click += new System.EventHandler(this.mnuFilterRemove_Click);
            this.radMenu1.Name = "radMenu1";
            this.radMenu1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] { this.mnuFilters });
            this.mnuFilters.Name = "mnuFilters";
            this.mnuFilters.Text = "Filter Sets";
            this.mnuFilters.Items.AddRange(new System.Windows.Forms.ToolStripItem[] { this.mnuSaveFilter, this.mnuRemoveFilter });
            this.mnuSaveFilter.Name = "mnuSaveFilter";
            this.mnuSaveFilter.Text = "Save Filter Set";
            this.mnuSaveFilter.Click += new System.EventHandler(this.mnuFilterSave_Click);
            this.mnuRemoveFilter.Name = "mnuRemoveFilter";
            this.mnuRemoveFilter.Text = "Remove Filter Set";
            this.mnuRemoveFilter.Click += new System.EventHandler(this.mnuFilterRemove_Click);
            // 
            // pnlDates: the date range, where index 6 is the custom range
            // 
            this.pnlDates.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlDates.HeaderText = "Dates";
            this.pnlDates.Name = "pnlDates";
            this.pnlDates.PanelContainer.Controls.Add(this.listDateRange);
            this.pnlDates.PanelContainer.Controls.Add(this.chkStartDate);
            this.pnlDates.PanelContainer.Controls.Add(this.dtStartDate);
            this.pnlDates.PanelContainer.Controls.Add(this.chkEndDate);
            this.pnlDates.PanelContainer.Controls.Add(this.dtEndDate);
            this.listDateRange.DropDownStyle = Telerik.WinControls.RadDropDownStyle.DropDownList;
            this.listDateRange.Items.AddRange(
                new Telerik.WinControls.UI.RadListDataItem("All Time") { Selected = true },
                new Telerik.WinControls.UI.RadListDataItem("This Year"),
                new Telerik.WinControls.UI.RadListDataItem("Last Year"),
                new Telerik.WinControls.UI.RadListDataItem("Past 12 Months"),
                new Telerik.WinControls.UI.RadListDataItem("Past 6 Months"),
                new Telerik.WinControls.UI.RadListDataItem("Last Month"),
                new Telerik.WinControls.UI.RadListDataItem("Custom Range"));
            this.listDateRange.Location = new System.Drawing.Point(6, 6);
            this.listDateRange.Name = "listDateRange";
            this.listDateRange.Size = new System.Drawing.Size(200, 22);
            this.listDateRange.SelectedIndexChanged += new Telerik.WinControls.UI.Data.PositionChangedEventHandler(this.listDateRange_SelectedIndexChanged);
            this.chkStartDate.Location = new System.Drawing.Point(6, 40);
            this.chkStartDate.Name = "chkStartDate";
            this.chkStartDate.Text = "From";
            this.chkStartDate.ToggleStateChanged += new Telerik.WinControls.UI.StateChangedEventHandler(this.chkStartDate_ToggleStateChanged);
            this.dtStartDate.Enabled = false;
            this.dtStartDate.Format = System.Windows.Forms.DateTimePickerFormat.Short;
            this.dtStartDate.Location = new System.Drawing.Point(66, 38);
            this.dtStartDate.Name = "dtStartDate";
            this.dtStartDate.Size = new System.Drawing.Size(140, 22);
            this.dtStartDate.ValueChanged += new System.EventHandler(this.dtStartDate_ValueChanged);
            this.chkEndDate.Location = new System.Drawing.Point(6, 72);
            this.chkEndDate.Name = "chkEndDate";
            this.chkEndDate.Text = "To";
            this.chkEndDate.ToggleStateChanged += new Telerik.WinControls.UI.StateChangedEventHandler(this.chkEndDate_ToggleStateChanged);
            this.dtEndDate.Enabled = false;
            this.dtEndDate.Format = System.Windows.Forms.DateTimePickerFormat.Short;
            this.dtEndDate.Location = new System.Drawing.Point(66, 70);
            this.dtEndDate.Name = "dtEndDate";
            this.dtEndDate.Size = new System.Drawing.Size(140, 22);
            this.dtEndDate.ValueChanged += new System.EventHandler(this.dtEndDate_ValueChanged);
            // 
            // the list filters: item 0 of each list is its "Any" entry
            // 
            this.pnlTitles.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlTitles.HeaderText = "Titles";
            this.pnlTitles.Name = "pnlTitles";
            this.pnlTitles.PanelContainer.Controls.Add(this.lstTitle);
            this.lstTitle.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lstTitle.Name = "lstTitle";
            this.lstTitle.SelectionMode = System.Windows.Forms.SelectionMode.MultiSimple;
            this.lstTitle.SelectedIndexChanged += new Telerik.WinControls.UI.Data.PositionChangedEventHandler(this.lstTitle_SelectedIndexChanged);
            this.lstTitle.SelectedItemsChanged += new Telerik.WinControls.Data.NotifyCollectionChangedEventHandler(this.lstTitle_SelectedItemsChanged);
            this.lstTitle.MouseUp += new System.Windows.Forms.MouseEventHandler(this.lst_MouseUp);
            this.pnlAuthors.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlAuthors.HeaderText = "Authors";
            this.pnlAuthors.Name = "pnlAuthors";
            this.pnlAuthors.PanelContainer.Controls.Add(this.lstAuthor);
            this.lstAuthor.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lstAuthor.Name = "lstAuthor";
            this.lstAuthor.SelectionMode = System.Windows.Forms.SelectionMode.MultiSimple;
            this.lstAuthor.SelectedIndexChanged += new Telerik.WinControls.UI.Data.PositionChangedEventHandler(this.lstAuthor_SelectedIndexChanged);
            this.lstAuthor.SelectedItemsChanged += new Telerik.WinControls.Data.NotifyCollectionChangedEventHandler(this.lstAuthor_SelectedItemsChanged);
            this.lstAuthor.MouseUp += new System.Windows.Forms.MouseEventHandler(this.lstAuthor_MouseUp);
            this.pnlVendors.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlVendors.HeaderText = "Vendors";
            this.pnlVendors.Name = "pnlVendors";
            this.pnlVendors.PanelContainer.Controls.Add(this.lstVendor);
            this.lstVendor.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lstVendor.Name = "lstVendor";
            this.lstVendor.SelectionMode = System.Windows.Forms.SelectionMode.MultiSimple;
            this.lstVendor.SelectedIndexChanged += new Telerik.WinControls.UI.Data.PositionChangedEventHandler(this.lstVendor_SelectedIndexChanged);
            this.lstVendor.SelectedItemsChanged += new Telerik.WinControls.Data.NotifyCollectionChangedEventHandler(this.lstVendor_SelectedItemsChanged);
            this.lstVendor.MouseUp += new System.Windows.Forms.MouseEventHandler(this.lst_MouseUp);
            this.pnlFormats.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlFormats.HeaderText = "Formats";
            this.pnlFormats.Name = "pnlFormats";
            this.pnlFormats.PanelContainer.Controls.Add(this.lstFormats);
            this.lstFormats.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lstFormats.Name = "lstFormats";
            this.lstFormats.SelectionMode = System.Windows.Forms.SelectionMode.MultiSimple;
            this.lstFormats.SelectedIndexChanged += new Telerik.WinControls.UI.Data.PositionChangedEventHandler(this.lstFormats_SelectedIndexChanged);
            this.lstFormats.SelectedItemsChanged += new Telerik.WinControls.Data.NotifyCollectionChangedEventHandler(this.lstFormats_SelectedItemsChanged);
            this.lstFormats.MouseUp += new System.Windows.Forms.MouseEventHandler(this.lstFormats_MouseUp);
            this.pnlCurrency.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlCurrency.HeaderText = "Currencies";
            this.pnlCurrency.Name = "pnlCurrency";
            this.pnlCurrency.PanelContainer.Controls.Add(this.lstCurrency);
            this.lstCurrency.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lstCurrency.Name = "lstCurrency";
            this.lstCurrency.SelectionMode = System.Windows.Forms.SelectionMode.MultiSimple;
            this.lstCurrency.SelectedIndexChanged += new Telerik.WinControls.UI.Data.PositionChangedEventHandler(this.lstCurrency_SelectedIndexChanged);
            this.lstCurrency.SelectedItemsChanged += new Telerik.WinControls.Data.NotifyCollectionChangedEventHandler(this.lstCurrency_SelectedItemsChanged);
            this.lstCurrency.MouseUp += new System.Windows.Forms.MouseEventHandler(this.lstCurrency_MouseUp);
            // 
            // pnlTransactionType: items in the order BuildWhereClause reads them
            // 
            this.pnlTransactionType.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlTransactionType.HeaderText = "Transaction Types";
            this.pnlTransactionType.Name = "pnlTransactionType";
            this.pnlTransactionType.Height = 150;
            this.pnlTransactionType.PanelContainer.Controls.Add(this.lstTransactionType);
            this.lstTransactionType.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lstTransactionType.Items.AddRange(
                new Telerik.WinControls.UI.RadListDataItem("All"),
                new Telerik.WinControls.UI.RadListDataItem("Sales"),
                new Telerik.WinControls.UI.RadListDataItem("Borrows"),
                new Telerik.WinControls.UI.RadListDataItem("Pages Read"),
                new Telerik.WinControls.UI.RadListDataItem("Bounties"),
                new Telerik.WinControls.UI.RadListDataItem("Free"));
            this.lstTransactionType.Name = "lstTransactionType";
            this.lstTransactionType.SelectionMode = System.Windows.Forms.SelectionMode.MultiSimple;
            this.lstTransactionType.SelectedIndexChanged += new Telerik.WinControls.UI.Data.PositionChangedEventHandler(this.lstTransactionType_SelectedIndexChanged);
            this.lstTransactionType.SelectedItemsChanged += new Telerik.WinControls.Data.NotifyCollectionChangedEventHandler(this.lstTransactionType_SelectedItemsChanged);
            this.lstTransactionType.MouseUp += new System.Windows.Forms.MouseEventHandler(this.lstTransactionType_MouseUp);
            // 
            // pnlOptions
            // 
            this.pnlOptions.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlOptions.HeaderText = "Options";
            this.pnlOptions.Name = "pnlOptions";
            this.pnlOptions.PanelContainer.Controls.Add(this.chkDisplayAlias);
            this.pnlOptions.PanelContainer.Controls.Add(this.chkAuthorAlias);
            this.pnlOptions.PanelContainer.Controls.Add(this.chkVendorAlias);
            this.pnlOptions.PanelContainer.Controls.Add(this.chkAutoExpandGroups);
            this.pnlOptions.PanelContainer.Controls.Add(this.chkIncludeFreeSales);
            this.chkDisplayAlias.Location = new System.Drawing.Point(6, 6);
            this.chkDisplayAlias.Name = "chkDisplayAlias";
            this.chkDisplayAlias.Text = "Use Title Aliases";
            this.chkDisplayAlias.ToggleStateChanged += new Telerik.WinControls.UI.StateChangedEventHandler(this.chkDisplayAlias_ToggleStateChanged);
            this.chkAuthorAlias.Location = new System.Drawing.Point(6, 30);
            this.chkAuthorAlias.Name = "chkAuthorAlias";
            this.chkAuthorAlias.Text = "Use Author Aliases";
            this.chkAuthorAlias.ToggleStateChanged += new Telerik.WinControls.UI.StateChangedEventHandler(this.chkAuthorAlias_ToggleStateChanged);
            this.chkVendorAlias.Location = new System.Drawing.Point(6, 54);
            this.chkVendorAlias.Name = "chkVendorAlias";
            this.chkVendorAlias.Text = "Combine Related Vendors";
            this.chkVendorAlias.ToggleStateChanged += new Telerik.WinControls.UI.StateChangedEventHandler(this.chkVendorAlias_ToggleStateChanged);
            this.chkAutoExpandGroups.Location = new System.Drawing.Point(6, 78);
            this.chkAutoExpandGroups.Name = "chkAutoExpandGroups";
            this.chkAutoExpandGroups.Text = "Auto-Expand Groups";
            this.chkAutoExpandGroups.ToggleStateChanged += new Telerik.WinControls.UI.StateChangedEventHandler(this.chkAutoExpandGroups_ToggleStateChanged);
            this.chkIncludeFreeSales.Location = new System.Drawing.Point(6, 102);
            this.chkIncludeFreeSales.Name = "chkIncludeFreeSales";
            this.chkIncludeFreeSales.Text = "Include Free Sales";
            this.chkIncludeFreeSales.ToggleStateChanged += new Telerik.WinControls.UI.StateChangedEventHandler(this.chkIncludeFreeSales_ToggleStateChanged);
            // 
            // tabView: the chart page and the grid page
            // 
            this.tabView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabView.Name = "tabView";
            this.tabView.Controls.Add(this.pageChart);
            this.tabView.Controls.Add(this.pageData);
            this.pageChart.Name = "pageChart";
            this.pageChart.Text = "Chart";
            this.pageChart.Controls.Add(this.chart1);
            this.pageChart.Controls.Add(this.radCommandBar1);
            chartArea1.Name = "ChartArea1";
            this.chart1.ChartAreas.Add(chartArea1);
            legend1.Name = "Legend1";
            this.chart1.Legends.Add(legend1);
            this.chart1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.chart1.Name = "chart1";
            this.printDocument1.PrintPage += new System.Drawing.Printing.PrintPageEventHandler(this.printDocument1_PrintPage);
            // 
            // radCommandBar1: previous and next chart page
            // 
            this.radCommandBar1.Dock = System.Windows.Forms.DockStyle.Top;
            this.radCommandBar1.Name = "radCommandBar1";
            this.radCommandBar1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] { this.btnPreviousPage, this.btnNextPage });
            this.commandBarRowElement1.Name = "commandBarRowElement1";
            this.commandBarStripElement1.Name = "commandBarStripElement1";
            this.btnPreviousPage.Name = "btnPreviousPage";
            this.btnPreviousPage.Text = "< Previous";
            this.btnPreviousPage.Click += new System.EventHandler(this.btnPreviousPage_Click);
            this.btnNextPage.Name = "btnNextPage";
            this.btnNextPage.Text = "Next >";
            this.btnNextPage.Click += new System.EventHandler(this.btnNextPage_Click);
            this.pageData.Name = "pageData";
            this.pageData.Text = "Data";
            this.pageData.Controls.Add(this.radGridView1);
            // 
            // radGridView1, with the edit and delete menu of the Detail report
            // 
            this.radGridView1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.radGridView1.Name = "radGridView1";
            this.radGridView1.ViewCellFormatting += new Telerik.WinControls.UI.CellFormattingEventHandler(this.radGridView1_ViewCellFormatting);
            this.radGridView1.ContextMenuOpening += new Telerik.WinControls.UI.ContextMenuOpeningEventHandler(this.radGridView1_ContextMenuOpening);
            this.radGridView1.GroupByChanging += new Telerik.WinControls.UI.GridViewCollectionChangingEventHandler(this.radGridView1_GroupByChanging);
            this.radContextMenuManager1.SetRadContextMenu(this.radGridView1, this.radContextMenu1);
            this.radContextMenu1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] { this.miEditRecord, this.miDeleteRecord });
            this.radContextMenu1.DropDownOpening += new System.ComponentModel.CancelEventHandler(this.radContextMenu1_DropDownOpening);
            this.miEditRecord.Name = "miEditRecord";
            this.miEditRecord.Text = "Edit Record";
            this.miEditRecord.Click += new System.EventHandler(this.miEditRecord_Click);
            this.miDeleteRecord.Name = "miDeleteRecord";
            this.miDeleteRecord.Text = "Delete Record(s)";
            this.miDeleteRecord.Click += new System.EventHandler(this.miDeleteRecord_Click);
            // 
            // radPanel1: refresh, export and print
            // 
            this.radPanel1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.radPanel1.Name = "radPanel1";
            this.radPanel1.Size = new System.Drawing.Size(600, 34);
            this.radPanel1.Controls.Add(this.btnRefresh);
            this.radPanel1.Controls.Add(this.btnSave);
            this.radPanel1.Controls.Add(this.btnPrintGrid);
            this.btnRefresh.Location = new System.Drawing.Point(4, 5);
            this.btnRefresh.Name = "btnRefresh";
            this.btnRefresh.Size = new System.Drawing.Size(70, 24);
            this.btnRefresh.Text = "Refresh";
            this.btnRefresh.Click += new System.EventHandler(this.btnRefresh_Click);
            this.btnSave.Location = new System.Drawing.Point(80, 3);
            this.btnSave.Name = "btnSave";
            this.btnSave.Size = new System.Drawing.Size(90, 28);
            this.btnSave.Text = "Save";
            this.btnSave.Items.AddRange(new System.Windows.Forms.ToolStripItem[] { this.miSaveXLS, this.miSaveXLSX, this.miSaveCSV, this.miSavePDF, this.miSaveHTML });
            this.btnSave.DefaultItem = this.miSaveXLSX;
            this.miSaveXLS.Name = "miSaveXLS";
            this.miSaveXLS.Text = "Excel (XLS)";
            this.miSaveXLS.Click += new System.EventHandler(this.miSaveXLS_Click);
            this.miSaveXLSX.Name = "miSaveXLSX";
            this.miSaveXLSX.Text = "Excel (XLSX)";
            this.miSaveXLSX.Click += new System.EventHandler(this.miSaveXLSX_Click);
            this.miSaveCSV.Name = "miSaveCSV";
            this.miSaveCSV.Text = "CSV";
            this.miSaveCSV.Click += new System.EventHandler(this.miSaveCSV_Click);
            this.miSavePDF.Name = "miSavePDF";
            this.miSavePDF.Text = "PDF";
            this.miSavePDF.Click += new System.EventHandler(this.miSavePDF_Click);
            this.miSaveHTML.Name = "miSaveHTML";
            this.miSaveHTML.Text = "HTML";
            this.miSaveHTML.Click += new System.EventHandler(this.miSaveHTML_Click);
            this.btnPrintGrid.Location = new System.Drawing.Point(176, 5);
            this.btnPrintGrid.Name = "btnPrintGrid";
            this.btnPrintGrid.Size = new System.Drawing.Size(70, 24);
            this.btnPrintGrid.Text = "Print";
            this.btnPrintGrid.Click += new System.EventHandler(this.btnPrintGrid_Click);
            // 
            // ReportView
            // 
            this.Controls.Add(this.radSplitContainer1);
            this.Name = "ReportView";
            this.Size = new System.Drawing.Size(1000, 600);
            ((System.ComponentModel.ISupportInitialize)(this.chart1)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion
    }
}
