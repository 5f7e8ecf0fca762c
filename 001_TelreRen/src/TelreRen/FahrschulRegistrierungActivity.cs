/*
 * Shows a list of Email, Passwort and Anmelden rows. Email and password are edited in dialogs and
 * kept in fields, and Anmelden runs make_sync on a thread-pool thread once a network is available.
 * make_sync sends the credentials, together with the stored fahrschulmodus flag and guid, to
 * Sync.StartFahrschulmodusRegisterProcess. On success it stores the returned guid and name in the
 * "settings" preferences, then opens StartActivity2. A SyncronisationException is handled by its
 * Status: "Gerät abgemeldet" lets the user reset the stored mode or retry with an empty guid,
 * "Lizenzpool Fehler" resets it, and any other status shows a translated message. As a
 * SyncProgress, the activity lets progress text be pushed into its dialog through
 * SetSyncProgressText.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Security;
using System.Net.Sockets;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.Media;
using Android.Net;
using Android.OS;
using Android.Runtime;
using Android.Text;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using TelreRen.MyList.MyAdapter;
using TelreRen.MyList.MyView;
using BribeVo;
using Localization;

namespace TelreRen
{
	[Activity (Label = "FahrschulRegistrierungActivity", ScreenOrientation = ScreenOrientation.Landscape, Theme="@android:style/Theme.NoTitleBar", ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize)]
	public class FahrschulRegistrierungActivity : ListActivity, SyncProgress
	{
		/// <summary>
		/// List rows only. The header added in OnCreate occupies position 0, so OnListItemClick
		/// reads data[position-1].
		/// </summary>
		List<MyGenericView> data = null;
		MyTextGreyTextArrowItem emailview=null;
		MyTextGreyTextArrowItem passwortview=null;
		MyTextArrowItem anmeldenview=null;

		/// <summary>
		/// Filled only by the dialogs' Ok buttons. If never edited, the empty strings are sent as
		/// they are.
		/// </summary>
		string email="";
		string passwort="";

		String language="";
		Translator translator=null;
		ProgressDialog progressdialog=null;

		/// <summary>
		/// Loaded from preferences in OnCreate and passed to the registration call. The error
		/// handlers reset them in memory.
		/// </summary>
		bool fahrschulmodus = false;
		string fahrschulmodusguid = "";

		protected override void OnCreate (Bundle bundle)
		{
			base.OnCreate (bundle);
			RequestWindowFeature(WindowFeatures.NoTitle);
			Window.SetFlags(WindowManagerFlags.Fullscreen, WindowManagerFlags.Fullscreen);
			var preferences = GetSharedPreferences("settings", FileCreationMode.Private);
			// With no stored values, as on first use, these give false and an empty guid.
			fahrschulmodus = preferences.GetBoolean("fahrschulmodus", false);
			fahrschulmodusguid = preferences.GetString("fahrschulmodusguid", "");
			SetContentView (Resource.Layout.MyListLayoutTop);
			DBController.SetupDatabasePaths(this.ApplicationContext.FilesDir+"/fenvizaschueler.sqlite",this.ApplicationContext.FilesDir+"/Katalog_042018v2.sqlite");

			// Language code used for every translator lookup in this activity.
			language=Tools.getBCP47LangCode("DE");
			translator = new Localization.Translator ();

			LinearLayout headerview = (LinearLayout)this.LayoutInflater.Inflate (Resource.Layout.activity_header, null, false);
		
			TextView header = headerview.FindViewById<TextView> (Resource.Id.Text);
			// The header shows the name stored by an earlier successful registration, or
			// "Fahrschulmodus" if none exists.
			header.Text = preferences.GetString("fahrschulmodusname","Fahrschulmodus");

			data=new List<MyGenericView>();

			ListView.AddHeaderView (headerview);

			emailview = new MyTextGreyTextArrowItem ("Email","", () => {
				var builder=new AlertDialog.Builder(this);
				var input=(EditText)LayoutInflater.Inflate(Resource.Layout.edittext,null);
				builder.SetTitle("Email");
				input.Text=email;
				// TextFlagNoSuggestions keeps the keyboard from offering completions for the
				// address.
				input.InputType=InputTypes.TextVariationVisiblePassword | InputTypes.TextFlagNoSuggestions;
				builder.SetView(input);
				builder.SetPositiveButton("Ok",(a,b)=>{
					// Ok copies the input into the field and into the row's right text.
					// InvalidateViews redraws the rows so the new value shows. Abbrechen leaves
					// both unchanged.
					email=input.Text;
					emailview.righttext=email;
					ListView.InvalidateViews();
				});
				builder.SetNegativeButton("Abbrechen",(a,b)=>{
				});
				builder.Show();
			},false);
		
			// "." matches each character except a newline, so the row shows one asterisk per
			// character of the password; for example, "abc1" becomes "****".
			System.Text.RegularExpressions.Regex stern = new System.Text.RegularExpressions.Regex (".");
			passwortview = new MyTextGreyTextArrowItem ("Passwort","", () => {
				var builder=new AlertDialog.Builder(this);
				var input=(EditText)LayoutInflater.Inflate(Resource.Layout.edittext,null);
				builder.SetTitle("Passwort");
				input.Text=passwort;
				input.InputType=InputTypes.TextVariationPassword | InputTypes.ClassText;
				builder.SetView(input);
				builder.SetPositiveButton("Ok",(a,b)=>{
					passwort=input.Text;
					passwortview.righttext=stern.Replace(passwort,"*");
					ListView.InvalidateViews();
				});
				builder.SetNegativeButton("Abbrechen",(a,b)=>{
				});
				builder.Show();
			},false);

			data.Add (emailview);
			data.Add (passwortview);

			anmeldenview = new MyTextArrowItem ("Anmelden", () => {
				// With no active or connecting network, only a translated alert appears and
				// nothing is sent.
				if (!isOnline ()) {
					var alert = new AlertDialog.Builder(this).Create();
					alert.SetTitle(translator.Fetch("noInternet1",language));
					alert.SetMessage(translator.Fetch("noInternet2",language));
					alert.SetButton("Ok", delegate( object o, DialogClickEventArgs  args) {
					});

					alert.Show();
				} else {
					// make_sync blocks on the network call and a three-second sleep, so it runs
					// off the UI thread.
					ThreadPool.QueueUserWorkItem(o=>make_sync());
				}
			});
			data.Add (anmeldenview);

			ListAdapter=new MySimpleGenericAdapter<MyGenericView>(true,this,data);

		}
		public void make_sync(){
			// Both posts are queued to the UI thread in order, so the dialog exists before its
			// message is set.
			RunOnUiThread (()=>{
				progressdialog = ProgressDialog.Show(this,"","",true);	});
			RunOnUiThread (()=>{
				progressdialog.SetMessage (Tools.get_translation("connecting"));
			});

			// This callback is process-wide and stays in effect for later requests. It accepts a
			// server certificate only when there are no SSL policy errors.
			System.Net.ServicePointManager.ServerCertificateValidationCallback=(sender, certificate, chain, sslPolicyErrors)=>{
				return sslPolicyErrors==SslPolicyErrors.None;
			};
			try{


				var syncRes=BribeVo.Sync.StartFahrschulmodusRegisterProcess(this,email,passwort,fahrschulmodus,fahrschulmodusguid);


				// On success the new state is committed to preferences so the next OnCreate reads
				// it. The in-memory fields are not changed here.
				var preferences = GetSharedPreferences("settings", FileCreationMode.Private);
				var editor = preferences.Edit();
				editor.PutBoolean("fahrschulmodus", true);
				editor.PutString("fahrschulmodusguid", syncRes.FahrschulmodusGuid);
				editor.PutString("fahrschulmodusname", syncRes.FahrschulmodusName);
				editor.Commit();
			}catch(SyncronisationException x){
				// The progress dialog is closed before any error branch shows its own alert.
				RunOnUiThread(()=>{progressdialog.Dismiss();});
				if (x.syncResult.Status.Equals ("Gerät abgemeldet")) {
					RunOnUiThread (() => {
						var alert = new AlertDialog.Builder(this).Create();
						alert.SetTitle(x.syncResult.Title);
						alert.SetMessage(x.syncResult.Nachricht);
						// Schülermodus puts preferences and fields back to their first-use values.
						alert.SetButton("Schülermodus", (a,b) => {
							var preferences = GetSharedPreferences("settings", FileCreationMode.Private);
							var editor = preferences.Edit();
							editor.PutBoolean("fahrschulmodus", false);
							editor.PutString("fahrschulmodusguid", "");
							editor.PutString("fahrschulmodusname", "Fahrschulmodus");
							editor.Commit();
							fahrschulmodus = false;
							fahrschulmodusguid = "";

						});
						// Fahrschulmodus empties the guid field and queues make_sync again, so the
						// retry registers without a guid.
						alert.SetButton2("Fahrschulmodus", (a,b) => {
							var preferences = GetSharedPreferences("settings", FileCreationMode.Private);
							var editor = preferences.Edit();
							editor.PutString("fahrschulmodusguid", "");
							fahrschulmodusguid = "";
							ThreadPool.QueueUserWorkItem(o=>make_sync());
						});
						alert.Show();
					});
				} else if (x.syncResult.Status.Equals ("Lizenzpool Fehler")) {
					RunOnUiThread (() => {

						var preferences = GetSharedPreferences("settings", FileCreationMode.Private);
						var editor = preferences.Edit();
						editor.PutBoolean("fahrschulmodus", false);
						editor.PutString("fahrschulmodusguid", "");
						editor.PutString("fahrschulmodusname", "Fahrschulmodus");
						editor.Commit();
						fahrschulmodus = false;
						fahrschulmodusguid = "";

						var alertDialog = new AlertDialog.Builder(this).Create();
						alertDialog.SetTitle (x.syncResult.Title);
						alertDialog.SetMessage (x.syncResult.Nachricht);
						alertDialog.SetCancelable (false);
						alertDialog.SetButton2 ("Ok", (o, args) => {
							alertDialog.Dismiss();
						});
						alertDialog.Show();
					});

				} else {
					RunOnUiThread(()=>{
						// The database paths are set again before the message is shown.
						BribeVo.DBController.SetupDatabasePaths(this.ApplicationContext.FilesDir + "/fenvizaschueler.sqlite", this.ApplicationContext.FilesDir + "/Katalog_042018v2.sqlite");
						var alertDialog = new AlertDialog.Builder(this).Create();
						// Title and Nachricht from the result are used as translator keys, not as
						// display text.
						alertDialog.SetTitle(translator.Fetch(x.syncResult.Title,language));
						alertDialog.SetMessage(translator.Fetch(x.syncResult.Nachricht,language));
						alertDialog.SetCancelable (false);
						alertDialog.SetButton2 ("Ok", (o, args) => {
							alertDialog.Dismiss();
						});
						alertDialog.Show();
					});
				}
				// Returning here skips the success path, so no navigation happens after an error.
				return;
			}
			RunOnUiThread(()=>{ListView.InvalidateViews();});
			// After a success, the list is redrawn, the thread waits three seconds, and then
			// StartActivity2 opens and this activity finishes.
			System.Threading.Thread.Sleep(3000);
			RunOnUiThread(()=>{
				Intent intent=new Intent(this,typeof(StartActivity2));
				StartActivity(intent);
				Finish();
			});
		}
		/// <summary>
		/// Called with a translator key. It runs on the UI thread and needs progressdialog to have
		/// been created by make_sync first.
		/// </summary>
		public void SetSyncProgressText(string text)
		{
			RunOnUiThread (()=>{
				progressdialog.SetMessage(translator.Fetch(text,language));
			});
		}
		public bool isOnline ()
		{
			var cm = (ConnectivityManager)GetSystemService (Context.ConnectivityService);
			// A null ActiveNetworkInfo means no network, which counts as offline.
			return cm.ActiveNetworkInfo!=null && cm.ActiveNetworkInfo.IsConnectedOrConnecting;
		}
		protected override void OnListItemClick (ListView l, View v, int position, long id)
		{
			try{
				// Position 0 is the header. Rows at positions 1 to 3 run the methode of whichever
				// item type matches. Any exception is silently swallowed.
				if(position==0){

				}else if (position<=data.Count){
					if(data[position-1] is MyTextGreyTextArrowItem){
						((MyTextGreyTextArrowItem)data[position-1]).methode();
					} else if (data[position-1] is MyTextArrowItem){
						((MyTextArrowItem)data[position-1]).methode();
					}
				}
			}catch{
			}

		}
	}
}
