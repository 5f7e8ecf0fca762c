// Stand-in for the Android platform: Android.Widget (text, buttons, check boxes, images, layouts, lists, adapters, tabs, video, toasts).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Runtime;
using Android.Text;
using Android.Views;

namespace Android.Widget
{
    public enum ToastLength { Short = 0, Long = 1 }
    public class Toast : Java.Lang.Object
    {
        readonly string text;
        Toast(string t) { text = t; }
        public static Toast MakeText(Context c, string text, ToastLength l) => new Toast(text);
        public void Show() { lock (Platform.Notes) Platform.Notes.Add("toast: " + text); }
    }

    public class TextView : View
    {
        public TextView(Context c) : base(c) { }
        public TextView(Context c, Android.Util.IAttributeSet a) : base(c, a) { }
        string text = "";
        public string Text
        {
            get => text;
            set
            {
                text = value ?? "";
                TextChanged?.Invoke(this, new TextChangedEventArgs());
                AfterTextChanged?.Invoke(this, new AfterTextChangedEventArgs());
            }
        }
        public string Hint { get; set; }
        public float TextSize { get; set; } = 16;
        public GravityFlags Gravity { get; set; }
        public int CurrentTextColor { get; private set; } = Color.Black.ToArgb();
        public Android.Content.Res.ColorStateList TextColors => new Android.Content.Res.ColorStateList(CurrentTextColor);
        public event EventHandler<TextChangedEventArgs> TextChanged;
        public event EventHandler<AfterTextChangedEventArgs> AfterTextChanged;
        public void SetText(string t, BufferType b) => Text = t;
        public enum BufferType { Normal = 0 }
        public void SetTextColor(Color c) => CurrentTextColor = c.ToArgb();
        public void SetTextColor(Android.Content.Res.ColorStateList c) => CurrentTextColor = c.DefaultColor;
        public void SetTextSize(Android.Util.ComplexUnitType u, float s) => TextSize = s;
        public void SetSingleLine(bool b) { }
        public void SetWidth(int w) { }
    }

    public class EditText : TextView
    {
        public EditText(Context c, Android.Util.IAttributeSet a) : base(c, a) { }
        public InputTypes InputType { get; set; }
        public Android.Text.Method.IKeyListener KeyListener { get; set; }
        public void SetSelection(int i) { }
        public void SetCursorVisible(bool b) { }
    }

    public class Button : TextView
    {
        public Button(Context c) : base(c) { }
        public Button(Context c, Android.Util.IAttributeSet a) : base(c, a) { }
    }

    public class CompoundButton : Button
    {
        public CompoundButton(Context c) : base(c) { }
        bool isChecked;
        public bool Checked
        {
            get => isChecked;
            set { if (isChecked == value) return; isChecked = value; CheckedChange?.Invoke(this, new CheckedChangeEventArgs()); }
        }
        public event EventHandler<CheckedChangeEventArgs> CheckedChange;
        public void Toggle() => Checked = !Checked;
        public override bool PerformClick() { if (!Enabled) return false; Toggle(); base.PerformClick(); return true; }
        public void SetButtonDrawable(int id) { }
        public class CheckedChangeEventArgs : EventArgs { }
    }

    public class CheckBox : CompoundButton
    {
        public CheckBox(Context c) : base(c) { }
    }

    public class ImageView : View
    {
        public ImageView(Context c, Android.Util.IAttributeSet a) : base(c, a) { }
        public Drawable Drawable { get; private set; }
        public string Image { get; private set; }
        public void SetImageResource(int id) { Image = Platform.ResName("Drawable", id); Drawable = new ColorDrawable(Color.Transparent); }
        public void SetImageDrawable(Drawable d) { Drawable = d; Image = d?.ToString(); }
    }

    public class ImageButton : ImageView
    {
        public ImageButton(Context c, Android.Util.IAttributeSet a) : base(c, a) { }
    }

    public class FrameLayout : ViewGroup
    {
        public FrameLayout(Context c) : base(c) { }
        public FrameLayout(Context c, Android.Util.IAttributeSet a) : base(c, a) { }
    }

    public class LinearLayout : ViewGroup
    {
        public LinearLayout(Context c) : base(c) { }
        public LinearLayout(Context c, Android.Util.IAttributeSet a) : base(c, a) { }
        public new class LayoutParams : MarginLayoutParams
        {
            public LayoutParams(int w, int h) : base(w, h) { }
            public LayoutParams(int w, int h, float weight) : base(w, h) { }
            public GravityFlags Gravity { get; set; }
        }
    }

    public enum LayoutRules { CenterInParent = 13 }

    public class RelativeLayout : ViewGroup
    {
        public RelativeLayout(Context c) : base(c) { }
        public RelativeLayout(Context c, Android.Util.IAttributeSet a) : base(c, a) { }
        public new class LayoutParams : MarginLayoutParams
        {
            public LayoutParams(int w, int h) : base(w, h) { }
            public void AddRule(LayoutRules r) { }
        }
    }

    public class ScrollView : FrameLayout
    {
        public ScrollView(Context c, Android.Util.IAttributeSet a) : base(c, a) { }
        public void SmoothScrollTo(int x, int y) { }
    }

    public class HorizontalScrollView : ScrollView
    {
        public HorizontalScrollView(Context c, Android.Util.IAttributeSet a) : base(c, a) { }
    }

    public class VideoView : View
    {
        public VideoView(Context c, Android.Util.IAttributeSet a) : base(c, a) { }
        string path;
        public event EventHandler<Android.Media.MediaPlayer.ErrorEventArgs> Error;
        public void SetVideoPath(string p) => path = p;
        public void Start()
        {
            if (System.IO.File.Exists(path)) lock (Platform.Notes) Platform.Notes.Add("video playing: " + path);
            else Platform.Post(() => Error?.Invoke(this, new Android.Media.MediaPlayer.ErrorEventArgs()));
        }
    }

    // --- lists ---
    public interface IListAdapter
    {
        int Count { get; }
        Java.Lang.Object GetItem(int position);
        long GetItemId(int position);
        View GetView(int position, View convertView, ViewGroup parent);
        bool AreAllItemsEnabled();
        bool IsEnabled(int position);
    }

    public abstract class BaseAdapter : Java.Lang.Object, IListAdapter
    {
        public abstract int Count { get; }
        public abstract Java.Lang.Object GetItem(int position);
        public abstract long GetItemId(int position);
        public abstract View GetView(int position, View convertView, ViewGroup parent);
        public virtual int ViewTypeCount => 1;
        public virtual bool HasStableIds => false;
        public virtual int GetItemViewType(int position) => 0;
        public virtual bool AreAllItemsEnabled() => true;
        public virtual bool IsEnabled(int position) => true;
    }

    public class ArrayAdapter : BaseAdapter
    {
        protected readonly Context ctx; readonly int resource;
        internal readonly List<object> items;
        public ArrayAdapter(Context c, int resource, IList objects) { ctx = c; this.resource = resource; items = objects.Cast<object>().ToList(); }
        public override int Count => items.Count;
        public override Java.Lang.Object GetItem(int position) => items[position] as Java.Lang.Object;
        public override long GetItemId(int position) => position;
        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            var v = convertView ?? LayoutInflater.From(ctx).Inflate(resource, parent, false);
            var t = v.Walk().OfType<TextView>().FirstOrDefault();
            if (t != null) t.Text = items[position]?.ToString();
            return v;
        }
    }

    public class ArrayAdapter<T> : ArrayAdapter
    {
        public ArrayAdapter(Context c, int resource, IList<T> objects) : base(c, resource, (IList)objects.ToList()) { }
    }

    public abstract class AdapterView : ViewGroup
    {
        public AdapterView(Context c) : base(c) { }
        public AdapterView(Context c, Android.Util.IAttributeSet a) : base(c, a) { }
        public event EventHandler<ItemClickEventArgs> ItemClick;
        protected void RaiseItemClick(View v, int pos, long id) => ItemClick?.Invoke(this, new ItemClickEventArgs(v, pos, id));
        public class ItemClickEventArgs : EventArgs
        {
            public ItemClickEventArgs(View view, int position, long id) { View = view; Position = position; Id = id; }
            public View View { get; }
            public int Position { get; }
            public long Id { get; }
        }
    }

    public class ListView : AdapterView
    {
        public ListView(Context c) : base(c) { }
        public ListView(Context c, Android.Util.IAttributeSet a) : base(c, a) { }
        readonly List<View> headers = new List<View>(), footers = new List<View>();
        List<View> rows = new List<View>();
        public IListAdapter Adapter { get; set; }
        public int Count => headers.Count + (Adapter?.Count ?? 0) + footers.Count;
        public void AddHeaderView(View v) => headers.Add(v);
        public void AddFooterView(View v) => footers.Add(v);
        public void InvalidateViews() { }
        public View GetRow(int position) => position >= 0 && position < rows.Count ? rows[position] : null;

        // Builds the rows as the screen shows them: headers, the adapter's items, footers.
        public List<View> Render()
        {
            var r = new List<View>(headers);
            if (Adapter != null)
                for (int i = 0; i < Adapter.Count; i++)
                {
                    var v = Adapter.GetView(i, null, this) ?? new View(Context);
                    v.Parent = this;
                    r.Add(v);
                }
            r.AddRange(footers);
            foreach (var h in headers.Concat(footers)) h.Parent = this;
            return rows = r;
        }

        public bool PerformItemClick(int position)
        {
            if (rows.Count != Count) Render();
            if (position < 0 || position >= Count) return false;
            int i = position - headers.Count;
            long id = -1;
            if (Adapter != null && i >= 0 && i < Adapter.Count)
            {
                if (!Adapter.AreAllItemsEnabled() && !Adapter.IsEnabled(i)) return false;
                id = Adapter.GetItemId(i);
            }
            RaiseItemClick(rows[position], position, id);
            return true;
        }

        public override IEnumerable<View> Walk()
        {
            yield return this;
            foreach (var r in rows.ToList()) foreach (var v in r.Walk()) yield return v;
        }
    }

    // --- tabs: each tab's content is a child activity, as with LocalActivityManager ---
    public class TabHost : FrameLayout
    {
        public TabHost(Context c) : base(c) { AddView(TabWidget = new TabWidget(c)); }
        public TabHost(Context c, Android.Util.IAttributeSet a) : this(c) { }
        internal Android.App.TabActivity Owner;
        readonly List<(TabSpec spec, Android.App.Activity act)> tabs = new List<(TabSpec, Android.App.Activity)>();
        int current = -1;
        public TabWidget TabWidget { get; }
        public event EventHandler<TabChangeEventArgs> TabChanged;
        internal Android.App.Activity Current => current >= 0 ? tabs[current].act : null;
        public TabSpec NewTabSpec(string tag) => new TabSpec();
        public void AddTab(TabSpec spec)
        {
            int i = tabs.Count;
            var ind = new RelativeLayout(Context) { HostName = "tab" + i };
            ind.AddView(new TextView(Context) { Id = Android.Resource.Id.Title, Text = spec.Label });
            ind.Click += (s, e) => CurrentTab = i;
            TabWidget.AddView(ind);
            tabs.Add((spec, null));
            if (current < 0) CurrentTab = 0;
        }
        public int CurrentTab
        {
            get => current;
            set
            {
                if (value == current || value < 0 || value >= tabs.Count) return;
                var old = Current;
                if (old != null && old.resumed) old.DoPause();
                current = value;
                if (tabs[value].act == null) tabs[value] = (tabs[value].spec, Owner.StartChild(tabs[value].spec.Content));
                if (Owner.resumed && !Current.resumed) Current.DoResume();
                TabChanged?.Invoke(this, new TabChangeEventArgs());
            }
        }
        public override IEnumerable<View> Walk()
        {
            yield return this;
            foreach (var v in TabWidget.Walk()) yield return v;
            if (Current?.ContentView != null) foreach (var v in Current.ContentView.Walk()) yield return v;
        }
        internal override IEnumerable<View> Shown => Current?.ContentView == null ? new View[] { TabWidget } : new[] { TabWidget, Current.ContentView };

        public class TabSpec : Java.Lang.Object
        {
            internal TabSpec() { }
            internal string Label; internal Intent Content;
            public TabSpec SetIndicator(string label) { Label = label; return this; }
            public TabSpec SetContent(Intent i) { Content = i; return this; }
        }
        public class TabChangeEventArgs : EventArgs { }
    }

    public class TabWidget : LinearLayout
    {
        public TabWidget(Context c) : base(c) { }
        public TabWidget(Context c, Android.Util.IAttributeSet a) : base(c, a) { }
    }
}
