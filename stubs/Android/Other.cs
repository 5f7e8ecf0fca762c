// Stand-in for the Android platform: Graphics, OS, Net, Util, Text, Speech, Provider, Media and the platform's own resource ids.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Android.Content;
using Android.Runtime;

namespace Android
{
    public static class Resource
    {
        public static class Id
        {
            public const int List = 16908298, Tabcontent = 16908305, Tabhost = 16908306, Tabs = 16908307, Title = 16908310;
            static readonly Dictionary<string, int> names = new Dictionary<string, int>
            { ["list"] = List, ["tabcontent"] = Tabcontent, ["tabhost"] = Tabhost, ["tabs"] = Tabs, ["title"] = Title };
            internal static int Of(string n) => names.TryGetValue(n, out var v) ? v : 0;
            internal static string Name(int id) => names.FirstOrDefault(k => k.Value == id).Key;
        }
        public static class Attribute { public const int StatePressed = 16842919, StateFocused = 16842908; }
    }
}

namespace Android.Graphics
{
    public struct Color
    {
        readonly int argb;
        public Color(int argb) { this.argb = argb; }
        public Color(int r, int g, int b) : this(r, g, b, 255) { }
        public Color(int r, int g, int b, int a) { argb = (a & 255) << 24 | (r & 255) << 16 | (g & 255) << 8 | (b & 255); }
        public int ToArgb() => argb;
        public static Color Black => new Color(0, 0, 0);
        public static Color Transparent => new Color(0);
        public override string ToString() => "#" + argb.ToString("x8");
    }
    public class Bitmap : Java.Lang.Object { public void Recycle() { } }
}

namespace Android.Graphics.Drawables
{
    public class Drawable : Java.Lang.Object
    {
        internal string Source;
        public static Drawable CreateFromPath(string path) => File.Exists(path) ? new BitmapDrawable(new Bitmap()) { Source = path } : null;
        public override string ToString() => Source ?? GetType().Name;
    }
    public class ColorDrawable : Drawable { public ColorDrawable(Color c) { } }
    public class BitmapDrawable : Drawable
    {
        public BitmapDrawable(Bitmap b) { Bitmap = b; }
        public Bitmap Bitmap { get; }
    }
    public class GradientDrawable : Drawable
    {
        public enum Orientation { TopBottom }
        public GradientDrawable(Orientation o, int[] colors) { }
    }
    public class StateListDrawable : Drawable { public void AddState(int[] states, Drawable d) { } }
}
// The app's using directives name this namespace (as Webkit and Preferences below).
namespace Android.Graphics.Drawables.Shapes { public class RectShape : Java.Lang.Object { } }

namespace Android.OS
{
    public class Bundle : Java.Lang.Object
    {
        internal readonly Dictionary<string, object> Values = new Dictionary<string, object>();
        public void PutBoolean(string k, bool v) => Values[k] = v;
        public void PutString(string k, string v) => Values[k] = v;
        public string GetString(string k) => Values.TryGetValue(k, out var v) ? v as string : null;
    }
    // Posts run on the host's single UI loop.
    public class Handler : Java.Lang.Object
    {
        public bool Post(Action a) { Platform.Post(a); return true; }
        public bool PostDelayed(Action a, long ms) { Platform.Post(a, ms); return true; }
    }
    public class Vibrator : Java.Lang.Object
    {
        public void Vibrate(long ms) { lock (Platform.Notes) Platform.Notes.Add("vibrate: " + ms + " ms"); }
    }
    public class StatFs : Java.Lang.Object
    {
        readonly DriveInfo d;
        public StatFs(string path) { Directory.CreateDirectory(path); d = new DriveInfo(Path.GetPathRoot(Path.GetFullPath(path))); }
        public int BlockSize => 4096;
        public int AvailableBlocks => (int)Math.Min(int.MaxValue, d.AvailableFreeSpace / 4096);
    }
    public static class Environment
    {
        public static Java.IO.File DataDirectory => new Java.IO.File(Platform.DataDir);
    }
    public static class Build
    {
        public static string Model => "Stand-in";
        public static class VERSION { public static string Release => "8.1"; }
    }
}

namespace Android.Net
{
    public class Uri : Java.Lang.Object
    {
        readonly string s;
        Uri(string s) { this.s = s; }
        public static Uri Parse(string s) => new Uri(s);
        public override string ToString() => s;
    }
    public enum ConnectivityType { Mobile = 0, Wifi = 1 }
    // The network is a setting: ANDROID_NETWORK = wifi (default), mobile or none.
    public class ConnectivityManager : Java.Lang.Object
    {
        public NetworkInfo ActiveNetworkInfo => System.Environment.GetEnvironmentVariable("ANDROID_NETWORK") switch
        {
            "none" => null,
            "mobile" => new NetworkInfo(ConnectivityType.Mobile),
            _ => new NetworkInfo(ConnectivityType.Wifi)
        };
    }
    public class NetworkInfo : Java.Lang.Object
    {
        internal NetworkInfo(ConnectivityType t) { Type = t; }
        public ConnectivityType Type { get; }
        public bool IsConnectedOrConnecting => true;
    }
}

namespace Android.Util
{
    public enum ComplexUnitType { Px = 0, Dip = 1 }
    public class DisplayMetrics : Java.Lang.Object
    {
        public float Density { get; set; } = 1;
        public float Xdpi { get; set; } = 160;
    }
    public interface IAttributeSet { }
    class AttributeSet : IAttributeSet { }
    public static class Log
    {
        public static int Info(string tag, string msg) { Console.Error.WriteLine("I/" + tag + ": " + msg); return 0; }
        public static int Warn(string tag, string msg) { Console.Error.WriteLine("W/" + tag + ": " + msg); return 0; }
    }
}

namespace Android.Content.Res
{
    public class ColorStateList : Java.Lang.Object
    {
        public ColorStateList(int c) { DefaultColor = c; }
        public int DefaultColor { get; }
    }
}

namespace Android.Text
{
    [Flags]
    public enum InputTypes
    {
        ClassText = 1, TextVariationPassword = 128, TextVariationVisiblePassword = 144,
        TextVariationEmailAddress = 32, TextFlagNoSuggestions = 524288, TextVariationPersonName = 96
    }
    public class TextChangedEventArgs : EventArgs { }
    public class AfterTextChangedEventArgs : EventArgs { }
}
namespace Android.Text.Method
{
    public interface IKeyListener { }
}

namespace Android.Speech.Tts
{
    public enum QueueMode { Flush = 0 }
    public enum OperationResult { Success = 0 }
    public enum LanguageAvailableResult { Available = 0, MissingData = -1, NotSupported = -2, Unavailable = -3 }
    // Speech is written to the screen output instead of being spoken.
    public class TextToSpeech : Java.Lang.Object
    {
        public interface IOnInitListener { void OnInit(OperationResult status); }
        public TextToSpeech(Context c, IOnInitListener l) { Platform.Post(() => l.OnInit(OperationResult.Success)); }
        public LanguageAvailableResult SetLanguage(Java.Util.Locale l) => LanguageAvailableResult.Available;
        public OperationResult Speak(string text, QueueMode m, IDictionary<string, string> p) { lock (Platform.Notes) Platform.Notes.Add("speak: " + text); return OperationResult.Success; }
        public OperationResult Stop() => OperationResult.Success;
        public void Shutdown() { }
    }
}

namespace Android.Provider
{
    public static class Settings
    {
        public static class Secure
        {
            public const string AndroidId = "android_id";
            // A device id made once per data folder and kept there.
            public static string GetString(ContentResolver r, string name)
            {
                var p = Path.Combine(Platform.DataDir, name);
                if (!File.Exists(p)) File.WriteAllText(p, Guid.NewGuid().ToString("N").Substring(0, 16));
                return File.ReadAllText(p);
            }
        }
    }
}

namespace Android.Media
{
    public class MediaPlayer : Java.Lang.Object
    {
        public class ErrorEventArgs : EventArgs { }
    }
}

namespace Android.Webkit { public class WebView : Android.Views.View { public WebView(Context c) : base(c) { } } }
namespace Android.Preferences { public static class PreferenceManager { } }
