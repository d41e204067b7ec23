// Stand-in for Telerik UI for WinForms: list items with Text, Value and Selected, kept in a collection
// that tells its owning list when an item changes.
using System;
using System.Collections.ObjectModel;

namespace Telerik.WinControls.UI
{
    public class RadListDataItem
    {
        private bool selected;
        internal RadListDataItemCollection Owner;

        public RadListDataItem() { }
        public RadListDataItem(string text) { Text = text; }
        public RadListDataItem(string text, object value) { Text = text; Value = value; }

        public string Text { get; set; } = "";
        public object Value { get; set; }
        public object Tag { get; set; }

        public bool Selected
        {
            get { return selected; }
            set
            {
                if (selected == value) return;
                selected = value;
                Owner?.ItemSelectedChanged?.Invoke(this);
            }
        }

        public override string ToString() { return Text; }
    }

    public class RadListDataItemCollection : Collection<RadListDataItem>
    {
        internal Action<RadListDataItem> ItemSelectedChanged;
        internal Action Changed;

        public void Add(string text) { Add(new RadListDataItem(text)); }

        public void AddRange(params RadListDataItem[] items)
        {
            foreach (RadListDataItem item in items) Add(item);
        }

        protected override void InsertItem(int index, RadListDataItem item)
        {
            item.Owner = this;
            base.InsertItem(index, item);
            Changed?.Invoke();
        }

        protected override void SetItem(int index, RadListDataItem item)
        {
            item.Owner = this;
            base.SetItem(index, item);
            Changed?.Invoke();
        }

        protected override void RemoveItem(int index)
        {
            this[index].Owner = null;
            base.RemoveItem(index);
            Changed?.Invoke();
        }

        protected override void ClearItems()
        {
            foreach (RadListDataItem item in this) item.Owner = null;
            base.ClearItems();
            Changed?.Invoke();
        }
    }
}
