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
    public enum WindowFeatures { NoTitle = 1 }
    [Flags] public enum WindowManagerFlags { Fullscreen = 1024, KeepScreenOn = 128 }
    [Flags] public enum SoftInput { StateHidden = 2 }
    [Flags] public enum GravityFlags { CenterVertical = 16 }
    public enum MotionEventActions { Down = 0, Up = 1, Cancel = 3 }

    public class MotionEvent : Java.Lang.Object
    {
        public MotionEvent(MotionEventActions a) { Action = a; }
        public MotionEventActions Action { get; set; }
        public long DownTime { get; set; } = Environment.TickCount64;
    }

    public class View : Java.Lang.Object
    {
        public View(Context context) { Context = context; }
        public View(Context context, Android.Util.IAttributeSet attrs) : this(context) { }
        public Context Context { get; }
        public int Id { get; set; }
        public string HostName { get; set; }
        public ViewGroup Parent { get; internal set; }
        public ViewStates Visibility { get; set; }
        public virtual bool Enabled { get; set; } = true;
        public bool Clickable { get; set; }
        public bool Focusable { get; set; }
        public bool FocusableInTouchMode { get; set; }
        public ViewGroup.LayoutParams LayoutParameters { get; set; } = new ViewGroup.LayoutParams(-2, -2);
        public int PaddingLeft { get; private set; }
        public int PaddingTop { get; private set; }
        public int PaddingRight { get; private set; }
        public int PaddingBottom { get; private set; }

        public event EventHandler Click;
        public event EventHandler<TouchEventArgs> Touch;
        public bool Tappable => Click != null || Touch != null || this is Android.Widget.CompoundButton;

        public class TouchEventArgs : EventArgs
        {
            public TouchEventArgs(bool handled, MotionEvent e) { Handled = handled; Event = e; }
            public bool Handled { get; set; }
            public MotionEvent Event { get; }
        }
        public static class MeasureSpec
        {
            public static int GetSize(int spec) => spec & 0x3fffffff;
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
        public bool RequestFocus() => true;

        public virtual View FindViewById(int id) => Walk().FirstOrDefault(v => v.Id == id);
        public T FindViewById<T>(int id) where T : View => (T)FindViewById(id);
        public virtual IEnumerable<View> Walk() { yield return this; }

        public void SetBackgroundColor(Color c) { }
        public void SetBackgroundDrawable(Drawable d) { }
        public void SetBackgroundResource(int id) { }
        public void SetPadding(int l, int t, int r, int b) { PaddingLeft = l; PaddingTop = t; PaddingRight = r; PaddingBottom = b; }
        public void Invalidate() { }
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
        public void AddView(View v, LayoutParams lp) { v.LayoutParameters = lp; AddView(v); }
        public void RemoveView(View v) { Children.Remove(v); v.Parent = null; }
        public virtual void RemoveAllViews() { foreach (var c in Children) c.Parent = null; Children.Clear(); }
        public void RemoveAllViewsInLayout() => RemoveAllViews();
        public override IEnumerable<View> Walk()
        {
            yield return this;
            foreach (var c in Shown.ToList()) if (c.Visibility == ViewStates.Visible) foreach (var v in c.Walk()) yield return v;
        }

        public class LayoutParams : Java.Lang.Object
        {
            public const int WrapContent = -2;
            public LayoutParams(int w, int h) { Width = w; Height = h; }
            public int Width { get; set; }
            public int Height { get; set; }
        }
        public class MarginLayoutParams : LayoutParams
        {
            public MarginLayoutParams(int w, int h) : base(w, h) { }
            public void SetMargins(int l, int t, int r, int b) { }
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
        public void SetFlags(WindowManagerFlags f, WindowManagerFlags mask) { }
        public void AddFlags(WindowManagerFlags f) { }
        public void SetSoftInputMode(SoftInput s) { }
    }

    public interface IWindowManager { Display DefaultDisplay { get; } }
    class WindowManagerImpl : Java.Lang.Object, IWindowManager { public Display DefaultDisplay { get; } = new Display(); }
    public class Display : Java.Lang.Object
    {
        public int Width => 1280;
        public int Height => 800;
    }

    public class GestureDetector : Java.Lang.Object
    {
        public class SimpleOnGestureListener : Java.Lang.Object
        {
            public virtual void OnShowPress(MotionEvent e) { }
        }
    }
}

// The app's using directives name this namespace.
namespace Android.Views.InputMethods { public class InputMethodManager : Java.Lang.Object { } }
