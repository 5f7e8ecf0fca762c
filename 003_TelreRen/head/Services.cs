// the Forms app's head: the platform services the app gets from DependencyService
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net.Http;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using SQLite;
using Xamarin.Forms.Stubs;

namespace TelreRen.Mobile.Forms.Head
{
    /// <summary>The learner database in the data folder, with the catalogue attached as fenvizakatalog.</summary>
    public class SQLiteService : ISQLite
    {
        SQLiteConnection _conn;
        Task<SQLiteAsyncConnection> _async;

        static string DbPath(string name) => Path.Combine(DataFolder.Ensure(), name);

        public SQLiteConnection GetConnection()
        {
            if (_conn == null)
            {
                _conn = new SQLiteConnection(DbPath(DBController.schuelerDBFilename));
                _conn.Execute("ATTACH DATABASE ? AS fenvizakatalog", DbPath(DBController.katalogDBFilename));
            }
            return _conn;
        }

        /// <summary>Callers asking at the same time (at start) all get the one connection, opened and attached once.</summary>
        public Task<SQLiteAsyncConnection> GetAsyncConnection()
        {
            lock (this) return _async ?? (_async = OpenAsyncConnection());
        }

        async Task<SQLiteAsyncConnection> OpenAsyncConnection()
        {
            // without FullMutex sqlite-net locks the shared connection for each call: concurrent syncs' bulk writes
            // (InsertAllAsync, UpdateAllAsync) would otherwise interleave their savepoints and fail
            var c = new SQLiteAsyncConnection(DbPath(DBController.schuelerDBFilename), SQLiteOpenFlags.ReadWrite | SQLiteOpenFlags.Create);
            await c.ExecuteAsync("ATTACH DATABASE ? AS fenvizakatalog", DbPath(DBController.katalogDBFilename));
            return c;
        }

        public void CloseConnection()
        {
            _conn?.Close();
            _conn = null;
        }
    }

    /// <summary>The app's language: one of the thirteen cultures, from the machine's culture at first.</summary>
    public class LocaleService : ILocale
    {
        string _current = new LocaleItemWithBrimeZaLanguageCode { CultureCode = CultureInfo.CurrentUICulture.Name }.CultureCode;

        public string GetCurrent() => _current;

        public void SetLocale()
        {
            var ci = new CultureInfo(_current);
            CultureInfo.DefaultThreadCurrentCulture = CultureInfo.DefaultThreadCurrentUICulture = ci;
            Thread.CurrentThread.CurrentCulture = Thread.CurrentThread.CurrentUICulture = ci;
        }

        public void SetLocale(LocaleItemWithBrimeZaLanguageCode cultureCode)
        {
            _current = cultureCode.CultureCode;
            SetLocale();
        }
    }

    public class AppVersionService : IAppVersion
    {
        static System.Version V => typeof(App).Assembly.GetName().Version;
        public string GetVersion() => V.ToString(3);
        public int GetBuild() => V.Build;
    }

    /// <summary>The backup flag (iOS only) kept per path.</summary>
    public class FileHelperService : IFileHelper
    {
        readonly HashSet<string> _skip = new HashSet<string>();
        public void SetSkipBackupAttribute(string path, bool skipBackup) { lock (_skip) { if (skipBackup) _skip.Add(path); else _skip.Remove(path); } }
        public bool GetSkipBackupAttribute(string path) { lock (_skip) return _skip.Contains(path); }
    }

    public class HttpClientHandlerFactory : IHttpClientHandlerFactory
    {
        public HttpClientHandler GetHttpClientHandler() =>
            new HttpClientHandler { CheckCertificateRevocationList = false, ServerCertificateCustomValidationCallback = null };
    }
}
