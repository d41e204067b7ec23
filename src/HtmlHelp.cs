/*
 * Shows HTML help in an embedded web browser, loaded either by navigating to a path or from an
 * HTML string, under a themed menu with Back and Forward buttons. The buttons' enabled state
 * follows the browser's history flags: it is set once in the constructor and kept current by
 * handlers hooked up in Load. Each finished page sets the parent control's text and writes the
 * program version into any element with id sVersion.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Telerik.WinControls;
using Telerik.WinControls.UI;

namespace TrackerBox
{
    public class HtmlHelp : UserControl, IThemedUserControl
    {
        private IContainer components;
        private WebBrowser webBrowser1;
        private RadMenu radMenu1;
        private RadMenuItem miBack;
        private RadMenuItem miForward;

        public HtmlHelp()
        {
            InitializeComponent();
            ChangeThemeTo(Program.CurrentTheme);
            // Nothing has been navigated yet, so the buttons take the browser's current flags
            // here; the change events are only subscribed in Load.
            miBack.Enabled = webBrowser1.CanGoBack;
            miForward.Enabled = webBrowser1.CanGoForward;
        }

        private void HtmlHelp_Load(object sender, EventArgs e)
        {
            webBrowser1.CanGoForwardChanged += new EventHandler(webBrowser1_CanGoForwardChanged);
            webBrowser1.CanGoBackChanged += new EventHandler(webBrowser1_CanGoBackChanged);
        }

        void webBrowser1_CanGoBackChanged(object sender, EventArgs e)
        {
            miBack.Enabled = webBrowser1.CanGoBack;
        }

        void webBrowser1_CanGoForwardChanged(object sender, EventArgs e)
        {
            miForward.Enabled = webBrowser1.CanGoForward;
        }

        public void Open(string path)
        {
            webBrowser1.Navigate(path);
        }

        /// <summary>
        /// DocumentCompleted still fires afterwards, so the parent's text comes from the HTML's
        /// title element.
        /// </summary>
        public void OpenFromData(string data, string title)
        {
            webBrowser1.DocumentText = data;
        }

        /// <summary>
        /// Needs a non-null Parent, so the control must be hosted; an empty title falls back to the
        /// full URL.
        /// </summary>
        private void webBrowser1_DocumentCompleted(object sender, WebBrowserDocumentCompletedEventArgs e)
        {
            Parent.Text = webBrowser1.DocumentTitle;
            if (Parent.Text == "")
            {
                Parent.Text = e.Url.AbsoluteUri;
            }

            // Any exception while writing the version is ignored, so the page still displays.
            try
            { 
                if (webBrowser1.Document.GetElementById("sVersion") != null)
                {
                    webBrowser1.Document.GetElementById("sVersion").InnerText = Program.Version;
                }
            }
            catch (Exception)
            {
            }
        }

        private void webBrowser1_Navigating(object sender, WebBrowserNavigatingEventArgs e)
        {
            Program.WriteDebug(e.Url);
        }

        /// <summary>
        /// Only the menu is themed; the browser's content keeps its own styling.
        /// </summary>
        public void ChangeThemeTo(string theme)
        {
            ThemeResolutionService.ApplyThemeToControlTree(radMenu1, theme);
        }

        private void miBack_Click(object sender, EventArgs e)
        {
            webBrowser1.GoBack();
        }

        private void miForward_Click(object sender, EventArgs e)
        {
            webBrowser1.GoForward();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The browser fills the area below the 28-pixel menu and suppresses script errors;
        /// navigation, load and click handlers are wired here.
        /// </summary>
        private void InitializeComponent()
        {
            this.webBrowser1 = new WebBrowser();
            this.radMenu1 = new RadMenu();
            this.miBack = new RadMenuItem();
            this.miForward = new RadMenuItem();
            ((ISupportInitialize)(this.radMenu1)).BeginInit();
            this.SuspendLayout();
            // 
            // webBrowser1
            // 
            this.webBrowser1.Dock = DockStyle.Fill;
            this.webBrowser1.Location = new Point(0, 28);
            this.webBrowser1.MinimumSize = new Size(20, 20);
            this.webBrowser1.Name = "webBrowser1";
            this.webBrowser1.ScriptErrorsSuppressed = true;
            this.webBrowser1.Size = new Size(462, 339);
            this.webBrowser1.TabIndex = 1;
            this.webBrowser1.DocumentCompleted += new WebBrowserDocumentCompletedEventHandler(this.webBrowser1_DocumentCompleted);
            this.webBrowser1.Navigating += new WebBrowserNavigatingEventHandler(this.webBrowser1_Navigating);
            // 
            // radMenu1
            // 
            this.radMenu1.Items.AddRange(new RadItem[] {
                this.miBack,
                this.miForward});
            this.radMenu1.Location = new Point(0, 0);
            this.radMenu1.Name = "radMenu1";
            this.radMenu1.Size = new Size(462, 28);
            this.radMenu1.TabIndex = 2;
            this.radMenu1.Text = "radMenu1";
            // 
            // miBack
            // 
            this.miBack.AccessibleDescription = "Back";
            this.miBack.AccessibleName = "Back";
            this.miBack.DisplayStyle = DisplayStyle.Image;
            this.miBack.Image = TrackerBox.Properties.Resources.Arrow_Previous;
            this.miBack.Name = "miBack";
            this.miBack.Text = "Back";
            this.miBack.Visibility = ElementVisibility.Visible;
            this.miBack.Click += new EventHandler(this.miBack_Click);
            // 
            // miForward
            // 
            this.miForward.AccessibleDescription = "Forward";
            this.miForward.AccessibleName = "Forward";
            this.miForward.DisplayStyle = DisplayStyle.Image;
            this.miForward.Image = TrackerBox.Properties.Resources.Arrow_Next;
            this.miForward.Name = "miForward";
            this.miForward.Text = "Forward";
            this.miForward.Visibility = ElementVisibility.Visible;
            this.miForward.Click += new EventHandler(this.miForward_Click);
            // 
            // HtmlHelp
            // 
            this.AutoScaleDimensions = new SizeF(96F, 96F);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.Controls.Add(this.webBrowser1);
            this.Controls.Add(this.radMenu1);
            this.Name = "HtmlHelp";
            this.Size = new Size(462, 367);
            this.Load += new EventHandler(this.HtmlHelp_Load);
            ((ISupportInitialize)(this.radMenu1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
