/*
 * Runs a quiz session over a list of questions. OnCreate chooses that list from the database using
 * intent extras and preferences, or takes it from static application fields after the activity is
 * recreated. It then builds the reusable answer controls once and calls load_frage for the
 * starting index. load_frage fetches or reuses a question, resets the shared controls and lets
 * add_fragen place the checkboxes or text inputs that fit the question's answer shape.
 * next_click_event evaluates and stores the answer, colours the result and moves on, while the
 * back, help, video and image handlers change what the current question shows. All handlers share
 * count, frage, antworten, the buffer geladenefragen and the flags hilfe, disableevents and the
 * static locked, so each one expects load_frage to have run for the current index.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Speech.Tts;
using Android.Text;
using Android.Text.Method;
using Android.Util;
using Android.Views;
using Android.Widget;

using HockeyApp;

using BribeVo;
using Color = Android.Graphics.Color;

namespace TelreRen
{
	/// <summary>
	/// Fixed to sensor landscape and without a title bar; orientation and keyboard-hidden changes
	/// are declared as handled by the activity itself rather than through a restart.
	/// </summary>
	[Activity(Label = "FrageActivity", ScreenOrientation = ScreenOrientation.SensorLandscape, ConfigurationChanges = Android.Content.PM.ConfigChanges.Orientation | Android.Content.PM.ConfigChanges.KeyboardHidden, Theme="@android:style/Theme.NoTitleBar")]
	public class FrageActivity : Activity
	{
        /// <summary>
        /// Index of the question that next and back act on. next_click_event advances it before the
        /// result of the current answer is shown, so during that feedback it already points at the
        /// following question.
        /// </summary>
        private int count = 0;
        
        /// <summary>
        /// The question list in display order. next_click_event overwrites the entry at count with
        /// the loaded, possibly evaluated question object, so later passes over the list see the
        /// updated object.
        /// </summary>
        private List<Frage> fragen;
        /// <summary>
        /// Per-index buffer of fully loaded questions, the same length as fragen. An entry stays
        /// null until next_click_event stores the question there; load_frage prefers a buffered
        /// entry over a database read, which keeps answered state when the user navigates back.
        /// </summary>
        private Frage[] geladenefragen;
        private TextView fragetextview = null;
        private TextView frageposition = null;
        private LinearLayout antwort1layout = null;
        private LinearLayout antwort2layout = null;
        private LinearLayout antwort3layout = null;
        private LinearLayout antwort4layout = null;
        
        private CheckBox antwort1box = null;
        private CheckBox antwort2box = null;
        private CheckBox antwort3box = null;
        private ResizableImageView antwortbild = null;
        
        private TextView antwort1view = null;
        private TextView antwort2view = null;
        private TextView antwort3view = null;
        
        /// <summary>
        /// While true, the CheckedChange and TextChanged handlers do not copy control state into
        /// antworten. load_frage sets it while clearing the controls, because at that moment
        /// antworten still belongs to the previous question and clearing would otherwise wipe its
        /// stored selections.
        /// </summary>
        private bool disableevents = false;
        
        private RelativeLayout bildrelativelayout;
        
        private RelativeLayout toplayout;
        private RelativeLayout bottomlayout;
        
		private Button loesungbutton = null;
		
		private TextView antwort1davor = null;
        private TextView antwort1danach = null;
        private EditText antwort1input = null;

        private bool hastouch = false;

        private Button filmstartenbutton = null;
		private Button zuraufgabenstellungbutton = null;
        /// <summary>
        /// Set only after the user confirms the move from the video to the task; it makes the image
        /// tap open the end picture instead of the start picture. load_frage resets it to false for
        /// every question.
        /// </summary>
        private bool canseefragen = false;
        
        /// <summary>
        /// True when the current question has a SourceVideo; OnActivityResult counts a video view
        /// only while this is set.
        /// </summary>
        private bool isvideofrage = false;
        
        /// <summary>
        /// Whether tapping question or answer texts reads them aloud through Tools.mTts instead of
        /// toggling the answer. Loaded from the "speakeron" preference and written back by the
        /// speaker button.
        /// </summary>
        private bool speakeron = false;
                
		private TextView antwort2davor = null;
        private TextView antwort2danach = null;
        private EditText antwort2input = null;
        
        private TextView richtigeantwort1view = null;
		private TextView richtigeantwort2view = null;

        /// <summary>
        /// The question currently shown. It is the same object that next_click_event stores into
        /// fragen and geladenefragen, so changes made after storing, such as IstBeantwortet, are
        /// visible through the buffer too.
        /// </summary>
        private Frage frage;
        
        /// <summary>
        /// Default text colours captured from freshly created controls, so load_frage can undo the
        /// correct/wrong colouring left by the previous question.
        /// </summary>
        private int currenttextcolor = 0;
        private int edittextcurrenttextcolor = 0;
        
        /// <summary>
        /// The current question's answers; add_fragen and next_click_event branch on its Count (1,
        /// 2 or 3) and on each entry's Typ.
        /// </summary>
        private List<Antwort> antworten;
        
        private Button nextbutton;
        private Button backbutton;
        private Button cancelbutton;
        private ImageButton markierenbutton = null;
		private ImageButton infobutton = null;
		private ImageButton speakerbutton = null;
		
		/// <summary>
		/// Set by help_click_event once the solution has been filled in; while true,
		/// next_click_event skips evaluation and saving and just moves on. load_frage clears it for
		/// each question.
		/// </summary>
		private bool hilfe = false;
        private TextView fragepunkte = null;
        private TextView fragenummer = null;
        private TextView fragentitle = null;
        private TextView videofragetext = null;
        
        private Thema thema = null;
        
        /// <summary>
        /// Re-entry guards for the input handlers that replace '.' with ','; setting Text inside
        /// AfterTextChanged raises the event again, and the guard ends that second call at once.
        /// </summary>
        private bool isediting = false;
        private bool isediting2 = false;

        private TextView vorantworttext = null;
        
        private TextView bildunterschrift = null;
        
        private string thematyp = null;
        /// <summary>
        /// Static, so one lock spans every instance of this activity. It is set during the
        /// two-second pause after a correct answer; next, back and show_next_question do nothing
        /// while it is true.
        /// </summary>
        private static bool locked = false;
        
        /// <summary>
        /// True only between a restore from saved state and the first load_frage call, which then
        /// uses the saved question object and keeps its answers instead of creating new ones.
        /// </summary>
        private bool usesavedinstance = false;
        
        /// <summary>
        /// Topic id from the "themaID" extra, read only when neither random questions nor a
        /// thematyp were requested; it is passed on in error reports.
        /// </summary>
        private int themaid = 0;
        
        /// <summary>
        /// Index most recently passed to load_frage. Unlike count, it still names the question on
        /// screen while its result is displayed, which is why OnSaveInstanceState saves this value.
        /// </summary>
        private int tmpposition = 0;

        /// <summary>
        /// Frees the shown bitmap and drops references to views and data. Nulling antwort1box here
        /// is what the delayed reload posted after a correct answer checks, so it does not run
        /// against a destroyed activity.
        /// </summary>
        protected override void OnDestroy()
        {
            base.OnDestroy();

            // Recycle releases the bitmap's pixel memory immediately instead of waiting for the
            // garbage collector; the drawable is assumed to be a BitmapDrawable, as it is when
            // created from a file path.
            if (antwortbild != null && antwortbild.Drawable != null)
            {
                ((BitmapDrawable)antwortbild.Drawable).Bitmap.Recycle();
            }

            fragen = null;

            fragetextview = null;

            antwort1layout = null;
            antwort2layout = null;
            antwort3layout = null;
            antwort4layout = null;

            antwort1box = null;
            antwort2box = null;
            antwort3box = null;
            antwortbild = null;

            toplayout = null;
            bottomlayout = null;

            loesungbutton = null;

            antwort1davor = null;
            antwort1danach = null;
            antwort1input = null;

            filmstartenbutton = null;
            zuraufgabenstellungbutton = null;

            antwort2davor = null;
            antwort2danach = null;
            antwort2input = null;

            richtigeantwort1view = null;
            richtigeantwort2view = null;

            antworten = null;

            nextbutton = null;
            backbutton = null;
            cancelbutton = null;
            markierenbutton = null;
            infobutton = null;

            fragepunkte = null;
            fragenummer = null;
            fragentitle = null;
            videofragetext = null;

            thema = null;

            vorantworttext = null;

            bildunterschrift = null;

            thematyp = null;

            GC.Collect();
        }

        /// <summary>
        /// State is handed over through static fields of DalviNixApplication rather than the
        /// Bundle, so the question list and the current question object, including its selected
        /// answers, survive recreation within the same process. The geladenefragen buffer is not
        /// kept, so after a restore it starts out empty.
        /// </summary>
        protected override void OnSaveInstanceState(Bundle outState)
        {            
            base.OnSaveInstanceState(outState);
            DalviNixApplication.fragenlist = fragen;
            // The displayed index, not count; see tmpposition for why these can differ.
            DalviNixApplication.fragenposition = tmpposition;
			DalviNixApplication.frage = frage;
        }

        /// <summary>
        /// Sets up the window, chooses the question list, creates the shared answer controls and
        /// wires all handlers, then loads the question at count. Each of the two phases has its own
        /// catch that reports the error and returns, so a failure while building the screen means
        /// no question is loaded.
        /// </summary>
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            
            try
            {
                // Window setup has to happen before SetContentView; requesting a window feature
                // after content has been set throws.
                RequestWindowFeature(WindowFeatures.NoTitle); //must request window feature before setting your content!!!
                this.Window.SetFlags(WindowManagerFlags.Fullscreen, WindowManagerFlags.Fullscreen);
                Window.SetSoftInputMode(SoftInput.StateHidden);

                this.SetContentView(Resource.Layout.frage_activity);
                                
                // The same "settings" preferences store holds the speaker flag, the filter, the
                // vibration flag and the answered-question counter used in next_click_event.
                var preferences = this.GetSharedPreferences("settings", Android.Content.FileCreationMode.Private);
            	speakeron = preferences.GetBoolean("speakeron", false);

                // Three sources pick the list, checked in this order: a non-zero "zufallsfragen"
                // count for random questions, a non-empty "thematyp" for a fixed category, and
                // otherwise a topic id with the saved filter.
                thematyp = this.Intent.GetStringExtra("thematyp");
                
                int zufallsfragenanzahl = this.Intent.GetIntExtra("zufallsfragen", 0);
                
                string chosenfilter = preferences.GetString("chosenfilter", "FilterAlleFragen");
                
                // The database paths are set again before every database access in this class
                // (here, in load_frage and in markieren_click_event), so each path works no matter
                // which one ran first.
                DBController.SetupDatabasePaths(this.ApplicationContext.FilesDir + "/fenvizaschueler.sqlite", this.ApplicationContext.FilesDir + "/Katalog_042018v2.sqlite");
                
                List<GewaehlteKlasse> gewaehlteklassen = DBController.GetSelectedClassesFaster(true);
                
                // Heap size is measured before and after loading, with a forced collection each
                // time, to log roughly how much memory the question list occupies.
                long beforesize = GC.GetTotalMemory(true);
                long aftersize = 0;
            	
                // Lade Fragen
            	if(bundle != null)
				{
                	// Coming back from a recreation: reuse the list and the index saved by
                	// OnSaveInstanceState instead of querying again, and mark that the first load
                	// must use the saved question object.
                	fragen = DalviNixApplication.fragenlist;
                	count = DalviNixApplication.fragenposition;
                	usesavedinstance = true;
				}
            	else
				{
            		// A random-question count takes precedence over any thematyp or topic id also
            		// present in the intent.
            		if(zufallsfragenanzahl != 0)
					{
                		fragen = DBController.GetZufallsfragen(zufallsfragenanzahl);
            		}
                	else if(thematyp != null && thematyp.Length > 0)
                	{
                		// Each known category string selects one database query; the category
                		// queries other than markierte, falsche, neue and the five box queries
                		// also take the selected classes.
                		if(thematyp == "bildfragen")
						{
                			fragen = DBController.GetBildFragen(gewaehlteklassen);
						}
						else if(thematyp == "verkehrszeichen")
						{
							fragen = DBController.GetVerkehrszeichenFragen(gewaehlteklassen);
						}
						else if(thematyp == "zahlenfragen")
						{
							fragen = DBController.GetZahlenFragen(gewaehlteklassen);
						}
						else if(thematyp == "markierte_fragen")
						{
							fragen = DBController.GetMarkierteFragen();
						}
						else if(thematyp == "falsch_beantwortete_fragen")
						{
							fragen = DBController.GetFalscheFragen();
						}
                        else if (thematyp == "videofragen")
                        {
                            fragen = DBController.GetVideoFragen(gewaehlteklassen);
                        }
                        else if(thematyp == "kasten1")
						{
							fragen = DBController.GetFragenInKasten(1);
						}
                        else if(thematyp == "kasten2")
						{
							fragen = DBController.GetFragenInKasten(2);
						}
                        else if(thematyp == "kasten3")
						{
							fragen = DBController.GetFragenInKasten(3);
						}
                        else if(thematyp == "kasten4")
						{
							fragen = DBController.GetFragenInKasten(4);
						}
                        else if(thematyp == "kasten5")
						{
							fragen = DBController.GetFragenInKasten(5);
						}
                        else if (thematyp == "neue_fragen")
                        {
                            fragen = DBController.GetNeueFragen();
                        }
                	}
					else
					{                	
                		// Topic mode: questions of one topic for the selected classes, narrowed by
                		// the filter chosen in settings.
                		themaid = this.Intent.GetIntExtra("themaID",0);
                		
                		Log.Info("myapp", "fragen themaid: " + themaid);
                		
                		// Maps the stored filter name to the keyword the query expects; a stored
                		// value matching none of the three names is passed on unchanged.
                		if(chosenfilter == "FilterAlleFragen")
						{
							chosenfilter = "alle";
						}
						else if(chosenfilter == "FilterUnbeantworteteFragen")
						{
							chosenfilter = "unbeantwortet";
						}
						else if(chosenfilter == "FilterFalscheFragen")
						{
							chosenfilter = "falsche";
						}
                		
                		fragen = DBController.GetFragenInThemaForKlasse(themaid, gewaehlteklassen, chosenfilter);
						Log.Info("myapp", "fragen count: " + fragen.Count);                		
					}
					
					
                }
                
                // The buffer is created with one null slot per question; it is filled lazily by
                // next_click_event.
                geladenefragen = new Frage[fragen.Count];
                
                aftersize = GC.GetTotalMemory(true);
            	
				// Keeps fragen reachable up to this point so the second GetTotalMemory call
				// measures it while it is still referenced.
				GC.KeepAlive(fragen);
				
            	Log.Info("myapp", "Size is " + (aftersize-beforesize));
             
                
                                
                nextbutton = FindViewById<Button>(Resource.Id.nextbutton);
                backbutton = FindViewById<Button>(Resource.Id.backbutton);

                
                bildrelativelayout = FindViewById<RelativeLayout>(Resource.Id.imagerelativelayout);
                // Button captions come through Tools.get_translation, keyed by the German caption
                // text.
                backbutton.Text = Tools.get_translation("Zurück");
                backbutton.Click += new EventHandler(back_button_clicked);
                
                nextbutton.Text = Tools.get_translation("Weiter");
                
                this.loesungbutton = FindViewById<Button>(Resource.Id.lösungsbutton);
                this.loesungbutton.Text = Tools.get_translation("Lösung");
                
                fragetextview = FindViewById<TextView>(Resource.Id.preftext);

                // Tapping the question text only speaks it when speech is enabled and the engine
                // exists; otherwise the tap does nothing.
                fragetextview.Click += delegate(object o, EventArgs args) 
                {
                	if(speakeron && Tools.mTts != null)
					{
                        Tools.mTts.Speak(frage.FrageText, QueueMode.Flush, null);
                	}
                };

                antwort1layout = FindViewById<LinearLayout>(Resource.Id.antwort1layout);
                antwort2layout = FindViewById<LinearLayout>(Resource.Id.antwort2layout);
                antwort3layout = FindViewById<LinearLayout>(Resource.Id.antwort3layout);
                antwort4layout = FindViewById<LinearLayout>(Resource.Id.antwort4layout);

                frageposition = FindViewById<TextView>(Resource.Id.frageposition);
                fragepunkte = FindViewById<TextView>(Resource.Id.fragepunkte);
                fragenummer = FindViewById<TextView>(Resource.Id.fragenummer);
                
                antwortbild = FindViewById<ResizableImageView>(Resource.Id.abbildung);
                
                fragentitle = FindViewById<TextView>(Resource.Id.fragospannertitle);
                
                bildunterschrift = FindViewById<TextView>(Resource.Id.bildunterschrift);
                
                toplayout = FindViewById<RelativeLayout>(Resource.Id.relativeLayout2);
                bottomlayout = FindViewById<RelativeLayout>(Resource.Id.relativeLayout1);

                vorantworttext = FindViewById<TextView>(Resource.Id.vorantworttext);

                
                this.videofragetext = FindViewById<TextView>(Resource.Id.videofragetext);

                cancelbutton = FindViewById<Button>(Resource.Id.cancelbutton);
                cancelbutton.Text = Tools.get_translation("Abbrechen");

                filmstartenbutton = FindViewById<Button>(Resource.Id.filmstartbutton);
                
                zuraufgabenstellungbutton = FindViewById<Button>(Resource.Id.zuraufgabebutton);
                zuraufgabenstellungbutton.Text = Tools.get_translation("Zur Aufgabenstellung");

                // Starts the video player with request code 0; OnActivityResult uses that code to
                // count a finished view.
                filmstartenbutton.Click += delegate(object a, EventArgs b)
                {
                    Intent showvideoactivity = new Intent(this, typeof(ShowVideoActivity));
                    showvideoactivity.PutExtra("videoname", frage.SourceVideo);
                    StartActivityForResult(showvideoactivity, 0);
                };

                filmstartenbutton.Text = Tools.get_translation("Film starten");

                // Asks for confirmation and then switches a video question from the film to the
                // task: hides the film controls, shows the end picture, restores the question text
                // and builds the answers.
                zuraufgabenstellungbutton.Click += delegate(object a, EventArgs b)
                {
                    AlertDialog.Builder filmtobuilder = new AlertDialog.Builder(this);
                    filmtobuilder.SetTitle(Tools.get_translation("gotoAufgabe"));
                    filmtobuilder.SetMessage(Tools.get_translation("reallyGotoAufgabe"));
                    filmtobuilder.SetCancelable(false);
                    filmtobuilder.SetPositiveButton(Tools.get_translation("Ja"), delegate(object d, DialogClickEventArgs g)
                    {
                        zuraufgabenstellungbutton.Visibility = ViewStates.Gone;
                        filmstartenbutton.Visibility = ViewStates.Gone;
                        videofragetext.Visibility = ViewStates.Gone;
                        infobutton.Visibility = ViewStates.Visible;
                        // Setting the counter to 5 uses up the remaining views, so from here on
                        // load_frage and bild_click_event treat the video as finished and show the
                        // end picture.
                        frage.videoplayed = 5;
                        canseefragen = true;

                        //Anzeige Endbild
                        if (antwortbild.Drawable != null)
                        {
                            ((BitmapDrawable)antwortbild.Drawable).Bitmap.Recycle();
                            antwortbild.SetImageDrawable(null);
                        }

                        // Video start and end pictures are read from the Videos folder under the
                        // personal documents directory, the same place load_frage and
                        // bild_click_event look.
                        string bildendname = frage.Bild_End;
                        string bildendpath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyDocuments).ToString() + "/Videos/" + bildendname;

                        if (System.IO.File.Exists(bildendpath))
                        {
                            Drawable d2 = Drawable.CreateFromPath(bildendpath);
                            antwortbild.SetImageDrawable(d2);
                        }
                        else
                        {
                            // When the picture file is absent, the user is offered the download
                            // screen; cancelling just closes the dialog and leaves the image
                            // empty.
                            AlertDialog.Builder downloadbuilder = new AlertDialog.Builder(this);
                            downloadbuilder.SetMessage(Tools.get_translation("filmFehlt"));
                            downloadbuilder.SetPositiveButton(Tools.get_translation("Zum Download"), delegate(object e, DialogClickEventArgs f)
                            {
                                Intent mainscreen = new Intent(this, typeof(DownloadActvity));
                                this.StartActivity(mainscreen);
                            });
                            downloadbuilder.SetNegativeButton(Tools.get_translation("Abbrechen"), delegate(object l, DialogClickEventArgs n)
                            {

                            });
                            downloadbuilder.Show();
                        }
                        loesungbutton.Visibility = ViewStates.Visible;
                        fragetextview.Text = frage.FrageText;
                        // The answer controls are added only now, because for a video question
                        // with views left load_frage skipped add_fragen.
                        add_fragen();
                    });
                    filmtobuilder.SetNegativeButton(Tools.get_translation("Nein"), delegate(object s, DialogClickEventArgs t)
                    {

                    });
                    filmtobuilder.Show();
                };

                cancelbutton.Click += delegate(object a, EventArgs b)
                {
                    Finish();
                };

                // These controls are created once and reused for every question; load_frage
                // detaches them from the layouts and add_fragen attaches them again.
                antwort1davor = new TextView(this);
                antwort2davor = new TextView(this);
                antwort1input = (EditText)LayoutInflater.Inflate(Resource.Layout.edittextholder, null);
                antwort1input.Text = "";
                antwort2input = (EditText)LayoutInflater.Inflate(Resource.Layout.edittextholder, null);
                antwort2input.Text = "";

                // Replaces every '.' with ',' as the user types, so "3.5" becomes "3,5"; the
                // decimal comma is the form the inputs are meant to hold.
                antwort1input.AfterTextChanged += delegate(object o, AfterTextChangedEventArgs args)
                {
                    if (isediting)
                    {
                        return;
                    }

                    isediting = true;

                    // This assignment raises AfterTextChanged again; that inner call sees
                    // isediting and returns without further changes.
                    antwort1input.Text = antwort1input.Text.Replace('.', ',');

                    isediting = false;

                    // Assigning Text moves the caret to the start, so it is put back at the end so
                    // typing can continue.
                    antwort1input.SetSelection(antwort1input.Text.Length);
                };

                antwort2input.AfterTextChanged += delegate(object o, AfterTextChangedEventArgs args)
                {
                    if (isediting2)
                    {
                        return;
                    }

                    isediting2 = true;

                    antwort2input.Text = antwort2input.Text.Replace('.', ',');

                    isediting2 = false;

                    antwort2input.SetSelection(antwort2input.Text.Length);
                };

                // Captured before any colouring so load_frage can reset the input text colour for
                // each new question.
                edittextcurrenttextcolor = antwort1input.CurrentTextColor;

                antwort1danach = new TextView(this);
                antwort2danach = new TextView(this);
                
                antwort1box = new CheckBox(this);
                antwort1box.SetTextColor(new Color(0, 0, 0));
                antwort1box.SetButtonDrawable(Resource.Drawable.customcheckbox);

                antwort2box = new CheckBox(this);
                antwort2box.SetButtonDrawable(Resource.Drawable.customcheckbox);
 
                antwort3box = new CheckBox(this);
                antwort3box.SetButtonDrawable(Resource.Drawable.customcheckbox);

                // Adds 5 dp of left padding to each checkbox, converted to pixels with the display
                // density; at density 2.0 this is (int)(10 + 0.1) = 10 px.
                var scale = Resources.DisplayMetrics.Density;
				int padding = (int)(5 * scale + 0.1f);
                int padding2 = (int)(5 * scale + 0.1f);
                int padding3 = (int)(5 * scale + 0.1f);
				
				antwort1box.SetPadding(antwort1box.PaddingLeft + padding, antwort1box.PaddingTop, antwort1box.PaddingRight, antwort1box.PaddingBottom);
                antwort2box.SetPadding(antwort2box.PaddingLeft + padding2, antwort2box.PaddingTop, antwort2box.PaddingRight, antwort2box.PaddingBottom);
                antwort3box.SetPadding(antwort3box.PaddingLeft + padding3, antwort3box.PaddingTop,antwort3box.PaddingRight, antwort3box.PaddingBottom);

                // The other text views copy the checkbox's text size in pixels and its colour
                // list, so all answer text looks like the checkbox labels.
                videofragetext.SetTextSize(Android.Util.ComplexUnitType.Px, antwort1box.TextSize);
                videofragetext.SetTextColor(antwort1box.TextColors);
                
				richtigeantwort1view = new TextView(this);
                richtigeantwort1view.SetTextSize(Android.Util.ComplexUnitType.Px, antwort1box.TextSize);
                richtigeantwort1view.SetTextColor(antwort1box.TextColors);
                
				richtigeantwort2view = new TextView(this);
                richtigeantwort2view.SetTextSize(Android.Util.ComplexUnitType.Px, antwort1box.TextSize);
                richtigeantwort2view.SetTextColor(antwort1box.TextColors);
                
				antwort1davor.SetTextSize(Android.Util.ComplexUnitType.Px, antwort1box.TextSize);
                antwort1davor.SetTextColor(antwort1box.TextColors);
                
                antwort1danach.SetTextSize(Android.Util.ComplexUnitType.Px, antwort1box.TextSize);
                antwort1danach.SetTextColor(antwort1box.TextColors);
                
                antwort2davor.SetTextSize(Android.Util.ComplexUnitType.Px, antwort1box.TextSize);
                antwort2davor.SetTextColor(antwort1box.TextColors);
                
                antwort2danach.SetTextSize(Android.Util.ComplexUnitType.Px, antwort1box.TextSize);
                antwort2danach.SetTextColor(antwort1box.TextColors);
                
                vorantworttext.SetTextSize(Android.Util.ComplexUnitType.Px, antwort1box.TextSize);
                vorantworttext.SetTextColor(antwort1box.TextColors);
                
                antwort1view = new TextView(this);
                antwort1view.SetTextColor(antwort1box.TextColors);
                
                // Tapping the answer text acts like tapping its checkbox: Down, Up and Cancel
                // events are forwarded to the box. With speech enabled, Down reads the text
                // instead and Up and Cancel are not forwarded, so the box is not toggled.
                antwort1view.Touch += delegate(object o, View.TouchEventArgs args)
                {
                	// Once the question is answered the text no longer toggles or speaks.
                	if(frage.IstBeantwortet != 0)
					{
						return;
					}
                	
                	if(args.Event.Action == MotionEventActions.Down)
					{
						if(speakeron && Tools.mTts != null)
						{
                            Tools.mTts.Speak(antwort1view.Text, QueueMode.Flush, null);
						}
						else
						{
							antwort1box.DispatchTouchEvent(args.Event);
						}
					}
					else if(args.Event.Action == MotionEventActions.Up)
					{
						if(!speakeron || Tools.mTts == null)
						{
							antwort1box.DispatchTouchEvent(args.Event);
						}
                	}
					else if(args.Event.Action == MotionEventActions.Cancel)
					{
						if(!speakeron || Tools.mTts == null)
						{
							antwort1box.DispatchTouchEvent(args.Event);
						}
                	}
                };
                
                antwort1view.SetTextSize(Android.Util.ComplexUnitType.Px, antwort1box.TextSize);
                
                // One layout-parameters object is shared by all three answer text views, so
                // changing it changes all of them.
                var params1 = new LinearLayout.LayoutParams(LinearLayout.LayoutParams.WrapContent, LinearLayout.LayoutParams.WrapContent);
                params1.Gravity = GravityFlags.CenterVertical;
                antwort1view.LayoutParameters = params1;
                antwort1view.Gravity = GravityFlags.CenterVertical;
                
                antwort2view = new TextView(this);
                antwort2view.SetTextColor(antwort1box.TextColors);
                
                antwort2view.Touch += delegate(object o, View.TouchEventArgs args)
                {
                	if(frage.IstBeantwortet != 0)
					{
						return;
					}
                	
                	if(args.Event.Action == MotionEventActions.Down)
					{
						if(speakeron && Tools.mTts != null)
						{
                            Tools.mTts.Speak(antwort2view.Text, QueueMode.Flush, null);
						}
						else
						{
							antwort2box.DispatchTouchEvent(args.Event);
						}
					}
					else if(args.Event.Action == MotionEventActions.Up)
					{
						if(!speakeron || Tools.mTts == null)
						{
							antwort2box.DispatchTouchEvent(args.Event);
						}
                	}
					else if(args.Event.Action == MotionEventActions.Cancel)
					{
						if(!speakeron || Tools.mTts == null)
						{
							antwort2box.DispatchTouchEvent(args.Event);
						}
                	}
                };
                
                antwort2view.SetTextSize(Android.Util.ComplexUnitType.Px, antwort1box.TextSize);
                antwort2view.LayoutParameters = params1;
                antwort2view.Gravity = GravityFlags.CenterVertical;
                
                antwort3view = new TextView(this);
                antwort3view.SetTextColor(antwort1box.TextColors);
                
                antwort3view.Touch += delegate(object o, View.TouchEventArgs args)
                {
                	if(frage.IstBeantwortet != 0)
					{
						return;
					}
                	
                	if(args.Event.Action == MotionEventActions.Down)
					{
						if(speakeron && Tools.mTts != null)
						{
                            Tools.mTts.Speak(antwort3view.Text, QueueMode.Flush, null);
						}
						else
						{
							antwort3box.DispatchTouchEvent(args.Event);
						}
					}
					else if(args.Event.Action == MotionEventActions.Up)
					{
						if(!speakeron || Tools.mTts == null)
						{
							antwort3box.DispatchTouchEvent(args.Event);
						}
                	}
					else if(args.Event.Action == MotionEventActions.Cancel)
					{
						if(!speakeron || Tools.mTts == null)
						{
							antwort3box.DispatchTouchEvent(args.Event);
						}
                	}
                };
                
                antwort3view.SetTextSize(Android.Util.ComplexUnitType.Px, antwort1box.TextSize);
                antwort3view.LayoutParameters = params1;
                antwort3view.Gravity = GravityFlags.CenterVertical;
                
                // A throwaway checkbox supplies the theme's default text colours for the header
                // labels.
                CheckBox test = new CheckBox(this);
                frageposition.SetTextColor(test.TextColors);
                fragepunkte.SetTextColor(test.TextColors);
                fragenummer.SetTextColor(test.TextColors);
                fragentitle.SetTextColor(test.TextColors);
                
                bildunterschrift.SetTextSize(Android.Util.ComplexUnitType.Px, antwort1box.TextSize);
                bildunterschrift.SetTextColor(antwort1box.TextColors);

                markierenbutton = FindViewById<ImageButton>(Resource.Id.markierenbtn);
                infobutton = FindViewById<ImageButton>(Resource.Id.infobtn);

                // Default answer text colour, used by load_frage to remove the correct/wrong
                // colouring.
                currenttextcolor = antwort1box.CurrentTextColor;

                speakerbutton = FindViewById<ImageButton>(Resource.Id.btnSpeaker);

                // Only the "on" icon is set here; with speech off the layout's own icon stays.
                if(speakeron)
				{
					speakerbutton.SetImageResource(Resource.Drawable.ic_speaker);
				}

                infobutton.Click += new EventHandler(info_click_event);
                antwortbild.Click += new EventHandler(bild_click_event);

                String showthemaintitle = null;
                showthemaintitle = this.Intent.GetStringExtra("showthemaintitle");

                if(showthemaintitle != null)
				{
					fragentitle.Text = showthemaintitle;
				}

                speakerbutton.Visibility = ViewStates.Visible;

                // Toggles speech on the Down event, saves the new state to the "speakeron"
                // preference right away and swaps the icon; Up and Cancel do nothing.
                speakerbutton.Touch += delegate(object o, View.TouchEventArgs args)
				{
                	if(args.Event.Action == MotionEventActions.Down)
					{
						if(speakeron == true)
						{
							speakeron = false;
							var preferences2 = this.GetSharedPreferences("settings", FileCreationMode.Private);
							var editor = preferences2.Edit();
	                        editor.PutBoolean("speakeron", false);
	                        editor.Commit();
							speakerbutton.SetImageResource(Resource.Drawable.ic_speaker_off);
						}
						else
						{
							speakeron = true;
							var preferences2 = this.GetSharedPreferences("settings", FileCreationMode.Private);
							var editor = preferences2.Edit();
	                        editor.PutBoolean("speakeron", true);
	                        editor.Commit();
							speakerbutton.SetImageResource(Resource.Drawable.ic_speaker);
						}
                	}
					else if(args.Event.Action == MotionEventActions.Up)
					{
						return;
                	}
					else if(args.Event.Action == MotionEventActions.Cancel)
					{
                    }			
                };


				// The marking toggle runs on Down, so one tap toggles exactly once.
				markierenbutton.Touch += delegate(object o, View.TouchEventArgs args)
				{
                	if(args.Event.Action == MotionEventActions.Down)
					{
						markieren_click_event(null, null);
                	}
					else if(args.Event.Action == MotionEventActions.Up)
					{
						return;
                	}
					else if(args.Event.Action == MotionEventActions.Cancel)
					{
                	}			
                };
                
                infobutton.Touch += delegate(object o, View.TouchEventArgs args)
				{
                	if(args.Event.Action == MotionEventActions.Down)
					{
						info_click_event(null, null);
                	}
					else if(args.Event.Action == MotionEventActions.Up)
					{
						return;
                	}
					else if(args.Event.Action == MotionEventActions.Cancel)
					{
                    }			
                };

				// Keeps the model in step with the boxes as the user ticks them, unless load_frage
				// is resetting them. The second and third handlers check the answer count first,
				// because on two-answer questions the third box is not shown but can still be
				// reset.
				antwort1box.CheckedChange += delegate(object a, CheckBox.CheckedChangeEventArgs b)
				{
					if(disableevents == false)
					{
						antworten[0].IsSelected = antwort1box.Checked;
					}
				};

				antwort2box.CheckedChange += delegate(object a, CheckBox.CheckedChangeEventArgs b)
				{
					if(disableevents == false)
					{
						if(antworten.Count >= 2)
						{
							antworten[1].IsSelected = antwort2box.Checked;
						}
					}
				};
				
				antwort3box.CheckedChange += delegate(object a, CheckBox.CheckedChangeEventArgs b)
				{
					if(disableevents == false)
					{
						if(antworten.Count >= 3)
						{
							antworten[2].IsSelected = antwort3box.Checked;
						}
					}
				};

				// The typed text is mirrored into the answer model immediately, so it is still
				// there when the question is shown again.
				antwort1input.TextChanged += delegate(object a, TextChangedEventArgs b)
				{
				    if (disableevents == false)
				    {
				        antworten[0].EnteredText = antwort1input.Text;
				    }
				};
				
				antwort2input.TextChanged += delegate(object a, TextChangedEventArgs b)
				{
				    if (disableevents == false)
				    {
				        if (antworten.Count >= 2)
				        {
				            antworten[1].EnteredText = antwort2input.Text;
				        }
				    }
				};
            }
            catch (Exception e)
            {
                // The question number is reported only when fragen is loaded and count is a valid
                // index; otherwise 0 is sent in its place.
                if (fragen != null && (fragen.Count > count) && fragen[count] != null)
                {
                    DalviNixApplication.SendException(e, "FrageActivity", this, "Unbekannter Fehler. Der Vorgang konnte nicht ausgeführt werden", true, count, fragen[count].Nr, themaid, thematyp, false, false);
                }
                else
                {
					DalviNixApplication.SendException(e, "FrageActivity", this, "Unbekannter Fehler. Der Vorgang konnte nicht ausgeführt werden", true, count, 0, themaid, thematyp, false, false);
                }
                   
                return;
            }

            // Loading the first question is guarded on its own so its errors are reported with the
            // restore flag and a separate final flag.
            try
            {
                load_frage(count);
            }
            catch (Exception e)
            {
                if (fragen != null && (fragen.Count > count) && fragen[count] != null)
                {
                    DalviNixApplication.SendException(e, "FrageActivity", this, "Unbekannter Fehler. Der Vorgang konnte nicht ausgeführt werden", true, count, fragen[count].Nr, themaid, thematyp, usesavedinstance, true);
                }
                else
                {
					DalviNixApplication.SendException(e, "FrageActivity", this, "Unbekannter Fehler. Der Vorgang konnte nicht ausgeführt werden", true, count, 0, themaid, thematyp, usesavedinstance, true);
                }
                
                return;
            }
        }

		/// <summary>
		/// Shows the question at position: resets shared controls, takes the question from the
		/// buffer, the saved state or the database, sets up video, picture, header and colours,
		/// and, unless a video still has views left, builds the answers. Errors are reported with
		/// count, which can differ from position.
		/// </summary>
		private void load_frage(int position)
		{
            // Recorded first so a save during this question restores this index.
            tmpposition = position;
            
            isvideofrage = false;
            
            // Controls are cleared with events suppressed; see disableevents for why.
            disableevents = true;
            antwort1box.Checked = false;
            antwort2box.Checked = false;
            antwort3box.Checked = false;
            antwort1input.Text = "";
            disableevents = false;
            
            // The previous question's bitmap is recycled before anything new is loaded, and
            // GC.Collect follows to reclaim memory right away.
            if (antwortbild.Drawable != null)
            {
                ((BitmapDrawable)antwortbild.Drawable).Bitmap.Recycle();
                antwortbild.SetImageDrawable(null);
            }

            GC.Collect();
            
			try
			{		
                bool frageimbufferbeantwortet = false;
				
				hilfe = false;

                DBController.SetupDatabasePaths(this.ApplicationContext.FilesDir + "/fenvizaschueler.sqlite", this.ApplicationContext.FilesDir + "/Katalog_042018v2.sqlite");
				
                // A buffered question is reused as is; if it is already answered, its stored
                // answers are shown read-only instead of being regenerated.
                if (geladenefragen[position] != null)
                {
                    frage = geladenefragen[position];
                    if (frage.IstBeantwortet == 1)
                    {
                        frageimbufferbeantwortet = true;
                    }
                }
                else
                {
                	// First load after a restore takes the saved question object; otherwise the
                	// full question is read from the database by its number.
                	if(usesavedinstance)
					{
						frage = DalviNixApplication.frage;
					}
					else
					{
                    	frage = DBController.GetFrage(fragen[position].Nr);
					}
                }

                // A question with a SourceVideo hides the solution button; the button is shown
                // again for ordinary questions and after the switch to the task.
                if (frage.SourceVideo != null)
                {
                    isvideofrage = true;

                    loesungbutton.Visibility = ViewStates.Invisible;

                    //Prüfung ob Videodatei heruntergeladen
                    var preferences = this.GetSharedPreferences("settings", Android.Content.FileCreationMode.Private);
                    bool hasdownloadvideos = preferences.GetBoolean("hasdownloadvideos", false);
                    int currentkatalogversion = preferences.GetInt("downloadvideokatalogversion", 0);

                    string bildstartname = frage.Bild_Start;

                    string bildstartpath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyDocuments).ToString() + "/Videos/" + bildstartname;

                    //Prüfung ob Datei vorhanden
                    bool bildstartexists = System.IO.File.Exists(bildstartpath);
                }
                else
                {
                    isvideofrage = false;

                    loesungbutton.Visibility = ViewStates.Visible;
                }

                //Antworten generieren falls Frage noch nicht in Buffer beantwortet
                if (frageimbufferbeantwortet == false)
				{
					//Erstellen der Antworten
					if(usesavedinstance)
					{
						// The restored question keeps its existing answers, and the flag is
						// cleared so later loads behave normally.
						usesavedinstance = false;
					}
					else
					{					
						// New answer objects are built for a question not yet answered in this
						// session, so earlier selections from the database object are not reused.
						frage.CreateAntworten();
        			}
				}


				//Nicht anklickbar wenn schon beantwortet
				if(frageimbufferbeantwortet)
				{
					// An answered question is locked: boxes cannot be clicked and inputs cannot
					// take focus.
					antwort1box.Clickable = false;
					antwort2box.Clickable = false;
					antwort3box.Clickable = false;
					antwort1input.Focusable = false;
					antwort2input.Focusable = false;
				}
				else
				{
					antwort1box.Clickable = true;
					antwort2box.Clickable = true;
					antwort3box.Clickable = true;
					antwort1input.FocusableInTouchMode = true;
					antwort2input.FocusableInTouchMode = true;
				}
				
				// Each question starts on the start picture for bild_click_event until the user
				// moves on to the task.
				this.canseefragen = false;

                // antworten is switched only here, after the controls were cleared, so the change
                // handlers write into the new question's answers from now on.
                antworten = frage.Antworten;

                // Removes both possible handlers before adding next_click_event, so the button has
                // exactly one handler even after a wrong answer switched it to show_next_question.
                // Removing a handler that is not attached has no effect.
                nextbutton.Click -= next_click_event;
                nextbutton.Click -= show_next_question;
                nextbutton.Click += next_click_event;
                loesungbutton.Click -= help_click_event;
                loesungbutton.Click += help_click_event;

                antwort1view.SetTextColor(new Color(currenttextcolor));
                antwort2view.SetTextColor(new Color(currenttextcolor));
                antwort3view.SetTextColor(new Color(currenttextcolor));

                antwort1input.SetTextColor(new Color(edittextcurrenttextcolor));
                antwort2input.SetTextColor(new Color(edittextcurrenttextcolor));

				// Marked questions get the 255,136,0 top bar and the filled icon; unmarked ones
				// get 0,96,171 on both bars.
				if(frage.IstMarkiert == 1)
				{
					toplayout.SetBackgroundColor(new Color(255, 136, 0));
		      		bottomlayout.SetBackgroundColor(new Color(0, 96, 171));
		      		markierenbutton.SetImageResource(Resource.Drawable.ic_favorite);
		      	}
		      	else
		      	{
		      		toplayout.SetBackgroundColor(new Color(0, 96, 171));
		      		bottomlayout.SetBackgroundColor(new Color(0, 96, 171));
		      		markierenbutton.SetImageResource(Resource.Drawable.ic_no_favorite);
		      	}

                // The caption is hidden when it is null or empty.
                if (frage.UnterschriftBild == null || frage.UnterschriftBild.Length == 0)
                {
                    bildunterschrift.Visibility = ViewStates.Gone;
                }
                else
                {
                    bildunterschrift.Text = frage.UnterschriftBild;
                    bildunterschrift.Visibility = ViewStates.Visible;
                }

                // One-based position over the total, e.g. index 0 of 30 questions reads "1 / 30".
                frageposition.Text = (position + 1) + " / " + fragen.Count();
                fragepunkte.Text = Tools.get_translation("Punkte:") + frage.GewFehler;
                fragenummer.Text = Tools.get_translation("Frage:") + " " + frage.Nr;
                
                fragetextview.Text = frage.FrageText;
                
                fragetextview.SetTextSize(Android.Util.ComplexUnitType.Px, antwort1box.TextSize);
                fragetextview.SetTextColor(antwort1box.TextColors);

                // The shared controls must be detached before add_fragen adds them again, because
                // an Android view can have only one parent.
                antwort1layout.RemoveAllViewsInLayout();
                antwort2layout.RemoveAllViewsInLayout();
                antwort3layout.RemoveAllViewsInLayout();
                antwort4layout.RemoveAllViewsInLayout();

                vorantworttext.Visibility = ViewStates.Gone;

                // Clears the green or red backgrounds that a previous text-answer result left on
                // the first and third rows.
                antwort1layout.SetBackgroundColor(new Color(0));
                antwort3layout.SetBackgroundColor(new Color(0));

                Log.Info("myapp", "antworten count: " + antworten.Count);
                
                // Video questions with views left show the start picture; once the counter reaches
                // 5 the end picture is shown instead.
                if (isvideofrage && frage.videoplayed < 5)
                {
                    try
                    {
                        ViewGroup.LayoutParams param = bildrelativelayout.LayoutParameters;
                        // Layout weight 1 lets the picture area take space; the branch for
                        // questions without any picture sets weight 0 to collapse it.
                        bildrelativelayout.LayoutParameters = new LinearLayout.LayoutParams(param.Width, param.Height, 1);

                        //Abbildung erzeugen
                        if (antwortbild.Drawable != null)
                        {
                            ((BitmapDrawable) antwortbild.Drawable).Bitmap.Recycle();
                            antwortbild.SetImageDrawable(null);
                        }

                        string bildstartname = frage.Bild_Start;
                        
                        string bildstartpath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyDocuments).ToString() + "/Videos/" + bildstartname;

                        if (System.IO.File.Exists(bildstartpath))
                        {
                            Drawable drawable = Drawable.CreateFromPath(bildstartpath);
                            antwortbild.SetImageDrawable(drawable);
                            antwortbild.Visibility = ViewStates.Visible;
                        }
                        else
                        {
                            AlertDialog.Builder filmfehltbuilder = new AlertDialog.Builder(this);
                            filmfehltbuilder.SetMessage(Tools.get_translation("filmFehlt"));
                            filmfehltbuilder.SetPositiveButton(Tools.get_translation("Zum Download"), delegate(object a, DialogClickEventArgs b)
                            {
                                Intent mainscreen = new Intent(this, typeof(DownloadActvity));
                                this.StartActivity(mainscreen);
                            });
                            filmfehltbuilder.SetNegativeButton(Tools.get_translation("Abbrechen"), delegate(object a, DialogClickEventArgs b)
                            {

                            });
                            filmfehltbuilder.Show();
                        }
                        
                    }
                    catch (Exception)
                    {
                        
                    }
				}
                else if (isvideofrage && frage.videoplayed == 5)
                {
                    try
                    {
                        ViewGroup.LayoutParams param = bildrelativelayout.LayoutParameters;
                        bildrelativelayout.LayoutParameters = new LinearLayout.LayoutParams(param.Width, param.Height, 1);

                        //Abbildung erzeugen
                        if (antwortbild.Drawable != null)
                        {
                            ((BitmapDrawable)antwortbild.Drawable).Bitmap.Recycle();
                            antwortbild.SetImageDrawable(null);
                        }

                        string bildendname = frage.Bild_End;
                        string bildendpath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyDocuments).ToString() + "/Videos/" + bildendname;

                        if (System.IO.File.Exists(bildendpath))
                        {
                            Drawable drawable = Drawable.CreateFromPath(bildendpath);
                            antwortbild.SetImageDrawable(drawable);
                            antwortbild.Visibility = ViewStates.Visible;
                        }
                        else
                        {
                            AlertDialog.Builder filmfehltbuilder = new AlertDialog.Builder(this);
                            filmfehltbuilder.SetMessage(Tools.get_translation("filmFehlt"));
                            filmfehltbuilder.SetPositiveButton(Tools.get_translation("Zum Download"), delegate(object a, DialogClickEventArgs b)
                            {
                                Intent mainscreen = new Intent(this, typeof(DownloadActvity));
                                this.StartActivity(mainscreen);
                            });
                            filmfehltbuilder.SetNegativeButton(Tools.get_translation("Abbrechen"), delegate(object a, DialogClickEventArgs b)
                            {

                            });
                            filmfehltbuilder.Show();
                        }
                        
                    }
                    catch (Exception)
                    {

                    }
				}
                else
                {
                    // An ordinary picture is loaded from the Bilder folder; if the file is
                    // missing, the download dialog is offered and the image area stays empty.
                    if (frage.Bild != null)
                    {
                        try
                        {
                            ViewGroup.LayoutParams param = bildrelativelayout.LayoutParameters;
                            bildrelativelayout.LayoutParameters = new LinearLayout.LayoutParams(param.Width, param.Height, 1);

                            string bildname = frage.Bild;
                        
                            string bildpath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyDocuments).ToString() + "/Bilder/" + bildname;

                            bool bildexists = System.IO.File.Exists(bildpath);

                            if (bildexists == false)
                            {
                                AlertDialog.Builder filmfehltbuilder = new AlertDialog.Builder(this);
                                filmfehltbuilder.SetMessage(Tools.get_translation("filmFehlt"));
                                filmfehltbuilder.SetPositiveButton(Tools.get_translation("Zum Download"), delegate(object a, DialogClickEventArgs b)
                                {
                                    Intent mainscreen = new Intent(this, typeof(DownloadActvity));
                                    this.StartActivity(mainscreen);
                                });
                                filmfehltbuilder.SetNegativeButton(Tools.get_translation("Abbrechen"), delegate(object a, DialogClickEventArgs b)
                                {
                   
                                });
                                filmfehltbuilder.Show();
                            }
                            else
                            {
                                antwortbild.Visibility = ViewStates.Visible;
                                
                                if (antwortbild.Drawable != null)
                                {
                                    ((BitmapDrawable)antwortbild.Drawable).Bitmap.Recycle();
                                    antwortbild.SetImageDrawable(null);
                                }

                                Drawable d = Drawable.CreateFromPath(bildpath);
                                antwortbild.SetImageDrawable(d);
                            }
                        }
                        catch
                        {
                            //ignore missing pics
                        }
                    }
                    else
					{
                        // No picture: the area is collapsed and any bitmap still shown is freed.
                        ViewGroup.LayoutParams param = bildrelativelayout.LayoutParameters;
                        bildrelativelayout.LayoutParameters = new LinearLayout.LayoutParams(param.Width, param.Height, 0);
                        
                        antwortbild.Visibility = ViewStates.Gone;
                        
                        if (antwortbild.Drawable != null)
                        {
                            ((BitmapDrawable)antwortbild.Drawable).Bitmap.Recycle();
                            antwortbild.SetImageDrawable(null);
                        }
                    }
                }

                //Bei Videofragen Film-Schaltflaeche und Hinweis anzeigen
                if (isvideofrage && frage.videoplayed < 5)
                {
                    // While views are left, the film button and remaining-view hint replace the
                    // answers and the question text shows the start-film prompt.
                    filmstartenbutton.Visibility = ViewStates.Visible;

                    // Remaining views are 5 minus views used, e.g. 2 views used leaves 3.
                    int anzahlvideoscomplete = 5 - frage.videoplayed;
                    
                    videofragetext.Text = Tools.get_translation("Sie können sich den Film noch") + " " + anzahlvideoscomplete + " " + Tools.get_translation("mal ansehen.");

                    zuraufgabenstellungbutton.Visibility = ViewStates.Gone;
                    videofragetext.Visibility = ViewStates.Visible;

                    infobutton.Visibility = ViewStates.Gone;

                    fragetextview.Text = Tools.get_translation("startFilm");
                }
                else
                {
                    filmstartenbutton.Visibility = ViewStates.Gone;
                    videofragetext.Visibility = ViewStates.Gone;
                    zuraufgabenstellungbutton.Visibility = ViewStates.Gone;
                    infobutton.Visibility = ViewStates.Visible;

                    // Answers are built here for every question except a video question with views
                    // left, which builds them later in the go-to-task dialog.
                    add_fragen();
                }
			}
			catch(Exception e)
			{
                // Errors anywhere in loading are reported instead of thrown, so the screen may be
                // left partly updated.
                if (fragen != null && (fragen.Count > count) && fragen[count] != null)
                {
                    DalviNixApplication.SendException(e, "FrageActivity", this, "Unbekannter Fehler. Der Vorgang konnte nicht ausgeführt werden", true, count, fragen[count].Nr, themaid, thematyp, usesavedinstance, true);
                }
                else
                {
					DalviNixApplication.SendException(e, "FrageActivity", this, "Unbekannter Fehler. Der Vorgang konnte nicht ausgeführt werden", true, count, 0, themaid, thematyp, usesavedinstance, true);
                }
			} 
		}
		
		/// <summary>
		/// A tap on the picture either plays the video while views are left or opens the picture
		/// full screen: the end or start picture for a video question, depending on canseefragen,
		/// otherwise the question's regular picture.
		/// </summary>
		private void bild_click_event(object sender, EventArgs args)
		{
            if ((frage.SourceVideo != null) && (frage.videoplayed < 5))
            {
                Intent showvideoactivity = new Intent(this, typeof(ShowVideoActivity));
                showvideoactivity.PutExtra("videoname", frage.SourceVideo);
                StartActivityForResult(showvideoactivity, 0);
            }
            else
            {
                if ((frage.SourceVideo != null) && (frage.videoplayed >= 5))
                {
                    // Full-screen pictures receive the complete file path, built from the same
                    // folders load_frage uses.
                    string imagepath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyDocuments).ToString() + "/Videos/";

                    if (canseefragen)
                    {
                        Intent bildactivity = new Intent(this, typeof(FrageBildActivity));
                        bildactivity.PutExtra("bildname", imagepath + frage.Bild_End);
                        this.StartActivity(bildactivity);
                    }
                    else
                    {
                        Intent bildactivity = new Intent(this, typeof(FrageBildActivity));
                        bildactivity.PutExtra("bildname", imagepath + frage.Bild_Start);
                        this.StartActivity(bildactivity);
                    }



                }
                else
                {
                    string imagepath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyDocuments).ToString() + "/Bilder/";
                    Intent bildactivity = new Intent(this, typeof(FrageBildActivity));
                    bildactivity.PutExtra("bildname", imagepath + frage.Bild);
                    this.StartActivity(bildactivity);
                }
            }
		}
		
		/// <summary>
		/// Builds the info text from the question's comment and appends its references, each as the
		/// book, ", Seite " and the page on its own line.
		/// </summary>
		private void info_click_event(object sender, EventArgs args)
		{
			Intent infoactivity = new Intent(this, typeof(FragenInfoActivity));
			
			string checkanzeige = frage.Kommentar;
			
			// The "Verweis:" heading is added only when there is at least one reference.
			if(frage.Verweise.Count > 0)
			{
				checkanzeige += "\n";
				checkanzeige += "\n";
				checkanzeige += "Verweis: ";
			}
			
			// References after the first are prefixed with a run of spaces instead of the heading,
			// so with two references the second line starts with that run before its book name.
			for(int p = 0; p < frage.Verweise.Count; p++)
			{
				if(p>0)
				{
					checkanzeige += "                ";
				}
				checkanzeige += frage.Verweise[p].Buch + ", Seite " + frage.Verweise[p].Seite + "\n";
			}
			
			infoactivity.PutExtra("info", checkanzeige);
			StartActivity(infoactivity);
		}
		
		/// <summary>
		/// Request code 0 is the video player started from the film button or the picture tap.
		/// </summary>
		protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
		{
    		base.OnActivityResult(requestCode, resultCode, data);

    		switch (requestCode)
    		{
        		case 0:
        			// A view counts only when the player returned Result.Ok and the question is a
        			// video question.
        			if(resultCode == Result.Ok && isvideofrage == true)
					{
                        bool completevideo = data.GetBooleanExtra("complete", false);

                        // The counter goes up by one per returned view; at 5 the film button is
                        // hidden, and the hint then reads 0 remaining.
                        frage.videoplayed = frage.videoplayed + 1;

                        int anzahlvideoscomplete = 5 - frage.videoplayed;

                        videofragetext.Text = Tools.get_translation("Sie können sich den Film noch") + " " + anzahlvideoscomplete + " " + Tools.get_translation("mal ansehen.");

                        videofragetext.Visibility = ViewStates.Visible;

                        if (frage.videoplayed == 5)
                        {
                            filmstartenbutton.Visibility = ViewStates.Invisible;
                        }
                        
                        // After the first view, the button to move to the task appears.
                        if (zuraufgabenstellungbutton.Visibility == ViewStates.Gone)
                        {
                            zuraufgabenstellungbutton.Visibility = ViewStates.Visible;
                        }
					}
        			break;
    		}
		}

		/// <summary>
		/// True when any checkbox is ticked or the first text input has text; next_click_event
		/// evaluates only in that case.
		/// </summary>
		private bool user_clicked()
		{
			bool clicked = false;
			
			if(antwort1box.Checked == true)
			{
				clicked = true;
			}
			
			if(antwort2box.Checked == true)
			{
				clicked = true;
			}
			
			if(antwort3box.Checked == true)
			{
				clicked = true;
			}
			
			if(antwort1input.Text.Length > 0)
			{
				clicked = true;
			}

			return clicked;
		}

        /// <summary>
        /// Stores the current question in the buffer and the list, advances count with wrap-around,
        /// then either evaluates the answer or just loads the next question. Evaluation marks the
        /// question answered, counts it, checks the inputs, saves, and shows the result.
        /// </summary>
        private void next_click_event(object sender, EventArgs args)
        {
        	// Ignored during the two-second pause after a correct answer.
        	if(locked)
			{
				return;
			}
        
			// Stored before evaluation; since the same object is stored, the answered state set
			// below is also visible in the buffer.
			geladenefragen[count] = frage;
            fragen[count] = frage;
            
            
            // After the last question the index wraps to 0, e.g. with 10 questions index 9 goes to
            // 0.
            if(count < fragen.Count - 1)
			{
				count++;
			}
			else
			{
				count = 0;
			}

			bool userclicked = user_clicked();

            //Wenn bereits beantwortet Frage neu bueber DB in Buffer laden und Seite laden
            //Sonst Antwort prüfen, anzeigen, im Buffer speichern, antworten user neu laden
            if (frage.IstBeantwortet == 1)
            {
            	// A question answered earlier is not evaluated again; the next one is loaded right
            	// away.
            	load_frage(count);
			}
            else
            {
            	// Evaluation needs some input and no use of the solution button; otherwise the
            	// next question is loaded without recording anything.
            	if(hilfe == false && userclicked == true)
				{
                    // Marked answered before evaluation, which is what later makes load_frage show
                    // this question read-only.
                    frage.IstBeantwortet = 1;

            		var preferences = this.GetSharedPreferences("settings", Android.Content.FileCreationMode.Private);
                    // Counts answered questions in preferences; on reaching 50 the counter goes
                    // back to 0 and "sync_frage" is set, e.g. the 50th answer stores 0 and true
                    // instead of 50.
                    int currentbeantwortet = preferences.GetInt("fragen_beantwortet", 0);
                    currentbeantwortet++;

                    if ((currentbeantwortet >= 50) && user_clicked())
                    {
                        var editor = preferences.Edit();
                        editor.PutInt("fragen_beantwortet", 0);
                        editor.PutBoolean("sync_frage", true);
                        editor.Commit();
                    }
                    else
                    {
                        var editor = preferences.Edit();
                        editor.PutInt("fragen_beantwortet", currentbeantwortet);
                        editor.Commit();
                    }                    



					//Associate antworten yum user input
					if(antworten.Count == 3)
					{
                        // Three checkboxes: box states are copied into the model, Auswerten sets
                        // IsCorrect and IstRichtig, each answer text is coloured 153,204,0 when
                        // correct or 255,68,68 otherwise, and the answers are saved.
                        if ((antworten[0].Typ == AnswerType.MultiSelect) && (antworten[1].Typ == AnswerType.MultiSelect) && (antworten[2].Typ == AnswerType.MultiSelect))
                        {
                            //3 antworten: 3 bool
                            antworten[0].IsSelected = antwort1box.Checked;
                            antworten[1].IsSelected = antwort2box.Checked;
                            antworten[2].IsSelected = antwort3box.Checked;

                            // Evaluation must come after the selections are copied, because it
                            // reads IsSelected.
                            frage.Auswerten();

                            if (antworten[0].IsCorrect == 1)
                            {
                                antwort1view.SetTextColor(new Color(153, 204, 0));
                            }
                            else
                            {
                                antwort1view.SetTextColor(new Color(255, 68, 68));
                            }

                            if (antworten[1].IsCorrect == 1)
                            {
                                antwort2view.SetTextColor(new Color(153, 204, 0));
                            }
                            else
                            {
                                antwort2view.SetTextColor(new Color(255, 68, 68));
                            }

                            if (antworten[2].IsCorrect == 1)
                            {
                                antwort3view.SetTextColor(new Color(153, 204, 0));
                            }
                            else
                            {
                                antwort3view.SetTextColor(new Color(255, 68, 68));
                            }

                            // Saved only after evaluation so the stored answers carry the result.
                            frage.SpeicherAntworten();
                        }
					}
					else if(antworten.Count == 2)
					{
                        // Two answers are handled as two checkboxes or as two text inputs; a mix
                        // of types is neither evaluated nor saved here.
                        if ((antworten[0].Typ == AnswerType.MultiSelect) && (antworten[1].Typ == AnswerType.MultiSelect))
                        {
                            //2 antworten 2 bool
                            antworten[0].IsSelected = antwort1box.Checked;
                            antworten[1].IsSelected = antwort2box.Checked;

                            frage.Auswerten();

                            if (antworten[0].IsCorrect == 1)
                            {
                                antwort1view.SetTextColor(new Color(153, 204, 0));
                            }
                            else
                            {
                                antwort1view.SetTextColor(new Color(255, 68, 68));
                            }

                            if (antworten[1].IsCorrect == 1)
                            {
                                antwort2view.SetTextColor(new Color(153, 204, 0));
                            }
                            else
                            {
                                antwort2view.SetTextColor(new Color(255, 68, 68));
                            }

                            frage.SpeicherAntworten();
                        }
                        else if ((antworten[0].Typ == AnswerType.Text) && (antworten[1].Typ == AnswerType.Text))
                        {
                            //2 antworten 2 text
                            antworten[0].EnteredText = antwort1input.Text;
                            // Text answers are evaluated from the typed text; their result is
                            // shown by background colours further down, not by text colours.
                            antworten[1].EnteredText = antwort2input.Text;

                            frage.Auswerten();

                            frage.SpeicherAntworten();
                        }
					}
					else if(antworten.Count == 1)
					{
                        // One answer is evaluated only when it is a text input.
                        if (antworten[0].Typ == AnswerType.Text)
                        {
                            //1 antwort 1 text
                            antworten[0].EnteredText = antwort1input.Text;

                            frage.Auswerten();

                            frage.SpeicherAntworten();
                        }
					}
					
					
                    //Anzeige angeben ob richtig oder falsch evtl. farbe der Hintergruende andern
                    if (frage.IstRichtig == 1)
                    {
                        // Correct: text rows and both bars turn 153,204,0.
                        if ((antworten.Count == 1) && (antworten[0].Typ == AnswerType.Text))
                        {
                            antwort1layout.SetBackgroundColor(new Color(153, 204, 0));
                        }

                        if ((antworten.Count == 2) && (antworten[0].Typ == AnswerType.Text) && (antworten[1].Typ == AnswerType.Text))
                        {
                            antwort1layout.SetBackgroundColor(new Color(153, 204, 0));
                            antwort3layout.SetBackgroundColor(new Color(153, 204, 0));
                        }
                              
                          
                        
                      		// Both bars use the correct colour whatever the answer type.
                      		toplayout.SetBackgroundColor(new Color(153, 204, 0));
                            bottomlayout.SetBackgroundColor(new Color(153, 204, 0));

                        // The lock blocks navigation for 2000 ms, after which the next question
                        // loads by itself; the null check skips the load if OnDestroy has already
                        // cleared the views.
                        Handler h = new Handler();
                        locked = true;

                        h.PostDelayed(
                          () =>
                          {
                              // Unlocked before loading, so if loading fails the buttons still
                              // work.
                              locked = false;
                              if (antwort1box != null)
                              {
                                  load_frage(count);
                              }
                          }, 2000);
                    }
                    else
                    {
                        // Wrong answers vibrate for 300 ms unless vibration is turned off in
                        // settings.
                        var vibrationon = preferences.GetBoolean("vibrationon", true);
                        
                        if(vibrationon)
						{
                       		Vibrator vibrator = (Vibrator)GetSystemService(Context.VibratorService);
                        	vibrator.Vibrate(300);
						}

                        if ((antworten.Count == 1) && (antworten[0].Typ == AnswerType.Text))
                        {
                            //Zeigen wie richtig lauten würde
                            antwort1layout.SetBackgroundColor(new Color(255, 68, 68));
                            // For a wrong text answer, the expected value and the answer's
                            // trailing text are shown in the row below the input.
                            richtigeantwort1view.Text = Tools.get_translation("Korrekte Antwort:") + " " + antworten[0].CorrectAnswerText + " " + antworten[0].Text;
                            antwort2layout.AddView (richtigeantwort1view);
                        }

                        if ((antworten.Count == 2) && (antworten[0].Typ == AnswerType.Text) && (antworten[1].Typ == AnswerType.Text))
                        {
                            //2 text antworten
                            if(frage.Antworten[0].CorrectAnswerText != antwort1input.Text)
							{
                            	// With two text inputs each is checked on its own by exact string
                            	// comparison with the expected text, so only the wrong one is
                            	// marked red and gets its correct value shown.
                            	antwort1layout.SetBackgroundColor(new Color(255, 68, 68));
                            	
                            	richtigeantwort1view.Text = Tools.get_translation("Korrekte Antwort:") + " " + antworten[0].CorrectAnswerText + " " + antworten[0].Text;
                        		antwort2layout.AddView (richtigeantwort1view);
                        	}
                        	else
                        	{
                        		antwort1layout.SetBackgroundColor(new Color(153, 204, 0));
                        	}
                        		
                        	if(frage.Antworten[1].CorrectAnswerText != antwort2input.Text)
							{
                        		antwort3layout.SetBackgroundColor(new Color(255, 68, 68));

                        		richtigeantwort2view.Text = Tools.get_translation("Korrekte Antwort:") + " " + antworten[1].CorrectAnswerText + " " + antworten[1].Text;
                        		antwort4layout.AddView(richtigeantwort2view);
                        	}
                        	else
                        	{
                        		antwort3layout.SetBackgroundColor(new Color(153, 204, 0));
                        	}
                        }


                        // Wrong: both bars turn 255,68,68.
                        toplayout.SetBackgroundColor(new Color(255, 68, 68));
                        bottomlayout.SetBackgroundColor(new Color(255, 68, 68));

                        // The next tap now only loads the question count already points at, so the
                        // user can read the result first; load_frage restores next_click_event
                        // afterwards.
                        nextbutton.Click -= next_click_event;
                        nextbutton.Click += show_next_question;
                        
                        // The boxes are locked so the shown result cannot be changed.
                        antwort1box.Clickable = false;
					    antwort2box.Clickable = false;
					    antwort3box.Clickable = false;
                    }
                }
                else
                {
                	// No input or help used: move on without recording an answer.
                	load_frage(count);
                }
            }
		}
		
		/// <summary>
		/// Fills in the solution: ticks exactly the correct boxes or writes the expected text into
		/// the inputs. Setting hilfe keeps next_click_event from evaluating this question, and the
		/// change handlers copy the filled values into the model.
		/// </summary>
		public void help_click_event(object o, EventArgs args)
		{
			hilfe = true;
			
			// Reads IsCorrect as already set on the answers; only the two-checkbox case calls
			// Auswerten first.
			if(antworten.Count == 3)
			{
                if ((antworten[0].Typ == AnswerType.MultiSelect) && (antworten[1].Typ == AnswerType.MultiSelect) && (antworten[2].Typ == AnswerType.MultiSelect))
                {
                    if (antworten[0].IsCorrect == 1)
                    {
                        antwort1box.Checked = true;
                    }
                    else
                    {
                        antwort1box.Checked = false;
                    }

                    if (antworten[1].IsCorrect == 1)
                    {
                        antwort2box.Checked = true;
                    }
                    else
                    {
                        antwort2box.Checked = false;
                    }

                    if (antworten[2].IsCorrect == 1)
                    {
                        antwort3box.Checked = true;
                    }
                    else
                    {
                        antwort3box.Checked = false;
                    }
                }
			}
			else if(antworten.Count == 2)
			{
                if ((antworten[0].Typ == AnswerType.MultiSelect) && (antworten[1].Typ == AnswerType.MultiSelect))
                {
                    frage.Auswerten();

                    if (frage.Antworten[0].IsCorrect == 1)
                    {
                        antwort1box.Checked = true;
                    }
                    else
                    {
                        antwort1box.Checked = false;
                    }

                    if (frage.Antworten[1].IsCorrect == 1)
                    {
                        antwort2box.Checked = true;
                    }
                    else
                    {
                        antwort2box.Checked = false;
                    }

                }
                else if ((antworten[0].Typ == AnswerType.Text) && (antworten[1].Typ == AnswerType.Text))
                {
                    // Writing the expected values raises TextChanged, which copies them into
                    // EnteredText.
                    antwort1input.Text = antworten[0].CorrectAnswerText;
                    antwort2input.Text = antworten[1].CorrectAnswerText;
                }
			}
			else if(antworten.Count == 1)
			{
                if (antworten[0].Typ == AnswerType.Text)
                {
                    antwort1input.Text = antworten[0].CorrectAnswerText;
                }
			}
		}
		
		/// <summary>
		/// Steps one question back without wrap-around; at index 0 it does nothing.
		/// </summary>
		public void back_button_clicked(object o, EventArgs args)
		{
			if(locked)
			{
				return;
			}
			
			// From index 3 this loads index 2, and from the buffer if that question was stored
			// when leaving it.
			if(count != 0)
			{
				count--;
				
				load_frage(count);
			}
		}
		
		/// <summary>
		/// Attached to the next button after a wrong answer; it loads the question count already
		/// points at.
		/// </summary>
		public void show_next_question(object o, EventArgs args)
		{
			if(locked)
			{
				return;
			}

			load_frage(count);
		}
		
		/// <summary>
		/// Attaches the shared controls to the four rows according to the answer shape, fills them
		/// from the model, and for an answered question repeats the correct/wrong colouring.
		/// Expects load_frage to have emptied the rows first.
		/// </summary>
		public void add_fragen()
		{
			// Optional heading above the answers, hidden when null or empty.
			if((frage.UeberschriftAntwort != null) && (frage.UeberschriftAntwort.Length > 0))
			{
				vorantworttext.Text = frage.UeberschriftAntwort;
				vorantworttext.Visibility = ViewStates.Visible;
			}
			else
			{
				vorantworttext.Text = "";
				vorantworttext.Visibility = ViewStates.Gone;
			}			

			// Shapes other than three checkboxes, two checkboxes, two text inputs or one text
			// input add no controls.
			if(antworten.Count == 3)
			{
                if ((antworten[0].Typ == AnswerType.MultiSelect) && (antworten[1].Typ == AnswerType.MultiSelect) && (antworten[2].Typ == AnswerType.MultiSelect))
                {
                    //drei antworten text welche richtig unbekannt
                    antwort1box.Checked = antworten[0].IsSelected;
                    // Each checkbox and its text view share a row; the text view forwards touches
                    // to the box.
                    antwort1layout.AddView(antwort1box);
                    antwort1view.Text = antworten[0].Text;
                    antwort1layout.AddView(antwort1view);

                    antwort2box.Checked = antworten[1].IsSelected;
                    antwort2layout.AddView(antwort2box);
                    antwort2view.Text = antworten[1].Text;
                    antwort2layout.AddView(antwort2view);

                    antwort3box.Checked = antworten[2].IsSelected;
                    antwort3layout.AddView(antwort3box);
                    antwort3view.Text = antworten[2].Text;
                    antwort3layout.AddView(antwort3view);
                }
			}
			else if(antworten.Count == 2)
			{
                if ((antworten[0].Typ == AnswerType.MultiSelect) && (antworten[1].Typ == AnswerType.MultiSelect))
                {
                    //zwei antworten text welche richtig unbekannt
                    antwort1box.Checked = antworten[0].IsSelected;
                    antwort1layout.AddView(antwort1box);
                    antwort1view.Text = antworten[0].Text;
                    antwort1layout.AddView(antwort1view);

                    antwort2box.Checked = antworten[1].IsSelected;
                    antwort2layout.AddView(antwort2box);
                    antwort2view.Text = antworten[1].Text;
                    antwort2layout.AddView(antwort2view);
                }
                else if ((antworten[0].Typ == AnswerType.Text) && (antworten[1].Typ == AnswerType.Text))
                {
                    // Inputs are 130 dp wide; at density 1.5 that is (int)(130 * 1.5 + 0.5) = 195
                    // px.
                    float densityinput = 130;

                    var scale = Resources.DisplayMetrics.Density;
                    int pixels = (int)(densityinput * scale + 0.5f);

                    antwort1davor.Text = antworten[0].TextVorne + " ";
                    antwort1layout.AddView(antwort1davor);

                    antwort1input.Text = antworten[0].EnteredText;
                    antwort1layout.AddView(antwort1input);
                    antwort1input.SetWidth(pixels);

                    antwort1danach.Text = " " + antworten[0].Text;
                    antwort1layout.AddView(antwort1danach);

                    // The text before the second input is kept invisible rather than gone, so it
                    // still takes its width and the second input lines up under the first.
                    antwort2davor.Text = antworten[1].TextVorne + " ";
                    antwort2davor.Visibility = ViewStates.Invisible;
                    antwort3layout.AddView(antwort2davor);

                    antwort2input.Text = antworten[1].EnteredText;
                    antwort3layout.AddView(antwort2input);
                    antwort2input.SetWidth(pixels);

                    antwort2danach.Text = " " + antworten[1].Text;
                    antwort3layout.AddView(antwort2danach);

                    // The first input takes focus so the keyboard opens on it.
                    antwort1input.RequestFocus();
                }
			}
			else if(antworten.Count == 1)
			{
                if (antworten[0].Typ == AnswerType.Text)
                {
                    float densityinput = 130;

                    // On screens below density 1.5, when the texts before and after together
                    // exceed 50 characters, the input shrinks to 80 dp so the row fits.
                    if (antworten[0].Text != null)
                    {
                        if (antworten[0].TextVorne != null)
                        {
                            if ((antworten[0].TextVorne.Length + antworten[0].Text.Length) > 50)
                            {
                                if (Resources.DisplayMetrics.Density < 1.5)
                                {
                                    densityinput = 80;
                                }
                            }
                        }
                    }

                    var scale = Resources.DisplayMetrics.Density;
                    int pixels = (int)(densityinput * scale + 0.5f);

                    antwort1davor.Text = antworten[0].TextVorne + " ";
                    antwort1davor.SetSingleLine(false);

                    // A leading text longer than 18 characters next to a picture is split in the
                    // middle; a 20-character text gets a line break inserted at index 10.
                    if (antwort1davor.Text.Length > 18 && frage.Bild != null)
                    {
                        antwort1davor.Text = antwort1davor.Text.Insert(antwort1davor.Text.Length / 2, "\n");
                    }


                    antwort1layout.AddView(antwort1davor);

                    antwort1input.Text = antworten[0].EnteredText;
                    antwort1layout.AddView(antwort1input);
                    antwort1input.SetWidth(pixels);

                    antwort1danach.Text = " " + antworten[0].Text;
                    antwort1layout.AddView(antwort1danach);

                    antwort1input.RequestFocus();
                }
			}

            // Answered questions are shown with the same colours next_click_event used, so
            // returning to them shows the earlier result.
            if (frage.IstBeantwortet == 1)
            {
			    if(antworten.Count == 3)
				{
                    if ((antworten[0].Typ == AnswerType.MultiSelect) && (antworten[1].Typ == AnswerType.MultiSelect) && (antworten[2].Typ == AnswerType.MultiSelect))
                    {
                        //3 antworten: 3 bool
                        if (antworten[0].IsCorrect == 1)
                        {
                            antwort1view.SetTextColor(new Color(153, 204, 0));
                        }
                        else
                        {
                            antwort1view.SetTextColor(new Color(255, 68, 68));
                        }

                        if (antworten[1].IsCorrect == 1)
                        {
                            antwort2view.SetTextColor(new Color(153, 204, 0));
                        }
                        else
                        {
                            antwort2view.SetTextColor(new Color(255, 68, 68));
                        }

                        if (antworten[2].IsCorrect == 1)
                        {
                            antwort3view.SetTextColor(new Color(153, 204, 0));
                        }
                        else
                        {
                            antwort3view.SetTextColor(new Color(255, 68, 68));
                        }
                    }
				}
				else if(antworten.Count == 2)
				{
                    if ((antworten[0].Typ == AnswerType.MultiSelect) && (antworten[1].Typ == AnswerType.MultiSelect))
                    {
                        //2 antworten 2 bool
                        if (antworten[0].IsCorrect == 1)
                        {
                            antwort1view.SetTextColor(new Color(153, 204, 0));
                        }
                        else
                        {
                            antwort1view.SetTextColor(new Color(255, 68, 68));
                        }

                        if (antworten[1].IsCorrect == 1)
                        {
                            antwort2view.SetTextColor(new Color(153, 204, 0));
                        }
                        else
                        {
                            antwort2view.SetTextColor(new Color(255, 68, 68));
                        }
                    }
				}

                // Unlike next_click_event, this path does not lock the controls or change the next
                // button; load_frage already made answered questions read-only.
                if (frage.IstRichtig == 1)
                {
                    if ((antworten.Count == 1) && (antworten[0].Typ == AnswerType.Text))
                    {
                        antwort1layout.SetBackgroundColor(new Color(153, 204, 0));
                    }

                    if ((antworten.Count == 2) && (antworten[0].Typ == AnswerType.Text) && (antworten[1].Typ == AnswerType.Text))
                    {
                        antwort1layout.SetBackgroundColor(new Color(153, 204, 0));
                        antwort3layout.SetBackgroundColor(new Color(153, 204, 0));
                    }

					toplayout.SetBackgroundColor(new Color(153, 204, 0));
					bottomlayout.SetBackgroundColor(new Color(153, 204, 0));
                }
                else
                {
                    if ((antworten.Count == 1) && (antworten[0].Typ == AnswerType.Text))
                    {
                        //Zeigen wie richtig lauten würde
                        antwort1layout.SetBackgroundColor(new Color(255, 68, 68));
                        richtigeantwort1view.Text = Tools.get_translation("Korrekte Antwort:") + " " + antworten[0].CorrectAnswerText + " " + antworten[0].Text;
                        antwort2layout.AddView(richtigeantwort1view);
                    }

                    if ((antworten.Count == 2) && (antworten[0].Typ == AnswerType.Text) && (antworten[1].Typ == AnswerType.Text))
                    {
                        //2 text antworten
                        if (frage.Antworten[0].CorrectAnswerText != antwort1input.Text)
                        {
                            antwort1layout.SetBackgroundColor(new Color(255, 68, 68));

                            richtigeantwort1view.Text = Tools.get_translation("Korrekte Antwort:") + " " + antworten[0].CorrectAnswerText + " " + antworten[0].Text;
                            antwort2layout.AddView(richtigeantwort1view);
                        }
                        else
                        {
                            antwort1layout.SetBackgroundColor(new Color(153, 204, 0));
                        }

                        if (frage.Antworten[1].CorrectAnswerText != antwort2input.Text)
                        {
                            antwort3layout.SetBackgroundColor(new Color(255, 68, 68));

                            richtigeantwort2view.Text = Tools.get_translation("Korrekte Antwort:") + " " + antworten[1].CorrectAnswerText + " " + antworten[1].Text;
                            antwort4layout.AddView(richtigeantwort2view);
                        }
                        else
                        {
                            antwort3layout.SetBackgroundColor(new Color(153, 204, 0));
                        }
                    }

                    toplayout.SetBackgroundColor(new Color(255, 68, 68));
                    bottomlayout.SetBackgroundColor(new Color(255, 68, 68));
                }
			}
		}
        
        /// <summary>
        /// The marked state is read fresh from the database, not from the cached question, before
        /// toggling. Only the top bar colour changes; the cached frage takes the new IstMarkiert.
        /// </summary>
        public void markieren_click_event(object o, EventArgs args)
		{
            // The database path must be set before GetFrage runs.
            DBController.SetupDatabasePaths(this.ApplicationContext.FilesDir + "/fenvizaschueler.sqlite", this.ApplicationContext.FilesDir + "/Katalog_042018v2.sqlite");
            
            Frage frageupdate = null;
            
            // The marked state is toggled based on the database value, not the cached one.
            frageupdate = DBController.GetFrage(this.frage.Nr);
			
			if(frageupdate.IstMarkiert == 0)
			{
				toplayout.SetBackgroundColor(new Color(255, 136, 0));

				markierenbutton.SetImageResource(Resource.Drawable.ic_favorite);

				DBController.FrageMarkieren(frageupdate.Nr);
			}
			else
			{
				toplayout.SetBackgroundColor(new Color(0, 96, 171));
				
				markierenbutton.SetImageResource(Resource.Drawable.ic_no_favorite);

                DBController.FrageDemarkieren(frageupdate.Nr);
			}
			// Mirrors the new state into the cached question so the next load_frage uses the
			// matching bar colour and icon.
			this.frage.IstMarkiert = frageupdate.IstMarkiert == 0 ? 1 : 0;
		}
	}
}
