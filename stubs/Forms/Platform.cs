// Stand-in for a Xamarin.Forms platform without renderers: PlatformServices, main-thread queue, timers, ticker, system resources, alerts.
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Acr.UserDialogs;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms.Stubs
{
    public class FormsPlatform : IPlatformServices, ISystemResourcesProvider
    {
        static readonly BlockingCollection<Action> queue = new BlockingCollection<Action>();
        static int mainThread;
        static readonly string[] pluginAssemblies = { "MR.Gestures", "FFImageLoading.Forms", "MediaManager.Forms", "ZXing.Net.Mobile.Forms", "Plugin.HtmlLabel" };

        /// <summary>Makes the calling thread the main thread and sets up what Xamarin.Forms asks of a platform.</summary>
        public static void Init()
        {
            mainThread = Environment.CurrentManagedThreadId;
            SynchronizationContext.SetSynchronizationContext(new MainContext());
            var p = new FormsPlatform();
            Device.PlatformServices = p;
            Device.SetIdiom(TargetIdiom.Phone);
            Device.Info = new Info();
            Ticker.SetDefault(new InstantTicker());
            DependencyService.RegisterSingleton<ISystemResourcesProvider>(p);
            // the XAML names the plug-in assemblies whose stand-ins live in this one
            AppDomain.CurrentDomain.AssemblyResolve += (s, e) => pluginAssemblies.Contains(new AssemblyName(e.Name).Name) ? typeof(FormsPlatform).Assembly : null;
            MessagingCenter.Subscribe<Page, AlertArguments>(p, Page.AlertSignalName, async (s, a) =>
                a.SetResult(await UserDialogs.Show("alert", a.Title, a.Message, new[] { a.Accept, a.Cancel }.Where(b => b != null).ToArray()).Result == a.Accept));
            MessagingCenter.Subscribe<Page, ActionSheetArguments>(p, Page.ActionSheetSignalName, async (s, a) =>
                a.SetResult(await UserDialogs.Show("actionsheet", a.Title, null, a.Buttons.Concat(new[] { a.Destruction, a.Cancel }).Where(b => b != null).ToArray()).Result));
            MessagingCenter.Subscribe<Page, PromptArguments>(p, Page.PromptSignalName, async (s, a) =>
            {
                string r = await UserDialogs.Show("prompt", a.Title, a.Message, new[] { a.Accept, a.Cancel }).Result;
                a.SetResult(r == a.Cancel ? null : r == a.Accept ? a.InitialValue : r);
            });
        }

        /// <summary>Runs queued main-thread work until none has come for idleMs (and no loading or progress indicator shows, up to 20 s).</summary>
        public static void RunUntilIdle(int idleMs = 300)
        {
            var start = DateTime.Now;
            while (true)
            {
                if (queue.TryTake(out var a, idleMs)) { a(); continue; }
                if (UserDialogs.Loading_ == null && !UserDialogs.Open.Any(d => d.Kind == "progress") || (DateTime.Now - start).TotalSeconds > 20) return;
            }
        }

        public static void RunOnce(int waitMs) { if (queue.TryTake(out var a, waitMs)) a(); }

        class MainContext : SynchronizationContext
        {
            public override void Post(SendOrPostCallback d, object state) => queue.Add(() => d(state));
            public override void Send(SendOrPostCallback d, object state)
            {
                if (Environment.CurrentManagedThreadId == mainThread) { d(state); return; }
                using var done = new ManualResetEventSlim();
                queue.Add(() => { try { d(state); } finally { done.Set(); } });
                done.Wait();
            }
        }

        class InstantTicker : Ticker
        {
            bool on;
            protected override void EnableTimer() { on = true; queue.Add(Tick); }
            protected override void DisableTimer() => on = false;
            void Tick() { if (!on) return; SendSignals(1000); if (on) queue.Add(Tick); }
        }

        /// <summary>The app's isolated storage (image cache): a folder in the data folder.</summary>
        class Store : IIsolatedStorageFile
        {
            static string P(string path) => System.IO.Path.Combine(DataFolder.Ensure(), "isolated", path);
            public Task CreateDirectoryAsync(string path) { Directory.CreateDirectory(P(path)); return Task.CompletedTask; }
            public Task<bool> GetDirectoryExistsAsync(string path) => Task.FromResult(Directory.Exists(P(path)));
            public Task<bool> GetFileExistsAsync(string path) => Task.FromResult(File.Exists(P(path)));
            public Task<DateTimeOffset> GetLastWriteTimeAsync(string path) => Task.FromResult<DateTimeOffset>(File.GetLastWriteTimeUtc(P(path)));
            public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access) => OpenFileAsync(path, mode, access, FileShare.Read);
            public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access, FileShare share)
            {
                Directory.CreateDirectory(System.IO.Path.GetDirectoryName(P(path)));
                return Task.FromResult<Stream>(new FileStream(P(path), mode, access, share));
            }
        }

        class Info : DeviceInfo
        {
            public override Size PixelScreenSize => new Size(720, 1280);
            public override Size ScaledScreenSize => new Size(360, 640);
            public override double ScalingFactor => 2;
        }

        public bool IsInvokeRequired => Environment.CurrentManagedThreadId != mainThread;
        public OSAppTheme RequestedTheme => OSAppTheme.Light;
        public string RuntimePlatform => Device.Android;
        public void BeginInvokeOnMainThread(Action action) => queue.Add(action);
        public Ticker CreateTicker() => new InstantTicker();
        public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();
        public string GetHash(string input) => GetMD5Hash(input);
        public string GetMD5Hash(string input) => Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(input))).ToLowerInvariant();
        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes) =>
            size switch { NamedSize.Micro => 10, NamedSize.Small => 12, NamedSize.Large => 20, NamedSize.Title => 24, _ => 14 };
        public Color GetNamedColor(string name) => Color.Default;
        public async Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken) =>
            uri.IsFile ? File.OpenRead(uri.LocalPath) : await new HttpClient().GetStreamAsync(uri, cancellationToken);
        public IIsolatedStorageFile GetUserStoreForApplication() => new Store();
        public void OpenUriAction(Uri uri) => UserDialogs.Print("[open] " + uri);
        public void StartTimer(TimeSpan interval, Func<bool> callback)
        {
            Timer t = null;
            t = new Timer(_ => queue.Add(() => { if (callback()) t.Change(interval, Timeout.InfiniteTimeSpan); else t.Dispose(); }), null, interval, Timeout.InfiniteTimeSpan);
        }
        public void QuitApplication() => Environment.Exit(0);
        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) =>
            new SizeRequest(new Size(Math.Min(200, Math.Max(0, widthConstraint)), 40));
        public IResourceDictionary GetSystemResources() => new ResourceDictionary();
    }
}
