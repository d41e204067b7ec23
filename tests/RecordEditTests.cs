/*
 * Drives the Detail report the way a user would: rows are selected in the grid, its context menu
 * is opened and clicked, and modal dialogs are filled in from a timer. The ReportFixture supplies
 * a publisher with four sales, three under the vendor "Kobo: US" and one under "Apple: EU", plus
 * the titles and authors the tests look up. Each test then checks both the stored sales through
 * the Publisher and the rows the report shows afterwards. An edit, delete or new sale is therefore
 * expected to refresh the open report.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Telerik.WinControls.UI;
using TrackerBox;
using Xunit;

namespace TrackerBox.Tests
{
    public class RecordEditTests
    {
        /// <summary>
        /// Selects the Detail grid's rows whose shown cells hold the text, as a user's clicks would.
        /// </summary>
        static void SelectRows(ReportView view, string text)
        {
            // Rows are selected on the one DataGridView among the grid's child controls. A null
            // cell value reads as empty through Convert.ToString. Matching is by substring, so
            // "Kobo: US" picks every row that names that vendor.
            DataGridView shown = ReportFixture.Grid(view).Controls.OfType<DataGridView>().Single();
            shown.ClearSelection();
            foreach (DataGridViewRow row in shown.Rows)
                row.Selected = row.Cells.Cast<DataGridViewCell>().Any(c => Convert.ToString(c.Value).Contains(text));
        }

        /// <summary>
        /// Shows the grid's context menu at a fixed point and returns it, so whatever the menu does
        /// on opening has run before its items are checked or clicked.
        /// </summary>
        static ContextMenuStrip OpenMenu(ReportView view)
        {
            RadGridView grid = ReportFixture.Grid(view);
            grid.ContextMenuStrip.Show(grid, new System.Drawing.Point(10, 10));
            return grid.ContextMenuStrip;
        }

        [Fact]
        public void PublisherRecordIsEditedThroughTheDialog()
        {
            using (ReportFixture fx = new ReportFixture())
            {
                Publisher pub = fx.Publisher;
                Vendor direct = pub.AddVendor("Direct", "USD", Vendor.VENDOR_TYPE_PUBLISHER);
                Title dark = pub.GetTitle("Dark Tide", pub.GetAuthor("Jane Roe").ID);
                pub.InsertSalesRecord(new SalesRecord(dark.ID, direct.ID, "D1", "", new DateTime(2020, 3, 5), 4, 0, 4, 20m, "USD", "", 1));
                ReportView view = fx.Form.ShowReport(ReportView.ReportType.Detail);

                SelectRows(view, "Apple: EU");
                ContextMenuStrip menu = OpenMenu(view);
                // Editing is offered for the sale under Direct, a publisher-type vendor, and not
                // for the Apple: EU sale.
                Assert.False(menu.Items["miEditRecord"].Available);
                menu.Close();

                SelectRows(view, "Direct");
                menu = OpenMenu(view);
                Assert.True(menu.Items["miEditRecord"].Available);
                menu.Close();
                // Clicking Edit Record shows the dialog modally, so the test reaches it from a
                // timer whose ticks still run on the message loop meanwhile. Each tick looks for
                // the dialog, and the timer stops once it is found so the fields are filled just
                // once.
                Timer drive = new Timer { Interval = 50 };
                drive.Tick += (s, e) =>
                {
                    PublisherRoyaltyImporter dialog = Application.OpenForms.OfType<PublisherRoyaltyImporter>().FirstOrDefault();
                    if (dialog == null) return;
                    drive.Stop();
                    Assert.Equal("4", dialog.Controls["txtUnits"].Text);
                    // The dialog opens showing the record's 4 units. 7 sold and 1 returned are
                    // entered before OK.
                    dialog.Controls["txtUnits"].Text = "7";
                    dialog.Controls["txtReturns"].Text = "1";
                    ((Button)dialog.Controls["btnOk"]).PerformClick();
                };
                drive.Start();
                menu.Items["miEditRecord"].PerformClick();
                drive.Dispose();

                // The record is the fifth sale, after the fixture's four. Net units come out as 7
                // - 1 = 6, while the income of 20 is kept.
                SalesRecord edited = pub.GetSalesRecord(5);
                Assert.Equal(7, edited.UnitsSold);
                Assert.Equal(1, edited.UnitsRefunded);
                Assert.Equal(6, edited.NetUnitsSold);
                // Report rows are read as pipe-joined cell text, so the vendor, then the units,
                // returns, net units and income, appear as one run.
                Assert.Contains(ReportFixture.Rows(view), r => r.Contains("|Direct|") && r.Contains("|7|1|6|20|"));
            }
        }

        [Fact]
        public void DeleteAsksAndRemovesOnlyAfterYes()
        {
            using (ReportFixture fx = new ReportFixture())
            {
                ReportView view = fx.Form.ShowReport(ReportView.ReportType.Detail);
                SelectRows(view, "Kobo: US");
                // Substring matching selects all three Kobo: US rows.
                Assert.Equal(3, ReportFixture.Grid(view).SelectedRows.Count);

                fx.Form.Answer = DialogResult.No;
                OpenMenu(view).Items["miDeleteRecord"].PerformClick();
                // The prompt names the count of selected records, and answering No leaves all four
                // sales in place.
                Assert.Contains("delete 3 records", fx.Form.Messages.Last());
                Assert.Equal(4, fx.Sales().Count);

                SelectRows(view, "Kobo: US");
                fx.Form.Answer = DialogResult.Yes;
                OpenMenu(view).Items["miDeleteRecord"].PerformClick();
                // With Yes, only the Apple: EU sale is left in the file and only one row in the
                // report.
                Assert.Equal(new[] { "Apple: EU" }, fx.Sales().Select(fx.VendorOf));
                Assert.Single(ReportFixture.Rows(view));
            }
        }

        [Fact]
        public void SelfSaleStoresSalesAndRefusesABadQuantity()
        {
            using (ReportFixture fx = new ReportFixture())
            {
                fx.Publisher.AddVendor("Direct", "USD", Vendor.VENDOR_TYPE_PUBLISHER);
                ReportView view = fx.Form.ShowReport(ReportView.ReportType.Detail);
                // The timer writes what it saw into these strings, and the asserts run after the
                // menu click returns.
                string customers = null, refused = null, cleared = null;
                Timer drive = new Timer { Interval = 50 };
                drive.Tick += (s, e) =>
                {
                    SelfSale dialog = Application.OpenForms.OfType<SelfSale>().FirstOrDefault();
                    if (dialog == null) return;
                    drive.Stop();
                    RadDropDownList customer = ReportFixture.Find<RadDropDownList>(dialog, "lstCustomer");
                    RadDropDownList title = ReportFixture.Find<RadDropDownList>(dialog, "lstTitle");
                    // The customer list offers the publisher-type vendors, here only Direct.
                    // Typing a name not in the list, Book Fair, is still accepted.
                    customers = string.Join(",", customer.Items.Select(i => i.Text));
                    customer.Text = "Book Fair";
                    title.SelectedIndex = title.Items.IndexOf(title.Items.Single(i => i.Text == "Light"));
                    // A quantity that is not a number is refused. radButton2 shows the error and
                    // stores nothing, so the count stays at the fixture's four.
                    dialog.Controls["txtQuantity"].Text = "abc";
                    ((Button)dialog.Controls["radButton2"]).PerformClick();
                    refused = fx.Form.Messages.LastOrDefault() + "|" + fx.Sales().Count;
                    dialog.Controls["txtQuantity"].Text = "2";
                    dialog.Controls["txtRetailPrice"].Text = "10";
                    dialog.Controls["txtDiscount"].Text = "40";
                    dialog.Controls["txtInventoryCost"].Text = "1";
                    dialog.Controls["txtShippingCost"].Text = "0.5";
                    ((Button)dialog.Controls["radButton3"]).PerformClick();
                    cleared = dialog.Controls["txtQuantity"].Text + dialog.Controls["txtRetailPrice"].Text;
                    dialog.Controls["txtQuantity"].Text = "1";
                    // This time the net income, 9.99, is typed directly, and radButton2 stores it.
                    dialog.Controls["txtNetIncome"].Text = "9.99";
                    ((Button)dialog.Controls["radButton2"]).PerformClick();
                    // If the dialog is still visible it is closed here, so the menu click below
                    // can return.
                    if (dialog.Visible)
                        dialog.Close();
                };
                drive.Start();
                ToolStripMenuItem file = (ToolStripMenuItem)fx.Form.MainMenuStrip.Items[0];
                // The Self Sale item sits in the first top-level menu.
                file.DropDownItems.Cast<ToolStripItem>().Single(i => i.Text == "&Self Sale...").PerformClick();
                drive.Dispose();

                Assert.Equal("Direct", customers);
                Assert.Equal("Self Sale: Please choose a customer, title and edition, enter a whole number quantity, and enter the amounts as numbers.|4", refused);
                Assert.Equal("", cleared);
                // The typed customer became a new USD vendor of publisher type.
                Vendor fair = fx.Publisher.FindVendor("Book Fair", "USD");
                Assert.Equal(Vendor.VENDOR_TYPE_PUBLISHER, fair.VendorType);
                List<SalesRecord> sales = fx.Sales().Skip(4).ToList();
                // Both sales are plain sales of Light. The first net income, 10.5, comes from the
                // quantity, price, discount and cost fields, and the second is the typed 9.99.
                Assert.Equal(new[] { "Light|2|2|10.5|Sale", "Light|1|1|9.99|Sale" },
                    sales.Select(r => fx.TitleOf(r) + "|" + r.UnitsSold + "|" + r.NetUnitsSold + "|" + r.NetIncome.ToString(System.Globalization.CultureInfo.InvariantCulture) + "|" + r.TransactionType));
                // Each sale is stored under the new vendor, dated today, in USD, with the VBID the
                // fixture gave Light.
                Assert.All(sales, r => Assert.True(r.VendorID == fair.ID && r.SalesDate == DateTime.Today && r.Currency == "USD" && r.VBID == "L1"));
                // The open report picks up the two new rows.
                Assert.Equal(2, ReportFixture.Rows(view).Count(r => r.Contains("|Book Fair|")));
            }
        }
    }
}
