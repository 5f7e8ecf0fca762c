using System;
using System.Globalization;
using System.IO;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using SQLite;
using TelreRen.Mobile.Forms.Helpers;
using Xamarin.Forms;
using Xamarin.Forms.Stubs;

namespace TelreRen.Mobile.Forms.Head
{
    /// <summary>
    /// The start a platform project would hold: the app's platform services, the database setup,
    /// then the app on the Forms stand-in, driven by typed commands on stdin.
    /// Data folder: first argument or FORMS_DATA_DIR.
    /// </summary>
    public static class Program
    {
        public static void Main(string[] args)
        {
            if (args.Length > 0) DataFolder.Path = args[0];
            Start();
            Driver.Run(Console.In, Console.Out);
        }

        public static App Start()
        {
            FormsPlatform.Init();
            DependencyService.RegisterSingleton<ISQLite>(new Database());
            DependencyService.RegisterSingleton<ILocale>(new Locale());
            DependencyService.RegisterSingleton<IAppVersion>(new AppVersion());
            DependencyService.RegisterSingleton<IFileHelper>(new FileHelperImpl());
            DependencyService.RegisterSingleton<IHttpClientHandlerFactory>(new HandlerFactory());
            Downloads.Subscribe();
            DBController.SetupDatabase();
            var app = new App();
            app.SendStart();
            return app;
        }
    }

    /// <summary>The learner database in the data folder with the question catalogue attached as fenvizakatalog.</summary>
    class Database : ISQLite
    {
        SQLiteConnection conn;
        Lazy<Task<SQLiteAsyncConnection>> asyncConn;

        public Database() { asyncConn = new Lazy<Task<SQLiteAsyncConnection>>(OpenAsync); }

        static string PathOf(string file) => Path.Combine(DataFolder.Ensure(), file);

        public SQLiteConnection GetConnection()
        {
            if (conn == null)
            {
                conn = new SQLiteConnection(PathOf(DBController.schuelerDBFilename));
                conn.Execute("attach database ? as fenvizakatalog", PathOf(DBController.katalogDBFilename));
            }
            return conn;
        }

        async Task<SQLiteAsyncConnection> OpenAsync()
        {
            var c = new SQLiteAsyncConnection(PathOf(DBController.schuelerDBFilename));
            await c.ExecuteAsync("attach database ? as fenvizakatalog", PathOf(DBController.katalogDBFilename));
            return c;
        }

        public Task<SQLiteAsyncConnection> GetAsyncConnection() => asyncConn.Value;

        public void CloseConnection()
        {
            conn?.Close();
            conn = null;
        }
    }

    class Locale : ILocale
    {
        string current;

        public string GetCurrent() => current ?? (CultureInfo.CurrentUICulture.Name is { Length: > 0 } n ? n : "de-DE");

        public void SetLocale()
        {
            var c = new CultureInfo(GetCurrent());
            CultureInfo.DefaultThreadCurrentCulture = CultureInfo.DefaultThreadCurrentUICulture = CultureInfo.CurrentCulture = CultureInfo.CurrentUICulture = c;
        }

        public void SetLocale(LocaleItemWithBrimeZaLanguageCode item)
        {
            current = item.CultureCode;
            SetLocale();
        }
    }

    class AppVersion : IAppVersion
    {
        static System.Version V => typeof(App).Assembly.GetName().Version;
        public string GetVersion() => $"{V.Major}.{V.Minor}";
        public int GetBuild() => V.Build;
    }

    /// <summary>There is no cloud backup to exclude files from here.</summary>
    class FileHelperImpl : IFileHelper
    {
        public void SetSkipBackupAttribute(string path, bool skipBackup) { }
        public bool GetSkipBackupAttribute(string path) => false;
    }

    class HandlerFactory : IHttpClientHandlerFactory
    {
        public HttpClientHandler GetHttpClientHandler() => new HttpClientHandler();
    }

    /// <summary>The platform side of DownloadHelper's messages: download, then unzip, then report.</summary>
    static class Downloads
    {
        static CancellationTokenSource cts;

        public static void Subscribe()
        {
            MessagingCenter.Subscribe<DownloadAndUnzipMessage>(typeof(Downloads), "DownloadAndUnzip", async m =>
            {
                cts = new CancellationTokenSource();
                try
                {
                    await new DownloadHelper().DownloadFilesTask(cts.Token);
                    cts.Token.ThrowIfCancellationRequested();
                    await new UnzipHelper().UnzipFilesTask(cts.Token);
                    cts.Token.ThrowIfCancellationRequested();
                    MessagingCenter.Send(new DownloadFinishedMessage(), "DownloadAndUnzipFinished");
                }
                catch (OperationCanceledException)
                {
                    MessagingCenter.Send(new CancelledMessage(), "DownloadCancelled");
                }
            });
            MessagingCenter.Subscribe<CancelDownloadMessage>(typeof(Downloads), "CancelDownloadAndUnzip", m => cts?.Cancel());
        }
    }
}
