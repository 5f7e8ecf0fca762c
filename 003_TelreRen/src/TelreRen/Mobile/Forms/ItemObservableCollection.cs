/*
 * Extends ObservableCollection so that a single ItemPropertyChanged event reports property changes
 * of any contained item, with the item itself as sender. Every path that adds an item subscribes
 * to its PropertyChanged: InsertItem, SetItem and the copying constructors. Every path that
 * removes one unsubscribes, which keeps one subscription per stored occurrence.
 * ItemPropertyChangedEventArgs<T> pairs an item with a property name.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.ComponentModel;

namespace TelreRen.Mobile.Forms
{    
    public class ItemObservableCollection<T> : ObservableCollection<T>
        where T : INotifyPropertyChanged
    {
        public ItemObservableCollection()
        {
        }
 
        /// <summary>
        /// The base receives an empty list sized like the source, and CopyFrom fills it without
        /// raising events; a null list reaches the base constructor, which rejects it.
        /// </summary>
        public ItemObservableCollection(List<T> list)
            : base((list != null) ? new List<T>(list.Count) : list)
        {
            CopyFrom(list);
        }
 
        public ItemObservableCollection(IEnumerable<T> collection)
        {
            if (collection == null)
            {
                throw new ArgumentNullException("collection");
            }
            CopyFrom(collection);
        }

        /// <summary>
        /// Adds through Items directly, so this bypasses InsertItem: the forwarding handler is
        /// attached here and no change events are raised.
        /// </summary>
        private void CopyFrom(IEnumerable<T> collection)
        {
            IList<T> items = Items;
            if (collection != null && items != null)
            {
                using (IEnumerator<T> enumerator = collection.GetEnumerator())
                {
                    while (enumerator.MoveNext())
                    {
                        T item = enumerator.Current;
                        items.Add(item);
                        item.PropertyChanged += item_PropertyChanged;
                    }
                }
            }
        }

        public event PropertyChangedEventHandler ItemPropertyChanged;

        protected override void InsertItem(int index, T item)
        {
            base.InsertItem(index, item);
            // An item added twice is subscribed twice, so its changes are forwarded twice until
            // each occurrence is removed.
            item.PropertyChanged += item_PropertyChanged;
        }

        protected override void RemoveItem(int index)
        {
            // Unsubscribes before the base removal, while Items[index] still refers to the leaving
            // item.
            Items[index].PropertyChanged -= this.item_PropertyChanged;
            base.RemoveItem(index);
        }

        protected override void ClearItems()
        {
            // Handlers are detached first, because after base.ClearItems the items are no longer
            // reachable from the collection.
            foreach (T item in this)
            {
                item.PropertyChanged -= this.item_PropertyChanged;
            }
            base.ClearItems();
        }

        protected override void SetItem(int index, T item)
        {
            T oldItem = Items[index];
            T newItem = item;
            oldItem.PropertyChanged -= this.item_PropertyChanged;
            item.PropertyChanged += this.item_PropertyChanged;
            base.SetItem(index, newItem);
        }

        /// <summary>
        /// Forwards the original sender and arguments unchanged; copying the delegate first avoids
        /// a subscriber leaving between the null check and the call.
        /// </summary>
        private void item_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            var handler = ItemPropertyChanged;
            if (handler != null) handler(sender, e);
        }
    }

    public sealed class ItemPropertyChangedEventArgs<T> : EventArgs
    {
        private readonly T _item;
        private readonly string _propertyName;
 
        public ItemPropertyChangedEventArgs(T item, string propertyName)
        {
            _item = item;
            _propertyName = propertyName;
        }
 
        public T Item
        {
            get { return _item; }
        }
 
        public string PropertyName
        {
            get { return _propertyName; }
        }
    }
}
