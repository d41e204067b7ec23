/*
 * Imports one small sample per report format through MainForm.ImportFile and checks the stored
 * sales records field by field. Workbook samples are built on the spot with ImportTests.WriteXlsx,
 * using R to place cells at fixed column indexes and leave the gaps empty; CSV samples come from
 * ProgramFixture.Data. Each test starts a fresh ProgramFixture, so fx.Sales() holds only what that
 * test imported. The indexes used assume the records come back in the order of the sample rows and
 * files. Form.Answer sets in advance the reply to any question, and Form.Messages collects what
 * the form reports, which most tests expect to stay empty.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using TrackerBox;
using Xunit;

namespace TrackerBox.Tests
{
    /// <summary>
    /// Each importer's report, from a small sample, through MainForm.ImportFile into the sales table.
    /// </summary>
    public class ImporterTests
    {
        static void AssertSale(ProgramFixture fx, SalesRecord s, string title, string vendor, DateTime date,
            int sold, int returned, int net, decimal income, string currency)
        {
            // Title and vendor are compared by name through the fixture's lookups, not by ID.
            Assert.Equal(title, fx.TitleOf(s));
            Assert.Equal(vendor, fx.VendorOf(s));
            Assert.Equal(date, s.SalesDate);
            // Sold, returned and net are passed separately because the formats do not keep net =
            // sold - returned. A page-read row stores 0, 0, 250, and one earnings return stores 0,
            // -1, -1.
            Assert.Equal(sold, s.UnitsSold);
            Assert.Equal(returned, s.UnitsRefunded);
            Assert.Equal(net, s.NetUnitsSold);
            Assert.Equal(income, s.NetIncome);
            Assert.Equal(currency, s.Currency);
        }

        /// <summary>
        /// A row of width cells from index/value pairs, e.g. R(5, 0, "Title", 4, 2.5).
        /// </summary>
        static object[] R(int width, params object[] pairs)
        {
            // Example: R(5, 0, "Title", 4, 2.5) gives { "Title", null, null, null, 2.5 }.
            object[] row = new object[width];
            // Pairs are read two at a time as index then value, so pairs needs an even length and
            // each index must be below width.
            for (int i = 0; i < pairs.Length; i += 2)
                row[(int)pairs[i]] = pairs[i + 1];
            return row;
        }

        [Fact]
        public void AcxRoyaltyAndBountyReports()
        {
            using (ProgramFixture fx = new ProgramFixture())
            {
                string file = ImportTests.WriteXlsx(fx.PathOf("acx.xlsx"),
                    ("Summary", new[] { new object[] { "ACX" } }),
                    ("Sales Details", new[] {
                        // Column 0 is an empty margin cell on every row.
                        R(16, 0, "", 1, "Content Sales Royalty Report", 9, "Jan-2020", 15, "ACX"), R(1, 0, ""), R(1, 0, ""),
                        R(18, 0, "", 1, "Product ID", 2, "Title", 3, "Author", 4, "Payee", 5, "Format", 15, "Units", 17, "Royalty Earned"),
                        R(18, 0, "", 1, "B0ACX00001", 2, "Dark Tide", 3, "Jane Roe", 4, "Pub LLC", 5, "Audiobook", 15, 3, 17, 7.5),
                        R(18, 0, "", 1, "B0ACX00002", 2, "Light Again", 3, "Jane Roe", 4, "Pub LLC", 5, "Audiobook", 15, 1, 17, 2.25),
                        R(2, 0, "", 1, "Grand Total") }));
                Assert.True(fx.Form.ImportFile(file));
                var sales = fx.Sales();
                Assert.Equal(2, sales.Count);
                // The month text becomes its first day, and the vendor is "ACX: " followed by the
                // payee. The file holds no currency, yet USD is stored.
                AssertSale(fx, sales[0], "Dark Tide", "ACX: Pub LLC", new DateTime(2020, 1, 1), 3, 0, 3, 7.5m, "USD");
                // The Format column ends up in RoyaltyRate.
                Assert.Equal("Audiobook", sales[0].RoyaltyRate);
                AssertSale(fx, sales[1], "Light Again", "ACX: Pub LLC", new DateTime(2020, 1, 1), 1, 0, 1, 2.25m, "USD");

                file = ImportTests.WriteXlsx(fx.PathOf("acx-bounty.xlsx"),
                    ("Bounty", new[] { R(1), R(5, 0, "Content Sales Bounty Report", 4, "Feb 2020 ($50.00)"), R(1),
                        new object[] { "Parent Product ID", "Title", "Author", "Marketplace Name", "Digital_Isbn", "Eligible ALs", "Bounty Due" },
                        new object[] { "B0ACX00001", "Dark Tide", "Jane Roe", "Pub LLC", null, 2, 50 } }));
                Assert.True(fx.Form.ImportFile(file));
                sales = fx.Sales();
                // The bounty is appended as a third record, with the same title and vendor as the
                // first royalty row.
                Assert.Equal(3, sales.Count);
                AssertSale(fx, sales[2], "Dark Tide", "ACX: Pub LLC", new DateTime(2020, 2, 1), 2, 0, 2, 50m, "USD");
                Assert.Equal(SalesRecord.Bounty, sales[2].TransactionType);
                Assert.Empty(fx.Form.Messages);
            }
        }

        [Fact]
        public void AmazonKdpWorkbookInEnglishAndSpanish()
        {
            using (ProgramFixture fx = new ProgramFixture())
            {
                // One period row shared by every sheet; each sheet's month comes from it.
                object[] period = { "Sales Period", "Jan-2020" };
                string file = ImportTests.WriteXlsx(fx.PathOf("kdp.xlsx"),
                    ("Total Royalty", new[] { period, R(15, 0, "Title", 1, "Author", 2, "ASIN/ISBN", 3, "Marketplace", 4, "Units Sold",
                        5, "Units Refunded", 6, "Net Units Sold or KENP Read", 14, "Royalty"), R(15, 0, "Dark Tide") }),
                    ("eBook Royalty", new[] { period, new object[] { "Title", "Author", "ASIN" },
                        R(15, 0, "Dark Tide", 1, "Jane Roe", 2, "B0KDP00001", 3, "Amazon.com", 4, 3, 5, 1, 6, 2, 7, "70%", 8, "Standard", 9, "USD", 14, 4.2) }),
                    ("Paperback Royalty", new[] { period, new object[] { "Title", "Author", "ISBN" },
                        R(12, 0, "Light Again", 1, "Jane Roe", 2, "9781234567880", 3, "Amazon.com", 4, 2, 5, 0, 6, "60%", 7, "Standard", 10, 5.1, 11, "USD") }),
                    ("KENP Read", new[] { period, R(7, 0, "Title", 5, "Royalty"),
                        new object[] { "Dark Tide", "Jane Roe", "B0KDP00001", "Amazon.com", 250, 1.1, "USD" } }));
                Assert.True(fx.Form.ImportFile(file));
                var sales = fx.Sales();
                Assert.Equal(3, sales.Count);
                DateTime jan = new DateTime(2020, 1, 1);
                AssertSale(fx, sales[0], "Dark Tide", "Amazon.com", jan, 3, 1, 2, 4.2m, "USD");
                Assert.Equal("Standard70%", sales[0].RoyaltyRate);
                AssertSale(fx, sales[1], "Light Again", "Amazon.com", jan, 2, 0, 2, 5.1m, "USD");
                Assert.Equal("9781234567880", sales[1].ISBN);
                AssertSale(fx, sales[2], "Dark Tide", "Amazon.com", jan, 0, 0, 250, 1.1m, "USD");
                Assert.Equal(SalesRecord.KENP, sales[2].TransactionType);

                // The same layout in Spanish: sheet names, headers and the enero-2020 period all
                // have to be recognised, and the period still gives 1 January 2020.
                object[] periodEs = { "Periodo de ventas", "enero-2020" };
                object[] headEs = { "Título", "Autor", "ASIN" };
                file = ImportTests.WriteXlsx(fx.PathOf("kdp-es.xlsx"),
                    ("Regalías totales", new[] { periodEs, R(15, 0, "Título", 1, "Autor", 2, "ASIN/ISBN", 3, "Mercado", 4, "Unidades vendidas",
                        5, "Unidades devueltas", 6, "Unidades netas vendidas o KENP leídas", 14, "Regalías"), R(15, 0, "Dark Tide") }),
                    ("Regalías de eBooks", new[] { periodEs, headEs,
                        R(15, 0, "Marea", 1, "Jane Roe", 2, "B0KDP00003", 3, "Amazon.es", 4, 1, 5, 0, 6, 1, 7, "70%", 8, "Standard", 9, "EUR", 14, 2.8) }),
                    ("Regalías de libros impresos", new[] { periodEs, headEs }),
                    ("KENP leídas", new[] { periodEs, headEs }));
                Assert.True(fx.Form.ImportFile(file));
                // Last, because the English sales imported above stay in the same fixture.
                AssertSale(fx, fx.Sales().Last(), "Marea", "Amazon.es", jan, 1, 0, 1, 2.8m, "EUR");
                Assert.Empty(fx.Form.Messages);
            }
        }

        [Fact]
        public void AmazonVendorCentralReport()
        {
            using (ProgramFixture fx = new ProgramFixture())
            {
                Assert.True(fx.Form.ImportFile(ProgramFixture.Data("vendorcentral.csv")));
                var sales = fx.Sales();
                Assert.Equal(2, sales.Count);
                AssertSale(fx, sales[0], "Dark Tide", "Amazon Vendor Central", new DateTime(2020, 1, 15), 3, 1, 2, 4.20m, "USD");
                Assert.Equal("9781234567897", sales[0].ISBN);
                // The rate column is stored as text, so a zero rate reads "0".
                Assert.Equal("0", sales[0].RoyaltyRate);
                Assert.Equal(SalesRecord.Sale, sales[0].TransactionType);
                AssertSale(fx, sales[1], "Light Again", "Amazon Vendor Central", new DateTime(2020, 1, 20), 1, 0, 1, 1.75m, "CAD");
                Assert.Equal("9781234567880", sales[1].ISBN);
                Assert.Equal("35%", sales[1].RoyaltyRate);
                // This row is stored as a borrow, not a sale.
                Assert.Equal(SalesRecord.Borrow, sales[1].TransactionType);
                // A paperback is not filed as an eBook edition.
                Assert.Equal(0, sales[1].FormatId);
                Assert.Empty(fx.Form.Messages);

                // An amount that does not parse fails the import instead of storing no income.
                string bad = fx.PathOf("vendorcentral-bad.csv");
                // Puts text after the first amount, turning 4.20 into "4.20 USD".
                File.WriteAllText(bad, File.ReadAllText(ProgramFixture.Data("vendorcentral.csv")).Replace(",4.20,", ",4.20 USD,"));
                Assert.False(fx.Form.ImportFile(bad));
                // One message is raised for the failed import.
                Assert.Contains("TrackerBox Error", fx.Form.Messages.Single());
                // The record from the earlier good import still holds 4.20.
                Assert.Equal(4.20m, fx.Sales()[0].NetIncome);
            }
        }

        [Fact]
        public void AppleSalesAndEarningsReports()
        {
            // Each report version gets its own fixture, so both must produce the same two records
            // from an empty store.
            foreach (string name in new[] { "apple-v1.csv", "apple-v2.csv" })
            {
                using (ProgramFixture fx = new ProgramFixture())
                {
                    fx.Form.Answer = DialogResult.Yes;
                    Assert.True(fx.Form.ImportFile(ProgramFixture.Data(name)));
                    // The form reports which kind of report it read; Answer is Yes for any
                    // question it asks.
                    Assert.Contains("Monthly Sales", fx.Form.Messages.Single());
                    var sales = fx.Sales();
                    Assert.Equal(2, sales.Count);
                    AssertSale(fx, sales[0], "Dark Tide", "Apple", new DateTime(2020, 1, 31), 2, 0, 2, 6.98m, "USD");
                    Assert.Equal("978-1-2345-6789-7", sales[0].ISBN);
                    Assert.Equal("900000001", sales[0].VBID);
                    // The return row: sold 0, returned 1, net -1 and income -2.10.
                    AssertSale(fx, sales[1], "Light Again", "Apple", new DateTime(2020, 1, 31), 0, 1, -1, -2.10m, "USD");
                }
            }
            using (ProgramFixture fx = new ProgramFixture())
            {
                fx.Form.Answer = DialogResult.Yes;
                Assert.True(fx.Form.ImportFile(ProgramFixture.Data("apple-earnings.csv")));
                Assert.Contains("Monthly Earnings", fx.Form.Messages.Single());
                var sales = fx.Sales();
                Assert.Equal(2, sales.Count);
                AssertSale(fx, sales[0], "Dark Tide", "Apple", new DateTime(2020, 1, 31), 4, 0, 4, 9.80m, "GBP");
                // Here the return is stored with returned -1, while the sales reports above store
                // 1; the test pins both.
                AssertSale(fx, sales[1], "Light Again", "Apple", new DateTime(2020, 1, 31), 0, -1, -1, -2.45m, "GBP");
            }
        }

        [Fact]
        public void BnPressReportsOfAllThreeVersions()
        {
            using (ProgramFixture fx = new ProgramFixture())
            {
                // All three versions go into one fixture; each file adds records rather than
                // replacing earlier ones, giving four in date order.
                foreach (string name in new[] { "bnpress-v1.csv", "bnpress-v2.csv", "bnpress-v3.csv" })
                    Assert.True(fx.Form.ImportFile(ProgramFixture.Data(name)));
                var sales = fx.Sales();
                Assert.Equal(4, sales.Count);
                string bn = "Barnes & Noble Press";
                AssertSale(fx, sales[0], "Dark Tide", bn, new DateTime(2020, 1, 15), 3, 1, 2, 6.48m, "USD");
                Assert.Equal("2940000000001", sales[0].VBID);
                Assert.Equal("978-1-2345-6789-7", sales[0].ISBN);
                // The territory column is kept in RoyaltyRate.
                Assert.Equal("US", sales[0].RoyaltyRate);
                AssertSale(fx, sales[1], "Dark Tide", bn, new DateTime(2020, 2, 10), 2, 0, 2, 6.48m, "USD");
                AssertSale(fx, sales[2], "Light Again", bn, new DateTime(2020, 2, 11), 1, 0, 1, 4.04m, "USD");
                AssertSale(fx, sales[3], "Dark Tide", bn, new DateTime(2020, 3, 5), 1, 0, 1, 2.59m, "USD");
                Assert.Empty(fx.Form.Messages);
            }
        }

        [Fact]
        public void BundleRabbitReportsOfBothVersions()
        {
            using (ProgramFixture fx = new ProgramFixture())
            {
                Assert.True(fx.Form.ImportFile(ProgramFixture.Data("bundlerabbit-v1.csv")));
                Assert.True(fx.Form.ImportFile(ProgramFixture.Data("bundlerabbit-v2.csv")));
                var sales = fx.Sales();
                Assert.Equal(4, sales.Count);
                // The bundle's name is appended to the title in brackets, so one book sold in two
                // bundles becomes two titles.
                AssertSale(fx, sales[0], "Dark Tide [Summer Set]", "BundleRabbit", new DateTime(2020, 1, 31), 4, 0, 4, 1.50m, "USD");
                // The VBID keeps its dotted text form rather than being read as a number.
                Assert.Equal("12.345", sales[0].VBID);
                AssertSale(fx, sales[1], "Light Again [Summer Set]", "BundleRabbit", new DateTime(2020, 1, 31), 2, 1, 1, 0.40m, "USD");
                // Dates fall on the month's last day, including 29 February in 2020.
                AssertSale(fx, sales[2], "Dark Tide [Winter Set]", "BundleRabbit", new DateTime(2020, 2, 29), 3, 0, 3, 1.20m, "USD");
                AssertSale(fx, sales[3], "Night Fall [Winter Set]", "BundleRabbit", new DateTime(2020, 2, 29), 1, 0, 1, 2.00m, "USD");
                Assert.Equal("13.347", sales[3].VBID);
                Assert.Empty(fx.Form.Messages);
            }
        }

        [Fact]
        public void CreateSpaceWorkbook()
        {
            using (ProgramFixture fx = new ProgramFixture())
            {
                string file = ImportTests.WriteXlsx(fx.PathOf("createspace.xlsx"),
                    ("Paperback Royalty", new[] {
                        new object[] { "Sales Period", "Mar-2016" },
                        new object[] { "Title", "Author", "ISBN", "Marketplace", "Units Sold", "Units Refunded", "Royalty Type",
                            "List Price", "Printing Cost", "Avg Offer Price", "Royalty", "Currency" },
                        new object[] { "Light Again", "Jane Roe", "9781234567880", "Amazon.com", 5, 1, "60%", 12.99, 3.1, 12.99, 11.2, "USD" },
                        new object[] { "Night Fall", "Jane Roe", "9781234567873", "Amazon.co.uk", 2, 0, "60%", 9.99, 2.5, 9.99, 3.4, "GBP" } }));
                Assert.True(fx.Form.ImportFile(file));
                var sales = fx.Sales();
                Assert.Equal(2, sales.Count);
                // The income is the Royalty column (11.2), not the list or offer price, and net 4
                // = 5 sold - 1 refunded.
                AssertSale(fx, sales[0], "Light Again", "Amazon.com", new DateTime(2016, 3, 1), 5, 1, 4, 11.2m, "USD");
                Assert.Equal("9781234567880", sales[0].ISBN);
                // The marketplace becomes the vendor, and each row keeps its own currency.
                AssertSale(fx, sales[1], "Night Fall", "Amazon.co.uk", new DateTime(2016, 3, 1), 2, 0, 2, 3.4m, "GBP");
                Assert.Empty(fx.Form.Messages);
            }
        }

        [Fact]
        public void KoboPlusReadsWorkbook()
        {
            using (ProgramFixture fx = new ProgramFixture())
            {
                string file = ImportTests.WriteXlsx(fx.PathOf("koboplus.xlsx"),
                    ("Summary", new[] { new object[] { "Kobo Plus" } }),
                    ("Details", new[] { R(19, 0, "Read date", 2, "eISBN", 3, "Author", 4, "Title", 10, "Reads",
                            13, "Total in payable currency", 14, "Payable Currency", 18, "Notes"),
                        R(19, 0, "02-29-2020", 2, "9781234567897", 3, "Jane Roe", 4, "Dark Tide", 10, 6, 13, 1.8, 14, "CAD") }));
                Assert.True(fx.Form.ImportFile(file));
                SalesRecord s = fx.Sales().Single();
                AssertSale(fx, s, "Dark Tide", "Kobo", new DateTime(2020, 2, 29), 6, 0, 6, 1.8m, "CAD");
                // This record is stored as a borrow.
                Assert.Equal(SalesRecord.Borrow, s.TransactionType);
                Assert.Empty(fx.Form.Messages);
            }
        }

        [Fact]
        public void LightningSourcePrintAndEbookReports()
        {
            using (ProgramFixture fx = new ProgramFixture())
            {
                Assert.True(fx.Form.ImportFile(ProgramFixture.Data("lightningsource.csv")));
                var sales = fx.Sales();
                Assert.Equal(2, sales.Count);
                // The print report's region text is the vendor name.
                AssertSale(fx, sales[0], "Light Again", "US", new DateTime(2020, 3, 1), 5, 1, 4, 12.40m, "USD");
                // The author name is taken from the file and differs from the Jane Roe of other
                // samples.
                Assert.Equal("Jane Q. Roe", fx.Publisher.GetAuthor(fx.Publisher.GetTitle(sales[0].TitleID).AuthorId).Name);
                AssertSale(fx, sales[1], "Light Again", "UK", new DateTime(2020, 3, 1), 2, 0, 2, 5.10m, "GBP");

                Assert.True(fx.Form.ImportFile(ProgramFixture.Data("lightningsource-ebook.csv")));
                sales = fx.Sales();
                Assert.Equal(4, sales.Count);
                // The e-book report names its vendor "Ingram: " followed by the store.
                AssertSale(fx, sales[2], "Dark Tide", "Ingram: Store A", new DateTime(2020, 4, 12), 3, 1, 2, 5.60m, "USD");
                Assert.Equal("978-1-2345-6789-7", sales[2].ISBN);
                Assert.Equal("LS-1", sales[2].VBID);
                AssertSale(fx, sales[3], "Dark Tide", "Ingram: Store B", new DateTime(2020, 4, 20), 1, 0, 1, 2.10m, "EUR");
                Assert.Equal("978-1-2345-6789-7", sales[3].ISBN);

                // A blank line between the title rows is passed over.
                string[] lines = File.ReadAllLines(ProgramFixture.Data("lightningsource.csv"));
                // Copies the sample with an empty line inserted after its first two lines.
                File.WriteAllLines(fx.PathOf("ls-blank.csv"), lines.Take(2).Concat(new[] { "" }).Concat(lines.Skip(2)));
                Assert.True(fx.Form.ImportFile(fx.PathOf("ls-blank.csv")));
                // Still four records: the copy matched the rows already stored instead of adding
                // more.
                Assert.Equal(4, fx.Sales().Count);
                Assert.Empty(fx.Form.Messages);
            }
        }

        [Fact]
        public void PronounEarningsStatement()
        {
            using (ProgramFixture fx = new ProgramFixture())
            {
                Assert.True(fx.Form.ImportFile(ProgramFixture.Data("pronoun.csv")));
                var sales = fx.Sales();
                Assert.Equal(2, sales.Count);
                // The store name is appended to "Pronoun: " to make the vendor, and the statement
                // month gives 1 August 2017.
                AssertSale(fx, sales[0], "Dark Tide", "Pronoun: Amazon", new DateTime(2017, 8, 1), 3, 0, 3, 8.97m, "USD");
                Assert.Equal("978-1-2345-6789-7", sales[0].ISBN);
                Assert.Equal("70%", sales[0].RoyaltyRate);
                AssertSale(fx, sales[1], "Dark Tide", "Pronoun: Apple", new DateTime(2017, 8, 1), 1, 0, 1, 2.99m, "USD");
                Assert.Empty(fx.Form.Messages);
            }
        }

        [Fact]
        public void SmashwordsQuarterlyReportAfterConfirmation()
        {
            using (ProgramFixture fx = new ProgramFixture())
            {
                fx.Form.Answer = DialogResult.Yes;
                Assert.True(fx.Form.ImportFile(ProgramFixture.Data("smashwords-quarterly.csv")));
                // One message names the quarterly report. The import goes ahead only because
                // Answer is Yes.
                Assert.Contains("Quarterly", fx.Form.Messages.Single());
                var sales = fx.Sales();
                Assert.Equal(2, sales.Count);
                AssertSale(fx, sales[0], "Dark Tide", "SW: Apple", new DateTime(2020, 2, 3), 2, 0, 2, 5.00m, "USD");
                Assert.Equal("SW123", sales[0].VBID);
                Assert.Equal("US", sales[0].RoyaltyRate);
                Assert.Equal("Jane Roe", fx.Publisher.GetAuthor(fx.Publisher.GetTitle(sales[0].TitleID).AuthorId).Name);
                // A refund row: returned 1, net -1 and income -2.50.
                AssertSale(fx, sales[1], "Light Again", "Smashwords Store", new DateTime(2020, 2, 4), 0, 1, -1, -2.50m, "USD");
            }
        }

        [Fact]
        public void StreetlibReportsOfBothVersions()
        {
            using (ProgramFixture fx = new ProgramFixture())
            {
                // Both versions go into one fixture; the second adds records in another month,
                // vendor and currency.
                Assert.True(fx.Form.ImportFile(ProgramFixture.Data("streetlib-v1.csv")));
                Assert.True(fx.Form.ImportFile(ProgramFixture.Data("streetlib-v2.csv")));
                var sales = fx.Sales();
                Assert.Equal(3, sales.Count);
                AssertSale(fx, sales[0], "Dark Tide", "Streetlib: Amazon", new DateTime(2020, 5, 10), 2, 0, 2, 3.50m, "EUR");
                Assert.Equal("978-1-2345-6789-7", sales[0].ISBN);
                Assert.Equal("IT", sales[0].RoyaltyRate);
                Assert.Equal(SalesRecord.Sale, sales[0].TransactionType);
                // A return is stored as returned 1, net -1 and a negative income.
                AssertSale(fx, sales[1], "Dark Tide", "Streetlib: Amazon", new DateTime(2020, 5, 12), 0, 1, -1, -1.75m, "EUR");
                AssertSale(fx, sales[2], "Dark Tide", "Streetlib: Scribd", new DateTime(2020, 6, 14), 4, 0, 4, 1.20m, "USD");
                // The subscription row is stored as a borrow.
                Assert.Equal(SalesRecord.Borrow, sales[2].TransactionType);
                Assert.Empty(fx.Form.Messages);
            }
        }

        [Theory]
        [InlineData("bn.csv")]
        [InlineData("epic.csv")]
        [InlineData("follett.csv")]
        [InlineData("hoopla-v1.csv")]
        [InlineData("hoopla-v2.csv")]
        [InlineData("mackin.csv")]
        [InlineData("scribd.csv")]
        public void LicensedImporterRefusesItsReportWithoutALicence(string name)
        {
            // Each file gets its own fixture, so Single checks that each one gives exactly one
            // licence message and stores no sales.
            using (ProgramFixture fx = new ProgramFixture())
            {
                Assert.False(fx.Form.ImportFile(ProgramFixture.Data(name)));
                Assert.Contains("needs a licence", fx.Form.Messages.Single());
                Assert.Empty(fx.Sales());
            }
        }
    }
}
