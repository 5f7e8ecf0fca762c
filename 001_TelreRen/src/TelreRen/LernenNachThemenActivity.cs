/*
 * Builds the learn-by-topic list. OnResume reads the chosen question filter from the "settings"
 * preferences and adds a filter row. For each selected class it then adds a header and one row per
 * topic, showing the count that matches the filter, and only rows with a count above zero open
 * FrageActivity. OnResume then checks a pending-sync flag and, depending on the stored connection
 * type and the current network, runs Sync.StartSyncProcess on a pool thread behind a progress
 * dialog. The worker reports back through SetSyncProgressText and RunOnUiThread, while
 * OnListItemClick maps list positions, shifted by the header view, to the rows' actions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Security;
using System.Threading;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Net;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using HockeyApp.Android;
using BribeVo;
using TelreRen.MyList.MyAdapter;
using TelreRen.MyList.MyView;
using MyView = TelreRen.MyList.MyView;

namespace TelreRen
{
    [Activity(Label = "Lernen nach Themen", ScreenOrientation = ScreenOrientation.Portrait, Theme = "@android:style/Theme.NoTitleBar", ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize)]
    public class LernenNachThemenActivity : ListActivity, SyncProgress
    {
        /// <summary>
        /// Created only when a sync starts; SetSyncProgressText and the worker's UI callbacks use
        /// it, so it has to be assigned before the work item is queued, as OnResume does.
        /// </summary>
        ProgressDialog progressdialog = null;
        /// <summary>
        /// Read from preferences on each resume, together with the guid below, and passed to
        /// Sync.StartSyncProcess.
        /// </summary>
        bool fahrschulmodus = false;
        string fahrschulmodusguid = "";

        protected override void OnDestroy()
        {
            // wichtig: Sonst schmiert der Programm bei Gerätewechsel ab
            base.OnDestroy();
            // Releasing the rows also releases their click lambdas, which capture this activity.
            data = null;
            GC.Collect();
        }

        /// <summary>
        /// Callback of the SyncProgress interface, invoked from the sync worker thread; the update
        /// is posted to the UI thread and the text is translated before it is shown.
        /// </summary>
        public void SetSyncProgressText(string text)
        {
            RunOnUiThread(() => ((AlertDialog)progressdialog).SetMessage(Tools.get_translation(text)));
        }


        /// <summary>
        /// Rows in display order; list position p maps to data[p - 1] because the inflated header
        /// view takes position 0.
        /// </summary>
        private List<MyView.MyGenericView> data;
        
        protected override void OnResume()
        {
            base.OnResume();

            try
            {
                // The layout is set here rather than in OnCreate, so each resume starts from the
                // help layout before header, footer and adapter are attached.
                SetContentView(Resource.Layout.help);

                // Database paths must be set before the DBController queries below.
                BribeVo.DBController.SetupDatabasePaths(ApplicationContext.FilesDir + "/fenvizaschueler.sqlite", ApplicationContext.FilesDir + "/Katalog_042018v2.sqlite");
                var pref = GetSharedPreferences("settings", FileCreationMode.Private);
                var chosenfilter = pref.GetString("chosenfilter", "FilterAlleFragen");
                // Only classes whose IsSelected is nonzero produce a header and topic rows.
                var AngewaehlteKlassen = DBController.GetSelectedClassesFaster(true).Where(x => x.IsSelected != 0);
                data = new List<MyView.MyGenericView>();

                // The filter row comes first, at data[0] and list position 1; coming back from
                // ChooseFilterActivity runs OnResume again, which rebuilds the list with the new
                // filter.
                MyView.MyLeftTextAndRightTextWithArrowItem classtrain = new MyView.MyLeftTextAndRightTextWithArrowItem(Tools.get_translation("Fragenfilter"), Tools.get_translation(chosenfilter), () => StartActivity(typeof(ChooseFilterActivity)));
                data.Add(classtrain);

                foreach (var klasse in AngewaehlteKlassen)
                {
                    // Klassen-Titel
                    var head = new MyView.MyPlainHeaderItem(klasse.Name);
                    data.Add(head);

                    for (var i = 0; i < klasse.Themen.Count; i++)
                    {
                        var thema = klasse.Themen[i];

                        // Any filter value other than the three known ones leaves the count at 0,
                        // which turns every topic into an inactive row. Example: with
                        // FilterFalscheFragen and a topic holding 3 wrong answers, the row shows 3
                        // and opens the topic.
                        float anzahl = 0;
                        if (chosenfilter == "FilterAlleFragen") anzahl = thema.AnzFragen;
                        else if (chosenfilter == "FilterUnbeantworteteFragen") anzahl = thema.AnzUnbeantwortete;
                        else if (chosenfilter == "FilterFalscheFragen") anzahl = thema.AnzFalscheAntworten;

                        // The click lambda captures these per-iteration locals, so each row opens
                        // its own topic with its own title.
                        var showthemaintitle = thema.Bezeichnung;
                        var themaid = thema.ID;
                        if (anzahl > 0)
                        {
                            // The first argument is true here and false for empty topics; the
                            // label joins the sort number and name, so sort number 3 gives "3. "
                            // followed by the name.
                            var schule = new MyView.MyTextSubTitleTextArrowItem(true, thema.Sortierung + ". " + thema.Bezeichnung, anzahl.ToString(), thema.UIFarbe, () =>
                            {
                                Intent i2 = new Intent(this, typeof(FrageActivity));
                                i2.PutExtra("themaID", themaid);
                                i2.PutExtra("showthemaintitle", showthemaintitle);
                                // ClearTop closes activities above an existing FrageActivity in
                                // the task instead of stacking another question screen.
                                i2.AddFlags(ActivityFlags.ClearTop);
                                StartActivity(i2);
                            }, false, false, false);
                            data.Add(schule);
                        }
                        else
                        {
                            // Topics with no matching questions still get a row, but its action
                            // does nothing.
                            var schule = new MyView.MyTextSubTitleTextArrowItem(false, thema.Sortierung + ". " + thema.Bezeichnung, anzahl.ToString(), thema.UIFarbe, () => { }, false, false, false);
                            data.Add(schule);
                        }
                    }
                }

                // Footer & Header
                LinearLayout header2 = (LinearLayout)this.LayoutInflater.Inflate(Resource.Layout.EmptyHeader, null);
                TextView title2 = header2.FindViewById<TextView>(Resource.Id.TextView01);
                title2.Text = Tools.get_translation("Lernen nach Themen");
                LinearLayout header = (LinearLayout)this.LayoutInflater.Inflate(Resource.Layout.ListFooter, null);

                // The header takes list position 0 and the footer follows the last row;
                // OnListItemClick relies on this offset.
                ListView.AddHeaderView(header2);
                ListView.AddFooterView(header);

                ListAdapter = new MyStaticGenericAdapter<MyView.MyGenericView>(false, this, data);
            }
            catch (Exception ex)
            {
                // A failure while building the list is reported, and the sync check in the next
                // block still runs.
                DalviNixApplication.SendException(ex, "LernenNachThemenActivity", this, "Unbekannter Fehler. Der Vorgang konnte nicht ausgeführt werden", true);
            }
            try
            {

                // Paths are set again so the sync block does not depend on the first try block
                // having reached that point.
                BribeVo.DBController.SetupDatabasePaths(ApplicationContext.FilesDir + "/fenvizaschueler.sqlite", ApplicationContext.FilesDir + "/Katalog_042018v2.sqlite");
                ListView.InvalidateViews();

                var pref = GetSharedPreferences("settings", FileCreationMode.Private);
                // A true sync_frage marks a pending sync; it is cleared before syncing starts, so
                // a failed sync is not retried on the next resume unless the flag is set again.
                bool offlinemode = pref.GetBoolean("sync_frage", false);
                fahrschulmodus = pref.GetBoolean("fahrschulmodus", false);
                fahrschulmodusguid = pref.GetString("fahrschulmodusguid", "");
                // The non-short-circuit & evaluates isOnline() even when no sync is pending.
                if (isOnline() & offlinemode)
                {
                    ISharedPreferencesEditor editor = pref.Edit();
                    editor.PutBoolean("sync_frage", false);
                    editor.Commit();

                    // connectiontyp 2 syncs only over Wi-Fi and 3 over any network; other values
                    // skip the sync, although the flag has already been cleared.
                    var ct = pref.GetInt("connectiontyp", 0);
                    if (ct == 2 || ct == 3)
                    {

                        // Server certificates are accepted only when validation reports no SSL
                        // policy errors; the handler is process-wide for ServicePointManager
                        // connections.
                        System.Net.ServicePointManager.ServerCertificateValidationCallback = (a, b, c, d) => { return d == SslPolicyErrors.None; };

                        var cm1 = (ConnectivityManager)ApplicationContext.GetSystemService(Context.ConnectivityService);
                        var netInfo = cm1.ActiveNetworkInfo;
                        // isOnline confirmed an active network just before, so netInfo is expected
                        // to be present here.
                        if ((netInfo.Type == ConnectivityType.Wifi && ct == 2) || ct == 3)
                        {
                            progressdialog = ProgressDialog.Show(this, "Synchronisiere", "Synchronisiere Antworten, bitte warten...", true);
                            // The sync runs off the UI thread, and every dialog change inside goes
                            // back through RunOnUiThread.
                            ThreadPool.QueueUserWorkItem((o) =>
                            {
                                // sync - vorgang
                                try
                                {
                                    // A SyncronisationException ends the worker after showing its
                                    // status and message; any other exception is reported after
                                    // closing the dialog.
                                    Sync.StartSyncProcess(this, false, null, null, null, false, fahrschulmodus, fahrschulmodusguid);
                                }
                                catch (SyncronisationException syncexception)
                                {
                                    RunOnUiThread(
                                        () =>
                                        {
                                            progressdialog.Dismiss();
                                            BribeVo.DBController.SetupDatabasePaths(ApplicationContext.FilesDir + "/fenvizaschueler.sqlite", ApplicationContext.FilesDir + "/Katalog_042018v2.sqlite");

                                            var dialog = new Android.App.AlertDialog.Builder(this).Create();
                                            // Status and Nachricht of the sync result become the
                                            // translated title and message.
                                            dialog.SetTitle(Tools.get_translation(syncexception.syncResult.Status));
                                            dialog.SetMessage(Tools.get_translation(syncexception.syncResult.Nachricht));
                                            dialog.SetCancelable(false);
                                            dialog.SetButton2("Ok", (object o2, DialogClickEventArgs args) =>
                                            {

                                            });

                                            dialog.Show();
                                        }

                                    );

                                    return;
                                }
                                catch (Exception ex)
                                {
                                    RunOnUiThread(() =>
                                    {
                                        progressdialog.Dismiss();
                                        DalviNixApplication.SendException(ex, "LernenNachThemenActivity", this, "Unbekannter Fehler. Der Vorgang konnte nicht ausgeführt werden", true);
                                    });
                                    return;
                                }

                                // Reached only when StartSyncProcess returned without throwing.
                                RunOnUiThread(() =>
                                {
                                    progressdialog.Dismiss();
                                    // A student record with a null or empty Fahrschule leads to a
                                    // prompt: Ja opens ZugangsdatenActivity, and Nein just closes
                                    // the dialog.
                                    var s = DBController.GetSchueler();
                                    if (s.Fahrschule == null || s.Fahrschule == "")
                                    {
                                        var d = new Android.App.AlertDialog.Builder(this).Create();
                                        d.SetTitle(Tools.get_translation("Fahrschulzuordnung"));
                                        d.SetMessage(Tools.get_translation("Fahrschulzuordnung2"));
                                        d.SetCancelable(false);
                                        d.SetButton(Tools.get_translation("Ja"), (o2, args) =>
                                        {
                                            StartActivity(typeof(ZugangsdatenActivity));
                                        });
                                        d.SetButton3(Tools.get_translation("Nein"), (o2, args) =>
                                       {

                                       });
                                        d.Show();
                                    }
                                }
                            );
                            });
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                DalviNixApplication.SendException(ex, "LernenNachThemenActivity", this, "Unbekannter Fehler. Der Vorgang konnte nicht ausgeführt werden", true);
            }
        }

        /// <summary>
        /// True when an active network exists and is connected or connecting; missing active
        /// network info yields false.
        /// </summary>
        public bool isOnline()
        {
            var cm = (ConnectivityManager)GetSystemService(Context.ConnectivityService);
            return (cm.ActiveNetworkInfo != null &&
                    cm.ActiveNetworkInfo.IsConnectedOrConnecting);
        }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            // Window features must be requested before content is set, which happens later in
            // OnResume.
            RequestWindowFeature(WindowFeatures.NoTitle);
            Window.SetFlags(WindowManagerFlags.Fullscreen, WindowManagerFlags.Fullscreen);
        }

        protected override void OnListItemClick(ListView l, View v, int position, long id)
        {
            try
            {
                // Position 0 is the header and position data.Count + 1 is the footer, and both are
                // skipped. Example: with 5 rows, position 3 runs data[2].
                if (position > 0 && position <= data.Count)
                {
                    // Only the two row types that carry an action are dispatched; header rows are
                    // ignored, and any exception from an action is swallowed.
                    if (data[position - 1] is MyView.MyTextSubTitleTextArrowItem)
                        ((MyView.MyTextSubTitleTextArrowItem)data[position - 1]).methode();
                    else if (data[position - 1] is MyView.MyLeftTextAndRightTextWithArrowItem)
                        ((MyView.MyLeftTextAndRightTextWithArrowItem)data[position - 1]).methode();
                }
            }
            catch { }
        }
    }
}
