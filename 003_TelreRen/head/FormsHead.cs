// the Forms app's head: databases, services and the download handler set up, then App started on the Forms platform stand-in
using System;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading;
using FormsStandIn;
using TelreRen.Mobile.Forms.Helpers;
using Xamarin.Forms;
using Xamarin.Forms.Stubs;

namespace TelreRen.Mobile.Forms.Head
{
    public static class FormsHead
    {
        static CancellationTokenSource _download;

        /// <summary>Starts the app on the stand-in with its data in <paramref name="dataFolder"/> (else FORMS_DATA_DIR).</summary>
        public static FormsDriver Start(string dataFolder = null)
        {
            if (dataFolder != null) DataFolder.Path = dataFolder;
            // the XAML names each plug-in's own assembly; their stand-ins live in one (stubs/Forms)
            var plugins = typeof(DataFolder).Assembly;
            AppDomain.CurrentDomain.AssemblyResolve += (s, e) =>
                plugins.GetTypes().Any(t => t.Namespace == new AssemblyName(e.Name).Name) ? plugins : null;
            FormsPlatform.Init(Device.Android, DataFolder.Ensure());
            DependencyService.Register<ISQLite, SQLiteService>();
            DependencyService.Register<ILocale, LocaleService>();
            DependencyService.Register<IAppVersion, AppVersionService>();
            DependencyService.Register<IFileHelper, FileHelperService>();
            DependencyService.Register<IHttpClientHandlerFactory, HttpClientHandlerFactory>();
            Acr.UserDialogs.UserDialogs.Print = ShowAcrDialog;
            FormsDriver.OffScreen = e => e is ContentViews.FrageView f && f.Parent is ContentPages.PageScrollerControl && f.PageIndex != 0;
            // the learner is reloaded from this data folder before SetupDatabase reads it, so the databases are copied first
            DBController.CopyDatabaseFiles().Wait();
            Schueler.Instance.Reset();
            DBController.SetupDatabase();
            return FormsDriver.Start(() =>
            {
                MessagingCenter.Subscribe<DownloadAndUnzipMessage>(typeof(FormsHead), "DownloadAndUnzip", m => DownloadAndUnzip());
                MessagingCenter.Subscribe<CancelDownloadMessage>(typeof(FormsHead), "CancelDownloadAndUnzip", m => _download?.Cancel());
                return new App();
            }, Device.Android, DataFolder.Path);
        }

        /// <summary>The platform's download service: fetches and unpacks the packages, then reports finished or cancelled.</summary>
        static async void DownloadAndUnzip()
        {
            var cts = _download = new CancellationTokenSource();
            try
            {
                await new DownloadHelper().DownloadFilesTask(cts.Token);
                await new UnzipHelper().UnzipFilesTask(cts.Token);
                Device.BeginInvokeOnMainThread(() => MessagingCenter.Send(new DownloadFinishedMessage(), "DownloadAndUnzipFinished"));
            }
            catch (Exception e)
            {
                Dialogs.Note("download stopped: " + e.Message);
                Device.BeginInvokeOnMainThread(() => MessagingCenter.Send(new CancelledMessage(), "DownloadCancelled"));
            }
        }

        /// <summary>Hands each dialog of the Acr.UserDialogs stand-in to the driver's dialogs.</summary>
        static void ShowAcrDialog(string text)
        {
            Acr.UserDialogs.Dialog[] open;
            lock (Acr.UserDialogs.UserDialogs.Open) open = Acr.UserDialogs.UserDialogs.Open.ToArray();
            var shown = open.Where(d => d.Buttons.Length > 0 && !AcrDialog.Known(d)).ToList();
            if (shown.Count == 0) Dialogs.Note(text);
            foreach (var d in shown) Dialogs.Open(new AcrDialog(d));
        }

        class AcrDialog : Dialog
        {
            static readonly ConditionalWeakTable<Acr.UserDialogs.Dialog, AcrDialog> _all = new ConditionalWeakTable<Acr.UserDialogs.Dialog, AcrDialog>();
            readonly Acr.UserDialogs.Dialog _d;

            public AcrDialog(Acr.UserDialogs.Dialog d)
            {
                _d = d;
                _all.Add(d, this);
                Buttons = d.Buttons.ToList();
                CancelButton = d.Buttons.Last();
                if (d.Kind == "prompt") Input = "";
                Answer = (pressed, input) => Acr.UserDialogs.UserDialogs.Answer(d.Kind == "prompt" && pressed == d.Buttons[0] ? input : pressed, d);
            }

            public static bool Known(Acr.UserDialogs.Dialog d) => _all.TryGetValue(d, out _);
            public override bool Closed { get { lock (Acr.UserDialogs.UserDialogs.Open) return !Acr.UserDialogs.UserDialogs.Open.Contains(_d); } }
            public override bool Waits => _d.Kind != "progress";
            public override string ToString() => "dialog: " + _d;
        }
    }
}
