// Stand-in for Telerik UI for WinForms: the plain Rad controls, each the WinForms control of the same
// kind; themes are a name kept, not painted.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Telerik.WinControls
{
    public static class ThemeResolutionService
    {
        /// <summary>
        /// Themes are not painted by the stand-in.
        /// </summary>
        public static void ApplyThemeToControlTree(Control control, string themeName) { }
    }
}

namespace Telerik.WinControls.UI
{
    public class RadButton : Button, ISupportInitialize
    {
        public string ThemeName { get; set; }
        void ISupportInitialize.BeginInit() { }
        void ISupportInitialize.EndInit() { }
    }

    public class RadLabel : Label, ISupportInitialize
    {
        public RadLabel() { AutoSize = true; }
        public string ThemeName { get; set; }
        void ISupportInitialize.BeginInit() { }
        void ISupportInitialize.EndInit() { }
    }

    public class RadTextBox : TextBox, ISupportInitialize
    {
        public string ThemeName { get; set; }
        void ISupportInitialize.BeginInit() { }
        void ISupportInitialize.EndInit() { }
    }

    public class RadDateTimePicker : DateTimePicker, ISupportInitialize
    {
        public DateTime NullDate { get; set; }

        /// <summary>
        /// A date outside MinDate to MaxDate, such as an unset one, shows as the nearest bound.
        /// </summary>
        public new DateTime Value
        {
            get { return base.Value; }
            set { base.Value = value < MinDate ? MinDate : value > MaxDate ? MaxDate : value; }
        }

        /// <summary>
        /// Text that reads as a date sets the value; other text is ignored.
        /// </summary>
        public override string Text
        {
            get { return base.Text; }
            set
            {
                DateTime date;
                if (DateTime.TryParse(value, out date)) Value = date;
            }
        }

        public string ThemeName { get; set; }
        void ISupportInitialize.BeginInit() { }
        void ISupportInitialize.EndInit() { }
    }

    /// <summary>
    /// A panel whose PanelContainer scrolls what it holds.
    /// </summary>
    public class RadScrollablePanel : Panel, ISupportInitialize
    {
        public RadScrollablePanel()
        {
            Controls.Add(PanelContainer);
        }

        public Panel PanelContainer { get; } = new Panel { Dock = DockStyle.Fill, AutoScroll = true };
        public string ThemeName { get; set; }
        void ISupportInitialize.BeginInit() { }
        void ISupportInitialize.EndInit() { }
    }
}
