using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.IO;
using System.Windows.Forms;
using TrackerBox;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace TrackerBox.Tests
{
    /// <summary>
    /// The main window with its message box answered by the test: each message is kept, and the
    /// answer is Answer.
    /// </summary>
    class TestMainForm : MainForm
    {
        public List<string> Messages = new List<string>();
        public DialogResult Answer = DialogResult.OK;

        public override DialogResult ShowMessageBox(string text, string caption, MessageBoxButtons buttons)
        {
            Messages.Add(caption + ": " + text);
            return Answer;
        }
    }

    /// <summary>
    /// Starts the program's main window on a new publisher file in a folder of its own, and
    /// closes both when the test ends.
    /// </summary>
    class ProgramFixture : IDisposable
    {
        public readonly string Folder = Path.Combine(Path.GetTempPath(), "tbtest-" + Guid.NewGuid().ToString("N"));
        public readonly TestMainForm Form = new TestMainForm();

        public ProgramFixture(bool createFile = true)
        {
            Directory.CreateDirectory(Folder);
            Program.MainForm = Form;
            if (createFile)
                Assert.True(Form.NewFile(PathOf("books.tbx")));
        }

        public string PathOf(string name) { return Path.Combine(Folder, name); }

        public Publisher Publisher { get { return Program.CurPublisher; } }

        /// <summary>
        /// The sales rows of the open file, in the order they were stored.
        /// </summary>
        public List<SalesRecord> Sales()
        {
            List<SalesRecord> list = new List<SalesRecord>();
            SQLiteCommand cmd = Publisher.Connection.CreateCommand();
            cmd.CommandText = "select * from sales order by id";
            using (SQLiteDataReader reader = cmd.ExecuteReader())
                while (reader.Read())
                    list.Add(new SalesRecord(reader));
            return list;
        }

        public string TitleOf(SalesRecord sr) { return Publisher.GetTitle(sr.TitleID).Name; }
        public string VendorOf(SalesRecord sr) { return Publisher.GetVendor(sr.VendorID).Name; }

        /// <summary>
        /// A test data file from tests/data.
        /// </summary>
        public static string Data(string name)
        {
            return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data", name);
        }

        public void Dispose()
        {
            Form.CloseFile();
            Form.Dispose();
            Program.MainForm = null;
            try { Directory.Delete(Folder, true); } catch (IOException) { }
        }
    }
}
