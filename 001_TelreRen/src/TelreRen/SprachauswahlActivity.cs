/*
 * Lets the user switch speech output on or off and pick one of twelve language codes for the
 * stored Schueler record, then sends the change to the server in the background. OnCreate builds
 * data behind two header views: two label rows, the speech check item and twelve language items,
 * which are also kept in itemdata in the code order DE, EN, FR, GR, IT, KR, PO, PL, RM, RU, SP,
 * TU. A language click shows progressdialog and then, on a thread-pool thread, marks the item,
 * saves the code and queues make_sync_now(-1) if a network is available. On a "Konflikt" reply,
 * make_sync_now shows the mobile and server settings side by side and lets the user keep either
 * one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.Net;

using System.Net;
using System.Security.Cryptography.X509Certificates;
using System.Net.Security;

using BribeVo;

using TelreRen.MyList.MyView;
using TelreRen.MyList.MyAdapter;


namespace TelreRen
{
    [Activity(Label = "SprachauswahlActivity", ScreenOrientation = Android.Content.PM.ScreenOrientation.SensorLandscape, ConfigurationChanges = Android.Content.PM.ConfigChanges.KeyboardHidden | Android.Content.PM.ConfigChanges.Orientation, Theme = "@android:style/Theme.NoTitleBar")]
    public class SprachauswahlActivity : ListActivity
    {
        /// <summary>
        /// Rows handed to the adapter, in list order after the two header views: data[0] label,
        /// data[1] speech check, data[2] label, data[3..14] languages.
        /// </summary>
        private List<MyGenericView> data = null;
        /// <summary>
        /// Holds only the twelve language items; index i here is list position i + 5 and the i-th
        /// code in the array used by the Server button.
        /// </summary>
        private List<MyTextCheckItem> itemdata = null;
        /// <summary>
        /// Set by a language click and read by make_sync_now to build the conflict text; OnCreate
        /// uses a local of the same name, so this stays null until a language row is clicked.
        /// </summary>
        private Schueler schueler = null;
        /// <summary>
        /// Shared by the UI thread and pool threads; each closer checks for null and then sets it
        /// to null after Dismiss, so a second closer does nothing.
        /// </summary>
        private ProgressDialog progressdialog = null;


        /// <summary>
        /// This only clears the flags; callers then set one item, and the checks appear once
        /// ListView.InvalidateViews runs on the UI thread.
        /// </summary>
        private void uncheck_all()
        {
            foreach (MyTextCheckItem mt in itemdata)
            {
                mt.ischecked = false;
            }
        }


        /// <summary>
        /// Position 3 toggles speech output on the UI thread; positions 5 to 16 choose a language
        /// and do the database and network work off the UI thread.
        /// </summary>
        protected override void OnListItemClick(ListView l, View v, int position, long id)
        {
            try
            {
                // 0 and 1 are the header views and 2 and 4 are label rows, so only 3 and 5 to 16
                // act.
                if (position == 0 || position == 1 || position == 2 || position == 4)
                {
                    return;
                }

                // The stored flag is read with default false and written back inverted.
                if (position == 3)      // Sprachausgabe
                {
                    ISharedPreferences sp0 = GetSharedPreferences("settings", 0);
                    bool b = sp0.GetBoolean("speakeron", false);
                    ISharedPreferencesEditor edit = sp0.Edit();
                    edit.PutBoolean("speakeron", !b);
                    edit.Commit();

                    // data[1] appears at position 3 because the two header views come before
                    // data[0]; its flag gets !b, the value just committed.
                    MyTextCheckItem mt = (MyTextCheckItem)data[1];
                    mt.ischecked = !b;

                    ListView.InvalidateViews();
                    return;
                }


                // Shown on the UI thread before the work is queued; it stays up until one of the
                // closers below or in make_sync_now dismisses it.
                progressdialog = ProgressDialog.Show(this, "", "Überprüfe Internetverbindung...", true);
                // From here on, the code runs on a pool thread; only the RunOnUiThread lambdas
                // touch views.
                ThreadPool.QueueUserWorkItem(o =>
                {
                    // Positions below 5 returned above, so every click that reaches here passes
                    // this test.
                    if (position >= 5)
                    {
                        // The current record is reread so that only Sprache changes before it is
                        // written back.
                        schueler = DBController.GetSchueler();
                        uncheck_all();
                        // position - 5 gives the itemdata index, and the chain below gives each
                        // position 5 to 16 the code with the same index; e.g. position 7 gives
                        // itemdata[2], the French item, and "FR".
                        itemdata[position - 5].ischecked = true;

                        // Sprachflags in Schüler-Objekt eintragen
                        if (position == 5)
                        {
                            schueler.Sprache = "DE";
                        }
                        else
                        {
                            if (position == 6)
                            {
                                schueler.Sprache = "EN";
                            }
                            else
                            {
                                if (position == 7)
                                {
                                    schueler.Sprache = "FR";
                                }
                                else
                                {
                                    if (position == 8)
                                    {
                                        schueler.Sprache = "GR";
                                    }
                                    else
                                    {
                                        if (position == 9)
                                        {
                                            schueler.Sprache = "IT";
                                        }
                                        else
                                        {
                                            if (position == 10)
                                            {
                                                schueler.Sprache = "KR";
                                            }
                                            else
                                            {
                                                if (position == 11)
                                                {
                                                    schueler.Sprache = "PO";
                                                }
                                                else
                                                {
                                                    if (position == 12)
                                                    {
                                                        schueler.Sprache = "PL";
                                                    }
                                                    else
                                                    {
                                                        if (position == 13)
                                                        {
                                                            schueler.Sprache = "RM";
                                                        }
                                                        else
                                                        {
                                                            if (position == 14)
                                                            {
                                                                schueler.Sprache = "RU";
                                                            }
                                                            else
                                                            {
                                                                if (position == 15)
                                                                {
                                                                    schueler.Sprache = "SP";
                                                                }
                                                                else
                                                                {
                                                                    if (position == 16)
                                                                    {
                                                                        schueler.Sprache = "TU";
                                                                    }
                                                                }
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }

                        // The record is saved first, then Tools.updateSchueler and
                        // DBController.UpdateThemenTabelle run, and the record is reread into the
                        // field that make_sync_now reads.
                        DBController.UpdateSchueler(schueler);
                        Tools.updateSchueler();
                        DBController.UpdateThemenTabelle();
                        schueler = DBController.GetSchueler();


                        try
                        {
                            // Without a network, the choice stays only in the local database and
                            // the dialog is closed on the UI thread.
                            if (isOnline())
                            {
                                try
                                {
                                    // This runs on another pool thread with revision -1 for the
                                    // first attempt; a conflict resend passes the server's
                                    // Revision instead.
                                    ThreadPool.QueueUserWorkItem(p => make_sync_now(-1));
                                }
                                catch
                                {
                                    // Reached only if queuing itself throws; the dialog is then
                                    // closed here because make_sync_now will not run.
                                    RunOnUiThread(() => {
                                        if (progressdialog != null)
                                        {
                                            ListView.InvalidateViews();
                                            progressdialog.Dismiss();
                                            progressdialog = null;
                                        }
                                    });
                                }
                            }
                            else
                            {
                                RunOnUiThread(() => {
                                    if (progressdialog != null)
                                    {
                                        ListView.InvalidateViews();
                                        progressdialog.Dismiss();
                                        progressdialog = null;
                                    }
                                });
                            }
                        }
                        catch
                        { }
                    }
                });
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Runs on a pool thread and blocks on Sync.PutEinstellungen(revisionid), sending all UI
        /// work through RunOnUiThread. It is called with -1 after a language change and again with
        /// the server's Revision when the user picks Mobil in the conflict dialog.
        /// </summary>
        public void make_sync_now(int revisionid)
        {
            try
            {
                // Changes the text of the dialog opened by the click handler.
                RunOnUiThread(() => progressdialog.SetMessage("Synchonisiere..."));

                // Replaces the process-wide callback before the request; it returns true only when
                // the certificate has no SSL policy errors.
                ServicePointManager.ServerCertificateValidationCallback = delegate(object s, X509Certificate certificate, X509Chain chain, SslPolicyErrors sslPolicyErrors) { return sslPolicyErrors == SslPolicyErrors.None; };
                var task = Sync.PutEinstellungen(revisionid);
                // Wait blocks this pool thread, not the UI thread, until task.Result is available.
                task.Wait();

                // On a conflict, the progress dialog stays open behind the choice dialog. It is
                // closed by a later call of make_sync_now or after the server settings are loaded.
                if (task.Result.Status == "Konflikt")
                {
                    // Konflikt
                    string mobil = "";
                    // The mobile class list is built from the entries with IsSelected == 1, joined
                    // by ", "; e.g. selected names X and Y give "X, Y", and none gives an empty
                    // list.
                    List<GewaehlteKlasse> gel = DBController.GetSelectedClassesFaster(false);
                    foreach (GewaehlteKlasse g in gel)
                    {
                        if (g.IsSelected == 1)
                        {
                            if (mobil.Length > 0)
                            {
                                mobil += ", " + g.Name;
                            }
                            else
                            {
                                mobil = g.Name;
                            }
                        }
                    }
                    // Prefixes the mobile summary with the language code from schueler, then the
                    // translated Ersterwerb label for Modus 0 or Erweiterung for any other Modus,
                    // then the class list.
                    mobil = "Mobil: " + Tools.get_translation("Sprache") + " " + schueler.Sprache + ", " + (schueler.Modus == 0 ? Tools.get_translation("Ersterwerb") : Tools.get_translation("Erweiterung")) + " " + Tools.get_translation("Klasse") + " " + mobil;

                    string server = "";
                    // Same join as above, applied to the Klassen strings from the server's reply.
                    foreach (string k in task.Result.Einstellungen.Klassen)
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
                    // The server summary picks Ersterwerb when ErstErwerb is true and Erweiterung
                    // when it is false.
                    server = "Server: " + Tools.get_translation("Sprache") + " " + task.Result.Einstellungen.Sprache + ", " + (task.Result.Einstellungen.ErstErwerb ? Tools.get_translation("Ersterwerb") : Tools.get_translation("Erweiterung")) + " " + Tools.get_translation("Klasse") + " " + server;

                    RunOnUiThread(() =>
                    {

                        try
                        {
                            AlertDialog alertDialog = new AlertDialog.Builder(this).Create();
                            alertDialog.SetTitle(Tools.get_translation("chooseSettings"));
                            alertDialog.SetMessage(mobil + "\n" + server);
                            // Not cancelable, so one of the two buttons must be pressed.
                            alertDialog.SetCancelable(false);
                            // Mobil resends the local settings on a pool thread with the Revision
                            // from the server's reply instead of -1; that call then updates or
                            // closes the progress dialog itself.
                            alertDialog.SetButton("Mobil", (o2, args2) => { ThreadPool.QueueUserWorkItem(o => make_sync_now(task.Result.Einstellungen.Revision)); });
                            alertDialog.SetButton2("Server", (o2, args2) =>
                            {
                                // Server runs off the UI thread because the fetch below blocks.
                                ThreadPool.QueueUserWorkItem(a =>
                                    {
                                        try
                                        {
                                            // Blocks until the server settings have been fetched;
                                            // the record is then reread from the database instead
                                            // of taken from the reply.
                                            var t1 = Sync.GetEinstellungen();
                                            t1.Wait();
                                            schueler = DBController.GetSchueler();
                                            uncheck_all();
                                            // Maps the stored code back to its itemdata index in
                                            // the same order as OnCreate; e.g. "IT" gives 4
                                            // (Italienisch), and an unknown code gives -1, leaving
                                            // every language unchecked.
                                            int i = Array.IndexOf(new string[] { "DE", "EN", "FR", "GR", "IT", "KR", "PO", "PL", "RM", "RU", "SP", "TU" }, schueler.Sprache);
                                            if (i >= 0)
                                            {
                                                itemdata[i].ischecked = true;
                                            }
                                        }
                                        catch
                                        {
                                        }
                                        // Runs whether or not loading succeeded, so the list is
                                        // redrawn and the dialog is closed in both cases.
                                        RunOnUiThread(() =>
                                        {
                                            ListView.InvalidateViews();
                                            if (progressdialog != null)
                                            {
                                                progressdialog.Dismiss();
                                                progressdialog = null;
                                            }
                                        });
                                    });
                            });
                            alertDialog.Show();
                        }
                        catch
                        {
                        }
                    });



                }
                else
                {
                    // Any status other than "Konflikt" ends the sync here by closing the dialog.
                    RunOnUiThread(() =>
                    {
                        if (progressdialog != null)
                        {
                            progressdialog.Dismiss();
                            progressdialog = null;
                        }
                    });
                }

                // Queued on both branches so that changed check flags are redrawn; in the conflict
                // case this happens while the choice dialog is open.
                RunOnUiThread(() =>
                {
                    ListView.InvalidateViews();
                });
            }
            catch (Exception ex)
            {
                // Any exception from the request or from building the text closes the dialog, so
                // it is not left open.
                RunOnUiThread(() =>
                {
                    if (progressdialog != null)
                    {
                        progressdialog.Dismiss();
                        progressdialog = null;
                    }
                });
            }
        }

        /// <summary>
        /// Returns true when an active network exists and is connected or still connecting; a
        /// network that is only connecting counts as online, so the sync can still fail and end in
        /// the catch of make_sync_now.
        /// </summary>
        public bool isOnline()
        {
            ConnectivityManager cm = (ConnectivityManager)GetSystemService(Context.ConnectivityService);
            return cm.ActiveNetworkInfo != null && cm.ActiveNetworkInfo.IsConnectedOrConnecting;
        }




        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            RequestWindowFeature(WindowFeatures.NoTitle);
            // Hides the status bar and keeps the screen on while this activity is shown.
            this.Window.AddFlags(WindowManagerFlags.Fullscreen | WindowManagerFlags.KeepScreenOn);

            // The database paths are set under the app's files directory before GetSchueler is
            // called below.
            DBController.SetupDatabasePaths(ApplicationContext.FilesDir + "/fenvizaschueler.sqlite", ApplicationContext.FilesDir + "/Katalog_042018v2.sqlite");

            // Set our view from the "main" layout resource
            SetContentView(Resource.Layout.main);

            LinearLayout v = (LinearLayout)LayoutInflater.Inflate(Resource.Layout.header, null);
            TextView s = v.FindViewById<TextView>(Resource.Id.heading);
            s.Text = "Sprachauswahl";

            data = new List<MyGenericView>();
            itemdata = new List<MyTextCheckItem>();

            // This is a local, not the field; it only decides which language item starts out
            // checked.
            Schueler schueler = DBController.GetSchueler();

            // Label row at data[0], list position 2; clicks there return early.
            data.Add(new MyColoredTextItem("Sprachausgabe aktivieren", "", false, true, () => { }));
            ISharedPreferences sp0 = GetSharedPreferences("settings", 0);
            bool speakeron = sp0.GetBoolean("speakeron", false);
            MyTextCheckItem mci = null;
            // Speech check item at data[1], started from "speakeron" (default false), the same key
            // that a click at position 3 toggles.
            mci = new MyTextCheckItem("Sprachausgabe", speakeron );
            data.Add(mci);

            // Label row at data[2], list position 4.
            data.Add(new MyColoredTextItem("Gewählte Sprache", "", false, true, () => { }));

            // Each language adds one item to both data and itemdata, checked only when its code
            // equals schueler.Sprache; the order of these blocks fixes the position-to-code
            // mapping used on click.
            if (schueler.Sprache == "DE")
            {
                mci = new MyTextCheckItem("Deutsch", true);
                data.Add(mci);
                itemdata.Add(mci);
            }
            else
            {
                mci = new MyTextCheckItem("Deutsch", false);
                data.Add(mci);
                itemdata.Add(mci);
            }

            if (schueler.Sprache == "EN")
            {
                mci = new MyTextCheckItem("Englisch", true);
                data.Add(mci);
                itemdata.Add(mci);
            }
            else
            {
                mci = new MyTextCheckItem("Englisch", false);
                data.Add(mci);
                itemdata.Add(mci);
            }

            if (schueler.Sprache == "FR")
            {
                mci = new MyTextCheckItem("Französisch", true);
                data.Add(mci);
                itemdata.Add(mci);
            }
            else
            {
                mci = new MyTextCheckItem("Französisch", false);
                data.Add(mci);
                itemdata.Add(mci);
            }

            if (schueler.Sprache == "GR")
            {
                mci = new MyTextCheckItem("Griechisch", true);
                data.Add(mci);
                itemdata.Add(mci);
            }
            else
            {
                mci = new MyTextCheckItem("Griechisch", false);
                data.Add(mci);
                itemdata.Add(mci);
            }

            if (schueler.Sprache == "IT")
            {
                mci = new MyTextCheckItem("Italienisch", true);
                data.Add(mci);
                itemdata.Add(mci);
            }
            else
            {
                mci = new MyTextCheckItem("Italienisch", false);
                data.Add(mci);
                itemdata.Add(mci);
            }

            if (schueler.Sprache == "KR")
            {
                mci = new MyTextCheckItem("Kroatisch", true);
                data.Add(mci);
                itemdata.Add(mci);
            }
            else
            {
                mci = new MyTextCheckItem("Kroatisch", false);
                data.Add(mci);
                itemdata.Add(mci);
            }

            if (schueler.Sprache == "PO")
            {
                mci = new MyTextCheckItem("Portugiesisch", true);
                data.Add(mci);
                itemdata.Add(mci);
            }
            else
            {
                mci = new MyTextCheckItem("Portugiesisch", false);
                data.Add(mci);
                itemdata.Add(mci);
            }

            if (schueler.Sprache == "PL")
            {
                mci = new MyTextCheckItem("Polnisch", true);
                data.Add(mci);
                itemdata.Add(mci);
            }
            else
            {
                mci = new MyTextCheckItem("Polnisch", false);
                data.Add(mci);
                itemdata.Add(mci);
            }

            if (schueler.Sprache == "RM")
            {
                mci = new MyTextCheckItem("Rumänisch", true);
                data.Add(mci);
                itemdata.Add(mci);
            }
            else
            {
                mci = new MyTextCheckItem("Rumänisch", false);
                data.Add(mci);
                itemdata.Add(mci);
            }

            if (schueler.Sprache == "RU")
            {
                mci = new MyTextCheckItem("Russisch", true);
                data.Add(mci);
                itemdata.Add(mci);
            }
            else
            {
                mci = new MyTextCheckItem("Russisch", false);
                data.Add(mci);
                itemdata.Add(mci);
            }

            if (schueler.Sprache == "SP")
            {
                mci = new MyTextCheckItem("Spanisch", true);
                data.Add(mci);
                itemdata.Add(mci);
            }
            else
            {
                mci = new MyTextCheckItem("Spanisch", false);
                data.Add(mci);
                itemdata.Add(mci);
            }

            if (schueler.Sprache == "TU")
            {
                mci = new MyTextCheckItem("Türkisch", true);
                data.Add(mci);
                itemdata.Add(mci);
            }
            else
            {
                mci = new MyTextCheckItem("Türkisch", false);
                data.Add(mci);
                itemdata.Add(mci);
            }

            // Both inflated layouts are added as header views, so they take positions 0 and 1 and
            // shift every data row down by two.
            ListView.AddHeaderView(v);

            LinearLayout header = (LinearLayout)LayoutInflater.Inflate(Resource.Layout.footer, null);
            // The footer layout is also added as a header, at position 1.
            ListView.AddHeaderView(header);

            ListAdapter = new MyGenericAdapter<MyGenericView>(false, this, data);
        }
    }
}
