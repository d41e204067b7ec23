// Stand-in for Telerik UI for WinForms: menu items are ToolStripMenuItems; RadMenu is a MenuStrip and
// RadContextMenu a ContextMenuStrip.
using System;
using System.ComponentModel;
using System.Windows.Forms;
using Telerik.WinControls.UI;

namespace Telerik.WinControls
{
    public enum RadDirection { Left, Right, Up, Down }

    public class RadItem : ToolStripMenuItem
    {
        public new DisplayStyle DisplayStyle
        {
            get { return (DisplayStyle)base.DisplayStyle; }
            set { base.DisplayStyle = (ToolStripItemDisplayStyle)value; }
        }

        /// <summary>
        /// Hidden is treated like Collapsed here, and an item that is not visible reads back as
        /// Collapsed, whereas in Telerik a Hidden element keeps its space in the layout.
        /// </summary>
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
        /// <summary>
        /// ThemeName is only stored in this stub, while Telerik applies the named theme.
        /// </summary>
        public string ThemeName { get; set; }
        void ISupportInitialize.BeginInit() { }
        void ISupportInitialize.EndInit() { }
    }

    public class RadContextMenu : ContextMenuStrip
    {
        public RadContextMenu() { }
        public RadContextMenu(IContainer container) : base(container) { }

        public string ThemeName { get; set; }

        public event CancelEventHandler DropDownOpening
        {
            add { Opening += value; }
            remove { Opening -= value; }
        }
    }

    public class RadDropDownMenu : ContextMenuStrip
    {
        public string ThemeName { get; set; }
    }

    /// <summary>
    /// A button whose arrow drops down its items; the button itself runs DefaultItem.
    /// </summary>
    public class RadSplitButton : UserControl, ISupportInitialize
    {
        private readonly ToolStrip strip = new ToolStrip { Dock = DockStyle.Fill, GripStyle = ToolStripGripStyle.Hidden };
        private readonly ToolStripSplitButton button = new ToolStripSplitButton();

        public RadSplitButton()
        {
            strip.Items.Add(button);
            Controls.Add(strip);
            button.ButtonClick += (s, e) => DefaultItem?.PerformClick();
        }

        public ToolStripItemCollection Items { get { return button.DropDownItems; } }

        public override string Text
        {
            get { return button.Text; }
            set { button.Text = value; }
        }

        public RadItem DefaultItem { get; set; }

        public RadDirection DropDownDirection
        {
            get { return button.DropDownDirection == ToolStripDropDownDirection.AboveRight ? RadDirection.Up : RadDirection.Down; }
            // In this stub, Left and Right open the drop-down downward, whereas Telerik opens it
            // to that side.
            set { button.DropDownDirection = value == RadDirection.Up ? ToolStripDropDownDirection.AboveRight : ToolStripDropDownDirection.BelowRight; }
        }

        public string ThemeName { get; set; }
        void ISupportInitialize.BeginInit() { }
        void ISupportInitialize.EndInit() { }
    }

    public class RadContextMenuManager : Component
    {
        public void SetRadContextMenu(Control control, RadContextMenu menu)
        {
            control.ContextMenuStrip = menu;
        }
    }
}
