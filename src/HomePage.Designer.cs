namespace TrackerBox
{
    partial class HomePage
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            Telerik.WinControls.UI.RadCheckedListDataItem radListDataItem6 = new Telerik.WinControls.UI.RadCheckedListDataItem();
            Telerik.WinControls.UI.RadCheckedListDataItem radListDataItem7 = new Telerik.WinControls.UI.RadCheckedListDataItem();
            Telerik.WinControls.UI.RadCheckedListDataItem radListDataItem8 = new Telerik.WinControls.UI.RadCheckedListDataItem();
            Telerik.WinControls.UI.RadCheckedListDataItem radListDataItem9 = new Telerik.WinControls.UI.RadCheckedListDataItem();
            Telerik.WinControls.UI.RadCheckedListDataItem radListDataItem10 = new Telerik.WinControls.UI.RadCheckedListDataItem();
            System.Windows.Forms.DataVisualization.Charting.ChartArea chartArea2 = new System.Windows.Forms.DataVisualization.Charting.ChartArea();
            System.Windows.Forms.DataVisualization.Charting.Legend legend2 = new System.Windows.Forms.DataVisualization.Charting.Legend();
            System.Windows.Forms.DataVisualization.Charting.Series series2 = new System.Windows.Forms.DataVisualization.Charting.Series();
            System.Windows.Forms.DataVisualization.Charting.Title title2 = new System.Windows.Forms.DataVisualization.Charting.Title();
            Telerik.WinControls.UI.RadListDataItem radListDataItem11 = new Telerik.WinControls.UI.RadListDataItem();
            Telerik.WinControls.UI.RadListDataItem radListDataItem12 = new Telerik.WinControls.UI.RadListDataItem();
            Telerik.WinControls.UI.RadListDataItem radListDataItem13 = new Telerik.WinControls.UI.RadListDataItem();
            Telerik.WinControls.UI.RadListDataItem radListDataItem14 = new Telerik.WinControls.UI.RadListDataItem();
            Telerik.WinControls.UI.RadListDataItem radListDataItem15 = new Telerik.WinControls.UI.RadListDataItem();
            Telerik.WinControls.UI.RadListDataItem radListDataItem16 = new Telerik.WinControls.UI.RadListDataItem();
            System.Windows.Forms.DataVisualization.Charting.ChartArea chartArea4 = new System.Windows.Forms.DataVisualization.Charting.ChartArea();
            System.Windows.Forms.DataVisualization.Charting.Legend legend4 = new System.Windows.Forms.DataVisualization.Charting.Legend();
            System.Windows.Forms.DataVisualization.Charting.Series series4 = new System.Windows.Forms.DataVisualization.Charting.Series();
            System.Windows.Forms.DataVisualization.Charting.Title title4 = new System.Windows.Forms.DataVisualization.Charting.Title();
            System.Windows.Forms.DataVisualization.Charting.ChartArea chartArea3 = new System.Windows.Forms.DataVisualization.Charting.ChartArea();
            System.Windows.Forms.DataVisualization.Charting.Legend legend3 = new System.Windows.Forms.DataVisualization.Charting.Legend();
            System.Windows.Forms.DataVisualization.Charting.Series series3 = new System.Windows.Forms.DataVisualization.Charting.Series();
            System.Windows.Forms.DataVisualization.Charting.Title title3 = new System.Windows.Forms.DataVisualization.Charting.Title();
            this.radScrollablePanel1 = new Telerik.WinControls.UI.RadScrollablePanel();
            this.lstTransactionType = new Telerik.WinControls.UI.RadCheckedDropDownList();
            this.chartSalesTrend = new System.Windows.Forms.DataVisualization.Charting.Chart();
            this.listDateRange = new Telerik.WinControls.UI.RadDropDownList();
            this.chartTopVendors = new System.Windows.Forms.DataVisualization.Charting.Chart();
            this.radContextMenuManager1 = new Telerik.WinControls.UI.RadContextMenuManager();
            this.contextMenuVendors = new Telerik.WinControls.UI.RadContextMenu(this.components);
            this.miCombineRelatedVendors = new Telerik.WinControls.UI.RadMenuItem();
            this.chartTopTenSales = new System.Windows.Forms.DataVisualization.Charting.Chart();
            ((System.ComponentModel.ISupportInitialize)(this.radScrollablePanel1)).BeginInit();
            this.radScrollablePanel1.PanelContainer.SuspendLayout();
            this.radScrollablePanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.lstTransactionType)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.chartSalesTrend)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.listDateRange)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.chartTopVendors)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.chartTopTenSales)).BeginInit();
            this.SuspendLayout();
            // 
            // radScrollablePanel1
            // 
            this.radScrollablePanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.radScrollablePanel1.Location = new System.Drawing.Point(0, 0);
            this.radScrollablePanel1.Name = "radScrollablePanel1";
            // 
            // radScrollablePanel1.PanelContainer
            // 
            this.radScrollablePanel1.PanelContainer.Controls.Add(this.lstTransactionType);
            this.radScrollablePanel1.PanelContainer.Controls.Add(this.chartSalesTrend);
            this.radScrollablePanel1.PanelContainer.Controls.Add(this.listDateRange);
            this.radScrollablePanel1.PanelContainer.Controls.Add(this.chartTopVendors);
            this.radScrollablePanel1.PanelContainer.Controls.Add(this.chartTopTenSales);
            this.radScrollablePanel1.PanelContainer.Size = new System.Drawing.Size(832, 567);
            this.radScrollablePanel1.PanelContainer.Resize += new System.EventHandler(this.radScrollablePanel1_PanelContainer_Resize);
            this.radScrollablePanel1.Size = new System.Drawing.Size(834, 569);
            this.radScrollablePanel1.TabIndex = 0;
            this.radScrollablePanel1.Text = "radScrollablePanel1";
            // 
            // lstTransactionType
            // 
            radListDataItem6.Checked = true;
            radListDataItem6.Text = "Sales";
            radListDataItem7.Text = "Borrows";
            radListDataItem8.Text = "Pages Read";
            radListDataItem9.Text = "Bounties";
            radListDataItem10.Text = "Free";
            this.lstTransactionType.Items.Add(radListDataItem6);
            this.lstTransactionType.Items.Add(radListDataItem7);
            this.lstTransactionType.Items.Add(radListDataItem8);
            this.lstTransactionType.Items.Add(radListDataItem9);
            this.lstTransactionType.Items.Add(radListDataItem10);
            this.lstTransactionType.Location = new System.Drawing.Point(420, 11);
            this.lstTransactionType.Name = "lstTransactionType";
            this.lstTransactionType.Size = new System.Drawing.Size(180, 20);
            this.lstTransactionType.TabIndex = 4;
            this.lstTransactionType.Text = "Sales;";
            this.lstTransactionType.ItemCheckedChanged += new Telerik.WinControls.UI.RadCheckedListDataItemEventHandler(this.lstTransactionType_ItemCheckedChanged);
            // 
            // chartSalesTrend
            // 
            this.chartSalesTrend.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.chartSalesTrend.BorderSkin.PageColor = System.Drawing.Color.Transparent;
            this.chartSalesTrend.BorderSkin.SkinStyle = System.Windows.Forms.DataVisualization.Charting.BorderSkinStyle.Sunken;
            chartArea2.AxisX.LabelAutoFitStyle = ((System.Windows.Forms.DataVisualization.Charting.LabelAutoFitStyles)((((System.Windows.Forms.DataVisualization.Charting.LabelAutoFitStyles.IncreaseFont | System.Windows.Forms.DataVisualization.Charting.LabelAutoFitStyles.DecreaseFont) 
            | System.Windows.Forms.DataVisualization.Charting.LabelAutoFitStyles.StaggeredLabels) 
            | System.Windows.Forms.DataVisualization.Charting.LabelAutoFitStyles.WordWrap)));
            chartArea2.InnerPlotPosition.Auto = false;
            chartArea2.InnerPlotPosition.Height = 79.55928F;
            chartArea2.InnerPlotPosition.Width = 81.82317F;
            chartArea2.InnerPlotPosition.X = 14.87918F;
            chartArea2.InnerPlotPosition.Y = 5.08209F;
            chartArea2.Name = "ChartArea1";
            chartArea2.Position.Auto = false;
            chartArea2.Position.Height = 72.31275F;
            chartArea2.Position.Width = 63.6817F;
            chartArea2.Position.X = 5.631579F;
            chartArea2.Position.Y = 20.47038F;
            this.chartSalesTrend.ChartAreas.Add(chartArea2);
            legend2.Name = "Legend1";
            this.chartSalesTrend.Legends.Add(legend2);
            this.chartSalesTrend.Location = new System.Drawing.Point(14, 302);
            this.chartSalesTrend.Name = "chartSalesTrend";
            this.chartSalesTrend.Palette = System.Windows.Forms.DataVisualization.Charting.ChartColorPalette.Berry;
            series2.ChartArea = "ChartArea1";
            series2.ChartType = System.Windows.Forms.DataVisualization.Charting.SeriesChartType.Line;
            series2.Legend = "Legend1";
            series2.Name = "Series1";
            this.chartSalesTrend.Series.Add(series2);
            this.chartSalesTrend.Size = new System.Drawing.Size(806, 250);
            this.chartSalesTrend.TabIndex = 3;
            this.chartSalesTrend.Text = "Top Vendors";
            title2.Font = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            title2.Name = "Sales Trend";
            title2.Text = "Total Sales Trend By Author";
            this.chartSalesTrend.Titles.Add(title2);
            // 
            // listDateRange
            // 
            this.listDateRange.DropDownStyle = Telerik.WinControls.RadDropDownStyle.DropDownList;
            radListDataItem11.Selected = true;
            radListDataItem11.Text = "All Time";
            radListDataItem12.Text = "This Year";
            radListDataItem13.Text = "Last Year";
            radListDataItem14.Text = "Past 12 Months";
            radListDataItem15.Text = "Past 6 Months";
            radListDataItem16.Text = "Last Month";
            this.listDateRange.Items.Add(radListDataItem11);
            this.listDateRange.Items.Add(radListDataItem12);
            this.listDateRange.Items.Add(radListDataItem13);
            this.listDateRange.Items.Add(radListDataItem14);
            this.listDateRange.Items.Add(radListDataItem15);
            this.listDateRange.Items.Add(radListDataItem16);
            this.listDateRange.Location = new System.Drawing.Point(234, 11);
            this.listDateRange.Name = "listDateRange";
            this.listDateRange.Size = new System.Drawing.Size(180, 20);
            this.listDateRange.TabIndex = 2;
            this.listDateRange.Text = "All Time";
            this.listDateRange.SelectedIndexChanged += new Telerik.WinControls.UI.Data.PositionChangedEventHandler(this.listDateRange_SelectedIndexChanged);
            // 
            // chartTopVendors
            // 
            this.chartTopVendors.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.chartTopVendors.BorderSkin.PageColor = System.Drawing.Color.Transparent;
            this.chartTopVendors.BorderSkin.SkinStyle = System.Windows.Forms.DataVisualization.Charting.BorderSkinStyle.Sunken;
            chartArea4.AxisX.LabelAutoFitStyle = ((System.Windows.Forms.DataVisualization.Charting.LabelAutoFitStyles)((((System.Windows.Forms.DataVisualization.Charting.LabelAutoFitStyles.IncreaseFont | System.Windows.Forms.DataVisualization.Charting.LabelAutoFitStyles.DecreaseFont) 
            | System.Windows.Forms.DataVisualization.Charting.LabelAutoFitStyles.StaggeredLabels) 
            | System.Windows.Forms.DataVisualization.Charting.LabelAutoFitStyles.WordWrap)));
            chartArea4.InnerPlotPosition.Auto = false;
            chartArea4.InnerPlotPosition.Height = 79.55928F;
            chartArea4.InnerPlotPosition.Width = 81.82317F;
            chartArea4.InnerPlotPosition.X = 14.87918F;
            chartArea4.InnerPlotPosition.Y = 5.08209F;
            chartArea4.Name = "ChartArea1";
            chartArea4.Position.Auto = false;
            chartArea4.Position.Height = 72.31275F;
            chartArea4.Position.Width = 63.6817F;
            chartArea4.Position.X = 5.631579F;
            chartArea4.Position.Y = 20.47038F;
            this.chartTopVendors.ChartAreas.Add(chartArea4);
            legend4.Name = "Legend1";
            this.chartTopVendors.Legends.Add(legend4);
            this.chartTopVendors.Location = new System.Drawing.Point(420, 46);
            this.chartTopVendors.Name = "chartTopVendors";
            this.chartTopVendors.Palette = System.Windows.Forms.DataVisualization.Charting.ChartColorPalette.Grayscale;
            this.radContextMenuManager1.SetRadContextMenu(this.chartTopVendors, this.contextMenuVendors);
            series4.ChartArea = "ChartArea1";
            series4.Legend = "Legend1";
            series4.Name = "Series1";
            this.chartTopVendors.Series.Add(series4);
            this.chartTopVendors.Size = new System.Drawing.Size(400, 250);
            this.chartTopVendors.TabIndex = 1;
            this.chartTopVendors.Text = "Top Vendors";
            title4.Font = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            title4.Name = "Top Vendors";
            title4.Text = "Top Vendors";
            this.chartTopVendors.Titles.Add(title4);
            // 
            // contextMenuVendors
            // 
            this.contextMenuVendors.Items.AddRange(new Telerik.WinControls.RadItem[] {
            this.miCombineRelatedVendors});
            // 
            // miCombineRelatedVendors
            // 
            this.miCombineRelatedVendors.AccessibleDescription = "Combine Related Vendors";
            this.miCombineRelatedVendors.AccessibleName = "Combine Related Vendors";
            this.miCombineRelatedVendors.Name = "miCombineRelatedVendors";
            this.miCombineRelatedVendors.Text = "Combine Related Vendors";
            this.miCombineRelatedVendors.ToggleStateChanged += new Telerik.WinControls.UI.StateChangedEventHandler(this.miCombineRelatedVendors_ToggleStateChanged);
            this.miCombineRelatedVendors.Click += new System.EventHandler(this.miCombineRelatedVendors_Click);
            // 
            // chartTopTenSales
            // 
            this.chartTopTenSales.BorderSkin.BackColor = System.Drawing.Color.SeaShell;
            this.chartTopTenSales.BorderSkin.PageColor = System.Drawing.Color.Transparent;
            this.chartTopTenSales.BorderSkin.SkinStyle = System.Windows.Forms.DataVisualization.Charting.BorderSkinStyle.Sunken;
            chartArea3.AxisX.LabelAutoFitStyle = ((System.Windows.Forms.DataVisualization.Charting.LabelAutoFitStyles)((((System.Windows.Forms.DataVisualization.Charting.LabelAutoFitStyles.IncreaseFont | System.Windows.Forms.DataVisualization.Charting.LabelAutoFitStyles.DecreaseFont) 
            | System.Windows.Forms.DataVisualization.Charting.LabelAutoFitStyles.StaggeredLabels) 
            | System.Windows.Forms.DataVisualization.Charting.LabelAutoFitStyles.WordWrap)));
            chartArea3.InnerPlotPosition.Auto = false;
            chartArea3.InnerPlotPosition.Height = 79.0625F;
            chartArea3.InnerPlotPosition.Width = 85.96414F;
            chartArea3.InnerPlotPosition.X = 11.70253F;
            chartArea3.InnerPlotPosition.Y = 5.25F;
            chartArea3.Name = "ChartArea1";
            chartArea3.Position.Auto = false;
            chartArea3.Position.Height = 80F;
            chartArea3.Position.Width = 90F;
            chartArea3.Position.X = 5F;
            chartArea3.Position.Y = 20F;
            this.chartTopTenSales.ChartAreas.Add(chartArea3);
            legend3.Name = "Legend1";
            this.chartTopTenSales.Legends.Add(legend3);
            this.chartTopTenSales.Location = new System.Drawing.Point(14, 46);
            this.chartTopTenSales.Name = "chartTopTenSales";
            this.chartTopTenSales.Palette = System.Windows.Forms.DataVisualization.Charting.ChartColorPalette.Grayscale;
            series3.ChartArea = "ChartArea1";
            series3.Legend = "Legend1";
            series3.Name = "Series1";
            this.chartTopTenSales.Series.Add(series3);
            this.chartTopTenSales.Size = new System.Drawing.Size(400, 250);
            this.chartTopTenSales.TabIndex = 0;
            this.chartTopTenSales.Text = "Top Ten Sales";
            title3.Font = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            title3.Name = "Top Ten Sales";
            title3.Text = "Top Ten Sales";
            this.chartTopTenSales.Titles.Add(title3);
            // 
            // HomePage
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.radScrollablePanel1);
            this.Name = "HomePage";
            this.Size = new System.Drawing.Size(834, 569);
            this.radScrollablePanel1.PanelContainer.ResumeLayout(false);
            this.radScrollablePanel1.PanelContainer.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.radScrollablePanel1)).EndInit();
            this.radScrollablePanel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.lstTransactionType)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.chartSalesTrend)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.listDateRange)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.chartTopVendors)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.chartTopTenSales)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private Telerik.WinControls.UI.RadScrollablePanel radScrollablePanel1;
        private System.Windows.Forms.DataVisualization.Charting.Chart chartTopVendors;
        private System.Windows.Forms.DataVisualization.Charting.Chart chartTopTenSales;
        private Telerik.WinControls.UI.RadDropDownList listDateRange;
        private System.Windows.Forms.DataVisualization.Charting.Chart chartSalesTrend;
        private Telerik.WinControls.UI.RadContextMenuManager radContextMenuManager1;
        private Telerik.WinControls.UI.RadContextMenu contextMenuVendors;
        private Telerik.WinControls.UI.RadMenuItem miCombineRelatedVendors;
        private Telerik.WinControls.UI.RadCheckedDropDownList lstTransactionType;
    }
}
