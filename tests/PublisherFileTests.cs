/*
 * Exercises a publisher data file through its whole life. The fixture opens a new file, and the
 * tests close it through the form, reopen it, upgrade it from older schema versions and call the
 * title, edition, vendor and sales methods on the open Publisher. Settings written through
 * PubSettings are expected to survive a close and reopen. The open flag kept in the file decides
 * whether a second opener is asked first. The form's Messages list records each prompt and its
 * Answer property supplies the reply, so asserting on Messages counts the prompts the code showed.
 */
using System;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using TrackerBox;
using Xunit;

namespace TrackerBox.Tests
{
    public class PublisherFileTests
    {
        [Fact]
        public void NewFileClosesAndReopensWithItsSettings()
        {
            using (ProgramFixture fx = new ProgramFixture())
            {
                string file = fx.PathOf("books.tbx");
                // The fixture has already created and opened this file, so the form's publisher
                // reports it as its file name.
                Assert.Equal(file, fx.Publisher.FileName);
                fx.Publisher.PubSettings.WriteSetting("GooglePlayIncomeColumn", false);
                // A new file is seeded with default vendors, and this checks for one of them.
                Assert.Contains(fx.Publisher.GetVendors(), v => v.Name == "Amazon Kindle");

                fx.Form.CloseFile();
                // Closing leaves no current publisher until OpenFile sets one again.
                Assert.Null(Program.CurPublisher);

                Assert.True(fx.Form.OpenFile(file));
                Assert.False(fx.Publisher.PubSettings.GetBool("GooglePlayIncomeColumn", true));
                // After reopening, the file reports version 73, the version these tests expect
                // every opened file to end at. The open flag is set again while the file is in
                // use.
                Assert.Equal(73, fx.Publisher.PubSettings.GetInt("version", 0));
                Assert.True(fx.Publisher.PubSettings.GetBool("open", false));
                // The same object opened again reads and writes through the new connection.
                Assert.NotNull(fx.Publisher.AddVendor("Kobo", "CAD", 0));
                Assert.True(fx.Publisher.Open(file));
                Assert.Equal(73, fx.Publisher.PubSettings.GetInt("version", 0));
                // Adding Kobo a second time with another currency succeeds, so vendors are told
                // apart by name and currency together.
                Assert.NotNull(fx.Publisher.AddVendor("Kobo", "GBP", 0));
                // None of these opens prompted, not even the second Open on the object whose own
                // earlier open had set the flag.
                Assert.Empty(fx.Form.Messages);
            }
        }

        [Fact]
        public void NewFileLeftOpenAsksAndCancelKeepsItClosed()
        {
            using (ProgramFixture fx = new ProgramFixture())
            {
                string file = fx.PathOf("books.tbx");
                // A second instance finds the open flag that New set.
                Publisher other = new Publisher();
                fx.Form.Answer = DialogResult.Cancel;
                // Cancel on the prompt makes Open fail and leaves the instance with an empty file
                // name.
                Assert.False(other.Open(file));
                Assert.Single(fx.Form.Messages);
                Assert.Equal("", other.FileName);

                fx.Form.Answer = DialogResult.OK;
                other = new Publisher();
                // With OK the second instance opens the file despite the flag, and this prompt is
                // the second recorded message.
                Assert.True(other.Open(file));
                other.Close();
                // Close cleared the flag, so opening again asks nothing.
                fx.Form.CloseFile();
                Assert.True(fx.Form.OpenFile(file));
                // There are two messages in all, the Cancel and OK prompts, so the reopen through
                // the form added none.
                Assert.Equal(2, fx.Form.Messages.Count);
            }
        }

        [Fact]
        public void OlderFileIsBackedUpAndUpgraded()
        {
            using (ProgramFixture fx = new ProgramFixture())
            {
                string file = fx.PathOf("books.tbx");
                Publisher pub = fx.Publisher;
                Vendor nook = pub.AddVendor("NOOK Press: US", "USD", 0);
                Vendor kobo = pub.AddVendor("Kobo", "CAD", 0);
                Author author = pub.AddAuthor("Jane Roe");
                Title title = pub.AddTitle("Dark Tide (Overdrive: CAD)", "KB1", "978-1-2345-6789-7", author.ID);
                pub.InsertSalesRecord(new SalesRecord(title.ID, kobo.ID, "KB1", "978-1-2345-6789-7", new DateTime(2020, 1, 31), 2, 0, 2, 5.5m, "CAD", "", 1));
                pub.PubSettings.WriteSetting("version", 66);
                fx.Form.CloseFile();

                // Opening a file whose version is 66 leaves a backup named after the old version
                // and upgrades the file itself to 73.
                Assert.True(fx.Form.OpenFile(file));
                pub = fx.Publisher;
                Assert.True(File.Exists(file + ".v66.bak"));
                Assert.Equal(73, pub.PubSettings.GetInt("version", 0));
                // After the upgrade the old NOOK vendor name is gone and the Barnes & Noble name
                // is present.
                Assert.Contains(pub.GetVendors(), v => v.Name == "Barnes & Noble Press");
                Assert.DoesNotContain(pub.GetVendors(), v => v.Name == "NOOK Press: US");
                // The channel suffix in parentheses is cut from the title name. The Kobo sale
                // moves to a "Kobo: Overdrive" vendor in the same currency, and its empty royalty
                // rate now holds the suffix.
                Title fixedTitle = pub.GetTitle(title.ID);
                Assert.Equal("Dark Tide", fixedTitle.Name);
                Vendor overdrive = pub.FindVendor("Kobo: Overdrive", "CAD");
                Assert.NotNull(overdrive);
                SalesRecord sale = pub.GetSalesRecord(1);
                Assert.Equal(overdrive.ID, sale.VendorID);
                Assert.Equal("(Overdrive: CAD)", sale.RoyaltyRate);

                // Below version 7 there is no vendor alias column yet: CreateSpace editions
                // still become POD, and the CreateSpace vendor is split by channel.
                Vendor cs = pub.GetVendor("CreateSpace", "USD");
                Title red = pub.AddTitle("Red Sky", "CS1", "978-0-0000-0000-2", author.ID);
                pub.InsertSalesRecord(new SalesRecord(red.ID, cs.ID, "CS1", "978-0-0000-0000-2", new DateTime(2020, 1, 31), 1, 0, 1, 3m, "EUR", "Amazon Europe EUR", 1));
                // Both alias columns are dropped so the file matches its claimed version 6 when it
                // is reopened.
                new SQLiteCommand("alter table vendors drop column alias; alter table sales drop column vendor_alias", pub.Connection).ExecuteNonQuery();
                pub.PubSettings.WriteSetting("version", 6);
                fx.Form.CloseFile();
                Assert.True(fx.Form.OpenFile(file));
                sale = fx.Publisher.GetSalesRecord(2);
                // The CreateSpace sale, whose royalty rate names the channel, ends up on a vendor
                // named from that rate, in EUR.
                Assert.Equal(2, sale.FormatId);
                Assert.Equal("EUR", fx.Publisher.GetVendor(sale.VendorID).Currency);
                Assert.Equal("CreateSpace: Amazon Europe EUR", fx.VendorOf(sale));
            }
        }

        [Fact]
        public void AliasEditionAndGooglePlayCallsWork()
        {
            using (ProgramFixture fx = new ProgramFixture())
            {
                Publisher pub = fx.Publisher;
                Author jane = pub.AddAuthor("Jane Roe");
                Title dark = pub.AddTitle("Dark Tide", "D1", "", jane.ID);
                Title darkUK = pub.AddTitle("Dark Tide (UK)", "D2", "", jane.ID);
                Vendor google = pub.GetVendor("Google Play", "USD");
                pub.InsertSalesRecord(new SalesRecord(darkUK.ID, google.ID, "D2", "", new DateTime(2020, 1, 31), 1, 0, 1, 2m, "USD", "", 1));

                // An alias made and committed moves the title's sales under its head title.
                pub.GetTitle(darkUK.ID).Alias = dark.ID;
                // Setting Alias changes the title object that GetTitle returned. The commit is
                // what carries the change to the stored sales, whose TitleAliasID then names the
                // head title.
                pub.CommitTitleAliasChanges();
                Assert.Equal(dark.ID, pub.GetSalesRecord(1).TitleAliasID);

                // A record moved to another vendor is grouped under that vendor's alias.
                SalesRecord moved = pub.GetSalesRecord(1);
                // The Google vendor is its own alias here. After ForceUpdateSalesRecord, the row's
                // vendor_alias column holds that vendor's ID, read raw as the 64-bit integer
                // SQLite returns.
                moved.VendorID = pub.FindVendor("Google", "USD").ID;
                pub.ForceUpdateSalesRecord(moved);
                Assert.Equal((long)moved.VendorID, new SQLiteCommand("select vendor_alias from sales where id = 1", pub.Connection).ExecuteScalar());

                Edition paper = pub.AddEdition(dark.ID, "", "978-1-2345-6789-7", pub.GetEditionTypeId(Publisher.EDITION_TRADE_PAPER));
                // Adding an edition whose title and ISBN already exist returns the existing
                // edition instead of making a second one.
                Assert.Equal(paper.ID, pub.AddEdition(dark.ID, "", "978-1-2345-6789-7").ID);
                paper.Type = pub.GetEditionTypeId(Publisher.EDITION_HARDCOVER);
                pub.UpdateEdition(paper);
                // EditionTypes maps a type ID back to its name. The only edition with an ISBN is
                // the one just changed to hardcover.
                Assert.Equal(Publisher.EDITION_HARDCOVER, pub.EditionTypes[pub.GetEditions(dark.ID).Single(e => e.ISBN != "").Type]);

                Assert.True(pub.HasGooglePlayRecords());
                // The moved record still counts as a Google Play record under the "Google" vendor,
                // so deleting them leaves no sales at all.
                pub.DeleteGooglePlayRecords();
                Assert.Empty(fx.Sales());
                Assert.Empty(fx.Form.Messages);
            }
        }
    }
}
