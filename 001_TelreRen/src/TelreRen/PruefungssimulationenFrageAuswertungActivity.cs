/*
 * Shows one already-answered question from an exam simulation in a read-only review screen, with
 * correct answers marked green and wrong ones red. OnCreate reads the simulation and question IDs
 * from the intent, loads the simulation, picks the matching question and builds the screen. That
 * screen holds the number, points, text, an optional picture, an optional answer header and up to
 * three answer rows. A text-to-speech engine is created in OnCreate and gets its language later in
 * the OnInit callback; the tap and touch handlers read text aloud only while mTts is non-null. The
 * marker button toggles the question's mark flag in the database, and OnDestroy shuts down speech
 * and recycles the question bitmap.
 */
using System;
using Android.App;
using Android.Content;
using Android.Widget;
using Android.Graphics;
using Android.Views;
using Android.OS;
using Android.Util;
using Android.Graphics.Drawables;
using Android.Speech.Tts;
using Java.Util;
using ServiceStack.Text;
using System.Collections.Generic;
using Localization;
using System.IO;
using Android.Text;

namespace TelreRen
{
	[Activity (Label = "Auswertung",ScreenOrientation=Android.Content.PM.ScreenOrientation.Landscape,ConfigurationChanges=Android.Content.PM.ConfigChanges.KeyboardHidden| Android.Content.PM.ConfigChanges.Orientation,Theme="@android:style/Theme.NoTitleBar")]
	public class PruefungssimulationenFrageAuswertungActivity : Activity,TextToSpeech.IOnInitListener {
		/// <summary>
		/// Created in OnCreate with this activity as the init listener; it is set to null when
		/// initialisation fails or the activity is destroyed, which is why every speech handler
		/// checks it first.
		/// </summary>
		TextToSpeech mTts;
		TextView fragetextview=null;
		TextView frageposition=null;

		LinearLayout antwort1layout=null;
		LinearLayout antwort2layout=null;
		LinearLayout antwort3layout=null;
		CheckBox antwort1box=null;
		CheckBox antwort2box=null;
		CheckBox antwort3box=null;
		ResizableImageView fragebild = null;

		RelativeLayout toplayout=null;
		RelativeLayout bottomlayout=null;
		Button cancelbutton=null;
		Button loesungbutton=null;

		TextView antwort1davor=null;
		TextView antwort1danach=null;
		EditText antwort1input=null;
		TextView antwort2davor=null;
		TextView antwort2danach=null;

		ImageButton markierenbutton=null;
		ImageButton infobutton=null;


		bool IstRichtig=false;


		TextView fragenummer=null;
		TextView fragepunkte=null;
		TextView fragentitle=null;

		TextView richtigeantwort1view=null;
		TextView richtigeantwort2view=null;


		BribeVo.Thema thema;
		/// <summary>
		/// Answers of the shown question. Only indices 0 to 2 are displayed: index 0 may be a
		/// checkbox or a text-input answer, while indices 1 and 2 appear only when they are
		/// checkbox answers.
		/// </summary>
		List<BribeVo.Antwort> antworten;

		/// <summary>
		/// Loaded from the "pruefungID" extra; frage is the entry of its AlleFragen whose ID equals
		/// the "frageid" extra.
		/// </summary>
		BribeVo.PruefungsSimulation simulation = null;
		BribeVo.Frage frage = null;

		/// <summary>
		/// Speech is stopped before Shutdown so queued output ends, and mTts is nulled so later
		/// callbacks skip speaking.
		/// </summary>
		protected override void OnDestroy()
		{
			base.OnDestroy();
			if (mTts != null)
			{
				mTts.Stop();
				mTts.Shutdown();
				mTts = null;
			}
			// Frees the question bitmap right away instead of waiting for the garbage collector;
			// the cast expects the drawable set from Drawable.CreateFromPath to be a
			// BitmapDrawable.
			if (fragebild.Drawable != null)
			{
				((BitmapDrawable)fragebild.Drawable).Bitmap.Recycle();
			}
		}

		/// <summary>
		/// Header line above the answers, filled from UeberschriftAntwort and hidden when that is
		/// empty.
		/// </summary>
		private TextView vorantworttext=null;
		/// <summary>
		/// Picture container whose LinearLayout weight is set to 1 when a picture is shown and 0
		/// when there is none, so it takes space only with a picture.
		/// </summary>
		private RelativeLayout bildrelativelayout = null;


		/// <summary>
		/// Called by the TextToSpeech engine once it is ready after construction in OnCreate; the
		/// locale is chosen from the student's stored language code.
		/// </summary>
		public  void OnInit (Android.Speech.Tts.OperationResult status)
		{
			// Any exception from the student lookup or SetLanguage is swallowed, leaving mTts as
			// it is.
			try{
				if(status == Android.Speech.Tts.OperationResult.Success){
					BribeVo.Schueler schueler = BribeVo.DBController.GetSchueler ();

					var result=Android.Speech.Tts.LanguageAvailableResult.Unavailable;

					// A null or empty code, or "DE", selects German; for example Sprache "" gives
					// German and "EN" gives English.
					if(!((schueler.Sprache!=null) && !(schueler.Sprache=="")) || schueler.Sprache == "DE"){
						result = mTts.SetLanguage (Java.Util.Locale.German);
					}
					else if(schueler.Sprache=="EN"){
						result = mTts.SetLanguage (Java.Util.Locale.English);
					}
					else if(schueler.Sprache=="FR"){
						result = mTts.SetLanguage (Java.Util.Locale.French);
					}
					else if(schueler.Sprache=="GR"){
						// Only EN, FR and IT get their own locale; every other code, listed here
						// or not, falls back to German.
						result = mTts.SetLanguage (Java.Util.Locale.German);
					}
					else if(schueler.Sprache=="IT"){
						result = mTts.SetLanguage (Java.Util.Locale.Italian);
					}
					else if(schueler.Sprache=="PO"){
						result = mTts.SetLanguage (Java.Util.Locale.German);
					}
					else if(schueler.Sprache=="PL"){
						result = mTts.SetLanguage (Java.Util.Locale.German);
					}
					else if(schueler.Sprache=="RM"){
						result = mTts.SetLanguage (Java.Util.Locale.German);
					}
					else if(schueler.Sprache=="KR"){
						result = mTts.SetLanguage (Java.Util.Locale.German);
					}
					else if(schueler.Sprache=="RU"){
						result = mTts.SetLanguage (Java.Util.Locale.German);
					}
					else if(schueler.Sprache=="SP"){
						result = mTts.SetLanguage (Java.Util.Locale.German);
					}
					else if(schueler.Sprache=="TU"){
						result = mTts.SetLanguage (Java.Util.Locale.German);
					}
					else{
						result = mTts.SetLanguage (Java.Util.Locale.German);
					}

				}
				else{
					// Initialisation failed, so speech is disabled for the rest of the activity.
					mTts=null;
				}
			}
			catch{

			}
		}

		protected override void OnCreate (Bundle bundle)
		{
			base.OnCreate (bundle);
			try{

				// Window features must be requested before SetContentView, otherwise Android
				// throws.
				RequestWindowFeature (WindowFeatures.NoTitle);
				Window.SetFlags(Android.Views.WindowManagerFlags.Fullscreen,Android.Views.WindowManagerFlags.Fullscreen);
				GC.Collect ();
				// Initialisation is asynchronous: OnInit arrives later, so mTts is non-null before
				// a language is set.
				mTts = new TextToSpeech(this, this);
				// Points the database layer at the SQLite files in the app's files directory
				// before any DBController call.
				BribeVo.DBController.SetupDatabasePaths (this.ApplicationContext.FilesDir+"/fenvizaschueler.sqlite", this.ApplicationContext.FilesDir+"/Katalog_042018v2.sqlite");
				SetContentView (Resource.Layout.test_simulation_frage);



				long simulationsID=0;
				// Both extras default to 0 when missing.
				simulationsID=Intent.GetLongExtra("pruefungID",0);
				int frageid=0;
				frageid=Intent.GetIntExtra("frageid",0);

				markierenbutton=FindViewById<ImageButton>(Resource.Id.test_simulation_frage_markieren_button);
				infobutton=FindViewById<ImageButton>(Resource.Id.test_simulation_frage_info_button);

				fragetextview=FindViewById<TextView>(Resource.Id.test_simulation_frage_fragetext);
				antwort1layout=FindViewById<LinearLayout>(Resource.Id.test_simulation_frage_antwort1);
				antwort2layout=FindViewById<LinearLayout>(Resource.Id.test_simulation_frage_antwort2);
				antwort3layout=FindViewById<LinearLayout>(Resource.Id.test_simulation_frage_antwort3);
				frageposition=FindViewById<TextView>(Resource.Id.test_simulation_frage_position);
				fragepunkte=FindViewById<TextView>(Resource.Id.test_simulation_frage_points);
				fragenummer=FindViewById<TextView>(Resource.Id.test_simulation_frage_number);
				fragebild = FindViewById<ResizableImageView>(Resource.Id.test_simulation_frage_question);
				fragentitle=FindViewById<TextView>(Resource.Id.test_simulation_frage_question_title);
				toplayout=FindViewById<RelativeLayout>(Resource.Id.test_simulation_frage_top);
				bottomlayout=FindViewById<RelativeLayout>(Resource.Id.test_simulation_frage_bottom);
				vorantworttext=FindViewById<TextView>(Resource.Id.test_simulation_frage_antwort1_header);
				bildrelativelayout=FindViewById<RelativeLayout>(Resource.Id.test_simulation_realtive);

				cancelbutton=FindViewById<Button>(Resource.Id.test_simulation_frage_cancelbutton);
				cancelbutton.Text = Tools.get_translation("Abbrechen");
				cancelbutton.Click += delegate {
					this.Finish();
				};

				// Used to turn dp into pixels with rounding: 5 dp at density 2.0 gives (int)(10.5)
				// = 10 extra pixels of left padding.
				float dens=Resources.DisplayMetrics.Density;

				antwort1davor=new TextView(this);
				antwort1danach=new TextView(this);
				antwort2davor=new TextView(this);
				antwort2danach=new TextView(this);

				// Checkboxes are built in code and made non-clickable, so they only display the
				// stored selection.
				antwort1box = new CheckBox(this);
				antwort1box.SetTextColor(new Color(0,0,0));
				antwort1box.SetPadding(antwort1box.PaddingLeft + (int)(5.0f * dens + 0.5f), antwort1box.PaddingTop,
					antwort1box.PaddingRight, antwort1box.PaddingBottom);
				antwort1box.SetButtonDrawable(Resource.Drawable.test_simulation_checkbox);
				antwort1box.Clickable=false;

				antwort2box = new CheckBox(this);
				antwort2box.SetButtonDrawable(Resource.Drawable.test_simulation_checkbox);
				antwort2box.Clickable=false;
				antwort2box.SetPadding(antwort2box.PaddingLeft + (int)(5.0f * dens + 0.5f), antwort2box.PaddingTop,
					antwort2box.PaddingRight, antwort2box.PaddingBottom);

				antwort3box = new CheckBox(this); 
				antwort3box.SetButtonDrawable(Resource.Drawable.test_simulation_checkbox);
				antwort3box.Clickable=false;
				antwort3box.SetPadding(antwort3box.PaddingLeft + (int)(5.0f * dens + 0.5f), antwort3box.PaddingTop,
					antwort3box.PaddingRight, antwort3box.PaddingBottom);

				// Inflated without a parent; removing the KeyListener and hiding the cursor make
				// the field display-only.
				antwort1input=(EditText) LayoutInflater.Inflate (Resource.Layout.telreren_abfragen_text_input, null);


				antwort1input.Text="";
				antwort1input.KeyListener=null;
				antwort1input.SetCursorVisible(false);

				fragenummer.SetTextColor(new Color(255,255,255));
				frageposition.SetTextColor(new Color(255,255,255));
				fragepunkte.SetTextColor(new Color(255,255,255));


				BribeVo.DBController.SetupDatabasePaths (this.ApplicationContext.FilesDir+"/fenvizaschueler.sqlite", this.ApplicationContext.FilesDir+"/Katalog_042018v2.sqlite");
				simulation = new BribeVo.PruefungsSimulation (simulationsID);
				// No break, so if several entries share the ID the last one wins; with no match
				// frage stays null and the first use below throws into the catch at the end.
				foreach (var f in simulation.AlleFragen) {
					if (f.ID == frageid) {
						frage = f;
					}
				}


				fragenummer.Text=Tools.get_translation("Frage:")+" "+frage.Nr;
				// A single question is shown, so the position is fixed.
				frageposition.Text="1/1";
				fragepunkte.Text=Tools.get_translation("Punkte:")+" "+frage.GewFehler;
				fragetextview.Text = frage.FrageText;

				// TextSize is in pixels, so setting it with ComplexUnitType.Px copies the
				// checkbox's size without scaling it again.
				fragetextview.SetTextSize(Android.Util.ComplexUnitType.Px, antwort1box.TextSize);
				// Copied while antwort1box still has the black colour set above, before its colour
				// is changed per correctness.
				fragetextview.SetTextColor(antwort1box.TextColors);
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

				richtigeantwort1view=new TextView(this);
				richtigeantwort1view.SetTextSize(Android.Util.ComplexUnitType.Px, antwort1box.TextSize);
				richtigeantwort1view.SetTextColor(antwort1box.TextColors);
				richtigeantwort2view=new TextView(this);
				richtigeantwort2view.SetTextSize(Android.Util.ComplexUnitType.Px, antwort1box.TextSize);
				richtigeantwort2view.SetTextColor(antwort1box.TextColors);


				// A marked question gets an orange top bar and the marked icon; otherwise both
				// bars are blue.
				if (frage.IstMarkiert == 1) {
					
					toplayout.SetBackgroundColor(new Color(255, 136, 0));
					markierenbutton.SetImageResource (Resource.Drawable.top_bar_fav_teilen_markiert);
				} else {
					toplayout.SetBackgroundColor(new Color(0, 96, 171));
					bottomlayout.SetBackgroundColor (new Color (0, 96, 171));
					markierenbutton.SetImageResource (Resource.Drawable.top_bar_fav_teilen_normal);
				}



				// Video questions show the still image named by Bild_End from the Videos folder;
				// the tap handler opening it full-screen is attached only when that file exists.
				if(frage.SourceVideo!=null){
					ViewGroup.LayoutParams parms = bildrelativelayout.LayoutParameters;
					bildrelativelayout.LayoutParameters = new LinearLayout.LayoutParams (parms.Width, parms.Height,1);

					string bildname = frage.Bild_End;
					string tmppath = global::System.Environment.GetFolderPath (global::System.Environment.SpecialFolder.MyDocuments)+"/Videos/"+bildname;
					if(System.IO.File.Exists(tmppath)){
						Drawable pic=Drawable.CreateFromPath(tmppath);
						fragebild.SetImageDrawable(pic);

						fragebild.Click += delegate {
							Intent intent = new Intent (this, typeof(FrageBildActivity));
							intent.PutExtra("bildname",tmppath);
							StartActivity(intent);
						};
					}	
				}

				else if (frage.Bild == null || frage.Bild.Length==0) {
					// No picture: weight 0 and the image view removed from layout.
					ViewGroup.LayoutParams parms = bildrelativelayout.LayoutParameters;
					bildrelativelayout.LayoutParameters = new LinearLayout.LayoutParams (parms.Width, parms.Height,0);
					fragebild.Visibility=ViewStates.Gone;
				}
				else{

					// Picture from the Bilder folder; the tap handler is attached even when the
					// file does not exist and passes the path to FrageBildActivity.
					ViewGroup.LayoutParams parms = bildrelativelayout.LayoutParameters;
					bildrelativelayout.LayoutParameters = new LinearLayout.LayoutParams (parms.Width, parms.Height,1);

					string bildname = frage.Bild;
					string tmppath = global::System.Environment.GetFolderPath (global::System.Environment.SpecialFolder.MyDocuments)+"/Bilder/"+bildname;
					if(System.IO.File.Exists(tmppath)){
						Drawable pic=Drawable.CreateFromPath(tmppath);
						fragebild.SetImageDrawable(pic);
					}
					fragebild.Click += delegate {
						Intent intent = new Intent (this, typeof(FrageBildActivity));
						intent.PutExtra("bildname",tmppath);
						StartActivity(intent);
					};
				}

				if(frage.UeberschriftAntwort!=null && frage.UeberschriftAntwort.Length>0){
					vorantworttext.Text=frage.UeberschriftAntwort;
					vorantworttext.Visibility=ViewStates.Visible;
				}
				else{
					vorantworttext.Text="";
					vorantworttext.Visibility=ViewStates.Gone;
				}

				// On press, builds the info text from the comment plus the references. With two
				// references the text is Kommentar, a blank line, "Verweis: A, Seite 3", and then
				// "B, Seite 7" on the next line. That second line is indented by spaces so it
				// lines up under the first reference.
				infobutton.Touch += delegate(object o, View.TouchEventArgs args) {
					if (args.Event.Action == MotionEventActions.Down) {
						Android.Content.Intent intent = new Android.Content.Intent (this, typeof(FragenInfoActivity));
						string info = frage.Kommentar;
						if (frage.Verweise.Count > 0) {
							info += "\n";
							info += "\n";
							info += "Verweis: ";
						}
						for (int i = 0; i < frage.Verweise.Count; i++) {
							if (i > 0) {
								info += "                ";
							}

							info +=frage.Verweise [i].Buch + ", Seite " + frage.Verweise [i].Seite + "\n";
						}
						intent.PutExtra ("info", info);
						StartActivity (intent);
					} else if (args.Event.Action == MotionEventActions.Up) {

					} else if (args.Event.Action == Android.Views.MotionEventActions.Cancel) {
					}
				};

				// The question is reloaded by Nr so the current database flag decides the toggle;
				// frage.IstMarkiert keeps its loaded value and would flip the same way on every
				// press.
				markierenbutton.Touch += delegate(object o, View.TouchEventArgs args) {
					BribeVo.DBController.SetupDatabasePaths (this.ApplicationContext.FilesDir+"/fenvizaschueler.sqlite", this.ApplicationContext.FilesDir+"/Katalog_042018v2.sqlite");
					if (args.Event.Action == MotionEventActions.Down) {
						BribeVo.Frage _frage = BribeVo.DBController.GetFrage(frage.Nr);
						if (_frage.IstMarkiert == 0) {
							BribeVo.DBController.FrageMarkieren (_frage.Nr);
							toplayout.SetBackgroundColor(new Color(255, 136, 0));
							markierenbutton.SetImageResource (Resource.Drawable.top_bar_fav_teilen_markiert);
						} else {
							BribeVo.DBController.FrageDemarkieren (_frage.Nr);
							toplayout.SetBackgroundColor(new Color(0, 96, 171));
							markierenbutton.SetImageResource (Resource.Drawable.top_bar_fav_teilen_normal);
						}
					} else if (args.Event.Action == MotionEventActions.Up) {
					} else if (args.Event.Action == Android.Views.MotionEventActions.Cancel) {
					}
				};

				antworten = frage.Antworten;


				// First answer: a checkbox or a text-input row.
				if (!(antworten.Count < 1)) {
				
					if (antworten [0].Typ == BribeVo.AnswerType.MultiSelect) {
						
						antwort1box.Text = antworten [0].Text;
						antwort1box.Checked = antworten [0].IsSelected;
						// The checked state shows what the user chose, and the colour shows
						// whether the answer is correct: IsCorrect 0 is red, anything else green.
						if (antworten [0].IsCorrect == 0) {
							antwort1box.SetTextColor (new Color (255, 68, 68));
						} else {
							antwort1box.SetTextColor (new Color (153, 204, 0));
					
						}
						antwort1layout.AddView (antwort1box);
					} else if (antworten [0].Typ == BribeVo.AnswerType.Text) {
						antwort1davor.Text=antworten[0].TextVorne+" ";
						antwort1layout.AddView (antwort1davor);
						antwort1layout.AddView (antwort1input);

						// Input width in dp: 140, or 80 when the text around the gap exceeds 50
						// characters on screens below density 1.5. For 55 characters at density
						// 1.0 that gives 80 px, while density 2.0 gives (int)(140*2+0.5) = 280 px.
						float size = 140;
						if(antworten [0].TextVorne!=null && antworten [0].Text!=null && antworten[0].TextVorne.Length+antworten[0].Text.Length>50 && (Resources.DisplayMetrics.Density < 1.5)){
							size = 80;
						}

						float density = Resources.DisplayMetrics.Density;
						int sizeInt = (int) (size * density + 0.5f);
						
						antwort1input.Text=antworten[0].EnteredText;
						antwort1input.SetWidth(sizeInt);
						
						antwort1danach.Text=" "+antworten[0].Text;
						antwort1layout.AddView (antwort1danach);
						

						antwort1input.RequestFocus();

						// Text answers are judged by the question's IstRichtig. When wrong, the
						// row turns red and the correct answer is added to antwort2layout, the row
						// otherwise used by the second checkbox answer.
						if (frage.IstRichtig == 1) {
							antwort1layout.SetBackgroundColor (new Color (153, 204, 0));
						} else {
							antwort1layout.SetBackgroundColor (new Color (255, 68, 68));
							richtigeantwort1view.Text = Tools.get_translation("Korrekte Antwort:")+" "+antworten[0].CorrectAnswerText+" "+antworten[0].Text;
							antwort2layout.AddView(richtigeantwort1view);
						}
					}

				}

				//Antwort 2


				if (!(antworten.Count < 2)) {
				

					// Rows two and three are filled only for checkbox answers; other types leave
					// the row empty.
					if (antworten [1].Typ == BribeVo.AnswerType.MultiSelect) {

						antwort2box.Text = antworten [1].Text;
						antwort2box.Checked = antworten [1].IsSelected;
						if (antworten [1].IsCorrect == 0) {
							antwort2box.SetTextColor (new Color (255, 68, 68));
						} else {
							antwort2box.SetTextColor (new Color (153, 204, 0));
						}
						antwort2layout.AddView (antwort2box);
					}
				}



				//ANTWORT 3

				if (!(antworten.Count < 3)) {
				
					if (antworten [2].Typ == BribeVo.AnswerType.MultiSelect) {

						antwort3box.Text = antworten [2].Text;
						antwort3box.Checked = antworten [2].IsSelected;
						if (antworten [2].IsCorrect == 0) {
							antwort3box.SetTextColor (new Color (255, 68, 68));
						} else {
							antwort3box.SetTextColor (new Color (153, 204, 0));
						}
						antwort3layout.AddView (antwort3box);
					} 

				}

				// Tapping the question reads it aloud; Flush cuts off any speech already playing.
				fragetextview.Click += delegate(object a, EventArgs b) {
					if (mTts != null) {
						mTts.Speak(fragetextview.Text, QueueMode.Flush, null);
					}
				};

				// Touch fires for every event of a gesture, so each one restarts reading the
				// answer text with Flush.
				antwort1box.Touch += delegate(object a, Android.Views.View.TouchEventArgs b) {
					if (mTts != null) {
						mTts.Speak(antwort1box.Text, QueueMode.Flush, null);
					}
				};
				antwort1box.Clickable=false;

				antwort2box.Touch += delegate(object a, Android.Views.View.TouchEventArgs b) {
					if (mTts != null) {
						mTts.Speak(antwort2box.Text, QueueMode.Flush, null);
					}
				};
				antwort2box.Clickable=false;

				antwort3box.Touch += delegate(object a, Android.Views.View.TouchEventArgs b) {
					if (mTts != null) {
						mTts.Speak(antwort3box.Text, QueueMode.Flush, null);
					}
				};
				antwort3box.Clickable=false;
			}
			catch (System.Exception se) {
				// Any failure while building the screen is passed to SendException together with
				// this activity and a user-facing message.
				DalviNixApplication.SendException(se,"PruefungssimulationFrageAuswertungActivity",this,"Unbekannter Fehler. Der Vorgang konnte nicht ausgeführt werden");
			}
		}

	}
}
