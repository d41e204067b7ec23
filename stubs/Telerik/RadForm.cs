// Stand-in for Telerik UI for WinForms: RadForm is a plain WinForms Form; themes are a name kept, not painted.
using System.ComponentModel;
using System.Windows.Forms;

namespace Telerik.WinControls.UI
{
    public class RadForm : Form, ISupportInitialize
    {
        public string ThemeName { get; set; } = "ControlDefault";
        public RootRadElement RootElement { get; } = new RootRadElement();
        void ISupportInitialize.BeginInit() { }
        void ISupportInitialize.EndInit() { }
    }

    public class RootRadElement
    {
        public bool ApplyShapeToControl { get; set; }
    }
}
