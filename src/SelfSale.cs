/*
 * Dialog that records one sale of a title edition to a customer. The constructor fills the
 * customer list with publisher-type vendors and the title and edition lists, then wires the OK and
 * Save & Next buttons to SaveSale. SaveSale validates the inputs, works out net income when it is
 * left blank, inserts one SalesRecord through Program.CurPublisher and refreshes the main form's
 * reports. OK closes the dialog only after a successful save, while Save & Next keeps it open for
 * the next entry.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using Telerik.WinControls;
using Telerik.WinControls.UI;
using Telerik.WinControls.Data;
using System.Data.SQLite;

namespace TrackerBox {
    public class SelfSale : RadForm {
        private IContainer components;
        private RadDropDownList lstCustomer;
        private RadDropDownList lstTitle;
        private RadDropDownList lstEdition;
        private RadTextBox txtRetailPrice;
        private RadTextBox txtDiscount;
        private RadTextBox txtInventoryCost;
        private RadTextBox txtQuantity;
        private RadTextBox txtNetIncome;
        private RadLabel radLabel1;
        private RadLabel radLabel2;
        private RadLabel radLabel3;
        private RadLabel radLabel4;
        private RadLabel radLabel5;
        private RadLabel radLabel6;
        private RadLabel radLabel7;
        private RadLabel radLabel8;
        private RadLabel radLabel9;
        private RadButton radButton1;
        private RadButton radButton2;
        private RadTextBox txtShippingCost;
        RadDateTimePicker radDateTimePicker1;
        RadLabel radLabel10;
        RadButton radButton3;
        public SelfSale()
            : base() {
            InitializeComponent();
            // Runs after InitializeComponent, so it replaces the fixed date set there with today's
            // date.
            this.radDateTimePicker1.Value = DateTime.Today;
            foreach (Vendor vendor in Program.CurPublisher.GetVendors()) {
                // Each list item holds the Vendor as its value, but SaveSale reads only the list's
                // text.
                if (vendor.VendorType == Vendor.VENDOR_TYPE_PUBLISHER)
                    this.lstCustomer.Items.Add(new RadListDataItem(vendor.Name, vendor));
            }
            // SaveSale casts the SelectedValue of these two lists to Title and Edition; an item of
            // any other type reads as null and blocks the save.
            PublisherRoyaltyImporter.FillTitles(this.lstTitle, this.lstEdition);
            this.radButton1.DialogResult = DialogResult.Cancel;
            // With this set as CancelButton, pressing Escape clicks Cancel and closes with
            // DialogResult.Cancel.
            this.CancelButton = this.radButton1;
            this.radButton2.Click += (sender, e) => {
                // On a failed save SaveSale has already shown its message, and the dialog stays
                // open with the inputs unchanged.
                if (SaveSale()) {
                    DialogResult = DialogResult.OK;
                    Close();
                }
            };
            this.radButton3.Click += (sender, e) => {
                if (SaveSale()) {
                    // Clears only the quantity and amount boxes; the customer, title, edition and
                    // date stay selected for the next sale.
                    foreach (RadTextBox box in new[] { txtQuantity, txtRetailPrice, txtDiscount, txtInventoryCost, txtShippingCost, txtNetIncome })
                        box.Text = "";
                }
            };
        }

        /// <summary>
        /// An empty amount counts as 0; false when the text is not a number.
        /// </summary>
        private static bool TryAmount(RadTextBox box, out decimal amount) {
            amount = 0;
            // A box of only spaces counts as empty. Parsing follows the current culture, so with
            // en-US settings "1,234.50" gives 1234.50.
            return box.Text.Trim() == "" || decimal.TryParse(box.Text, NumberStyles.Number, CultureInfo.CurrentCulture, out amount);
        }

        /// <summary>
        /// Stores the sale as one record under the customer, a publisher-type vendor in the file's
        /// default currency (USD). An empty Net Income is worked out from the quantity, price,
        /// discount (a percentage) and costs. Nothing is stored when a field is missing or not a number.
        /// </summary>
        private bool SaveSale() {
            int quantity;
            decimal retailPrice, discount, inventoryCost, shippingCost, netIncome;
            Title title = lstTitle.SelectedValue as Title;
            Edition edition = lstEdition.SelectedValue as Edition;
            // The typed text is used, so a name that is not in the list still passes this check.
            string customer = lstCustomer.Text.Trim();
            if (title == null || edition == null || customer == "" || !int.TryParse(txtQuantity.Text, out quantity)
                || !TryAmount(txtRetailPrice, out retailPrice) || !TryAmount(txtDiscount, out discount)
                || !TryAmount(txtInventoryCost, out inventoryCost) || !TryAmount(txtShippingCost, out shippingCost)
                || !TryAmount(txtNetIncome, out netIncome)) {
                Program.MainForm.ShowMessageBox("Please choose a customer, title and edition, enter a whole number quantity, and enter the amounts as numbers.", "Self Sale", MessageBoxButtons.OK);
                return false;
            }
            // Example: quantity 10, price 20, discount 40, inventory 30, shipping 5 gives 10 × 20
            // × 60 / 100 − 30 − 5 = 85. A typed net income is stored as entered, and the other
            // amounts are then only checked as numbers.
            if (txtNetIncome.Text.Trim() == "")
                netIncome = quantity * retailPrice * (100 - discount) / 100 - inventoryCost - shippingCost;

            Vendor vendor = Program.CurPublisher.GetVendor(customer, "USD", Vendor.VENDOR_TYPE_PUBLISHER);
            // .Date drops the time part of the picker's value.
            Program.CurPublisher.InsertSalesRecord(new SalesRecord(title.ID, vendor.ID, edition.VBID, edition.ISBN, radDateTimePicker1.Value.Date,
                quantity, 0, quantity, netIncome, "USD", "", edition.Type, SalesRecord.Sale));
            Program.MainForm.UpdateReports();
            return true;
        }

        protected override void Dispose(bool disposing) {
            if (disposing && components != null) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The text boxes and the date picker have TabStop set to false, so Tab moves only among
        /// the lists and the buttons.
        /// </summary>
        private void InitializeComponent() {
            this.lstTitle = new RadDropDownList();
            this.lstEdition = new RadDropDownList();
            this.txtRetailPrice = new RadTextBox();
            this.txtDiscount = new RadTextBox();
            this.radLabel1 = new RadLabel();
            this.radLabel2 = new RadLabel();
            this.radLabel3 = new RadLabel();
            this.radLabel4 = new RadLabel();
            this.radLabel5 = new RadLabel();
            this.radLabel6 = new RadLabel();
            this.txtInventoryCost = new RadTextBox();
            this.txtQuantity = new RadTextBox();
            this.radLabel7 = new RadLabel();
            this.txtNetIncome = new RadTextBox();
            this.radLabel8 = new RadLabel();
            this.lstCustomer = new RadDropDownList();
            this.radLabel9 = new RadLabel();
            this.radButton1 = new RadButton();
            this.radButton2 = new RadButton();
            this.txtShippingCost = new RadTextBox();
            this.radDateTimePicker1 = new RadDateTimePicker();
            this.radLabel10 = new RadLabel();
            this.radButton3 = new RadButton();
            ((ISupportInitialize)(this.lstTitle)).BeginInit();
            ((ISupportInitialize)(this.lstEdition)).BeginInit();
            ((ISupportInitialize)(this.txtRetailPrice)).BeginInit();
            ((ISupportInitialize)(this.txtDiscount)).BeginInit();
            ((ISupportInitialize)(this.radLabel1)).BeginInit();
            ((ISupportInitialize)(this.radLabel2)).BeginInit();
            ((ISupportInitialize)(this.radLabel3)).BeginInit();
            ((ISupportInitialize)(this.radLabel4)).BeginInit();
            ((ISupportInitialize)(this.radLabel5)).BeginInit();
            ((ISupportInitialize)(this.radLabel6)).BeginInit();
            ((ISupportInitialize)(this.txtInventoryCost)).BeginInit();
            ((ISupportInitialize)(this.txtQuantity)).BeginInit();
            ((ISupportInitialize)(this.radLabel7)).BeginInit();
            ((ISupportInitialize)(this.txtNetIncome)).BeginInit();
            ((ISupportInitialize)(this.radLabel8)).BeginInit();
            ((ISupportInitialize)(this.lstCustomer)).BeginInit();
            ((ISupportInitialize)(this.radLabel9)).BeginInit();
            ((ISupportInitialize)(this.radButton1)).BeginInit();
            ((ISupportInitialize)(this.radButton2)).BeginInit();
            ((ISupportInitialize)(this.txtShippingCost)).BeginInit();
            ((ISupportInitialize)(this.radDateTimePicker1)).BeginInit();
            ((ISupportInitialize)(this.radLabel10)).BeginInit();
            ((ISupportInitialize)(this.radButton3)).BeginInit();
            ((ISupportInitialize)(this)).BeginInit();
            this.SuspendLayout();
            // lstTitle
            this.lstTitle.Location = new Point(73, 67);
            this.lstTitle.Name = "lstTitle";
            this.lstTitle.Size = new Size(202, 20);
            this.lstTitle.TabIndex = 0;
            // lstEdition
            this.lstEdition.Location = new Point(73, 94);
            this.lstEdition.Name = "lstEdition";
            this.lstEdition.Size = new Size(202, 20);
            this.lstEdition.TabIndex = 1;
            // txtRetailPrice
            this.txtRetailPrice.Location = new Point(389, 41);
            this.txtRetailPrice.Name = "txtRetailPrice";
            this.txtRetailPrice.Size = new Size(87, 20);
            this.txtRetailPrice.TabIndex = 2;
            this.txtRetailPrice.TabStop = false;
            // txtDiscount
            this.txtDiscount.Location = new Point(389, 68);
            this.txtDiscount.Name = "txtDiscount";
            this.txtDiscount.Size = new Size(87, 20);
            this.txtDiscount.TabIndex = 3;
            this.txtDiscount.TabStop = false;
            // radLabel1
            this.radLabel1.Location = new Point(12, 67);
            this.radLabel1.Name = "radLabel1";
            this.radLabel1.Size = new Size(27, 18);
            this.radLabel1.TabIndex = 4;
            this.radLabel1.Text = "Title";
            // radLabel2
            this.radLabel2.Location = new Point(12, 94);
            this.radLabel2.Name = "radLabel2";
            this.radLabel2.Size = new Size(41, 18);
            this.radLabel2.TabIndex = 5;
            this.radLabel2.Text = "Edition";
            // radLabel3
            this.radLabel3.Location = new Point(297, 41);
            this.radLabel3.Name = "radLabel3";
            this.radLabel3.Size = new Size(61, 18);
            this.radLabel3.TabIndex = 6;
            this.radLabel3.Text = "Retail Price";
            // radLabel4
            this.radLabel4.Location = new Point(297, 68);
            this.radLabel4.Name = "radLabel4";
            this.radLabel4.Size = new Size(50, 18);
            this.radLabel4.TabIndex = 7;
            this.radLabel4.Text = "Discount";
            // radLabel5
            this.radLabel5.Location = new Point(297, 95);
            this.radLabel5.Name = "radLabel5";
            this.radLabel5.Size = new Size(79, 18);
            this.radLabel5.TabIndex = 8;
            this.radLabel5.Text = "Inventory Cost";
            // radLabel6
            this.radLabel6.Location = new Point(297, 12);
            this.radLabel6.Name = "radLabel6";
            this.radLabel6.Size = new Size(49, 18);
            this.radLabel6.TabIndex = 9;
            this.radLabel6.Text = "Quantity";
            // txtInventoryCost
            this.txtInventoryCost.Location = new Point(389, 95);
            this.txtInventoryCost.Name = "txtInventoryCost";
            this.txtInventoryCost.Size = new Size(87, 20);
            this.txtInventoryCost.TabIndex = 10;
            this.txtInventoryCost.TabStop = false;
            // txtQuantity
            this.txtQuantity.Location = new Point(389, 12);
            this.txtQuantity.Name = "txtQuantity";
            this.txtQuantity.Size = new Size(87, 20);
            this.txtQuantity.TabIndex = 11;
            this.txtQuantity.TabStop = false;
            // radLabel7
            this.radLabel7.Location = new Point(297, 121);
            this.radLabel7.Name = "radLabel7";
            this.radLabel7.Size = new Size(76, 18);
            this.radLabel7.TabIndex = 13;
            this.radLabel7.Text = "Shipping Cost";
            // txtNetIncome
            this.txtNetIncome.Location = new Point(389, 148);
            this.txtNetIncome.Name = "txtNetIncome";
            this.txtNetIncome.Size = new Size(87, 20);
            this.txtNetIncome.TabIndex = 14;
            this.txtNetIncome.TabStop = false;
            // radLabel8
            this.radLabel8.Location = new Point(297, 148);
            this.radLabel8.Name = "radLabel8";
            this.radLabel8.Size = new Size(64, 18);
            this.radLabel8.TabIndex = 15;
            this.radLabel8.Text = "Net Income";
            // lstCustomer
            this.lstCustomer.Location = new Point(73, 41);
            this.lstCustomer.Name = "lstCustomer";
            this.lstCustomer.Size = new Size(202, 20);
            this.lstCustomer.TabIndex = 16;
            // radLabel9
            this.radLabel9.Location = new Point(12, 41);
            this.radLabel9.Name = "radLabel9";
            this.radLabel9.Size = new Size(55, 18);
            this.radLabel9.TabIndex = 17;
            this.radLabel9.Text = "Customer";
            // radButton1
            this.radButton1.Location = new Point(390, 185);
            this.radButton1.Name = "radButton1";
            this.radButton1.Size = new Size(86, 24);
            this.radButton1.TabIndex = 18;
            this.radButton1.Text = "Cancel";
            // radButton2
            this.radButton2.Location = new Point(297, 185);
            this.radButton2.Name = "radButton2";
            this.radButton2.Size = new Size(87, 24);
            this.radButton2.TabIndex = 19;
            this.radButton2.Text = "OK";
            // txtShippingCost
            this.txtShippingCost.Location = new Point(389, 121);
            this.txtShippingCost.Name = "txtShippingCost";
            this.txtShippingCost.Size = new Size(87, 20);
            this.txtShippingCost.TabIndex = 12;
            this.txtShippingCost.TabStop = false;
            // radDateTimePicker1
            this.radDateTimePicker1.Location = new Point(73, 13);
            this.radDateTimePicker1.MinDate = new DateTime(1753, 1, 1, 0, 0, 0, 0);
            this.radDateTimePicker1.Name = "radDateTimePicker1";
            this.radDateTimePicker1.NullDate = new DateTime(1753, 1, 1, 0, 0, 0, 0);
            this.radDateTimePicker1.Size = new Size(201, 20);
            this.radDateTimePicker1.TabIndex = 20;
            this.radDateTimePicker1.TabStop = false;
            this.radDateTimePicker1.Text = "Thursday, June 23, 2011";
            this.radDateTimePicker1.Value = new DateTime(2011, 6, 23, 10, 2, 0, 0);
            // radLabel10
            this.radLabel10.Location = new Point(13, 14);
            this.radLabel10.Name = "radLabel10";
            this.radLabel10.Size = new Size(30, 18);
            this.radLabel10.TabIndex = 21;
            this.radLabel10.Text = "Date";
            // radButton3
            this.radButton3.Location = new Point(204, 185);
            this.radButton3.Name = "radButton3";
            this.radButton3.Size = new Size(87, 24);
            this.radButton3.TabIndex = 22;
            this.radButton3.Text = "Save && Next";
            // SelfSale
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(493, 223);
            this.Controls.Add(this.radButton3);
            this.Controls.Add(this.radLabel10);
            this.Controls.Add(this.radDateTimePicker1);
            this.Controls.Add(this.radButton2);
            this.Controls.Add(this.radButton1);
            this.Controls.Add(this.radLabel9);
            this.Controls.Add(this.lstCustomer);
            this.Controls.Add(this.radLabel8);
            this.Controls.Add(this.txtNetIncome);
            this.Controls.Add(this.radLabel7);
            this.Controls.Add(this.txtShippingCost);
            this.Controls.Add(this.txtQuantity);
            this.Controls.Add(this.txtInventoryCost);
            this.Controls.Add(this.radLabel6);
            this.Controls.Add(this.radLabel5);
            this.Controls.Add(this.radLabel4);
            this.Controls.Add(this.radLabel3);
            this.Controls.Add(this.radLabel2);
            this.Controls.Add(this.radLabel1);
            this.Controls.Add(this.txtDiscount);
            this.Controls.Add(this.txtRetailPrice);
            this.Controls.Add(this.lstEdition);
            this.Controls.Add(this.lstTitle);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SelfSale";
            this.RootElement.ApplyShapeToControl = true;
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Text = "Self Sale";
            this.ThemeName = "ControlDefault";
            ((ISupportInitialize)(this.lstTitle)).EndInit();
            ((ISupportInitialize)(this.lstEdition)).EndInit();
            ((ISupportInitialize)(this.txtRetailPrice)).EndInit();
            ((ISupportInitialize)(this.txtDiscount)).EndInit();
            ((ISupportInitialize)(this.radLabel1)).EndInit();
            ((ISupportInitialize)(this.radLabel2)).EndInit();
            ((ISupportInitialize)(this.radLabel3)).EndInit();
            ((ISupportInitialize)(this.radLabel4)).EndInit();
            ((ISupportInitialize)(this.radLabel5)).EndInit();
            ((ISupportInitialize)(this.radLabel6)).EndInit();
            ((ISupportInitialize)(this.txtInventoryCost)).EndInit();
            ((ISupportInitialize)(this.txtQuantity)).EndInit();
            ((ISupportInitialize)(this.radLabel7)).EndInit();
            ((ISupportInitialize)(this.txtNetIncome)).EndInit();
            ((ISupportInitialize)(this.radLabel8)).EndInit();
            ((ISupportInitialize)(this.lstCustomer)).EndInit();
            ((ISupportInitialize)(this.radLabel9)).EndInit();
            ((ISupportInitialize)(this.radButton1)).EndInit();
            ((ISupportInitialize)(this.radButton2)).EndInit();
            ((ISupportInitialize)(this.txtShippingCost)).EndInit();
            ((ISupportInitialize)(this.radDateTimePicker1)).EndInit();
            ((ISupportInitialize)(this.radLabel10)).EndInit();
            ((ISupportInitialize)(this.radButton3)).EndInit();
            ((ISupportInitialize)(this)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
