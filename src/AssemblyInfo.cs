namespace TrackerBox {
    using System.Drawing.Printing;
    using System.Runtime.CompilerServices;
    using System.Resources;
    using System.Security.Cryptography;
    using System.Windows.Forms;
    using System.Windows.Forms.DataVisualization.Charting;
    using Telerik.WinControls;
    using Telerik.WinControls.UI;
    using System.Data.SQLite;
    
    
    #region ThemedControl Interface

    interface IThemedUserControl
    {
        void ChangeThemeTo(string themeName);
    }
    #endregion

    enum IncludeFreeTitles
    {
        None = 0,
        Combined = 1,
        Only = 2,
    }

}
