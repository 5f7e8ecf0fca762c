/*
 * Android list screen on which the stored learner toggles entries in a list of classes. Each tap
 * toggles the entry and saves the learner, now in mode 1, along with the selections. If the device
 * is online, the tap then shows a progress dialog and runs make_sync_now on the thread pool.
 * make_sync_now uploads the settings. On a "Konflikt" result it shows the mobile and server
 * settings side by side, and the user either uploads again with the server's revision or adopts
 * the server settings. The shared progressdialog field records that a sync is running, and
 * SyncBeendet refreshes data and dismisses it only while it is set.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Views;
using Android.Widget;
using Android.Runtime;
using Android.Net;
using BribeVo;
using TelreRen.CustomTable;
using System.Threading;
using System.Security.Cryptography.X509Certificates;
using System.Net.Security;

namespace TelreRen.CustomTable.Klassen
{
    [Activity(Label = "Erweiterung")]
    public class ErweiterungActivity : ListActivity
    {
        /// <summary>
        /// Supplies the class list and ToggleKlassen, which is applied again after every change to
        /// the selections.
        /// </summary>
        Klasse klassenVerwaltung = new Klasse();
        List<GewaehlteKlasse> Klassen;
        List<KlassenItem> items;
        Schueler _schueler;
        /// <summary>
        /// Stays true unless the learner has a licence that forbids changing class; when false, a
        /// tap only shows a notice.
        /// </summary>
        bool canchangeclass = true;
        /// <summary>
        /// Non-null only while a sync is running; every dismissal checks it and then clears it, so
        /// a later path skips dismissing a dialog already closed.
        /// </summary>
        ProgressDialog progressdialog = null;

        /// <summary>
        /// Blocks on the upload with Wait, so it is always queued on the thread pool. The revision
        /// is -1 on the first attempt and the server's revision when the user keeps the mobile
        /// settings.
        /// </summary>
        public void make_sync_now(int revisionid) {
            try {
            var t = BribeVo.Sync.PutEinstellungen(revisionid);
            t.Wait();
               // Only a "Konflikt" status leads to the choice dialog; every other status ends the
               // sync as a normal completion.
               if(t.Result.Status == "Konflikt") {
                    string mobil = "";
					List<GewaehlteKlasse> lklassen = DBController.GetSelectedClassesFaster (false);
					foreach (GewaehlteKlasse k in lklassen)
					{
						// Joins the names of selected classes with ", "; for example, A and B
						// selected give "A, B".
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
                    // Mode 0 picks the Ersterwerb label and any other mode picks Erweiterung;
                    // every label goes through Tools.get_translation.
                    mobil = "Mobil: "+Tools.get_translation("Sprache") +" "+ _schueler.Sprache +", "+ (_schueler.Modus==0 ? Tools.get_translation("Ersterwerb") : Tools.get_translation("Erweiterung")) +" "+Tools.get_translation("Klasse") +" "+mobil;
                    string server = "";
                    // The server line is built the same way from the server's class names, and
                    // ErstErwerb set to true picks the Ersterwerb label.
                    foreach (string k in t.Result.Einstellungen.Klassen)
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
                    server = "Server: "+Tools.get_translation("Sprache") +" "+ t.Result.Einstellungen.Sprache +", "+ (t.Result.Einstellungen.ErstErwerb ? Tools.get_translation("Ersterwerb") : Tools.get_translation("Erweiterung")) +" "+ Tools.get_translation("Klasse") +" "+server;
                    // This method runs on a worker thread, so the dialog is built and shown on the
                    // UI thread.
                    RunOnUiThread(()=>  { 
                        try {
                        AlertDialog alert = new AlertDialog.Builder(this).Create();
                        alert.SetTitle(Tools.get_translation("chooseSettings"));
                        alert.SetMessage(mobil +"\n"+server);
                        // Not cancelable, so the user must choose a side, and the progress dialog
                        // stays open until the chosen path ends.
                        alert.SetCancelable(false);
                        alert.SetButton("Mobil", (o2, args2) =>
                        {
                                // Uploads again with the server's revision on a new worker thread;
                                // a further conflict shows this dialog again.
                                ThreadPool.QueueUserWorkItem(loaddata => make_sync_now(t.Result.Einstellungen.Revision));
                        });
                        alert.SetButton2("Server", (o2, args2) =>
                        {
                                ThreadPool.QueueUserWorkItem(loaddata =>
                                {
                                    try
                                    {
                                        // Fetches the server's settings. Failures here are
                                        // silently ignored. Then, as without a conflict, the
                                        // learner and topics are refreshed, the dialog dismissed
                                        // and the rows set from the database.
                                        var t2 = Sync.GetEinstellungen();
                                        t2.Wait();
                                    }
                                    catch
                                    {
                                    }
                                    RunOnUiThread(() =>
                                    {
                                        SyncBeendet();
                                        List<GewaehlteKlasse> neu = klassenVerwaltung.Erweiterung(DBController.GetSchueler().Modus);
                                        // Copies the reloaded IsSelected flags onto the shown
                                        // list, matching entries by Name.
                                        Klassen.ForEach(k => k.IsSelected = neu.Find(n => n.Name == k.Name).IsSelected);
                                        klassenVerwaltung.ToggleKlassen(Klassen, false);
                                        // Redraws the rows so their status images follow the new
                                        // flags.
                                        ListView.InvalidateViews();
                                    });
                                });
                        });
                        alert.Show();
                        } catch {

                        }
                });
               } else {
                   // No conflict: SyncBeendet refreshes the learner and the topic table and closes
                   // the dialog, on the UI thread.
                   RunOnUiThread(SyncBeendet);
               }
            } catch(Exception ex) {
                // On any exception, including a failed upload, only the dialog is closed; the
                // learner and topic data are not refreshed.
                RunOnUiThread(() => { 
                    if (progressdialog != null)
                    {
                        progressdialog.Dismiss();
                        progressdialog = null;
                    }
                });
            }
        }

        /// <summary>
        /// Refreshes the learner and the topic table, then dismisses the dialog, and does all of
        /// this only when a dialog is open. It must run on the UI thread.
        /// </summary>
        void SyncBeendet()
        {
            if (progressdialog != null)
            {
                Tools.updateSchueler();
                DBController.UpdateThemenTabelle();
                progressdialog.Dismiss();
                progressdialog = null;
            }
        }

        /// <summary>
        /// Returns false when there is no active network; otherwise returns whether that network is
        /// connected or connecting.
        /// </summary>
        public bool isOnline()
        {
            ConnectivityManager connectivityManager = (ConnectivityManager)GetSystemService(Context.ConnectivityService);
            NetworkInfo activeConnection = connectivityManager.ActiveNetworkInfo;
            return (activeConnection != null) && activeConnection.IsConnectedOrConnecting;
        }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            _schueler = BribeVo.DBController.GetSchueler();
            SetContentView(Resource.Layout.list_layout);
            // Only a learner with a licence can be restricted; without a licence, class changes
            // stay allowed.
            if (_schueler.Lizenz != null)
            {
                if (!_schueler.DarfKlasseWechseln)
                {
                    canchangeclass = false;
                }
            }

            Klassen = klassenVerwaltung.Erweiterung(_schueler.Modus);
            if(_schueler.HatLizenzAB == true) {
            // With HatLizenzAB set, keeps B and every name starting with "A"; for example, A1, A2
            // and AM stay while C and D are removed.
            Klassen.RemoveAll(x => x.Name != "B" && !x.Name.StartsWith("A"));
            }
            klassenVerwaltung.ToggleKlassen(Klassen, false);
            items = new List<KlassenItem>();
            if (Klassen != null)
            {                
                // erstelle Liste aus KlassenItems
                items = Klassen.Select(k => new KlassenItem(k)).ToList();
                ListAdapter = new CustomView_Adapter<KlassenItem>(this, items);
            }

        }

        /// <summary>
        /// The steps run in a fixed order: toggle the tapped entry, apply ToggleKlassen again, save
        /// the learner and selections, redraw, and then start a sync if the device is online.
        /// </summary>
        protected override void OnListItemClick(ListView l, View v, int position, long id)
        {
            
            if (!canchangeclass)
            {
                AlertDialog alert = new AlertDialog.Builder(this).Create();
                alert.SetTitle(Tools.get_translation("Klassenwahl eingeschränkt"));
                alert.SetMessage(Tools.get_translation("Ihre Lizenz erlaubt keine Klassenwahl."));
                alert.Show();

            }
            else
            {

                // position indexes items, which was built in the same order as Klassen.
                KlassenItem t = items[position];
                _schueler = DBController.GetSchueler();
                // A class that cannot be selected is left unchanged, but the save and sync below
                // still run.
                KlassenItem.SelectKlasse(t);

                klassenVerwaltung.ToggleKlassen(Klassen, false);
                // Every allowed tap sets the learner to mode 1, whatever mode it had before.
                _schueler.Modus = 1;
                BribeVo.DBController.UpdateSchueler(_schueler);
                BribeVo.DBController.UpdateSelectedClasses(Klassen, _schueler.ID);
                ListView.InvalidateViews();
                    try { 
                        if (isOnline())
                        {
                            try
                            {
                                progressdialog = ProgressDialog.Show(this, "", "Synchronisiere...", true);
                                // -1 is the revision for this first upload; the blocking work runs
                                // off the UI thread.
                                ThreadPool.QueueUserWorkItem(loaddata => make_sync_now(-1));
                            }
                            catch
                            {
                                // If the work cannot be queued, the dialog just shown is closed
                                // here.
                                if (progressdialog != null)
                                {
                                    progressdialog.Dismiss();
                                    progressdialog = null;
                                }
                            }
                        }                        
                    } catch {
                        
                    }
            }
        }

       
    }
  
  
}
