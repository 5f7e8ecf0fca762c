/*
 * Defines row models and adapters for Android list views. Each row model reports a layout resource
 * through Layout and fills an already-inflated view in GetView(View). The two adapters inflate the
 * current item's layout only when no convertView is passed in, then hand the view to that item's
 * GetView. OrderAdapter.CreateAdapter groups lists of items into sections of a
 * SeparatedListAdapter, one section per dictionary key. is_enabled lets each row report whether it
 * counts as enabled.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization.Json;

namespace TelreRen.CustomTable
{
    /// <summary>
    /// Row showing a title with a right-arrow image. Name and title hold the same string, and the
    /// row always reports itself as enabled.
    /// </summary>
    class ListItemArrowValue : Java.Lang.Object,  System.IComparable<ListItemValue>,  IView, IEnable
    {
        public Action methode;
        public string title;
        public string Name { get; private set; }
        public bool IsSelectable { get; set; }

        public ListItemArrowValue(string title, Action methode)
        {
            this.title = Name = title; 
            this.methode = methode;
            this.IsSelectable = true;
        }

        public bool is_enabled()
        {
            return true;
        }

        /// <summary>
        /// Orders rows by Name using string.CompareTo, which is culture-sensitive rather than
        /// ordinal.
        /// </summary>
        int System.IComparable<ListItemValue>.CompareTo(ListItemValue value)
        {
            return Name.CompareTo(value.Name);
        }

        public override string ToString()
        {
            return this.title;
        }

        /// <summary>
        /// Expects a view inflated from Table_ItemArrow, since it looks up textmain and img by id.
        /// It sets the text and arrow image in place and returns the same view.
        /// </summary>
        public View GetView(View convertView)
        {
            var text = convertView.FindViewById<TextView>(Resource.Id.textmain);
            text.SetText(title, TextView.BufferType.Normal);
            var item_Outer_Layout = convertView.FindViewById<RelativeLayout>(Resource.Id.itemLayout);
            var img = convertView.FindViewById<ImageView>(Resource.Id.img);
            img.SetImageResource(Resource.Drawable.arrowRight);
            return convertView;
        }

        public int Layout { get { return Resource.Layout.Table_ItemArrow; } }
    }

    /// <summary>
    /// Two-column text row that can be shown as a title row and can be marked as not selectable.
    /// </summary>
    class ListItemSelectableItem : Java.Lang.Object, IView, IEnable
    {
        public Action methode;
        public string lefttext;
        public string righttext;
        bool IsSelectable;
        bool istitle;
        /// <summary>
        /// Shared across all instances and incremented by each constructor call. tmpcount keeps the
        /// value from the moment of construction, so the third row created logs with 3.
        /// </summary>
        private static int count = 0;
        private int tmpcount = 0;


        private TextView lefttextview;
        private TextView righttextview;
        private RelativeLayout layout;

        public ListItemSelectableItem(string lefttext, string righttext, bool isselectable, bool istitle, Action methode)
        {
            count++;
            tmpcount = count;
            this.lefttext = lefttext;
            this.righttext = righttext;
            this.methode = methode;
            this.IsSelectable = isselectable;
            this.istitle = istitle;
        }

        public bool is_enabled()
        {
            return this.IsSelectable;
        }

        public int Layout { get { return Resource.Layout.Table_TextRow; } }

        /// <summary>
        /// Reads this.layout, which is only assigned in GetView, so GetView must run before any
        /// touch arrives. Down paints the row amber, and both Up and Cancel clear the background.
        /// </summary>
        public void on_selectable_touch(object o, View.TouchEventArgs args)
        {
            System.Console.WriteLine(tmpcount + "on selectable touch" + lefttext);

            if (args.Event.Action == MotionEventActions.Down)
            {
                System.Console.WriteLine(tmpcount + "Down on selectable touch" + lefttext);
                // Both Up and Cancel clear this colour, so an interrupted gesture does not leave
                // the row highlighted.
                this.layout.SetBackgroundColor(new Color(254, 198, 38));
            }
            else if (args.Event.Action == MotionEventActions.Up)
            {
                System.Console.WriteLine(tmpcount + " Up on selectable touch" + lefttext);
                this.layout.SetBackgroundDrawable(null);
            }
            else if (args.Event.Action == MotionEventActions.Cancel)
            {
                System.Console.WriteLine(tmpcount + " Cancel on selectable touch" + lefttext);
                this.layout.SetBackgroundDrawable(null);
            }
        }


        /// <summary>
        /// Only writes a log line and changes nothing on the view.
        /// </summary>
        public void on_not_selectable_touch(object sender, EventArgs e)
        {
            System.Console.WriteLine(tmpcount + "on not selectable touch" + lefttext);
        }


        /// <summary>
        /// Stores the found views in fields so the touch handlers can reach the same layout later.
        /// </summary>
        public View GetView(View convertView)
        {
            this.lefttextview = convertView.FindViewById<TextView>(Resource.Id.lefttext);
            this.lefttextview.SetText(lefttext, TextView.BufferType.Normal);

            this.righttextview = convertView.FindViewById<TextView>(Resource.Id.righttext);
            this.righttextview.SetText(this.righttext, TextView.BufferType.Normal);


            this.layout = convertView.FindViewById<RelativeLayout>(Resource.Id.itemLayout);
            // Title rows get a fixed dark blue background. Other rows keep whatever background the
            // view already has.
            if (this.istitle)
            {//darkblue
                this.layout.SetBackgroundColor(new Color(0, 96, 171));
            }
            else
            {
            }

            if (this.IsSelectable)
            {
            }
            else
            {
                // Only non-selectable rows get a touch handler here. Selectable rows get none from
                // this method.
                this.layout.Touch += this.on_not_selectable_touch;
            }
            return convertView;
        }

    }

    /// <summary>
    /// Base row with neutral defaults: enabled, a null view and layout id 0. Subclasses override
    /// these members.
    /// </summary>
    public class ThemenBasicView : Java.Lang.Object, IView, IEnable
    {
        public virtual bool is_enabled()
        {
            return true;
        }
        public virtual View GetView(View convertView)
        {
            return null;
        }
        public virtual int Layout
        {
            get
            {
                return 0;
            }
        }
    }

    class ThemenHeaderItem : ThemenBasicView
    {
        string title;
        public ThemenHeaderItem(string title)
        {
            this.title = title;
        }

        public override View GetView(View convertView)
        {
            var text = convertView.FindViewById<TextView>(Resource.Id.list_header_title);
            text.SetText(title, TextView.BufferType.Normal);
            return convertView;
        }
        public override int Layout
        {
            get { return Resource.Layout.Table_HeaderRow; }
        }
        /// <summary>
        /// Header rows report false, unlike the base class, which reports true.
        /// </summary>
        public override bool is_enabled()
        {
            return false;
        }
    }

    public class OrderAdapter<T> : ArrayAdapter where T : IHasLabel, IView, System.IComparable<T>
    {
        List<T> items;
        LayoutInflater iv;

        /// <summary>
        /// Gets the inflater from the activity on each pass and adds one section per key, in the
        /// dictionary's enumeration order. For example, {"A": [x, y], "B": [z]} produces section A
        /// with two rows and section B with one.
        /// </summary>
        public static SeparatedListAdapter CreateAdapter(Activity activity, Dictionary<string, List<T>> sortedObjects)
        {
            var sections = new SeparatedListAdapter(activity);
            foreach (KeyValuePair<string, List<T>> kv in sortedObjects)
            {
                string cat_name = kv.Key;
                var cat_items = kv.Value.ToList();
                LayoutInflater inflater = (LayoutInflater)activity.GetSystemService(Context.LayoutInflaterService);
                sections.AddSection(cat_name, new OrderAdapter<T>(inflater, activity, Resource.Layout.Table_ItemRight, cat_items));
            }
            return sections;
        }

        /// <summary>
        /// The base adapter gets an array copy of the list, while GetView reads from the list
        /// field. textViewResourceId only reaches the base; rows are inflated from each item's own
        /// Layout.
        /// </summary>
        public OrderAdapter(LayoutInflater iv, Context context, int textViewResourceId, List<T> items)
            : base(context, textViewResourceId, items.ToArray())
        {
            this.iv = iv;
            this.items = items;
        }

        /// <summary>
        /// A recycled convertView is reused as it is, and only a null one is inflated from the
        /// current item's layout before the item fills it.
        /// </summary>
        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            var item = items[position];

            if (convertView == null)
            {
                convertView = iv.Inflate(item.Layout, null);
            }
            item.GetView(convertView);


            return convertView;
        }
    }

    public class CustomView_Adapter<T> : ArrayAdapter<T> where T : IView
    {
        private Activity context;
        private IList<T> items;

        /// <summary>
        /// objects must contain at least one element, because the base constructor reads
        /// objects[0].Layout. An empty list throws before the constructor body runs.
        /// </summary>
        public CustomView_Adapter(Activity context, IList<T> objects)
            : base(context, objects[0].Layout, objects)
        {
            this.context = context;
            this.items = objects;
        }

        /// <summary>
        /// Inflates through the activity's LayoutInflater with no parent, then lets the item fill
        /// the view.
        /// </summary>
        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            var item = items[position];
            if (convertView == null)
            {
                convertView = context.LayoutInflater.Inflate(item.Layout, null);
            }
            item.GetView(convertView);
            return convertView;
        }
    }
}
