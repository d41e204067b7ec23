// Stand-in for Telerik UI for WinForms: panels, page view, split container, collapsible panels and the
// command bar, each on the WinForms control of the same kind.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Telerik.WinControls.UI
{
    public class RadPanel : Panel, ISupportInitialize
    {
        public string ThemeName { get; set; }
        void ISupportInitialize.BeginInit() { }
        void ISupportInitialize.EndInit() { }
    }

    public class RadCheckBox : CheckBox, ISupportInitialize
    {
        public RadCheckBox() { AutoSize = true; }

        public event StateChangedEventHandler ToggleStateChanged;
        public string ThemeName { get; set; }

        protected override void OnCheckedChanged(EventArgs e)
        {
            base.OnCheckedChanged(e);
            ToggleStateChanged?.Invoke(this, new StateChangedEventArgs(Checked ? ToggleState.On : ToggleState.Off));
        }

        void ISupportInitialize.BeginInit() { }
        void ISupportInitialize.EndInit() { }
    }

    public class RadPageViewPage : TabPage { }

    public class RadPageView : TabControl, ISupportInitialize
    {
        /// <summary>
        /// When the shown page is removed, the page that takes its place is shown.
        /// </summary>
        protected override void OnControlRemoved(ControlEventArgs e)
        {
            base.OnControlRemoved(e);
            int shown = SelectedIndex;
            if (shown >= 0)
            {
                SelectedIndex = -1;
                SelectedIndex = shown;
            }
        }

        public TabPageCollection Pages { get { return TabPages; } }

        public RadPageViewPage SelectedPage
        {
            get { return SelectedTab as RadPageViewPage; }
            set { SelectedTab = value; }
        }

        public string ThemeName { get; set; }
        void ISupportInitialize.BeginInit() { }
        void ISupportInitialize.EndInit() { }
    }

    public class SplitPanel : Panel, ISupportInitialize
    {
        void ISupportInitialize.BeginInit() { }
        void ISupportInitialize.EndInit() { }
    }

    /// <summary>
    /// Two split panels side by side: the first fills the left side, the second the right.
    /// </summary>
    public class RadSplitContainer : SplitContainer
    {
        public void AddSplitPanels(SplitPanel left, SplitPanel right)
        {
            left.Dock = DockStyle.Fill;
            right.Dock = DockStyle.Fill;
            Panel1.Controls.Add(left);
            Panel2.Controls.Add(right);
        }

        public string ThemeName { get; set; }
    }

    /// <summary>
    /// A titled panel that folds to its header. A height set while folded is kept for unfolding.
    /// </summary>
    public class RadCollapsiblePanel : UserControl, ISupportInitialize
    {
        private readonly Button header = new Button { Dock = DockStyle.Top, TextAlign = ContentAlignment.MiddleLeft, FlatStyle = FlatStyle.Flat };
        private int expandedHeight = 150;

        public RadCollapsiblePanel()
        {
            CollapsiblePanelElement = new CollapsiblePanelElement(this);
            Controls.Add(PanelContainer);
            Controls.Add(header);
            header.Click += (s, e) => CollapsiblePanelElement.IsExpanded = !CollapsiblePanelElement.IsExpanded;
        }

        public CollapsiblePanelElement CollapsiblePanelElement { get; }
        public Panel PanelContainer { get; } = new Panel { Dock = DockStyle.Fill };
        public string ThemeName { get; set; }

        public string HeaderText
        {
            get { return header.Text; }
            set { header.Text = value; }
        }

        internal void SetExpanded(bool expanded)
        {
            PanelContainer.Visible = expanded;
            Height = expanded ? expandedHeight : header.Height;
        }

        protected override void SetBoundsCore(int x, int y, int width, int height, BoundsSpecified specified)
        {
            if ((specified & BoundsSpecified.Height) != 0 && CollapsiblePanelElement != null)
            {
                if (CollapsiblePanelElement.IsExpanded)
                    expandedHeight = height;
                else if (height != header.Height)
                {
                    expandedHeight = height;
                    height = header.Height;
                }
            }
            base.SetBoundsCore(x, y, width, height, specified);
        }

        void ISupportInitialize.BeginInit() { }
        void ISupportInitialize.EndInit() { }
    }

    public class CollapsiblePanelElement
    {
        private readonly RadCollapsiblePanel panel;
        private bool expanded = true;

        internal CollapsiblePanelElement(RadCollapsiblePanel panel) { this.panel = panel; }

        public bool IsExpanded
        {
            get { return expanded; }
            set
            {
                expanded = value;
                panel.SetExpanded(value);
            }
        }
    }

    public class RadCommandBar : ToolStrip, ISupportInitialize
    {
        public string ThemeName { get; set; }
        void ISupportInitialize.BeginInit() { }
        void ISupportInitialize.EndInit() { }
    }

    /// <summary>
    /// A row of the command bar; the stand-in's bar holds its buttons itself.
    /// </summary>
    public class CommandBarRowElement
    {
        public string Name { get; set; }
    }

    /// <summary>
    /// A strip of a command bar row; the stand-in's bar holds its buttons itself.
    /// </summary>
    public class CommandBarStripElement
    {
        public string Name { get; set; }
    }

    public class CommandBarButton : ToolStripButton { }

    /// <summary>
    /// A screen tip; the stand-in shows tips through WinForms' ToolTip instead.
    /// </summary>
    public class RadOffice2007ScreenTipElement
    {
        public string Name { get; set; }
    }
}
