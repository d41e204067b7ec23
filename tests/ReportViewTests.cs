/*
 * Checks the main window's report views against four fixed sales records. ReportFixture builds on
 * ProgramFixture's new file, adds one author, two titles, two vendors and the records, and gives
 * helpers that read back what a view shows: grid rows as '|'-joined text and chart series as
 * name=values. Each test opens a report through Form.ShowReport, works the view's controls found
 * by name, and compares the read-back text with expected strings. Each test makes its own fixture
 * in a using block, so the file and window are closed before the next test.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Windows.Forms.DataVisualization.Charting;
using Telerik.WinControls.UI;
using TrackerBox;
using Xunit;

namespace TrackerBox.Tests
{
    /// <summary>
    /// A file with sales of two titles through two vendors over two months, opened in the shown
    /// main window.
    /// </summary>
    class ReportFixture : ProgramFixture
    {
        /// <summary>
        /// The base constructor has already created books.tbx and set Program.CurPublisher, so
        /// Publisher below refers to that new file.
        /// </summary>
        public ReportFixture()
        {
            // The window is shown first because a WinForms control reports Visible as false, and
            // cannot take the focus, while its parent window is hidden; the pager and focus checks
            // depend on this.
            Form.Show();
            Publisher pub = Publisher;
            Author jane = pub.AddAuthor("Jane Roe");
            Title dark = pub.AddTitle("Dark Tide", "D1", "", jane.ID);
            Title light = pub.AddTitle("Light", "L1", "", jane.ID);
            // The vendor IDs returned here are the ones the records below point to.
            Vendor kobo = pub.GetVendor("Kobo: US", "USD");
            Vendor apple = pub.GetVendor("Apple: EU", "EUR");
            // Across the four records, January holds 3 Dark Tide units plus 1 borrowed Light unit
            // (4 units, 6.5 USD), and February holds 2 Dark Tide units in EUR plus 5 Light units
            // (7 units).
            pub.InsertSalesRecord(new SalesRecord(dark.ID, kobo.ID, "D1", "", new DateTime(2020, 1, 15), 3, 0, 3, 6m, "USD", "", 1));
            pub.InsertSalesRecord(new SalesRecord(dark.ID, apple.ID, "D1", "", new DateTime(2020, 2, 10), 2, 0, 2, 4m, "EUR", "", 1));
            pub.InsertSalesRecord(new SalesRecord(light.ID, kobo.ID, "L1", "", new DateTime(2020, 2, 20), 5, 0, 5, 10m, "USD", "", 1));
            // The trailing SalesRecord.Borrow marks this record as a borrow, so type-split reports
            // list it apart from the three sales.
            pub.InsertSalesRecord(new SalesRecord(light.ID, kobo.ID, "L1", "", new DateTime(2020, 1, 25), 1, 0, 1, 0.5m, "USD", "", 1, SalesRecord.Borrow));
        }

        public static T Find<T>(Control view, string name) where T : Control
        {
            // Find searches nested controls as well; Single throws unless exactly one control has
            // the name, and the cast throws if it is of another type.
            return (T)view.Controls.Find(name, true).Single();
        }

        public static RadGridView Grid(ReportView view) { return Find<RadGridView>(view, "radGridView1"); }

        /// <summary>
        /// The grid's rows, each as its shown cells joined by '|'.
        /// </summary>
        public static List<string> Rows(ReportView view)
        {
            RadGridView grid = Grid(view);
            // Only visible columns are read, in column order, and values are formatted with the
            // invariant culture, so a date prints as 02/20/2020 00:00:00 and a decimal as 10 on
            // any machine.
            return grid.Rows.Select(r => string.Join("|", grid.Columns.Where(c => c.IsVisible).Select(c => Convert.ToString(r.Cells[c.Name].Value, System.Globalization.CultureInfo.InvariantCulture)))).ToList();
        }

        /// <summary>
        /// The chart's series with their points' values; none when the report has no chart page.
        /// </summary>
        public static List<string> Series(ReportView view)
        {
            // OfType with SingleOrDefault yields null when no chart control exists, as for the
            // Detail report, which gives an empty list.
            Chart chart = view.Controls.Find("chart1", true).OfType<Chart>().SingleOrDefault();
            if (chart == null) return new List<string>();
            // Only each point's first Y value is printed.
            return chart.Series.Select(s => s.Name + "=" + string.Join(",", s.Points.Select(p => p.YValues[0]))).ToList();
        }
    }

    public class ReportViewTests
    {
        /// <summary>
        /// Each case gives the report type, the expected grid row count and the expected series.
        /// For MonthUnits, "Jane Roe=4,7" is January 3+1 units and February 2+5 units.
        /// </summary>
        [Theory]
        [InlineData(ReportView.ReportType.Detail, 4, "")]
        [InlineData(ReportView.ReportType.NetUnits, 3, "Sale=5,5;Borrow=0,1")]
        [InlineData(ReportView.ReportType.NetIncome, 4, "USD - Borrow=0.5,0;USD - Sale=10,6;EUR - Sale=0,4")]
        [InlineData(ReportView.ReportType.MonthUnits, 2, "Jane Roe=4,7")]
        [InlineData(ReportView.ReportType.MonthIncome, 3, "Jane Roe(EUR)=0,4;Jane Roe(USD)=6.5,10")]
        [InlineData(ReportView.ReportType.MonthTitleUnits, 4, "Dark Tide(Jane Roe)=3,2;Light(Jane Roe)=1,5")]
        [InlineData(ReportView.ReportType.MonthTitleIncome, 4, "Dark Tide(EUR)=0,4;Dark Tide(USD)=6,0;Light(USD)=0.5,10")]
        [InlineData(ReportView.ReportType.MonthTitleVendorUnits, 4, "Dark Tide(Jane Roe) [Apple: EU]=0,2;Light(Jane Roe) [Kobo: US]=1,5;Dark Tide(Jane Roe) [Kobo: US]=3,0")]
        [InlineData(ReportView.ReportType.MonthTitleVendorIncome, 4, "Dark Tide[Apple: EU](EUR)=0,4;Dark Tide[Kobo: US](USD)=6,0;Light[Kobo: US](USD)=0.5,10")]
        public void EachReportShowsItsRowsAndSeries(ReportView.ReportType type, int rows, string series)
        {
            using (ReportFixture fx = new ReportFixture())
            {
                ReportView view = fx.Form.ShowReport(type);
                Assert.Equal(rows, ReportFixture.Rows(view).Count);
                Assert.Equal(series, string.Join(";", ReportFixture.Series(view)));
                // No message box may have been raised while the report was built.
                Assert.Empty(fx.Form.Messages);
            }
        }

        [Fact]
        public void VendorAndDateFiltersNarrowTheReport()
        {
            using (ReportFixture fx = new ReportFixture())
            {
                ReportView view = fx.Form.ShowReport(ReportView.ReportType.Detail);
                RadListControl vendors = ReportFixture.Find<RadListControl>(view, "lstVendor");
                Assert.Equal(new[] { "Any", "Apple: EU", "Kobo: US" }, vendors.Items.Select(i => i.Text));
                Assert.True(vendors.Items[0].Selected);
                // Index 2 is Kobo: US in the list checked just above.
                vendors.Items[2].Selected = true;
                // Choosing a vendor drops the "Any" entry.
                Assert.False(vendors.Items[0].Selected);
                ReportFixture.Find<RadButton>(view, "btnRefresh").PerformClick();
                // Only the three Kobo records remain; the Apple record is gone.
                Assert.Equal(3, ReportFixture.Rows(view).Count);
                Assert.All(ReportFixture.Rows(view), r => Assert.Contains("|Kobo: US|", r));

                RadDropDownList range = ReportFixture.Find<RadDropDownList>(view, "listDateRange");
                // The entry at index 6 is one that enables the start-date checkbox, as the next
                // assertion requires.
                range.SelectedIndex = 6;
                RadCheckBox from = ReportFixture.Find<RadCheckBox>(view, "chkStartDate");
                Assert.True(from.Enabled);
                from.Checked = true;
                ReportFixture.Find<RadDateTimePicker>(view, "dtStartDate").Value = new DateTime(2020, 2, 1);
                // There is no refresh click here, so the date change must update the grid by
                // itself; of the three Kobo records, only the one from 20 February is on or after
                // the start date.
                Assert.Equal(new[] { "Jane Roe|Light|Kobo: US|L1||Electronic|02/20/2020 00:00:00|5|0|5|10|USD|Sale" }, ReportFixture.Rows(view));
            }
        }

        [Fact]
        public void SavedFilterComesBackAfterReopeningAndCanBeRemoved()
        {
            using (ReportFixture fx = new ReportFixture())
            {
                ReportView view = fx.Form.ShowReport(ReportView.ReportType.MonthTitleUnits);
                // Items[1] is Dark Tide, as the title selection restored later shows.
                ReportFixture.Find<RadListControl>(view, "lstTitle").Items[1].Selected = true;
                RadDropDownList filters = ReportFixture.Find<RadDropDownList>(view, "lstSavedFilters");
                Assert.Equal("-- Default --", filters.SelectedItem.Text);
                // The name of the new set comes from the text typed into the drop-down.
                filters.Text = "Dark only";
                ReportFixture.Find<RadButton>(view, "btnSaveFilter").PerformClick();
                Assert.Equal("Dark only", fx.Publisher.GetSavedFilters().Single().Name);

                fx.Form.CloseFile();
                Assert.True(fx.Form.OpenFile(fx.PathOf("books.tbx")));
                view = fx.Form.ShowReport(ReportView.ReportType.MonthTitleUnits);
                // After reopening, the default set is active, so all four rows are back.
                Assert.Equal(4, ReportFixture.Rows(view).Count);
                filters = ReportFixture.Find<RadDropDownList>(view, "lstSavedFilters");
                Assert.Equal(new[] { "-- Default --", "Dark only" }, filters.Items.Select(i => i.Text));
                filters.SelectedIndex = 1;
                Assert.Equal(new[] { "Dark Tide" }, ReportFixture.Find<RadListControl>(view, "lstTitle").SelectedItems.Select(i => i.Text));
                // The restored title filter narrows the chart to the Dark Tide series.
                Assert.Equal("Dark Tide(Jane Roe)=3,2", string.Join(";", ReportFixture.Series(view)));

                // The removal asks for confirmation, and Yes lets it go ahead.
                fx.Form.Answer = DialogResult.Yes;
                ReportFixture.Find<RadButton>(view, "btnTrashFilter").PerformClick();
                Assert.Empty(fx.Publisher.GetSavedFilters());
                Assert.Single(filters.Items);
                // With no set selected, remove does nothing.
                ReportFixture.Find<RadButton>(view, "btnTrashFilter").PerformClick();
                Assert.Single(filters.Items);
            }
        }

        [Fact]
        public void ChartPagesStepThroughTheSeries()
        {
            using (ReportFixture fx = new ReportFixture())
            {
                ReportView view = fx.Form.ShowReport(ReportView.ReportType.MonthTitleUnits);
                RadCommandBar pager = ReportFixture.Find<RadCommandBar>(view, "radCommandBar1");
                // With both series fitting on one chart, the pager stays hidden.
                Assert.False(pager.Visible);
                view.MaxSeriesPerChart = 1;
                // With at most one series per chart, the refresh splits the two series into two
                // pages, and the pager appears.
                ReportFixture.Find<RadButton>(view, "btnRefresh").PerformClick();
                Assert.True(pager.Visible);
                Assert.Equal("Dark Tide(Jane Roe)=3,2", string.Join(";", ReportFixture.Series(view)));
                ToolStripItem previous = pager.Items["btnPreviousPage"], next = pager.Items["btnNextPage"];
                // On the first page there is no previous page, and on the last there is no next.
                Assert.False(previous.Enabled);
                next.PerformClick();
                Assert.Equal("Light(Jane Roe)=1,5", string.Join(";", ReportFixture.Series(view)));
                Assert.False(next.Enabled);
                previous.PerformClick();
                Assert.Equal("Dark Tide(Jane Roe)=3,2", string.Join(";", ReportFixture.Series(view)));
            }
        }

        [Fact]
        public void ClosingAViewThatHoldsTheFocusKeepsTheProgram()
        {
            using (ReportFixture fx = new ReportFixture())
            {
                ReportView view = fx.Form.ShowReport(ReportView.ReportType.Detail);
                TabPage page = (TabPage)view.Parent;
                ReportFixture.Find<RadListControl>(view, "lstVendor").Focus();
                Assert.True(page.ContainsFocus);
                fx.Form.CloseView(page);
                // Pending window messages are processed here, so any work queued by the close runs
                // before the checks.
                Application.DoEvents();
                Assert.True(page.IsDisposed);
                // The open file must still be loaded after the focused view is closed.
                Assert.NotNull(Program.CurPublisher);
            }
        }
    }
}
