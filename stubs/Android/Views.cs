// Stand-in for the Android platform: Android.Views (views, view groups, inflater, window, touch events).
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Runtime;

namespace Android.Views
{
    public enum ViewStates { Visible = 0, Invisible = 4, Gone = 8 }
    public enum WindowFeatures { NoTitle = 1, Progress = 2, IndeterminateProgress = 5 }
    [Flags] public enum WindowManagerFlags { Fullscreen = 1024, KeepScreenOn = 128, ForceNotFullscreen = 2048 }
    [Flags] public enum SoftInput { StateUnspecified = 0, StateHidden = 2, StateAlwaysHidden = 3, AdjustResize = 16, AdjustPan = 32 }
    [Flags] public enum GravityFlags { NoGravity = 0, Top = 48, Bottom = 80, Left = 3, Right = 5, CenterVertical = 16, CenterHorizontal = 1, Center = 17, Start = 8388611, End = 8388613, FillHorizontal = 7 }
    public enum MotionEventActions { Down = 0, Up = 1, Move = 2, Cancel = 3, Outside = 4 }

    public class MotionEvent : Java.Lang.Object
    {
        public MotionEvent(MotionEventActions a) { Action = a; }
        public MotionEventActions Action { get; set; }
        public long DownTime { get; set; } = Environment.TickCount64;
        public long EventTime => Environment.TickCount64;
        public float GetX() => 0; public float GetY() => 0;
        public float RawX => 0; public float RawY => 0;
        public static MotionEvent Obtain(long downTime, long eventTime, MotionEventActions a, float x, float y, int meta) => new MotionEvent(a) { DownTime = downTime };
    }

    public class View : Java.Lang.Object
    {
        public View(Context context) { Context = context; }
        public View(Context context, Android.Util.IAttributeSet attrs) : this(context) { }
        public Context Context { get; }
        public int Id { get; set; }
        public string HostName { get; set; }
        public object Tag { get; set; }
        public ViewGroup Parent { get; internal set; }
        public ViewStates Visibility { get; set; }
        public virtual bool Enabled { get; set; } = true;
        public bool Clickable { get; set; }
        public bool Focusable { get; set; }
        public bool FocusableInTouchMode { get; set; }
        public bool Selected { get; set; }
        public bool Pressed { get; set; }
        public ViewGroup.LayoutParams LayoutParameters { get; set; } = new ViewGroup.LayoutParams(-2, -2);
        public int PaddingLeft { get; private set; }
        public int PaddingTop { get; private set; }
        public int PaddingRight { get; private set; }
        public int PaddingBottom { get; private set; }
        public int Width => LayoutParameters?.Width > 0 ? LayoutParameters.Width : 480;
        public int Height => LayoutParameters?.Height > 0 ? LayoutParameters.Height : 48;
        public int MeasuredWidth => Width;
        public int MeasuredHeight => Height;
        public Drawable Background { get; set; }
        public float Alpha { get; set; } = 1;

        public event EventHandler Click, LongClick;
        public event EventHandler<TouchEventArgs> Touch;
        public event EventHandler<FocusChangeEventArgs> FocusChange;
        public bool Tappable => Click != null || Touch != null || this is Android.Widget.CompoundButton;

        public class TouchEventArgs : EventArgs
        {
            public TouchEventArgs(bool handled, MotionEvent e) { Handled = handled; Event = e; }
            public bool Handled { get; set; }
            public MotionEvent Event { get; }
        }
        public class FocusChangeEventArgs : EventArgs
        {
            public FocusChangeEventArgs(bool hasFocus) { HasFocus = hasFocus; }
            public bool HasFocus { get; }
        }
        public static class MeasureSpec
        {
            public static int GetSize(int spec) => spec & 0x3fffffff;
            public static int GetMode(int spec) => (int)(spec & 0xc0000000);
            public static int MakeMeasureSpec(int size, int mode) => size | mode;
        }

        bool down;
        public virtual bool DispatchTouchEvent(MotionEvent e)
        {
            if (Touch != null)
            {
                var a = new TouchEventArgs(true, e);
                Touch(this, a);
                if (a.Handled) return true;
            }
            if (!Enabled) return false;
            if (e.Action == MotionEventActions.Down) down = true;
            else if (e.Action == MotionEventActions.Up && down) { down = false; PerformClick(); }
            else if (e.Action == MotionEventActions.Cancel) down = false;
            return true;
        }
        public virtual bool PerformClick() { if (!Enabled) return false; Click?.Invoke(this, EventArgs.Empty); return Click != null; }
        public bool PerformLongClick() { LongClick?.Invoke(this, EventArgs.Empty); return LongClick != null; }
        public bool RequestFocus() { FocusChange?.Invoke(this, new FocusChangeEventArgs(true)); return true; }
        public void ClearFocus() { }
        public void SetOnClickListener(IOnClickListener l) => Click += (s, e) => l.OnClick(this);
        public interface IOnClickListener { void OnClick(View v); }

        public virtual View FindViewById(int id) => Walk().FirstOrDefault(v => v.Id == id);
        public T FindViewById<T>(int id) where T : View => (T)FindViewById(id);
        public virtual IEnumerable<View> Walk() { yield return this; }
        public View RootView => Parent?.RootView ?? this;

        public void SetBackgroundColor(Color c) => Background = new ColorDrawable(c);
        public void SetBackgroundDrawable(Drawable d) => Background = d;
        public void SetBackgroundResource(int id) { }
        public void SetPadding(int l, int t, int r, int b) { PaddingLeft = l; PaddingTop = t; PaddingRight = r; PaddingBottom = b; }
        public void SetMinimumHeight(int h) { }
        public void SetMinimumWidth(int w) { }
        public void Invalidate() { }
        public void RequestLayout() { }
        public void Measure(int w, int h) { }
        public bool Post(Action a) { Platform.Post(a); return true; }
        public bool PostDelayed(Action a, long ms) { Platform.Post(a, ms); return true; }
        protected virtual void OnMeasure(int widthMeasureSpec, int heightMeasureSpec) { }
        protected void SetMeasuredDimension(int w, int h) { }
    }

    public class ViewGroup : View
    {
        public ViewGroup(Context c) : base(c) { }
        public ViewGroup(Context c, Android.Util.IAttributeSet a) : base(c, a) { }
        internal readonly List<View> Children = new List<View>();
        internal virtual IEnumerable<View> Shown => Children;
        public int ChildCount => Children.Count;
        public View GetChildAt(int i) => i >= 0 && i < Children.Count ? Children[i] : null;
        public virtual void AddView(View v) { v.Parent?.RemoveView(v); Children.Add(v); v.Parent = this; }
        public void AddView(View v, int index) { v.Parent?.RemoveView(v); Children.Insert(Math.Min(Math.Max(index, 0), Children.Count), v); v.Parent = this; }
        public void AddView(View v, LayoutParams lp) { v.LayoutParameters = lp; AddView(v); }
        public void AddView(View v, int w, int h) => AddView(v, new LayoutParams(w, h));
        public void RemoveView(View v) { Children.Remove(v); v.Parent = null; }
        public void RemoveViewAt(int i) => RemoveView(Children[i]);
        public virtual void RemoveAllViews() { foreach (var c in Children) c.Parent = null; Children.Clear(); }
        public void RemoveAllViewsInLayout() => RemoveAllViews();
        public override IEnumerable<View> Walk()
        {
            yield return this;
            foreach (var c in Shown.ToList()) if (c.Visibility == ViewStates.Visible) foreach (var v in c.Walk()) yield return v;
        }

        public class LayoutParams : Java.Lang.Object
        {
            public const int MatchParent = -1, FillParent = -1, WrapContent = -2;
            public LayoutParams(int w, int h) { Width = w; Height = h; }
            public int Width { get; set; }
            public int Height { get; set; }
        }
        public class MarginLayoutParams : LayoutParams
        {
            public MarginLayoutParams(int w, int h) : base(w, h) { }
            public int LeftMargin, TopMargin, RightMargin, BottomMargin;
            public void SetMargins(int l, int t, int r, int b) { LeftMargin = l; TopMargin = t; RightMargin = r; BottomMargin = b; }
        }
    }

    public class LayoutInflater : Java.Lang.Object
    {
        readonly Context c;
        internal LayoutInflater(Context c) { this.c = c; }
        public static LayoutInflater From(Context c) => new LayoutInflater(c);
        public View Inflate(int layout, ViewGroup root) => Inflate(layout, root, root != null);
        public View Inflate(int layout, ViewGroup root, bool attach) => Platform.Inflate(c, layout, root, attach);
    }

    public class Window : Java.Lang.Object
    {
        public WindowManagerFlags Flags { get; private set; }
        public void SetFlags(WindowManagerFlags f, WindowManagerFlags mask) => Flags = (Flags & ~mask) | f;
        public void AddFlags(WindowManagerFlags f) => Flags |= f;
        public void ClearFlags(WindowManagerFlags f) => Flags &= ~f;
        public void SetSoftInputMode(SoftInput s) { }
        public void RequestFeature(WindowFeatures f) { }
        public void SetLayout(int w, int h) { }
    }

    public interface IWindowManager { Display DefaultDisplay { get; } }
    class WindowManagerImpl : Java.Lang.Object, IWindowManager { public Display DefaultDisplay { get; } = new Display(); }
    public class Display : Java.Lang.Object
    {
        public int Width => 1280;
        public int Height => 800;
        public void GetMetrics(Android.Util.DisplayMetrics m) { }
        public void GetSize(Point p) { p.X = Width; p.Y = Height; }
    }

    public class GestureDetector : Java.Lang.Object
    {
        public GestureDetector(Context c, IOnGestureListener l) { }
        public bool OnTouchEvent(MotionEvent e) => false;
        public interface IOnGestureListener { }
        public class SimpleOnGestureListener : Java.Lang.Object, IOnGestureListener
        {
            public virtual bool OnDown(MotionEvent e) => false;
            public virtual void OnShowPress(MotionEvent e) { }
            public virtual bool OnSingleTapUp(MotionEvent e) => false;
            public virtual bool OnFling(MotionEvent e1, MotionEvent e2, float vx, float vy) => false;
        }
    }
}

namespace Android.Views.InputMethods
{
    public enum HideSoftInputFlags { None = 0, ImplicitOnly = 1, NotAlways = 2 }
    public enum ShowFlags { Implicit = 1, Forced = 2 }
    public class InputMethodManager : Java.Lang.Object
    {
        public bool HideSoftInputFromWindow(IntPtr token, HideSoftInputFlags f) => true;
        public bool HideSoftInputFromWindow(object token, HideSoftInputFlags f) => true;
        public bool ShowSoftInput(Android.Views.View v, ShowFlags f) => true;
    }
}
