// Stand-in for the Android platform: Graphics, OS, Net, Util, Text, Speech, Provider, Media, Webkit and the platform's own resource ids.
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
            public const int Empty = 16908292, List = 16908298, Tabcontent = 16908305, Tabhost = 16908306, Tabs = 16908307, Title = 16908310, Text1 = 16908308, Text2 = 16908309;
            static readonly Dictionary<string, int> names = new Dictionary<string, int>
            { ["empty"] = Empty, ["list"] = List, ["tabcontent"] = Tabcontent, ["tabhost"] = Tabhost, ["tabs"] = Tabs, ["title"] = Title, ["text1"] = Text1, ["text2"] = Text2 };
            internal static int Of(string n) => names.TryGetValue(n, out var v) ? v : 0;
            internal static string Name(int id) => names.FirstOrDefault(k => k.Value == id).Key;
        }
        public static class Attribute { public const int StatePressed = 16842919, StateFocused = 16842908, StateSelected = 16842913, StateChecked = 16842912; }
        public static class Layout { public const int SimpleListItem1 = 17367043, SimpleListItemSingleChoice = 17367055; }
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
        public byte A => (byte)(argb >> 24);
        public byte R => (byte)(argb >> 16);
        public byte G => (byte)(argb >> 8);
        public byte B => (byte)argb;
        public int ToArgb() => argb;
        public static Color Argb(int a, int r, int g, int b) => new Color(r, g, b, a);
        public static Color Rgb(int r, int g, int b) => new Color(r, g, b);
        public static Color ParseColor(string s) => new Color(unchecked((int)Convert.ToUInt32(s.TrimStart('#').Length == 6 ? "ff" + s.TrimStart('#') : s.TrimStart('#'), 16)));
        public static implicit operator int(Color c) => c.argb;
        public static Color Black => new Color(0, 0, 0);
        public static Color White => new Color(255, 255, 255);
        public static Color Red => new Color(255, 0, 0);
        public static Color Green => new Color(0, 255, 0);
        public static Color Blue => new Color(0, 0, 255);
        public static Color Gray => new Color(136, 136, 136);
        public static Color LightGray => new Color(204, 204, 204);
        public static Color DarkGray => new Color(68, 68, 68);
        public static Color Yellow => new Color(255, 255, 0);
        public static Color Orange => new Color(255, 165, 0);
        public static Color Transparent => new Color(0);
        public override string ToString() => "#" + argb.ToString("x8");
    }
    public class Point : Java.Lang.Object { public int X, Y; }
    public class Bitmap : Java.Lang.Object
    {
        public int Width { get; set; }
        public int Height { get; set; }
        public bool IsRecycled { get; private set; }
        public void Recycle() => IsRecycled = true;
    }
    public class Typeface : Java.Lang.Object
    {
        public static Typeface Default => new Typeface();
        public static Typeface DefaultBold => new Typeface();
        public static Typeface Create(Typeface t, TypefaceStyle s) => new Typeface();
    }
    public enum TypefaceStyle { Normal = 0, Bold = 1, Italic = 2, BoldItalic = 3 }
}

namespace Android.Graphics.Drawables
{
    public class Drawable : Java.Lang.Object
    {
        internal string Source;
        public static Drawable CreateFromPath(string path) => File.Exists(path) ? new BitmapDrawable(new Bitmap()) { Source = path } : null;
        public int IntrinsicWidth => 400;
        public int IntrinsicHeight => 300;
        public void SetBounds(int l, int t, int r, int b) { }
        public override string ToString() => Source ?? GetType().Name;
    }
    public class ColorDrawable : Drawable
    {
        public ColorDrawable(Color c) { Color = c; }
        public Color Color { get; }
    }
    public class BitmapDrawable : Drawable
    {
        public BitmapDrawable(Bitmap b) { Bitmap = b; }
        public Bitmap Bitmap { get; }
    }
    public class GradientDrawable : Drawable
    {
        public enum Orientation { TopBottom, BottomTop, LeftRight, RightLeft }
        public GradientDrawable() { }
        public GradientDrawable(Orientation o, int[] colors) { }
        public void SetCornerRadius(float r) { }
        public void SetColor(int c) { }
        public void SetStroke(int w, Color c) { }
    }
    public class StateListDrawable : Drawable { public void AddState(int[] states, Drawable d) { } }
}
namespace Android.Graphics.Drawables.Shapes { public class RectShape : Java.Lang.Object { } }

namespace Android.OS
{
    public class Bundle : Java.Lang.Object
    {
        internal readonly Dictionary<string, object> Values = new Dictionary<string, object>();
        public void PutBoolean(string k, bool v) => Values[k] = v;
        public void PutString(string k, string v) => Values[k] = v;
        public void PutInt(string k, int v) => Values[k] = v;
        public bool GetBoolean(string k, bool d = false) => Values.TryGetValue(k, out var v) && v is bool b ? b : d;
        public string GetString(string k) => Values.TryGetValue(k, out var v) ? v as string : null;
        public int GetInt(string k, int d = 0) => Values.TryGetValue(k, out var v) && v is int i ? i : d;
        public bool ContainsKey(string k) => Values.ContainsKey(k);
    }
    // Posts run on the host's single UI loop.
    public class Handler : Java.Lang.Object
    {
        public Handler() { }
        public Handler(Looper l) { }
        public bool Post(Action a) { Platform.Post(a); return true; }
        public bool PostDelayed(Action a, long ms) { Platform.Post(a, ms); return true; }
    }
    public class Looper : Java.Lang.Object { public static Looper MainLooper { get; } = new Looper(); }
    public class Vibrator : Java.Lang.Object
    {
        public void Vibrate(long ms) { lock (Platform.Notes) Platform.Notes.Add("vibrate: " + ms + " ms"); }
        public bool HasVibrator => true;
    }
    public class StatFs : Java.Lang.Object
    {
        readonly DriveInfo d;
        public StatFs(string path) { Directory.CreateDirectory(path); d = new DriveInfo(Path.GetPathRoot(Path.GetFullPath(path))); }
        public int BlockSize => 4096;
        public int AvailableBlocks => (int)Math.Min(int.MaxValue, d.AvailableFreeSpace / 4096);
        public long BlockSizeLong => 4096;
        public long AvailableBlocksLong => d.AvailableFreeSpace / 4096;
    }
    public static class Environment
    {
        public static Java.IO.File DataDirectory => new Java.IO.File(Platform.DataDir);
        public static Java.IO.File ExternalStorageDirectory => new Java.IO.File(Platform.FilesDir);
    }
    public static class Build
    {
        public static string Model => "Stand-in";
        public static string Manufacturer => "Stand-in";
        public static class VERSION { public static string Release => "8.1"; public static int SdkInt => 27; }
    }
}

namespace Android.Net
{
    public class Uri : Java.Lang.Object
    {
        readonly string s;
        Uri(string s) { this.s = s; }
        public static Uri Parse(string s) => new Uri(s);
        public static Uri FromFile(Java.IO.File f) => new Uri("file://" + f.Path);
        public override string ToString() => s;
    }
    public enum ConnectivityType { Mobile = 0, Wifi = 1, Ethernet = 9 }
    // The network is a setting: ANDROID_NETWORK = wifi (default), mobile or none.
    public class ConnectivityManager : Java.Lang.Object
    {
        public NetworkInfo ActiveNetworkInfo => System.Environment.GetEnvironmentVariable("ANDROID_NETWORK") switch
        {
            "none" => null,
            "mobile" => new NetworkInfo(ConnectivityType.Mobile),
            _ => new NetworkInfo(ConnectivityType.Wifi)
        };
        public NetworkInfo GetNetworkInfo(ConnectivityType t) => ActiveNetworkInfo?.Type == t ? ActiveNetworkInfo : new NetworkInfo(t) { connected = false };
    }
    public class NetworkInfo : Java.Lang.Object
    {
        internal bool connected = true;
        internal NetworkInfo(ConnectivityType t) { Type = t; }
        public ConnectivityType Type { get; }
        public bool IsConnected => connected;
        public bool IsConnectedOrConnecting => connected;
        public bool IsAvailable => connected;
    }
}

namespace Android.Util
{
    public enum ComplexUnitType { Px = 0, Dip = 1, Sp = 2, Pt = 3 }
    public class DisplayMetrics : Java.Lang.Object
    {
        public float Density { get; set; } = 1;
        public float ScaledDensity { get; set; } = 1;
        public float Xdpi { get; set; } = 160;
        public float Ydpi { get; set; } = 160;
        public DisplayMetricsDensity DensityDpi => DisplayMetricsDensity.Medium;
        public int WidthPixels { get; set; } = 1280;
        public int HeightPixels { get; set; } = 800;
    }
    public enum DisplayMetricsDensity { Low = 120, Medium = 160, High = 240, Xhigh = 320 }
    public interface IAttributeSet { string GetAttributeValue(string ns, string name); }
    class AttributeSet : IAttributeSet
    {
        readonly Dictionary<string, string> a;
        public AttributeSet(Dictionary<string, string> a) { this.a = a; }
        public string GetAttributeValue(string ns, string name) => a.TryGetValue(name, out var v) ? v : null;
    }
    public static class Log
    {
        public static int Info(string tag, string msg) { Console.Error.WriteLine("I/" + tag + ": " + msg); return 0; }
        public static int Debug(string tag, string msg) => 0;
        public static int Error(string tag, string msg) { Console.Error.WriteLine("E/" + tag + ": " + msg); return 0; }
        public static int Warn(string tag, string msg) => 0;
    }
    public static class TypedValue
    {
        public static float ApplyDimension(ComplexUnitType u, float v, DisplayMetrics m) => u == ComplexUnitType.Px ? v : v * m.Density;
    }
}

namespace Android.Content.Res
{
    public class ColorStateList : Java.Lang.Object
    {
        public ColorStateList(int c) { DefaultColor = c; }
        public int DefaultColor { get; }
        public static ColorStateList ValueOf(Android.Graphics.Color c) => new ColorStateList(c.ToArgb());
    }
}

namespace Android.Text
{
    [Flags]
    public enum InputTypes
    {
        Null = 0, ClassText = 1, ClassNumber = 2, ClassPhone = 3, TextVariationPassword = 128, TextVariationVisiblePassword = 144,
        TextVariationEmailAddress = 32, TextFlagNoSuggestions = 524288, NumberVariationPassword = 16, TextFlagCapSentences = 16384, TextVariationPersonName = 96
    }
    public class TextChangedEventArgs : EventArgs
    {
        public TextChangedEventArgs(string text, int start, int before, int after) { Text = text; Start = start; BeforeCount = before; AfterCount = after; }
        public IEnumerable<char> Text { get; }
        public int Start { get; }
        public int BeforeCount { get; }
        public int AfterCount { get; }
    }
    public class AfterTextChangedEventArgs : EventArgs
    {
        public AfterTextChangedEventArgs(string text) { Editable = text; }
        public string Editable { get; }
    }
    public static class Html { public static string FromHtml(string s) => System.Text.RegularExpressions.Regex.Replace(s.Replace("<br>", "\n").Replace("<br/>", "\n"), "<[^>]+>", ""); }
}
namespace Android.Text.Method
{
    public interface IKeyListener { }
    public interface IMovementMethod { }
    public class LinkMovementMethod : Java.Lang.Object, IMovementMethod { public static IMovementMethod Instance => new LinkMovementMethod(); }
    public class ScrollingMovementMethod : Java.Lang.Object, IMovementMethod { }
}

namespace Android.Speech.Tts
{
    public enum QueueMode { Flush = 0, Add = 1 }
    public enum OperationResult { Success = 0, Error = -1 }
    public enum LanguageAvailableResult { Available = 0, CountryAvailable = 1, MissingData = -1, NotSupported = -2, Unavailable = -3 }
    // Speech is written to the screen output instead of being spoken.
    public class TextToSpeech : Java.Lang.Object
    {
        public interface IOnInitListener { void OnInit(OperationResult status); }
        public TextToSpeech(Context c, IOnInitListener l) { Platform.Post(() => l.OnInit(OperationResult.Success)); }
        public Java.Util.Locale Language { get; private set; }
        public bool IsSpeaking => false;
        public LanguageAvailableResult SetLanguage(Java.Util.Locale l) { Language = l; return LanguageAvailableResult.Available; }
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
        public class ErrorEventArgs : EventArgs
        {
            public ErrorEventArgs(bool handled) { Handled = handled; }
            public bool Handled { get; set; }
        }
    }
}

namespace Android.Webkit
{
    public class WebView : Android.Views.View
    {
        public WebView(Context c) : base(c) { }
        public WebView(Context c, Android.Util.IAttributeSet a) : base(c, a) { }
        public string Html { get; private set; }
        public void LoadData(string data, string mime, string enc) => Html = data;
        public void LoadDataWithBaseURL(string b, string data, string mime, string enc, string h) => Html = data;
        public void LoadUrl(string url) => Html = url;
    }
}

namespace Android.Preferences
{
    public static class PreferenceManager
    {
        public static ISharedPreferences GetDefaultSharedPreferences(Context c) => c.GetSharedPreferences("default", FileCreationMode.Private);
    }
}
