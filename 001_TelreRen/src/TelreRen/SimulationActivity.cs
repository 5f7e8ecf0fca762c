/*
 * Runs one exam simulation screen. OnCreate either restores a PruefungsSimulation from static
 * application fields or builds a new one, wires every view and handler, and then calls load_frage
 * for the starting index. Navigation works on one flat zero-based index over all questions.
 * load_frage maps that index to a question group and an offset inside it, and the bottom menu uses
 * the same mapping with redposition, greenposition and fragenoffset. The answer widgets are
 * created once and re-added for each question, and their handlers write straight into the current
 * question's Antwort objects. Submitting evaluates and saves the simulation, then opens the detail
 * evaluation with the question numbers in display order.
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
using Android.Runtime;
using Android.Speech.Tts;
using Android.Views;
using Android.Widget;
using Android.Text;
using Android.Text.Method;
using System.IO;
using BribeVo;

using Android.Util;

namespace TelreRen
{
    /// <summary>
    /// Landscape follows the sensor, and orientation and keyboard changes are declared as handled,
    /// so rotating the device does not recreate the activity. The two ConfigChanges flags are
    /// combined as ints and cast back.
    /// </summary>
    [Activity(Label = "SimulationActivity", Theme = "@android:style/Theme.NoTitleBar", ScreenOrientation = ScreenOrientation.SensorLandscape, ConfigurationChanges = (Android.Content.PM.ConfigChanges)((int)Android.Content.PM.ConfigChanges.Orientation | (int)Android.Content.PM.ConfigChanges.KeyboardHidden))]
    public class SimulationActivity : Activity
    {

        /// <summary>
        /// The exam whose questions are shown. OnSaveInstanceState hands it to a static field so a
        /// recreated activity can continue the same exam.
        /// </summary>
        BribeVo.PruefungsSimulation simulation = null;
        /// <summary>
        /// Flat zero-based index over all questions of all groups. The next button and the menu
        /// clicks move it, and load_frage receives it.
        /// </summary>
        int position = 0;
        Button weiterbutton = null;
        /// <summary>
        /// Shows the question image or a video frame. Its bitmap is recycled before a new drawable
        /// replaces it, to free pixel memory early.
        /// </summary>
        ResizableImageView fragebild = null;
        ImageView speakerbutton = null;
        LinearLayout antwort1layout = null;
        LinearLayout antwort2layout = null;
        LinearLayout antwort3layout = null;
        /// <summary>
        /// The three check boxes are created in code rather than taken from the layout. add_fragen
        /// adds them to the answer layouts for each multi-select question.
        /// </summary>
        CheckBox antwort1box = null;
        CheckBox antwort2box = null;
        CheckBox antwort3box = null;
        /// <summary>
        /// Text-type answers are shown as a text before the field, the numeric input antwort1input,
        /// and a text after it. Only the first answer slot uses this form.
        /// </summary>
        TextView antwort1davor = null;
        TextView antwort1danach = null;
        EditText antwort1input = null;
        TextView bildunterschrift = null;
        TextView videofragetext = null;
        TextView antwort1view = null;
        TextView antwort2view = null;
        TextView antwort3view = null;


        Button filmstartenbutton = null;
        Button zuraufgabenstellungbutton = null;



        /// <summary>
        /// Last index actually passed to load_frage. This value, not position, is saved for
        /// restoring.
        /// </summary>
        int tmpposition = 0;

        TextView fragepunkte = null;
        TextView fragenummer = null;
        RelativeLayout bildrelativelayout = null;

        TextView frageposition = null;
        /// <summary>
        /// All questions of the simulation in flat display order. load_frage writes the loaded
        /// question back at its index, so a replaced variant stays in this list too.
        /// </summary>
        List<BribeVo.Frage> fragen = null;
        /// <summary>
        /// The question currently shown. The marking, speech and video handlers all read it at the
        /// moment they fire.
        /// </summary>
        BribeVo.Frage frage = null;
        TextView fragetext = null;
        ImageButton markierenbutton = null;

        RelativeLayout bottomlayout = null;
        RelativeLayout toplayout = null;
        RelativeLayout bottommenu = null;
        RelativeLayout fragenmenu = null;
        ImageButton upbutton = null;
        ImageButton downbutton = null;
        LinearLayout fragenklassenlistelayout = null;
        LinearLayout fragenlistelayout = null;

        /// <summary>
        /// Question groups in display order. Summing their Fragen counts gives the flat start index
        /// of each group.
        /// </summary>
        List<BribeVo.PruefungsFragen> pruefungsfragen;
        /// <summary>
        /// Number badges of the group currently listed in the menu, indexed by offset within that
        /// group. redposition indexes into this list.
        /// </summary>
        List<TextView> fragenlisteinmenu;
        /// <summary>
        /// One entry per group, in the order of pruefungsfragen. greenposition indexes into this
        /// list.
        /// </summary>
        List<TextView> klassenlisteinmenu;


        /// <summary>
        /// Offset, within the listed group, of the badge drawn with red text. frage_clicked uses it
        /// as the previous selection to un-highlight.
        /// </summary>
        int redposition = 0;
        /// <summary>
        /// Index of the highlighted group entry. It is reset to 0 when the next button wraps around
        /// to the first question.
        /// </summary>
        int greenposition = 0;
        /// <summary>
        /// Flat index of the first question of the group listed in the menu. Adding a badge offset
        /// to it gives the flat index to load.
        /// </summary>
        int fragenoffset = 0;

        Button abgebenbutton = null;
        /// <summary>
        /// Answer list of the current question. The check box and input handlers write into entries
        /// 0 to 2, so the user's choices are stored on the question object itself.
        /// </summary>
        List<Antwort> antworten;

        /// <summary>
        /// Menu badge that check_if_frage_ist_beantwortet recolours. It stays null until the
        /// question menu has been built once.
        /// </summary>
        TextView aktuellemenutextview = null;
        /// <summary>
        /// Group that contains the current question. load_frage sets it together with
        /// _currentQuestion.
        /// </summary>
        BribeVo.PruefungsFragen currentpruefungsfrage;
        BribeVo.Frage aktuellepruefungsfrage = null;
        /// <summary>
        /// Offset of the current question inside currentpruefungsfrage. For example, with groups of
        /// 20 and 10 questions, flat index 23 gives 3.
        /// </summary>
        int _currentQuestion = 0;
        /// <summary>
        /// Re-entry guard for antwort1input.AfterTextChanged, because writing Text inside that
        /// handler raises the event again.
        /// </summary>
        bool isediting = false;
        /// <summary>
        /// Height of the bottom area before the question menu enlarged it. open_bottom_menu
        /// restores this height.
        /// </summary>
        int bottomlayoutheight = 0;
        TextView vorantworttext = null;
        HorizontalScrollView horizontalscrollview = null;

        /// <summary>
        /// True when the current question has a video. OnActivityResult counts plays only in that
        /// case.
        /// </summary>
        bool isvideofrage = false;
        /// <summary>
        /// Set when the exam was restored from the static fields. It is passed along with errors
        /// that load_frage reports.
        /// </summary>
        bool usesavedinstance = false;
        /// <summary>
        /// When true and text-to-speech exists, touching an answer label speaks it instead of
        /// toggling its check box. The value is persisted under "speakeron".
        /// </summary>
        bool speakeron = false;

        /// <summary>
        /// Saves the running exam so a recreated activity can continue it.
        /// </summary>
        protected override void OnSaveInstanceState(Bundle outState)
        {
            base.OnSaveInstanceState(outState);

            // The state is kept in static application fields rather than in the Bundle. OnCreate
            // reads it back when it gets a non-null bundle and the fields are still set.
            DalviNixApplication.simulation = simulation;
            // tmpposition is stored because it holds the index last shown. OnCreate restores it
            // into position.
            DalviNixApplication.fragenlist = fragen;
            DalviNixApplication.fragenposition = tmpposition;
            DalviNixApplication.pruefungsfragenlist = pruefungsfragen;


        }


        /// <summary>
        /// Frees the current bitmap, drops references to views and data, and requests a collection,
        /// so the memory of a finished exam can be reclaimed soon.
        /// </summary>
        protected override void OnDestroy()
        {
            base.OnDestroy();

            // Recycling frees the bitmap's pixel memory. The view is cleared right after so it
            // never draws a recycled bitmap.
            if (fragebild.Drawable != null)
            {
                ((BitmapDrawable)fragebild.Drawable).Bitmap.Recycle();
                fragebild.SetImageDrawable(null);
            }

            // Clearing the fields removes this activity's references to the simulation, the views
            // and the lists, so the collector can reclaim them.
            simulation = null;
 weiterbutton = null;
 fragebild = null;
 antwort1layout = null;
 antwort2layout = null;
 antwort3layout = null;
 antwort1box = null;
 antwort2box = null;
 antwort3box = null;
 antwort1davor = null;
 antwort1danach = null;
 antwort1input = null;
 bildunterschrift = null;

videofragetext = null;



            filmstartenbutton = null;
 zuraufgabenstellungbutton = null;
 fragepunkte = null;
 fragenummer = null;
 frageposition = null;
 fragen = null;
 frage = null;
 fragetext = null;
 bottomlayout = null;
 toplayout = null;
 bottommenu = null;
 fragenmenu = null;
 upbutton = null;
 downbutton = null;
 markierenbutton = null;

 fragenlistelayout = null;
 fragenklassenlistelayout = null;

 pruefungsfragen = null;
 fragenlisteinmenu = null;
 klassenlisteinmenu = null;

 antworten = null;
 abgebenbutton = null;
 currentpruefungsfrage = null;

 aktuellemenutextview = null;
 aktuellepruefungsfrage = null;
 vorantworttext = null;
 horizontalscrollview = null;


            // Asks for a collection right away, after the fields above have been nulled.
            GC.Collect();
        }


        /// <summary>
        /// The back key does not leave directly. A three-button dialog offers to continue (only
        /// closes the dialog), to cancel (finishes without saving), or to evaluate and save the
        /// exam before opening the detail evaluation.
        /// </summary>
        public override void OnBackPressed()
        {
            // Set only when Show returns at the end of this method. The evaluate handler reads it
            // later, when the user taps, so it is set by then.
            AlertDialog alertdialog = null;
            AlertDialog.Builder alerbuilder = new AlertDialog.Builder(this);
            alerbuilder.SetMessage(Tools.get_translation("cancelSimulation1"));
            alerbuilder.SetNeutralButton(Tools.get_translation("Fortsetzen"), delegate
            {
            });
            alerbuilder.SetNegativeButton(Tools.get_translation("Abbrechen"), delegate
            {
                Finish();
            });
            alerbuilder.SetPositiveButton(Tools.get_translation("Bewerten"), delegate
            {
                // Preferences are read inside the handler, so the school-mode flag is current at
                // the moment of the tap.
                ISharedPreferences settings = this.GetSharedPreferences("settings", FileCreationMode.Private);




                // Database paths are set again right before evaluating and saving, as this code
                // does before each database call.
                BribeVo.DBController.SetupDatabasePaths(this.ApplicationContext.FilesDir + "/fenvizaschueler.sqlite", this.ApplicationContext.FilesDir + "/Katalog_042018v2.sqlite");

                // In school mode the exam is flagged as a pre-exam before evaluation and saving,
                // so the flag is part of what gets saved.
                if (settings.GetBoolean("fahrschulmodus", false))
                {
                    simulation.IstVorpruefung = true;
                }

                // Disables the Continue button of the dialog whose evaluate button triggered this
                // handler.
                alertdialog.GetButton((int)(DialogButtonType.Neutral)).Enabled = false;


                // Evaluation comes before saving, so the results are part of what is saved. The ID
                // below is read only after both calls.
                simulation.Auswerten();
                simulation.SpeicherSimulation();

                // The detail activity gets the exam ID.
                Intent detailintent = new Intent(this, typeof(PruefungssimulationDetailAuswertungActivity));
                detailintent.PutExtra("PruefungID", simulation.ID);

                // Sets the "sync" preference to true. Commit writes it synchronously before the
                // next screen starts.
                ISharedPreferencesEditor edit = settings.Edit();
                edit.PutBoolean("sync", true);
                edit.Commit();


                // Total number of questions over all groups. For example, groups of 20 and 10 give
                // an array of 30.
                int laenge = 0;
                foreach (BribeVo.PruefungsFragen pruefungsfragensorteiung in pruefungsfragen)
                {
                    laenge += pruefungsfragensorteiung.Fragen.Count;
                }

                // Holds question numbers in display order.
                int[] sortierung = new int[laenge];


                // Flattens the groups in order. Group 1's numbers come first, then group 2's, and
                // so on, so the detail screen can list the questions as they were shown.
                int j = 0;
                foreach (BribeVo.PruefungsFragen pruefung in pruefungsfragen)
                {
                    foreach (BribeVo.Frage frage in pruefung.Fragen)
                    {
                        sortierung[j] = frage.Nr;
                        j++;
                    }
                }
                // Passes the flat order of question numbers to the detail screen.
                detailintent.PutExtra("fragensortierung", sortierung);

                StartActivity(detailintent);

                // Finishing means back from the detail screen does not return to this finished
                // exam.
                this.Finish();

            });
            // Show both displays the dialog and returns it, which gives the evaluate handler
            // access to its buttons.
            alertdialog = alerbuilder.Show();
        }






        /// <summary>
        /// Builds or restores the exam, wires all views and handlers, then loads the first
        /// question. Everything runs in one try block. On failure the error is reported and the
        /// activity keeps whatever had been set up so far.
        /// </summary>
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);


            try
            {
                // Points the database controller at the two files in the app's files directory
                // before any question data is used.
                BribeVo.DBController.SetupDatabasePaths(this.ApplicationContext.FilesDir + "/fenvizaschueler.sqlite", this.ApplicationContext.FilesDir + "/Katalog_042018v2.sqlite");

                // The window feature is requested before SetContentView, as Android requires, then
                // the window is made fullscreen.
                RequestWindowFeature(WindowFeatures.NoTitle);
                Window.SetFlags(WindowManagerFlags.Fullscreen, WindowManagerFlags.Fullscreen);
                SetContentView(Resource.Layout.Fragesimulation);
                // Stays null in OnCreate. The submit dialog's evaluate handler reads it after the
                // submit handler below has assigned the result of Show to it.
                AlertDialog alertdialog = null;


                // Available system memory in whole megabytes. For example, 1610612736 bytes /
                // 1048576 gives 1536.
                ActivityManager.MemoryInfo memInfo = new ActivityManager.MemoryInfo();
                ActivityManager amanager = (ActivityManager)this.GetSystemService(Context.ActivityService);
                amanager.GetMemoryInfo(memInfo);
                long availMegs = memInfo.AvailMem / 1048576L;

                // Restores only when Android passed a saved state and the static exam is still
                // set. If the static fields are empty, for example in a new process, a fresh exam
                // is built.
                if (bundle != null && DalviNixApplication.simulation != null)
                {
                    simulation = DalviNixApplication.simulation;
                    position = DalviNixApplication.fragenposition;
                    fragen = DalviNixApplication.fragenlist;
                    pruefungsfragen = DalviNixApplication.pruefungsfragenlist;
                    usesavedinstance = true;
                }
                else
                {

                    // Builds new simulations until one contains no question numbered 2396. The
                    // loop ends only when such a draw occurs.
                    while (true)
                    {
                        simulation = new PruefungsSimulation();

                        bool enthaeltausgeschlossenefrage = false;
                        foreach (BribeVo.Frage f in simulation.AlleFragen)
                        {
                            if (f.Nr == 2396)
                            {
                                enthaeltausgeschlossenefrage = true;
                                break;
                            }
                        }
                        if (!enthaeltausgeschlossenefrage)
                        {
                            break;
                        }
                    }


                    // fragen is the flat list and pruefungsfragen the grouped one. Both come from
                    // the same simulation, so their total counts match.
                    fragen = simulation.AlleFragen;
                    pruefungsfragen = simulation.PruefungsFragenListe;


                }

                ISharedPreferences settings;
                settings = this.GetSharedPreferences("settings", FileCreationMode.Private);

                // The speaker toggle state comes from the preferences, with false as the default.
                speakeron = settings.GetBoolean("speakeron", false);



                // The menu lists start empty. The question menu code fills them.
                fragenlisteinmenu = new List<TextView>();
                klassenlisteinmenu = new List<TextView>();


                videofragetext = FindViewById<TextView>(Resource.Id.videofragetext);
                bildrelativelayout = FindViewById<RelativeLayout>(Resource.Id.bildrelativelayout);
                filmstartenbutton = FindViewById<Button>(Resource.Id.filmstartenbutton);
                zuraufgabenstellungbutton = FindViewById<Button>(Resource.Id.zuraufgabenstellungbutton);

                filmstartenbutton.Text = Tools.get_translation("Film starten");
                zuraufgabenstellungbutton.Text = Tools.get_translation("Zur Aufgabenstellung");


                bottomlayout = FindViewById<RelativeLayout>(Resource.Id.bottomlayout);
                toplayout = FindViewById<RelativeLayout>(Resource.Id.toplayout);





                // Inflated without a parent. It is placed in bottomlayout below and swapped with
                // fragenmenu when the question menu opens and closes.
                bottommenu = (RelativeLayout)LayoutInflater.Inflate(Resource.Layout.Fragehorizontalmenu, null);
                // The image button with id backbutton serves as the speaker toggle. It shows the
                // volume-on icon when speech is enabled.
                speakerbutton = bottommenu.FindViewById<ImageButton>(Resource.Id.backbutton);
                if (speakeron)
                {
                    speakerbutton.SetImageResource(Resource.Drawable.volumeon);
                }


                // Toggles on touch-down only. It flips speakeron, commits the new value under
                // "speakeron" and swaps the icon. Up and cancel do nothing.
                speakerbutton.Touch += delegate (object o, View.TouchEventArgs args) {



                    if (args.Event.Action == MotionEventActions.Down)
                    {
                        if (speakeron == true)
                        {
                            speakeron = false;
                            ISharedPreferences speakersettings;
                            speakersettings = this.GetSharedPreferences("settings", FileCreationMode.Private);
                            ISharedPreferencesEditor editor = speakersettings.Edit();
                            editor.PutBoolean("speakeron", false);
                            editor.Commit();
                            speakerbutton.SetImageResource(Resource.Drawable.volumeoff);
                        }
                        else
                        {
                            speakeron = true;
                            ISharedPreferences speakersettings;
                            speakersettings = this.GetSharedPreferences("settings", FileCreationMode.Private);
                            ISharedPreferencesEditor editor = speakersettings.Edit();
                            editor.PutBoolean("speakeron", true);
                            editor.Commit();
                            speakerbutton.SetImageResource(Resource.Drawable.volumeon);
                        }



                    }
                    else if (args.Event.Action == MotionEventActions.Up)
                    {

                        return;
                    }
                    else if (args.Event.Action == MotionEventActions.Cancel)
                    {

                    }
                };

                // Submit offers the same three choices as the back key. Here evaluation and saving
                // run in a try block, so a failure keeps the user in the exam.
                abgebenbutton = bottommenu.FindViewById<Button>(Resource.Id.abgebenbutton);
                abgebenbutton.Text = Tools.get_translation("Abgeben");
                abgebenbutton.Click += delegate
                {
                    AlertDialog.Builder alerbuilder = new AlertDialog.Builder(this);
                    alerbuilder.SetMessage(Tools.get_translation("cancelSimulation1"));
                    alerbuilder.SetNeutralButton(Tools.get_translation("Fortsetzen"), delegate
                    {
                    });
                    alerbuilder.SetNegativeButton(Tools.get_translation("Abbrechen"), delegate
                    {
                        Finish();
                    });
                    alerbuilder.SetPositiveButton(Tools.get_translation("Bewerten"), delegate
                    {

                        // Reassigns the captured settings local, so the preferences are re-read at
                        // the moment of the tap.
                        settings = this.GetSharedPreferences("settings", FileCreationMode.Private);

                        if (settings.GetBoolean("fahrschulmodus", false))
                        {
                            simulation.IstVorpruefung = true;
                        }

                        // Disables the Continue button of the dialog that triggered this handler.
                        alertdialog.GetButton((int)(DialogButtonType.Neutral)).Enabled = false;
                        // If evaluating or saving throws, the handler shows a toast, reports the
                        // error and returns, so no detail screen opens and the exam stays open.
                        try
                        {
                            BribeVo.DBController.SetupDatabasePaths(this.ApplicationContext.FilesDir + "/fenvizaschueler.sqlite", this.ApplicationContext.FilesDir + "/Katalog_042018v2.sqlite");
                            simulation.Auswerten();
                            simulation.SpeicherSimulation();

                        }
                        catch (Exception e)
                        {
                            Toast.MakeText(this, "Prüfung konnte nicht gespeichert werden", ToastLength.Short).Show();
                            DalviNixApplication.SendException(e, "SimulationActivity:speichern_oder_auswerten", this, "Unbekannter Fehler. Der Vorgang konnte nicht ausgeführt werden");
                            return;
                        }

                        // The same hand-off as the back-key dialog: the exam ID, a "sync"
                        // preference set to true, and the flat order of question numbers.
                        Intent detailintent = new Intent(this, typeof(PruefungssimulationDetailAuswertungActivity));
                        detailintent.PutExtra("PruefungID", simulation.ID);

                        ISharedPreferencesEditor edit = settings.Edit();
                        edit.PutBoolean("sync", true);
                        edit.Commit();


                        int laenge = 0;
                        foreach (BribeVo.PruefungsFragen pruefungsfragensorteiung in pruefungsfragen)
                        {
                            laenge += pruefungsfragensorteiung.Fragen.Count;
                        }

                        int[] sortierung = new int[laenge];


                        int j = 0;
                        foreach (BribeVo.PruefungsFragen pruefung in pruefungsfragen)
                        {
                            foreach (BribeVo.Frage frage in pruefung.Fragen)
                            {
                                sortierung[j] = frage.Nr;
                                j++;
                            }
                        }
                        detailintent.PutExtra("fragensortierung", sortierung);


                        // Logs available memory in megabytes after evaluation, using the same
                        // 1048576 divisor.
                        ActivityManager.MemoryInfo memInfo2 = new ActivityManager.MemoryInfo();
                        ActivityManager amanager2 = (ActivityManager)this.GetSystemService(Context.ActivityService);
                        amanager2.GetMemoryInfo(memInfo2);
                        long availMegs2 = memInfo2.AvailMem / 1048576L;
                        System.Console.WriteLine("AvailMem2: " + availMegs2 + "MB");


                        StartActivity(detailintent);

                        this.Finish();

                    });
                    alertdialog = alerbuilder.Show();
                };

                // The question menu layout. open_fragen_menu swaps it into bottomlayout in place
                // of bottommenu.
                fragenmenu = (RelativeLayout)LayoutInflater.Inflate(Resource.Layout.Fragenmenu, null);

                fragepunkte = FindViewById<TextView>(Resource.Id.fragepunkte);
                fragenummer = FindViewById<TextView>(Resource.Id.fragenummer);

                bildunterschrift=FindViewById<TextView>(Resource.Id.bildunterschrift);

                fragenlistelayout = fragenmenu.FindViewById<LinearLayout>(Resource.Id.fragenlistelayout);
                horizontalscrollview = fragenmenu.FindViewById<HorizontalScrollView>(Resource.Id.horizontolscrollview);
                fragenklassenlistelayout = fragenmenu.FindViewById<LinearLayout>(Resource.Id.fragenklassenlistelayout);



                // Advances one question. After the last question it wraps to index 0 and resets
                // the group highlight. For example, with 30 questions, index 29 is followed by 0.
                weiterbutton = bottommenu.FindViewById<Button>(Resource.Id.weiterbutton);
                weiterbutton.Text = Tools.get_translation("Weiter");
                weiterbutton.Click += delegate
                {
                    if (position < fragen.Count - 1)
                    {
                        position++;
                    }
                    else
                    {
                        greenposition = 0;
                        position = 0;
                    }

                    load_frage(position);
                };


                // The image button with id fragenbutton opens the question menu on touch-down.
                upbutton = bottommenu.FindViewById<ImageButton>(Resource.Id.fragenbutton);



                upbutton.Touch += delegate (object o, View.TouchEventArgs args) {

                    if (args.Event.Action == MotionEventActions.Down)
                    {
                        open_fragen_menu();
                    }
                    else if (args.Event.Action == MotionEventActions.Up)
                    {

                        return;
                    }
                    else if (args.Event.Action == MotionEventActions.Cancel)
                    {

                    }
                };

                // The down button in the question menu swaps back to the normal bottom bar.
                downbutton = fragenmenu.FindViewById<ImageButton>(Resource.Id.downbutton);
                downbutton.Touch += delegate (object o, View.TouchEventArgs args) {

                    if (args.Event.Action == MotionEventActions.Down)
                    {
                        open_bottom_menu();
                    }
                    else if (args.Event.Action == MotionEventActions.Up)
                    {

                        return;
                    }
                    else if (args.Event.Action == MotionEventActions.Cancel)
                    {

                    }
                };

                // Toggles the mark on the current question. It updates the in-memory flag and the
                // database, and recolours the top bar: orange (255,136,0) when marked, blue
                // (0,96,171) when not, the same colours load_frage uses.
                markierenbutton = (ImageButton)bottommenu.FindViewById(Resource.Id.markierenbutton);

                markierenbutton.Touch += delegate (object o, View.TouchEventArgs args) {



                    if (args.Event.Action == MotionEventActions.Down)
                    {
                        if (frage.IstMarkiert == 0)
                        {
                            toplayout.SetBackgroundColor(new Android.Graphics.Color(255, 136, 0));
                            markierenbutton.SetImageResource(Resource.Drawable.favourites);
                            frage.IstMarkiert = 1;

                            DBController.SetupDatabasePaths(this.ApplicationContext.FilesDir + "/fenvizaschueler.sqlite", this.ApplicationContext.FilesDir + "/Katalog_042018v2.sqlite");
                            DBController.FrageMarkieren(frage.Nr);
                        }
                        else
                        {
                            toplayout.SetBackgroundColor(new Android.Graphics.Color(0, 96, 171));
                            markierenbutton.SetImageResource(Resource.Drawable.favouritesemtpy);
                            frage.IstMarkiert = 0;

                            DBController.SetupDatabasePaths(this.ApplicationContext.FilesDir + "/fenvizaschueler.sqlite", this.ApplicationContext.FilesDir + "/Katalog_042018v2.sqlite");
                            DBController.FrageDemarkieren(frage.Nr);
                        }

                    }
                    else if (args.Event.Action == MotionEventActions.Up)
                    {



                        return;
                    }
                    else if (args.Event.Action == MotionEventActions.Cancel)
                    {

                    }
                };



                // Shows the normal bottom bar first. open_fragen_menu and open_bottom_menu later
                // swap between the two layouts.
                bottomlayout.AddView(bottommenu);
                fragebild = FindViewById<ResizableImageView>(Resource.Id.fragebild);

                fragetext = FindViewById<TextView>(Resource.Id.fragetext);

                vorantworttext = FindViewById<TextView>(Resource.Id.vorantworttext);

                antwort1layout = FindViewById<LinearLayout>(Resource.Id.antwort1layout);
                antwort2layout = FindViewById<LinearLayout>(Resource.Id.antwort2layout);
                antwort3layout = FindViewById<LinearLayout>(Resource.Id.antwort3layout);

                // One numeric input inflated once and reused for every text-type answer.
                // add_fragen re-adds it to antwort1layout.
                antwort1input = (EditText)LayoutInflater.Inflate(Resource.Layout.FragebearbeitenNumberTextView, null);


                // Turns every '.' into ',', so "2.5" becomes "2,5". Setting Text raises this event
                // again, which isediting suppresses. The cursor is then moved to the end of the
                // rewritten text.
                antwort1input.AfterTextChanged += delegate (object o, Android.Text.AfterTextChangedEventArgs args) {

                     if (isediting == true)
                     {
                         return;
                     }
                     isediting = true;
                     antwort1input.Text = antwort1input.Text.Replace('.', ',');
                     isediting = false;
                     antwort1input.SetSelection(antwort1input.Text.Length);
                };
                antwort1davor = new TextView(this);
                antwort1danach = new TextView(this);
                antwort1box = new CheckBox(this);
                antwort1box.SetTextColor(new Android.Graphics.Color(0, 0, 0));
                // Writes the check state into the current question's first answer and updates the
                // menu badge. This also fires when add_fragen sets Checked, which writes the same
                // value back.
                antwort1box.CheckedChange += delegate
                {

                    antworten[0].IsSelected = antwort1box.Checked;
                    check_if_frage_ist_beantwortet();

                };
                antwort2box = new CheckBox(this);
                antwort2box.SetTextColor(new Android.Graphics.Color(0, 0, 0));
                antwort2box.CheckedChange += delegate
                {
                    antworten[1].IsSelected = antwort2box.Checked;
                    check_if_frage_ist_beantwortet();
                };
                antwort3box = new CheckBox(this);
                antwort3box.SetTextColor(new Android.Graphics.Color(0, 0, 0));
                antwort3box.CheckedChange += delegate
                {
                    antworten[2].IsSelected = antwort3box.Checked;
                    check_if_frage_ist_beantwortet();
                };



                // Tapping the question text reads it aloud whenever text-to-speech is available,
                // whether or not the speaker toggle is on.
                fragetext.Click += delegate
                {
                    if (Tools.mTts != null)
                    {
                        Tools.mTts.Speak(frage.FrageText, QueueMode.Flush, null);
                    }
                };


                // One layout parameter object shared by all three answer labels, which centres
                // them vertically next to their check boxes.
                LinearLayout.LayoutParams param = new LinearLayout.LayoutParams(LinearLayout.LayoutParams.WrapContent, LinearLayout.LayoutParams.WrapContent);
                param.Gravity = GravityFlags.CenterVertical;


                antwort1view = new TextView(this);
                antwort1view.SetTextColor(new Android.Graphics.Color(0, 0, 0));
                // TextSize is in pixels, so setting the size in Px makes the label match the check
                // box text.
                antwort1view.SetTextSize(ComplexUnitType.Px, antwort1box.TextSize);

                // With speech on and text-to-speech present, touch-down speaks the label.
                // Otherwise down, up and cancel are forwarded to the check box, so tapping the
                // label toggles it. When speaking, up and cancel are not forwarded, so the box
                // never receives a partial gesture.
                antwort1view.Touch += delegate (object o, View.TouchEventArgs args) {
                    if (args.Event.Action == MotionEventActions.Down)
                    {
                        if (speakeron == true && Tools.mTts != null)
                        {
                            Tools.mTts.Speak(antwort1view.Text, QueueMode.Flush, null);
                        } else
                        {
                            antwort1box.DispatchTouchEvent(args.Event);
                        }


                    }
                    else if (args.Event.Action == MotionEventActions.Up)
                    {


                        if (speakeron == false || Tools.mTts == null)
                        {
                            antwort1box.DispatchTouchEvent(args.Event);
                        }


                    }
                    else if (args.Event.Action == MotionEventActions.Cancel)
                    {

                        if (speakeron == false || Tools.mTts == null)
                        {
                            antwort1box.DispatchTouchEvent(args.Event);
                        }

                    }
                };

                 antwort1view.LayoutParameters=param;
                 antwort1view.Gravity = GravityFlags.CenterVertical;



                // The second label follows the same rule as the first: it speaks when speech is on
                // and is otherwise forwarded to antwort2box.
                antwort2view = new TextView(this);
                antwort2view.SetTextColor(new Android.Graphics.Color(0, 0, 0));
                antwort2view.SetTextSize(ComplexUnitType.Px, antwort1box.TextSize);

                antwort2view.Touch += delegate (object o, View.TouchEventArgs args) {
                    if (args.Event.Action == MotionEventActions.Down)
                    {
                        if (speakeron == true && Tools.mTts != null)
                        {
                            Tools.mTts.Speak(antwort2view.Text, QueueMode.Flush, null);
                        }
                        else
                        {
                            antwort2box.DispatchTouchEvent(args.Event);
                        }

                    }
                    else if (args.Event.Action == MotionEventActions.Up)
                    {


                        if (speakeron == false || Tools.mTts == null)
                        {
                            antwort2box.DispatchTouchEvent(args.Event);
                        }


                    }
                    else if (args.Event.Action == MotionEventActions.Cancel)
                    {

                        if (speakeron == false || Tools.mTts == null)
                        {
                            antwort2box.DispatchTouchEvent(args.Event);
                        }

                    }
                };

                antwort2view.LayoutParameters=param;
                antwort2view.Gravity = GravityFlags.CenterVertical;


                // The third label follows the same rule, forwarding to antwort3box.
                antwort3view = new TextView(this);
                antwort3view.SetTextColor(new Android.Graphics.Color(0, 0, 0));
                antwort3view.SetTextSize(ComplexUnitType.Px, antwort1box.TextSize);

                antwort3view.Touch += delegate (object o, View.TouchEventArgs args) {
                    if (args.Event.Action == MotionEventActions.Down)
                    {
                        if (speakeron == true && Tools.mTts != null)
                        {
                            Tools.mTts.Speak(antwort3view.Text, QueueMode.Flush, null);
                        }
                        else
                        {
                            antwort3box.DispatchTouchEvent(args.Event);
                        }

                    }
                    else if (args.Event.Action == MotionEventActions.Up)
                    {


                        if (speakeron == false || Tools.mTts == null)
                        {
                            antwort3box.DispatchTouchEvent(args.Event);
                        }


                    }
                    else if (args.Event.Action == MotionEventActions.Cancel)
                    {

                        if (speakeron == false || Tools.mTts == null)
                        {
                            antwort3box.DispatchTouchEvent(args.Event);
                        }

                    }
                };

                antwort3view.LayoutParameters=param;
                antwort3view.Gravity = GravityFlags.CenterVertical;



                // Stores the typed text in the first answer and updates the menu badge. It also
                // fires when add_fragen fills the field and when AfterTextChanged rewrites it.
                antwort1input.TextChanged += delegate
                {

                    antworten[0].EnteredText = antwort1input.Text;
                    check_if_frage_ist_beantwortet();


                };

                // Tapping the picture depends on the question. A video with fewer than 5 plays
                // starts the video for request code 0. A video that has used up its plays shows
                // the end frame from the Videos folder. Any other question opens its image from
                // the Bilder folder full-size.
                fragebild.Click += delegate
                {

                    if (frage.SourceVideo != null && frage.videoplayed < 5)
                    {
                        Intent videointent = new Intent(this, typeof(ShowVideoActivity));
                        videointent.PutExtra("videoname", frage.SourceVideo);
                        StartActivityForResult(videointent, 0);
                    }
                    else
                    {
                        if (frage.SourceVideo != null && frage.videoplayed >= 5)
                        {
                            String path = System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyDocuments) + "/Videos/";

                            Intent intent = new Intent(this, typeof(FrageBildActivity));
                            intent.PutExtra("bildname", path + frage.Bild_End);
                            this.StartActivity(intent);
                        }
                        else
                        {
                            String path = System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyDocuments) + "/Bilder/";

                            Intent intent = new Intent(this, typeof(FrageBildActivity));
                            intent.PutExtra("bildname", path + frage.Bild);
                            this.StartActivity(intent);
                        }
                    }


                };

                // Starts the video with request code 0, so OnActivityResult counts the play.
                filmstartenbutton.Click += delegate
                {
                    Intent videointent = new Intent(this, typeof(ShowVideoActivity));
                    videointent.PutExtra("videoname", frage.SourceVideo);
                    StartActivityForResult(videointent, 0);
                };

                // Asks for confirmation, then leaves the video part. Setting videoplayed to 5
                // keeps the video from being shown again. The end frame replaces the picture, with
                // a download prompt if the file is missing, and the real question text and answers
                // are shown.
                zuraufgabenstellungbutton.Click += delegate
                {
                    AlertDialog.Builder alerbuilder = new AlertDialog.Builder(this);
                    alerbuilder.SetTitle(Tools.get_translation("gotoAufgabe"));
                    alerbuilder.SetMessage(Tools.get_translation("reallyGotoAufgabe"));
                    alerbuilder.SetCancelable(false);
                    alerbuilder.SetPositiveButton(Tools.get_translation("Ja"), delegate
                    {
                        frage.videoplayed = 5;

                        zuraufgabenstellungbutton.Visibility = ViewStates.Gone;
                        filmstartenbutton.Visibility = ViewStates.Gone;
                        videofragetext.Visibility = ViewStates.Gone;


                        if (fragebild.Drawable != null)
                        {
                            ((BitmapDrawable)fragebild.Drawable).Bitmap.Recycle();
                            fragebild.SetImageDrawable(null);
                        }

                        String imagename = frage.Bild_End;
                        String myPath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyDocuments) + "/Videos/" + imagename;

                        if (File.Exists(myPath))
                        {
                            Drawable myDrawable = Drawable.CreateFromPath(myPath);

                            fragebild.SetImageDrawable(myDrawable);
                            fragebild.Visibility = ViewStates.Visible;
                        }
                        else
                        {
                            {
                                AlertDialog dialog;
                                AlertDialog.Builder builder = new AlertDialog.Builder(this);
                                builder.SetMessage(Tools.get_translation("filmFehlt"));
                                builder.SetPositiveButton(Tools.get_translation("Zum Download"), delegate
                                {

                                    Intent downloadintent = new Intent(this, typeof(DownloadActvity));
                                    this.StartActivity(downloadintent);
                                });
                                builder.SetNegativeButton(Tools.get_translation("Abbrechen"), delegate
                                {

                                });

                                dialog = builder.Show();


                            }
                        }

                        // In the video state load_frage cleared the answer layouts without filling
                        // them, so add_fragen now adds the answer views.
                        fragetext.Text = frage.FrageText;
                        add_fragen();
                    });
                    alerbuilder.SetNegativeButton(Tools.get_translation("Nein"), delegate
                    {

                    });
                    alerbuilder.Show();
                };


                // The position label that load_frage fills as "n / total".
                frageposition = FindViewById<TextView>(Resource.Id.frageposition);



                // Adds 5 dp of left padding to each check box. At density 2.0 that is
                // (int)(5*2.0+0.1) = 10 px.
                float density = this.Resources.DisplayMetrics.Density;
                antwort1box.SetPadding(antwort1box.PaddingLeft + (int)(5.0f * density + 0.1f), antwort1box.PaddingTop, antwort1box.PaddingRight, antwort1box.PaddingBottom);
                antwort1box.SetButtonDrawable(Resource.Drawable.checkboxkreis);

                antwort2box.SetPadding(antwort2box.PaddingLeft + (int)(5.0f * density + 0.1f), antwort2box.PaddingTop, antwort2box.PaddingRight, antwort2box.PaddingBottom);
                antwort2box.SetButtonDrawable(Resource.Drawable.checkboxkreis);

                antwort3box.SetPadding(antwort3box.PaddingLeft + (int)(5.0f * density + 0.1f), antwort3box.PaddingTop, antwort3box.PaddingRight, antwort3box.PaddingBottom);
                antwort3box.SetButtonDrawable(Resource.Drawable.checkboxkreis);



                antwort1davor.SetTextSize(ComplexUnitType.Px, antwort1box.TextSize);
                antwort1davor.SetTextColor(antwort1box.TextColors);
                antwort1danach.SetTextSize(ComplexUnitType.Px, antwort1box.TextSize);
                antwort1danach.SetTextColor(antwort1box.TextColors);

                vorantworttext.SetTextSize(ComplexUnitType.Px, antwort1box.TextSize);
                vorantworttext.SetTextColor(antwort1box.TextColors);



                // A check box created only to read the default text colours for the header labels.
                CheckBox r = new CheckBox(this);

                frageposition.SetTextColor(r.TextColors);
                fragepunkte.SetTextColor(r.TextColors);
                fragenummer.SetTextColor(r.TextColors);
                videofragetext.SetTextSize(ComplexUnitType.Px, antwort1box.TextSize);
                videofragetext.SetTextColor(antwort1box.TextColors);
                bildunterschrift.SetTextSize(ComplexUnitType.Px, antwort1box.TextSize);
                bildunterschrift.SetTextColor(antwort1box.TextColors);
                fragetext.SetTextSize(ComplexUnitType.Px, antwort1box.TextSize);
                fragetext.SetTextColor(antwort1box.TextColors);

                // Shows the first question of a new exam, or the restored index.
                load_frage(position);

            }
            catch (System.Exception e)
            {
                // Reports a setup failure and returns. The activity stays open with the views that
                // had been set up before the exception.
                DalviNixApplication.SendException(e, "SimulationActivity", this, "Unbekannter Fehler. Der Vorgang konnte nicht ausgeführt werden");
                return;
            }

        }



        /// <summary>
        /// Request code 0 is the video player. A successful return for a video question counts one
        /// play and updates the remaining-plays text.
        /// </summary>
        protected override void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);
            switch (requestCode)
            {
                case 0:


                    if (resultCode == Result.Ok)
                    {

                        if (isvideofrage == true)
                        {
                            // Counts the play. For example, videoplayed 3 becomes 4 and the text
                            // shows 1 remaining. At 5 the start button is hidden.
                            Boolean complete = data.GetBooleanExtra("complete", false);
                            frage.videoplayed = frage.videoplayed + 1;
                            videofragetext.Text = Tools.get_translation("Sie können sich den Film noch") + " " + (5 - frage.videoplayed) + " " + Tools.get_translation("mal ansehen.");
                            videofragetext.Visibility = ViewStates.Visible;
                            if (frage.videoplayed == 5)
                            {
                                filmstartenbutton.Visibility = ViewStates.Invisible;
                            }
                            // After a play, the button that leads to the question itself becomes
                            // visible.
                            if (zuraufgabenstellungbutton.Visibility == ViewStates.Gone)
                            {
                                zuraufgabenstellungbutton.Visibility = ViewStates.Visible;
                            }
                        }

                    }
                    break;

            }
        }



        /// <summary>
        /// Recolours the current menu badge after an answer changes: green when answered, black
        /// when not, with the r-suffixed backgrounds for marked questions. Until the menu has been
        /// opened there is no badge, so it only logs.
        /// </summary>
        private void check_if_frage_ist_beantwortet()
        {
            if (aktuellemenutextview != null && aktuellepruefungsfrage !=null)
            {
                if (frage_beantwortet(aktuellepruefungsfrage))
                {
                    Android.Util.Log.Info("myapp", "frage beantwortet: " + aktuellepruefungsfrage.Nr);
                    if (aktuellepruefungsfrage.IstMarkiert == 0)
                    {
                        aktuellemenutextview.SetBackgroundResource(Resource.Drawable.fragenrundgruen);
                    }
                    else
                    {
                        aktuellemenutextview.SetBackgroundResource(Resource.Drawable.fragenrundgruenr);
                    }
                }
                else
                {
                    Android.Util.Log.Info("myapp", "frage nicht beantwortet: " + aktuellepruefungsfrage.Nr);
                    if (aktuellepruefungsfrage.IstMarkiert == 0)
                    {
                        aktuellemenutextview.SetBackgroundResource(Resource.Drawable.fragenrundschwarz);
                    }
                    else
                    {
                        aktuellemenutextview.SetBackgroundResource(Resource.Drawable.fragenrundschwarzr);

                    }
                }
            } else
            {
                Android.Util.Log.Info("myapp", "aktuellemenutxtview == null || aktuellepruefungsfrage == null");
            }
        }

        /// <summary>
        /// Closes the question menu by restoring the height saved in open_fragen_menu and putting
        /// the normal bottom bar back.
        /// </summary>
        private void open_bottom_menu()
        {

            bottomlayout.RemoveAllViews();


            bottomlayout.LayoutParameters.Height = bottomlayoutheight;
            bottomlayout.AddView(bottommenu);

        }


        /// <summary>
        /// Toggles the mark based on the state stored in the database, not on the in-memory
        /// question flag, and recolours the top bar to match.
        /// </summary>
        public void markieren_click_event(Object o, EventArgs args)
        {
            DBController.SetupDatabasePaths(this.ApplicationContext.FilesDir + "/fenvizaschueler.sqlite", this.ApplicationContext.FilesDir + "/Katalog_042018v2.sqlite");
            BribeVo.Frage aktuellefrage = DBController.GetFrage(frage.Nr);

            if (aktuellefrage.IstMarkiert == 0)
            {
                DBController.SetupDatabasePaths(this.ApplicationContext.FilesDir + "/fenvizaschueler.sqlite", this.ApplicationContext.FilesDir + "/Katalog_042018v2.sqlite");
                DBController.FrageMarkieren(aktuellefrage.Nr);
                toplayout.SetBackgroundColor(new Android.Graphics.Color(255, 136, 0));
                markierenbutton.SetImageResource(Resource.Drawable.favourites);
            }
            else
            {
                DBController.SetupDatabasePaths(this.ApplicationContext.FilesDir + "/fenvizaschueler.sqlite", this.ApplicationContext.FilesDir + "/Katalog_042018v2.sqlite");
                DBController.FrageDemarkieren(aktuellefrage.Nr);
                toplayout.SetBackgroundColor(new Android.Graphics.Color(0, 96, 171));
                markierenbutton.SetImageResource(Resource.Drawable.favouritesemtpy);
            }

        }




		/// <summary>
		/// Builds the group row and shows the question badges of the group that contains the
		/// current flat position. For example, with groups of 20 and 10 and position 23, the second
		/// group is highlighted, redposition becomes 3 and fragenoffset becomes 20.
		/// </summary>
		private void open_fragen_menu()
		{

            redposition = 0;
            klassenlisteinmenu.Clear();

            bottomlayout.RemoveAllViews();
            fragenklassenlistelayout.RemoveAllViews();
            // Saves the normal height for open_bottom_menu, then enlarges the area by 2.4. For
            // example, 100 px becomes 240. The saved value is the normal height only when the
            // normal bottom bar is showing.
            bottomlayoutheight = bottomlayout.LayoutParameters.Height;

            bottomlayout.LayoutParameters.Height = (int)((float)bottomlayoutheight * 2.4);

            int fragendurchlaufen = 0;
            // This local hides the field position. The field is reached as this.position in the
            // loop below.
            bool position = false;
            bool greenposition_setted = false;
            int i2 = 0;



            foreach (BribeVo.PruefungsFragen frage in pruefungsfragen)
            {

                // Copies per iteration, so each click handler keeps its own group index and start
                // index instead of the loop's final values.
                int i2copy=i2;
                int fragendurchlaufen2 = fragendurchlaufen;

                position = false;
                if (greenposition_setted == false)
                {
                    // The first group whose end lies past this.position contains it. Only that
                    // group is highlighted and has its questions listed.
                    if (frage.Fragen.Count + fragendurchlaufen > this.position)
                    {
                        redposition = this.position - fragendurchlaufen;
                        Android.Util.Log.Info("myapp", "startposition: " + redposition + "");
                        position = true;
                        greenposition_setted = true;
                    }
                    else
                    {
                        position = false;
                    }
                }

                TextView textview;
                if (position == true)
				{
					textview = (TextView)LayoutInflater.Inflate(Resource.Layout.antworteingabefeldgruen, null);
					textview.SetTextColor(new Android.Graphics.Color(0, 0, 0));
                    greenposition = i2copy;
				}
				else
				{
					textview = (TextView)LayoutInflater.Inflate(Resource.Layout.antworteingabefeldred, null);
					textview.SetTextColor(new Android.Graphics.Color(0, 0, 0));
				}
                klassenlisteinmenu.Add(textview);
                // greenposition is read when the click happens, so it names the group highlighted
                // at that moment.
                textview.Click += delegate
                {
                    klasse_clicked(fragendurchlaufen2, greenposition, i2copy);
                };


                // The group of type Grundstoff gets an 80×40 dp entry labelled "Grundstoff", while
                // each other group gets a 40 dp square with its class. At density 1.5 that is
                // 120×60 px and 60×60 px.
                if (frage.Art == FragenType.Grundstoff)
                {
                    float listitemwidth = 80;
                    float density = this.Resources.DisplayMetrics.Density;
                    int breite = (int)(listitemwidth * density + 0.5f);

                    float listitemheight = 40;
                    int hoehe = (int)(listitemheight * density + 0.5f);

                    LinearLayout.LayoutParams layoutparams = new LinearLayout.LayoutParams(breite, hoehe);
                    layoutparams.SetMargins(0, 0, 1, 0);
                    textview.Text = "Grundstoff";
                    fragenklassenlistelayout.AddView(textview, layoutparams);
                }
                else
                {
                    float listitemwidth = 40;
                    float density = this.Resources.DisplayMetrics.Density;
                    int breite = (int)(listitemwidth * density + 0.5f);
                    LinearLayout.LayoutParams layoutparams = new LinearLayout.LayoutParams(breite, breite);
                    layoutparams.SetMargins(0, 0, 1, 0);
                    textview.Text = frage.Klasse;
                    fragenklassenlistelayout.AddView(textview, layoutparams);
                }

                if (position == true)
                {

                    // Lists the questions of the highlighted group without loading a question,
                    // because the current one is already shown.
                    add_fragen_to_menu(fragendurchlaufen, frage, false);
                }
                // Running start index of the next group.
                fragendurchlaufen += frage.Fragen.Count;
                i2++;
            }

            bottomlayout.AddView(fragenmenu);


		}




        /// <summary>
        /// True as soon as one multi-select answer is selected or one text answer has non-empty
        /// text. Other answer types count as unanswered, and an empty answer list gives false.
        /// </summary>
        private Boolean frage_beantwortet(BribeVo.Frage pruefungsfrage)
        {
            Boolean beantwortet = false;
            foreach (BribeVo.Antwort antwort in pruefungsfrage.Antworten)
            {
                if (antwort.Typ == AnswerType.MultiSelect)
                {
                    if (antwort.IsSelected == true)
                    {
                        beantwortet = true;
                        break;
                    }
                }
                else if (antwort.Typ == AnswerType.Text)
                {
                    if (antwort.EnteredText != null && antwort.EnteredText.Length > 0)
                    {
                        beantwortet = true;
                        break;
                    }
                }
            }
            return beantwortet;
        }


        /// <summary>
        /// Rebuilds the badge row for one group. A badge is green when answered and black or red
        /// when not, with the r-suffixed backgrounds when marked, and its label is the 1-based
        /// number. The badge at redposition gets red text and becomes the current badge. With
        /// loadfirstquiestion set, the group's first question is also loaded.
        /// </summary>
        private void add_fragen_to_menu(int fragendurchlaufen, BribeVo.PruefungsFragen frage, bool loadfirstquiestion)
        {
            if (loadfirstquiestion == true)
            {
                redposition = 0;
            }
			fragenlisteinmenu.Clear();
            fragenlistelayout.RemoveAllViews();
			// The group's flat start index. frage_clicked adds a badge offset to it.
			fragenoffset = fragendurchlaufen;
			int fragendurchlaufen2 = 0;
			TextView secondtextview = null;
			foreach (BribeVo.Frage f in frage.Fragen)
			{
                int fragendurchlaufen2copy = fragendurchlaufen2;



				TextView textview=null;
				if (frage_beantwortet(f) == true)
                {
                    if (f.IstMarkiert == 0)
                    {
                        textview = (TextView)LayoutInflater.Inflate(Resource.Layout.antworteingabefeldgruen, null);
                    }
                    else
                    {
                        textview = (TextView)LayoutInflater.Inflate(Resource.Layout.antworteingabefeldgruen, null);
                        textview.SetBackgroundResource(Resource.Drawable.fragenrundgruenr);
                    }


				}
				else
				{
                    if (f.IstMarkiert == 0)
                    {
                        textview = (TextView)LayoutInflater.Inflate(Resource.Layout.antworteingabefeldred, null);

                    }
                    else
                    {
                        textview = (TextView)LayoutInflater.Inflate(Resource.Layout.antworteingabefeldred, null);
                        textview.SetBackgroundResource(Resource.Drawable.fragenrundschwarzr);

                    }
				}

				// The handler reads the field redposition when it fires, so the previously
				// selected badge is un-highlighted.
				textview.Click += delegate
				{
					aktuellemenutextview = textview;
					frage_clicked(redposition, fragendurchlaufen2copy);
				};

				// Marks the selected badge and makes it the one check_if_frage_ist_beantwortet
				// recolours.
				if (redposition == fragendurchlaufen2)
				{
					textview.SetTextColor(new Android.Graphics.Color(255, 0, 0));
					aktuellemenutextview = textview;
                    aktuellepruefungsfrage = f;
                    secondtextview = textview;

				}
				else
				{
					textview.SetTextColor(new Android.Graphics.Color(0, 0, 0));
				}


				float listitemwidth = 40;
				float density = this.Resources.DisplayMetrics.Density;
				int breite = (int)(listitemwidth * density + 0.5f);
				LinearLayout.LayoutParams param = new LinearLayout.LayoutParams(breite, breite);
				param.SetMargins(5, 10, 5, 10);




				fragenlistelayout.AddView(textview, param);
				textview.Text = (fragendurchlaufen2+1).ToString();
				fragenlisteinmenu.Add(textview);
                fragendurchlaufen2++;

			}
            Android.Util.Log.Info("myapp", "call scrollto: " + redposition);
            // The scroll is posted to the UI thread's queue, so it runs after the badges just
            // added. The offset is redposition × 46 dp. At density 2.0 that is (int)(46*2+0.5) =
            // 92, and redposition 3 scrolls to 276 px.
            Handler revealBaseStatsTimer = new Handler();
            revealBaseStatsTimer.Post(() => {
                float listitemwidth = 46;
                float density = this.Resources.DisplayMetrics.Density;
                int breite = (int)(listitemwidth * density + 0.5f);
                horizontalscrollview.SmoothScrollTo(redposition*breite, 0);
            }
            );

            // Loads the group's first question after the row is built.
            if (loadfirstquiestion == true)
            {
                load_frage(fragenoffset);
            }
		}





		/// <summary>
		/// Moves the group highlight from the old to the new entry, jumps to the group's first
		/// question, and lists that group's badges.
		/// </summary>
		void klasse_clicked(int fragendurchlaufen, int oldklassenposition, int newklassenposition)
		{
            Android.Util.Log.Info("myapp", "oldklassenposition: " + oldklassenposition + " newklassenposition: " + newklassenposition + "");

            klassenlisteinmenu[oldklassenposition].SetBackgroundResource(Resource.Drawable.fragenrundschwarz);
            klassenlisteinmenu[newklassenposition].SetBackgroundResource(Resource.Drawable.fragenrundgruen);

            greenposition = newklassenposition;
            position = fragendurchlaufen;

            add_fragen_to_menu(fragendurchlaufen, this.pruefungsfragen[newklassenposition], true);
		}









        /// <summary>
        /// Moves the red highlight and loads the chosen question. The flat index is fragenoffset
        /// plus the badge offset. For example, 20 + 3 gives 23.
        /// </summary>
        void frage_clicked(int oldfrageposition, int newfrageposition)
		{
            Android.Util.Log.Info("myapp", "oldfrageposition: " + oldfrageposition + " newfrageposition: " + newfrageposition + "");

			fragenlisteinmenu[oldfrageposition].SetTextColor(new Android.Graphics.Color(0, 0, 0));
			fragenlisteinmenu[newfrageposition].SetTextColor(new Android.Graphics.Color(255, 0, 0));

            redposition = newfrageposition;
			position = fragenoffset + newfrageposition;
            load_frage(fragenoffset + newfrageposition);

		}


		/// <summary>
		/// Fills the question text and appends the answer views to the layouts that load_frage
		/// emptied. The first slot may be multi-select or text input, while the second and third
		/// are shown only when they are multi-select.
		/// </summary>
		private void add_fragen()
		{
			fragetext.Text = frage.FrageText;

            if (frage.UeberschriftAntwort != null && frage.UeberschriftAntwort.Length > 0)
            {
                vorantworttext.Text = frage.UeberschriftAntwort;
                vorantworttext.Visibility = ViewStates.Visible;
            }
            else
            {
                vorantworttext.Text = "";
                vorantworttext.Visibility = ViewStates.Gone;
            }
			if (antworten.Count >= 1)
			{
				if (antworten[0].Typ == AnswerType.MultiSelect)
				{
					// Setting Checked before the box is added fires CheckedChange, which writes
					// the same value back and refreshes the badge.
					antwort1box.Checked = antworten[0].IsSelected;
					antwort1layout.AddView(antwort1box);
					antwort1view.Text = antworten[0].Text;
					antwort1layout.AddView(antwort1view);
				}
				else if (antworten[0].Typ == AnswerType.Text)
				{
					antwort1davor.Text = antworten[0].TextVorne + " ";
					antwort1layout.AddView(antwort1davor);
					antwort1layout.AddView(antwort1input);

                    // The input is 130 dp wide, or 80 dp when the surrounding texts exceed 50
                    // characters on a screen below density 1.5. At density 1.0 that is 130 px or
                    // 80 px.
                    float newantworteditheight = 130;
                    if(antworten[0].TextVorne!=null && antworten[0].Text!=null && antworten[0].TextVorne.Length+antworten[0].Text.Length>50 && this.Resources.DisplayMetrics.Density < 1.5)
                    {
                        newantworteditheight = 80;
                    }
					float density = this.Resources.DisplayMetrics.Density;
                    int width = (int)(newantworteditheight * density + 0.5f);
					// Filling the field raises TextChanged, which stores the same text again.
					antwort1input.Text = antworten[0].EnteredText;

					antwort1input.SetWidth(width);
					antwort1danach.Text = " " + antworten[0].Text;
					antwort1layout.AddView(antwort1danach);
				}
			}
			if (antworten.Count >= 2)
			{
                if (antworten[1].Typ == AnswerType.MultiSelect)
                {
                    antwort2box.Checked = antworten[1].IsSelected;
                    antwort2layout.AddView(antwort2box);
                    antwort2view.Text = antworten[1].Text;
                    antwort2layout.AddView(antwort2view);
                }
			}
			if (antworten.Count >= 3)
			{
                if (antworten[2].Typ == AnswerType.MultiSelect)
                {
                    antwort3box.Checked = antworten[2].IsSelected;



                    antwort3layout.AddView(antwort3box);
                    antwort3view.Text = antworten[2].Text;
                    antwort3layout.AddView(antwort3view);
                }
			}
		}


		/// <summary>
		/// Shows the question at a flat index. It frees the old bitmap, finds the group and offset,
		/// swaps in a concrete variant when needed, updates the header and marking colours, clears
		/// and refills the answer area, and picks the picture or video frame. Any exception is
		/// reported with the index and, when available, the question number.
		/// </summary>
		private void load_frage(int position)
		{
			try
			{

                if (fragebild.Drawable != null)
                {
                    ((BitmapDrawable)fragebild.Drawable).Bitmap.Recycle();
                    fragebild.SetImageDrawable(null);
                }

                // tmpposition is updated first, so a saved state holds this index even if loading
                // fails below.
                GC.Collect();
                tmpposition = position;
                List<PruefungsFragen> fragensimulation = simulation.PruefungsFragenListe;
                int checkindex = 0;
                int i = 0;
				// Finds the group that contains position. For example, with groups of 20 and 10,
				// position 23 skips the first group (20 > 23 is false) and stops at the second
				// with offset 3. A position at or past the total leaves i equal to the group
				// count, so the indexing below throws and the catch reports it.
				foreach(PruefungsFragen pruefungsfragen in fragensimulation) {
					if(pruefungsfragen.Fragen.Count + checkindex > position)
					{
                        currentpruefungsfrage = pruefungsfragen;
                        _currentQuestion = position - checkindex;
						break;
					}
					i++;
					checkindex = checkindex + pruefungsfragen.Fragen.Count;

				}



				frageposition.Text = (position + 1) + " / " + fragen.Count();
				// A question without AmtlNr is replaced by a variant fetched from the database
				// through its Mutterfrage, and that variant's answers are created. It is stored
				// back into the group, so later visits reuse the same variant.
				if (this.simulation.PruefungsFragenListe[i].Fragen[_currentQuestion].AmtlNr == null)
				{
					DBController.SetupDatabasePaths(this.ApplicationContext.FilesDir + "/fenvizaschueler.sqlite", this.ApplicationContext.FilesDir + "/Katalog_042018v2.sqlite");
                    this.simulation.PruefungsFragenListe[i].Fragen[_currentQuestion] = (Frage)DBController.GetFragenVariante(this.simulation.PruefungsFragenListe[i].Fragen[_currentQuestion].Mutterfrage);
                    this.simulation.PruefungsFragenListe[i].Fragen[_currentQuestion].CreateAntworten();

				}

                frage = this.simulation.PruefungsFragenListe[i].Fragen[_currentQuestion];

                aktuellepruefungsfrage = frage;
                // Keeps the flat list in step with the group list after a possible replacement.
                fragen[position]=frage;


                // The video decision depends only on SourceVideo being set.
                if (frage.SourceVideo != null)
                {
                    isvideofrage = true;
                    ISharedPreferences settings2;
                    settings2 = this.GetSharedPreferences("settings", FileCreationMode.Private);
                    bool hasdownloadvideos = settings2.GetBoolean("hasdownloadvideos", false);
                    int katalogversion = settings2.GetInt("downloadvideokatalogversion", 0);

                }
                else
                {
                    isvideofrage = false;
                }
                // Takes the answers from the group entry, which is the same object as frage after
                // the replacement above.
                antworten = currentpruefungsfrage.Fragen[_currentQuestion].Antworten;
				fragepunkte.Text = Tools.get_translation("Punkte:")+frage.GewFehler;
                fragenummer.Text = Tools.get_translation("Frage:")+frage.Nr;


                // Orange top bar and filled icon for marked questions, blue and empty icon
                // otherwise.
                if (frage.IstMarkiert == 1)
                {
                    toplayout.SetBackgroundColor(new Android.Graphics.Color(255, 136, 0));
                    markierenbutton.SetImageResource(Resource.Drawable.favourites);
                }
                else
                {
                    toplayout.SetBackgroundColor(new Android.Graphics.Color(0, 96, 171));
                    markierenbutton.SetImageResource(Resource.Drawable.favouritesemtpy);
                }

                // The reused answer views must be detached before add_fragen adds them again,
                // since a view can have only one parent.
                antwort1layout.RemoveAllViewsInLayout();
				antwort2layout.RemoveAllViewsInLayout();
                antwort3layout.RemoveAllViewsInLayout();

                vorantworttext.Visibility = ViewStates.Gone;
				// Unfinished video: the picture area gets weight 1 and shows the start frame from
				// the Videos folder. A missing file brings up a prompt that leads to the download
				// screen.
				if (isvideofrage == true && frage.videoplayed < 5)
				{
					try
					{

                        ViewGroup.LayoutParams temparam = bildrelativelayout.LayoutParameters;
                        bildrelativelayout.LayoutParameters = new LinearLayout.LayoutParams(temparam.Width, temparam.Height, 1);


						if (fragebild.Drawable != null)
						{
                            ((BitmapDrawable)fragebild.Drawable).Bitmap.Recycle();
                            fragebild.SetImageDrawable(null);
						}

						String imagename = frage.Bild_Start;
                        String myPath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyDocuments) + "/Videos/" + imagename;

						if (File.Exists(myPath))
						{
							Drawable myDrawable = Drawable.CreateFromPath(myPath);

							fragebild.SetImageDrawable(myDrawable);
							fragebild.Visibility = ViewStates.Visible;
						}
				else
				{
					{
						AlertDialog dialog;
						AlertDialog.Builder builder = new AlertDialog.Builder(this);
						builder.SetMessage(Tools.get_translation("filmFehlt"));
						builder.SetPositiveButton(Tools.get_translation("Zum Download"), delegate
						{

							Intent downloadintent = new Intent(this, typeof(DownloadActvity));
							this.StartActivity(downloadintent);
						});
						builder.SetNegativeButton(Tools.get_translation("Abbrechen"), delegate
						{

						});

						dialog = builder.Show();


					}
				}

					}
					catch (Exception)
					{

					}

				}
				else if (isvideofrage == true && frage.videoplayed == 5)
				{
					// Video with all 5 plays used: the end frame is shown instead, with the same
					// missing-file prompt.
					try
					{

                        ViewGroup.LayoutParams temparam = bildrelativelayout.LayoutParameters;
                        bildrelativelayout.LayoutParameters = new LinearLayout.LayoutParams(temparam.Width, temparam.Height, 1);


						if (fragebild.Drawable != null)
						{
                            ((BitmapDrawable)fragebild.Drawable).Bitmap.Recycle();
                            fragebild.SetImageDrawable(null);
						}

						String imagename = frage.Bild_End;
                        String myPath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyDocuments) + "/Videos/" + imagename;

						if (File.Exists(myPath))
						{
							Drawable myDrawable = Drawable.CreateFromPath(myPath);

							fragebild.SetImageDrawable(myDrawable);
							fragebild.Visibility = ViewStates.Visible;
						}
						else
						{
							{
								AlertDialog dialog;
								AlertDialog.Builder builder = new AlertDialog.Builder(this);
								builder.SetMessage(Tools.get_translation("filmFehlt"));
								builder.SetPositiveButton(Tools.get_translation("Zum Download"), delegate
								{

									Intent downloadintent = new Intent(this, typeof(DownloadActvity));
									this.StartActivity(downloadintent);
								});
								builder.SetNegativeButton(Tools.get_translation("Abbrechen"), delegate
								{

								});

								dialog = builder.Show();


							}
						}

					}
					catch (Exception)
					{

					}
				}

                else if (frage.Bild == null || frage.Bild == "")
                {

                    // No image: weight 0 collapses the picture area and the view is hidden and
                    // emptied.
                    ViewGroup.LayoutParams temparam = bildrelativelayout.LayoutParameters;
                    bildrelativelayout.LayoutParameters = new LinearLayout.LayoutParams(temparam.Width, temparam.Height, 0);

                    isvideofrage = false;

                    fragebild.Visibility = ViewStates.Gone;

                    if (fragebild.Drawable != null)
                    {
                        ((BitmapDrawable)fragebild.Drawable).Bitmap.Recycle();
                        fragebild.SetImageDrawable(null);
                    }


                }
				else
				{
                    // Plain image from the Bilder folder. A missing file shows the same download
                    // prompt, and the view is made visible either way.
                    ViewGroup.LayoutParams temparam = bildrelativelayout.LayoutParameters;
                    bildrelativelayout.LayoutParameters = new LinearLayout.LayoutParams(temparam.Width, temparam.Height, 1);


                    if (fragebild.Drawable != null)
                    {
                        ((BitmapDrawable)fragebild.Drawable).Bitmap.Recycle();
                    }

					String imagename = frage.Bild;
                    String myPath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyDocuments) + "/Bilder/" + imagename;

					if (File.Exists(myPath))
					{
					   Drawable myDrawable = Drawable.CreateFromPath(myPath);

						fragebild.SetImageDrawable(myDrawable);
					}
					else
					{
						{
							AlertDialog dialog;
							AlertDialog.Builder builder = new AlertDialog.Builder(this);
							builder.SetMessage(Tools.get_translation("filmFehlt"));
							builder.SetPositiveButton(Tools.get_translation("Zum Download"), delegate
							{

								Intent downloadintent = new Intent(this, typeof(DownloadActvity));
								this.StartActivity(downloadintent);
							});
							builder.SetNegativeButton(Tools.get_translation("Abbrechen"), delegate
							{

							});

							dialog = builder.Show();


						}
					}
					fragebild.Visibility = ViewStates.Visible;
				}







				// The caption is shown only when the question has non-empty caption text.
				if (frage.UnterschriftBild == null || frage.UnterschriftBild == "")
				{
					bildunterschrift.Visibility = ViewStates.Gone;
				}
				else
				{
					bildunterschrift.Text = frage.UnterschriftBild;
					bildunterschrift.Visibility = ViewStates.Visible;
				}

				// While plays remain, the question text is replaced by the start-film prompt and
				// no answers are added. For example, videoplayed 2 shows 3 remaining. Answers
				// appear only after leaving the video part.
				if (isvideofrage == true && frage.videoplayed < 5)
				{
					int currentplaycount = frage.videoplayed;
                    filmstartenbutton.Visibility = ViewStates.Visible;
                    videofragetext.Text = Tools.get_translation("Sie können sich den Film noch") + " " + (5 - frage.videoplayed) + " " + Tools.get_translation("mal ansehen.");
                    zuraufgabenstellungbutton.Visibility = ViewStates.Gone;
                    videofragetext.Visibility = ViewStates.Visible;
                    fragetext.Text = Tools.get_translation("startFilm");
				}
				else
				{
                    // Non-video questions, or videos with all plays used, show the text and
                    // answers at once.
                    filmstartenbutton.Visibility = ViewStates.Gone;
                    videofragetext.Visibility = ViewStates.Gone;
                    zuraufgabenstellungbutton.Visibility = ViewStates.Gone;
					add_fragen();
				}
			}
            catch (System.Exception e)
			{

                // The question number is included in the report only when position is a valid
                // index with a question. Otherwise 0 is sent in its place.
                if (fragen != null && fragen.Count > position && fragen[position] != null)
                {
                    DalviNixApplication.SendException(e, "FrageActivity", this, "Unbekannter Fehler. Der Vorgang konnte nicht ausgeführt werden", true, position, fragen[position].Nr, 0, "", usesavedinstance,true);
                }
                else
                {
                    DalviNixApplication.SendException(e, "FrageActivity", this, "Unbekannter Fehler. Der Vorgang konnte nicht ausgeführt werden", true, position, 0, 0, "", usesavedinstance,true);
                }


			}
		}
    }
}
