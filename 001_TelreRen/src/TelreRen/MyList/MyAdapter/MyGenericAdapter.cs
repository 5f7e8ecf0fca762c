/*
 * Adapts a list of MyGenericView rows to an Android list and gives each distinct runtime row class
 * its own recycling pool. The constructor records the distinct types once. GetItemViewType maps an
 * item to the index of its type, so the list only hands GetView a convertView inflated for the
 * same class, and the item then refills it.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.Linq;

using Android.App;
using Android.Content;
using Android.Views;
using Android.Widget;
using TelreRen.MyList.MyView;

#endregion

namespace TelreRen.MyList.MyAdapter {
        public class MyGenericAdapter<T> : BaseAdapter where T : MyGenericView {

        Activity context;
        IList<T> items;
        bool allitemsenabled;
        bool IgnoreItemViewType = true;
        System.Type[] viewTypen;

        public MyGenericAdapter(bool allitemsenabled, Activity context, IList<T> objects)
        {
            this.allitemsenabled = allitemsenabled;
            this.context = context;
            items = objects;
            IgnoreItemViewType = false;
            // Types are fixed from the items present at construction. Example: items of classes A,
            // B, A give viewTypen [A, B], view types 0, 1, 0 and a count of 2. An item of a class
            // not seen here maps to -1, which Android does not recycle.
            viewTypen = objects.Select(v => v.GetType()).Distinct().ToArray();
        }

        public override int ViewTypeCount
        {
    	    get { return Math.Max(1, viewTypen.Count()); }
        }

        public override bool HasStableIds
        {
	        get { return false; }
        }

        public override int GetItemViewType(int position) {
         if (IgnoreItemViewType)
                return -1;
            return Array.IndexOf(viewTypen, items[position].GetType());
        }

        public override bool AreAllItemsEnabled()
        {
            return allitemsenabled;
        }

        public override bool IsEnabled(int position)
        {
            if (allitemsenabled)
                return true;

            return items[position].is_enabled();
        }


        public override int Count
        {
            get { return items.Count; }
        }

        public override Java.Lang.Object GetItem(int position)
        {
            return null;
        }

        public override long GetItemId(int position)
        {
            // Ids are positions, so an item's id changes when items move.
            return position;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            // A position past the end returns the given view unchanged instead of indexing the
            // list.
            if (position >= items.Count)
                return convertView;
            var item = items[position];

            if (convertView == null)
                convertView = context.LayoutInflater.Inflate(item.get_layout(), null);

            item.GetView(convertView);
            return convertView;
        }



    }
}
