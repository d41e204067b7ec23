// Stand-in for System.Windows.Forms.DataVisualization.Charting (Mono's assembly is an empty shell).
using System.Collections.ObjectModel;

namespace System.Windows.Forms.DataVisualization.Charting
{
    /// <summary>An element a chart keeps by name (chart area, series, legend, title).</summary>
    public abstract class ChartNamedElement
    {
        public string Name { get; set; } = "";

        /// <summary>The chart whose collection holds this element, repainted when the element changes.</summary>
        internal Chart Owner;
    }

    /// <summary>
    /// A chart's list of named elements. Elements added without a name get "Prefix1", "Prefix2"...;
    /// every change repaints the chart.
    /// </summary>
    public class ChartNamedElementCollection<T> : Collection<T> where T : ChartNamedElement
    {
        readonly Chart owner;
        readonly string prefix;

        internal ChartNamedElementCollection(Chart owner, string prefix)
        {
            this.owner = owner;
            this.prefix = prefix;
        }

        public T this[string name] =>
            FindByName(name) ?? throw new ArgumentException("The chart has no element named '" + name + "'.", nameof(name));

        /// <summary>The first element with this name, or null.</summary>
        public T FindByName(string name)
        {
            foreach (T item in this)
                if (item.Name == name)
                    return item;
            return null;
        }

        protected override void InsertItem(int index, T item)
        {
            if (item == null)
                throw new ArgumentNullException(nameof(item));
            if (string.IsNullOrEmpty(item.Name))
                item.Name = UnusedName();
            item.Owner = owner;
            base.InsertItem(index, item);
            owner.Changed();
        }

        protected override void SetItem(int index, T item)
        {
            RemoveItem(index);
            InsertItem(index, item);
        }

        protected override void RemoveItem(int index)
        {
            Release(this[index]);
            base.RemoveItem(index);
            owner.Changed();
        }

        protected override void ClearItems()
        {
            foreach (T item in this)
                Release(item);
            base.ClearItems();
            owner.Changed();
        }

        void Release(T item)
        {
            if (item.Owner == owner)
                item.Owner = null;
        }

        string UnusedName()
        {
            for (int i = 1; ; i++)
                if (FindByName(prefix + i) == null)
                    return prefix + i;
        }
    }
}
