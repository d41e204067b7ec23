/*
 * Edits one sales record in a modal form whose title and edition lists come from the open
 * publisher. The caller sets EditingRecord after construction, which fills the controls. OK checks
 * the inputs, writes them back into that same record object, stores it through UpdateSalesRecord
 * and asks the main window to refresh its reports. The editing flag only changes the window title.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using Telerik.WinControls.UI;

namespace TrackerBox
{
    /// <summary>
    /// Dialog for a publisher-type sales record. With EditingRecord set it shows that record's date,
    /// title, edition, units, returns, net income and currency; OK stores the changes in the open
    /// file and refreshes the reports, Cancel changes nothing.
    /// </summary>
    public class PublisherRoyaltyImporter : RadForm
    {
        private readonly bool mEditing;
        private SalesRecord mRecord;

        private RadDateTimePicker dtDate;
        private RadDropDownList lstTitle;
        private RadDropDownList lstEdition;
        private RadTextBox txtUnits;
        private RadTextBox txtReturns;
        private RadTextBox txtNetIncome;
        private RadTextBox txtCurrency;
        private RadButton btnOk;
        private RadButton btnCancel;

        public PublisherRoyaltyImporter(bool editing)
        {
            mEditing = editing;
            InitializeComponent();
            // FillTitles reads Program.CurPublisher, so a publisher must be open before this
            // dialog is built.
            FillTitles(lstTitle, lstEdition);
        }

        /// <summary>
        /// Lists the open file's titles, and keeps the edition list to the chosen title's editions.
        /// The Self Sale dialog fills its lists the same way.
        /// </summary>
        internal static void FillTitles(RadDropDownList lstTitle, RadDropDownList lstEdition)
        {
            foreach (Title title in Program.CurPublisher.GetTitles())
            {
                // Titles with ID 0 are left out of the list.
                if (title.ID != 0)
                    lstTitle.Items.Add(new RadListDataItem(title.Name, title));
            }
            // The handler stays attached for the dialog's whole life. Every title change,
            // including one made in code, rebuilds the edition list and selects its first entry.
            lstTitle.SelectedIndexChanged += (sender, e) =>
            {
                lstEdition.Items.Clear();
                Title title = lstTitle.SelectedValue as Title;
                if (title == null)
                    return;
                foreach (Edition ed in Program.CurPublisher.GetEditions(title.ID))
                {
                    // An edition whose type id has no name still shows, with only its ISBN and
                    // VBID after a leading space.
                    string type = Program.CurPublisher.EditionTypes.ContainsKey(ed.Type) ? Program.CurPublisher.EditionTypes[ed.Type] : "";
                    lstEdition.Items.Add(new RadListDataItem(type + " " + ed.ISBN + " " + ed.VBID, ed));
                }
                if (lstEdition.Items.Count > 0)
                    lstEdition.SelectedIndex = 0;
            };
        }

        /// <summary>
        /// The record the dialog shows and, on OK, updates.
        /// </summary>
        public SalesRecord EditingRecord
        {
            get { return mRecord; }
            set
            {
                mRecord = value;
                dtDate.Value = value.SalesDate;
                // Selecting the title fires the handler above, which fills the edition list; the
                // edition loop below depends on that order.
                foreach (RadListDataItem item in lstTitle.Items)
                {
                    if (((Title)item.Value).ID == value.TitleID)
                        lstTitle.SelectedItem = item;
                }
                foreach (RadListDataItem item in lstEdition.Items)
                {
                    Edition ed = (Edition)item.Value;
                    // When no edition matches, the first edition that the handler selected stays
                    // selected.
                    if (ed.VBID == value.VBID && ed.ISBN == value.ISBN)
                        lstEdition.SelectedItem = item;
                }
                txtUnits.Text = value.UnitsSold.ToString();
                txtReturns.Text = value.UnitsRefunded.ToString();
                // The income is shown in the current culture so that btnOk_Click can parse it back
                // with the same culture.
                txtNetIncome.Text = value.NetIncome.ToString(CultureInfo.CurrentCulture);
                txtCurrency.Text = value.Currency;
            }
        }

        /// <summary>
        /// OK has no DialogResult of its own, so a failed check leaves the dialog open with its
        /// inputs as typed.
        /// </summary>
        private void btnOk_Click(object sender, EventArgs e)
        {
            int units, returns;
            decimal income;
            Title title = lstTitle.SelectedValue as Title;
            Edition edition = lstEdition.SelectedValue as Edition;
            // Units and returns must be whole numbers. The income uses NumberStyles.Number, which
            // allows a sign, group separators and decimals but no currency symbol.
            if (title == null || edition == null
                || !int.TryParse(txtUnits.Text, out units) || !int.TryParse(txtReturns.Text, out returns)
                || !decimal.TryParse(txtNetIncome.Text, NumberStyles.Number, CultureInfo.CurrentCulture, out income))
            {
                Program.MainForm.ShowMessageBox("Please choose a title and edition, and enter whole numbers of units and returns and an amount of income.", "Publisher Record", MessageBoxButtons.OK);
                return;
            }

            // The record given to EditingRecord is changed in place, so EditingRecord must be set
            // before OK is pressed.
            mRecord.SalesDate = dtDate.Value.Date;
            mRecord.TitleID = title.ID;
            mRecord.VBID = edition.VBID;
            mRecord.ISBN = edition.ISBN;
            mRecord.FormatId = edition.Type;
            mRecord.UnitsSold = units;
            mRecord.UnitsRefunded = returns;
            // Net units are derived from the inputs: 10 sold and 3 returned store 7.
            mRecord.NetUnitsSold = units - returns;
            mRecord.NetIncome = income;
            mRecord.Currency = txtCurrency.Text.Trim();
            Program.CurPublisher.UpdateSalesRecord(mRecord);
            DialogResult = DialogResult.OK;
            Close();
            // The reports are refreshed after the dialog has closed.
            Program.MainForm.UpdateReports();
        }

        private void InitializeComponent()
        {
            dtDate = new RadDateTimePicker { Name = "dtDate", Format = DateTimePickerFormat.Short };
            lstTitle = new RadDropDownList { Name = "lstTitle", DropDownStyle = Telerik.WinControls.RadDropDownStyle.DropDownList };
            lstEdition = new RadDropDownList { Name = "lstEdition", DropDownStyle = Telerik.WinControls.RadDropDownStyle.DropDownList };
            txtUnits = new RadTextBox { Name = "txtUnits" };
            txtReturns = new RadTextBox { Name = "txtReturns" };
            txtNetIncome = new RadTextBox { Name = "txtNetIncome" };
            txtCurrency = new RadTextBox { Name = "txtCurrency" };
            btnOk = new RadButton { Name = "btnOk", Text = "OK", Location = new Point(196, 232), Size = new Size(80, 24) };
            btnCancel = new RadButton { Name = "btnCancel", Text = "Cancel", DialogResult = DialogResult.Cancel, Location = new Point(282, 232), Size = new Size(80, 24) };
            btnOk.Click += btnOk_Click;

            string[] labels = { "Date", "Title", "Edition", "Units Sold", "Returns", "Net Income", "Currency" };
            Control[] fields = { dtDate, lstTitle, lstEdition, txtUnits, txtReturns, txtNetIncome, txtCurrency };
            for (int i = 0; i < fields.Length; i++)
            {
                Controls.Add(new RadLabel { Text = labels[i], Location = new Point(12, 14 + i * 30) });
                fields[i].Location = new Point(100, 12 + i * 30);
                fields[i].Size = new Size(262, 22);
                Controls.Add(fields[i]);
            }
            Controls.Add(btnOk);
            Controls.Add(btnCancel);
            AcceptButton = btnOk;
            CancelButton = btnCancel;
            ClientSize = new Size(374, 268);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            Text = mEditing ? "Edit Publisher Record" : "Publisher Record";
        }
    }
}
