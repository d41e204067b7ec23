// Stand-in for Telerik UI for WinForms: the event argument types and enums the program's handlers use.
using System;
using System.Collections;

namespace Telerik.WinControls
{
    public enum RadDropDownStyle { DropDown, DropDownList }
    public enum ElementVisibility { Visible, Hidden, Collapsed }
    public enum DisplayStyle { None, Text, Image, ImageAndText }
    public enum ToggleState { Off, On, Indeterminate }
}

namespace Telerik.WinControls.UI
{
    public delegate void StateChangedEventHandler(object sender, StateChangedEventArgs args);

    public class StateChangedEventArgs : EventArgs
    {
        public StateChangedEventArgs(ToggleState state) { ToggleState = state; }
        public ToggleState ToggleState { get; }
    }

    public delegate void RadCheckedListDataItemEventHandler(object sender, RadCheckedListDataItemEventArgs e);

    public class RadCheckedListDataItemEventArgs : EventArgs
    {
        public RadCheckedListDataItemEventArgs(RadCheckedListDataItem item) { Item = item; }
        public RadCheckedListDataItem Item { get; }
    }
}

namespace Telerik.WinControls.UI.Data
{
    public delegate void PositionChangedEventHandler(object sender, PositionChangedEventArgs e);

    public class PositionChangedEventArgs : EventArgs
    {
        public PositionChangedEventArgs(int position) { Position = position; }
        public int Position { get; }
    }
}

namespace Telerik.WinControls.Data
{
    public enum NotifyCollectionChangedAction { Add, Remove, Replace, Move, Reset }

    public delegate void NotifyCollectionChangedEventHandler(object sender, NotifyCollectionChangedEventArgs e);

    /// <summary>
    /// An item added to or removed from a collection. For a removal the item is given in both
    /// NewItems and OldItems.
    /// </summary>
    public class NotifyCollectionChangedEventArgs : EventArgs
    {
        public NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction action, object item)
        {
            Action = action;
            NewItems = new[] { item };
            OldItems = action == NotifyCollectionChangedAction.Remove ? NewItems : null;
        }

        public NotifyCollectionChangedAction Action { get; }
        public IList NewItems { get; }
        public IList OldItems { get; }
    }
}
