// stand-in for the Xamarin.Forms platform: Device.PlatformServices and the setup Forms.Init would do
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace FormsStandIn
{
    /// <summary>What a platform project's Forms.Init gives: services for Device, system resources, idiom, flags.</summary>
    public class FormsPlatform : IPlatformServices
    {
        static FormsPlatform _instance;
        /// <summary>Uris the app asked the device to open (Device.OpenUri).</summary>
        public static readonly List<Uri> OpenedUris = new List<Uri>();

        public string RuntimePlatform { get; }
        /// <summary>Folder of the application store (Application.Properties, caches).</summary>
        public string DataFolder { get; }

        FormsPlatform(string platform, string dataFolder)
        {
            RuntimePlatform = platform;
            DataFolder = dataFolder;
        }

        /// <summary>Sets up Xamarin.Forms to run headless; call once before the Application is made.</summary>
        public static void Init(string platform = null, string dataFolder = null)
        {
            if (_instance != null) return;
            _instance = new FormsPlatform(platform ?? Device.Android,
                dataFolder ?? Path.Combine(Path.GetTempPath(), "forms-standin"));
            Device.PlatformServices = _instance;
            Device.Info = new ScreenInfo();
            Device.SetIdiom(TargetIdiom.Phone);
            Device.SetFlags(new string[0]);
            DependencyService.Register<ISystemResourcesProvider, SystemResources>();
            Dialogs.Reset();
        }

        public bool IsInvokeRequired => !UiLoop.Instance.OnLoop;
        public OSAppTheme RequestedTheme => OSAppTheme.Light;
        public void BeginInvokeOnMainThread(Action action) => UiLoop.Instance.Post(_ => action(), null);
        public void StartTimer(TimeSpan interval, Func<bool> callback) => UiLoop.Instance.StartTimer(interval, callback);
        public Ticker CreateTicker() => new LoopTicker();
        public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();
        public string GetHash(string input) => GetMD5Hash(input);

        public string GetMD5Hash(string input)
        {
            using (var md5 = MD5.Create())
                return BitConverter.ToString(md5.ComputeHash(Encoding.UTF8.GetBytes(input))).Replace("-", "").ToLowerInvariant();
        }

        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes)
        {
            switch (size)
            {
                case NamedSize.Micro: return 10;
                case NamedSize.Small: case NamedSize.Caption: return 12;
                case NamedSize.Medium: return 16;
                case NamedSize.Large: return 22;
                case NamedSize.Title: return 24;
                case NamedSize.Subtitle: case NamedSize.Body: return 16;
                default: return 14;
            }
        }

        public Color GetNamedColor(string name) => Color.Default;
        public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken) => new HttpClient().GetStreamAsync(uri);
        public IIsolatedStorageFile GetUserStoreForApplication() => new Store(DataFolder);

        public void OpenUriAction(Uri uri)
        {
            lock (OpenedUris) OpenedUris.Add(uri);
        }

        public void QuitApplication() { }
        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) => new SizeRequest(new Size(100, 40));

        class ScreenInfo : DeviceInfo
        {
            public override Size PixelScreenSize => new Size(1080, 1920);
            public override Size ScaledScreenSize => new Size(360, 640);
            public override double ScalingFactor => 3;
        }

        class SystemResources : ISystemResourcesProvider
        {
            public IResourceDictionary GetSystemResources() => new ResourceDictionary();
        }

        /// <summary>Animation ticks from a loop timer.</summary>
        class LoopTicker : Ticker
        {
            bool _on;
            protected override void EnableTimer()
            {
                if (_on) return;
                _on = true;
                UiLoop.Instance.StartTimer(TimeSpan.FromMilliseconds(16), () => { if (_on) SendSignals(); return _on; });
            }
            protected override void DisableTimer() => _on = false;
        }

        class Store : IIsolatedStorageFile
        {
            readonly string _root;
            public Store(string root) { _root = root; Directory.CreateDirectory(root); }
            string P(string path) => Path.Combine(_root, path);
            public Task CreateDirectoryAsync(string path) { Directory.CreateDirectory(P(path)); return Task.CompletedTask; }
            public Task<bool> GetDirectoryExistsAsync(string path) => Task.FromResult(Directory.Exists(P(path)));
            public Task<bool> GetFileExistsAsync(string path) => Task.FromResult(File.Exists(P(path)));
            public Task<DateTimeOffset> GetLastWriteTimeAsync(string path) => Task.FromResult(new DateTimeOffset(File.GetLastWriteTimeUtc(P(path))));
            public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access) => OpenFileAsync(path, mode, access, FileShare.Read);
            public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access, FileShare share) =>
                Task.FromResult<Stream>(new FileStream(P(path), mode, access, share));
        }
    }
}
