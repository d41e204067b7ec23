// Stand-in for Telerik UI for WinForms: menu items are ToolStripMenuItems; RadMenu is a MenuStrip and
// RadContextMenu a ContextMenuStrip.
using System;
using System.ComponentModel;
using System.Windows.Forms;
using Telerik.WinControls.UI;

namespace Telerik.WinControls
{
    public class RadItem : ToolStripMenuItem
    {
        public new DisplayStyle DisplayStyle
        {
            get { return (DisplayStyle)base.DisplayStyle; }
            set { base.DisplayStyle = (ToolStripItemDisplayStyle)value; }
        }

        public ElementVisibility Visibility
        {
            get { return Visible ? ElementVisibility.Visible : ElementVisibility.Collapsed; }
            set { Visible = value == ElementVisibility.Visible; }
        }
    }
}

namespace Telerik.WinControls.UI
{
    public class RadMenuItem : RadItem
    {
        public RadMenuItem() { }
        public RadMenuItem(string text) { Text = text; }

        public event StateChangedEventHandler ToggleStateChanged;

        public bool IsChecked
        {
            get { return Checked; }
            set { Checked = value; }
        }

        public ToolStripItemCollection Items
        {
            get { return DropDownItems; }
        }

        protected override void OnCheckedChanged(EventArgs e)
        {
            base.OnCheckedChanged(e);
            ToggleStateChanged?.Invoke(this, new StateChangedEventArgs(Checked ? ToggleState.On : ToggleState.Off));
        }
    }

    public class RadMenu : MenuStrip, ISupportInitialize
    {
        public string ThemeName { get; set; }
        void ISupportInitialize.BeginInit() { }
        void ISupportInitialize.EndInit() { }
    }

    public class RadContextMenu : ContextMenuStrip
    {
        public RadContextMenu() { }
        public RadContextMenu(IContainer container) : base(container) { }

        public string ThemeName { get; set; }
    }

    public class RadContextMenuManager : Component
    {
        public void SetRadContextMenu(Control control, RadContextMenu menu)
        {
            control.ContextMenuStrip = menu;
        }
    }
}
