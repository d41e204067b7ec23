/*
 * Declares the report kinds and transaction-type filters for ReportView, plus fixed column-name
 * strings shared by the partial class.
 */
using System;
using System.Windows.Forms;
using Telerik.WinControls.UI;
using Telerik.WinControls;

namespace TrackerBox
{
    public partial class ReportView : UserControl, IThemedUserControl
    {
        public enum ReportType { None, Detail, NetUnits, NetIncome, MonthUnits, MonthIncome, MonthTitleUnits, MonthTitleIncome, MonthTitleVendorUnits, MonthTitleVendorIncome };
        /// <summary>
        /// The order All, Sale, Borrow, Pages, Free lines up with the numeric codes 0 to 4 that
        /// SavedFilter turns into transaction-type names when it reads a saved filter.
        /// </summary>
        public enum TransactionType { All, Sale, Borrow, Pages, Free};
        static String csTitleId = "TitleId";
        static String csMonth = "Month";
        static String csUnits = "Units";
        static String csNetUnits = "Net Units";
        static String csIncome = "Income";
        static String csTransactionType = "Transaction Type";
        static String csCurrency = "Currency";
        static String csAuthor = "Author";
        static String csTitle = "Title";
        static String csVendor = "Vendor";
        static String csVendorTitleId = "Vendor Title ID";

    }
}
