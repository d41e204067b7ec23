/*
 * Checks the static helpers importers rely on: matching a report line to a title, merging
 * duplicate sales lines, and reading currency and month names. Title matching needs an open
 * publisher, so it runs inside a ProgramFixture. The other tests call ReportImporter with plain
 * values and need no file.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using TrackerBox;
using Xunit;

namespace TrackerBox.Tests
{
    public class ReportImporterTests
    {
        [Fact]
        public void ReconcileMatchesByIsbnThenNameAndHonoursTheSkipList()
        {
            using (ProgramFixture fx = new ProgramFixture())
            {
                Publisher pub = fx.Publisher;
                Vendor vendor = pub.GetVendor("Kobo", "USD");
                Author jane = pub.AddAuthor("Jane Roe");
                // With no match yet, the title is created under the given author.
                Title dark = ReportImporter.ReconcileTitle(vendor, "Dark Tide", "K1", "978-1-2345-6789-7", jane);
                Assert.Equal(jane.ID, dark.AuthorId);

                // Another vendor's name for the same ISBN lands on the same title, with its edition.
                Title same = ReportImporter.ReconcileTitle(vendor, "Dark Tide: A Novel", "A1", "978-1-2345-6789-7", null, 2);
                Assert.Equal(dark.ID, same.ID);
                Assert.Equal(2, pub.GetEdition("A1", "978-1-2345-6789-7", dark.ID).Type);

                // Same name and author without an ISBN match: the same title gets the new edition.
                Assert.Equal(dark.ID, ReportImporter.ReconcileTitle(vendor, "Dark Tide", "P1", "", jane).ID);
                // A different author with the same title name gets a new title.
                Assert.NotEqual(dark.ID, ReportImporter.ReconcileTitle(vendor, "Dark Tide", "P2", "", pub.AddAuthor("John Doe")).ID);

                pub.AddToSkipList("Sampler");
                // A name on the skip list yields null instead of a title.
                Assert.Null(ReportImporter.ReconcileTitle(vendor, "Sampler", "S1", "", jane));
            }
        }

        [Fact]
        public void SalesOfTheSameRecordAreSummed()
        {
            List<SalesRecord> list = new List<SalesRecord>();
            DateTime d = new DateTime(2020, 1, 31);
            ReportImporter.AddSalesRecord(list, new SalesRecord(1, 2, "V", "I", d, 0, 0, 0, 0m, "USD", "US", 1));
            // Lines with the same title, vendor, IDs, date, currency and text field are summed.
            // The all-zero first line plus this one gives 3 units, 2 net units and 4.5 income.
            ReportImporter.AddSalesRecord(list, new SalesRecord(1, 2, "V", "I", d, 3, 1, 2, 4.5m, "USD", "US", 1));
            // A different value in that text field, GB against US, keeps this line separate, so
            // the list holds two records.
            ReportImporter.AddSalesRecord(list, new SalesRecord(1, 2, "V", "I", d, 1, 0, 1, 1m, "USD", "GB", 1));
            Assert.Equal(2, list.Count);
            Assert.Equal(3, list[0].UnitsSold);
            Assert.Equal(2, list[0].NetUnitsSold);
            Assert.Equal(4.5m, list[0].NetIncome);
            Assert.Equal(SalesRecord.Sale, list[0].TransactionType);
        }

        [Fact]
        public void CurrencyAndMonthNamesAreRead()
        {
            // Currency text is trimmed and matched without regard to case, and full names and
            // symbols map to codes too.
            Assert.Equal("USD", ReportImporter.CurrencyFromString(" usd "));
            Assert.Equal("USD", ReportImporter.CurrencyFromString("US Dollar"));
            Assert.Equal("USD", ReportImporter.CurrencyFromString("$"));
            Assert.Equal("GBP", ReportImporter.CurrencyFromString("£"));
            Assert.Equal(3, ReportImporter.MonthFrom3Letter("Mar"));
            Assert.Equal(12, ReportImporter.MonthFrom3Letter("dec"));
            // An unknown abbreviation gives 0 rather than an error.
            Assert.Equal(0, ReportImporter.MonthFrom3Letter("Foo"));
            // Month names follow the culture passed in, so the German "Okt" parses, and a format
            // without a day gives the first of the month.
            Assert.Equal(new DateTime(2016, 10, 1), Utils.StringToDate("Okt 2016", "MMM yyyy", new CultureInfo("de-DE")));
        }
    }
}
