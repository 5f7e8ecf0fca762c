/*
 * Shows the synchronisation screen: the time of the last sync, a row that starts a manual sync,
 * and a row showing the automatic-sync setting that leads to the settings screen. OnCreate reads
 * the driving-school mode flag and id from the "settings" preferences and calls fill, which builds
 * the rows; OnResume rebuilds the setting row after the user returns from that screen. A manual
 * sync checks connectivity on the UI thread, then runs make_sync_now on a thread-pool thread. That
 * method calls Sync.StartSyncProcess and posts every dialog and list change back through
 * RunOnUiThread. The progress dialog is a field shared by all these paths and is cleared by
 * dismissDialog.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Net;
using Android.OS;
using Android.Views;
using Android.Widget;
using BribeVo;
using TelreRen.MyList.MyView;
using TelreRen.MyList.MyAdapter;
using System;
using System.Collections.Generic;
using System.Threading;

namespace TelreRen
{
    [Activity (Label = "SynchronisationActivity", ScreenOrientation = ScreenOrientation.Portrait,
		ConfigurationChanges=Android.Content.PM.ConfigChanges.KeyboardHidden | Android.Content.PM.ConfigChanges.Orientation,
		Theme = "@android:style/Theme.NoTitleBar")]			
    public class SynchronisationActivity : ListActivity,SyncProgress
    {
        /// <summary>
        /// Rows in order: last-sync time, manual header, sync-now action, automatic header and,
        /// when connectiontyp is 0 to 3, the setting row at index 4; list positions are one higher
        /// because of the header.
        /// </summary>
        List<MyGenericView> data=null;
        /// <summary>
        /// Student record loaded in fill; synchronisiere reads Registriert from it, and
        /// make_sync_now reads Fahrschule after fill has reloaded it.
        /// </summary>
        Schueler schueler=null;
        MyColoredTextItem syncitem;
        ProgressDialog progressdialog=null;
		/// <summary>
		/// Read once in OnCreate and passed with fahrschulmodusguid to Sync.StartSyncProcess.
		/// </summary>
		bool fahrschulmodus=false;
		string fahrschulmodusguid="";
		/// <summary>
		/// Posts the translated text to the progress dialog on the UI thread, so it may be called
		/// from a background thread.
		/// </summary>
		public void SetSyncProgressText(string text)
		{
			RunOnUiThread (() => progressdialog.SetMessage (Tools.get_translation (text)));
		}

        protected override void OnResume()
        {
            base.OnResume();
			DBController.SetupDatabasePaths(this.ApplicationContext.FilesDir+"/fenvizaschueler.sqlite",this.ApplicationContext.FilesDir+"/Katalog_042018v2.sqlite");
			
			try
			{
			// data is still null if fill failed before creating the list; otherwise row 4 is
			// replaced so its text matches a connectiontyp changed on the settings screen.
			if (data!=null && data[4]!=null)
			{
                var pref = this.GetSharedPreferences("settings", FileCreationMode.Private);
                var conntyp = pref.GetInt("connectiontyp", 0);
				// This local hides the field. Like the rows built in fill, the rebuilt row's action
				// does not open the settings in this mode.
				var fahrschulmodus = pref.GetBoolean ("fahrschulmodus", false);
				if(conntyp==0 || conntyp==1)
				{
					data [4]= 
							new MyTextTextArrowItem(Tools.get_translation("Synchronisation"),
					                                			  	Tools.get_translation("Nie"),
                                                                    () => { if(!fahrschulmodus) this.StartActivity(typeof(SynchronisationEinstellungActivity)); });
				}
				else if(conntyp==2)
				{
					data [4]= 
							new MyTextTextArrowItem(Tools.get_translation("Synchronisation"),
                                                                    Tools.get_translation("nur wenn W-Lan verfügbar"),
                                                                    () => { if(!fahrschulmodus) this.StartActivity(typeof(SynchronisationEinstellungActivity)); });
				}
				else if(conntyp==3)
				{
					data [4]= 
							new MyTextTextArrowItem(Tools.get_translation("Synchronisation"),
                                                                    Tools.get_translation("in jedem Netz"),
                                                                    () => { if(!fahrschulmodus) this.StartActivity(typeof(SynchronisationEinstellungActivity)); });
				}
				// Redraws the visible rows.
				ListView.InvalidateViews ();
			}
			}
			catch(Exception e)
			{
                DalviNixApplication.SendException(e, "SynchronisationActivity", this, "Unbekannter Fehler. Der Vorgang konnte nicht ausgeführt werden", true);
			}
        }

        protected override void OnListItemClick (ListView l, View v, int position, long id)
        {
			try 
			{
                if (position>0)
                {
					if (position <= data.Count) {
						Console.WriteLine ("position: " + position.ToString ());
						// Besides position 1, position 3 is data[2], the row that calls
						// synchronisiere, and position 5 is data[4], the setting row; positions 2
						// and 4 are section titles and do nothing.
						if (position == 1){
							((MyTextArrowItem)data [position - 1]).methode ();
						}
						else if (position == 3)
						{
							((MyTextArrowItem)data [position - 1]).methode ();
						}
						else if (position == 5)
						{
							((MyTextTextArrowItem)data [position - 1]).methode ();
						}
					}
                }
			}
			catch(Exception e)
			{
                DalviNixApplication.SendException(e, "SynchronisationActivity", this, "Unbekannter Fehler. Der Vorgang konnte nicht ausgeführt werden", true);
			}
        }
		public void fill()
		{
			try {
			// Setting a new content view gives a fresh ListView, so when fill runs again after a
			// sync the header added below is not stacked on an earlier one.
			ListAdapter=null;
			SetContentView (Resource.Layout.SelectfachView);
			var view = (LinearLayout)this.LayoutInflater.Inflate (Resource.Layout.SelectfachHeaderView, null);
			var header = view.FindViewById<TextView> (Resource.Id.headertext);
			header.Text = "Synchronisation";
			ListView.AddHeaderView (view);
			DBController.SetupDatabasePaths(this.ApplicationContext.FilesDir+"/fenvizaschueler.sqlite",this.ApplicationContext.FilesDir+"/Katalog_042018v2.sqlite");
            schueler = DBController.GetSchueler ();
			data=new List<MyGenericView>();

			// The right-hand text is the stored last-sync time as day.month.year hours:minutes;
			// make_sync_now updates this item directly after a successful sync.
			syncitem = new MyColoredTextItem(Tools.get_translation("Letzte Synchronisation am:")+" ",schueler.LastSyncedDate.ToString("dd.MM.yyyy HH:mm"),false,false,()=>{});
			data.Add(syncitem);
			// Section titles are MyColoredTextItem rows with empty actions.
			data.Add(new MyColoredTextItem(Tools.get_translation("Manuelle Synchronisation"),"",false,true,()=>{}));
			data.Add(new MyTextArrowItem(Tools.get_translation("Jetzt synchronisieren"),()=>{synchronisiere();
			}));
			data.Add(new MyColoredTextItem(Tools.get_translation("Automatische Synchronisation"),"",false,true,()=>{}));

			var pref = this.GetSharedPreferences("settings", FileCreationMode.Private);
			var conntyp = pref.GetInt("connectiontyp", 0);
			var fahrschulmodus=pref.GetBoolean ("fahrschulmodus", false);

			// 0 is the default when the preference was never written and is shown the same as 1;
			// any other value adds no fifth row. In driving-school mode the row's action does
			// nothing.
			if(conntyp==0 || conntyp==1)
			{
                string title = Tools.get_translation ("Synchronisation");
                string content = Tools.get_translation ("Nie");
                data.Add (new MyTextTextArrowItem (title, content,
                                                                  () => {
					if(!fahrschulmodus) this.StartActivity(typeof(SynchronisationEinstellungActivity));
				}));
			}
			else if(conntyp==2)
			{
                string title = Tools.get_translation ("Synchronisation");
                string content = Tools.get_translation ("nur wenn W-Lan verfügbar");
                data.Add (new MyTextTextArrowItem (title, content,
                                                                  () => {
					if(!fahrschulmodus) this.StartActivity(typeof(SynchronisationEinstellungActivity));
				}));
			}
			else if(conntyp==3)
			{
                string title = Tools.get_translation ("Synchronisation");
                string content = Tools.get_translation ("in jedem Netz");
                data.Add (new MyTextTextArrowItem (title, content,
                                                                  () => {
					if(!fahrschulmodus) this.StartActivity(typeof(SynchronisationEinstellungActivity));
				}));
			}

			ListAdapter=new MyGenericAdapter<MyGenericView>(false,this,data);
			}
			catch(Exception e)
			{
                DalviNixApplication.SendException(e, "SynchronisationActivity", this, "Unbekannter Fehler. Der Vorgang konnte nicht ausgeführt werden", true);
			}
		}

        protected override void OnCreate (Bundle bundle)
        {
            base.OnCreate (bundle);
			try {
				var pref = this.GetSharedPreferences ("settings", FileCreationMode.Private);
				fahrschulmodus = pref.GetBoolean ("fahrschulmodus", false);
				fahrschulmodusguid = pref.GetString ("fahrschulmodusguid", "");
				RequestWindowFeature (WindowFeatures.NoTitle);
				this.Window.AddFlags (WindowManagerFlags.Fullscreen | WindowManagerFlags.KeepScreenOn);
                fill ();
			}
			catch(Exception e)
			{
                DalviNixApplication.SendException(e, "SynchronisationActivity", this, "Unbekannter Fehler. Der Vorgang konnte nicht ausgeführt werden", true);
			}
        }

        /// <summary>
        /// A network that is still connecting counts as online; with no active network the result
        /// is false.
        /// </summary>
        public bool isOnline()
        {
            var cm = (ConnectivityManager)GetSystemService("connectivity");
            return (cm.ActiveNetworkInfo != null && cm.ActiveNetworkInfo.IsConnectedOrConnecting);
        }

        public void synchronisiere()
        {
            // Students whose Registriert is not 1 get no dialog and no sync.
            if (schueler.Registriert == 1)
            {
                // The indeterminate dialog is kept in the field so make_sync_now and dismissDialog
                // can update and close it.
                progressdialog = ProgressDialog.Show(this, "", Tools.get_translation("checkingInternet"), true);
                if (!isOnline())
                {
                    RunOnUiThread(dismissDialog);
                    var alertdlg = new Android.App.AlertDialog.Builder(this).Create();
                    alertdlg.SetTitle(Tools.get_translation("noInternet1"));
                    alertdlg.SetMessage(Tools.get_translation("noInternet2"));
                    alertdlg.SetButton("Ok", (o, args) =>
                    {
                    });
                    alertdlg.Show();
                }
                else
                {
                    
                    
                    // The sync runs on a thread-pool thread so the UI thread stays free; the
                    // dialog stays open until make_sync_now closes it.
                    ThreadPool.QueueUserWorkItem(o => make_sync_now ());
                    
                }

            }
        }

		/// <summary>
		/// Runs off the UI thread; all UI work goes through RunOnUiThread, and the database paths
		/// are set again inside those callbacks before DBController is used.
		/// </summary>
		public void make_sync_now()
		{
			try {
				RunOnUiThread (() => progressdialog.SetMessage (Tools.get_translation ("connecting")));
                try
                {
					Sync.StartSyncProcess (this, false, null, null, null, false,fahrschulmodus,fahrschulmodusguid);
                }
                catch (SyncronisationException ex)
                {
                    RunOnUiThread(() =>
                    {
                        progressdialog.Dismiss();
						DBController.SetupDatabasePaths(this.ApplicationContext.FilesDir+"/fenvizaschueler.sqlite",this.ApplicationContext.FilesDir+"/Katalog_042018v2.sqlite");
                        var alertdlg = new Android.App.AlertDialog.Builder(this).Create();
                        alertdlg.SetTitle(Tools.get_translation(ex.syncResult.Status));
                        if (!String.IsNullOrEmpty(ex.syncResult.Nachricht))
                        {
                            alertdlg.SetMessage(Tools.get_translation(ex.syncResult.Nachricht));
                        }
                        alertdlg.SetCancelable(false);
                        alertdlg.SetButton2("Ok", (o, args) =>
                        {
                            alertdlg.Dismiss();
                        });
                        alertdlg.Show();
                    });
                    return;
                }


                // Reached only when StartSyncProcess returned without throwing: stores the current
                // time as LastSyncedDate and shows it in the first row.
                RunOnUiThread(() =>
                {
                    DBController.SetupDatabasePaths(this.ApplicationContext.FilesDir + "/fenvizaschueler.sqlite",
                                                    this.ApplicationContext.FilesDir + "/Katalog_042018v2.sqlite");
                    Schueler schueler1 = DBController.GetSchueler();
                    schueler1.LastSyncedDate = DateTime.Now;
                    DBController.UpdateSchueler(schueler1);
                    syncitem.righttext = schueler1.LastSyncedDate.ToString("dd.MM.yyyy HH:mm");
                    ListView.InvalidateViews ();
                }
                    );
			
				// Blocks the worker for 3000 ms, so the dialog stays visible about three seconds
				// before the final step runs.
				Thread.Sleep (3000);
                // fill rebuilds the whole list and reloads the schueler field, so the Fahrschule
                // check below sees the record as it is after the sync; a null or empty value
                // offers to open ZugangsdatenActivity, and "Nein" only closes the alert.
                RunOnUiThread(() =>
                {
                    dismissDialog();
                    Tools.updateSchueler();
                    fill();
                    var pref = this.GetSharedPreferences("settings", FileCreationMode.Private);
                    var fahrschulzuordnungen = pref.GetBoolean("fahrschulzuordnungon", true);
                    if (schueler.Fahrschule == null || schueler.Fahrschule == "")
                    {
                        var alertdlg = new Android.App.AlertDialog.Builder(this).Create();
                        alertdlg.SetTitle(Tools.get_translation("Fahrschulzuordnung"));
                        alertdlg.SetMessage(Tools.get_translation("Fahrschulzuordnung2"));
                        alertdlg.SetCancelable(false);
                        alertdlg.SetButton(Tools.get_translation("Ja"), (o, args) =>
                        {
                            this.StartActivity(typeof(ZugangsdatenActivity));
                        });
                        alertdlg.SetButton3(Tools.get_translation("Nein"), (o, args) =>
                        {
                        });
                        alertdlg.Show();
                    }
                }
                    );
			}
			catch(Exception e)
			{
                // Any other failure is reported and the dialog is closed on the UI thread.
                DalviNixApplication.SendException(e, "SynchronisationActivity:make_sync_now()", this, "Unbekannter Fehler. Der Vorgang konnte nicht ausgeführt werden", true);
                RunOnUiThread (dismissDialog);
			}
        }

        /// <summary>
        /// Calling this again does nothing, because the field is set to null after closing; any
        /// exception from Dismiss is ignored.
        /// </summary>
        private void dismissDialog()
        {
            try
            {
                if (progressdialog != null)
                {
                    progressdialog.Dismiss();
                    progressdialog = null;
                }
            }
            catch { }
        }
    }
}
