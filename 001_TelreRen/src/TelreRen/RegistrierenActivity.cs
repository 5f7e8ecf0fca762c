/*
 * Registration screen that gathers login name, first and last name, two password entries, a
 * licence code and a driving-school code. Each value sits in a tappable list row that opens an
 * input dialog, writes the result back to a field and redraws the row. Entered values survive
 * recreation through the saved-instance bundle. The register row calls handle_start_sync, which
 * checks the stored privacy acceptance and connectivity before queuing make_sync on the thread
 * pool. make_sync hands every field to Sync.StartRegisterProcess behind a progress dialog that
 * SetSyncProgressText updates, and afterwards clears the privacy flag in shared preferences, which
 * OnDestroy also clears.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Provider;
using Android.Net;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using Android.Graphics;
using TelreRen.MyList;
using Android.Preferences;
using Android.Text.Method;
using Android.Text;
using System.Threading;
using TelreRen.MyList.MyView;
using BribeVo;
using System.Text.RegularExpressions;
using Android.Webkit;
using Android.Graphics.Drawables;

namespace TelreRen
{
    /// <summary>
    /// Orientation and keyboard-hidden changes are declared as handled, so turning between the two
    /// landscape sides keeps this instance; other recreation, such as after the process was killed,
    /// relies on the bundle restore in OnCreate.
    /// </summary>
    [Activity(Label = "RegistrierenActivity",  ScreenOrientation = Android.Content.PM.ScreenOrientation.SensorLandscape, ConfigurationChanges = Android.Content.PM.ConfigChanges.KeyboardHidden | Android.Content.PM.ConfigChanges.Orientation, Theme = "@android:style/Theme.NoTitleBar")]
    public class RegistrierenActivity : ListActivity, SyncProgress
    {

        /// <summary>
        /// MD5 hash of the Android ID, computed in OnCreate and sent to the registration sync as
        /// the device identifier.
        /// </summary>
        string deviceID = "";

        /// <summary>
        /// Receives a translation key, translates it into the screen language and sets it as the
        /// dialog message on the UI thread, where the dialog must be touched; progressdialog is
        /// only non-null once make_sync has created it.
        /// </summary>
        public void SetSyncProgressText(string text)
        {
            RunOnUiThread(() => progressdialog.SetMessage(translator.Fetch( text, language)));
        }



        /// <summary>
        /// Saves all seven typed values, including both password entries, so OnCreate can restore
        /// them and show them as row texts.
        /// </summary>
        protected override void OnSaveInstanceState(Bundle outState)
        {
            base.OnSaveInstanceState(outState);
            outState.PutString("email", email);
            outState.PutString("vorname", vorname);
            outState.PutString("name", name);
            outState.PutString("passwort1", passwort1);
            outState.PutString("passwort2", passwort2);
            outState.PutString("lizenzcode", lizenzcode);
            outState.PutString("fahrschulcode", fahrschulcode);
        }

        /// <summary>
        /// translator and language are set in OnCreate before any row is built; every visible text
        /// goes through translator.Fetch with this language.
        /// </summary>
        Localization.Translator translator = null;
        string language = "";
        /// <summary>
        /// Row models in display order; the list header is not part of it, which is why
        /// OnListItemClick subtracts one from the click position.
        /// </summary>
        List<MyGenericView> data = null;
        /// <summary>
        /// Row references kept as fields so their dialog callbacks and OnResume can change
        /// righttext after construction.
        /// </summary>
        MyTextGreyTextArrowItem nutzernameview = null;
        MyTextGreyTextArrowItem nameview = null;
        MyTextGreyTextArrowItem vornameview = null;
        MyTextGreyTextArrowItem passwortview1 = null;
        MyTextGreyTextArrowItem passwortview2 = null;
        MyTextGreyTextArrowItem lizenzcodeview = null;
        MyTextGreyTextArrowItem fahrschulcodeview = null;
        MyTextTextArrowItem datenschutzview = null;
        /// <summary>
        /// In-memory copy of the stored preference; handle_start_sync refuses to register while it
        /// is false.
        /// </summary>
        bool datenschutzakzeptiert = false;

        /// <summary>
        /// Current form values, empty until typed or restored from the bundle; these are exactly
        /// what make_sync sends.
        /// </summary>
        string email = "";
        string vorname = "";
        string name = "";
        string passwort1 = "";
        string passwort2 = "";
        string lizenzcode = "";
        string fahrschulcode = "";
        /// <summary>
        /// Read from preferences in OnCreate and passed unchanged to the sync; together with
        /// make_new_sync, fahrschulmodus also makes the screen use the device language.
        /// </summary>
        bool fahrschulmodus = false;
        string fahrschulmodusguid = "";

        /// <summary>
        /// Runs after OnCreate, so datenschutzview already exists; rereading the flag here makes
        /// the privacy row show the stored value each time the screen returns to the foreground,
        /// for example after the privacy activity closes.
        /// </summary>
        protected override void OnResume()
        {
            base.OnResume();
            DBController.SetupDatabasePaths(ApplicationContext.FilesDir + "/fenvizaschueler.sqlite", ApplicationContext.FilesDir + "/Katalog_042018v2.sqlite");
            var prefs = this.GetSharedPreferences("settings", FileCreationMode.Private);
            datenschutzakzeptiert = prefs.GetBoolean("datenschutzakzeptiert", false);
            if (datenschutzakzeptiert)
            {
                datenschutzview.righttext = translator.Fetch("akzeptiert", language);
            }
            else
            {
                datenschutzview.righttext = translator.Fetch("nicht akzeptiert", language);
            }
            // The row model changed without the adapter being told, so the visible rows are
            // redrawn directly.
            this.ListView.InvalidateViews();
        }

        private ProgressDialog progressdialog = null;
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            RequestWindowFeature(Android.Views.WindowFeatures.NoTitle);
            Window.SetFlags(Android.Views.WindowManagerFlags.Fullscreen, Android.Views.WindowManagerFlags.Fullscreen);
            SetContentView(Resource.Layout.listview);
            DBController.SetupDatabasePaths(ApplicationContext.FilesDir + "/fenvizaschueler.sqlite", ApplicationContext.FilesDir + "/Katalog_042018v2.sqlite");
            // The Android ID is hashed, and only the hash is kept in deviceID.
            deviceID = DBController.GetMD5Hash(Settings.Secure.GetString(ApplicationContext.ContentResolver, Settings.Secure.AndroidId));


            // Read local Settings
            var prefs = this.GetSharedPreferences("settings", FileCreationMode.Private);

            datenschutzakzeptiert = prefs.GetBoolean("datenschutzakzeptiert", false);

            fahrschulmodus = prefs.GetBoolean("fahrschulmodus", false);
            fahrschulmodusguid = prefs.GetString("fahrschulmodusguid", "");

            bool make_new_sync = prefs.GetBoolean("make_new_sync", false);

            // bundle is non-null only when the activity is recreated; the restored values replace
            // the empty defaults before the rows are built, so each row shows them instead of its
            // placeholder.
            if (bundle != null)
            {
                email = bundle.GetString("email");
                name = bundle.GetString("name");
                vorname = bundle.GetString("vorname");
                passwort1 = bundle.GetString("passwort1");
                passwort2 = bundle.GetString("passwort2");
                fahrschulcode = bundle.GetString("fahrschulcode");
                lizenzcode = bundle.GetString("lizenzcode");
            }
            Schueler schueler = null;
            schueler = DBController.GetSchueler();

            // Device language is used when no student is stored, when the stored student has no
            // email, or when a new sync is requested in driving-school mode; a stored student with
            // a non-empty email and make_new_sync false keeps schueler.Sprache.
            if (schueler == null || schueler.email == null || schueler.email == "" || (make_new_sync && fahrschulmodus))
            {
                // The ISO 639-2 three-letter code of the device locale is mapped to the app's
                // two-letter keys, matching both forms where two exist (deu/ger, fra/fre). For
                // example, a French device yields fra and then getBCP47LangCode("FR"). Any
                // language not listed falls back to DE.
                language = Java.Util.Locale.Default.ISO3Language;
                if (language == "deu" || language == "ger")
                {
                    language = Tools.getBCP47LangCode("DE");
                }
                else if (language == "eng")
                {
                    language = Tools.getBCP47LangCode("EN");
                }
                else if (language == "fra" || language == "fre")
                {
                    language = Tools.getBCP47LangCode("FR");
                }
                else if (language == "ell" || language == "gre")
                {
                    language = Tools.getBCP47LangCode("GR");
                }
                else if (language == "ita")
                {
                    language = Tools.getBCP47LangCode("IT");
                }
                else if (language == "por")
                {
                    language = Tools.getBCP47LangCode("PO");
                }
                else if (language == "pol")
                {
                    language = Tools.getBCP47LangCode("PL");
                }
                else if (language == "ron" || language == "rum")
                {
                    language = Tools.getBCP47LangCode("RM");
                }
                else if (language == "rus")
                {
                    language = Tools.getBCP47LangCode("RS");
                }
                else if (language == "esp" || language == "spa")
                {
                    language = Tools.getBCP47LangCode("SP");
                }
                else if (language == "tur")
                {
                    language = Tools.getBCP47LangCode("TU");
                }
                else
                {
                    language = Tools.getBCP47LangCode("DE");
                }
            }
            else
            {
                // The stored student's language key goes straight to getBCP47LangCode without the
                // locale mapping.
                language = Tools.getBCP47LangCode(schueler.Sprache);
            }

            translator = new Localization.Translator();

            LinearLayout header = (LinearLayout)LayoutInflater.Inflate(Resource.Layout.header, null);

            TextView title = header.FindViewById<TextView>(Resource.Id.title);
            title.Text = translator.Fetch("Registrierung", language);

            // The click handler captures this counter, so it lives as long as this activity
            // instance; the fifth tap on the header resets it to 0 and opens
            // FahrschulRegistrierungActivity, and counting then starts again.
            int count = 0;
            header.Click += (a, b) =>
            {
                count = count + 1;

                if (count == 5)
                {
                    count = 0;
                    this.StartActivity(typeof(FahrschulRegistrierungActivity));
                }
            };

            data = new List<MyGenericView>();

            // The header takes list position 0, and it is added before ListAdapter is assigned at
            // the end of OnCreate.
            ListView.AddHeaderView(header);

            // Each input row shows the current value or, when empty, a translated placeholder. A
            // tap inflates an EditText from the input layout, fills it with the current value and
            // shows it in an AlertDialog. Ok copies the text into the field and the row's
            // righttext and redraws the list; Abbrechen changes nothing.
            nutzernameview = new MyTextGreyTextArrowItem(translator.Fetch("Nutzername", language), (email == null || email == "" ? translator.Fetch("Benutzername / Email", language) : email), () => {
                AlertDialog.Builder alert = new AlertDialog.Builder((this));
                var input = (EditText)LayoutInflater.Inflate(Resource.Layout.input, null);
                alert.SetTitle(translator.Fetch("Nutzername", language));
                input.Text = email;
                // This flag combination gives a plain keyboard without word suggestions, so typed
                // login names are not autocorrected.
                input.InputType = Android.Text.InputTypes.TextFlagNoSuggestions | Android.Text.InputTypes.TextVariationVisiblePassword;
                alert.SetView(input);
                alert.SetPositiveButton("Ok", (a, b) => {
                    email = input.Text;
                    nutzernameview.righttext = email;
                    ListView.InvalidateViews();
                });
                alert.SetNegativeButton(translator.Fetch("Abbrechen", language), (a, b) => {
                });
                alert.Show();
            }, false);
            data.Add(nutzernameview);

            vornameview = new MyTextGreyTextArrowItem(translator.Fetch("Vorname", language), (vorname == null || vorname == "" ? translator.Fetch("Vorname", language) : vorname), () => {
                AlertDialog.Builder alert = new AlertDialog.Builder((this));
                var input = (EditText)LayoutInflater.Inflate(Resource.Layout.input, null);
                alert.SetTitle(translator.Fetch("Vorname",language));
                input.Text = vorname;
                input.InputType = Android.Text.InputTypes.TextVariationPersonName;
                alert.SetView(input);
                alert.SetPositiveButton("Ok", (a, b) => {
                    vorname = input.Text;
                    vornameview.righttext = vorname;
                    ListView.InvalidateViews();
                });
                alert.SetNegativeButton(translator.Fetch("Abbrechen", language), (a, b) => {
                });
                alert.Show();
            }, false);
            data.Add(vornameview);

            nameview = new MyTextGreyTextArrowItem(translator.Fetch("Name", language), (name == null || name == "" ? translator.Fetch("Name", language) : name), () => {
                AlertDialog.Builder alert = new AlertDialog.Builder((this));
                var input = (EditText)LayoutInflater.Inflate(Resource.Layout.input, null);
                alert.SetTitle(translator.Fetch("Name", language));
                input.Text = name;
                input.InputType = Android.Text.InputTypes.TextVariationPersonName;
                alert.SetView(input);
                alert.SetPositiveButton("Ok", (a, b) => {
                    name = input.Text;
                    nameview.righttext = name;
                    ListView.InvalidateViews();
                });
                alert.SetNegativeButton(translator.Fetch("Abbrechen", language), (a, b) => {
                });
                alert.Show();
            }, false);
            data.Add(nameview);


            // "." matches any single character other than a newline, so Replace turns every typed
            // character into an asterisk: "abc12" becomes "*****". Only the masked text reaches
            // the row; the field keeps the real value.
            Regex regex = new Regex(".");
            // When empty, the first password row shows its translated label followed by "...".
            passwortview1 = new MyTextGreyTextArrowItem(translator.Fetch("Passwort", language), (passwort1 == null || passwort1 == "" ? translator.Fetch("Passwort", language) + "..." : (regex.Replace(passwort1, "*"))), () => {
                AlertDialog.Builder alert = new AlertDialog.Builder((this));
                var input = (EditText)LayoutInflater.Inflate(Resource.Layout.input, null);
                alert.SetTitle(translator.Fetch("Passwort", language));
                input.Text = passwort1;
                input.InputType = Android.Text.InputTypes.ClassText | Android.Text.InputTypes.TextVariationPassword;
                alert.SetView(input);
                alert.SetPositiveButton("Ok", (a, b) => {
                    passwort1 = input.Text;
                    passwortview1.righttext = regex.Replace(passwort1, "*");
                    ListView.InvalidateViews();
                });
                alert.SetNegativeButton(translator.Fetch("Abbrechen", language), (a, b) => {
                });
                alert.Show();
            }, false);
            data.Add(passwortview1);


            passwortview2 = new MyTextGreyTextArrowItem(translator.Fetch("Passwort wiederholen", language), (passwort2 == null || passwort2 == "" ? translator.Fetch("Passwort wiederholen", language) : (regex.Replace(passwort2, "*"))), () => {
                AlertDialog.Builder alert = new AlertDialog.Builder((this));
                var input = (EditText)LayoutInflater.Inflate(Resource.Layout.input, null);
                alert.SetTitle(translator.Fetch("Passwort wiederholen", language));
                input.Text = passwort2;
                input.InputType = Android.Text.InputTypes.ClassText | Android.Text.InputTypes.TextVariationPassword;
                alert.SetView(input);
                alert.SetPositiveButton("Ok", (a, b) => {
                    passwort2 = input.Text;
                    passwortview2.righttext = regex.Replace(passwort2, "*");
                    ListView.InvalidateViews();
                });
                alert.SetNegativeButton(translator.Fetch("Abbrechen", language), (a, b) => {
                });
                alert.Show();
            }, false);
            data.Add(passwortview2);


            // The empty placeholder is a fixed pattern string and is not translated.
            lizenzcodeview = new MyTextGreyTextArrowItem(translator.Fetch("Lizenzcode", language), (lizenzcode == null || lizenzcode == "" ? "XX-XXXXXXXX" : (lizenzcode)), () => {
                AlertDialog.Builder alert = new AlertDialog.Builder((this));
                var input = (EditText)LayoutInflater.Inflate(Resource.Layout.input, null);
                alert.SetTitle(translator.Fetch("Lizenzcode", language));
                input.Text = lizenzcode;
                input.InputType = Android.Text.InputTypes.TextVariationEmailAddress;
                alert.SetView(input);
                alert.SetPositiveButton("Ok", (a, b) => {
                    // A code starting with lowercase ar or uppercase AR is not stored. Instead the
                    // stored student is dropped and ArabischWarnungActivity starts with ClearTask
                    // and NewTask, which clears the existing task and so removes this screen.
                    // Mixed case such as "Ar" is kept as a normal code.
                    if ((input.Text != null && input.Text.StartsWith("ar")) || input.Text.StartsWith("AR"))
                    {
                        DBController.DropSchueler(DBController.GetSchueler());
                        Intent intent = new Intent(this, typeof(ArabischWarnungActivity));
                        intent.SetFlags(ActivityFlags.ClearTask | ActivityFlags.NewTask);
                        StartActivity(intent);
                    }
                    else
                    {
                        lizenzcode = input.Text;
                        lizenzcodeview.righttext = lizenzcode;
                        ListView.InvalidateViews();
                    }
                });
                alert.SetNegativeButton(translator.Fetch("Abbrechen", language), (a, b) => {
                });
                alert.Show();
            }, false);
            data.Add(lizenzcodeview);


            fahrschulcodeview = new MyTextGreyTextArrowItem(translator.Fetch("Fahrschulcode", language), (fahrschulcode == null || fahrschulcode == "" ? translator.Fetch("Fahrschulcode", language) : (fahrschulcode)), () => {
                AlertDialog.Builder alert = new AlertDialog.Builder((this));
                var input = (EditText)LayoutInflater.Inflate(Resource.Layout.input, null);
                alert.SetTitle(translator.Fetch("Fahrschulcode", language));
                input.Text = fahrschulcode;
                input.InputType = Android.Text.InputTypes.TextFlagNoSuggestions | Android.Text.InputTypes.TextVariationVisiblePassword;
                alert.SetView(input);
                alert.SetPositiveButton("Ok", (a, b) => {
                    fahrschulcode = input.Text;
                    fahrschulcodeview.righttext = fahrschulcode;
                    ListView.InvalidateViews();
                });
                alert.SetNegativeButton(translator.Fetch("Abbrechen", language), (a, b) => {
                });
                alert.Show();
            }, false);
            data.Add(fahrschulcodeview);


            // The two branches differ only in the right-hand text; both rows open
            // DatenschutzbestimmungActivity.
            if (datenschutzakzeptiert)
            {
                datenschutzview = new MyTextTextArrowItem(translator.Fetch("Datenschutzbestimmungen", language), translator.Fetch("akzeptiert", language), () =>
                {
                    this.StartActivity(typeof(DatenschutzbestimmungActivity));
                });

            }
            else
            {
                datenschutzview = new MyTextTextArrowItem(translator.Fetch("Datenschutzbestimmungen", language), translator.Fetch("nicht akzeptiert", language), () =>
                {
                    this.StartActivity(typeof(DatenschutzbestimmungActivity));
                });
            }
            data.Add(datenschutzview);

            // This heading row and the closing info text do nothing on click, because
            // OnListItemClick only invokes actions on arrow rows.
            data.Add(new MyColoredTextItem(translator.Fetch("Registrierung", language), "", false, true, () => { }, 0, false));
            data.Add(new MyTextTextArrowItem(translator.Fetch("Jetzt registrieren", language), "", () =>
            {
                handle_start_sync();
            }));

            data.Add(new MySimpleTextItem("Für die Fahrschulzuordnung benötigen Sie einen Fahrschulcode.\nSollten Sie diesen noch nicht erhalten haben, fragen Sie bitte in Ihrer Fahrschule danach."));

            // The adapter is given data itself, so later changes to row objects show up after
            // InvalidateViews.
            ListAdapter = new MyList.MyAdapter.MySimpleGenericAdapter<MyGenericView>(true, this, data);
        }


        /// <summary>
        /// The checks run in order and each one stops the method with its own dialog, so make_sync
        /// is queued only when privacy is accepted and a network is available.
        /// </summary>
        public void handle_start_sync()
        {   
            // Datenschutzbestimmungen
            if (!datenschutzakzeptiert)
            {
                // The dialog cannot be dismissed by back or an outside tap; only its Ok button
                // closes it.
                var alert2 = new AlertDialog.Builder(this).Create();
                alert2.SetTitle(translator.Fetch("Datenschutzbestimmungen", language));
                alert2.SetMessage(translator.Fetch("acceptDS", language));
                alert2.SetCancelable(false);
                alert2.SetButton2("Ok", (o, args) =>
                {

                });
                alert2.Show();
                return;
            }

            // Internet
            if (!isOnline())
            {
                var alert2 = new AlertDialog.Builder(this).Create();
                alert2.SetTitle(translator.Fetch("noInternet1",language));
                alert2.SetMessage(translator.Fetch("noInternet2",language));
                alert2.SetButton("Ok", (o, args) =>
                {

                });
                alert2.Show();
                return;
            }


            // Registration runs on a pool thread because make_sync blocks in
            // Sync.StartRegisterProcess and in a three-second sleep.
            ThreadPool.QueueUserWorkItem(o => make_sync());
        }

        /// <summary>
        /// Returns true when an active network exists and is connected or still connecting; with no
        /// active network it returns false.
        /// </summary>
        public bool isOnline()
        {
            ConnectivityManager cm = (ConnectivityManager)GetSystemService(Context.ConnectivityService);
            return cm.ActiveNetworkInfo != null && cm.ActiveNetworkInfo.IsConnectedOrConnecting;               
        }

        /// <summary>
        /// Runs on a pool thread, and every UI access is posted with RunOnUiThread. Posts from one
        /// thread run in order, so the dialog exists before the first SetMessage and before any
        /// later posted progress update.
        /// </summary>
        public void make_sync()
        {
            RunOnUiThread(() => progressdialog = ProgressDialog.Show(this, "", "", true));
            // This first message comes from Tools.get_translation, not translator.Fetch.
            RunOnUiThread(() => progressdialog.SetMessage(Tools.get_translation("connecting")));

            try
            {
                Sync.StartRegisterProcess(this, email, vorname, name, passwort1, passwort2, lizenzcode, deviceID, fahrschulmodus, fahrschulmodusguid, fahrschulcode);
            }
            catch (SyncronisationException ex)
            {
                RunOnUiThread(() => progressdialog.Dismiss());
                RunOnUiThread(() =>
                {
                    // Database paths are set again on the UI thread before the error dialog
                    // appears.
                    DBController.SetupDatabasePaths(ApplicationContext.FilesDir + "/fenvizaschueler.sqlite", ApplicationContext.FilesDir + "/Katalog_042018v2.sqlite");
                    var alertDialog = new AlertDialog.Builder(this).Create();
                    alertDialog.SetTitle(translator.Fetch(ex.syncResult.Title, language));
                    alertDialog.SetMessage(translator.Fetch(ex.syncResult.Nachricht, language));
                    alertDialog.SetCancelable(false);
                    alertDialog.SetButton2("Ok", (o, args) =>
                    {
                        alertDialog.Dismiss();
                    });
                    alertDialog.Show();
                });
                return;
            }
           

            // Success path: redraw the rows, then run Tools.updateSchueler on the UI thread.
            RunOnUiThread(() => ListView.InvalidateViews());

            RunOnUiThread(() =>
            {
                Tools.updateSchueler();
            });

            // Keeps the progress dialog up for three seconds after the posts above, and only then
            // runs the final block.
            Thread.Sleep(3000);

            RunOnUiThread(() => {
                var prefs = GetSharedPreferences("settings", FileCreationMode.Private);
                var prefEditor = prefs.Edit();
                // Clearing the flag means the next registration needs a fresh acceptance; the
                // dialog is then dismissed and the activity finished.
                prefEditor.PutBoolean("datenschutzakzeptiert", false);
                prefEditor.Commit();

                progressdialog.Dismiss();
                Finish();
            });
        }

        /// <summary>
        /// Clears the stored acceptance again, so it does not outlast this screen even when no
        /// registration happened.
        /// </summary>
        protected override void OnDestroy()
        {
            base.OnDestroy();
            
            var prefs = this.GetSharedPreferences("settings", FileCreationMode.Private);
            var prefEditor = prefs.Edit();
            prefEditor.PutBoolean("datenschutzakzeptiert", false);                
            prefEditor.Commit();
        }

        /// <summary>
        /// Position 0 is the header, so the item at position p is data[p - 1]. For example,
        /// position 1 opens the login-name dialog from data[0], and position 10 runs the register
        /// row at data[9]. Other row types are ignored, and any exception thrown by a row action is
        /// caught and dropped.
        /// </summary>
        protected override void OnListItemClick(ListView l, View v, int position, long id)
        {
            try
            {
                if (position > 0 && position <= data.Count)
                {
                    if (data[position - 1] is MyTextTextArrowItem)
                    {
                        ((MyTextTextArrowItem)data[position - 1]).methode.Invoke();
                    }
                    else if (data[position - 1] is MyTextGreyTextArrowItem)
                    {
                        ((MyTextGreyTextArrowItem)data[position - 1]).methode.Invoke();
                    }
                }
            }
            catch
            {
            }
        }
        
    }
}
