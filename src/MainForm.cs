/*
 * Hosts the program's menus and tabbed views, and drives the publisher file held in
 * Program.CurPublisher. Opening or creating a file first closes the current one, which closes
 * every tab, and the menu items that need a file are enabled only while one is open. An import
 * reads a report into a DataContainer, tries each importer in order, and then refreshes the home
 * page and every report tab through UpdateReports. Views are added with AddView and removed with
 * CloseView, which also clears the home page field so ShowHome can build it again.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using Telerik.WinControls.UI;

namespace TrackerBox
{
    /// <summary>
    /// The main window: the File menu opens and closes the publisher file, and the open views
    /// (home page, reports, help) sit in its tabs.
    /// </summary>
    public class MainForm : RadForm
    {
        private MenuStrip menuStrip1;
        private ToolStripMenuItem miFile;
        private ToolStripMenuItem miNew;
        private ToolStripMenuItem miOpen;
        private ToolStripMenuItem miClose;
        private ToolStripMenuItem miImport;
        private ToolStripMenuItem miExit;
        private ToolStripMenuItem miView;
        private ToolStripMenuItem miHome;
        private ToolStripMenuItem miSelfSale;
        private ToolStripMenuItem miReports;
        private ToolStripMenuItem miCloseView;
        private ToolStripMenuItem miHelp;
        private ToolStripMenuItem miHelpContents;
        private TabControl tabViews;
        private StatusStrip statusStrip1;
        private ToolStripProgressBar progressBar;

        public MainForm()
        {
            InitializeComponent();
            // Sets the menus and caption for the no-file state before the window is shown.
            UpdateFileState();
        }

        /// <summary>
        /// Builds the controls in code. The Reports menu gets one item for each ReportType except
        /// None, and each lambda captures its own loop value, so each item opens its own report.
        /// </summary>
        private void InitializeComponent()
        {
            menuStrip1 = new MenuStrip();
            miFile = new ToolStripMenuItem("&File");
            miNew = new ToolStripMenuItem("&New...", null, miNew_Click);
            miOpen = new ToolStripMenuItem("&Open...", null, miOpen_Click);
            miClose = new ToolStripMenuItem("&Close", null, miClose_Click);
            miImport = new ToolStripMenuItem("&Import...", null, miImport_Click);
            miExit = new ToolStripMenuItem("E&xit", null, miExit_Click);
            miView = new ToolStripMenuItem("&View");
            miHome = new ToolStripMenuItem("&Home", null, miHome_Click);
            miSelfSale = new ToolStripMenuItem("&Self Sale...", null, miSelfSale_Click);
            miReports = new ToolStripMenuItem("&Reports");
            miCloseView = new ToolStripMenuItem("&Close View", null, miCloseView_Click, Keys.Control | Keys.W);
            foreach (ReportView.ReportType type in Enum.GetValues(typeof(ReportView.ReportType)))
            {
                if (type != ReportView.ReportType.None)
                    miReports.DropDownItems.Add(new ToolStripMenuItem(ReportMenuText(type), null, (s, e) => ShowReport(type)));
            }
            miHelp = new ToolStripMenuItem("&Help");
            miHelpContents = new ToolStripMenuItem("TrackerBox &Help", null, miHelpContents_Click);
            tabViews = new TabControl();
            statusStrip1 = new StatusStrip();
            progressBar = new ToolStripProgressBar();

            miFile.DropDownItems.AddRange(new ToolStripItem[] { miNew, miOpen, miClose, new ToolStripSeparator(), miImport, miSelfSale, new ToolStripSeparator(), miExit });
            miView.DropDownItems.AddRange(new ToolStripItem[] { miHome, miCloseView });
            miHelp.DropDownItems.Add(miHelpContents);
            menuStrip1.Items.AddRange(new ToolStripItem[] { miFile, miView, miReports, miHelp });
            tabViews.Dock = DockStyle.Fill;
            progressBar.Visible = false;
            statusStrip1.Items.Add(progressBar);

            ClientSize = new System.Drawing.Size(1000, 700);
            Controls.Add(tabViews);
            Controls.Add(statusStrip1);
            Controls.Add(menuStrip1);
            MainMenuStrip = menuStrip1;
            StartPosition = FormStartPosition.CenterScreen;
            FormClosing += MainForm_FormClosing;
        }

        /// <summary>
        /// New and Open share this filter: the first entry limits the dialogs to .tbx files and the
        /// second shows all files.
        /// </summary>
        private const string FileFilter = "TrackerBox Publisher Files (*.tbx)|*.tbx|All Files (*.*)|*.*";

        private void miNew_Click(object sender, EventArgs e)
        {
            // DefaultExt adds .tbx when the user types a name without an extension.
            using (SaveFileDialog dlg = new SaveFileDialog { Filter = FileFilter, DefaultExt = "tbx" })
            {
                if (dlg.ShowDialog(this) == DialogResult.OK)
                    NewFile(dlg.FileName);
            }
        }

        private void miOpen_Click(object sender, EventArgs e)
        {
            using (OpenFileDialog dlg = new OpenFileDialog { Filter = FileFilter })
            {
                if (dlg.ShowDialog(this) == DialogResult.OK)
                    OpenFile(dlg.FileName);
            }
        }

        private void miClose_Click(object sender, EventArgs e)
        {
            CloseFile();
        }

        private void miExit_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void MainForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Closing the window first closes the open file and all its views; the close itself is
            // never cancelled here.
            CloseFile();
        }

        public bool NewFile(string fileName)
        {
            return LoadPublisher(fileName, true);
        }

        public bool OpenFile(string fileName)
        {
            return LoadPublisher(fileName, false);
        }

        /// <summary>
        /// Create makes a new file and Open reads an existing one. On failure the half-made
        /// publisher is closed and dropped, so the menus show that no file is open.
        /// </summary>
        private bool LoadPublisher(string fileName, bool create)
        {
            // Closing first empties every tab, so no view still refers to the old publisher.
            CloseFile();
            // Publisher reaches itself through Program.CurPublisher while it loads.
            Program.CurPublisher = new Publisher();
            if (!(create ? Program.CurPublisher.Create(fileName) : Program.CurPublisher.Open(fileName)))
            {
                Program.CurPublisher.Close();
                Program.CurPublisher = null;
                UpdateFileState();
                return false;
            }
            UpdateFileState();
            ShowHome();
            return true;
        }

        private HomePage homePage;

        private void miHome_Click(object sender, EventArgs e)
        {
            ShowHome();
        }

        /// <summary>
        /// The home page's tab, made on first use while a file is open.
        /// </summary>
        public void ShowHome()
        {
            // Without an open file there is nothing to show, so the call does nothing.
            if (Program.CurPublisher == null)
                return;
            if (homePage == null)
            {
                homePage = new HomePage();
                AddView(homePage, "Home");
                homePage.UpdateReports();
            }
            // AddView placed the home page inside a TabPage, so its parent is the tab to select.
            tabViews.SelectedTab = (TabPage)homePage.Parent;
        }

        private void miSelfSale_Click(object sender, EventArgs e)
        {
            // The dialog is modal and is disposed as soon as it closes.
            using (SelfSale dlg = new SelfSale())
                dlg.ShowDialog(this);
        }

        private void miHelpContents_Click(object sender, EventArgs e)
        {
            ShowHelp();
        }

        /// <summary>
        /// Opens the help viewer on the help page shipped beside the program.
        /// </summary>
        public HtmlHelp ShowHelp()
        {
            // Each call opens a new Help tab, even when one is already open.
            HtmlHelp help = new HtmlHelp();
            AddView(help, "Help");
            help.Open(System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Help", "index.html"));
            return help;
        }

        /// <summary>
        /// Gives the menu and tab text for a report type. Any type without a case of its own gets
        /// the last text.
        /// </summary>
        private static string ReportMenuText(ReportView.ReportType type)
        {
            switch (type)
            {
                case ReportView.ReportType.Detail: return "Detail";
                case ReportView.ReportType.NetUnits: return "Net Units Summary";
                case ReportView.ReportType.NetIncome: return "Net Income Summary";
                case ReportView.ReportType.MonthUnits: return "Net Units by Month";
                case ReportView.ReportType.MonthIncome: return "Net Income by Month";
                case ReportView.ReportType.MonthTitleUnits: return "Net Units by Month and Title";
                case ReportView.ReportType.MonthTitleIncome: return "Net Income by Month and Title";
                case ReportView.ReportType.MonthTitleVendorUnits: return "Net Units by Month, Title and Vendor";
                default: return "Net Income by Month, Title and Vendor";
            }
        }

        /// <summary>
        /// Opens the report in a view of its own.
        /// </summary>
        public ReportView ShowReport(ReportView.ReportType type)
        {
            ReportView view = new ReportView();
            TabPage page = AddView(view, ReportMenuText(type));
            view.ShowReport(type);
            // The tab starts with the menu text and is renamed to the view's ReportName once the
            // report has run.
            page.Text = view.ReportName;
            return view;
        }

        private void miCloseView_Click(object sender, EventArgs e)
        {
            // Ctrl+W with no tab open does nothing.
            if (tabViews.SelectedTab != null)
                CloseView(tabViews.SelectedTab);
        }

        /// <summary>
        /// Closes a view's tab; a report lets go of the publisher first.
        /// </summary>
        public void CloseView(TabPage page)
        {
            // Each report on the page is unloaded. The home page field is cleared so that ShowHome
            // builds a new one next time.
            foreach (Control view in page.Controls)
            {
                (view as ReportView)?.Unload();
                if (view == homePage)
                    homePage = null;
            }
            // The focus leaves the page first: Mono's tab control fails to focus a removed page.
            if (page.Contains(ActiveControl))
                ActiveControl = tabViews;
            // Removing a page from the collection does not dispose it, so the page and its view
            // are disposed here.
            tabViews.TabPages.Remove(page);
            page.Dispose();
        }

        /// <summary>
        /// Puts a view in a tab of its own and shows it.
        /// </summary>
        private TabPage AddView(Control view, string caption)
        {
            TabPage page = new TabPage(caption);
            view.Dock = DockStyle.Fill;
            page.Controls.Add(view);
            tabViews.TabPages.Add(page);
            tabViews.SelectedTab = page;
            return page;
        }

        public void CloseFile()
        {
            // Always removes index 0, because CloseView shrinks the collection; with three tabs
            // the loop runs three times.
            while (tabViews.TabPages.Count > 0)
                CloseView(tabViews.TabPages[0]);
            // The publisher is closed only after every view has let go of it.
            if (Program.CurPublisher != null)
            {
                Program.CurPublisher.Close();
                Program.CurPublisher = null;
            }
            UpdateFileState();
        }

        private void UpdateFileState()
        {
            // Close, Import, Home, Self Sale and Reports depend on an open file; New, Open, Exit
            // and Help do not.
            bool open = Program.CurPublisher != null;
            miClose.Enabled = open;
            miImport.Enabled = open;
            miHome.Enabled = open;
            miSelfSale.Enabled = open;
            miReports.Enabled = open;
            Text = open ? "TrackerBox - " + Program.CurPublisher.FileName : "TrackerBox";
        }

        /// <summary>
        /// Every importer the program has; the first that recognises a file imports it.
        /// </summary>
        private static readonly IReportImporter[] Importers =
        {
            new ImporterACX(), new ImporterAmazonKDP(), new ImporterAmazonVendorCentral(), new ImporterApple(),
            new ImporterBN(), new ImporterBNPress(), new ImporterBundleRabbit(), new ImporterCreateSpace(),
            new ImporterEpic(), new ImporterFollett(), new ImporterHoopla(), new ImporterKobo(),
            new ImporterLightningSource(), new ImporterMackin(), new ImporterPronoun(), new ImporterScribd(),
            new ImporterSmashwords(), new ImporterStreetlib(), new ImporterVearsa()
        };

        private void miImport_Click(object sender, EventArgs e)
        {
            using (OpenFileDialog dlg = new OpenFileDialog { Filter = "Sales Reports (*.csv;*.txt;*.tsv;*.xls;*.xlsx)|*.csv;*.txt;*.tsv;*.xls;*.xlsx|All Files (*.*)|*.*" })
            {
                if (dlg.ShowDialog(this) == DialogResult.OK)
                    ImportFile(dlg.FileName);
            }
        }

        /// <summary>
        /// Imports a sales report into the open file. Each importer writes its records in its own
        /// BeginImport/EndImport. A licensed importer without a licence refuses the file.
        /// </summary>
        public bool ImportFile(string fileName)
        {
            // A file that DataContainer cannot read, including one with an unsupported extension,
            // is logged and reported here, and no importer is tried.
            DataContainer dc;
            try
            {
                dc = new DataContainer(fileName);
            }
            catch (Exception ex)
            {
                Program.WriteException(ex);
                ShowMessageBox("The file could not be read: " + ex.Message, "Import Sales Report", MessageBoxButtons.OK);
                return false;
            }

            // The order of Importers matters: the loop stops at the first importer that recognises
            // the file, whether or not its import then succeeds.
            foreach (IReportImporter importer in Importers)
            {
                // Each importer reads from the first row, whatever row the last one left.
                RewindTables(dc);
                bool recognised = false;
                try
                {
                    recognised = importer.IsReportType(dc);
                }
                catch (Exception ex)
                {
                    // A check that cannot read the file (an empty one has no row) does not recognise it.
                    Program.WriteException(ex);
                }
                if (!recognised)
                    continue;
                // An unlicensed importer ends the whole import, so later importers that might also
                // recognise the file are never tried.
                if (!importer.IsLicensed())
                {
                    ShowMessageBox("Importing this report needs a licence for the importer package, and none was found.", "Import Sales Report", MessageBoxButtons.OK);
                    return false;
                }
                // The tables are rewound again because IsReportType may have moved the current
                // row.
                RewindTables(dc);
                bool imported = false;
                try
                {
                    imported = importer.Import(dc);
                }
                catch (Exception ex)
                {
                    // An import that throws is reported with the file name and counts as not
                    // imported.
                    Program.HandleException(ex, fileName);
                }
                // This runs whether or not the import succeeded, so the progress bar is hidden and
                // records written before a failure still show in the views.
                EndProgress();
                UpdateReports();
                return imported;
            }

            ShowMessageBox("TrackerBox does not recognise this file as a sales report it can import.", "Import Sales Report", MessageBoxButtons.OK);
            return false;
        }

        private static void RewindTables(DataContainer dc)
        {
            for (int i = 0; i < dc.TableCount; i++)
                dc.Table(i).setRow(0);
        }

        /// <summary>
        /// Being virtual, this is the single place that every message from the window and from
        /// Program.HandleException passes through.
        /// </summary>
        public virtual DialogResult ShowMessageBox(string text, string caption, MessageBoxButtons buttons)
        {
            return MessageBox.Show(this, text, caption, buttons);
        }

        public void UpdateProgress(int current, int max, int step)
        {
            // Clamps the inputs. A max of 0 gives a Maximum of 1; with max 100, a current of -5
            // shows 0 and a current of 150 shows 100.
            progressBar.Maximum = Math.Max(max, 1);
            progressBar.Step = step;
            progressBar.Value = Math.Min(Math.Max(current, 0), progressBar.Maximum);
            progressBar.Visible = true;
            // Repaints the strip at once, so the bar moves even while a long import keeps the UI
            // thread busy.
            statusStrip1.Update();
        }

        public void EndProgress()
        {
            progressBar.Value = 0;
            progressBar.Visible = false;
        }

        /// <summary>
        /// Refreshes every open view after the file's data changed.
        /// </summary>
        public void UpdateReports()
        {
            // homePage is null while no home tab is open.
            homePage?.UpdateReports();
            foreach (TabPage page in tabViews.TabPages)
            {
                foreach (ReportView view in page.Controls.OfType<ReportView>())
                {
                    // Each report tab refreshes its lists, then runs its report again on the
                    // changed data.
                    view.UpdateCombos();
                    view.RerunReport();
                }
            }
        }
    }
}
