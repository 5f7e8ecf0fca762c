// Stand-in for HockeyApp crash and metrics reporting: prints the registrations, sends nothing.
using System;

namespace HockeyApp
{
    static class Registrations { internal static void Add(string s) => Console.Error.WriteLine("HockeyApp: " + s); }
}
namespace HockeyApp.Android
{
    public abstract class CrashManagerListener : Java.Lang.Object
    {
        public virtual string Contact => null;
        public virtual string UserID => null;
    }
    public static class CrashManager
    {
        public static void Register(global::Android.Content.Context c, string appId, CrashManagerListener l) =>
            HockeyApp.Registrations.Add("crash reporting registered for " + appId);
    }
}
namespace HockeyApp.Android.Metrics
{
    public static class MetricsManager
    {
        public static void Register(global::Android.App.Application app, string appId) => HockeyApp.Registrations.Add("metrics registered for " + appId);
    }
}
// The app's using directives name this namespace.
namespace HockeyApp.Android.Utils { public static class HockeyLog { } }
