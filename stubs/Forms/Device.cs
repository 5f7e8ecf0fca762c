// Stand-in for Plugin.DeviceInfo, Plugin.StoreReview, Plugin.Messaging and Plugin.TextToSpeech: their actions are printed as text.
using System;
using System.Threading.Tasks;

namespace Plugin.DeviceInfo
{
    public enum Platform { Android }
    public class CrossDeviceInfo
    {
        public static CrossDeviceInfo Current { get; } = new CrossDeviceInfo();
        public string Model => "Stand-in";
        public Platform Platform => Platform.Android;
        public string VersionNumber => Environment.OSVersion.VersionString;
    }
}

namespace Plugin.StoreReview.Abstractions
{
    public interface IStoreReview { void OpenStoreReviewPage(string appId); Task<bool> RequestReview(bool testMode); }
}
namespace Plugin.StoreReview
{
    public class CrossStoreReview : Abstractions.IStoreReview
    {
        public static Abstractions.IStoreReview Current { get; } = new CrossStoreReview();
        public void OpenStoreReviewPage(string appId) => Console.WriteLine("[store] review page " + appId);
        public Task<bool> RequestReview(bool testMode) { Console.WriteLine("[store] review requested"); return Task.FromResult(true); }
    }
}

namespace Plugin.Messaging
{
    public class EmailMessage { public string To, Subject, Body; }
    public class EmailMessageBuilder
    {
        readonly EmailMessage m = new EmailMessage();
        public EmailMessageBuilder To(string to) { m.To = to; return this; }
        public EmailMessageBuilder Subject(string s) { m.Subject = s; return this; }
        public EmailMessageBuilder Body(string b) { m.Body = b; return this; }
        public EmailMessage Build() => m;
    }
    public class EmailMessenger
    {
        public bool CanSendEmail => true;
        public void SendEmail(EmailMessage m) => Console.WriteLine($"[mail] to {m.To}: {m.Subject}\n{m.Body}");
    }
    public class CrossMessaging
    {
        public static CrossMessaging Current { get; } = new CrossMessaging();
        public EmailMessenger EmailMessenger { get; } = new EmailMessenger();
    }
}

namespace Plugin.TextToSpeech.Abstractions
{
    public struct CrossLocale { public string Language { get; set; } }
}
namespace Plugin.TextToSpeech
{
    using Plugin.TextToSpeech.Abstractions;
    public class CrossTextToSpeech
    {
        public static CrossTextToSpeech Current { get; } = new CrossTextToSpeech();
        public Task Speak(string text, bool queue = false, CrossLocale? locale = null, float? pitch = null, float? speakRate = null, float? volume = null)
        {
            Console.WriteLine($"[speak {locale?.Language}] {text}");
            return Task.CompletedTask;
        }
    }
}
