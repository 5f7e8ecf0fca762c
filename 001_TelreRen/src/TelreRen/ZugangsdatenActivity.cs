/*
 * Shows and edits the account credentials, the driving-school assignment, the licence details and
 * support options as one list screen. OnResume calls make_views, which reads the "settings"
 * preferences and the stored student, picks a language, builds the `data` rows and sets the
 * adapter; OnListItemClick turns taps into the row's `methode` action. Confirming a username or
 * password prompt calls speichern, which checks connectivity and queues make_sync on the thread
 * pool, and confirming a driving-school code queues new_fahrschulcode the same way. The worker
 * methods block on sync tasks and post every dialog and view change back through RunOnUiThread.
 * They share `progressdialog`, `translator`, `language` and the credential fields with the UI
 * thread, so make_views must have run and a progress dialog must be showing before any worker
 * starts.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using System.IO;
using Android.Content.Res;
using Android.Util;
using Android.Graphics;
using Newtonsoft.Json;
using Java.Net;
using Android.Content.PM;
using Android.Net;
using Java.Util;
using Java.Security;
using TelreRen.MyList.MyView;
using System.Threading;
using BribeVo;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using Android.Provider;

namespace TelreRen
{
    /// <summary>
    /// Locked to sensor landscape; orientation and keyboard changes are declared as handled, so
    /// those changes do not recreate the activity and the entered credentials in the fields are
    /// kept.
    /// </summary>
    [Activity(ScreenOrientation =  ScreenOrientation.SensorLandscape, ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.KeyboardHidden, Theme = "@android:style/Theme.NoTitleBar", Label = "ZugansdatenActivity")]
    public class ZugangsdatenActivity : ListActivity,BribeVo.SyncProgress
    {
        /// <summary>
        /// Created only when no email is stored, so it stays null for a registered student;
        /// make_sync checks for null before resetting it.
        /// </summary>
        private MyTextGreyTextArrowItem greynameitem = null;
        /// <summary>
        /// Always assigned in make_views, and make_sync's error path resets its right text without
        /// a null check.
        /// </summary>
        private MyTextGreyTextArrowItem greypasswortitem = null;
        private MyTextGreyTextArrowItem fahrschulzuordnungitem = null;
        private MyTextGreyTextArrowItem supportitem = null;
        /// <summary>
        /// Rows in adapter order, without the header, so list position p maps to data[p - 1].
        /// </summary>
        List<MyGenericView> data;

        /// <summary>
        /// Entered login; make_sync sends these with deviceID and clears them when the server
        /// rejects them.
        /// </summary>
        private string email = "";
        private string passwort = "";
        /// <summary>
        /// MD5 hash of the Android ID, computed in make_views and sent with every credential sync.
        /// </summary>
        private string deviceID = "";
        private bool hasemail = false;
        private bool haspasswort = false;
        private bool canchangeemail = true;
        private bool returntostartscreen = false;
        /// <summary>
        /// Created on the UI thread by speichern or by the driving-school code prompt, then updated
        /// and dismissed from worker threads via RunOnUiThread; it must exist before make_sync or
        /// new_fahrschulcode runs.
        /// </summary>
        ProgressDialog progressdialog = null;
        /// <summary>
        /// Loaded from preferences in make_views; when true, make_sync first syncs and drops the
        /// existing student before logging in with the new credentials.
        /// </summary>
        private bool make_new_sync = false;
        /// <summary>
        /// Code from Tools.getBCP47LangCode, chosen in make_views and passed to every
        /// translator.Fetch call.
        /// </summary>
        private string language = "";
        /// <summary>
        /// Created in make_views, so every method that translates depends on make_views having run
        /// first.
        /// </summary>
        Localization.Translator translator = null;
        /// <summary>
        /// Both driving-school mode values come from preferences and are passed unchanged to
        /// Sync.StartSyncProcess.
        /// </summary>
        private bool fahrschulmodus = false;
        private string fahrschulmodusguid = "";

        /// <summary>
        /// May be called off the UI thread, so the translated key is posted to the dialog with
        /// RunOnUiThread.
        /// </summary>
        public void SetSyncProgressText(string text)
        {
            this.RunOnUiThread(() => progressdialog.SetMessage(translator.Fetch(text, language)));
        }

        /// <summary>
        /// Only arrow-item rows react; taps on other rows are ignored, and any exception is
        /// reported through DalviNixApplication.SendException with a generic message.
        /// </summary>
        protected override void OnListItemClick(ListView l, View v, int position, long id)
        {

            try
            {
                // Position 0 is the header view and position data.Count + 1 is the footer, so both
                // are skipped; for example, the first row at position 1 reads data[0].
                if (position <= 0 || position > data.Count)
                    return;


                var item = data[position - 1];


                if (item is MyTextGreyTextArrowItem)
                {
                    ((MyTextGreyTextArrowItem)(item)).methode();
                }
            }
            catch (Exception e)
            {
                DalviNixApplication.SendException(e, "ZugangsdatenActivity",this,"Unbekannter Fehler. Der Vorgang konnte nicht ausgeführt werden");
            }
        }

        /// <summary>
        /// Counts a connecting network as online, so the sync can still fail later with no
        /// connection.
        /// </summary>
        public bool isOnline()
        {
            var cm = (ConnectivityManager)this.GetSystemService(ConnectivityService);
            // ActiveNetworkInfo is null when no network is active, which yields false.
            return cm.ActiveNetworkInfo != null && cm.ActiveNetworkInfo.IsConnectedOrConnecting;
        }

        /// <summary>
        /// Last entered code; it prefills the code prompt and is read by new_fahrschulcode on the
        /// worker thread.
        /// </summary>
        string fahrschulcode="";

        /// <summary>
        /// Runs on a thread-pool thread queued by speichern. It syncs with the entered credentials,
        /// then on the UI thread either redirects to the Arabic warning, or asks about a
        /// driving-school assignment, or closes the activity. On a SyncronisationException it
        /// clears the credentials and shows the server's message.
        /// </summary>
        public void make_sync()
        {
            var schueler = BribeVo.DBController.GetSchueler();
            this.RunOnUiThread(() => progressdialog.SetMessage(translator.Fetch("connecting", language)));

            try
            {
                // Replacing an account: if the current student has an email, it is synced first
                // without credentials and then dropped, so the new login starts from an empty
                // student; failures of that sync are swallowed so the drop still happens.
                if (make_new_sync)
                    {
                    var newuser = BribeVo.DBController.GetSchueler();
                        if(!String.IsNullOrEmpty( newuser.email))
                        {
                            try
                            {
                                Sync.StartSyncProcess(this, false, null, null, null, true,fahrschulmodus,fahrschulmodusguid);
                            }
                            catch
                            {
                                //irgnore
                            }
                            BribeVo.DBController.DropSchueler(newuser);
                        }
                }


                // Login sync with the entered credentials; a rejection arrives as the
                // SyncronisationException handled below.
                Sync.StartSyncProcess(this, true, email, passwort, deviceID, false, fahrschulmodus,fahrschulmodusguid);
                // The success handling touches dialogs, views and activity navigation, so the
                // whole block runs on the UI thread.
                this.RunOnUiThread(() =>
                {
                    BribeVo.Schueler schueler2 = BribeVo.DBController.GetSchueler();
                    // A licence or language starting with "ar" in either case drops the freshly
                    // synced student and opens ArabischWarnungActivity; NewTask | ClearTask clears
                    // the back stack so this screen is not returned to.
                    if ((schueler2!=null && schueler2.Lizenz!=null && schueler2.Lizenz.StartsWith("ar")) || (schueler2.Lizenz.StartsWith("AR") || schueler2.Sprache.StartsWith("ar")) || schueler2.Sprache.StartsWith("AR"))
                    {
                        progressdialog.Dismiss();
                        DBController.DropSchueler(DBController.GetSchueler());
                        Intent intent = new Intent(this, typeof(ArabischWarnungActivity));
                        intent.SetFlags(ActivityFlags.NewTask | ActivityFlags.ClearTask);
                        StartActivity(intent);
                        return;
                    }

                    // Resets the licence-extended flag after each successful login; Commit writes
                    // synchronously.
                    var pref = GetSharedPreferences("settings", FileCreationMode.Private);
                    var utc = pref.Edit();
                    utc.PutBoolean("lizenzverlaengert", false);
                    utc.Commit();

                    // Clears the stored replace flag so the next make_views does not repeat the
                    // drop-and-replace sequence.
                    if (make_new_sync)
                    {
                        utc.PutBoolean("make_new_sync", false);
                        utc.Commit();
                    }
                    this.ListView.InvalidateViews();

                    // Refreshes the student through Tools.updateSchueler and waits 3000 ms before
                    // dismissing the progress dialog.
                    Tools.updateSchueler();
                    Thread.Sleep(3000);
                    progressdialog.Dismiss();

                    var pref2 = GetSharedPreferences("settings", FileCreationMode.Private);
                    var fahrschulzuordnungon = pref2.GetBoolean("fahrschulzuordnungon", true);
                    var dbschueler = DBController.GetSchueler();


                    // With no driving school after login, the user is asked whether to assign one:
                    // "Ja" rebuilds the list, where a registered student without a school gets the
                    // code row; "Nein" closes the activity.
                    if (dbschueler.Fahrschule == null || dbschueler.Fahrschule == "")
                    {
                        var dlg = new Android.App.AlertDialog.Builder(this).Create();
                        dlg.SetTitle(translator.Fetch("Fahrschulzuordnung", language));
                        dlg.SetMessage(translator.Fetch("Fahrschulzuordnung2", language));
                        dlg.SetCancelable(false);
                        dlg.SetButton(translator.Fetch("Ja", language), (o, args) =>
                        {
                            make_views();
                        });

                        dlg.SetButton3(translator.Fetch("Nein", language), (o, args) =>
                        {
                            this.Finish();
                        });
                        dlg.Show();
                    }
                    else
                    {
                        // A student who already has a school needs nothing more here, so the
                        // activity closes.
                        this.Finish();
                    }

                });
            }
            catch (SyncronisationException ex1)
            {
                // A null name row means the email came from the stored student, so the stored
                // email is kept and only the password is cleared.
                if (greynameitem != null)
                {
                    greynameitem.righttext = translator.Fetch("Benutzername / Email", language);
                    email = "";
                    hasemail = false;

                }
                    
                greypasswortitem.righttext = translator.Fetch("Passwort", language);
                this.RunOnUiThread(() => this.ListView.InvalidateViews());
                passwort = "";

                this.RunOnUiThread(() => progressdialog.Dismiss());
                this.RunOnUiThread(() =>
                {
                    // A title starting with "arablizenz" routes to the Arabic warning screen; any
                    // other result shows its translated title and message, and "Ok" rebuilds the
                    // list.
                    if(ex1.syncResult.Title.StartsWith("arablizenz"))
                    {
                        //Arabische nachricht
                        Intent intent = new Intent(this, typeof(ArabischWarnungActivity));
                        intent.SetFlags(ActivityFlags.NewTask | ActivityFlags.ClearTask);
                        StartActivity(intent);
                    }
                    else
                    {
                        // Points DBController at the same database files make_views uses before
                        // the dialog leads back into make_views.
                        DBController.SetupDatabasePaths(this.ApplicationContext.FilesDir + "/fenvizaschueler.sqlite", this.ApplicationContext.FilesDir + "/Katalog_042018v2.sqlite");
                        var dlg = new Android.App.AlertDialog.Builder(this).Create();
                        dlg.SetTitle(translator.Fetch(ex1.syncResult.Title, language));
                        dlg.SetMessage(translator.Fetch(ex1.syncResult.Nachricht, language));
                        dlg.SetCancelable(false);
                        dlg.SetButton2("Ok", (o, args) =>
                        {
                            this.make_views();
                        });
                        dlg.Show();
                    }
                });
            }
        }

        /// <summary>
        /// Called after each username or password prompt. It writes connectiontyp = 2 on every
        /// call, but starts a sync only when an email was entered and both values are non-empty.
        /// For example, entering only the username writes the preference and stops; entering the
        /// password afterwards starts the sync.
        /// </summary>
        public void speichern()
        {
            var pref = GetSharedPreferences("settings", FileCreationMode.Private);

            var utc = pref.Edit();
            utc.PutInt("connectiontyp", 2);
            utc.Commit();

            {
                if (hasemail && email.Length > 0 && passwort.Length > 0)
                {
                    // The progress dialog is shown before the connectivity check so make_sync can
                    // update it; offline, it is dismissed and a no-internet dialog appears
                    // instead.
                    progressdialog = Android.App.ProgressDialog.Show(this, "", translator.Fetch("checkingInternet", language), true);
                    if (!isOnline())
                    {
                        // Already on the UI thread here, so RunOnUiThread runs the dismiss
                        // immediately.
                        this.RunOnUiThread(() => progressdialog.Dismiss());
                        var dlg = new Android.App.AlertDialog.Builder(this).Create();
                        dlg.SetTitle(translator.Fetch("noInternet1", language));
                        dlg.SetMessage(translator.Fetch("noInternet2", language));

                        dlg.SetButton("Ok", (o, args) =>
                        {
                        });
                        dlg.Show();
                    }
                    else
                    {
                        // Create and start a worker thread
                        ThreadPool.QueueUserWorkItem(o => make_sync());
                    }

                }
            }
        }

        /// <summary>
        /// Prompts with masked input; empty input is ignored. The row's right text stays the
        /// generic "Passwort" label so the password is never displayed, and confirming calls
        /// speichern.
        /// </summary>
        public void set_password()
        {
            var alert = new Android.App.AlertDialog.Builder(this);
            EditText input = (EditText)LayoutInflater.Inflate(Resource.Layout.generic_popup_edittext, null);
            alert.SetTitle(translator.Fetch("Passwort", language));
            input.Text = "";
            input.InputType = Android.Text.InputTypes.TextVariationPassword | Android.Text.InputTypes.ClassText;
            alert.SetView(input);
            alert.SetPositiveButton("Ok", (a, b) =>
            {
                if (input.Text != null && input.Text.Length > 0)
                {
                    haspasswort = true;
                    greypasswortitem.righttext = translator.Fetch("Passwort", language);
                    passwort = input.Text;
                    this.ListView.InvalidateViews();
                    speichern();
                }
            });

            alert.SetNegativeButton(translator.Fetch("Abbrechen", language), (a, b) =>
            {
            });

            alert.Show();
        }

        /// <summary>
        /// Rebuilds the whole screen from preferences and the stored student; called from OnResume
        /// and from dialogs after sync results. Any failure is reported through SendException
        /// instead of crashing.
        /// </summary>
        public void make_views()
        {

            try
            {


                // Database paths must be set before the student is read below.
                BribeVo.DBController.SetupDatabasePaths(this.ApplicationContext.FilesDir + "/fenvizaschueler.sqlite", this.ApplicationContext.FilesDir + "/Katalog_042018v2.sqlite");
                var pref = GetSharedPreferences("settings", FileCreationMode.Private);
                make_new_sync = pref.GetBoolean("make_new_sync", false);
                fahrschulmodus = pref.GetBoolean("fahrschulmodus", false);
                fahrschulmodusguid = pref.GetString("fahrschulmodusguid", "");
            
            SetContentView(Resource.Layout.zugangsdatenactivity);


            BribeVo.Schueler schueler = null;

            schueler = BribeVo.DBController.GetSchueler();

            //Sprache ändern nur für neue creds
            if ((schueler == null || schueler.email == null || schueler.email == "" || (fahrschulmodus && make_new_sync)))
            {
                // ISO 639-2 codes can appear in both the terminology and bibliographic forms,
                // hence pairs such as "deu"/"ger"; any unlisted language falls back to "DE".
                language = Java.Util.Locale.Default.ISO3Language;

                if (language == "deu" || language == "ger")
                    language = Tools.getBCP47LangCode("DE");
                else if (language == "eng")
                    language = Tools.getBCP47LangCode("EN");
                else if (language == "fra" || language == "fre")
                    language = Tools.getBCP47LangCode("FR");
                else if (language == "ell" || language == "gre")
                    language = Tools.getBCP47LangCode("GR");
                else if (language == "ita")
                    language = Tools.getBCP47LangCode("IT");
                else if (language == "por")
                    language = Tools.getBCP47LangCode("PO");
                else if (language == "pol")
                    language = Tools.getBCP47LangCode("PL");
                else if (language == "ron" || language == "rum")
                    language = Tools.getBCP47LangCode("RM");
                else if (language == "rus")
                    language = Tools.getBCP47LangCode("RS");
                else if (language == "esp" || language == "spa")
                    language = Tools.getBCP47LangCode("SP");
                else if (language == "tur")
                    language = Tools.getBCP47LangCode("TU");
                else
                    language = Tools.getBCP47LangCode("DE");
            }
            else
            {
                // The stored Sprache value is passed straight to getBCP47LangCode without the
                // locale mapping.
                language = Tools.getBCP47LangCode(schueler.Sprache);
            }

            deviceID = BribeVo.DBController.GetMD5Hash(Android.Provider.Settings.Secure.GetString(this.ApplicationContext.ContentResolver, Android.Provider.Settings.Secure.AndroidId));

            // Created only after `language` is settled; every label below uses both.
            translator = new Localization.Translator();

            var header = (LinearLayout)LayoutInflater.Inflate(Resource.Layout.generic_header_white, null);
            var footer = new TextView(this);

            TextView headertext = header.FindViewById<TextView>(Resource.Id.txtShadow);
            headertext.Text = translator.Fetch("Zugangsdaten", language);

            ListView.AddHeaderView(header);
            ListView.AddFooterView(footer);

            BribeVo.DBController.SetupDatabasePaths(this.ApplicationContext.FilesDir + "/fenvizaschueler.sqlite", this.ApplicationContext.FilesDir + "/Katalog_042018v2.sqlite");
            var dbschueler = BribeVo.DBController.GetSchueler();
            // A registered student, when not being replaced, gets the stored email and counts as
            // having a password, so the username row below becomes read-only.
            if (dbschueler.Registriert == 1 && !make_new_sync)
            {
                email = dbschueler.email;
                haspasswort = true;
            }

            data = new List<MyGenericView>();

            // An empty email yields an editable username row; otherwise a fixed row shows the
            // email and cannot be tapped into a prompt.
            if (email == "")
            {
                hasemail = false;
                greynameitem = new MyTextGreyTextArrowItem(translator.Fetch("Nutzername", language), translator.Fetch("Benutzername / Email", language), () =>
                    {

                        var alert = new Android.App.AlertDialog.Builder(this);
                        EditText input = (EditText)LayoutInflater.Inflate(Resource.Layout.generic_popup_edittext, null);
                        alert.SetTitle(translator.Fetch("Nutzername", language));
                        input.Text = email;
                        // Visible-password input with suggestions off keeps the keyboard from
                        // autocorrecting or suggesting the username.
                        input.InputType = Android.Text.InputTypes.TextVariationVisiblePassword | Android.Text.InputTypes.TextFlagNoSuggestions;

                        alert.SetView(input);
                        alert.SetPositiveButton("Ok", (a, b) =>
                            {
                                if (input.Text != null && input.Text.Length > 0)
                                {
                                    email = input.Text;
                                    greynameitem.righttext = email;
                                    hasemail = true;
                                    this.ListView.InvalidateViews();
                                    speichern();
                                }
                            });

                        alert.SetNegativeButton(translator.Fetch("Abbrechen", language), (a, b) =>
                        {
                        });

                        alert.Show();


                    }, false);
                data.Add(greynameitem);
            }
            else
            {
                hasemail = true;
                canchangeemail = false;
                data.Add(new MyZugangsdatenItem(translator.Fetch("Nutzername", language), email, false, false, () =>
                {

                }));
            }
            // The password row always opens set_password and shows only the generic label, whether
            // or not a password is known.
            if (haspasswort)
            {
                greypasswortitem = new MyTextGreyTextArrowItem(translator.Fetch("Passwort", language), translator.Fetch("Passwort", language), () => {
                    set_password();
                }, false);

                data.Add(greypasswortitem);
            }
            else
            {
                greypasswortitem = new MyTextGreyTextArrowItem(translator.Fetch("Passwort", language), translator.Fetch("Passwort", language), () =>
                {
                    set_password();
                }, false);

                data.Add(greypasswortitem);
            }

            // Registered students without a school get a help text before the assignment row.
            if (dbschueler != null && dbschueler.Registriert == 1)
                if (dbschueler.Fahrschule == null || dbschueler.Fahrschule == "") {

                    data.Add(new MySimpleTextItem(translator.Fetch("ZuordnenHilfe", language)));
                      }

            // The school section is hidden only when driving-school mode and a pending replace are
            // both set. An assigned school is shown read-only; otherwise a row prompts for a code.
            if (dbschueler != null && dbschueler.Registriert == 1 && (!fahrschulmodus || !make_new_sync))
            {
                if (dbschueler.Fahrschule != null && dbschueler.Fahrschule != "")
                {


                    data.Add(new MyZugangsdatenItem(translator.Fetch("Fahrschulzuordnung", language), dbschueler.Fahrschule, false, false, () =>
                    {

                    }));
                }
                else
                {
                    fahrschulzuordnungitem = new MyTextGreyTextArrowItem(translator.Fetch("Fahrschulzuordnung", language), translator.Fetch("Fahrschulcode", language), () =>
                    {
                        var alert = new Android.App.AlertDialog.Builder(this);
                        EditText input = (EditText)LayoutInflater.Inflate(Resource.Layout.generic_popup_edittext, null);
                        alert.SetTitle(translator.Fetch("Fahrschulcode", language));
                        input.Text = fahrschulcode;

                        input.InputType = Android.Text.InputTypes.TextVariationVisiblePassword | Android.Text.InputTypes.TextFlagNoSuggestions;


                        alert.SetView(input);
                        alert.SetPositiveButton("Ok", (a, b) =>
                        {
                            // Empty input is ignored; otherwise the code is stored, a progress
                            // dialog appears and, if online, new_fahrschulcode runs on the thread
                            // pool.
                            if (input.Text != null && input.Text.Length > 0)
                            {
                                fahrschulcode = input.Text;


                                progressdialog = Android.App.ProgressDialog.Show(this, "", translator.Fetch("checkingInternet", language), true);
                                if (!isOnline())
                                {
                                    this.RunOnUiThread(() => progressdialog.Dismiss());
                                    var dlg = new Android.App.AlertDialog.Builder(this).Create();
                                    dlg.SetTitle(translator.Fetch("noInternet1", language));
                                    dlg.SetMessage(translator.Fetch("noInternet2", language));

                                    dlg.SetButton("Ok", (o, args) =>
                                    {
                                    });
                                    dlg.Show();
                                }
                                else
                                {
                                    // Create and start a worker thread
                                    ThreadPool.QueueUserWorkItem(o => new_fahrschulcode());
                                }

                            }
                        });

                        alert.SetNegativeButton(translator.Fetch("Abbrechen", language), (a, b) =>
                        {
                        });

                        alert.Show();
                    }, false);

                    data.Add(fahrschulzuordnungitem);
                }
            }

            // Licence rows appear only for a student with an email, under the same mode condition
            // as the school section; the expiry is shown as a short date.
            if (dbschueler != null && dbschueler.email != null && dbschueler.email != "" && (!fahrschulmodus || !make_new_sync))
            {
                data.Add(new MyColoredTextItem(translator.Fetch("Lizenz", language), "", false, true, () => {
                }));

                data.Add(new MyZugangsdatenItem(translator.Fetch("gültig bis", language), dbschueler.LizenzGueltigBis.ToShortDateString(), false, false, () =>
                {

                }));

                data.Add(new MyTextGreyTextArrowItem(translator.Fetch("Lizenz verlängern", language), "", () =>
                {
                    StartActivity(typeof(LizenzverlaengernActivity));
                    //lizenz verlängern
                }, false));

            }

            // The forgotten-password and support sections are added for every student, whatever
            // the login state.
            data.Add(new MyColoredTextItem(translator.Fetch("Passwort vergessen", language), "", false, true, () => {
            }));


            
            data.Add(new MyTextGreyTextArrowItem(translator.Fetch("Passwort vergessen", language), "", () =>
            {
                StartActivity(typeof(PasswortvergessenActivity));
            }, false));

            data.Add(new MyColoredTextItem(translator.Fetch("Support", language), "", false, true, () => {
            }));
            // Asks for confirmation with four translated text lines; "Ja" opens a category picker
            // whose choice becomes the mail subject.
            supportitem = new MyTextGreyTextArrowItem(translator.Fetch("Support kontaktieren", language), "", () =>
            {
                var dlg = new Android.App.AlertDialog.Builder(this).Create();
                dlg.SetMessage(translator.Fetch("lizenz1", language)+"\n"+translator.Fetch("lizenz2", language) + "\n" + translator.Fetch("lizenz3", language) + "\n" + translator.Fetch("lizenz4", language));
                dlg.SetCancelable(false);
                dlg.SetButton(translator.Fetch("Ja", language), (o, args) =>
                {
                    var alert = new Android.App.AlertDialog.Builder(this);
                    alert.SetTitle("Klassifizierung der Supportanfrage");
                    // Categories are fixed German strings, not translated, and are sent as the
                    // subject text.
                    string[] dberechnung = { "Anderes", "Probleme beim Download der Mediadateien", "Zugangsdaten vergessen", "Ändern der Sprache", "Probleme bei der Anmeldung" };
                    // Captured by the selection callback; it stays 0 if "Ok" is pressed without a
                    // change, matching the preselected first entry.
                    int which = 0;
                    alert.SetSingleChoiceItems(dberechnung, 0, (o2, args2) =>
                    {
                        which = args2.Which;
                    });
                    alert.SetPositiveButton("Ok", (a, b) =>
                    {
                        // Each case passes the entry at the same index, so the subject is
                        // dberechnung[which].
                        switch (which)
                        {
                            case 0: send_email(dberechnung[0]); break;
                            case 1: send_email(dberechnung[1]); break;
                            case 2: send_email(dberechnung[2]); break;
                            case 3: send_email(dberechnung[3]); break;
                            case 4: send_email(dberechnung[4]); break;
                        }

                    });
                    alert.SetNegativeButton("Abbrechen", (a, b) =>
                    {
                    });

                    alert.Show();


                });
                dlg.SetButton2(translator.Fetch("Nein", language), (o, args) =>
                {

                });
                dlg.Show();
            }, true);
            data.Add(supportitem);

            // Setting the adapter last makes the completed `data` list the visible content.
            ListAdapter = new MyList.MyAdapter.MySimpleGenericAdapter<MyGenericView>(true, this, data);
        }
            catch(Exception e)
            {
                DalviNixApplication.SendException(e, "ZugangsdatenActivity", this, "Unbekannter Fehler. Der Vorgang konnte nicht ausgeführt werden");
            }
        }

        /// <summary>
        /// Builds an ACTION_SEND intent typed message/rfc822 so the chooser offers mail apps. The
        /// recipient is fixed, the subject is the chosen category, and the body holds the stored
        /// student's email, the device model and the Android release. With no matching app, the
        /// ActivityNotFoundException is swallowed and nothing happens.
        /// </summary>
        public void send_email(string betreff)
        {

            Intent email = new Intent(Intent.ActionSend);
            email.SetType("message/rfc822");
            email.PutExtra(Intent.ExtraEmail,
                new string[] { "helpdesk@vendor.example" });
            email.PutExtra(Intent.ExtraSubject, betreff);
            var schuler = BribeVo.DBController.GetSchueler();
            email.PutExtra(Intent.ExtraText,
                "Benutzer: " + schuler.email + "\nGerät: "+ Build.Model+" Android "+ Android.OS.Build.VERSION.Release+"\nVersion: Click & Learn 18.4.1\nDeine Nachricht: ");

            try
            {
                StartActivity(Intent.CreateChooser(email, betreff));
            }
            catch (ActivityNotFoundException)
            {

            }
        }

        /// <summary>
        /// Rebuilding on every resume keeps the list current after returning from the
        /// licence-extension or password-reset screens.
        /// </summary>
        protected override void OnResume()
        {
            base.OnResume();
            make_views();
        }

        /// <summary>
        /// No content is set here; make_views in OnResume does that. RequestWindowFeature must come
        /// before content is set, which is why it runs in OnCreate.
        /// </summary>
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            RequestWindowFeature(WindowFeatures.NoTitle);
            // KeepScreenOn keeps the display awake while this screen is shown, including during
            // syncs.
            this.Window.AddFlags(WindowManagerFlags.Fullscreen | WindowManagerFlags.KeepScreenOn);

        }

        /// <summary>
        /// Runs on a thread-pool thread queued by the code prompt. It loads settings, validates the
        /// code and, on "OK", shows the school name for confirmation. Confirming queues another
        /// worker that assigns the student and then rebuilds the list; "Nein" just dismisses
        /// progress.
        /// </summary>
        public void new_fahrschulcode()
        {
            this.RunOnUiThread(() => progressdialog.SetMessage(translator.Fetch("ValidateFSCode", language)));
            var validateFahrschulcode = Sync.GetEinstellungen();
            // Wait blocks the calling thread, which is why this method only runs on a worker
            // thread.
            validateFahrschulcode.Wait();
            var sr = validateFahrschulcode.Result;
            try
            {
                var validateFahrschulcode2 = Sync.ValidateFahrschulcode(fahrschulcode);
                validateFahrschulcode2.Wait();
                // Any status other than "OK" shows the server's translated title and message
                // instead.
                if (validateFahrschulcode2.Result.Status == "OK")
                {
                    this.RunOnUiThread(() =>
                    {
                        Android.App.AlertDialog dlg = new Android.App.AlertDialog.Builder(this).Create();
                        dlg.SetMessage(validateFahrschulcode2.Result.Fahrschulname);
                        dlg.SetTitle(translator.Fetch("FSCodeValid", language));
                        dlg.SetCancelable(false);
                        dlg.SetButton2(translator.Fetch("Ja", language), (o, args) =>
                        {
                            // Create and start a worker thread
                            ThreadPool.QueueUserWorkItem(o2 =>
                            {
                                try
                                {
                                    // The stored student's ID is cast to int for the assignment
                                    // call.
                                    var schulerZuordnenTask = Sync.SchuelerZuordnen(fahrschulcode, (int)BribeVo.DBController.GetSchueler().ID);
                                    schulerZuordnenTask.Wait();
                                    var sr2 = schulerZuordnenTask.Result;
                                    this.RunOnUiThread(() =>
                                    {
                                        Tools.updateSchueler();
                                    });
                                    // Waits 3000 ms after updateSchueler is posted, then dismisses
                                    // progress and rebuilds the list so the assigned school
                                    // appears.
                                    Thread.Sleep(3000);
                                    this.RunOnUiThread(() =>
                                    {
                                        progressdialog.Dismiss();
                                        make_views();
                                    });
                                }
                                catch (SyncronisationException se)
                                {
                                    // A sync error shows its translated title and message; this
                                    // path rebuilds nothing.
                                    this.RunOnUiThread(() =>
                                    {
                                        DBController.SetupDatabasePaths(this.ApplicationContext.FilesDir + "/fenvizaschueler.sqlite", this.ApplicationContext.FilesDir + "/Katalog_042018v2.sqlite");
                                        var dlg2 = new Android.App.AlertDialog.Builder(this).Create();
                                        dlg2.SetTitle(translator.Fetch(se.syncResult.Title, language));
                                        dlg2.SetMessage(translator.Fetch(se.syncResult.Nachricht, language));
                                        dlg2.SetCancelable(false);
                                        dlg2.SetButton2("Ok", (o22, args22) =>
                                        {

                                        });
                                        dlg2.Show();
                                    });
                                }
                            });


                        });
                        dlg.SetButton(translator.Fetch("Nein", language), (o, args) =>
                        {
                            progressdialog.Dismiss();
                        });
                        dlg.Show();
                    });

                }
                else
                {
                    this.RunOnUiThread(() =>
                    {
                        DBController.SetupDatabasePaths(this.ApplicationContext.FilesDir + "/fenvizaschueler.sqlite", this.ApplicationContext.FilesDir + "/Katalog_042018v2.sqlite");
                        var dlg = new Android.App.AlertDialog.Builder(this).Create();
                        dlg.SetTitle(translator.Fetch(validateFahrschulcode2.Result.Title, language));
                        dlg.SetMessage(translator.Fetch(validateFahrschulcode2.Result.Nachricht, language));
                        dlg.SetCancelable(false);
                        dlg.SetButton2("Ok", (o, args) =>
                        {

                        });
                        dlg.Show();
                        progressdialog.Dismiss();
                    });
                }
            }
            catch
            {
                this.RunOnUiThread(() =>
                {
                    progressdialog.Dismiss();
                    Finish();
                });
            }
        }

    }
}
