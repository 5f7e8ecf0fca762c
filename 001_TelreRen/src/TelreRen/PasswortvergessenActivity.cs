/*
 * Runs the forgotten-password flow as a two-step list screen. OnCreate picks the UI language and
 * prefills the license code from the stored Schueler record, then calls fill1. fill1 lets the user
 * enter and check a license code on a background thread. If the server answers "OK", fill1 stores
 * the returned user name and switches the screen to fill2. fill2 collects the new password twice
 * and starts the reset through Sync, then closes the activity. All steps share the activity
 * fields, and the list items' methode delegates are run from OnListItemClick.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Net;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using System.Net;
using TelreRen.MyList.MyAdapter;
using TelreRen.MyList.MyView;
using System.Threading;
using BribeVo;
using System.Text.RegularExpressions;
using Android.Graphics;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using Android.Preferences;
using Localization;

namespace TelreRen
{
	/// <summary>
	/// Because orientation and keyboard changes are declared as handled, Android does not recreate
	/// the activity on rotation, so the fields and the current step survive.
	/// </summary>
	[Activity (Label = "PasswortvergessenActivity", ScreenOrientation=Android.Content.PM.ScreenOrientation.SensorLandscape, ConfigurationChanges=Android.Content.PM.ConfigChanges.Orientation | Android.Content.PM.ConfigChanges.KeyboardHidden, Theme="@android:style/Theme.NoTitleBar")]			
	public class PasswortvergessenActivity : ListActivity, SyncProgress
	{
		/// <summary>
		/// Backing list for the current step; OnListItemClick indexes it, and fill1 and fill2 each
		/// replace it.
		/// </summary>
		List<MyGenericView> data = null;
		/// <summary>
		/// Raw password entries; the list rows only show masked copies.
		/// </summary>
		string passwort1 = "";
		string passwort2 = "";
		/// <summary>
		/// Filled from the license check's Nachricht when its Status is "OK", then shown read-only
		/// in fill2.
		/// </summary>
		string benutzername = "";
		string lizenzcode = "";
		/// <summary>
		/// Created by each check or save action and dismissed on the UI thread when that action
		/// ends.
		/// </summary>
		ProgressDialog progressdialog = null;
		Translator translator = null;
		/// <summary>
		/// Language code used for every translator.Fetch call; set once in OnCreate.
		/// </summary>
		string language = "";
        /// <summary>
        /// Matches any single character, so Replace masks each character, e.g. "abc" becomes "***".
        /// </summary>
        Regex regex = new Regex(".");
        /// <summary>
        /// Kept as fields so each item's own dialog handler can update that item's righttext.
        /// </summary>
        MyLeftTextAndRightTextWithArrowItem passwort1item=null;
        MyLeftTextAndRightTextWithArrowItem passwort2item=null;

		/// <summary>
		/// Each screen adds two views through AddHeaderView (header and footer), so the ListView
		/// position is offset by two; position 2 maps to data[0]. Clicks on those views give a
		/// negative index, and the exception is swallowed by the empty catch.
		/// </summary>
		protected override void OnListItemClick(ListView l, View v, int position, long id)
		{
			try
			{
				// Only these two item types carry a click action; other rows, such as the help
				// text, do nothing.
				if (data[position - 2] is MyTextGreyTextArrowItem)
				{
					((MyTextGreyTextArrowItem)data[position - 2]).methode();
				}
				else if (data[position - 2] is MyLeftTextAndRightTextWithArrowItem) {
					((MyLeftTextAndRightTextWithArrowItem)data[position - 2]).methode();
				}
			}
			catch(Exception){}
		}
		/// <summary>
		/// Implements SyncProgress. It translates the text and posts it to the UI thread, and it
		/// relies on progressdialog having been created before the background work starts.
		/// </summary>
		public void SetSyncProgressText(string text)
		{
			RunOnUiThread (() => progressdialog.SetMessage(this.translator.Fetch(text, language)));
		}
		/// <summary>
		/// True only when an active network exists and is connected or connecting; with no active
		/// network it returns false.
		/// </summary>
		public bool isOnline()
		{
			ConnectivityManager Connection = (ConnectivityManager)this.GetSystemService (Context.ConnectivityService);
			return Connection.ActiveNetworkInfo != null && Connection.ActiveNetworkInfo.IsConnectedOrConnecting;
		}
		/// <summary>
		/// Builds the first step: a help text, the license code row and a check row. SetContentView
		/// replaces any earlier layout.
		/// </summary>
		public void fill1(){
			SetContentView (Resource.Layout.Einstellungen);
			var currentHeaderView = (LinearLayout)LayoutInflater.Inflate (Resource.Layout.HeaderView, null);
			var HeaderViewName = currentHeaderView.FindViewById<TextView> (Resource.Id.topic);
			HeaderViewName.Text = this.translator.Fetch ("Passwort vergessen", this.language);
			data = new List<MyGenericView> ();
			data.Add(new MySimpleTextItem(translator.Fetch("PWVergessenHilfe", language)));
            // The handler is assigned after construction so it can refer to lizenzcodeview itself.
            MyTextGreyTextArrowItem lizenzcodeview=new MyTextGreyTextArrowItem(translator.Fetch("Lizenzcode", language),"XX-XXXXXXXX",()=>{},false);
            lizenzcodeview.methode = () =>
			{
				AlertDialog.Builder alert = new AlertDialog.Builder (this);
				var input=(EditText) LayoutInflater.Inflate (Resource.Layout.PWInput, null);
				alert.SetTitle (this.translator.Fetch ("Lizenzcode", this.language));
				input.Text = lizenzcode;
				// Visible-password variation keeps the code readable while the no-suggestions flag
				// keeps the keyboard from altering it.
				input.InputType = Android.Text.InputTypes.TextFlagNoSuggestions | Android.Text.InputTypes.TextVariationVisiblePassword;
				alert.SetView (input);
				alert.SetPositiveButton ("Ok", (a, b) =>
				{
					// Empty input on Ok is ignored and the previous code stays; the field cannot
					// be cleared this way.
					if(input.Text!=null&&input.Text.Length>0)
					{
						lizenzcode=input.Text;
						lizenzcodeview.righttext=lizenzcode;
                        // Redraws the rows so the new right-hand text appears.
                        this.ListView.InvalidateViews();
					}
				});
				alert.SetNegativeButton (translator.Fetch("Abbrechen",language), (a, b) =>
				{
                });
                alert.Show ();
			};
			data.Add(lizenzcodeview);
			data.Add (new MyLeftTextAndRightTextWithArrowItem (translator.Fetch("Überprüfen",language), "", () => 
			{
				// Replaces the process-wide certificate callback so that a certificate is accepted
				// only when there are no SSL policy errors.
				ServicePointManager.ServerCertificateValidationCallback = (a, b, c, d) => 
				{
					return d == SslPolicyErrors.None;
				};
                progressdialog = ProgressDialog.Show (this, "", translator.Fetch("checkingInternet",language), true);
				// Offline case: the dialog is dismissed at once and an alert is shown, and no
				// background work is queued.
				if (!isOnline()) 
				{
					RunOnUiThread (() => progressdialog.Dismiss ());
                    var alert = new AlertDialog.Builder(this).Create();
                    alert.SetTitle(translator.Fetch("noInternet1", language));
                    alert.SetMessage(translator.Fetch("noInternet2",language));
                    alert.SetButton("Ok", (o, args) =>
                    {

                    });
					alert.Show ();
				} 
				else
				{

					// The check blocks on task.Wait, so it runs on a pool thread. Every UI change
					// goes back through RunOnUiThread.
					ThreadPool.QueueUserWorkItem(new WaitCallback(o => 
					{
						try
						{
							var task = Sync.CheckLizenz(lizenzcode);
							task.Wait();
							var sr = task.Result;
							// Only Status "OK" moves on. Then benutzername takes the server's
							// Nachricht, and fill2 rebuilds the screen on the UI thread.
							if(sr.Status =="OK"){
								RunOnUiThread(()=>{
									benutzername=sr.Nachricht;
									progressdialog.Dismiss ();
									fill2();
									});
								}
								else{
									RunOnUiThread(()=>{
										progressdialog.Dismiss ();
										// Database paths are set again before the alert is shown,
										// with the same files as in OnCreate.
										DBController.SetupDatabasePaths(ApplicationContext.FilesDir + "/fenvizaschueler.sqlite", ApplicationContext.FilesDir + "/Katalog_042018v2.sqlite");
										var alert = new AlertDialog.Builder(this).Create();
										// Title and message come from the server result and are
										// passed through the translator.
										alert.SetTitle(translator.Fetch(sr.Title, language));
										alert.SetMessage(this.translator.Fetch(sr.Nachricht, language));
										alert.SetCancelable(false);

										alert.SetButton2("Ok", (o3, args2) =>
											{
										
											});
										alert.Show();
										});

									}
								}catch(SyncronisationException ex)
								{
									RunOnUiThread (() => 
									{
										progressdialog.Dismiss ();
										DBController.SetupDatabasePaths(ApplicationContext.FilesDir + "/fenvizaschueler.sqlite", ApplicationContext.FilesDir + "/Katalog_042018v2.sqlite");
										var alert = new AlertDialog.Builder(this).Create();
										alert.SetTitle(translator.Fetch(ex.syncResult.Title, language));
										alert.SetMessage(this.translator.Fetch(ex.syncResult.Nachricht, language));
										alert.SetCancelable(false);

										alert.SetButton2("Ok", (o2, args) =>
											{
										
											});
										alert.Show();
									});

								}
					}));
							
				}
			})
			);
			// The footer is added through AddHeaderView, which makes the two-row offset in
			// OnListItemClick.
			this.ListView.AddHeaderView (currentHeaderView);
			var currentFooterView = (LinearLayout)LayoutInflater.Inflate (Resource.Layout.FooterView, null);
            this.ListView.AddHeaderView(currentFooterView);

            // The adapter is set after the header views are added.
            this.ListAdapter = new MyGenericAdapter<MyGenericView>(false,this, data);

		}
		/// <summary>
		/// Builds the second step: read-only license and user name rows, two password rows and a
		/// save row. The header is added before the data is built, and the footer again as a second
		/// header.
		/// </summary>
		public void fill2(){
			SetContentView (Resource.Layout.Einstellungen);
			var currentHeaderView = (LinearLayout)LayoutInflater.Inflate (Resource.Layout.HeaderView, null);
			var HeaderViewName = currentHeaderView.FindViewById<TextView> (Resource.Id.topic);
			HeaderViewName.Text = translator.Fetch ("Passwort vergessen", language);

			this.ListView.AddHeaderView (currentHeaderView);
			data = new List<MyGenericView> ();
			data.Add (new MyLeftTextAndRightTextItem (translator.Fetch("Lizenzcode",language), lizenzcode));
            data.Add(new MyLeftTextAndRightTextItem(translator.Fetch("Nutzername",language), benutzername));
            passwort1item= new MyLeftTextAndRightTextWithArrowItem (translator.Fetch("Passwort",language), "", () => 
			{
				
			});
            // Same pattern as the license row. The row shows the masked text and passwort1 keeps
            // the raw value.
            passwort1item.methode = () => 
			{
				AlertDialog.Builder alert = new AlertDialog.Builder (this);
				var input=(EditText) LayoutInflater.Inflate (Resource.Layout.PWInput, null);
				alert.SetTitle (this.translator.Fetch ("Passwort", this.language));
				input.Text = passwort1;
				// Password variation masks the typed characters in the dialog.
				input.InputType = Android.Text.InputTypes.ClassText | Android.Text.InputTypes.TextVariationPassword;
				alert.SetView (input);
				alert.SetPositiveButton ("Ok", (a, b) =>
				{
					if(input.Text!=null&&input.Text.Length>0)
					{
                        // Only the masked form goes to the list row.
                        passwort1item.righttext=regex.Replace(input.Text,"*");
						passwort1=input.Text;
                        this.ListView.InvalidateViews();
					}
				});
				alert.SetNegativeButton (translator.Fetch("Abbrechen",language), (a, b) =>
				{
				});
                alert.Show ();
			};
			data.Add(passwort1item);
            passwort2item= new MyLeftTextAndRightTextWithArrowItem (translator.Fetch("Passwort wiederholen",language), "", () => 
			{
				
			});
            passwort2item.methode = () => 
			{
				AlertDialog.Builder alert = new AlertDialog.Builder (this);
				var input=(EditText) LayoutInflater.Inflate (Resource.Layout.PWInput, null);
				alert.SetTitle (this.translator.Fetch ("Passwort", this.language));
				// This dialog reuses the "Passwort" title; only the row label says "repeat".
				input.Text = passwort2;
				input.InputType = Android.Text.InputTypes.ClassText | Android.Text.InputTypes.TextVariationPassword;
				alert.SetView (input);
				alert.SetPositiveButton ("Ok", (a, b) =>
				{
					if(input.Text!=null&&input.Text.Length>0)
					{
                        passwort2item.righttext=regex.Replace(input.Text,"*");
						passwort2=input.Text;
                        this.ListView.InvalidateViews();
					}
				});
				alert.SetNegativeButton (translator.Fetch("Abbrechen",language), (a, b) =>
				{
				});
				alert.Show ();
            };
            data.Add(passwort2item);
			data.Add (new MyLeftTextAndRightTextWithArrowItem (translator.Fetch("Speichern",language), "", () => 
			{
				// Sets the same strict certificate callback as the check step before any network
				// call.
				ServicePointManager.ServerCertificateValidationCallback = (a, b, c, d) => 
				{
					return d == SslPolicyErrors.None;
				};
                progressdialog = ProgressDialog.Show (this, "", translator.Fetch("checkingInternet",language), true);
				if (!isOnline()) 
				{
					RunOnUiThread (() => progressdialog.Dismiss ());
                    var alert = new AlertDialog.Builder(this).Create();
                    alert.SetTitle(translator.Fetch("noInternet1", language));
                    alert.SetMessage(translator.Fetch("noInternet2",language));
                    alert.SetButton("Ok", (o, args) =>
                    {

                    });
					alert.Show ();
				} 
				else
				{
					// Both password entries are passed to the reset as they stand, together with
					// the license code and this activity as the SyncProgress.
					ThreadPool.QueueUserWorkItem(new WaitCallback(o => 
                    {
                        try
                        {
                            Sync.StartPWResetProcess(this, lizenzcode, passwort1, passwort2);
                            // Waits three seconds on the pool thread before dismissing the dialog
                            // and closing the activity.
                            Thread.Sleep(3000);
							RunOnUiThread(()=>
							{
								progressdialog.Dismiss ();
								// Finish returns to the previous activity once the reset call
								// returns without an exception.
								this.Finish();
							});
						}catch(SyncronisationException ex)
						{
							RunOnUiThread (() => 
							{
								progressdialog.Dismiss ();
								// Error path as in fill1: paths are reset, then an alert shows the
								// translated syncResult. The activity stays open so the user can
								// retry.
								DBController.SetupDatabasePaths(ApplicationContext.FilesDir + "/fenvizaschueler.sqlite", ApplicationContext.FilesDir + "/Katalog_042018v2.sqlite");
								var alert = new AlertDialog.Builder(this).Create();
								alert.SetTitle(translator.Fetch(ex.syncResult.Title, language));
								alert.SetMessage(this.translator.Fetch(ex.syncResult.Nachricht, language));
								alert.SetCancelable(false);

								alert.SetButton2("Ok", (o2, args) =>
									{

									});
								alert.Show();
							});

						}
					}));
							
				}
			})
			);
			var currentFooterView = (LinearLayout)LayoutInflater.Inflate (Resource.Layout.FooterView, null);
			this.ListView.AddHeaderView (currentFooterView);

			this.ListAdapter = new MyGenericAdapter<MyGenericView>(false,this, data);

		}
		/// <summary>
		/// The order matters: database paths must be set before GetSchueler, and the translator and
		/// language before fill1 builds translated rows.
		/// </summary>
		protected override void OnCreate (Android.OS.Bundle bundle)
		{

			base.OnCreate (bundle);
			RequestWindowFeature (Android.Views.WindowFeatures.NoTitle);
			// Fullscreen with KeepScreenOn keeps the display awake during the network steps.
			this.Window.AddFlags (Android.Views.WindowManagerFlags.Fullscreen | Android.Views.WindowManagerFlags.KeepScreenOn);
			DBController.SetupDatabasePaths(ApplicationContext.FilesDir + "/fenvizaschueler.sqlite", ApplicationContext.FilesDir + "/Katalog_042018v2.sqlite");
			translator = new Translator ();


			Schueler schueler = null;

			schueler = DBController.GetSchueler ();
			// The device locale is used only when there is no stored Schueler or its email is null
			// or empty; otherwise its Sprache is used.
			if (schueler == null || schueler.email == null || schueler.email == "") {
                // ISO3Language can give either the terminology or the bibliographic code, so both
                // spellings are checked; e.g. a French locale gives "fra" and maps to "FR".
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
                    // Any language not listed falls back to German.
                    language = Tools.getBCP47LangCode("DE");
                }
			} else {
				language = Tools.getBCP47LangCode(schueler.Sprache);
			}

			Schueler s = DBController.GetSchueler ();
			// Prefills the license code from the stored record so the user can run the check
			// without typing it.
			if (s != null) {
				lizenzcode = s.Lizenz;
			}
			fill1 ();

		}
	}
}
