/*
 * Drives the report view's filter panel: multi-select lists whose row 0 is an aggregate item,
 * date-range controls, the detail grid's context menu, and named saved filter sets. List
 * selection-index changes only set triggerRerunReport, while mouse-ups, checkbox toggles, date
 * changes and filter loading call RerunReport directly. The LoadingFilterSelections flag is shared
 * between ApplySavedFilter, which sets it while it restores selections, and
 * list_SelectedItemsChanged, which ignores events while it is set. Saved filters move between the
 * controls and SavedFilter objects through CaptureFilterSelections and ApplySavedFilter. Around
 * its own publisher calls the control unsubscribes from the matching publisher event, so it does
 * not react to its own change.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Drawing.Printing;
using Telerik.WinControls.UI;
using Telerik.WinControls;
using System.Data.SQLite;


namespace TrackerBox
{
    public partial class ReportView : UserControl, IThemedUserControl
    {
        /// <summary>
        /// Shared handler for every filter list. It keeps row 0 and the other rows mutually
        /// exclusive: selecting a normal row clears row 0, and selecting row 0 clears every other
        /// row. Only the first entry of e.NewItems is examined.
        /// </summary>
        private void list_SelectedItemsChanged(RadListControl listCtrl, object sender, Telerik.WinControls.Data.NotifyCollectionChangedEventArgs e)
        {
            bool doRerun = false;


            // Set by ApplySavedFilter, so restoring a saved selection is not rewritten by the
            // exclusivity rules below.
            if (LoadingFilterSelections)
            {
                return;
            }

            if (e.Action == Telerik.WinControls.Data.NotifyCollectionChangedAction.Add)
            {
                if (e.NewItems != null)
                {
                    var index = listCtrl.Items.IndexOf(e.NewItems[0] as RadListDataItem);
                    // A real item was picked, so the aggregate row can no longer stay selected
                    // alongside it.
                    if (index > 0)
                        listCtrl.Items[0].Selected = false;

                    // Picking the aggregate row clears every other row, so the list holds only row
                    // 0.
                    if (index == 0)
                    {
                        foreach (Telerik.WinControls.UI.RadListDataItem item in listCtrl.Items)
                        {
                            if (item.RowIndex != 0)
                                item.Selected = false;
                        }
                    }
                }
            }
            else if (e.Action == Telerik.WinControls.Data.NotifyCollectionChangedAction.Remove)
            {
                if (e.NewItems != null)
                {
                    // The removed item is read from NewItems here, the same way as in the Add
                    // branch.
                    RadListDataItem removedItem = e.NewItems[0] as RadListDataItem;
                    int index = removedItem.RowIndex;

                    // Only a row that really ended up deselected asks for a rerun. Additions never
                    // set this flag and rely on the SelectedIndexChanged handlers to flag the
                    // rerun instead.
                    if (removedItem.Selected == false)
                        doRerun = true;

                    // Row 0 cannot be cleared by deselecting it directly. It only goes off when
                    // another row is selected.
                    if (index == 0)
                    {
                        // if the aggregate item is unselected, select it again
                        listCtrl.Items[0].Selected = true;
                    }
                    else
                    {
                        // Example: with rows [All, A, B] and A and B selected, deselecting A
                        // leaves B, so All stays off. Deselecting B afterwards leaves nothing
                        // else, so All is selected again and the list never ends empty this way.
                        bool otherItemSelected = false;
                        foreach (Telerik.WinControls.UI.RadListDataItem item in listCtrl.Items)
                        {
                            // skip aggregate or the item being unselected
                            if (item.RowIndex == 0 || item == removedItem) continue;

                            // if any other items are selected, turn off the aggregate item
                            if (item.Selected == true)
                            {
                                otherItemSelected = true;
                                break;
                            }
                        }

                        // if other items are still selected unselect the aggregate item, otherwise select it.
                        listCtrl.Items[0].Selected = !otherItemSelected;
                    }
                }
                if (doRerun == true)
                    this.triggerRerunReport = true;
            }
        }

        private void lstVendor_SelectedIndexChanged(object sender, Telerik.WinControls.UI.Data.PositionChangedEventArgs e)
        {
            // Logs the index, text and state of each selected vendor before flagging the rerun.
            foreach (var selected in this.lstVendor.SelectedItems)
            {
                Program.WriteDebug("lstVendor selectedItemIndex: " + lstVendor.Items.IndexOf(selected) + ":" + selected.Text + ":" + selected.Selected.ToString());
            }
            // Flags a rerun instead of running one, so a burst of selection events can share a
            // single rerun.
            this.triggerRerunReport = true;
        }

        private void lstVendor_SelectedItemsChanged(object sender, Telerik.WinControls.Data.NotifyCollectionChangedEventArgs e)
        {
            // Each list's SelectedItemsChanged forwards to the shared handler with its own
            // control, so all lists follow the same aggregate-row rules.
            list_SelectedItemsChanged(this.lstVendor, sender, e);
        }



        private void lstTitle_SelectedIndexChanged(object sender, Telerik.WinControls.UI.Data.PositionChangedEventArgs e)
        {
            // Same deferred rerun as the vendor list, without the debug logging.
            this.triggerRerunReport = true;
        }

        private void lstTitle_SelectedItemsChanged(object sender, Telerik.WinControls.Data.NotifyCollectionChangedEventArgs e)
        {
            list_SelectedItemsChanged(this.lstTitle, sender, e);
        }

        private void lstFormats_SelectedIndexChanged(object sender, Telerik.WinControls.UI.Data.PositionChangedEventArgs e)
        {
            this.triggerRerunReport = true;
        }

        private void lstFormats_SelectedItemsChanged(object sender, Telerik.WinControls.Data.NotifyCollectionChangedEventArgs e)
        {
            list_SelectedItemsChanged(this.lstFormats, sender, e);
        }


        private void lstAuthor_SelectedIndexChanged(object sender, Telerik.WinControls.UI.Data.PositionChangedEventArgs e)
        {
            this.triggerRerunReport = true;
        }

        private void lstAuthor_SelectedItemsChanged(object sender, Telerik.WinControls.Data.NotifyCollectionChangedEventArgs e)
        {
            list_SelectedItemsChanged(this.lstAuthor, sender, e);
        }

        private void lstCurrency_SelectedIndexChanged(object sender, Telerik.WinControls.UI.Data.PositionChangedEventArgs e)
        {
            this.triggerRerunReport = true;
        }

        private void lstCurrency_SelectedItemsChanged(object sender, Telerik.WinControls.Data.NotifyCollectionChangedEventArgs e)
        {
            list_SelectedItemsChanged(this.lstCurrency, sender, e);
        }

        private void lstTransactionType_SelectedIndexChanged(object sender, Telerik.WinControls.UI.Data.PositionChangedEventArgs e)
        {
            this.triggerRerunReport = true;
        }

        private void lstTransactionType_SelectedItemsChanged(object sender, Telerik.WinControls.Data.NotifyCollectionChangedEventArgs e)
        {
            list_SelectedItemsChanged(this.lstTransactionType, sender, e);
        }

        private void dtStartDate_ValueChanged(object sender, EventArgs e)
        {
            // The picker is enabled only when the date range list has index 6 selected and its
            // checkbox is ticked, as set in listDateRange_SelectedIndexChanged.
            if (this.dtStartDate.Enabled)   // this prevents us from redrawing the report when we set the date programatically
                RerunReport();
        }

        private void dtEndDate_ValueChanged(object sender, EventArgs e)
        {
            if (this.dtEndDate.Enabled)   // this prevents us from redrawing the report when we set the date programatically
                RerunReport();
        }

        private void lstAuthor_MouseUp(object sender, MouseEventArgs e)
        {
            // Unlike the selection handlers, a mouse-up reruns the report immediately.
            RerunReport();
        }
        

        private void radGridView1_GroupByChanging(object sender, GridViewCollectionChangingEventArgs e)
        {
            // Reapplies the checkbox value before the grouping changes, so newly formed groups
            // follow the current setting.
            radGridView1.AutoExpandGroups = chkAutoExpandGroups.Checked;
        }

        private void chkAutoExpandGroups_ToggleStateChanged(object sender, StateChangedEventArgs args)
        {
            // Applies the toggle right away to the groups already shown.
            radGridView1.AutoExpandGroups = chkAutoExpandGroups.Checked;

        }
        private void chkIncludeFreeSales_ToggleStateChanged(object sender, StateChangedEventArgs args)
        {

            // The "Free" entry of the transaction-type list is looked up by its text.
            int index = this.lstTransactionType.Items.IndexOf("Free");
            RadListDataItem item = this.lstTransactionType.Items[index];
            // The entry can be picked only while the checkbox is ticked. Unticking also deselects
            // it, so free transactions cannot stay in the filter through a disabled entry.
            item.Enabled = chkIncludeFreeSales.Checked;
            if (!chkIncludeFreeSales.Checked)
                item.Selected = false;
            RerunReport();
        }

        private void lstCurrency_MouseUp(object sender, MouseEventArgs e)
        {
            RerunReport();
        }

        private void btnNextPage_Click(object sender, EventArgs e)
        {
            NextChartPage();
        }

        private void btnPreviousPage_Click(object sender, EventArgs e)
        {
            PreviousChartPage();
        }

        private void lstFormats_MouseUp(object sender, MouseEventArgs e)
        {
            RerunReport();
        }

        private void lstTransactionType_MouseUp(object sender, MouseEventArgs e)
        {
            RerunReport();
        }

        private void radGridView1_ContextMenuOpening(object sender, ContextMenuOpeningEventArgs e)
        {
            // Cancelling the grid's own menu leaves only radContextMenu1, which is gated to the
            // detail report in its opening handler.
            e.Cancel = true;    // prevent the gridview from showing its context menu
        }

        private void radContextMenu1_DropDownOpening(object sender, CancelEventArgs e)
        {
            // Edit and delete work on sales record IDs, so the menu opens only for the detail
            // report.
            if (this.mReportId != ReportType.Detail)
            {
                e.Cancel = true;
                return;
            }

            GridViewSelectedRowsCollection rows = this.radGridView1.SelectedRows;
            if (rows.Count > 0)
            {
                // Only the first selected row decides whether the edit item is visible. With no
                // row selected, or no record found, the visibility stays as it was the last time
                // the menu opened.
                int id = (int)(rows[0].Cells["ID"].Value);

                SalesRecord s = Program.CurPublisher.GetSalesRecord(id);
                if (s != null)
                {
                    Vendor v = Program.CurPublisher.GetVendor(s.VendorID);

                    // Only publisher vendor records can be edited through the importer dialog; for
                    // other vendor types the edit item is hidden, but delete stays available.
                    if (v.VendorType != Vendor.VENDOR_TYPE_PUBLISHER)
                        this.miEditRecord.Visibility = Telerik.WinControls.ElementVisibility.Collapsed;
                    else
                        this.miEditRecord.Visibility = Telerik.WinControls.ElementVisibility.Visible;
                }
            }
            // The theme is reapplied on every opening so the menu matches the main form's current
            // theme.
            this.radContextMenu1.ThemeName = Program.MainForm.ThemeName;

        }

        private void miEditRecord_Click(object sender, EventArgs e)
        {
            GridViewSelectedRowsCollection rows = this.radGridView1.SelectedRows;
            if (rows.Count > 0)
            {
                // Opens the importer for the first selected row only, as a modal dialog.
                PublisherRoyaltyImporter importer = new PublisherRoyaltyImporter(true);

                int id = (int)(rows[0].Cells["ID"].Value);
                importer.EditingRecord = Program.CurPublisher.GetSalesRecord(id);
                importer.ShowDialog();
            }

        }

        private void miDeleteRecord_Click(object sender, EventArgs e)
        {
            GridViewSelectedRowsCollection rows = this.radGridView1.SelectedRows;
            if (rows.Count > 0)
            {
                bool deleteit = false;
                // Several rows get a count-only prompt. A single row gets its visible cell values
                // listed, so the user can see which record goes.
                if (rows.Count > 1)
                {
                    deleteit = (Program.MainForm.ShowMessageBox("Are you sure you want to delete " + rows.Count + " records?", "Delete Records?", MessageBoxButtons.YesNo) == DialogResult.Yes);
                }
                else if (rows.Count == 1)
                {
                    string recordString = "";
                    // The confirmation text joins the visible cell values with " | ", for example
                    // "Book A | Vendor X | 3". An empty cell adds an empty part.
                    foreach (var cell in rows[0].Cells)
                    {
                        if (cell.ColumnInfo.IsVisible == true)
                        {
                            if (recordString != "") recordString += " | ";
                            recordString += Convert.ToString(cell.Value);
                        }
                    }

                    deleteit = (Program.MainForm.ShowMessageBox("Are you sure you want to delete the record:\n" + recordString + "", "Delete Record?", MessageBoxButtons.YesNo) == DialogResult.Yes);
                }
                if (deleteit)
                {
                    // All deletes run inside one transaction on the publisher's connection and are
                    // committed together.
                    SQLiteTransaction transaction = Program.CurPublisher.Connection.BeginTransaction();
                    foreach (GridViewRowInfo row in rows)
                    {
                        object id = row.Cells["ID"].Value;
                        SQLiteCommand command = Program.CurPublisher.Connection.CreateCommand();
                        command.CommandText = @"delete from sales where id=@id";
                        command.Parameters.AddWithValue("@id", id);
                        // A failing row is logged and skipped. The loop goes on, and the remaining
                        // deletes are still committed.
                        try
                        {
                            command.ExecuteNonQuery();
                        }
                        catch (Exception ex)
                        {
                            Program.WriteException(ex);
                        }
                        command.Dispose();
                    }
                    transaction.Commit();
                }
                // The reports are refreshed after the prompt whether or not the user confirmed.
                Program.MainForm.UpdateReports();
            }

        }


        private void listDateRange_SelectedIndexChanged(object sender, Telerik.WinControls.UI.Data.PositionChangedEventArgs e)
        {
            // Only index 6 unlocks the start and end checkboxes. The pickers then follow their
            // checkboxes, and every other entry disables all four. Disabled pickers also stop
            // their ValueChanged handlers from rerunning the report.
            if (listDateRange.SelectedIndex == 6)
            {
                chkStartDate.Enabled = true;
                chkEndDate.Enabled = true;
                dtStartDate.Enabled = chkStartDate.Checked;
                dtEndDate.Enabled = chkEndDate.Checked;
            }
            else
            {
                chkStartDate.Enabled = false;
                chkEndDate.Enabled = false;
                dtStartDate.Enabled = false;
                dtEndDate.Enabled = false;
            }
            RerunReport();
        }

        private void btnPrintGrid_Click(object sender, EventArgs e)
        {


            // The data tab prints the grid through a preview. Any other tab prints the chart.
            if (tabView.SelectedPage == pageData)
            {
                radGridView1.PrintPreview();
            }
            else
            {
                chart1.Printing.Print(true);
            }
        }

        private void printDocument1_PrintPage(object sender, PrintPageEventArgs e)
		{
			// Paints the chart straight onto the printer's Graphics, clipped to this control's
			// size.
			PaintEventArgs pea = new PaintEventArgs(e.Graphics, new Rectangle(new Point(0, 0), this.Size));
			this.InvokePaint(chart1, pea);
		}

        private void mnuFilterSave_Click(object sender, EventArgs e)
        {
			// When nothing is selected, or the typed text differs from the selected item's text,
			// the typed text becomes the name of a new filter. Otherwise the selected filter is
			// overwritten.
			if (lstSavedFilters.SelectedIndex < 0 || lstSavedFilters.Text != lstSavedFilters.SelectedItem.Text)
			{
				SavedFilter sf = CaptureFilterSelections(null);
				if (sf != null)
				{
					sf.Name = lstSavedFilters.Text;
					// Unsubscribing keeps SavedFilterListChanged from reloading the whole list.
					// The new item is added by hand below instead.
					Program.CurPublisher.OnFilterListChanged -= SavedFilterListChanged;
					Program.CurPublisher.AddSavedFilter(sf);
					Program.CurPublisher.OnFilterListChanged += SavedFilterListChanged;
					RadListDataItem rdi = new RadListDataItem(sf.Name, sf);
					
					lstSavedFilters.Items.Add(rdi);
					// Selecting the new item fires lstSavedFilters_SelectedIndexChanged, which
					// reapplies the values that were just captured.
					lstSavedFilters.SelectedIndex = rdi.Index;
				}
			}
			else
			{
				// The default filter (ID 0) is never overwritten in place.
				if (lstSavedFilters.SelectedIndex >= 0 && !IsSelectedFilterDefault())
				{
					SavedFilter sf = lstSavedFilters.SelectedValue as SavedFilter;
					if (sf != null)
					{
						CaptureFilterSelections(sf);
						// Unsubscribing stops SavedFilterUpdated from reapplying the filter this
						// control just saved.
						Program.CurPublisher.OnFilterUpdated -= SavedFilterUpdated;
						Program.CurPublisher.SaveFilter(sf);
						Program.CurPublisher.OnFilterUpdated += SavedFilterUpdated;
					}
				}
			}
        }

		private SavedFilter CaptureFilterSelections(SavedFilter sf)
		{
			// A null argument produces a new SavedFilter. Otherwise the given one is updated in
			// place and returned.
			if (sf == null)
			{
				sf = new SavedFilter();
			}

			sf.AuthorAliases = chkAuthorAlias.Checked;
			sf.TitleAliases = chkDisplayAlias.Checked;
			sf.VendorAliases = chkVendorAlias.Checked;
			sf.AutoExpandGroups = chkAutoExpandGroups.Checked;
			sf.IncludeFreeDownloads = chkIncludeFreeSales.Checked;
			sf.DateType = listDateRange.SelectedIndex;
			sf.StartDateEnabled = chkStartDate.Checked;
			sf.StartDate = dtStartDate.Value;
			sf.EndDateEnabled = chkEndDate.Checked;
			sf.EndDate = dtEndDate.Value;

			// Each list is cleared before it is refilled, so a recapture replaces the old
			// selections rather than appending to them.
			sf.Titles.Clear();
			foreach (RadListDataItem item in lstTitle.Items)
			{

				if (item.Selected)
				{
					// Titles, authors and vendors are stored by the ID of the object in
					// item.Value. Transaction types and currencies are stored by item text, and
					// formats by the item's int value.
					sf.Titles.Add(((Title)item.Value).ID);
				}
			}
			sf.Authors.Clear();
			foreach (RadListDataItem item in lstAuthor.Items)
			{
				if (item.Selected)
				{
					sf.Authors.Add(((Author)item.Value).ID);
				}
			}
			sf.Vendors.Clear();
			foreach (RadListDataItem item in lstVendor.Items)
			{
				if (item.Selected)
				{
					sf.Vendors.Add(((Vendor)item.Value).ID);
				}
			}
			sf.TransTypes.Clear();
			foreach (RadListDataItem item in lstTransactionType.Items)
			{
				if (item.Selected)
				{
					sf.TransTypes.Add(item.Text);
				}
			}
			sf.Formats.Clear();
			foreach (RadListDataItem item in lstFormats.Items)
			{
				if (item.Selected)
				{
					sf.Formats.Add((int)item.Value);
				}
			}
			sf.Currencies.Clear();
			foreach (RadListDataItem item in lstCurrency.Items)
			{
				if (item.Selected)
				{
					sf.Currencies.Add(item.Text);
				}
			}
			return sf;
		}

		/// <summary>
		/// When exactly one item is selected, that item is also made the list's current
		/// SelectedItem, so the list's position matches the restored selection.
		/// </summary>
		private void UpdateSelectedIndex(RadListControl list)
		{
			if (list.SelectedItems.Count == 1 && list.SelectedItems[0].Selected)
			{
				list.SelectedItem = list.SelectedItems[0];
			}
		}

		private void ApplySavedFilter(SavedFilter sf)
		{
			// Suppresses the aggregate-row logic in list_SelectedItemsChanged while selections are
			// set item by item below.
			this.LoadingFilterSelections = true;
			Program.WriteDebug("Applying Filter Selections: " + sf.Name);			
			Program.WriteDebug(sf.Serialize());

			this.chkAuthorAlias.Checked = sf.AuthorAliases;
			this.chkDisplayAlias.Checked = sf.TitleAliases;
			this.chkVendorAlias.Checked = sf.VendorAliases;
			this.chkAutoExpandGroups.Checked = sf.AutoExpandGroups;
			this.chkIncludeFreeSales.Checked = sf.IncludeFreeDownloads;
			this.listDateRange.BeginUpdate();
			this.listDateRange.SelectedIndex = sf.DateType;
			this.listDateRange.EndUpdate();
			// Each start/end checkbox is restored before its date value.
			this.chkStartDate.Checked = sf.StartDateEnabled;
			this.dtStartDate.Value = sf.StartDate;
			this.chkEndDate.Checked = sf.EndDateEnabled;
			this.dtEndDate.Value = sf.EndDate;

		
			foreach (RadListDataItem item in lstTitle.Items)
			{
				int itemId = ((Title)item.Value).ID;
				// An item is selected exactly when its ID appears in the saved list (FindIndex
				// returns -1 when absent). This also deselects items that the saved filter does
				// not contain.
				item.Selected = (sf.Titles.FindIndex(x => x == itemId) > -1);
			}
			UpdateSelectedIndex(lstTitle);
			foreach (RadListDataItem item in lstAuthor.Items)
			{
				int itemId = ((Author)item.Value).ID;
				item.Selected = (sf.Authors.FindIndex(x => x == itemId) > -1);

			}
			UpdateSelectedIndex(lstAuthor);
			this.lstVendor.SelectedIndex = -1;// unselect all first, otherwise the selection goes to the first index which keeps things "Selected"
			foreach (RadListDataItem item in lstVendor.Items)
			{
				int itemId = ((Vendor)item.Value).ID;
				int Index = sf.Vendors.FindIndex(x => x == itemId);
				item.Selected = Index > -1;
				if (item.Selected)
				{
					Program.WriteDebug(item.Text + ":" + itemId + ":" + Index);
				}
			}
			UpdateSelectedIndex(lstVendor);
			
			for (int i = 0; i < lstTransactionType.Items.Count; i++)
			{
				string text = lstTransactionType.Items[i].Text;
				lstTransactionType.Items[i].Selected = (sf.TransTypes.FindIndex(x => x == text) > -1);
			}
			UpdateSelectedIndex(lstTransactionType);

			// Clears the format selection first, as for vendors, and lets pending events run
			// before the items are reselected.
			lstFormats.SelectedIndex = -1;
			Application.DoEvents();
			
			foreach (RadListDataItem rdi in lstFormats.Items)
			{
				rdi.Selected = (sf.Formats.FindIndex(x => x == (int)rdi.Value) > -1);

			}
			UpdateSelectedIndex(lstFormats);

			foreach (RadListDataItem rdi in lstCurrency.Items)
			{
				rdi.Selected = (sf.Currencies.FindIndex(x => x == rdi.Text) > -1);

			}

			UpdateSelectedIndex(lstCurrency);
			// The flag is cleared before the final DoEvents and rerun, so any events processed
			// there go through the normal handlers.
			LoadingFilterSelections = false;


			Application.DoEvents();

			this.RerunReport();

		}

		private void lstSavedFilters_SelectedIndexChanged(object sender, Telerik.WinControls.UI.Data.PositionChangedEventArgs e)
		{
			if (lstSavedFilters.SelectedItem != null)
			{

				SavedFilter sf = lstSavedFilters.SelectedItem.Value as SavedFilter;
				if (sf != null)
				{
					// Picking an item applies it at once, including the report rerun at the end of
					// ApplySavedFilter.
					ApplySavedFilter(sf);
				}
				// ID 0 marks the default filter: it can be neither trashed nor saved over. Any
				// other saved filter enables both buttons.
				if (sf != null && sf.ID != 0)
				{
					btnTrashFilter.Enabled = true;
					btnSaveFilter.Enabled = true;
				}
				else
				{
					btnTrashFilter.Enabled = false;
				}
				if (sf != null && sf.ID == 0)
				{
					btnSaveFilter.Enabled = false;
				}
			}
		}

		private bool IsSelectedFilterDefault()
		{
			// False when nothing is selected. Otherwise true only if the selected filter has ID 0.
			return (lstSavedFilters.SelectedIndex >= 0 && ((SavedFilter)lstSavedFilters.SelectedItem.Value).ID == 0);
		}

		private void mnuFilterRemove_Click(object sender, EventArgs e)
		{
			if (!IsSelectedFilterDefault())
			{
				// Answering No leaves the list and the stored filters unchanged.
				if (Program.MainForm.ShowMessageBox("Are you sure you want to delete the Filter Set \"" + lstSavedFilters.SelectedItem.Text + "\"?", "Delete Filter Set?", MessageBoxButtons.YesNo) == DialogResult.No)
					return;

				SavedFilter sf = lstSavedFilters.SelectedItem.Value as SavedFilter;

				RadListDataItem rdi = lstSavedFilters.SelectedItem;
				// The selection is cleared before the item is removed, then the publisher is
				// updated without triggering SavedFilterListChanged, so the list is not reloaded.
				lstSavedFilters.SelectedIndex = -1;
				lstSavedFilters.Items.Remove(rdi);
				btnTrashFilter.Enabled = false;
				Program.CurPublisher.OnFilterListChanged -= SavedFilterListChanged;
				Program.CurPublisher.RemoveSavedFilter(sf);
				Program.CurPublisher.OnFilterListChanged += SavedFilterListChanged;
			}
		}

		private void SavedFilterUpdated(SavedFilter filter)
		{
			// Reapplies only when the updated filter is the same object as the selected item's
			// value.
			if (lstSavedFilters.SelectedItem != null && lstSavedFilters.SelectedItem.Value == filter)
			{
				this.ApplySavedFilter(filter);
			}
		}

		private void SavedFilterListChanged()
		{
			// The list is reloaded with the previous selection restored by ID. 0 is passed when
			// nothing was selected.
			int selectedId = 0;
			if (lstSavedFilters.SelectedItem != null)
			{
				selectedId = ((SavedFilter)lstSavedFilters.SelectedItem.Value).ID;
			}
			LoadSavedFilters(selectedId);
		}

		private void SavedFilterRemoved(SavedFilter filter)
		{
		}

		private void lstSavedFilters_TextChanged(object sender, EventArgs e)
		{
			// Example: with the default filter "X" selected, typing "Y" enables Save, and saving
			// then creates a new filter named "Y" instead of changing the default. Typed text with
			// no selection always enables Save, and a selected non-default filter always does.
			bool EnableSaveButton = false;

			if (lstSavedFilters.SelectedIndex >= 0)
			{
				SavedFilter sf = lstSavedFilters.SelectedItem.Value as SavedFilter;
				if (sf != null)
				{
					if (sf.ID != 0 || (sf.ID == 0 && sf.Name != lstSavedFilters.Text))
						EnableSaveButton = true;
				}
			}
			else
			{
				EnableSaveButton = true;
			}
			btnSaveFilter.Enabled = EnableSaveButton;
		}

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
    }
}
