/*
 * Adapts a list of MyGenericView rows so that every position is its own view type. The list then
 * only passes GetView a convertView built for that same position, so a layout inflated for one
 * item is never handed to another.
 */
#region Using Directives

using System;
using System.Collections.Generic;

using Android.App;
using Android.Content;
using Android.Views;
using Android.Widget;
using TelreRen.MyList.MyView;

#endregion

namespace TelreRen.MyList.MyAdapter {
        internal class MyStaticGenericAdapter<T> : BaseAdapter where T : MyGenericView {

        Activity context;
        IList<T> items;
        bool allitemsenabled;

        public MyStaticGenericAdapter(bool allitemsenabled, Activity context, IList<T> objects)
        {
            this.allitemsenabled = allitemsenabled;
            this.context = context;
            items = objects;
        }

        public override int ViewTypeCount
        {
    	    // One type per item, minimum 1: with 4 items the types are 0 to 3, each below the
    	    // count as Android requires.
    	    get { return Math.Max(1, items.Count); }
        }

        public override bool HasStableIds
        {
	        get { return false; }
        }

        public override int GetItemViewType(int position) {
                return position;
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
            return -1;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            // When convertView is present it came from this same position, so item.GetView refills
            // a view of its own layout.
            var item = items[position];

            if (convertView == null)
                convertView = context.LayoutInflater.Inflate(item.get_layout(), null);

            item.GetView(convertView);
            return convertView;
        }



    }
}
