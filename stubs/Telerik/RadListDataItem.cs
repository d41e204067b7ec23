// Stand-in for Telerik UI for WinForms: list items with Text, Value and Selected (Checked for checked
// lists), kept in collections that tell their owning list when items come and go or change.
using System;
using System.Collections.ObjectModel;

namespace Telerik.WinControls.UI
{
    public class RadListDataItem
    {
        private bool selected;
        internal Action<RadListDataItem> Changed;
        internal Func<RadListDataItem, int> IndexInOwner;

        public RadListDataItem() { }
        public RadListDataItem(string text) { Text = text; }
        public RadListDataItem(string text, object value) { Text = text; Value = value; }

        public string Text { get; set; } = "";
        public object Value { get; set; }

        /// <summary>
        /// A disabled item keeps its selection as the code sets it; the user cannot change it.
        /// </summary>
        public bool Enabled { get; set; } = true;

        /// <summary>
        /// The item's position in its list, -1 when it is in none.
        /// </summary>
        public int RowIndex
        {
            get { return IndexInOwner == null ? -1 : IndexInOwner(this); }
        }

        public int Index
        {
            get { return RowIndex; }
        }

        public bool Selected
        {
            get { return selected; }
            set
            {
                if (selected == value) return;
                selected = value;
                Changed?.Invoke(this);
            }
        }

        public override string ToString() { return Text; }
    }

    public class RadCheckedListDataItem : RadListDataItem
    {
        private bool isChecked;

        public bool Checked
        {
            get { return isChecked; }
            set
            {
                if (isChecked == value) return;
                isChecked = value;
                Changed?.Invoke(this);
            }
        }
    }

    /// <summary>
    /// Items of one list: ItemChanged hears an item's Selected or Checked change, Changed hears
    /// items added or removed.
    /// </summary>
    public class ListItemCollection<T> : Collection<T> where T : RadListDataItem
    {
        internal Action<T> ItemChanged;
        internal Action Changed;

        public void AddRange(params T[] items)
        {
            foreach (T item in items) Add(item);
        }

        /// <summary>
        /// The position of the first item with that text, -1 when there is none.
        /// </summary>
        public int IndexOf(string text)
        {
            for (int i = 0; i < Count; i++)
                if (this[i].Text == text) return i;
            return -1;
        }

        private void Attach(T item)
        {
            item.Changed = i => ItemChanged?.Invoke((T)i);
            item.IndexInOwner = i => IndexOf((T)i);
        }

        private static void Detach(T item)
        {
            item.Changed = null;
            item.IndexInOwner = null;
        }

        protected override void InsertItem(int index, T item)
        {
            Attach(item);
            base.InsertItem(index, item);
            Changed?.Invoke();
        }

        protected override void SetItem(int index, T item)
        {
            Detach(this[index]);
            Attach(item);
            base.SetItem(index, item);
            Changed?.Invoke();
        }

        protected override void RemoveItem(int index)
        {
            Detach(this[index]);
            base.RemoveItem(index);
            Changed?.Invoke();
        }

        protected override void ClearItems()
        {
            foreach (T item in this) Detach(item);
            base.ClearItems();
            Changed?.Invoke();
        }
    }

    public class RadListDataItemCollection : ListItemCollection<RadListDataItem>
    {
        public void Add(string text) { Add(new RadListDataItem(text)); }
    }
}
