// Stand-in for Telerik UI for WinForms: drop-down and list controls built on ComboBox and ListBox.
// The items' Selected (and Checked) flags are what the lists hold; the WinForms control shows them
// and hands the user's choices back to them, and each change raises the list's events.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Telerik.WinControls.Data;
using Telerik.WinControls.UI.Data;

namespace Telerik.WinControls.UI
{
    public abstract class RadListBase<T> : UserControl, ISupportInitialize where T : RadListDataItem
    {
        private bool showing;

        protected RadListBase()
        {
            Items.Changed = () => Show(Refill);
            Items.ItemChanged = OnItemChanged;
        }

        public ListItemCollection<T> Items { get; } = new ListItemCollection<T>();
        /// <summary>
        /// ThemeName is only stored in this stub, while Telerik applies the named theme to the
        /// control's look.
        /// </summary>
        public string ThemeName { get; set; }

        protected bool Showing { get { return showing; } }

        protected abstract void Refill();
        protected abstract void ShowSelection();
        protected abstract bool SingleSelection { get; }

        /// <summary>
        /// Shows the items in the WinForms control without taking its events back as user choices.
        /// </summary>
        protected void Show(Action update)
        {
            bool was = showing;
            showing = true;
            try { update(); } finally { showing = was; }
        }

        /// <summary>
        /// The WinForms control's selection, as the user changed it, goes to the items.
        /// </summary>
        protected void TakeSelection(Func<int, bool> isSelected)
        {
            if (showing) return;
            // Newly chosen items first, so a single-selection list never passes through "none".
            for (int i = 0; i < Items.Count; i++)
                if (Items[i].Enabled && isSelected(i))
                    Items[i].Selected = true;
            for (int i = 0; i < Items.Count; i++)
                if (Items[i].Enabled && !isSelected(i))
                    Items[i].Selected = false;
            Show(ShowSelection);
        }

        protected virtual void OnItemChanged(T item)
        {
            if (item.Selected && SingleSelection)
                foreach (T other in Items.Where(o => o != item && o.Selected).ToList())
                    other.Selected = false;
            Show(ShowSelection);
        }

        public int SelectedIndex
        {
            get { return Items.ToList().FindIndex(i => i.Selected); }
            set { SelectedItem = value >= 0 && value < Items.Count ? Items[value] : null; }
        }

        /// <summary>
        /// Setting it selects that item alone; null clears the selection.
        /// </summary>
        public T SelectedItem
        {
            get { return Items.FirstOrDefault(i => i.Selected); }
            set
            {
                if (value != null) value.Selected = true;
                foreach (T other in Items.Where(o => o != value && o.Selected).ToList())
                    other.Selected = false;
            }
        }

        public object SelectedValue
        {
            get { return SelectedItem?.Value; }
        }

        void ISupportInitialize.BeginInit() { }
        void ISupportInitialize.EndInit() { }
    }

    public class RadDropDownList : RadListBase<RadListDataItem>
    {
        private readonly ComboBox combo = new ComboBox { Dock = DockStyle.Fill };
        private int lastIndex = -1;

        public event PositionChangedEventHandler SelectedIndexChanged;

        public RadDropDownList()
        {
            Controls.Add(combo);
            Height = combo.Height;
            combo.SelectedIndexChanged += (s, e) => TakeSelection(i => i == combo.SelectedIndex);
            combo.TextChanged += (s, e) => OnTextChanged(e);
        }

        protected override bool SingleSelection { get { return true; } }

        public RadDropDownStyle DropDownStyle
        {
            get { return combo.DropDownStyle == ComboBoxStyle.DropDownList ? RadDropDownStyle.DropDownList : RadDropDownStyle.DropDown; }
            set { combo.DropDownStyle = value == RadDropDownStyle.DropDownList ? ComboBoxStyle.DropDownList : ComboBoxStyle.DropDown; }
        }

        [Browsable(true)]
        public override string Text
        {
            get { return combo.Text; }
            set { if (combo.DropDownStyle != ComboBoxStyle.DropDownList) combo.Text = value; }
        }

        public void BeginUpdate() { combo.BeginUpdate(); }
        public void EndUpdate() { combo.EndUpdate(); }

        protected override void Refill()
        {
            combo.Items.Clear();
            combo.Items.AddRange(Items.ToArray());
            ShowSelection();
            lastIndex = SelectedIndex;
        }

        protected override void ShowSelection()
        {
            combo.SelectedIndex = SelectedIndex;
        }

        protected override void OnItemChanged(RadListDataItem item)
        {
            base.OnItemChanged(item);
            int index = SelectedIndex;
            if (index == lastIndex) return;
            lastIndex = index;
            SelectedIndexChanged?.Invoke(this, new PositionChangedEventArgs(index));
        }
    }

    public class RadListControl : RadListBase<RadListDataItem>
    {
        private readonly ListBox list = new ListBox { Dock = DockStyle.Fill, IntegralHeight = false };

        public event PositionChangedEventHandler SelectedIndexChanged;
        public event NotifyCollectionChangedEventHandler SelectedItemsChanged;

        public RadListControl()
        {
            Controls.Add(list);
            list.SelectedIndexChanged += (s, e) => TakeSelection(list.GetSelected);
            list.MouseUp += (s, e) => OnMouseUp(e);
        }

        public SelectionMode SelectionMode
        {
            get { return list.SelectionMode; }
            set { list.SelectionMode = value; }
        }

        protected override bool SingleSelection { get { return list.SelectionMode == SelectionMode.One; } }

        public List<RadListDataItem> SelectedItems
        {
            get { return Items.Where(i => i.Selected).ToList(); }
        }

        protected override void Refill()
        {
            list.Items.Clear();
            list.Items.AddRange(Items.ToArray());
            ShowSelection();
        }

        protected override void ShowSelection()
        {
            for (int i = 0; i < Items.Count; i++)
                if (list.GetSelected(i) != Items[i].Selected)
                    list.SetSelected(i, Items[i].Selected);
        }

        private bool raisingItemsChanged;

        /// <summary>
        /// Selections that a SelectedItemsChanged handler makes itself are not reported to it again.
        /// </summary>
        protected override void OnItemChanged(RadListDataItem item)
        {
            base.OnItemChanged(item);
            if (!raisingItemsChanged)
            {
                raisingItemsChanged = true;
                try
                {
                    SelectedItemsChanged?.Invoke(this, new NotifyCollectionChangedEventArgs(item.Selected ? NotifyCollectionChangedAction.Add : NotifyCollectionChangedAction.Remove, item));
                }
                finally
                {
                    raisingItemsChanged = false;
                }
            }
            SelectedIndexChanged?.Invoke(this, new PositionChangedEventArgs(SelectedIndex));
        }
    }

    /// <summary>
    /// A drop-down whose list holds check boxes; its text names the checked items.
    /// </summary>
    public class RadCheckedDropDownList : RadListBase<RadCheckedListDataItem>
    {
        private readonly Button box = new Button { Dock = DockStyle.Fill, TextAlign = ContentAlignment.MiddleLeft };
        private readonly CheckedListBox list = new CheckedListBox { CheckOnClick = true, BorderStyle = BorderStyle.None };
        private readonly ToolStripDropDown dropDown = new ToolStripDropDown();

        public event RadCheckedListDataItemEventHandler ItemCheckedChanged;

        public RadCheckedDropDownList()
        {
            Controls.Add(box);
            dropDown.Items.Add(new ToolStripControlHost(list) { AutoSize = false });
            box.Click += (s, e) =>
            {
                dropDown.Items[0].Size = new Size(Width, Math.Max(list.ItemHeight, 16) * (Items.Count + 1));
                dropDown.Show(this, new Point(0, Height));
            };
            list.ItemCheck += (s, e) =>
            {
                if (!Showing) Items[e.Index].Checked = e.NewValue == CheckState.Checked;
            };
        }

        protected override bool SingleSelection { get { return false; } }

        protected override void Refill()
        {
            list.Items.Clear();
            list.Items.AddRange(Items.ToArray());
            ShowSelection();
        }

        protected override void ShowSelection()
        {
            for (int i = 0; i < Items.Count; i++)
                if (list.GetItemChecked(i) != Items[i].Checked)
                    list.SetItemChecked(i, Items[i].Checked);
            box.Text = string.Join(";", Items.Where(i => i.Checked).Select(i => i.Text));
        }

        protected override void OnItemChanged(RadCheckedListDataItem item)
        {
            Show(ShowSelection);
            ItemCheckedChanged?.Invoke(this, new RadCheckedListDataItemEventArgs(item));
        }
    }
}
