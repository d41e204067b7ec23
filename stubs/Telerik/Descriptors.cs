// Stand-in for Telerik UI for WinForms: the data descriptors a grid groups and sorts by.
using System.ComponentModel;

namespace Telerik.WinControls.Data
{
    public class SortDescriptor
    {
        public SortDescriptor() { }
        public SortDescriptor(string propertyName, ListSortDirection direction)
        {
            PropertyName = propertyName;
            Direction = direction;
        }

        public string PropertyName { get; set; }
        public ListSortDirection Direction { get; set; }
    }
}
