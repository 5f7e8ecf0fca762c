/*
 * A list screen shows the classes that Klasse.Ersterwerb returns for the learner's mode and lets
 * the learner pick one, which is saved to the local database. When the device is online, a worker
 * thread then uploads the settings. If the server reports a conflict, a dialog compares local and
 * server settings: "Mobil" uploads again with the server's revision, and "Server" downloads the
 * server's settings. The progressdialog field is shared by the UI thread and the sync callbacks.
 * SyncBeendet refreshes the learner and topics only while that dialog is still set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

using Android.App;
using Android.Content;
using Android.Net;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;

using Newtonsoft.Json;

using TelreRen.CustomTable.Klassen;

using BribeVo;

using Localization;

using HockeyApp;
using HockeyApp.Android.Utils;
using SQLite;

namespace TelreRen.CustomTable.Klassen
{
    [Activity(Label = "Ersterwerb")]
    public class ErsterwerbActivity : ListActivity
    {
        Klasse klassenVerwaltung = new Klasse();
        /// <summary>
        /// Klassen holds the class objects and items wraps them in the same order, so a list
        /// position indexes both.
        /// </summary>
        List<BribeVo.GewaehlteKlasse> Klassen;
        BribeVo.Schueler _schueler = null;
        List<KlassenItem> items;
        /// <summary>
        /// Starts true and is set false only when the learner has a Lizenz and DarfKlasseWechseln
        /// is false. OnListItemClick reads it.
        /// </summary>
        bool canchangeclass = true;

        protected override void OnCreate (Bundle bundle)
        {
            base.OnCreate (bundle);
            SetContentView(Resource.Layout.mySimpleListLayout);

            SetKlassen();
        }


        private void SetKlassen()
        {
            _schueler = BribeVo.DBController.GetSchueler();
            // Any exception while reading the licence is swallowed and leaves canchangeclass
            // unchanged.
            try
            {
                if (_schueler.Lizenz != null)
                {
                    if (!_schueler.DarfKlasseWechseln)
                    {
                        canchangeclass = false;
                    }
                }
            }
            catch (System.Exception)
            {
            }
            Klassen = klassenVerwaltung.Ersterwerb(_schueler.Modus);

            if (_schueler.HatLizenzAB)
            {
                // Keeps "B" and every name starting with "A". For example, "A1" and "B" stay,
                // while "BE" and "C" are removed.
                Klassen.RemoveAll(x => (x.Name != "B" && !x.Name.StartsWith("A")));
            }

            klassenVerwaltung.ToggleKlassen(Klassen, true);

            items = new List<KlassenItem>();
            if (Klassen != null)
            {
                // One KlassenItem per class, in the same order as Klassen, so clicks map back by
                // position.
                items = Klassen.Select(k => new KlassenItem(k)).ToList();
                ListAdapter = new CustomView_Adapter<KlassenItem>(
                    this,
                    items);
            }
        }
        /// <summary>
        /// Runs on a worker thread and blocks on the upload. The first call from a click passes -1,
        /// and a "Mobil" choice passes the server's revision. Any exception only dismisses the
        /// progress dialog, without refreshing the learner or topics.
        /// </summary>
        public void make_sync_now(int revisionid)
        {
            try
            {
                // Sets a process-wide callback that accepts a certificate only when there are no
                // SSL policy errors.
                System.Net.ServicePointManager.ServerCertificateValidationCallback = (sender, certificate, chain, sslPolicyErrors) => sslPolicyErrors == System.Net.Security.SslPolicyErrors.None;
                var result = Sync.PutEinstellungen(revisionid);
                result.Wait();

                // Only the "Konflikt" status opens the choice dialog. Every other status finishes
                // through SyncBeendet.
                if (result.Result.Status == "Konflikt")
                {
                    string mobil = "";
                    // Builds a comma-separated list of the local classes whose IsSelected is 1,
                    // for example "A1, B".
                    List<BribeVo.GewaehlteKlasse> localklassen = BribeVo.DBController.GetSelectedClassesFaster(false);
                    foreach (var k in localklassen)
                    {
                        if (k.IsSelected == 1)
                        {
                            if (mobil.Length > 0)
                            {
                                mobil += ", " + k.Name;
                            }
                            else
                            {
                                mobil = k.Name;
                            }
                        }
                    }

                    // Mode 0 is labelled Ersterwerb and any other mode Erweiterung.
                    mobil = "Mobil: " + Tools.get_translation("Sprache") + " " + _schueler.Sprache + ", " + (_schueler.Modus == 0 ? Tools.get_translation("Ersterwerb") : Tools.get_translation("Erweiterung")) + " " + Tools.get_translation("Klasse") + " " + mobil;

                    string server = "";
                    // Builds the server summary in the same format from the server's class names
                    // and ErstErwerb flag.
                    foreach (var k in result.Result.Einstellungen.Klassen)
                    {
                        if (server.Length > 0)
                        {
                            server += ", " + k;
                        }
                        else
                        {
                            server = k;
                        }
                    }
                    server = "Server: " + Tools.get_translation("Sprache") + " " + result.Result.Einstellungen.Sprache + ", " + (result.Result.Einstellungen.ErstErwerb ? Tools.get_translation("Ersterwerb") : Tools.get_translation("Erweiterung")) + " " + Tools.get_translation("Klasse") + " " + server;

                    // The dialog has to be built on the UI thread because this method runs on a
                    // worker.
                    RunOnUiThread(() => {
                        try
                        {
                            AlertDialog alert = new AlertDialog.Builder(this).Create();
                            alert.SetTitle(Tools.get_translation("chooseSettings"));
                            alert.SetMessage(mobil + "\n" + server);
                            // The dialog cannot be cancelled, so the progress dialog stays until
                            // one of the two buttons is chosen.
                            alert.SetCancelable(false);
                            alert.SetButton("Mobil", (o2, args2) =>
                            {
                                // Uploads again on a new worker with the server's revision.
                                // Another conflict shows this dialog again.
                                ThreadPool.QueueUserWorkItem((o) => this.make_sync_now(result.Result.Einstellungen.Revision));
                            });
                            alert.SetButton2("Server", (o2, args2) =>
                            {
                                ThreadPool.QueueUserWorkItem((a) =>
                                {
                                    try
                                    {
                                        // Choosing the server downloads its settings; failures are
                                        // ignored. Then, as without a conflict, the learner and
                                        // topics are refreshed, the dialog dismissed and the list
                                        // redrawn from the database.
                                        var success = Sync.GetEinstellungen();
                                        success.Wait();
                                    }
                                    catch
                                    {
                                    }
                                    RunOnUiThread(() => {
                                        SyncBeendet();
                                        SetKlassen();
                                    });
                                });
                            });
                            alert.Show();
                        }
                        catch
                        {
                        }
                    });
                }
                else
                {
                    // Without a conflict, the learner and topics are refreshed on the UI thread
                    // and the dialog is closed.
                    RunOnUiThread(SyncBeendet);
                }
            }
            catch (System.Exception)
            {
                // The failure path only closes the progress dialog and leaves the learner, topics
                // and list as they were.
                RunOnUiThread(() => {
                    if (this.progressdialog != null)
                    {
                        progressdialog.Dismiss();
                        progressdialog = null;
                    }
                });
            }
        }

        /// <summary>
        /// Does nothing once progressdialog is null. It must run on the UI thread because it
        /// dismisses the dialog.
        /// </summary>
        void SyncBeendet()
        {
            if (this.progressdialog != null)
            {
                Tools.updateSchueler();
                DBController.UpdateThemenTabelle();

                progressdialog.Dismiss();
                progressdialog = null;
            }
        }

        public Boolean isOnline()
        {
            var connectivityManager = (ConnectivityManager)GetSystemService(Context.ConnectivityService);
            // True only when an active network exists and is connected or connecting.
            return connectivityManager.ActiveNetworkInfo != null && connectivityManager.ActiveNetworkInfo.IsConnectedOrConnecting;
        }

        /// <summary>
        /// Non-null while a sync started by a click is in progress. SyncBeendet and the failure
        /// paths clear it.
        /// </summary>
        ProgressDialog progressdialog = null;
        protected override void OnListItemClick (ListView l, View v, int position, long id)
        {
            // When the licence forbids a change, only an alert is shown and nothing is saved or
            // synced.
            if (!canchangeclass)
            {
                AlertDialog alert = new AlertDialog.Builder(this).Create();
                alert.SetTitle(Tools.get_translation("Klassenwahl eingeschränkt"));
                alert.SetMessage(Tools.get_translation("Ihre Lizenz erlaubt keine Klassenwahl."));
                alert.Show();
                return;
            }

            KlassenItem ktype = items[position];
            _schueler = BribeVo.DBController.GetSchueler();
            // Order matters: select the item, toggle the classes and reset the mode to 0, then
            // save the learner before the classes, which are keyed by the learner's ID.
            KlassenItem.SelectKlasse(ktype);
            klassenVerwaltung.ToggleKlassen(Klassen, true);
            _schueler.Modus = 0;
            BribeVo.DBController.UpdateSchueler(_schueler);
            BribeVo.DBController.UpdateSelectedClasses(Klassen, _schueler.ID);

            // Reread the learner so that _schueler holds the saved values, which make_sync_now
            // uses for its conflict message.
            _schueler = BribeVo.DBController.GetSchueler();

            // Redraws the rows so the new selection shows.
            ListView.InvalidateViews();

            try
            {
                // Offline, the choice stays local and no sync is started.
                if (this.isOnline())
                {
                    try
                    {
                        progressdialog = ProgressDialog.Show(this, "", "Synchronisiere...", true);

                        // -1 is the revision passed for the first upload after a click.
                        ThreadPool.QueueUserWorkItem((o) => this.make_sync_now(-1));
                    }
                    catch
                    {
                        // If showing the dialog or queueing the work fails, any dialog already
                        // shown is closed.
                        if (this.progressdialog != null)
                        {
                            progressdialog.Dismiss();
                            progressdialog = null;
                        }
                    }
                }
            }
            catch
            {
            }
        }
    }


}
