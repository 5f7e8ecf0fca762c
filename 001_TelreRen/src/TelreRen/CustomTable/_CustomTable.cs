/*
 * Supplies Android list adapters and row items that fill a fixed row layout from plain string
 * fields. An adapter holds an Activity and a list of items. For each position it inflates the
 * item's Layout when no view is handed in, then lets the item's GetView write its title, content
 * and icon into that view. Rows can paint a top-to-bottom gradient from their BribeVo.Color, and
 * one row type also tints itself on touch and calls its Action on release. ListItemCollection
 * splits items into one list per label.
 */
using Android.App;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.OS;
using Android.Views;
using Android.Widget;
using BribeVo;
using System;
using System.Collections.Generic;

using Android.Graphics.Drawables;
using Android.Util;

namespace TelreRen.CustomTable
{
    /// <summary>
    /// Contract between adapters and rows: Layout names the resource the adapter inflates, and
    /// GetView fills a view already inflated from it and returns it.
    /// </summary>
    public interface IView
    {
        int Layout { get; }
        View GetView(View convertView);
    }

    /// <summary>
    /// Asked once per position by the adapters to decide whether a row can be clicked.
    /// </summary>
    interface IEnable
    {
        bool is_enabled();
    }

    /// <summary>
    /// Adapter over a list the caller owns; it keeps the list reference, so later changes to that
    /// list show up the next time Count or a view is requested.
    /// </summary>
    class myadapter<T> : BaseAdapter where T : IView,IEnable
    {
        
        Activity context;
        IList<T> items;
        bool allitemsenabled;

        public myadapter(bool allitemsenabled,Activity context, IList<T> objects)
        {
            this.allitemsenabled = allitemsenabled;
            this.context = context;
            items = objects;
        }

        public override int ViewTypeCount
        {
            // At least 1 because Android rejects a view type count below one; with 3 items this
            // reports 3, even though every row returns type -1.
            get { return Math.Max(1, items.Count); }
        }

        public override bool HasStableIds
        {
            get { return false; }
        }

        public override int GetItemViewType(int position)
        {
            // -1 is Android's ignore value: rows of this type are not kept for reuse, so GetView
            // usually receives a null convertView and inflates afresh.
            return -1;
        }

        public override bool AreAllItemsEnabled()
        {
            return allitemsenabled;
        }

        /// <summary>
        /// With allitemsenabled true every row is clickable without asking the items; otherwise
        /// each item's is_enabled decides.
        /// </summary>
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
            // Returns no item, so ListView.GetItemAtPosition yields null for every row.
            return null;
        }

        public override long GetItemId(int position)
        {
            // Every row reports id -1, which matches HasStableIds being false.
            return -1;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            // The item picks its own layout: the adapter inflates item.Layout only when nothing is
            // handed in, and the item then fills whatever view it gets. With a null root the
            // layout's root parameters are not resolved against the parent.
            var item = items[position];
            
            if (convertView == null)
                convertView = context.LayoutInflater.Inflate(item.Layout, null);

            item.GetView(convertView);
            return convertView;
        }
    }



    /// <summary>
    /// Row with a title, a second line and a right-aligned text. Name copies the title at
    /// construction and is the key CompareTo orders by.
    /// </summary>
    class TextSubtTitleTextItem : Java.Lang.Object, IHasLabel, IComparable<TextSubtTitleTextItem>, IView
    {
        public Action methode;
        public string label;
        public string rightText;
        public string title;
        public string content;
        public BribeVo.Color uicolor;

        public TextSubtTitleTextItem(string title, string subcontent,string rightText, string label, BribeVo.Color uifarbe, Action methode)
        {
            this.title = Name = title;
            this.content = subcontent;
            this.rightText = rightText;
            this.label = label;
            this.uicolor = uifarbe;
            this.methode = methode;
        }

        public string Name { get; private set; }

        int IComparable<TextSubtTitleTextItem>.CompareTo(TextSubtTitleTextItem value)
        {
            // Culture-sensitive string comparison of the two names.
            return Name.CompareTo(value.Name);
        }

        public override string ToString() { return title; }

        public string Label { get { return label; } }


        /// <summary>
        /// Paints a vertical three-stop gradient with lighter edges and the item color in the
        /// middle. Example: color (100,120,140) gives edges (120,140,160) and a center of
        /// (100,120,140). If building the lighter color throws, c12 keeps the base color and the
        /// gradient is flat. A null uicolor leaves the background untouched.
        /// </summary>
        private void setBackground(RelativeLayout layout)
        {
            if (uicolor != null)
            {
                Android.Graphics.Color c11 = new Android.Graphics.Color(uicolor.R, uicolor.G, uicolor.B);
                Android.Graphics.Color c12 = new Android.Graphics.Color(uicolor.R, uicolor.G, uicolor.B);
                try
                {
                    c12 = new Android.Graphics.Color(uicolor.R + 20, uicolor.G + 20, uicolor.B + 20);
                }
                catch { }
                int[] colors = { c12.ToArgb(), c11.ToArgb(), c12.ToArgb() }; // assign the colors to the gradient

                GradientDrawable gd = new GradientDrawable(GradientDrawable.Orientation.TopBottom, colors);

                layout.SetBackgroundDrawable(gd);
            }
        }


        /// <summary>
        /// Looks up the three text views by id and overwrites their text, so a reused view shows
        /// only this item's values.
        /// </summary>
        public View GetView(View convertView)
        {
            var itemtitle = convertView.FindViewById<TextView>(Resource.Id.item_title);
            itemtitle.SetText(title, TextView.BufferType.Normal);
            var itemcontent = convertView.FindViewById<TextView>(Resource.Id.item_content);
            itemcontent.SetText(content, TextView.BufferType.Normal);
            var itemrightText = convertView.FindViewById<TextView>(Resource.Id.item_rightText);
            itemrightText.SetText(rightText, TextView.BufferType.Normal);
            var tabPhone = convertView.FindViewById<RelativeLayout>(Resource.Id.tabPhone);

            return convertView;
        }
        
        public int Layout
        {
            get
            {
                // The adapter inflates this layout when no view is handed in, and GetView's
                // lookups expect item_title, item_content and item_rightText inside it.
                return Resource.Layout.list_item_complete_align_rigth;
            }
        }
    }

    /// <summary>
    /// Same flow as myadapter, except that IsEnabled always asks the item, even when
    /// allitemsenabled is true.
    /// </summary>
    class ThemenAdapter<T> : BaseAdapter where T 
        :IView,IEnable
    {

        Activity context;
        IList<T> items;
        bool allitemsenabled;
        int viewtypecount;
        public ThemenAdapter(bool allitemsenabled, Activity context, IList<T> objects)
        {
            this.allitemsenabled = allitemsenabled;
            this.context = context;
            items = objects;
            // Holds the item count as it is at construction; later changes to the list do not
            // update this field.
            viewtypecount = ViewTypeCount;

        }

        public override long GetItemId(int position)
        {
            return -1;
        }

        public override int ViewTypeCount
        {
            get { return Math.Max(1, items.Count); }
        }

        public override bool HasStableIds
        {
            get { return false; }
        }

        public override int GetItemViewType(int position)
        {
            return -1;
        }

        public override bool AreAllItemsEnabled()
        {
            return allitemsenabled;
        }

        public override bool IsEnabled(int position)
        {
            // AreAllItemsEnabled may report true while this still returns the item's own answer.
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



        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            var item = items[position];

            if (convertView == null)
                convertView = context.LayoutInflater.Inflate(item.Layout, null);

            item.GetView(convertView);
            return convertView;
        }

    }

    /// <summary>
    /// Touchable row: it fills title and content, paints its gradient, shows an icon that reflects
    /// IsSelectable and runs methode when a touch on its container ends.
    /// </summary>
    class ThemenListItemValue : Java.Lang.Object, IHasLabel, IComparable<ThemenListItemValue>,IView
    {
        public Action methode;
        public string label;
        public string title;
        public string content;
        public BribeVo.Color uicolor;
        private bool load = true;

        public ThemenListItemValue(string title, string content, string label, BribeVo.Color uifarbe, Action methode)
        {
            this.title = Name = title;
            this.content = content;
            this.label = label;
            this.uicolor = uifarbe;
            this.methode = methode;
            // Rows start selectable, so they show the Pfeilnach icon rather than Cmdcheckmark_off.
            this.IsSelectable = true;
        }

        public string Name { get; private set; }

        public bool IsSelectable
        {
            get;
            set;
        }
        int IComparable<ThemenListItemValue>.CompareTo(ThemenListItemValue value)
        {
            return Name.CompareTo(value.Name);
        }

        public override string ToString() { return title; }

        public string Label { get { return label; } }


        private void setBackground(RelativeLayout layout)
        {
            if (uicolor != null)
            {
                Android.Graphics.Color c11 = new Android.Graphics.Color(uicolor.R, uicolor.G, uicolor.B);
                Android.Graphics.Color c12 = new Android.Graphics.Color(uicolor.R, uicolor.G, uicolor.B);
                try
                {
                    c12 = new Android.Graphics.Color(uicolor.R + 20, uicolor.G + 20, uicolor.B + 20);
                }
                catch { }
                int[] colors = { c12.ToArgb(), c11.ToArgb(), c12.ToArgb() }; // assign the colors to the gradient

                GradientDrawable gd = new GradientDrawable(GradientDrawable.Orientation.TopBottom, colors);

                layout.SetBackgroundDrawable(gd);
            }
        }


        public View GetView(View convertView)
        {
            var itemtitle = convertView.FindViewById<TextView>(Resource.Id.item_title);
            itemtitle.SetText(title, TextView.BufferType.Normal);
            var itemcontent = convertView.FindViewById<TextView>(Resource.Id.item_content);
            itemcontent.SetText(content, TextView.BufferType.Normal);
            var tabPhone = convertView.FindViewById<RelativeLayout>(Resource.Id.tabPhone);
            // The base gradient is repainted on every fill, which also replaces any pressed tint
            // left on a reused view.
            setBackground(tabPhone);
            var iv = convertView.FindViewById<ImageView>(Resource.Id.imageViewUebersicht);

            if (!IsSelectable)
                iv.SetImageResource(Resource.Drawable.Cmdcheckmark_off);
            else
                iv.SetImageResource(Resource.Drawable.Pfeilnach);


            // The handler is attached to the row container each time GetView runs. It captures
            // this item's title, color and methode, so it acts on the item that last filled the
            // view.
            tabPhone.Touch+=(object o, View.TouchEventArgs args) => 
                    {
                        System.Console.WriteLine("Touch " + title);
                        if (uicolor != null)
                        {
                            // With a color, Down paints a brighter gradient: for (100,120,140) the
                            // edges become (140,160,180) and the center (150,170,190).
                            if (args.Event.Action == MotionEventActions.Down)
                            {
                                // DownTime is the uptime in milliseconds when the gesture began.
                                // Events at 20 or below skip the tint, while Up and Cancel are
                                // handled as usual.
                                if (args.Event.DownTime > 20) // wichtig wegen android 2.3 bug geht sonst nicht wenn zeit runter null ist
                                {
                                    Android.Graphics.Color _color = new Android.Graphics.Color(uicolor.R, uicolor.G, uicolor.B);
                                    Android.Graphics.Color _color2 = new Android.Graphics.Color(uicolor.R, uicolor.G, uicolor.B);
                                    try
                                    {
                                        _color = new Android.Graphics.Color(uicolor.R + 50, uicolor.G + 50, uicolor.B + 50);
                                        _color2 = new Android.Graphics.Color(uicolor.R + 40, uicolor.G + 40, uicolor.B + 40);
                                    }
                                    catch { }
                                    int[] colors = { _color2.ToArgb(), _color.ToArgb(), _color2.ToArgb() }; // assign the colors to the gradient

                                    GradientDrawable gd = new GradientDrawable(GradientDrawable.Orientation.TopBottom, colors);

                                    tabPhone.SetBackgroundDrawable(gd);
                                }
                            }
                            else if (args.Event.Action == MotionEventActions.Up)
                            {
                                // call method
                                methode();
                            }
                            else if (args.Event.Action == MotionEventActions.Cancel)
                            {
                                // Cancel restores the normal gradient; after Up calls methode, the
                                // pressed tint stays until the next fill or Cancel.
                                setBackground(tabPhone);
                            }
                        }
                        else
                        {
                            if (args.Event.Action == MotionEventActions.Down)
                            {
                                // Without a color, pressing shows the fixed solid color
                                // (254,198,38), and Cancel removes the background entirely.
                                tabPhone.SetBackgroundColor(new Android.Graphics.Color(254, 198, 38));



                            }
                            else if (args.Event.Action == MotionEventActions.Up)
                            {
                                // call method
                                methode();
                            }
                            else if (args.Event.Action == MotionEventActions.Cancel)
                            {
                                tabPhone.SetBackgroundDrawable(null);
                            }
                        }
                   

            };
            


            return convertView;
        }
        
        public int Layout
        {
            get
            {
                return Resource.Layout.list_item_complete_wiki;
            }
        }
    }


    /// <summary>
    /// Collects label-carrying items in insertion order and can split them into one list per label.
    /// </summary>
    class ListItemCollection<T> : IEnumerable<T> where T : IHasLabel, IComparable<T>
    {
        private List<T> values = new List<T>();

        public ListItemCollection()
        {

        }

        public void Add(T value)
        {
            values.Add(value);
        }

        public IEnumerator<T> GetEnumerator()
        {
            return values.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        /// <summary>
        /// Groups without sorting, so each label maps to its items in insertion order. label tracks
        /// the current run, so consecutive items with the same label skip the lookup. When a label
        /// comes back after another, TryGetValue finds its existing list. Example: labels A, A, B,
        /// A give A -&gt; [1st, 2nd, 4th] and B -&gt; [3rd].
        /// </summary>
        public Dictionary<string, List<T>> GetSortedData()
        {
            Dictionary<string, List<T>> data = new Dictionary<string, List<T>>();

            // Shadows the field of the same name: the loop reads this.values as its source, while
            // values is the group being filled.
            List<T> values = null;
            string label = null;

            foreach (var value in this.values)
            {
                if (value.Label != label)
                {
                    label = value.Label;

                    if (!data.TryGetValue(value.Label, out values))
                    {
                        values = new List<T>();
                        data.Add(label, values);
                    }
                }

                values.Add(value);
            }

            return data;
        }
    }

    /// <summary>
    /// Same display as ThemenListItemValue (layout, gradient, IsSelectable icon), but it attaches
    /// no touch handler and never calls methode itself.
    /// </summary>
    class ListItemValue : Java.Lang.Object, IHasLabel, IComparable<ListItemValue>, IView
    {
        public Action methode;
        public string label;
        public string title;
        public string content;
        public BribeVo.Color uicolor;

        public ListItemValue(string title, string content, string label, BribeVo.Color uifarbe, Action methode)
        {
            this.title = Name = title;
            this.content = content;
            this.label = label;
            this.uicolor = uifarbe;
            this.methode = methode;
            this.IsSelectable = true;
        }

        public string Name { get; private set; }

        public bool IsSelectable
        {
            get;
            set;
        }
        int IComparable<ListItemValue>.CompareTo(ListItemValue value)
        {
            return Name.CompareTo(value.Name);
        }

        public override string ToString() { return title; }

        public string Label { get { return label; } }


        private void setBackground(RelativeLayout layout)
        {
            if (uicolor != null)
            {
                Android.Graphics.Color c11 = new Android.Graphics.Color(uicolor.R, uicolor.G, uicolor.B);
                Android.Graphics.Color c12 = new Android.Graphics.Color(uicolor.R, uicolor.G, uicolor.B);
                try
                {
                    c12 = new Android.Graphics.Color(uicolor.R + 20, uicolor.G + 20, uicolor.B + 20);
                }
                catch { }
                int[] colors = { c12.ToArgb(), c11.ToArgb(), c12.ToArgb() }; // assign the colors to the gradient

                GradientDrawable gd = new GradientDrawable(GradientDrawable.Orientation.TopBottom, colors);

                layout.SetBackgroundDrawable(gd);
            }
        }


        public View GetView(View convertView)
        {
            var itemtitle = convertView.FindViewById<TextView>(Resource.Id.item_title);
            itemtitle.SetText(title, TextView.BufferType.Normal);
            var itemcontent = convertView.FindViewById<TextView>(Resource.Id.item_content);
            itemcontent.SetText(content, TextView.BufferType.Normal);
            var tabPhone = convertView.FindViewById<RelativeLayout>(Resource.Id.tabPhone);
            setBackground(tabPhone);
            var iv = convertView.FindViewById<ImageView>(Resource.Id.imageViewUebersicht);

            if (!IsSelectable)
                iv.SetImageResource(Resource.Drawable.Cmdcheckmark_off);
            else
                iv.SetImageResource(Resource.Drawable.Pfeilnach);


            return convertView;
        }

        /// <summary>
        /// OnShowPress writes to layout, so layout must be assigned before a GestureDetector
        /// delivers events to this listener.
        /// </summary>
        private class MySimpleOnGestureListener : GestureDetector.SimpleOnGestureListener
       {
            

           public override void OnShowPress(MotionEvent e)
           {
               layout.SetBackgroundColor(new Android.Graphics.Color(254, 198, 38));
               System.Console.WriteLine("show press detected");
           }

            public RelativeLayout layout=null;
            public ListItemValue listitemvalue=null;
        }
        
        /// <summary>
        /// Shares list_item_complete_wiki with ThemenListItemValue, so both fill the same ids.
        /// </summary>
        public int Layout
        {
            get
            {
                return Resource.Layout.list_item_complete_wiki;
            }
        }
    }


    
}
