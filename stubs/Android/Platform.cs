// Stand-in for the Android platform: the device itself (UI loop, activity stack, resources, data folder, screen text).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Xml.Linq;
using Android.App;
using Android.Content;
using Android.Views;
using Android.Widget;
using SharedPreferences = Android.Content.SharedPreferences;

namespace Android.Runtime
{
    public static class Platform
    {
        public static string DataDir { get; private set; }
        public static string FilesDir => Path.Combine(DataDir, "files");
        public static string ResourceDir { get; private set; }
        public static Assembly AppAssembly { get; private set; }
        public static Application App { get; private set; }
        public static readonly List<Activity> Stack = new List<Activity>();
        public static readonly List<Dialog> Dialogs = new List<Dialog>();
        public static readonly List<string> Notes = new List<string>();
        public static readonly List<BroadcastReceiver> Receivers = new List<BroadcastReceiver>();
        public static bool Closed => started && Stack.Count == 0;
        public static int UiThreadId { get; private set; }
        public static bool IsUiThread => Thread.CurrentThread.ManagedThreadId == UiThreadId;
        static bool started;
        static readonly List<(DateTime due, Action a)> queue = new List<(DateTime, Action)>();
        static readonly AutoResetEvent signal = new AutoResetEvent(false);
        static readonly Dictionary<string, Dictionary<string, int>> res = new Dictionary<string, Dictionary<string, int>>();
        static readonly Dictionary<string, string> strings = new Dictionary<string, string>();

        public static Activity Top => Stack.Count > 0 ? Stack[Stack.Count - 1] : null;

        public static void Start(Assembly app, string dataDir, string resourceDir = null)
        {
            started = false; Stack.Clear(); Dialogs.Clear(); Notes.Clear(); Receivers.Clear(); res.Clear(); strings.Clear();
            lock (queue) queue.Clear();
            AppAssembly = app;
            DataDir = Path.GetFullPath(dataDir);
            ResourceDir = resourceDir ?? Path.GetDirectoryName(app.Location);
            Directory.CreateDirectory(FilesDir);
            // The app's personal folder (MyDocuments) is its files folder, as on the device.
            var cfg = Directory.CreateDirectory(Path.Combine(DataDir, "config")).FullName;
            File.WriteAllText(Path.Combine(cfg, "user-dirs.dirs"), "XDG_DOCUMENTS_DIR=\"" + FilesDir + "\"\n");
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", cfg);
            SharedPreferences.Reset();
            UiThreadId = Thread.CurrentThread.ManagedThreadId;
            var r = app.GetTypes().FirstOrDefault(t => t.Name == "Resource" && t.GetNestedType("Layout") != null);
            if (r != null)
                foreach (var n in r.GetNestedTypes())
                    res[n.Name] = n.GetFields(BindingFlags.Public | BindingFlags.Static).Where(f => f.FieldType == typeof(int))
                        .GroupBy(f => f.Name).ToDictionary(g => g.Key, g => (int)g.First().GetValue(null));
            var values = Path.Combine(ResourceDir, "Resources", "values");
            if (Directory.Exists(values))
                foreach (var f in Directory.GetFiles(values, "*.xml"))
                    foreach (var e in XDocument.Load(f).Root.Elements("string"))
                        strings[(string)e.Attribute("name")] = e.Value;
            var appType = app.GetTypes().FirstOrDefault(t => typeof(Application).IsAssignableFrom(t) && t.GetCustomAttribute<ApplicationAttribute>() != null);
            App = appType == null ? new Application() : (Application)(appType.GetConstructor(Type.EmptyTypes) != null
                ? Activator.CreateInstance(appType) : Activator.CreateInstance(appType, IntPtr.Zero, JniHandleOwnership.DoNotTransfer));
            Application.Context = App;
            Run(() => App.OnCreate());
            var main = app.GetTypes().FirstOrDefault(t => t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true);
            started = true;
            if (main != null) App.StartActivity(new Intent(App, main));
            RunUntilIdle();
        }

        public static void Post(Action a, long delayMs = 0)
        {
            lock (queue) queue.Add((DateTime.UtcNow.AddMilliseconds(delayMs), a));
            signal.Set();
        }

        public static void Run(Action a)
        {
            try { a(); }
            catch (Exception e)
            {
                lock (Notes) Notes.Add("crash: " + e);
                AndroidEnvironment.Raise(e);
            }
        }

        // Runs the UI loop until nothing is left to do: no due posts, no progress dialog, no post within the quiet time.
        public static void RunUntilIdle(int quietMs = 300, int maxMs = 60000)
        {
            var end = DateTime.UtcNow.AddMilliseconds(maxMs);
            var quiet = DateTime.UtcNow.AddMilliseconds(quietMs);
            while (DateTime.UtcNow < end)
            {
                Action next = null; DateTime? later = null;
                lock (queue)
                {
                    var i = queue.FindIndex(q => q.due <= DateTime.UtcNow);
                    if (i >= 0) { next = queue[i].a; queue.RemoveAt(i); }
                    else if (queue.Count > 0) later = queue.Min(q => q.due);
                }
                if (next != null) { Run(next); quiet = DateTime.UtcNow.AddMilliseconds(quietMs); continue; }
                // A progress dialog keeps the loop busy unless another dialog above it waits for the user.
                bool busy = Dialogs.LastOrDefault() is ProgressDialog || (later != null && later < DateTime.UtcNow.AddSeconds(5));
                if (!busy && DateTime.UtcNow >= quiet) return;
                signal.WaitOne(20);
            }
        }

        // --- activities ---
        public static void StartActivity(Context from, Intent intent, int requestCode = -1)
        {
            if (intent.ComponentType == null)
            {
                lock (Notes) Notes.Add("intent: " + intent.Action + " " + intent.Data + " " + string.Join(" ", intent.Extras.Select(k => k.Key + "=" + Show(k.Value))));
                return;
            }
            var caller = from as Activity;
            Post(() => Launch(intent, caller, requestCode));
        }

        static string Show(object o) => o is Array a ? "[" + string.Join(",", a.Cast<object>()) + "]" : o?.ToString();

        static void Launch(Intent intent, Activity caller, int requestCode)
        {
            var f = intent.Flags;
            if (f.HasFlag(ActivityFlags.ClearTask) && f.HasFlag(ActivityFlags.NewTask))
                while (Stack.Count > 0) Remove(Top, false);
            else if (f.HasFlag(ActivityFlags.ClearTop))
            {
                var i = Stack.FindLastIndex(a => a.GetType() == intent.ComponentType);
                if (i >= 0) while (Stack.Count > i) Remove(Top, false);
            }
            var prev = Top;
            var act = (Activity)Activator.CreateInstance(intent.ComponentType);
            act.Intent = intent; act.caller = caller; act.requestCode = requestCode;
            if (prev != null && prev.resumed) Run(prev.DoPause);
            Stack.Add(act);
            Run(() => act.DoCreate());
            if (act.IsFinishing) { Remove(act, true); return; }
            Run(act.DoResume);
            if (prev != null && prev.GetType().GetCustomAttribute<ActivityAttribute>()?.NoHistory == true) Remove(prev, false);
        }

        public static void Finish(Activity a) => Post(() => Remove(a, true));

        static void Remove(Activity a, bool resumeNext)
        {
            if (!Stack.Contains(a)) return;
            bool top = a == Top;
            if (a.resumed) Run(a.DoPause);
            Stack.Remove(a);
            if (top && resumeNext && Top != null)
            {
                if (a.requestCode >= 0 && a.caller == Top) Run(() => Top.DeliverResult(a.requestCode, a.resultCode, a.resultData));
                Run(Top.DoResume);
            }
            Run(a.DoDestroy);
            Dialogs.RemoveAll(d => d.Owner == a);
        }

        public static void Broadcast(Intent intent)
        {
            foreach (var r in Receivers.Where(r => r.Filter?.Actions.Contains(intent.Action) != false).ToList()) Run(() => r.OnReceive(App, intent));
        }

        // --- resources ---
        public static int ResId(string kind, string name) =>
            res.TryGetValue(kind, out var d) && d.TryGetValue(name, out var v) ? v : 0;

        public static string ResName(string kind, int id) =>
            res.TryGetValue(kind, out var d) ? d.FirstOrDefault(k => k.Value == id).Key : null;

        public static string IdName(int id) => id == 0 ? null : ResName("Id", id) ?? Resource.Id.Name(id);

        public static View Inflate(Context ctx, int layout, ViewGroup root, bool attach)
        {
            var name = ResName("Layout", layout) ?? throw new InvalidOperationException("unknown layout id " + layout);
            var dir = Path.Combine(ResourceDir, "Resources", "layout");
            var file = Directory.Exists(dir) ? Directory.GetFiles(dir, "*.xml").FirstOrDefault(p => string.Equals(Path.GetFileNameWithoutExtension(p), name, StringComparison.OrdinalIgnoreCase)) : null;
            if (file == null) throw new FileNotFoundException("layout " + name + " not found in " + dir);
            var v = Build(ctx, XDocument.Load(file).Root);
            if (root != null && attach) { root.AddView(v); return root; }
            return v;
        }

        static View Build(Context ctx, XElement e)
        {
            string A(string n) => e.Attributes().FirstOrDefault(a => a.Name.LocalName == n)?.Value;
            var tag = e.Name.LocalName;
            if (tag == "include")
            {
                var inc = Inflate(ctx, ResId("Layout", A("layout").Substring(A("layout").IndexOf('/') + 1)), null, false);
                if (A("id") != null) inc.Id = Ref(A("id"));
                return inc;
            }
            var type = (tag.Contains('.') ? AppAssembly.GetType(tag) : null)
                ?? new[] { "Android.Widget.", "Android.Views." }.Select(p => typeof(Platform).Assembly.GetType(p + tag)).FirstOrDefault(t => t != null)
                ?? (e.HasElements ? typeof(LinearLayout) : typeof(View));
            var v = (View)(type.GetConstructor(new[] { typeof(Context), typeof(Util.IAttributeSet) }) != null
                ? Activator.CreateInstance(type, ctx, new Util.AttributeSet()) : Activator.CreateInstance(type, ctx));
            if (A("id") != null) v.Id = Ref(A("id"));
            if (A("visibility") is string vis) v.Visibility = vis == "gone" ? ViewStates.Gone : vis == "invisible" ? ViewStates.Invisible : ViewStates.Visible;
            if (v is TextView tv)
            {
                if (A("text") != null) tv.Text = Str(A("text"));
                if (A("hint") != null) tv.Hint = Str(A("hint"));
            }
            if (v is CompoundButton cb && A("checked") == "true") cb.Checked = true;
            if (A("enabled") == "false") v.Enabled = false;
            if (v is ViewGroup g) foreach (var c in e.Elements()) g.AddView(Build(ctx, c));
            return v;
        }

        static string Str(string s) => s.StartsWith("@string/") && strings.TryGetValue(s.Substring(8), out var t) ? t : s;

        static int Ref(string s)
        {
            var n = s.Substring(s.IndexOf('/') + 1);
            return s.StartsWith("@android:") ? Resource.Id.Of(n) : ResId("Id", n);
        }

        // --- the screen as text ---
        public static string Screen()
        {
            var sb = new StringBuilder();
            var top = Top;
            if (top == null) sb.AppendLine("(app closed)");
            else
            {
                sb.AppendLine("== " + top.GetType().Name);
                if (top.ContentView != null) Dump(top.ContentView, sb, "  ");
            }
            foreach (var d in Shown()) d.Dump(sb);
            lock (Notes) { foreach (var n in Notes) sb.AppendLine(n); Notes.Clear(); }
            return sb.ToString();
        }

        public static void Dump(View v, StringBuilder sb, string ind)
        {
            if (v.Visibility != ViewStates.Visible) return;
            var id = (IdName(v.Id) ?? v.HostName) is string n ? " #" + n : "";
            switch (v)
            {
                case ListView l:
                    sb.AppendLine(ind + "list" + id + ":");
                    var rows = l.Render();
                    for (int i = 0; i < rows.Count; i++)
                        sb.AppendLine(ind + "  " + i + ": " + RowText(rows[i]));
                    return;
                case CompoundButton c: sb.AppendLine(ind + (c.Checked ? "[x] " : "[ ] ") + c.Text + id); return;
                case EditText et: sb.AppendLine(ind + "edit" + id + ": \"" + et.Text + "\"" + (string.IsNullOrEmpty(et.Text) && !string.IsNullOrEmpty(et.Hint) ? " (" + et.Hint + ")" : "")); return;
                case Button b: sb.AppendLine(ind + "[" + b.Text + "]" + id + (b.Enabled ? "" : " (disabled)")); return;
                case TextView t:
                    if (!string.IsNullOrEmpty(t.Text) || id != "") sb.AppendLine(ind + (v.Tappable ? "<" + t.Text + ">" : t.Text) + id);
                    return;
                case ViewGroup g:
                    if (v.Tappable && id != "") sb.AppendLine(ind + "<" + string.Join(" ", Texts(g)) + ">" + id);
                    else foreach (var c in g.Shown.ToList()) Dump(c, sb, ind);
                    return;
                case ImageView i:
                    if (id != "" && (v.Tappable || i.Image != null)) sb.AppendLine(ind + (v.Tappable ? "<" : "(") + (i.Image ?? "image") + (v.Tappable ? ">" : ")") + id);
                    return;
                default:
                    if (id != "" && v.Tappable) sb.AppendLine(ind + "<" + v.GetType().Name + ">" + id);
                    return;
            }
        }

        public static string RowText(View v) => string.Join(" | ", Texts(v));

        static IEnumerable<string> Texts(View v)
        {
            if (v == null || v.Visibility != ViewStates.Visible) yield break;
            if (v is CompoundButton c) yield return (c.Checked ? "[x] " : "[ ] ") + c.Text;
            else if (v is TextView t) { if (!string.IsNullOrEmpty(t.Text)) yield return t.Text; }
            else if (v is ImageView i) { if (i.Image != null) yield return "(" + i.Image + ")"; }
            else if (v is ViewGroup g) foreach (var ch in g.Shown.ToList()) foreach (var s in Texts(ch)) yield return s;
        }

        // The dialogs on the current screen: those of the top activity (or its tabs) and of no activity.
        public static List<Dialog> Shown() => Dialogs.Where(d => !(d.Owner is Activity a) || a == Top || a.Parent == Top).ToList();

        // The views that take touches: the topmost dialog's while one is open (it is modal), else the screen's.
        public static IEnumerable<View> Views()
        {
            var d = Shown().LastOrDefault();
            var root = d != null ? d.View : Top?.ContentView;
            return root == null ? Enumerable.Empty<View>() : root.Walk();
        }

        public static View Find(string idName)
        {
            int id = ResId("Id", idName);
            if (id == 0) id = Resource.Id.Of(idName);
            return Views().FirstOrDefault(v => (id != 0 && v.Id == id) || v.HostName == idName);
        }
    }
}
