// Stand-in for the Android device's touch screen: starts the app on the platform stand-in and runs typed commands.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Android.App;
using Android.Content;
using Android.Runtime;
using Android.Views;
using Android.Widget;

namespace AndroidHost
{
    public class Driver
    {
        public const string Help = "commands: tap <id|text>, type [<id>] <text>, pick [<id>] <n>, dialog <button text|positive|negative|neutral>, back, broadcast <action>, wait <ms>, print, quit";

        // Starts the app: its [Application] OnCreate, then the MainLauncher activity; returns the first screen.
        public string Start(string dataDir, Assembly app = null)
        {
            dataDir = Path.GetFullPath(dataDir);
            Directory.CreateDirectory(Path.Combine(dataDir, "files"));
            Platform.Start(app ?? Assembly.Load("TelreRen"), dataDir);
            return Platform.Screen();
        }

        public bool Closed => Platform.Closed;

        // Runs one command and returns the screen after it.
        public string Do(string line)
        {
            var p = line.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
            if (p.Length == 0) return "";
            string msg = null;
            Platform.Run(() => msg = Run(p));
            Platform.RunUntilIdle();
            return (msg == null ? "" : msg + "\n") + Platform.Screen();
        }

        string Run(string[] p)
        {
            switch (p[0])
            {
                case "print": return null;
                case "tap":
                    {
                        if (p.Length < 2) return "usage: tap <id|text>";
                        var what = string.Join(" ", p.Skip(1));
                        var v = Platform.Find(what) ?? Platform.Views().FirstOrDefault(x => x is TextView t && t.Text == what);
                        if (v == null) return "no view " + what;
                        // A touch on an area lands on the first view in it that takes touches.
                        if (!v.Tappable && v is ViewGroup g) v = g.Walk().FirstOrDefault(x => x.Tappable) ?? v;
                        // Else on the view around it that takes touches (e.g. a list header with a click handler).
                        for (var a = v.Parent; !v.Tappable && a != null && !(a is ListView); a = a.Parent) if (a.Tappable) v = a;
                        if (!v.Tappable && Row(v) is var (list, pos) && list != null) { list.PerformItemClick(pos); return null; }
                        v.DispatchTouchEvent(new MotionEvent(MotionEventActions.Down));
                        v.DispatchTouchEvent(new MotionEvent(MotionEventActions.Up));
                        return null;
                    }
                case "type":
                    {
                        if (p.Length < 2) return "usage: type [<id>] <text>";
                        var t = Platform.Find(p[1]) as TextView;
                        var text = t != null ? (p.Length > 2 ? p[2] : "") : string.Join(" ", p.Skip(1));
                        // Without an id: the first edit field on the screen (or in the open dialog).
                        t ??= Platform.Views().OfType<EditText>().FirstOrDefault();
                        if (t == null) return "no text field " + p[1];
                        t.RequestFocus();
                        t.Text = text;
                        return null;
                    }
                case "pick":
                    {
                        if (p.Length < 2) return "usage: pick [<id>] <n>";
                        var rest = string.Join(" ", p.Skip(1)).Split(' ');
                        if (!int.TryParse(rest[rest.Length - 1], out int n)) return "not a number: " + rest[rest.Length - 1];
                        if (rest.Length == 1 && Platform.Shown().LastOrDefault() is AlertDialog d && d.Pick(n)) return null;
                        var list = rest.Length > 1 ? Platform.Find(rest[0]) as ListView : Platform.Views().OfType<ListView>().FirstOrDefault();
                        if (list == null) return "no list";
                        list.Render();
                        return list.PerformItemClick(n) ? null : "row " + n + " can't be picked";
                    }
                case "dialog":
                    {
                        if (!(Platform.Shown().LastOrDefault() is AlertDialog d)) return "no dialog";
                        return d.Press(p.Length > 1 ? string.Join(" ", p.Skip(1)) : "positive") ? null : "no button " + string.Join(" ", p.Skip(1));
                    }
                case "back":
                    {
                        var d = Platform.Shown().LastOrDefault();
                        if (d != null) { if (d.Cancelable) d.Cancel(); return null; }
                        Platform.Top?.OnBackPressed();
                        return null;
                    }
                case "broadcast":
                    if (p.Length < 2) return "usage: broadcast <action>";
                    Platform.Broadcast(new Intent(p[1]));
                    return null;
                case "wait":
                    Platform.RunUntilIdle(p.Length > 1 && int.TryParse(p[1], out int ms) ? ms : 1000);
                    return null;
                default: return Help;
            }
        }

        // The list row that holds v, if any.
        static (ListView, int) Row(View v)
        {
            for (; v?.Parent != null; v = v.Parent)
                if (v.Parent is ListView l)
                {
                    var rows = Enumerable.Range(0, l.Count).Select(l.GetRow).ToList();
                    return (l, rows.IndexOf(v));
                }
            return (null, -1);
        }
    }
}
