/*
 * Shows the five Lernkartei boxes with their question counts and each box's share of all questions
 * in the classes. OnCreate sets the database paths, adds the title header and creates the row list
 * once, and OnResume clears and refills that list every time. Before refilling, OnResume may run a
 * pending sync on a pool thread, gated by preferences and network type. Each box row opens
 * FrageActivity with a thematyp of kasten1 to kasten5 when the box holds questions.
 * Sync.StartSyncProcess reports progress through SetSyncProgressText, and OnListItemClick runs the
 * action of the tapped row, shifted by one for the header.
 */
using System;
using System.Collections.Generic;
using System.Net;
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
using BribeVo;
using TelreRen.MyList.MyAdapter;
using TelreRen.MyList.MyView;
using System.Linq;
using MyView = TelreRen.MyList.MyView;

namespace TelreRen
{
    [Activity(Label = "LernkarteiActivity", ScreenOrientation = ScreenOrientation.Portrait, Theme = "@android:style/Theme.NoTitleBar", ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize)]
    public class LernkarteiActivity : ListActivity, SyncProgress
    {
        /// <summary>
        /// Holds the five box rows in order. It is created in OnCreate, so the Clear in OnResume
        /// relies on OnCreate having run first, which the activity lifecycle ensures.
        /// </summary>
        private List<MyLernkarteiItem> data = null;
        /// <summary>
        /// Assigned right before the sync work item is queued; both the progress callback and the
        /// worker's dismiss calls use it.
        /// </summary>
        ProgressDialog progressdialog = null;
        bool fahrschulmodus = false;
        string fahrschulmodusguid = "";

        /// <summary>
        /// Called by the sync process from its worker thread; posts the translated text to the
        /// progress dialog on the UI thread.
        /// </summary>
        public void SetSyncProgressText(string text)
        {
            RunOnUiThread(() => ((AlertDialog)progressdialog).SetMessage(Tools.get_translation(text)));
        }

        protected override void OnListItemClick(ListView l, View v, int position, long id)
        {
            try
            {
                // The header from OnCreate occupies position 0, so position p runs data[p - 1],
                // and positions past the rows are ignored. Example: tapping Box 3 gives position 3
                // and data[2].
                if (position > 0 && position <= data.Count)
                {
                    data[position - 1].methode();
                }
            }
            catch (Exception ex)
            {
                // Exceptions from a row's action are reported under this activity's name.
                DalviNixApplication.SendException(ex, "LernkarteiActivity", this, "Unbekannter Fehler. Der Vorgang konnte nicht ausgeführt werden", true);
            }
        }

        public bool isOnline()
        {
            var cm = (ConnectivityManager)GetSystemService(Context.ConnectivityService);
            // False when no active network exists; otherwise the network's connected-or-connecting
            // state.
            return (cm.ActiveNetworkInfo != null && cm.ActiveNetworkInfo.IsConnectedOrConnecting);
        }

        protected override void OnResume()
        {
            base.OnResume();
            // Rows are rebuilt from scratch on every resume, so the counts are re-read from the
            // database each time the screen returns.
            data.Clear();

            // Paths must be set before the sync and the box queries below use DBController.
            BribeVo.DBController.SetupDatabasePaths(ApplicationContext.FilesDir + "/fenvizaschueler.sqlite", ApplicationContext.FilesDir + "/Katalog_042018v2.sqlite");

            try
            {
                var pref = GetSharedPreferences("settings", FileCreationMode.Private);
                // A true sync_frage marks a pending sync; it is cleared before the connection type
                // is checked, so one set flag triggers at most one attempt.
                bool offlinemode = pref.GetBoolean("sync_frage", false);
                // Both operands of & are evaluated, so the network check runs even without a
                // pending sync.
                if (isOnline() & offlinemode)
                {
                    ISharedPreferencesEditor editor = pref.Edit();
                    editor.PutBoolean("sync_frage", false);
                    editor.Commit();

                    // 2 means sync only on Wi-Fi and 3 on any network; any other value skips
                    // syncing.
                    var ct = pref.GetInt("connectiontyp", 0);
                    if (ct == 2 || ct == 3)
                    {

                        // Sets a process-wide certificate check that accepts a server only when no
                        // SSL policy errors are reported.
                        System.Net.ServicePointManager.ServerCertificateValidationCallback = (a, b, c, d) => { return d == SslPolicyErrors.None; };

                        var cm1 = (ConnectivityManager)ApplicationContext.GetSystemService(Context.ConnectivityService);
                        var netInfo = cm1.ActiveNetworkInfo;
                        // netInfo comes from the same active network that isOnline just found.
                        if ((netInfo.Type == ConnectivityType.Wifi && ct == 2) || ct == 3)
                        {
                            progressdialog = ProgressDialog.Show(this, "Synchronisiere", "Synchronisiere Antworten, bitte warten...", true);
                            // The sync itself runs on a thread-pool thread, and UI work is posted
                            // back with RunOnUiThread.
                            ThreadPool.QueueUserWorkItem((o) =>
                            {
                                // sync - vorgang
                                try
                                {
                                    Sync.StartSyncProcess(this, false, null, null, null, false, fahrschulmodus, fahrschulmodusguid);
                                }
                                catch (SyncronisationException syncexception)
                                {
                                    RunOnUiThread(
                                        () =>
                                        {
                                            ((Dialog)progressdialog).Dismiss();
                                            // Database paths are set again after the failed sync,
                                            // before the error dialog is built.
                                            BribeVo.DBController.SetupDatabasePaths(ApplicationContext.FilesDir + "/fenvizaschueler.sqlite", ApplicationContext.FilesDir + "/Katalog_042018v2.sqlite");

                                            var dialog = new Android.App.AlertDialog.Builder(this).Create();
                                            // Status and Nachricht of the sync result become the
                                            // translated title and message.
                                            dialog.SetTitle(Tools.get_translation(syncexception.syncResult.Status));
                                            dialog.SetMessage(Tools.get_translation(syncexception.syncResult.Nachricht));
                                            dialog.SetCancelable(false);
                                            dialog.SetButton2("Ok", (object o2, DialogClickEventArgs args) =>
                                            {
                                                dialog.Dismiss();
                                            });

                                            dialog.Show();
                                        }

                                    );

                                    // Ends the worker so the success steps below do not run after
                                    // a sync error.
                                    return;
                                }

                                // Reached only after StartSyncProcess returned normally; the
                                // dismiss and the follow-up check are posted as two UI tasks that
                                // run in that order.
                                RunOnUiThread(() => ((Dialog)progressdialog).Dismiss());

                                RunOnUiThread(() =>
                                {
                                    var s = DBController.GetSchueler();
                                    // A student without a Fahrschule is asked about access data:
                                    // Ja opens ZugangsdatenActivity, and Nein closes the dialog.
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
                            }
                        );
                    }
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors from the sync setup are reported, and the box list is still built
                // afterwards.
                DalviNixApplication.SendException(ex, "LernenNachThemenActivity", this, "Unbekannter Fehler. Der Vorgang konnte nicht ausgeführt werden", true);
            }

            // The code below indexes five boxes, kaesten[0] to kaesten[4], in box order.
            var kaesten = DBController.GetKaesten();

            // Denominator for every box's percentage.
            int AnzahlFragensMitAntwortLernkarteienGesamt = DBController.GetAnzahlFragenInKlassen();

            // The percent is the box's share of the total, truncated to int: 30 questions out of
            // 120 gives 30 / 120 * 100 = 25. Any exception in the computation leaves the value at
            // 0.
            int procent = 0;
            try
            {
                procent = (int)((float)kaesten[0].AnzahlFragen / (float)AnzahlFragensMitAntwortLernkarteienGesamt * 100f);
            }
            catch { procent = 0; }
            int procent2 = 0;
            try
            {
                procent2 = (int)((float)kaesten[1].AnzahlFragen / (float)AnzahlFragensMitAntwortLernkarteienGesamt * 100f);
            }
            catch { procent2 = 0; }
            int procent3 = 0;
            try
            {
                procent3 = (int)((float)kaesten[2].AnzahlFragen / (float)AnzahlFragensMitAntwortLernkarteienGesamt * 100f);
            }
            catch { procent3 = 0; }
            int procent4 = 0;
            try
            {
                procent4 = (int)((float)kaesten[3].AnzahlFragen / (float)AnzahlFragensMitAntwortLernkarteienGesamt * 100f);
            }
            catch { procent4 = 0; }
            int procent5 = 0;
            try
            {
                procent5 = (int)((float)kaesten[4].AnzahlFragen / (float)AnzahlFragensMitAntwortLernkarteienGesamt * 100f);
            }
            catch { procent5 = 0; }

            // Each row gets a title, a count text such as "12" plus the translated word Fragen,
            // the percent, three per-box numbers, an action, the context and an enabled flag that
            // is true only when the box holds questions.
            data.Add(new MyView.MyLernkarteiItem("Box 1", kaesten[0].AnzahlFragen.ToString() + " " + Tools.get_translation("Fragen"), procent, 238, 103, 89, () =>
            {
                // The action checks the count again, so tapping an empty box does nothing.
                if (kaesten[0].AnzahlFragen > 0)
                {
                    Intent i = new Intent(this, typeof(FrageActivity));
                    // FrageActivity learns which box to show from the thematyp extra, from kasten1
                    // here through kasten5 for Box 5.
                    i.PutExtra("thematyp", "kasten1");
                    StartActivity(i);
                }
            }, BaseContext, kaesten[0].AnzahlFragen > 0));


            data.Add(new MyView.MyLernkarteiItem("Box 2", kaesten[1].AnzahlFragen.ToString() + " " + Tools.get_translation("Fragen"), procent2, 245, 167, 105, () =>
            {
                if (kaesten[1].AnzahlFragen > 0)
                {
                    Intent i = new Intent(this, typeof(FrageActivity));
                    i.PutExtra("thematyp", "kasten2");
                    StartActivity(i);
                }
            }, BaseContext, kaesten[1].AnzahlFragen > 0));

            data.Add(new MyView.MyLernkarteiItem("Box 3", kaesten[2].AnzahlFragen.ToString() + " " + Tools.get_translation("Fragen"), procent3, 248, 219, 120, () =>
            {
                if (kaesten[2].AnzahlFragen > 0)
                {
                    Intent i = new Intent(this, typeof(FrageActivity));
                    i.PutExtra("thematyp", "kasten3");
                    StartActivity(i);
                }
            }, BaseContext, kaesten[2].AnzahlFragen > 0));

            data.Add(new MyView.MyLernkarteiItem("Box 4", kaesten[3].AnzahlFragen.ToString() + " " + Tools.get_translation("Fragen"), procent4, 196, 208, 114, () =>
            {
                if (kaesten[3].AnzahlFragen > 0)
                {
                    Intent i = new Intent(this, typeof(FrageActivity));
                    i.PutExtra("thematyp", "kasten4");
                    StartActivity(i);
                }
            }, BaseContext, kaesten[3].AnzahlFragen > 0));

            data.Add(new MyView.MyLernkarteiItem("Box 5", kaesten[4].AnzahlFragen.ToString() + " " + Tools.get_translation("Fragen"), procent5, 93, 155, 42, () =>
            {
                if (kaesten[4].AnzahlFragen > 0)
                {
                    Intent i = new Intent(this, typeof(FrageActivity));
                    i.PutExtra("thematyp", "kasten5");
                    StartActivity(i);
                }
            }, BaseContext, kaesten[4].AnzahlFragen > 0));

            // The list gets a new adapter over the refilled rows on each resume.
            ListAdapter = new MyStaticGenericAdapter<MyLernkarteiItem>(true, this, data);
        }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            BribeVo.DBController.SetupDatabasePaths(ApplicationContext.FilesDir + "/fenvizaschueler.sqlite", ApplicationContext.FilesDir + "/Katalog_042018v2.sqlite");
            // The no-title feature is requested before SetContentView below, which Android
            // requires.
            RequestWindowFeature(WindowFeatures.NoTitle);
            Window.SetFlags(WindowManagerFlags.Fullscreen, WindowManagerFlags.Fullscreen);
            this.SetContentView(Resource.Layout.help);
            // The header is added once here, ahead of the adapter set in OnResume, and it gives
            // the row offset of one that OnListItemClick uses.
            LinearLayout header = (LinearLayout)this.LayoutInflater.Inflate(Resource.Layout.EmptyHeader, null);
            TextView title = header.FindViewById<TextView>(Resource.Id.TextView01);
            title.Text = Tools.get_translation("Lernkartei");
            var pref = GetSharedPreferences("settings", FileCreationMode.Private);
            // The sync mode values are read once per creation and passed to Sync.StartSyncProcess.
            fahrschulmodus = pref.GetBoolean("fahrschulmodus", false);
            fahrschulmodusguid = pref.GetString("fahrschulmodusguid", "");
            ListView.AddHeaderView(header);
            data = new List<MyLernkarteiItem>();
        }
    }
}
