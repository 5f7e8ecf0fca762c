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
        public static Toast MakeText(Context c, int resId, ToastLength l) => new Toast(c.GetString(resId));
        public void Show() { lock (Platform.Notes) Platform.Notes.Add("toast: " + text); }
        public void SetGravity(GravityFlags g, int x, int y) { }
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
                var old = text; text = value ?? "";
                TextChanged?.Invoke(this, new TextChangedEventArgs(text, 0, old.Length, text.Length));
                AfterTextChanged?.Invoke(this, new AfterTextChangedEventArgs(text));
            }
        }
        public string Hint { get; set; }
        public float TextSize { get; set; } = 16;
        public GravityFlags Gravity { get; set; }
        public int CurrentTextColor { get; private set; } = Color.Black.ToArgb();
        public Android.Content.Res.ColorStateList TextColors => new Android.Content.Res.ColorStateList(CurrentTextColor);
        public Typeface Typeface { get; set; }
        public Android.Text.Method.IMovementMethod MovementMethod { get; set; }
        public event EventHandler<TextChangedEventArgs> TextChanged;
        public event EventHandler<AfterTextChangedEventArgs> AfterTextChanged;
        public void SetText(string t, BufferType b) => Text = t;
        public enum BufferType { Normal = 0, Spannable = 1, Editable = 2 }
        public void SetText(string t) => Text = t;
        public void SetText(int resId) => Text = Context.GetString(resId);
        public void SetTextColor(Color c) => CurrentTextColor = c.ToArgb();
        public void SetTextColor(Android.Content.Res.ColorStateList c) => CurrentTextColor = c.DefaultColor;
        public void SetTextSize(Android.Util.ComplexUnitType u, float s) => TextSize = s;
        public void SetTextSize(float s) => TextSize = s;
        public void SetTypeface(Typeface t, TypefaceStyle s) => Typeface = t;
        public void SetSingleLine(bool b) { }
        public void SetSingleLine() { }
        public void SetLines(int n) { }
        public void SetMaxLines(int n) { }
        public void SetWidth(int w) { }
        public void SetHeight(int h) { }
        public void SetHintTextColor(Color c) { }
    }

    public class EditText : TextView
    {
        public EditText(Context c) : base(c) { }
        public EditText(Context c, Android.Util.IAttributeSet a) : base(c, a) { }
        public InputTypes InputType { get; set; }
        public Android.Text.Method.IKeyListener KeyListener { get; set; }
        public void SetSelection(int i) { }
        public void SetCursorVisible(bool b) { }
        public void SelectAll() { }
    }

    public class Button : TextView
    {
        public Button(Context c) : base(c) { }
        public Button(Context c, Android.Util.IAttributeSet a) : base(c, a) { }
    }

    public class CompoundButton : Button
    {
        public CompoundButton(Context c) : base(c) { }
        public CompoundButton(Context c, Android.Util.IAttributeSet a) : base(c, a) { }
        bool isChecked;
        public bool Checked
        {
            get => isChecked;
            set { if (isChecked == value) return; isChecked = value; CheckedChange?.Invoke(this, new CheckedChangeEventArgs(value)); }
        }
        public event EventHandler<CheckedChangeEventArgs> CheckedChange;
        public void Toggle() => Checked = !Checked;
        public override bool PerformClick() { if (!Enabled) return false; Toggle(); base.PerformClick(); return true; }
        public void SetButtonDrawable(int id) { }
        public void SetButtonDrawable(Drawable d) { }
        public class CheckedChangeEventArgs : EventArgs
        {
            public CheckedChangeEventArgs(bool isChecked) { IsChecked = isChecked; }
            public bool IsChecked { get; }
        }
    }

    public class CheckBox : CompoundButton
    {
        public CheckBox(Context c) : base(c) { }
        public CheckBox(Context c, Android.Util.IAttributeSet a) : base(c, a) { }
    }

    public class RadioButton : CompoundButton
    {
        public RadioButton(Context c) : base(c) { }
        public RadioButton(Context c, Android.Util.IAttributeSet a) : base(c, a) { }
    }

    public class ImageView : View
    {
        public ImageView(Context c) : base(c) { }
        public ImageView(Context c, Android.Util.IAttributeSet a) : base(c, a) { }
        public Drawable Drawable { get; private set; }
        public string Image { get; private set; }
        public void SetImageResource(int id) { Image = Platform.ResName("Drawable", id); Drawable = new ColorDrawable(Color.Transparent); }
        public void SetImageDrawable(Drawable d) { Drawable = d; Image = d?.ToString(); }
        public void SetImageBitmap(Bitmap b) => SetImageDrawable(new BitmapDrawable(b));
        public void SetScaleType(ScaleType s) { }
        public void SetAdjustViewBounds(bool b) { }
        public enum ScaleType { FitCenter, FitXy, CenterInside, Center, CenterCrop, Matrix }
    }

    public class ImageButton : ImageView
    {
        public ImageButton(Context c) : base(c) { }
        public ImageButton(Context c, Android.Util.IAttributeSet a) : base(c, a) { }
    }

    public class ProgressBar : View
    {
        public ProgressBar(Context c) : base(c) { }
        public ProgressBar(Context c, Android.Util.IAttributeSet a) : base(c, a) { }
        public int Progress { get; set; }
        public int Max { get; set; } = 100;
    }

    public enum Orientation { Horizontal = 0, Vertical = 1 }

    public class FrameLayout : ViewGroup
    {
        public FrameLayout(Context c) : base(c) { }
        public FrameLayout(Context c, Android.Util.IAttributeSet a) : base(c, a) { }
    }

    public class LinearLayout : ViewGroup
    {
        public LinearLayout(Context c) : base(c) { }
        public LinearLayout(Context c, Android.Util.IAttributeSet a) : base(c, a) { }
        public Orientation Orientation { get; set; }
        public void SetGravity(GravityFlags g) { }
        public new class LayoutParams : MarginLayoutParams
        {
            public LayoutParams(int w, int h) : base(w, h) { }
            public LayoutParams(int w, int h, float weight) : base(w, h) { Weight = weight; }
            public GravityFlags Gravity { get; set; }
            public float Weight { get; set; }
        }
    }

    public enum LayoutRules { CenterInParent = 13, AlignParentRight = 11, AlignParentLeft = 9, CenterVertical = 15, CenterHorizontal = 14, RightOf = 1, LeftOf = 0, Below = 3 }

    public class RelativeLayout : ViewGroup
    {
        public RelativeLayout(Context c) : base(c) { }
        public RelativeLayout(Context c, Android.Util.IAttributeSet a) : base(c, a) { }
        public new class LayoutParams : MarginLayoutParams
        {
            public LayoutParams(int w, int h) : base(w, h) { }
            public void AddRule(LayoutRules r) { }
            public void AddRule(LayoutRules r, int anchor) { }
        }
    }

    public class ScrollView : FrameLayout
    {
        public ScrollView(Context c) : base(c) { }
        public ScrollView(Context c, Android.Util.IAttributeSet a) : base(c, a) { }
        public void SmoothScrollTo(int x, int y) { }
        public void ScrollTo(int x, int y) { }
        public bool FullScroll(FocusSearchDirection d) => true;
    }
    public enum FocusSearchDirection { Up = 33, Down = 130, Left = 17, Right = 66 }

    public class HorizontalScrollView : ScrollView
    {
        public HorizontalScrollView(Context c) : base(c) { }
        public HorizontalScrollView(Context c, Android.Util.IAttributeSet a) : base(c, a) { }
    }

    public class VideoView : View
    {
        public VideoView(Context c) : base(c) { }
        public VideoView(Context c, Android.Util.IAttributeSet a) : base(c, a) { }
        string path;
        public event EventHandler<Android.Media.MediaPlayer.ErrorEventArgs> Error;
        public event EventHandler Completion;
        public void SetVideoPath(string p) => path = p;
        public void SetMediaController(MediaController m) { }
        public void Start()
        {
            if (System.IO.File.Exists(path)) lock (Platform.Notes) Platform.Notes.Add("video playing: " + path);
            else Platform.Post(() => Error?.Invoke(this, new Android.Media.MediaPlayer.ErrorEventArgs(true)));
        }
        public void StopPlayback() { }
        public void Pause() { }
    }
    public class MediaController : View { public MediaController(Context c) : base(c) { } }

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
        public virtual bool IsEmpty => Count == 0;
        public void NotifyDataSetChanged() { }
        public void NotifyDataSetInvalidated() { }
    }

    public abstract class BaseAdapter<T> : BaseAdapter
    {
        public abstract T this[int position] { get; }
        public override Java.Lang.Object GetItem(int position) => null;
    }

    public class ArrayAdapter : BaseAdapter
    {
        protected readonly Context ctx; readonly int resource;
        internal readonly List<object> items;
        public ArrayAdapter(Context c, int resource) : this(c, resource, new object[0]) { }
        public ArrayAdapter(Context c, int resource, IList objects) { ctx = c; this.resource = resource; items = objects.Cast<object>().ToList(); }
        public ArrayAdapter(Context c, int resource, object[] objects) : this(c, resource, (IList)objects) { }
        public Context Context => ctx;
        public override int Count => items.Count;
        public override Java.Lang.Object GetItem(int position) => items[position] as Java.Lang.Object;
        public override long GetItemId(int position) => position;
        public void Add(Java.Lang.Object o) => items.Add(o);
        public void Clear() => items.Clear();
        public void Insert(Java.Lang.Object o, int i) => items.Insert(i, o);
        public void Remove(Java.Lang.Object o) => items.Remove(o);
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
        public ArrayAdapter(Context c, int resource) : base(c, resource, new List<T>()) { }
        public ArrayAdapter(Context c, int resource, IList<T> objects) : base(c, resource, (IList)objects.ToList()) { }
        public ArrayAdapter(Context c, int resource, T[] objects) : base(c, resource, (IList)objects) { }
        public new T GetItem(int position) => (T)items[position];
        public void Add(T o) => items.Add(o);
        public void Remove(T o) => items.Remove(o);
        public void Sort(IComparer<T> c) { var l = items.Cast<T>().ToList(); l.Sort(c); items.Clear(); items.AddRange(l.Cast<object>()); }
    }

    public abstract class AdapterView : ViewGroup
    {
        public AdapterView(Context c) : base(c) { }
        public AdapterView(Context c, Android.Util.IAttributeSet a) : base(c, a) { }
        public event EventHandler<ItemClickEventArgs> ItemClick;
        public event EventHandler<ItemLongClickEventArgs> ItemLongClick;
        protected void RaiseItemClick(View v, int pos, long id) => ItemClick?.Invoke(this, new ItemClickEventArgs(this, v, pos, id));
        public class ItemClickEventArgs : EventArgs
        {
            public ItemClickEventArgs(AdapterView parent, View view, int position, long id) { Parent = parent; View = view; Position = position; Id = id; }
            public AdapterView Parent { get; }
            public View View { get; }
            public int Position { get; }
            public long Id { get; }
        }
        public class ItemLongClickEventArgs : ItemClickEventArgs
        {
            public ItemLongClickEventArgs(AdapterView p, View v, int pos, long id) : base(p, v, pos, id) { }
            public bool Handled { get; set; }
        }
    }

    public class ListView : AdapterView
    {
        public ListView(Context c) : base(c) { }
        public ListView(Context c, Android.Util.IAttributeSet a) : base(c, a) { }
        readonly List<View> headers = new List<View>(), footers = new List<View>();
        List<View> rows = new List<View>();
        public IListAdapter Adapter { get; set; }
        public int HeaderViewsCount => headers.Count;
        public int FooterViewsCount => footers.Count;
        public int Count => headers.Count + (Adapter?.Count ?? 0) + footers.Count;
        public Drawable Divider { get; set; }
        public int DividerHeight { get; set; }
        public Drawable Selector { get; set; }
        public bool ItemsCanFocus { get; set; }
        public ChoiceMode ChoiceMode { get; set; }
        public void AddHeaderView(View v) => headers.Add(v);
        public void AddHeaderView(View v, Java.Lang.Object data, bool selectable) => headers.Add(v);
        public void AddFooterView(View v) => footers.Add(v);
        public void AddFooterView(View v, Java.Lang.Object data, bool selectable) => footers.Add(v);
        public bool RemoveHeaderView(View v) => headers.Remove(v);
        public bool RemoveFooterView(View v) => footers.Remove(v);
        public void InvalidateViews() { }
        public void SetSelection(int p) { }
        public void SmoothScrollToPosition(int p) { }
        public void SetSelector(int id) { }
        public void SetCacheColorHint(Color c) { }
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
    public enum ChoiceMode { None = 0, Single = 1, Multiple = 2 }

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
        public TabSpec NewTabSpec(string tag) => new TabSpec(tag);
        public void Setup() { }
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
                TabChanged?.Invoke(this, new TabChangeEventArgs(tabs[value].spec.Tag));
            }
        }
        public string CurrentTabTag => Current == null ? null : tabs[current].spec.Tag;
        public override IEnumerable<View> Walk()
        {
            yield return this;
            foreach (var v in TabWidget.Walk()) yield return v;
            if (Current?.ContentView != null) foreach (var v in Current.ContentView.Walk()) yield return v;
        }
        internal override IEnumerable<View> Shown => Current?.ContentView == null ? new View[] { TabWidget } : new[] { TabWidget, Current.ContentView };

        public class TabSpec : Java.Lang.Object
        {
            internal TabSpec(string tag) { Tag = tag; }
            public string Tag { get; }
            internal string Label; internal Intent Content;
            public TabSpec SetIndicator(string label) { Label = label; return this; }
            public TabSpec SetIndicator(string label, Drawable icon) { Label = label; return this; }
            public TabSpec SetContent(Intent i) { Content = i; return this; }
        }
        public class TabChangeEventArgs : EventArgs
        {
            public TabChangeEventArgs(string tabId) { TabId = tabId; }
            public string TabId { get; }
        }
    }

    public class TabWidget : LinearLayout
    {
        public TabWidget(Context c) : base(c) { }
        public TabWidget(Context c, Android.Util.IAttributeSet a) : base(c, a) { }
        public View GetChildTabViewAt(int i) => GetChildAt(i);
        public int TabCount => ChildCount;
    }
}
