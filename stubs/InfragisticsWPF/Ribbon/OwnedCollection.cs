// Stand-in support for the Infragistics ribbon collections: a list that tells its owner when items come and go, so the owner can adopt them as logical children.
using System;
using System.Collections.ObjectModel;

namespace Infragistics.Windows.Ribbon
{
    /// <summary>
    /// An observable collection that calls <c>added</c> for each item put in and <c>removed</c> for each
    /// item taken out (Clear included).
    /// </summary>
    public partial class OwnedCollection<T> : ObservableCollection<T>
    {
        private readonly Action<T> _added;
        private readonly Action<T> _removed;

        internal OwnedCollection(Action<T> added, Action<T> removed)
        {
            _added = added;
            _removed = removed;
        }

        protected override void InsertItem(int index, T item)
        {
            base.InsertItem(index, item);
            _added?.Invoke(item);
        }

        protected override void SetItem(int index, T item)
        {
            T old = this[index];
            base.SetItem(index, item);
            _removed?.Invoke(old);
            _added?.Invoke(item);
        }

        protected override void RemoveItem(int index)
        {
            T old = this[index];
            base.RemoveItem(index);
            _removed?.Invoke(old);
        }

        protected override void ClearItems()
        {
            T[] old = new T[Count];
            CopyTo(old, 0);
            base.ClearItems();
            foreach (T item in old)
            {
                _removed?.Invoke(item);
            }
        }
    }
}
