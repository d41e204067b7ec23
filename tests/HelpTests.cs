/*
 * Opens help through the main form and checks three things: it sits in a tab titled Help, holds
 * one WebBrowser, and has a menu whose Back and Forward items start disabled. The help page in the
 * test output folder must also carry the sVersion element.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using TrackerBox;
using Xunit;

namespace TrackerBox.Tests
{
    public class HelpTests
    {
        [Fact]
        public void HelpOpensTheShippedPageInATab()
        {
            using (ProgramFixture fx = new ProgramFixture(false))
            {
                HtmlHelp help = fx.Form.ShowHelp();
                TabPage page = Assert.IsType<TabPage>(help.Parent);
                Assert.Equal("Help", page.Text);
                Assert.Single(help.Controls.OfType<WebBrowser>());
                Telerik.WinControls.UI.RadMenu menu = help.Controls.OfType<Telerik.WinControls.UI.RadMenu>().Single();
                Assert.Equal(new[] { "Back", "Forward" }, menu.Items.Cast<ToolStripItem>().Select(i => i.Text));
                Assert.All(menu.Items.Cast<ToolStripItem>(), i => Assert.False(i.Enabled));
                // Read from the build output, so this fails if Help/index.html is not copied
                // there.
                string shipped = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Help", "index.html");
                Assert.Contains("id=\"sVersion\"", File.ReadAllText(shipped));
            }
        }
    }
}
