// Stand-in for the Android platform: Android.Runtime and the small System.IO extension the app calls.
using System;

namespace Android.Runtime
{
    public enum JniHandleOwnership { DoNotTransfer = 0 }
    [AttributeUsage(AttributeTargets.All)] public class GeneratedEnumAttribute : Attribute { }
    public class RaiseThrowableEventArgs : EventArgs
    {
        public RaiseThrowableEventArgs(Exception e) { Exception = e; }
        public Exception Exception { get; }
    }
    public static class AndroidEnvironment
    {
        public static event EventHandler<RaiseThrowableEventArgs> UnhandledExceptionRaiser;
        internal static void Raise(Exception e)
        {
            try { UnhandledExceptionRaiser?.Invoke(null, new RaiseThrowableEventArgs(e)); } catch { }
        }
    }
    public static class ResourceIdManager { public static void UpdateIdValues() { } }
}

namespace System.IO
{
    public static class AndroidExtensions
    {
        public static bool IsDataAvailable(this Stream s) => s.CanSeek ? s.Position < s.Length : s.CanRead;
    }
}
