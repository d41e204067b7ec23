/*
 * Starts the program and holds its shared state: the open publisher, the main window and the
 * display options that views read. It also provides the common error paths, which log to standard
 * error and, once the main window exists, show a message box. The licence check reads a two-line
 * file beside the program and verifies its key as an RSA signature.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Windows.Forms;

namespace TrackerBox
{
    static class Program
    {
        /// <summary>
        /// The maker's public key; licence keys are signatures of "name|product key" made with its
        /// private key, which the program never holds.
        /// </summary>
        private const string LicensePublicKey = "<RSAKeyValue><Modulus>sLdH25TNik2si8wigo5MYB03jduJ5S9Giao+zHQ2T/DRN4dakDLmLQtSxp7c9JObTKNuyeWKKgiYqKhYYLlTrXNXKSh/yf5Dx6KkkVc+Ca6m54BOpwjFrPhaeRhp5/zqvwTvwcRq2L3BKyUyogl84ydx/NeALBwxaUi73q5J4VvDzhtUGkffSgA1aM+jRGQMKslg5vT6z6loeVU6bvwCg4sVeQhdgtYhOuGJO/q9kGi1bU+ylAiJWl1mJBuo9caRMbEokIYEkgeHykZzHMspAlHYDpuJVq6sZBdg/RMHaSZCn3UN5jFiUsX1+D5RHZMtZ5JyYScb4X3H/d92iJgN8w==</Modulus><Exponent>AQAB</Exponent></RSAKeyValue>";

        public static Publisher CurPublisher { get; set; }
        public static MainForm MainForm { get; set; }
        public static string CurrentTheme { get; set; } = "ControlDefault";

        public static bool DisplayUsingTitleAliases { get; set; } = true;
        public static bool DisplayUsingAuthorAliases { get; set; } = true;
        public static bool DisplayUsingVendorAliases { get; set; } = false;
        public static bool DisplaySummaryUsingCurrencyCode { get; set; } = false;
        public static bool AutoExpandGroups { get; set; } = false;
        public static bool IncludeFreeSales { get; set; } = true;

        public static string Version
        {
            get { return Application.ProductVersion; }
        }

        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            // MainForm is set before Run so that HandleException can show its messages through the
            // window.
            MainForm = new MainForm();
            Application.Run(MainForm);
        }

        public static void WriteDebug(object message)
        {
            System.Diagnostics.Debug.WriteLine(message);
        }

        public static void WriteException(Exception e)
        {
            Console.Error.WriteLine(e);
        }

        public static void HandleException(Exception e, string info)
        {
            WriteException(e);
            // While MainForm is null, the error is only written to standard error.
            MainForm?.ShowMessageBox(e.Message + Environment.NewLine + info, "TrackerBox Error", MessageBoxButtons.OK);
        }

        /// <summary>
        /// Reads the licence file beside the program: the licensee's name on the first line, the
        /// key on the second. Null when there is no such file.
        /// </summary>
        public static string[] GetLicenseData(string licFile)
        {
            string path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, licFile);
            if (!File.Exists(path)) return null;
            string[] lines = File.ReadAllLines(path);
            // A file with fewer than two lines also gives null. Both lines are trimmed, and any
            // lines after the second are ignored.
            if (lines.Length < 2) return null;
            return new string[] { lines[0].Trim(), lines[1].Trim() };
        }

        public static bool ValidateLicenseData(string name, string key, string pk)
        {
            // An empty name or key fails without touching RSA.
            if (string.IsNullOrEmpty(name) || string.IsNullOrEmpty(key)) return false;
            try
            {
                using (RSACryptoServiceProvider rsa = new RSACryptoServiceProvider())
                {
                    rsa.FromXmlString(LicensePublicKey);
                    // The signed data is the UTF-8 bytes of the name, a bar and the product key,
                    // checked with SHA-256; name N with product key P verifies against the text
                    // "N|P".
                    return rsa.VerifyData(Encoding.UTF8.GetBytes(name + "|" + pk), "SHA256", Convert.FromBase64String(key));
                }
            }
            catch (Exception)
            {
                // A key that is not valid Base64, or any other failure during the check, counts as
                // not valid.
                return false;
            }
        }
    }
}
