// Stand-in for the Android platform: Android.App (Application, Activity lifecycle, list and tab screens, dialogs).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;

namespace Android.App
{
    [AttributeUsage(AttributeTargets.Class)]
    public class ApplicationAttribute : Attribute { public string Label { get; set; } }

    [AttributeUsage(AttributeTargets.Class)]
    public class ActivityAttribute : Attribute
    {
        public string Label { get; set; }
        public string Icon { get; set; }
        public bool MainLauncher { get; set; }
        public string Theme { get; set; }
        public bool NoHistory { get; set; }
        public bool ClearTaskOnLaunch { get; set; }
        public Android.Content.PM.ScreenOrientation ScreenOrientation { get; set; }
        public Android.Content.PM.LaunchMode LaunchMode { get; set; }
        public Android.Content.PM.ConfigChanges ConfigurationChanges { get; set; }
    }

    public enum Result { Canceled = 0, Ok = -1 }

    public class Application : Context
    {
        public static Context Context { get; internal set; }
        public Application() { }
        public Application(IntPtr javaReference, JniHandleOwnership transfer) { }
        public virtual void OnCreate() { }
        public override Context ApplicationContext => this;
    }

    public class Activity : Context
    {
        internal Activity caller, parent; internal int requestCode = -1; internal bool resumed;
        internal Result resultCode = Result.Canceled; internal Intent resultData;
        public Intent Intent { get; set; }
        public bool IsFinishing { get; private set; }
        public Activity Parent => parent;
        public Window Window { get; } = new Window();
        public IWindowManager WindowManager { get; } = new WindowManagerImpl();
        public View ContentView { get; internal set; }

        internal void DoCreate() => OnCreate(null);
        internal void DoResume() { resumed = true; OnResume(); }
        internal void DoPause() { resumed = false; OnPause(); }
        internal void DoDestroy() => OnDestroy();
        internal void DeliverResult(int req, Result res, Intent data) => OnActivityResult(req, res, data);

        protected virtual void OnCreate(Bundle savedInstanceState) { }
        protected virtual void OnResume() { }
        protected virtual void OnRestart() { }
        protected virtual void OnPause() { }
        protected virtual void OnDestroy() { }
        protected virtual void OnSaveInstanceState(Bundle outState) { }
        protected virtual void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data) { }
        public virtual void OnBackPressed() => Finish();

        public bool RequestWindowFeature(WindowFeatures f) => true;
        public virtual void SetContentView(int layout) => SetContentView(LayoutInflater.Inflate(layout, null));
        public virtual void SetContentView(View v) { ContentView = v; }
        public View FindViewById(int id) => ContentView?.FindViewById(id);
        public T FindViewById<T>(int id) where T : View => (T)FindViewById(id);
        public void StartActivityForResult(Intent intent, int requestCode) => Platform.StartActivity(this, intent, requestCode);
        public virtual void Finish()
        {
            if (parent != null) { parent.Finish(); return; }
            IsFinishing = true;
            Platform.Finish(this);
        }
        public void SetResult(Result r, Intent data) { resultCode = r; resultData = data; }
        public void RunOnUiThread(Action a) { if (Platform.IsUiThread) a(); else Platform.Post(a); }
    }

    public class ListActivity : Activity
    {
        ListView list;
        public ListView ListView
        {
            get
            {
                if (list != null && ContentView != null && ContentView.Walk().Contains(list)) return list;
                list = ContentView?.FindViewById(Android.Resource.Id.List) as ListView;
                if (list == null) { list = new ListView(this) { Id = Android.Resource.Id.List }; ContentView = list; }
                list.ItemClick += (s, e) => OnListItemClick(list, e.View, e.Position, e.Id);
                return list;
            }
        }
        public IListAdapter ListAdapter { get => ListView.Adapter; set => ListView.Adapter = value; }
        protected virtual void OnListItemClick(ListView l, View v, int position, long id) { }
        public override void SetContentView(View v) { base.SetContentView(v); list = null; }
    }

    public class TabActivity : Activity
    {
        TabHost host;
        public TabHost TabHost
        {
            get
            {
                if (host == null)
                {
                    host = ContentView?.Walk().OfType<TabHost>().FirstOrDefault();
                    if (host == null) ContentView = host = new TabHost(this);
                    host.Owner = this;
                }
                return host;
            }
        }
        protected override void OnResume() { base.OnResume(); if (host?.Current?.resumed == false) host.Current.DoResume(); }
        protected override void OnPause() { base.OnPause(); if (host?.Current?.resumed == true) host.Current.DoPause(); }
        public override void OnBackPressed() { if (host?.Current != null) host.Current.OnBackPressed(); else base.OnBackPressed(); }
        internal Activity StartChild(Intent i)
        {
            var a = (Activity)Activator.CreateInstance(i.ComponentType);
            a.Intent = i; a.parent = this;
            Platform.Run(a.DoCreate);
            return a;
        }
    }

    public class ActivityManager : Java.Lang.Object
    {
        public class MemoryInfo : Java.Lang.Object { public long AvailMem { get; set; } }
        public void GetMemoryInfo(MemoryInfo m) { m.AvailMem = 1L << 30; }
    }

    public class DialogClickEventArgs : EventArgs
    {
        public DialogClickEventArgs(int which) { Which = which; }
        public int Which { get; }
    }

    public enum DialogButtonType { Neutral = -3 }

    public class Dialog : Java.Lang.Object
    {
        internal Context Owner;
        public string TitleText, MessageText;
        public View View { get; protected set; }
        public bool Cancelable { get; private set; } = true;
        public bool IsShowing { get; private set; }
        public Dialog(Context c) { Owner = c; }
        public virtual void SetTitle(string t) => TitleText = t;
        public void SetCancelable(bool b) => Cancelable = b;
        public virtual void Show() { if (!IsShowing) { IsShowing = true; Platform.Dialogs.Add(this); } }
        public virtual void Dismiss()
        {
            if (!IsShowing) return;
            IsShowing = false; Platform.Dialogs.Remove(this);
        }
        public void Cancel() => Dismiss();
        internal virtual void Dump(StringBuilder sb)
        {
            sb.AppendLine("dialog: " + TitleText + (string.IsNullOrEmpty(MessageText) ? "" : " - " + MessageText));
            if (View != null) Platform.Dump(View, sb, "  ");
        }
    }

    public class AlertDialog : Dialog
    {
        internal readonly SortedDictionary<int, (string text, EventHandler<DialogClickEventArgs> h)> buttons = new SortedDictionary<int, (string, EventHandler<DialogClickEventArgs>)>();
        internal readonly Dictionary<int, Button> buttonViews = new Dictionary<int, Button>();
        internal string[] items; internal int checkedItem = -1; internal EventHandler<DialogClickEventArgs> itemHandler;
        public AlertDialog(Context c) : base(c) { }
        public void SetMessage(string m) => MessageText = m;
        public void SetView(View v) => View = v;
        public void SetButton(string text, EventHandler<DialogClickEventArgs> h) => buttons[-1] = (text, h);
        public void SetButton2(string text, EventHandler<DialogClickEventArgs> h) => buttons[-2] = (text, h);
        public void SetButton3(string text, EventHandler<DialogClickEventArgs> h) => buttons[-3] = (text, h);
        public Button GetButton(int which)
        {
            if (!buttonViews.TryGetValue(which, out var b)) buttonViews[which] = b = new Button(Owner) { Text = buttons.TryGetValue(which, out var t) ? t.text : null };
            return b;
        }

        // Presses a button (by text or positive/negative/neutral) or picks an item; false if there is none.
        public bool Press(string what)
        {
            int which = what switch { "positive" => -1, "negative" => -2, "neutral" => -3, _ => buttons.FirstOrDefault(b => b.Value.text == what).Key };
            if (!buttons.ContainsKey(which)) return false;
            if (buttonViews.TryGetValue(which, out var bv) && !bv.Enabled) return false;
            var h = buttons[which].h;
            Dismiss();
            h?.Invoke(this, new DialogClickEventArgs(which));
            return true;
        }

        public bool Pick(int n)
        {
            if (items == null || n < 0 || n >= items.Length) return false;
            checkedItem = n;
            itemHandler?.Invoke(this, new DialogClickEventArgs(n));
            return true;
        }

        internal override void Dump(StringBuilder sb)
        {
            base.Dump(sb);
            if (items != null) for (int i = 0; i < items.Length; i++) sb.AppendLine("  " + i + ": " + (i == checkedItem ? "(o) " : "") + items[i]);
            if (buttons.Count > 0) sb.AppendLine("  " + string.Join(" ", buttons.Select(b => "[" + b.Value.text + "]")));
        }

        public class Builder : Java.Lang.Object
        {
            readonly AlertDialog d;
            public Builder(Context c) { d = new AlertDialog(c); }
            public Builder SetTitle(string t) { d.SetTitle(t); return this; }
            public Builder SetMessage(string m) { d.SetMessage(m); return this; }
            public Builder SetCancelable(bool b) { d.SetCancelable(b); return this; }
            public Builder SetView(View v) { d.SetView(v); return this; }
            public Builder SetPositiveButton(string t, EventHandler<DialogClickEventArgs> h) { d.buttons[-1] = (t, h); return this; }
            public Builder SetNegativeButton(string t, EventHandler<DialogClickEventArgs> h) { d.buttons[-2] = (t, h); return this; }
            public Builder SetNeutralButton(string t, EventHandler<DialogClickEventArgs> h) { d.buttons[-3] = (t, h); return this; }
            public Builder SetSingleChoiceItems(string[] items, int checkedItem, EventHandler<DialogClickEventArgs> h)
            { d.items = items; d.checkedItem = checkedItem; d.itemHandler = h; return this; }
            public AlertDialog Create() => d;
            public AlertDialog Show() { d.Show(); return d; }
        }
    }

    public enum ProgressDialogStyle { Horizontal = 1 }

    public class ProgressDialog : AlertDialog
    {
        public ProgressDialog(Context c) : base(c) { }
        public int Progress { get; set; }
        public int Max { get; set; } = 100;
        public bool Indeterminate { get; set; }
        public void SetProgressStyle(ProgressDialogStyle s) { }
        public static ProgressDialog Show(Context c, string title, string message, bool indeterminate = false, bool cancelable = false)
        {
            var p = new ProgressDialog(c) { TitleText = title, MessageText = message, Indeterminate = indeterminate };
            p.SetCancelable(cancelable);
            p.Show();
            return p;
        }
        internal override void Dump(StringBuilder sb) => sb.AppendLine("progress: " + TitleText + " - " + MessageText + (Indeterminate ? "" : " " + Progress + "/" + Max));
    }
}
