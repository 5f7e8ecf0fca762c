// Stand-in for the Android platform: Android.Runtime and the small System.IO extension the app calls.
using System;

namespace Android.Runtime
{
    public enum JniHandleOwnership { DoNotTransfer = 0, TransferLocalRef = 1, TransferGlobalRef = 2 }
    [AttributeUsage(AttributeTargets.All)] public class GeneratedEnumAttribute : Attribute { }
    [AttributeUsage(AttributeTargets.All)] public class RegisterAttribute : Attribute { public RegisterAttribute(string name) { } }
    [AttributeUsage(AttributeTargets.All)] public class PreserveAttribute : Attribute { public bool AllMembers { get; set; } }
    public class RaiseThrowableEventArgs : EventArgs
    {
        public RaiseThrowableEventArgs(Exception e) { Exception = e; }
        public Exception Exception { get; }
        public bool Handled { get; set; }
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
