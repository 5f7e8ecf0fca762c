// Stand-in for HockeyApp crash and metrics reporting: records and prints the registrations, sends nothing.
using System;
using System.Collections.Generic;

namespace HockeyApp
{
    public static class Registrations { public static readonly List<string> Log = new List<string>(); internal static void Add(string s) { Log.Add(s); Console.Error.WriteLine("HockeyApp: " + s); } }
}
namespace HockeyApp.Android
{
    public abstract class CrashManagerListener : Java.Lang.Object
    {
        public virtual string Contact => null;
        public virtual string UserID => null;
        public virtual string Description => null;
        public virtual bool ShouldAutoUploadCrashes() => false;
    }
    public static class CrashManager
    {
        public static CrashManagerListener Listener { get; private set; }
        public static void Register(global::Android.Content.Context c, string appId, CrashManagerListener l)
        { Listener = l; HockeyApp.Registrations.Add("crash reporting registered for " + appId); }
        public static void Register(global::Android.Content.Context c, string appId) => Register(c, appId, null);
    }
}
namespace HockeyApp.Android.Metrics
{
    public static class MetricsManager
    {
        public static void Register(global::Android.App.Application app, string appId) => HockeyApp.Registrations.Add("metrics registered for " + appId);
        public static void TrackEvent(string name) => HockeyApp.Registrations.Add("event " + name);
    }
}
namespace HockeyApp.Android.Utils { public static class HockeyLog { public static int LogLevel { get; set; } } }
