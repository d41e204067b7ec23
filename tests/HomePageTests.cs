/*
 * Seeds a publisher with two titles, two vendors and three sales, then reads the home page's three
 * charts back as label=value text. It checks that the charts follow the date-range and
 * transaction-type choices and the vendor-combining menu item, and that those choices survive
 * closing and reopening the file. Finally it breaks the sales table and checks that each chart
 * reports its own failure.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using System.Windows.Forms.DataVisualization.Charting;
using Telerik.WinControls.UI;
using TrackerBox;
using Xunit;

namespace TrackerBox.Tests
{
    public class HomePageTests
    {
        /// <summary>
        /// Flattens every series into label=value pairs in series and point order, so one string
        /// checks both the values and the order they are drawn in.
        /// </summary>
        static string Points(Chart chart)
        {
            return string.Join("; ", chart.Series.SelectMany(s => s.Points.Select(p => p.AxisLabel + "=" + p.YValues[0])));
        }

        [Fact]
        public void ChartsFollowTheChosenRangeAndTypesAndKeepThem()
        {
            using (ProgramFixture fx = new ProgramFixture())
            {
                Publisher pub = fx.Publisher;
                Author jane = pub.AddAuthor("Jane Roe");
                Title dark = pub.AddTitle("Dark Tide", "D1", "", jane.ID);
                Title light = pub.AddTitle("Light", "L1", "", jane.ID);
                Vendor kindleUS = pub.GetVendor("Amazon Kindle: US", "USD");
                Vendor kobo = pub.GetVendor("Kobo: CA", "CAD");
                pub.SetDefaultVendorAliases();
                // Mid-June of last year, so this date stays inside the date range chosen below
                // while the 2020 sale falls outside it.
                DateTime lastYear = new DateTime(DateTime.Now.Year - 1, 6, 15);
                pub.InsertSalesRecord(new SalesRecord(dark.ID, kindleUS.ID, "D1", "", lastYear, 3, 0, 3, 6m, "USD", "", 1));
                pub.InsertSalesRecord(new SalesRecord(light.ID, kobo.ID, "L1", "", new DateTime(2020, 1, 31), 5, 0, 5, 9m, "CAD", "", 1));
                // A borrow of 4 with no income. It is not shown until its type is checked, and it
                // lifts Light to 4 and last year's trend month to 3 + 4 = 7.
                pub.InsertSalesRecord(new SalesRecord(light.ID, kindleUS.ID, "L1", "", lastYear, 4, 0, 4, 0m, "USD", "", 1, SalesRecord.Borrow));
                // The charts reflect the inserted rows only after this refresh.
                fx.Form.UpdateReports();

                HomePage home = fx.Form.Controls.Find("HomePage", true).OfType<HomePage>().Single();
                Chart titles = ReportFixture.Find<Chart>(home, "chartTopTenSales");
                Chart vendors = ReportFixture.Find<Chart>(home, "chartTopVendors");
                Chart trend = ReportFixture.Find<Chart>(home, "chartSalesTrend");
                // All time, sales only: best seller drawn last, so it is on top.
                Assert.Equal("Dark Tide=3; Light=5", Points(titles));
                Assert.Equal("Amazon Kindle: US=3; Kobo: CA=5", Points(vendors));
                // Trend points run oldest month first.
                Assert.Equal("Jan-2020=5; " + lastYear.ToString("MMM-yyyy") + "=3", Points(trend));

                // Setting the index redraws the charts at once: only the last-year sale of Dark
                // Tide (3) is left.
                ReportFixture.Find<RadDropDownList>(home, "listDateRange").SelectedIndex = 2;
                Assert.Equal("Dark Tide=3", Points(titles));
                RadCheckedDropDownList types = ReportFixture.Find<RadCheckedDropDownList>(home, "lstTransactionType");
                types.Items[1].Checked = true;
                Assert.Equal("Dark Tide=3; Light=4", Points(titles));
                Assert.Equal(lastYear.ToString("MMM-yyyy") + "=7", Points(trend));
                // With the first type unchecked only borrows remain, so Dark Tide drops out.
                types.Items[0].Checked = false;
                Assert.Equal("Light=4", Points(titles));

                // The first context-menu item combines vendors. With only borrows left, the single
                // vendor point is the Kindle borrow of 4 under the combined name.
                ToolStripItem combine = vendors.ContextMenuStrip.Items[0];
                combine.PerformClick();
                Assert.Equal("Amazon Kindle=4", Points(vendors));

                fx.Form.CloseFile();
                Assert.True(fx.Form.OpenFile(fx.PathOf("books.tbx")));
                // Looked up again so the checks read the home page present after reopening.
                home = fx.Form.Controls.Find("HomePage", true).OfType<HomePage>().Single();
                Assert.Equal(2, ReportFixture.Find<RadDropDownList>(home, "listDateRange").SelectedIndex);
                // Only the second of the five transaction types stays checked, as left before
                // closing.
                Assert.Equal(new[] { false, true, false, false, false }, ReportFixture.Find<RadCheckedDropDownList>(home, "lstTransactionType").Items.Select(i => i.Checked));
                Assert.True(((RadMenuItem)ReportFixture.Find<Chart>(home, "chartTopVendors").ContextMenuStrip.Items[0]).IsChecked);
                Assert.Equal("Amazon Kindle=4", Points(ReportFixture.Find<Chart>(home, "chartTopVendors")));
                // No messages so far, so the count below holds only the query failures.
                Assert.Empty(fx.Form.Messages);

                // A query that fails is reported for each chart, and the program goes on.
                new System.Data.SQLite.SQLiteCommand("alter table sales rename to sales_gone", fx.Publisher.Connection).ExecuteNonQuery();
                fx.Form.UpdateReports();
                Assert.Equal(3, fx.Form.Messages.Count);
            }
        }
    }
}
