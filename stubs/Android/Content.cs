// Stand-in for the Android platform: Android.Content (Context, Intent, broadcasts, SharedPreferences, resources).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Android.Runtime;

namespace Android.Content
{
    public enum FileCreationMode { Private = 0, Append = 32768 }
    [Flags] public enum ActivityFlags { ClearTop = 0x4000000, NewTask = 0x10000000, ClearTask = 0x8000 }
    public class ActivityNotFoundException : Java.Lang.Exception { public ActivityNotFoundException(string m) : base(m) { } }

    public abstract class Context : Java.Lang.Object
    {
        public const string ConnectivityService = "connectivity", VibratorService = "vibrator", ActivityService = "activity",
            LayoutInflaterService = "layout_inflater";
        public virtual Context ApplicationContext => Platform.App;
        public Context BaseContext => this;
        public Java.IO.File FilesDir => new Java.IO.File(Platform.FilesDir);
        public ContentResolver ContentResolver { get; } = new ContentResolver();
        public Res.Resources Resources => Res.Resources.Instance;
        public Android.Views.LayoutInflater LayoutInflater => new Android.Views.LayoutInflater(this);

        public ISharedPreferences GetSharedPreferences(string name, FileCreationMode mode) => SharedPreferences.Get(name);
        public virtual void StartActivity(Intent intent) => Platform.StartActivity(this, intent);
        public void StartActivity(Type t) => StartActivity(new Intent(this, t));
        public Intent RegisterReceiver(BroadcastReceiver r, IntentFilter f) { r.Filter = f; Platform.Receivers.Add(r); return null; }
        public bool DeleteFile(string name) { var p = Path.Combine(Platform.FilesDir, name); if (!File.Exists(p)) return false; File.Delete(p); return true; }
        public Stream OpenFileOutput(string name, FileCreationMode mode) =>
            new FileStream(Path.Combine(Platform.FilesDir, name), mode == FileCreationMode.Append ? FileMode.Append : FileMode.Create);
        public Stream OpenFileInput(string name) => File.OpenRead(Path.Combine(Platform.FilesDir, name));
        public Java.Lang.Object GetSystemService(string name) => name switch
        {
            ConnectivityService => new Android.Net.ConnectivityManager(),
            VibratorService => new Android.OS.Vibrator(),
            ActivityService => new Android.App.ActivityManager(),
            LayoutInflaterService => LayoutInflater,
            _ => null
        };
    }

    public class ContentResolver : Java.Lang.Object { }

    public class Intent : Java.Lang.Object
    {
        public const string ActionView = "android.intent.action.VIEW", ActionSend = "android.intent.action.SEND",
            ActionScreenOff = "android.intent.action.SCREEN_OFF",
            ExtraEmail = "android.intent.extra.EMAIL", ExtraSubject = "android.intent.extra.SUBJECT", ExtraText = "android.intent.extra.TEXT";
        public readonly Dictionary<string, object> Extras = new Dictionary<string, object>();
        public Type ComponentType { get; set; }
        public string Action { get; set; }
        public Android.Net.Uri Data { get; set; }
        public ActivityFlags Flags { get; set; }
        public Intent() { }
        public Intent(Context c, Type t) { ComponentType = t; }
        public Intent(string action) { Action = action; }
        public Intent(string action, Android.Net.Uri data) { Action = action; Data = data; }
        public Intent AddFlags(ActivityFlags f) { Flags |= f; return this; }
        public Intent SetFlags(ActivityFlags f) { Flags = f; return this; }
        public Intent SetType(string t) => this;
        public static Intent CreateChooser(Intent target, string title) => target;
        Intent Put(string k, object v) { Extras[k] = v; return this; }
        public Intent PutExtra(string k, bool v) => Put(k, v);
        public Intent PutExtra(string k, int v) => Put(k, v);
        public Intent PutExtra(string k, long v) => Put(k, v);
        public Intent PutExtra(string k, string v) => Put(k, v);
        public Intent PutExtra(string k, int[] v) => Put(k, v);
        public Intent PutExtra(string k, string[] v) => Put(k, v);
        T Get<T>(string k, T d) => Extras.TryGetValue(k, out var v) && v is T t ? t : d;
        public string GetStringExtra(string k) => Get<string>(k, null);
        public int GetIntExtra(string k, int d) => Get(k, d);
        public long GetLongExtra(string k, long d) => Extras.TryGetValue(k, out var v) && v is int i ? i : Get(k, d);
        public bool GetBooleanExtra(string k, bool d) => Get(k, d);
        public int[] GetIntArrayExtra(string k) => Get<int[]>(k, null);
    }

    public class IntentFilter : Java.Lang.Object
    {
        public readonly List<string> Actions = new List<string>();
        public IntentFilter(string action) { Actions.Add(action); }
        public void AddAction(string a) => Actions.Add(a);
    }

    public abstract class BroadcastReceiver : Java.Lang.Object
    {
        internal IntentFilter Filter;
        public abstract void OnReceive(Context context, Intent intent);
    }

    public interface ISharedPreferences
    {
        bool GetBoolean(string key, bool d);
        string GetString(string key, string d);
        int GetInt(string key, int d);
        ISharedPreferencesEditor Edit();
    }

    public interface ISharedPreferencesEditor
    {
        ISharedPreferencesEditor PutBoolean(string key, bool v);
        ISharedPreferencesEditor PutString(string key, string v);
        ISharedPreferencesEditor PutInt(string key, int v);
        bool Commit();
    }

    // One file per preference set in <data>/shared_prefs, one "type key value" line per entry (escaped).
    class SharedPreferences : ISharedPreferences
    {
        static readonly Dictionary<string, SharedPreferences> open = new Dictionary<string, SharedPreferences>();
        internal static void Reset() { lock (open) open.Clear(); }
        readonly Dictionary<string, object> values = new Dictionary<string, object>();
        readonly string file;

        public static SharedPreferences Get(string name)
        {
            var file = Path.Combine(Platform.DataDir, "shared_prefs", name + ".txt");
            lock (open)
                if (!open.TryGetValue(file, out var p)) open[file] = p = new SharedPreferences(file);
                else return p;
            return open[file];
        }

        SharedPreferences(string file)
        {
            this.file = file;
            if (File.Exists(file))
                foreach (var l in File.ReadAllLines(file).Select(l => l.Split(' ')).Where(p => p.Length == 3))
                {
                    var v = Uri.UnescapeDataString(l[2]);
                    values[Uri.UnescapeDataString(l[1])] = l[0] switch
                    {
                        "b" => bool.Parse(v), "i" => int.Parse(v), "l" => long.Parse(v),
                        "f" => float.Parse(v, System.Globalization.CultureInfo.InvariantCulture), _ => (object)v
                    };
                }
        }

        T Get<T>(string k, T d) { lock (values) return values.TryGetValue(k, out var v) && v is T t ? t : d; }
        public bool GetBoolean(string key, bool d) => Get(key, d);
        public string GetString(string key, string d) => Get(key, d);
        public int GetInt(string key, int d) => Get(key, d);
        public ISharedPreferencesEditor Edit() => new Editor(this);

        void Save(List<(string k, object v)> changes)
        {
            lock (values)
            {
                foreach (var (k, v) in changes) if (v == null) values.Remove(k); else values[k] = v;
                Directory.CreateDirectory(Path.GetDirectoryName(file));
                File.WriteAllLines(file, values.Select(kv => (kv.Value switch { bool _ => "b", int _ => "i", long _ => "l", float _ => "f", _ => "s" })
                    + " " + Uri.EscapeDataString(kv.Key) + " " + Uri.EscapeDataString(Convert.ToString(kv.Value, System.Globalization.CultureInfo.InvariantCulture))));
            }
        }

        class Editor : ISharedPreferencesEditor
        {
            readonly SharedPreferences p; readonly List<(string, object)> changes = new List<(string, object)>();
            public Editor(SharedPreferences p) { this.p = p; }
            ISharedPreferencesEditor Put(string k, object v) { changes.Add((k, v)); return this; }
            public ISharedPreferencesEditor PutBoolean(string key, bool v) => Put(key, v);
            public ISharedPreferencesEditor PutString(string key, string v) => Put(key, v);
            public ISharedPreferencesEditor PutInt(string key, int v) => Put(key, v);
            public bool Commit() { p.Save(changes); changes.Clear(); return true; }
        }
    }
}

namespace Android.Content.PM
{
    public enum ScreenOrientation { Landscape = 0, Portrait = 1, SensorLandscape = 6 }
    [Flags] public enum ConfigChanges { Keyboard = 16, KeyboardHidden = 32, Orientation = 128, ScreenSize = 1024 }
    public enum LaunchMode { SingleTask = 2 }
}

namespace Android.Content.Res
{
    public class Resources : Java.Lang.Object
    {
        internal static readonly Resources Instance = new Resources();
        public AssetManager Assets { get; } = new AssetManager();
        public Android.Util.DisplayMetrics DisplayMetrics { get; } = new Android.Util.DisplayMetrics();
    }

    // Assets are the files of the app's Assets folder copied beside the app assembly.
    public class AssetManager : Java.Lang.Object
    {
        static string P(string name) => Path.Combine(Platform.ResourceDir, "Assets", name);
        public AssetFileDescriptor OpenFd(string name) =>
            File.Exists(P(name)) ? new AssetFileDescriptor(P(name)) : throw new Java.IO.FileNotFoundException(name);
    }

    public class AssetFileDescriptor : Java.Lang.Object
    {
        readonly string path;
        internal AssetFileDescriptor(string path) { this.path = path; }
        public long Length => new FileInfo(path).Length;
        public Stream CreateInputStream() => File.OpenRead(path);
    }
}

namespace Java.IO { public class FileNotFoundException : System.IO.IOException { public FileNotFoundException(string m) : base(m) { } } }
