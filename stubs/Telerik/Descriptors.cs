// Stand-in for Telerik UI for WinForms: the group descriptors a grid orders its rows by.
using System;
using System.Collections.ObjectModel;

namespace Telerik.WinControls.Data
{
    public class GroupDescriptor
    {
        public GroupDescriptor() { }
        public GroupDescriptor(string propertyName) { PropertyName = propertyName; }

        /// <summary>
        /// The name of the column whose values make the groups.
        /// </summary>
        public string PropertyName { get; set; }
    }

    /// <summary>
    /// Changing tells the owning grid before the grouping changes.
    /// </summary>
    public class GroupDescriptorCollection : Collection<GroupDescriptor>
    {
        internal Action Changing;
        internal Action Changed;

        protected override void InsertItem(int index, GroupDescriptor item) { Changing?.Invoke(); base.InsertItem(index, item); Changed?.Invoke(); }
        protected override void SetItem(int index, GroupDescriptor item) { Changing?.Invoke(); base.SetItem(index, item); Changed?.Invoke(); }
        protected override void RemoveItem(int index) { Changing?.Invoke(); base.RemoveItem(index); Changed?.Invoke(); }
        protected override void ClearItems() { Changing?.Invoke(); base.ClearItems(); Changed?.Invoke(); }
    }
}
