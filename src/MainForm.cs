using System;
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
        private ToolStripMenuItem miExit;
        private TabControl tabViews;
        private StatusStrip statusStrip1;
        private ToolStripProgressBar progressBar;

        public MainForm()
        {
            InitializeComponent();
            UpdateFileState();
        }

        private void InitializeComponent()
        {
            menuStrip1 = new MenuStrip();
            miFile = new ToolStripMenuItem("&File");
            miNew = new ToolStripMenuItem("&New...", null, miNew_Click);
            miOpen = new ToolStripMenuItem("&Open...", null, miOpen_Click);
            miClose = new ToolStripMenuItem("&Close", null, miClose_Click);
            miExit = new ToolStripMenuItem("E&xit", null, miExit_Click);
            tabViews = new TabControl();
            statusStrip1 = new StatusStrip();
            progressBar = new ToolStripProgressBar();

            miFile.DropDownItems.AddRange(new ToolStripItem[] { miNew, miOpen, miClose, new ToolStripSeparator(), miExit });
            menuStrip1.Items.Add(miFile);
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

        private const string FileFilter = "TrackerBox Publisher Files (*.tbx)|*.tbx|All Files (*.*)|*.*";

        private void miNew_Click(object sender, EventArgs e)
        {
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

        private bool LoadPublisher(string fileName, bool create)
        {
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
            return true;
        }

        public void CloseFile()
        {
            foreach (TabPage page in tabViews.TabPages)
                page.Dispose();
            tabViews.TabPages.Clear();
            if (Program.CurPublisher != null)
            {
                Program.CurPublisher.Close();
                Program.CurPublisher = null;
            }
            UpdateFileState();
        }

        private void UpdateFileState()
        {
            bool open = Program.CurPublisher != null;
            miClose.Enabled = open;
            Text = open ? "TrackerBox - " + Program.CurPublisher.FileName : "TrackerBox";
        }

        public virtual DialogResult ShowMessageBox(string text, string caption, MessageBoxButtons buttons)
        {
            return MessageBox.Show(this, text, caption, buttons);
        }

        public void UpdateProgress(int current, int max, int step)
        {
            progressBar.Maximum = Math.Max(max, 1);
            progressBar.Step = step;
            progressBar.Value = Math.Min(Math.Max(current, 0), progressBar.Maximum);
            progressBar.Visible = true;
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
        }
    }
}
