// Stand-in for Telerik UI for WinForms: RadForm is a plain WinForms Form; themes are a name kept, not painted.
using System.Windows.Forms;

namespace Telerik.WinControls.UI
{
    public class RadForm : Form
    {
        public string ThemeName { get; set; } = "ControlDefault";
    }
}
