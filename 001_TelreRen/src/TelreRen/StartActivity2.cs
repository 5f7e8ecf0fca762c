/*
 * Copies two bundled asset files into the app's private files folder, checks each against an
 * expected MD5 digest, and opens them as the two databases through DBController before any menu is
 * shown. OnCreate does the one-time copy, database setup and startup warnings. OnResume runs on
 * every return to the screen: it rebuilds the menu, picks a language, and shows either an account
 * prompt or a sync-age reminder. It may also start a background sync, which reports progress
 * through SetSyncProgressText. The fields language, fahrschulmodus, fahrschulmodusguid,
 * progressdialog and alertDialog carry state between OnResume, the menu delegates and that sync.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using System;
using System.Collections.Generic;


using System.IO;

using System.Threading;
using Java.Security;
using Java.Net;


using System.Linq;

using TelreRen.MyList.MyAdapter;
using TelreRen.MyList.MyView;


using BribeVo;
using Android.Net;
using Android.Widget;

namespace TelreRen
{
    /// <summary>
    /// ConfigurationChanges tells Android that this activity handles orientation and keyboard
    /// changes itself, so those changes do not recreate it and rerun OnCreate.
    /// </summary>
    [Activity(Label = "360° online", Icon = "@drawable/start360", Theme = "@android:style/Theme.NoTitleBar", ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.KeyboardHidden, ScreenOrientation = ScreenOrientation.Portrait)]
	public class StartActivity2 : Activity,SyncProgress
    {

		/// <summary>
		/// Holds the menu entries in display order. The ItemClick handler indexes this list by the
		/// clicked position, so it must stay in the same order as the adapter built from it.
		/// </summary>
		private List<MyColoredTextArrowItem> viewlist = null;
		/// <summary>
		/// Implements the SyncProgress callback. RunOnUiThread lets callers on a background thread
		/// update the dialog text, which is translated first; progressdialog must already exist
		/// when this is called.
		/// </summary>
		public void SetSyncProgressText (String text)
		{
			RunOnUiThread (() => progressdialog.SetMessage (Tools.get_translation (text)));
		}

		/// <summary>
		/// Registers ServiceStack's Android platform support; it has to run before ServiceStack
		/// clients are used.
		/// </summary>
		private static void SetupServiceStack()
		{
			ServiceStack.AndroidPclExportClient.Configure();
		}


		/// <summary>
		/// Holds the BCP47 code chosen in OnResume. The menu delegates capture the field rather
		/// than a copy, so they translate with whatever value the latest OnResume set.
		/// </summary>
		private string language="";

		   /// <summary>
		   /// Returns true only when the target file already exists, or when it was just copied and
		   /// its MD5 matches defaultmd5. Every failure is reported through SendException and
		   /// returns false, which makes OnCreate stop before database setup.
		   /// </summary>
		   bool copy_from_asset_to_file(string assetname,string filename,string defaultmd5)
		{
			Context context = this.ApplicationContext;
			Android.Content.Res.AssetManager assetManager = this.Resources.Assets;

			Android.Content.Res.AssetFileDescriptor assetFileDescriptor = null;
			// A file that is already present is accepted without hashing it again, so the checksum
			// is only checked on the launch that performs the copy.
			if (!File.Exists(this.ApplicationContext.FilesDir+"/"+filename))
			{
					try
					{
						// OpenFd works only on assets stored uncompressed in the package; for
						// other assets it throws, and the outer catch reports that.
						assetFileDescriptor = assetManager.OpenFd (assetname);

						Stream stream = assetFileDescriptor.CreateInputStream();

						Int32 fileSize = (int)assetFileDescriptor.Length;

					// When the asset is empty or unreadable, nothing is written, and the existence
					// check below then reports the file as missing.
					if (stream.IsDataAvailable() && fileSize > 0)
					{
					
						BinaryReader assetBinReader = new BinaryReader(stream);
						
						// read the data from the jet file into the data array
						byte[] data = new byte[fileSize];
						// The whole asset is read into one buffer sized by the descriptor length,
						// then written out in a single call.
						assetBinReader.Read(data, 0, fileSize);
						
						// write the data into the datafiles folder
						Stream outputFileStream = this.OpenFileOutput(filename,FileCreationMode.Private);
						BinaryWriter outputBinWriter = new BinaryWriter(outputFileStream);
						outputBinWriter.Write(data, 0, fileSize);
						outputBinWriter.Close();
					}
				// Checking existence after the write catches a copy that silently produced no
				// file, for example when storage is full.
				if (!File.Exists(this.ApplicationContext.FilesDir+"/"+filename))
				{
					System.Exception exception = new System.Exception("Datei "+filename+" nicht vorhanden");
					ApplicationContext.DeleteFile(filename);
					DalviNixApplication.SendException (exception, "StartActivity2:VERIFYFILE", this, "Fehler bei der Initialisierung des Programms. Bitte stellen sie sicher, das genügend Speicherplatz zur Verfügung steht.", true, 0, 0, 0, "", false, false);
					return false;

				}else{
					try
					{
					
						// Hashes the copied file as read back from storage, not the asset bytes in
						// memory, so a damaged write is detected.
						MessageDigest md = MessageDigest.GetInstance("MD5");
						Stream input = OpenFileInput(filename);
						MemoryStream m = new MemoryStream();
						input.CopyTo(m);
						byte[] r = m.ToArray();
						md.Update(r, 0, r.Length);
						m.Close();
						string s = "";
						byte[] mdbytes = md.Digest();
						for (int i=0;i<mdbytes.Length;i++)
						{
							// Each byte is masked to 0..255 and 0x100 is added, which gives a
							// three-digit hex string; Substring(1) drops the leading 1. For
							// example, byte 0x0A gives 266, which is "10a" and becomes "0a", and
							// the signed byte -1 gives 511, which is "1ff" and becomes "ff". Every
							// byte therefore yields two lowercase digits.
							s+=Java.Lang.Integer.ToString((mdbytes[i] & 0xff) + 0x100, 16).Substring(1);
							
						}
						// The exact string comparison means defaultmd5 must be 32 lowercase hex
						// digits. On a mismatch the file is deleted, so the next launch copies it
						// again instead of taking the existence shortcut.
						if (s != defaultmd5)
						{
							ApplicationContext.DeleteFile(filename);
							System.Exception exception = new System.Exception("Checksumme von "+filename+" ist "+s+" und nicht "+defaultmd5);
							DalviNixApplication.SendException (exception, "StartActivity2:VERIFYFILE", this, "Fehler bei der Initialisierung des Programms. Bitte stellen sie sicher, das genügend Speicherplatz zur Verfügung steht.", true, 0, 0, 0, "", false, false);
							return false;

						}else
						{
							return true;
						}

					}
					catch(System.Exception e)
					{
						DalviNixApplication.SendException (e, "StartActivity2:create_checksum", this, "Unbekannter Fehler. Der Vorgang konnte nicht ausgeführt werden", true, 0, 0, 0, "", false, false);
						return false;
					}


				}

				}catch (System.Exception e)
					 {
						DalviNixApplication.SendException (e, "StartActivity2:copy_from_asset_to_file", this, "Unbekannter Fehler. Der Vorgang konnte nicht ausgeführt werden", true, 0, 0, 0, "", false, false);
						return false;
					 }
			}else
			{
				return true;
			}
		}
        /// <summary>
        /// Both files must be copied and verified before SetupDatabase runs. If either copy fails,
        /// the method returns early without setting up the databases or reading the Schueler
        /// record.
        /// </summary>
        protected override void OnCreate(Bundle bundle)
        {
			base.OnCreate(bundle);

			RequestWindowFeature(WindowFeatures.NoTitle);

			this.Window.SetFlags(WindowManagerFlags.Fullscreen , WindowManagerFlags.Fullscreen );
			bool result = false;

			Tools.create_mtts ();
			result = copy_from_asset_to_file ("Katalog_042018v2.jet", "Katalog_042018v2.sqlite","cac7bca412ad39c7e42f4956d4412411");

			if (!result)
				return;

			result = copy_from_asset_to_file ("fenvizaschueler.jet","fenvizaschueler.sqlite","b61015655d23dbaa9cfd3287e478419f");
			if (!result)
				return;
			

			// The Schueler database path comes first and the catalog path second; every
			// SetupDatabasePaths call below uses the same order. UpdateDatabase runs only after
			// the paths are set.
			DBController.SetupDatabase(this.ApplicationContext.FilesDir+"/"+"fenvizaschueler.sqlite",this.ApplicationContext.FilesDir+"/"+"Katalog_042018v2.sqlite");
			DBController.UpdateDatabase ();

			BribeVo.BugReportingHelper.SetupReporting ();
			// Mode 0 is private mode. The same "settings" preferences are read again in OnResume.
			ISharedPreferences prefs = GetSharedPreferences("settings", 0);
			fahrschulmodus = prefs.GetBoolean ("fahrschulmodus", false);

			// The empty catch swallows any error while reading the Schueler record or showing
			// these notices, so startup still continues to OnResume.
			try{

				Schueler schueler = null;

				schueler = DBController.GetSchueler ();

				if (schueler != null && schueler.Registriert != 0) {
					// A licence or language starting with "ar" or "AR" opens the warning screen
					// with "kannzurueck" set to true. This check runs only for a registered
					// Schueler.
					if (schueler != null && (schueler.Lizenz!=null && (schueler.Lizenz.StartsWith ("ar") || schueler.Lizenz.StartsWith ("AR")) || schueler.Sprache!=null && (schueler.Sprache.StartsWith("ar") || schueler.Sprache.StartsWith("AR")))) {
						Intent a = new Intent (this, typeof(ArabischWarnungActivity));
						a.PutExtra ("kannzurueck", true);
						StartActivity (a);
					}
					// A VersionId below 8 shows a notice that cannot be cancelled; its Ok handler
					// does nothing, so pressing it just closes the dialog.
					if (schueler.VersionId < 8) {
						AlertDialog alertDialog = new AlertDialog.Builder (this).Create ();
						alertDialog.SetTitle ("");
						alertDialog.SetMessage ("Eine neue Version des Fragenkatalogs steht zur Verfügung (gültig ab dem 01.04.2015). Wenn Sie nach dem 01.04.2015 Ihre theoretische Prüfung ablegen werden, können Sie bereits jetzt den neuen Fragenkatalog aktivieren. \nRufen Sie hierzu auf einem Computer (nicht auf Ihrem Mobilgerät) die Internetseite www.fahrtheorie.example auf und melden Sie sich dort mit Ihren Zugangsdaten an. Im Bereich „Konto verwalten“ können Sie den neuen Fragenkatalog einstellen. Führen Sie danach mit der 360° online-App eine Synchronisation durch („Einstellungen“ – „Synchronisation“ – „Jetzt synchronisieren“). ");
						alertDialog.SetCancelable (false);
						alertDialog.SetButton ("Ok", delegate(object o2, DialogClickEventArgs args2) {
				
						});
						alertDialog.Show ();
					}

				}

			}catch
			{
			}

        }




        /// <summary>
        /// The content view and the whole menu are rebuilt on every resume, so changes to licence,
        /// language or fahrschulmodus made on other screens appear on return.
        /// </summary>
        protected override void OnResume()
        {
            base.OnResume();


			// The database paths are set again here, and again in each menu delegate, before
			// DBController is used.
			DBController.SetupDatabasePaths(this.ApplicationContext.FilesDir+"/"+"fenvizaschueler.sqlite",this.ApplicationContext.FilesDir+"/"+"Katalog_042018v2.sqlite");

			SetContentView (Resource.Layout.StartMenu2);


            ISharedPreferences prefs = GetSharedPreferences("settings", 0);
			fahrschulmodus = prefs.GetBoolean ("fahrschulmodus", false);
			bool make_new_sync = prefs.GetBoolean ("make_new_sync", false);
			fahrschulmodusguid = prefs.GetString ("fahrschulmodusguid", "");

			Schueler schueler = null;

			schueler = DBController.GetSchueler ();

			// The device locale decides the language when there is no Schueler, no stored email,
			// or fahrschulmodus is on with a new sync requested; otherwise the Schueler's Sprache
			// is used. ISO3Language returns ISO 639-2 codes, which is why pairs such as
			// "deu"/"ger" and "fra"/"fre" are both matched. For example, a German device yields
			// "deu", which maps to getBCP47LangCode("DE").
			if (!(schueler != null && schueler.email != null && schueler.email != "") || (fahrschulmodus&&make_new_sync))
			{
				language = Java.Util.Locale.Default.ISO3Language;

				if (language == "deu" || language=="ger") {
					language = Tools.getBCP47LangCode ("DE");
				}else if(language == "eng")
				{
					language = Tools.getBCP47LangCode ("EN");
				}else if(language == "fra" || language=="fre")
				{
					language = Tools.getBCP47LangCode ("FR");
				}else if(language == "ell" || language=="gre")
				{
					language = Tools.getBCP47LangCode ("GR");
				}else if(language == "ita")
				{
					language = Tools.getBCP47LangCode ("IT");
				}else if(language == "por")
				{
					language = Tools.getBCP47LangCode ("PO");
				}else if(language == "pol")
				{
					language = Tools.getBCP47LangCode ("PL");
				}else if(language == "ron" || language=="rum")
				{
					language = Tools.getBCP47LangCode ("RM");
				}else if(language == "rus")
				{
					language = Tools.getBCP47LangCode ("RS");
				}else if(language == "esp" || language=="spa")
				{
					language = Tools.getBCP47LangCode ("SP");
				}else if(language == "tur")
				{
					language = Tools.getBCP47LangCode ("TU");
				}else if(language== "ar" || language=="ara")
				{
					language = Tools.getBCP47LangCode ("DE");
					Intent intentactivity=new Intent(this,typeof(ArabischWarnungActivity));
					intentactivity.SetFlags (ActivityFlags.NewTask | ActivityFlags.ClearTask);
					StartActivity (intentactivity);
				}
				else {
					language = Tools.getBCP47LangCode ("DE");
				}
			}else
			{
				language = Tools.getBCP47LangCode(schueler.Sprache);
			}

            ListView menuList = FindViewById<ListView>(Resource.Id.mylist);

            viewlist = new List<MyColoredTextArrowItem>();
			

			var translator = new Localization.Translator();

            // Each entry pairs a translated label with a delegate that the ItemClick handler
            // calls. This entry is blocked for limited-exam licences, and it sends the user to
            // KlassenActivity when no class is selected.
            viewlist.Add(new MyColoredTextArrowItem(translator.Fetch("Lernen nach Themen",language), delegate
            {
				DBController.SetupDatabasePaths(this.ApplicationContext.FilesDir+"/"+"fenvizaschueler.sqlite",this.ApplicationContext.FilesDir+"/"+"Katalog_042018v2.sqlite");
				Schueler s = DBController.GetSchueler();
				if(s.HatLimitiertePruefungen){
					AlertDialog alertDialog = new AlertDialog.Builder (this).Create ();
					alertDialog.SetTitle ("");
					alertDialog.SetMessage (translator.Fetch("PRLizenz2",language));
					alertDialog.SetCancelable (false);
					alertDialog.SetButton ("Ok", delegate(object o2, DialogClickEventArgs args2) {});
					alertDialog.Show ();
				}else
				{
				
					// A class counts as selected when IsSelected is any nonzero value. The same
					// test guards the other entries that need a class.
					if(DBController.GetSelectedClassesFaster(false).Count(x=>x.IsSelected!=0)==0)
					{
						Toast.MakeText(this,translator.Fetch("noClass1",language)+"\n"+translator.Fetch("noClass2",language),ToastLength.Short).Show();
						Intent a = new Intent (this, typeof(KlassenActivity));
						StartActivity (a);
					}else
					{
						Intent a = new Intent (this, typeof(LernenNachThemenActivity));
						StartActivity (a);
					}
				}

            }, 75,155,209));





			// The Lernkartei entry is added only when the licence is null or includes it.
			// Positions of later entries therefore shift by one, which is fine because clicks are
			// resolved against viewlist itself.
			if(schueler.Lizenz==null || schueler.HatLernkartei)
            viewlist.Add(new MyColoredTextArrowItem(translator.Fetch("Lernkartei",language), delegate
            {
				DBController.SetupDatabasePaths(this.ApplicationContext.FilesDir+"/"+"fenvizaschueler.sqlite",this.ApplicationContext.FilesDir+"/"+"Katalog_042018v2.sqlite");
				Schueler s = DBController.GetSchueler();
				if(s.HatLimitiertePruefungen){
					AlertDialog alertDialog = new AlertDialog.Builder (this).Create ();
					alertDialog.SetTitle ("");
					alertDialog.SetMessage (translator.Fetch("PRLizenz2",language));
					alertDialog.SetCancelable (false);
					alertDialog.SetButton ("Ok", delegate(object o2, DialogClickEventArgs args2) {});
					alertDialog.Show ();
				}else
				StartActivity(typeof(LernkarteiActivity));

            }, 75, 155, 209));

			// The label of the exam entry depends on fahrschulmodus as it stood at this resume.
			string pruefungstext="";
			if (fahrschulmodus)
				pruefungstext = translator.Fetch ("Vorprüfung",language);
			else
							pruefungstext = translator.Fetch("Prüfungssimulation",language);

			viewlist.Add(new MyColoredTextArrowItem(pruefungstext, delegate
			{
				DBController.SetupDatabasePaths(this.ApplicationContext.FilesDir+"/"+"fenvizaschueler.sqlite",this.ApplicationContext.FilesDir+"/"+"Katalog_042018v2.sqlite");
				if(DBController.GetSelectedClassesFaster(false).Count(x=>x.IsSelected!=0)==0)
				{
					Toast.MakeText(this,translator.Fetch("noClass1",language)+"\n"+translator.Fetch("noClass2",language),ToastLength.Short).Show();
					Intent a = new Intent (this, typeof(KlassenActivity));
					StartActivity (a);
				}else
				{
					Schueler schueler2 = DBController.GetSchueler ();
					List<GewaehlteKlasse> classes = DBController.GetSelectedClassesFaster (true);

					// Sums questions and correct answers over every topic of classes whose
					// IsSelected is exactly 1. No correct answers gives a level of 0; otherwise
					// the level is a percentage. For example, 200 questions with 50 correct gives
					// 25.
					float anz = 0;
					float anzk = 0;
					float knowledgelevel = 0;

						foreach (GewaehlteKlasse c in classes) {

						if (c.IsSelected == 1) {
							
							foreach (Thema th in c.Themen) {
								
									anz += th.AnzFragen;
									anzk += th.AnzKorrekteAntworten;
																			
								}
							}
						}
						if (anzk == 0)
							knowledgelevel = 0;
						else
							knowledgelevel = anzk / anz * 100;
					
					// When the level is below the Schueler's Schwellwert, the exam is refused with
					// a message showing both values; fahrschulmodus skips this check. A
					// Schwellwert of 60 against a level of 25 shows "60" and "25".
					if (schueler2.Schwellwert>knowledgelevel && !fahrschulmodus) { 
						
						AlertDialog alertDialog = new AlertDialog.Builder (this).Create ();
						alertDialog.SetTitle ("");
						alertDialog.SetMessage (translator.Fetch("pruefungSchwellwert1",language)+
					          "\n"+
					          String.Format(translator.Fetch("pruefungSchwellwert2",language),schueler2.Schwellwert.ToString("N0"),knowledgelevel.ToString("N0")));
						alertDialog.SetCancelable (false);
						alertDialog.SetButton ("Ok", delegate(object o2, DialogClickEventArgs args2) {
							alertDialog.Dismiss ();
						});
						alertDialog.Show ();
					
					}else if(BribeVo.DBController.GetSchueler().HatLimitiertePruefungen&&BribeVo.DBController.GetSchueler().AbgegebenePruefungen>=BribeVo.DBController.GetSchueler().MaxAllowedPruefungen)
					{
							AlertDialog alertDialog = new AlertDialog.Builder (this).Create ();
					alertDialog.SetTitle ("");
					alertDialog.SetMessage (string.Format(Tools.get_translation("PRLizenz4"),schueler2.MaxAllowedPruefungen.ToString("N0")));
					alertDialog.SetCancelable (false);
					alertDialog.SetButton (Tools.get_translation("Ok"), delegate(object o2, DialogClickEventArgs args2) {
					});
					alertDialog.Show ();
					}else if(schueler2.HatLimitiertePruefungen){
					
						AlertDialog alertDialog = new AlertDialog.Builder (this).Create ();
						alertDialog.SetTitle ("");
						alertDialog.SetMessage (string.Format(Tools.get_translation("PRLizenz3"),(schueler2.MaxAllowedPruefungen-schueler2.AbgegebenePruefungen).ToString("N0"),schueler2.MaxAllowedPruefungen));
						alertDialog.SetCancelable (false);
						alertDialog.SetButton (Tools.get_translation("Ja"), delegate(object o2, DialogClickEventArgs args2) {
							StartActivity(typeof(SimulationActivity));
						});
						alertDialog.SetButton2 (Tools.get_translation("Nein"), delegate(object o2, DialogClickEventArgs args2) {
						});
						alertDialog.Show ();

					}else{
							Intent a = new Intent (this, typeof(SimulationActivity));
							StartActivity (a);
						}
				}

			}, 110,  165, 64, false));

            viewlist.Add(new MyColoredTextArrowItem(translator.Fetch("Fragenfilter",language), delegate
            {

				DBController.SetupDatabasePaths(this.ApplicationContext.FilesDir+"/"+"fenvizaschueler.sqlite",this.ApplicationContext.FilesDir+"/"+"Katalog_042018v2.sqlite");
				Schueler s = DBController.GetSchueler();
				if(s.HatLimitiertePruefungen){
					AlertDialog alertDialog = new AlertDialog.Builder (this).Create ();
					alertDialog.SetTitle ("");
					alertDialog.SetMessage (translator.Fetch("PRLizenz2",language));
					alertDialog.SetCancelable (false);
					alertDialog.SetButton ("Ok", delegate(object o2, DialogClickEventArgs args2) {});
					alertDialog.Show ();
				}else
				{
				if(DBController.GetSelectedClassesFaster(false).Count(x=>x.IsSelected!=0)==0)
				{
					Toast.MakeText(this,translator.Fetch("noClass1",language)+"\n"+translator.Fetch("noClass2",language),ToastLength.Short).Show();
					Intent a = new Intent (this, typeof(KlassenActivity));
					StartActivity (a);
				}else
				{
					Intent a = new Intent (this, typeof(FragenFilter2));
					// ClearTop reuses an existing FragenFilter2 in the task and finishes any
					// activities above it, instead of stacking a new one.
					a.AddFlags (ActivityFlags.ClearTop);
					StartActivity (a);
				}

				}
            }, 75, 155, 209));
            viewlist.Add(new MyColoredTextArrowItem(translator.Fetch("Statistik",language), delegate
            {

				DBController.SetupDatabasePaths(this.ApplicationContext.FilesDir+"/"+"fenvizaschueler.sqlite",this.ApplicationContext.FilesDir+"/"+"Katalog_042018v2.sqlite");
				if(DBController.GetSelectedClassesFaster(false).Count(x=>x.IsSelected!=0)==0)
				{
					Toast.MakeText(this,translator.Fetch("noClass1",language)+"\n"+translator.Fetch("noClass2",language),ToastLength.Short).Show();
					Intent a = new Intent (this, typeof(KlassenActivity));
					StartActivity (a);
				}else
				{
					Intent a = new Intent (this, typeof(StatistikActivity2));
					StartActivity (a);
				}

            }, 75, 155, 209));
            // The handler reads viewlist when a click happens, not when it is attached, so the
            // Einstellungen entry added after it is still reachable. The bounds check ignores
            // positions outside the list.
            menuList.ItemClick += delegate(Object o, AdapterView.ItemClickEventArgs args) {
				int pos = args.Position;
				if(pos >= 0 && pos < viewlist.Count)
				{
					viewlist[pos].methode();
				}
                
            };
			viewlist.Add(new MyColoredTextArrowItem(translator.Fetch("Einstellungen",language), delegate
            {

                StartActivity(typeof(Einstellungen2));
            }, 159, 159, 159));
			// The adapter is built from the finished list, so its row order matches viewlist
			// indices.
			menuList.Adapter = new MyStaticGenericAdapter<MyColoredTextArrowItem>(true,this, viewlist);
			try{
				
				DBController.SetupDatabasePaths(this.ApplicationContext.FilesDir+"/"+"fenvizaschueler.sqlite",this.ApplicationContext.FilesDir+"/"+"Katalog_042018v2.sqlite");
				Schueler s = schueler;

            
            	// An unregistered Schueler, or a requested new sync, gets the account dialog with
            	// login and registration choices. The earlier dialog kept in the field is
            	// dismissed first, so repeated resumes do not stack dialogs.
            	if(s.Registriert==0 | make_new_sync)
				{

					if (alertDialog != null) {
						alertDialog.Dismiss ();
						alertDialog = null;
					}
					alertDialog = new AlertDialog.Builder (this).Create ();
					string s1 = translator.Fetch ("accountNeeded1", language);
					string s2 = translator.Fetch ("accountNeeded2", language);
					alertDialog.SetTitle (s1);
					alertDialog.SetMessage (s2);
				alertDialog.SetCancelable (false);
				alertDialog.SetButton2 (translator.Fetch("Login",language), delegate(object o, DialogClickEventArgs args) {

					StartActivity (typeof(ZugangsdatenActivity));

				});
					alertDialog.SetButton (translator.Fetch("Registrieren",language), delegate(object o, DialogClickEventArgs args) {

					StartActivity (typeof(RegistrierenActivity));

				});
					alertDialog.Show ();


					}else
					{
						// Within this branch, the alertDialog declared below is a local that hides
						// the field. Days counts only whole days since the last sync.
						TimeSpan t = DateTime.Now - s.LastSyncedDate;
					AlertDialog alertDialog = new AlertDialog.Builder (this).Create ();
					alertDialog.SetTitle (translator.Fetch("syncNeeded1",language));
					alertDialog.SetCancelable (false);
					// Subtracting 14 maps 10 to 13 days since the last sync onto cases -4 to -1,
					// which show 4 to 1 days remaining. For example, 12 days gives -2 and the
					// message shows 2. Fewer than 10 days shows nothing.
					switch (t.Days-14) {
					case -4:
							alertDialog.SetButton("Ok",delegate (object o, DialogClickEventArgs args) {
							});
						alertDialog.SetMessage (string.Format(translator.Fetch("syncDays",language),4));
						alertDialog.Show ();
						break;
					case -3:
							alertDialog.SetButton("Ok",delegate (object o, DialogClickEventArgs args) {
							});
						alertDialog.SetMessage (string.Format(translator.Fetch("syncDays",language),3));
						alertDialog.Show ();
						break;
					case -2:
							alertDialog.SetButton("Ok",delegate (object o, DialogClickEventArgs args) {
							});
						alertDialog.SetMessage (string.Format(translator.Fetch("syncDays",language),2));
						alertDialog.Show ();
						break;
					case -1:
							alertDialog.SetButton("Ok",delegate (object o, DialogClickEventArgs args) {
							});
						alertDialog.SetMessage (string.Format(translator.Fetch("syncDays",language),1));
						alertDialog.Show ();
						break;
					default:
							// At 14 days or more, sync is required, and Ok opens the settings
							// screen where it can be run.
							if (t.Days-14>=0)
							{
										alertDialog.SetButton ("Ok", delegate(object o, DialogClickEventArgs args) {
									alertDialog.Dismiss ();
									StartActivity(typeof(Einstellungen2));
								});

										alertDialog.SetMessage (translator.Fetch("syncNeeded2",language)+"\n"+translator.Fetch("syncNeeded3",language));
							alertDialog.Show ();

							}
						break;
					}
					
					bool preconnection=false;
					int connectiontyp = prefs.GetInt("connectiontyp",0);
					
					// The "sync" flag is cleared as soon as it is read, so each time it is set, at
					// most one automatic sync starts.
					preconnection = prefs.GetBoolean("sync",false);
					
					if (preconnection)
					{
	                	ISharedPreferencesEditor preedit=prefs.Edit();
						preedit.PutBoolean("sync",false);
						preedit.Commit();
					}
					try{
						if(preconnection && isOnline())
						{

							ConnectivityManager cm1 = (ConnectivityManager)ApplicationContext.GetSystemService(Context.ConnectivityService);
							NetworkInfo netinfo1 = cm1.ActiveNetworkInfo;
							// A connectiontyp of 2 syncs only on Wi-Fi, and 3 syncs on any
							// network; any other value, including the default 0, skips the
							// automatic sync.
							if((netinfo1.Type==ConnectivityType.Wifi && connectiontyp==2) || connectiontyp==3)
							{
								// The indeterminate progress dialog is stored in the field so that
								// SetSyncProgressText can update it while the sync runs on a
								// thread-pool thread.
								progressdialog = ProgressDialog.Show(this, "", Tools.get_translation("Synchronisiere Prüfungen, bitte warten..."), true);
								ThreadPool.QueueUserWorkItem (o => 
			                    {
														
			                    	try{
			                    		BribeVo.Sync.StartSyncProcess(this, false, null, null, null,false,fahrschulmodus,fahrschulmodusguid);
			                    		
			                    	}catch(SyncronisationException e)
			                    	{
			                    		// A SyncronisationException is turned into a dialog on the
			                    		// UI thread that shows the translated status and message
			                    		// from its syncResult; the early return skips the final
			                    		// dismiss.
			                    		RunOnUiThread(() => {
			                    		progressdialog.Dismiss();
			                    		DBController.SetupDatabasePaths(this.ApplicationContext.FilesDir+"/"+"fenvizaschueler.sqlite",this.ApplicationContext.FilesDir+"/"+"Katalog_042018v2.sqlite");
										AlertDialog alertDialog1 = new AlertDialog.Builder (this).Create();
										alertDialog1.SetTitle(Tools.get_translation(e.syncResult.Status));
										alertDialog1.SetMessage(Tools.get_translation(e.syncResult.Nachricht));
										alertDialog1.SetCancelable(false);
										alertDialog1.SetButton2("Ok", delegate(object o2, DialogClickEventArgs args2) {  
			                    			alertDialog.Dismiss();
										});
				                    	alertDialog1.Show();
			                    		});
			                    		return;
			                    	}
			                    	// After a successful sync, the progress dialog is closed on
			                    	// the UI thread.
			                    	RunOnUiThread(() => progressdialog.Dismiss());
			                    	
			                    });
								// OnResume returns at once while the sync keeps running in the
								// background.
								return;
							}
						}
				}catch(Exception e)
				{
					DalviNixApplication.SendException (e, "StartActivity2::OnResume::Sync", this, "Unbekannter Fehler. Der Vorgang konnte nicht ausgeführt werden", true, 0, 0, 0, "", false, false);
				}
					}
			}catch(Exception e)
			{
				DalviNixApplication.SendException (e, "StartActivity2", this, "Unbekannter Fehler. Der Vorgang konnte nicht ausgeführt werden", true, 0, 0, 0, "", false, false);
			}

        }

		/// <summary>
		/// ActiveNetworkInfo is null when there is no default network, which yields false before
		/// IsConnectedOrConnecting is read.
		/// </summary>
		public bool isOnline()
		{
			
			ConnectivityManager cm = (ConnectivityManager)GetSystemService (Context.ConnectivityService);
			return cm.ActiveNetworkInfo != null && cm.ActiveNetworkInfo.IsConnectedOrConnecting;
		}
        protected override void OnSaveInstanceState(Bundle outState)
        {
            base.OnSaveInstanceState(outState);
            // Stores has_run as true in the saved instance state.
            outState.PutBoolean("has_run", true);
        }
		/// <summary>
		/// Shared between OnResume, which creates and dismisses it, and SetSyncProgressText, which
		/// updates its message.
		/// </summary>
		Android.App.ProgressDialog progressdialog=null;

		/// <summary>
		/// Read from preferences in both OnCreate and OnResume. Menu delegates and the sync call
		/// read the current value, not a copy.
		/// </summary>
		bool fahrschulmodus=false;
		string fahrschulmodusguid="";

		/// <summary>
		/// Keeps the account dialog so that the next OnResume can dismiss it before creating a new
		/// one.
		/// </summary>
		AlertDialog alertDialog = null;
	}

}
