/*
 * Lists the downloadable file packages stored in the local database, starts downloads for them and
 * unpacks the results, keeping a progress dialog current throughout. OnCreate sets the database
 * paths, builds the list and, when a network is available, asks DownloadHelper for a fresh file
 * list. DownloadHelper reports back through DownloadFilelistCompleted and
 * DownloadMediaFileCompleted. Each of these updates the dialog and rebuilds the rows with
 * fill_list. The progressdialog field and the data list are shared between the UI thread, the
 * worker threads and the click handlers.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Android.App;
using Android.OS;
using Android.Widget;
using Android.Views;
using Android.Content;
using Android.Net;

using System.Linq;
using System.IO;
using System.ComponentModel;
using Android.Content.PM;
using BribeVo;
using TelreRen.Mobile;
using TelreRen.MyList.MyView;
using TelreRen.MyList.MyAdapter;
using ICSharpCode.SharpZipLib.Zip;

namespace TelreRen
{
    [Activity(Label = "Download", Theme="@android:style/Theme.NoTitleBar", ScreenOrientation = ScreenOrientation.SensorLandscape, ConfigurationChanges =global::Android.Content.PM.ConfigChanges.Orientation | global::Android.Content.PM.ConfigChanges.KeyboardHidden)]			
	public class DownloadActvity : ListActivity, Progress
	{
		/// <summary>
		/// Rows behind the adapter, rebuilt from the database by each fill_list call. The list
		/// header occupies position 0, so a click at position n maps to data[n-1].
		/// </summary>
		List<MyGenericView> data=null;
		/// <summary>
		/// Loaded once in OnCreate; its VersionId is saved into the settings after a file has been
		/// unpacked.
		/// </summary>
		Schueler schueler=null;

		/// <summary>
		/// Replaced with a new dialog by aktualisiere and download_files. The callbacks and
		/// hide_progressbar act on whichever instance the field holds when they run.
		/// </summary>
		ProgressDialog progressdialog = null;
		/// <summary>
		/// Created in OnCreate and needed by every download, parse, unzip and delete step below.
		/// </summary>
		DownloadHelper downloadhelper=null;

		/// <summary>
		/// Takes a fraction and shows it as a percentage, so 0.37 becomes 37. The update is posted
		/// to the UI thread because UnZip receives this activity as its progress target on a worker
		/// thread.
		/// </summary>
		public void setProgress(float p) {
			RunOnUiThread (() =>  {
				progressdialog.Progress = (int)(p * 100);
			});
		}

		/// <summary>
		/// Waits two seconds on a separate thread, so the last title and message stay readable
		/// without blocking the UI thread, then dismisses the dialog on the UI thread; the null
		/// check covers a dialog that was never created.
		/// </summary>
		public void hide_progressbar() {

			ThreadStart ts = new ThreadStart(delegate {
				Thread.Sleep(2000);

				RunOnUiThread(() => {
					if (progressdialog != null)
					{
						progressdialog.Dismiss();
					}
				});
			});

			Thread t = new Thread(ts);
			t.Start();
		}

		/// <summary>
		/// The archive path is FilesDir/Name, the same folder download_files passes to the helper.
		/// On error the archive is deleted and the dialog shows the failure. On success, unpacking
		/// runs on a worker thread into FilesDir/ContentTyp.
		/// </summary>
		public void DownloadMediaFileCompleted(BribeVo.Datei file,AsyncCompletedEventArgs args)
		{
			RunOnUiThread (() => {
				string localPath = System.IO.Path.Combine (ApplicationContext.FilesDir.ToString (), file.Name);

				if (args.Error != null) {
					downloadhelper.DeleteMediaArchiveFile (localPath);
					progressdialog.SetTitle (Tools.get_translation ("Fehler bei Dateidownload"));
					progressdialog.SetMessage (Tools.get_translation ("tryLater"));
					hide_progressbar ();
				} else {
					progressdialog.SetTitle (Tools.get_translation ("Entpacke Dateien"));

					ThreadStart ts = new ThreadStart (delegate {
						try
						{
							// The steps run in order, so if UnZip throws, the archive is not
							// deleted and the file keeps Aktiv 0, remaining offered for download.
							downloadhelper.UnZip (localPath, System.IO.Path.Combine (ApplicationContext.FilesDir.ToString (), file.ContentTyp),this);
							downloadhelper.DeleteMediaArchiveFile (localPath);
							file.Aktiv=1;
							BribeVo.DBController.UpdateDateiStatus(file);
							RunOnUiThread(()=> {
								try {
									progressdialog.SetMessage (Tools.get_translation ("Dateien verarbeitet"));
									// File creation mode 0 is private mode. These flags and the
									// catalogue version record that downloaded media is present.
									ISharedPreferences prefs = GetSharedPreferences ("settings", (FileCreationMode)0);
									ISharedPreferencesEditor prefs_editor = prefs.Edit ();
									prefs_editor.PutBoolean ("hasdownloadvideos", true);
									prefs_editor.PutInt ("downloadvideokatalogversion", schueler.VersionId);
									prefs_editor.PutBoolean ("hasnewvideos", true);
									prefs_editor.Commit ();
									// Rebuilding the list makes this file appear as downloaded,
									// since Aktiv is now 1.
									fill_list ();
									hide_progressbar ();
								} catch {
								}
							});
						}catch(SyncronisationException ex) {
							RunOnUiThread(()=> {
								AlertDialog alert = new AlertDialog.Builder(this).Create();;
								alert.SetTitle(Tools.get_translation(ex.syncResult.Title));
								alert.SetMessage(Tools.get_translation(ex.syncResult.Nachricht));
								alert.SetButton("Ok", (o, argsx) => {});
								alert.Show();
								hide_progressbar();
								BribeVo.BugReportingHelper.SendException(ex,new Dictionary<string, string>{});
							});
						}catch(System.Exception ex) {
							RunOnUiThread(()=> {
								AlertDialog alert = new AlertDialog.Builder(this).Create();;
								alert.SetTitle("Fehler");
								alert.SetMessage("Es ist ein unertwarteter Feher aufgetreten");
								alert.SetButton("Ok", (o, argsx) => {});
								alert.Show();
								hide_progressbar();
								BribeVo.BugReportingHelper.SendException(ex,new Dictionary<string, string>{});
							});
						}
					});

					Thread th = new Thread (ts);
					th.Start ();
				}
			});
		}

		/// <summary>
		/// A list file that exists is parsed into the database. The rows are rebuilt and the dialog
		/// hidden in every case, so a missing or unreadable list leaves the previously stored
		/// entries on screen.
		/// </summary>
		public void DownloadFilelistCompleted(string pathToFilelist, AsyncCompletedEventArgs args)
		{
			RunOnUiThread (() => {
				if (File.Exists (pathToFilelist)) {
					string[] content = File.ReadAllLines (pathToFilelist);

					try {
						downloadhelper.ParseFileList(pathToFilelist);
						progressdialog.SetTitle (Tools.get_translation ("Dateiliste geladen"));
					} catch (Exception) {

					}
				}
				fill_list ();
				hide_progressbar ();
			});
		}

		/// <summary>
		/// True only when an active network exists and is connected or connecting; no active
		/// network yields false.
		/// </summary>
		public bool isOnline() {
			ConnectivityManager connectivityManager = (ConnectivityManager)this.GetSystemService("connectivity");
			return connectivityManager.ActiveNetworkInfo != null && connectivityManager.ActiveNetworkInfo.IsConnectedOrConnecting;
		}

		/// <summary>
		/// The database paths must be set before GetSchueler and fill_list read from the database.
		/// The header is added before fill_list assigns the adapter.
		/// </summary>
		protected override void OnCreate(Bundle bundle)
		{
			base.OnCreate(bundle);
			RequestWindowFeature(WindowFeatures.NoTitle);
            Window.AddFlags(Android.Views.WindowManagerFlags.Fullscreen | Android.Views.WindowManagerFlags.KeepScreenOn);

			BribeVo.DBController.SetupDatabasePaths (this.ApplicationContext.FilesDir +"/fenvizaschueler.sqlite",this.ApplicationContext.FilesDir+"/Katalog_042018v2.sqlite");


			downloadhelper = new DownloadHelper ("filesAndroid.xml");

			SetContentView (Resource.Layout.Settings);
			var header = (LinearLayout)LayoutInflater.Inflate (Resource.Layout.ListHeader, null);
			var listview_text = header.FindViewById<TextView> (Resource.Id.astv_title);
			listview_text.Text = Tools.get_translation ("Download");

			ListView.AddHeaderView (header);

			schueler = BribeVo.DBController.GetSchueler ();

			fill_list ();

			// Offline, the activity shows only what the database already holds.
			if (isOnline ()) {
				aktualisiere (); 
			}
		}

		protected override void OnListItemClick (ListView l, View v, int position, long id)
		{
			try {
				// Position 0 is the header, so only 1 to data.Count reach a row. For example,
				// position 1 runs the refresh row at data[0].
				if(position>0 && position<=data.Count) {



					if(data[position-1] is MyTextArrowItem) {
						((MyTextArrowItem)data[position-1]).methode();
					}
                    else if (data[position - 1] is MyColoredTextItem)
                    {
                        ((MyColoredTextItem)data[position - 1]).methode();
                    }
                    else if (data[position - 1] is MyTextSubTitleTextArrowItem)
                    {
                        ((MyTextSubTitleTextArrowItem)data[position - 1]).methode();
                    }
				}
			} catch {

			}
		}



		/// <summary>
		/// Shows a non-cancelable horizontal progress dialog; the result arrives later in
		/// DownloadFilelistCompleted.
		/// </summary>
		void aktualisiere() {
			progressdialog = new ProgressDialog (this);
			progressdialog.SetTitle (Tools.get_translation ("Lade Dateiliste..."));
			progressdialog.SetMessage ("");
			progressdialog.SetCancelable (false);
			progressdialog.SetProgressStyle (ProgressDialogStyle.Horizontal);
			progressdialog.Show ();

			var path = ApplicationContext.FilesDir+"";
			downloadhelper.DownloadFileList(path,this);
		}

		/// <summary>
		/// The download result arrives in DownloadMediaFileCompleted. Only an exception thrown
		/// while starting the download is handled here.
		/// </summary>
		void download_files(BribeVo.Datei file) {

			progressdialog = new ProgressDialog (this);
			progressdialog.SetMessage ("");
			progressdialog.SetTitle (Tools.get_translation ("Lade Datei..."));
			progressdialog.SetCancelable (false);
			progressdialog.SetProgressStyle (ProgressDialogStyle.Horizontal);
			progressdialog.Show ();

			try {
				downloadhelper.DownloadMediaFile (file.Name, ApplicationContext.FilesDir.ToString(),this,file);
			} catch {
				progressdialog.SetTitle (Tools.get_translation ("Fehler bei Dateidownload"));
				progressdialog.SetMessage (Tools.get_translation ("tryLater"));
				hide_progressbar ();
			}
		}

		/// <summary>
		/// Builds one refresh row, then a header row per package followed by one row per file that
		/// passes the filters below.
		/// </summary>
		void fill_list(){
    		data = new List<MyGenericView>();

    		// First element that always should be displayed
			data.Add(
    			new MyTextArrowItem (Tools.get_translation ("Aktualisieren"), () => {
                    if (isOnline ()) {
						aktualisiere ();
					} else {
						AlertDialog alert = new AlertDialog.Builder(this).Create();
						alert.SetTitle(Tools.get_translation("noInternet1"));
						alert.SetMessage(Tools.get_translation("noInternet2"));
						alert.SetButton("Ok", (o, args) => {});
						alert.Show ();
					}
    			})
    		);

    		var all_packages = BribeVo.DBController.GetDateiliste ();

			//Looping over all packages. There will one package for each katalog that is in the download list
    		foreach (var package in all_packages) {
				//Getting the list of available downloads for the package
				List<BribeVo.Datei> files = package.Dateien;

				data.Add(
					new MyColoredTextItem(Tools.get_translation("Verfügbare Downloads:"), "", false, true, () => {}, 0)
				);

				// Geting the size of the display of the device
				var display = this.WindowManager.DefaultDisplay;
				int width = display.Width;
				int height = display.Height;

				// ID of the first video kept for this package, 0 until one is seen. Which video
				// that is depends on the order of package.Dateien.
				int lastid = 0;

    			foreach(var file in files) {

    				// Files larger than the display in either dimension are skipped unless they
    				// are images. On a 1280x800 display, a 1920x1080 video is skipped.
    				if((file.Width > width || file.Height > height) && file.ContentTyp != "Bilder") {
    					continue;
    				}

					//Filtering files for videos (because there can only be one HV video for an package and app-version)
					if (file.ContentTyp == "Videos" && lastid != 0 && file.Parent == null) {
                        continue;
                    }
				                                
					// Video updates are kept only if they point at the kept video. With lastid 12,
					// an update with Parent 12 stays and one with Parent 15 is dropped.
					if (file.ContentTyp == "Videos" && lastid != 0 && file.Typ == "Update" && file.Parent != lastid) {
						continue;
					}

    				if (lastid == 0 && file.ContentTyp == "Videos") {
						lastid = file.ID;
					}

					String text = "";

					if (file.Parent != null)
					{
						text = file.ContentTyp + ", Update";
					}
					else {
						text = file.ContentTyp;
					}
					

					// Aktiv 0 marks a file not yet downloaded (isUpdate); any other value marks it
					// downloaded (checkdownload). Both flags are handed to the row.
					bool canload = false;
					bool checkdownload = false;
					bool isUpdate = false;

					if (file.Aktiv == 0) {
						isUpdate = true;
					} else {
						checkdownload = true;
					}

					// Sizes are in megabytes, with needs rounded up and free space rounded down.
					// For example, 150,000,000 compressed bytes gives 143.05, which becomes 144.
					double comprssedSize = Math.Ceiling((double)file.Compressed / 1024 / 1024);
					double uncomprssedSize = Math.Ceiling((double)file.Uncompressed / 1024 / 1024);
					double availableSize = Math.Floor(getAvailableInternalMemorySize ()/ 1024 / 1024);
					String fileAvailable = "";

					var parentFile = DBController.GetParentFile(file);

					// The space check applies only to files not yet downloaded and needs room for
					// both the archive and its unpacked content. For example, 144 + 300 = 444 fits
					// into 500 free.
					if (availableSize < comprssedSize + uncomprssedSize && file.Aktiv == 0) {
						fileAvailable = Tools.get_translation ("notEnougthSpace");
						fileAvailable = string.Format (fileAvailable, comprssedSize + uncomprssedSize);

						canload = false;

					} else if (file.Parent != null && parentFile.Aktiv == 0) {
                        fileAvailable = Tools.get_translation ("Laden Sie zuerst die Hauptdatei herunter.");

                        canload = false;
					} else {

						// A downloaded file gets an empty subtitle; an undownloaded one shows the
						// space it needs.
						if (checkdownload) {
                            fileAvailable = "";
							canload = true;
						} else {
							fileAvailable = Tools.get_translation ("neededSpace");
							fileAvailable = string.Format (fileAvailable, comprssedSize + uncomprssedSize);
							canload = true;
						}
					}
						
    				data.Add (new MyTextSubTitleTextArrowItem(
    					true,
						text, //Type of the file (Bilder/Videos)
						fileAvailable,
    					null, //default arrow
						() => { //Event handler for click action
							
							// The variables file, canload and the other locals are declared per
							// loop pass, so each row's handler sees its own values. Aktiv is read
							// at click time, so a file unpacked since the list was built is not
							// started again.
							if(canload && file.Aktiv == 0) {
								if(isOnline ()) {
									var connectivityManager = (ConnectivityManager)this.ApplicationContext.GetSystemService("connectivity");
									var activeConnection = connectivityManager.ActiveNetworkInfo;

									// Wi-Fi downloads start immediately; any other connection type
									// asks for confirmation first.
									if(activeConnection.Type == ConnectivityType.Wifi) {
										download_files(file);
									} else {
										AlertDialog alert = new AlertDialog.Builder(this).Create();
										alert.SetMessage(Tools.get_translation("noWLAN") +"\n" + Tools.get_translation("downloadAnyway"));
										alert.SetButton("Ja", (o, args) => {
											download_files(file);
										});
										alert.SetButton2("Nein", (o, args) => {
										});
										alert.Show ();

									}
								} else {
									AlertDialog alert = new AlertDialog.Builder(this).Create();
									alert.SetTitle(Tools.get_translation("noInternet1"));
									alert.SetMessage(Tools.get_translation("noInternet2"));
									alert.SetButton("Ok", (o, args) => {});
									alert.Show ();
								}
							}
						},
						checkdownload,isUpdate, true)
    				);
    			}
    		}

			// A new adapter is created each time, so the view always reflects the freshly built
			// data list.
			ListAdapter = new MyGenericAdapter<MyGenericView>(false, this, data);
		}


		void fill_list2(){
			data = new List<MyGenericView>();

			// First element that always should be displayed
			data.Add(
				new MyTextArrowItem (Tools.get_translation ("Aktualisieren"), () => {
					if (isOnline ()) {
						aktualisiere ();
					} else {
						AlertDialog alert = new AlertDialog.Builder(this).Create();
						alert.SetTitle(Tools.get_translation("noInternet1"));
						alert.SetMessage(Tools.get_translation("noInternet2"));
						alert.SetButton("Ok", (o, args) => {});
						alert.Show ();
					}
				})
			);

			var all_packages = BribeVo.DBController.GetDateiliste ();

			//Looping over all packages. There will one package for each katalog that is in the download list
			foreach (var package in all_packages) {
				//Getting the list of available downloads for the package
				List<BribeVo.Datei> files = package.Dateien;

				data.Add(
					new MyColoredTextItem(Tools.get_translation("Verfügbare Downloads:"), "", false, true, () => {}, 0)
				);

				// Geting the size of the display of the device
				var display = this.WindowManager.DefaultDisplay;
				int width = display.Width;
				int height = display.Height;

				int lastid = 0;
				int lastwidth = 0;
				int lastheight = 0;

				foreach(var file in files) {

					if((file.Width > width || file.Height > height) && file.ContentTyp != "Bilder") {
						continue;
					}

					var parentFile = DBController.GetParentFile(file);

					if (lastheight != 0 && lastwidth != 0 && parentFile != null) {
						if (parentFile.ID != lastid) {
							continue;
						}
					}
					
					if (lastheight == 0 && lastwidth == 0 && file.ContentTyp != "Bilder") {
						lastwidth = file.Width;
						lastheight = file.Height;
						lastid = file.ID;
					}

					bool canload = false;
					
					String text = "";

					if (parentFile != null)
					{
						text = file.ContentTyp + ", Update";
					}
					else {
						text = file.ContentTyp;
					}

					bool checkdownload = false;
					bool isUpdate = false;

					if (file.Aktiv == 0) {
						isUpdate = true;
					} else {
						checkdownload = true;
					}

					double comprssedSize = Math.Ceiling((double)file.Compressed / 1024 / 1024);
					double uncomprssedSize = Math.Ceiling((double)file.Uncompressed / 1024 / 1024);
					double availableSize = Math.Floor(getAvailableInternalMemorySize ()/ 1024 / 1024);
					String fileAvailable = "";

					if (availableSize < comprssedSize + uncomprssedSize && file.Aktiv == 0) {
						fileAvailable = Tools.get_translation ("notEnougthSpace");
						fileAvailable = string.Format (fileAvailable, comprssedSize + uncomprssedSize);

						canload = false;

					} else if (parentFile != null && parentFile.Aktiv == 0) {
						fileAvailable = Tools.get_translation ("Laden Sie zuerst die Hauptdatei herunter.");

						canload = false;
					} else {

						if (checkdownload) {
							fileAvailable = "";
							canload = true;
						} else {
							fileAvailable = Tools.get_translation ("neededSpace");
							fileAvailable = string.Format (fileAvailable, comprssedSize + uncomprssedSize);
							canload = true;
						}
					}

					data.Add (new MyTextSubTitleTextArrowItem(
						true,
						text, //Type of the file (Bilder/Videos)
						fileAvailable,
						null, //default arrow
						() => { //Event handler for click action

							if(canload && file.Aktiv == 0) {
								if(isOnline ()) {
									var connectivityManager = (ConnectivityManager)this.ApplicationContext.GetSystemService("connectivity");
									var activeConnection = connectivityManager.ActiveNetworkInfo;

									if(activeConnection.Type == ConnectivityType.Wifi) {
										download_files(file);
									} else {
										AlertDialog alert = new AlertDialog.Builder(this).Create();
										alert.SetMessage(Tools.get_translation("noWLAN") +"\n" + Tools.get_translation("downloadAnyway"));
										alert.SetButton("Ja", (o, args) => {
											download_files(file);
										});
										alert.SetButton2("Nein", (o, args) => {
										});
										alert.Show ();

									}
								} else {
									AlertDialog alert = new AlertDialog.Builder(this).Create();
									alert.SetTitle(Tools.get_translation("noInternet1"));
									alert.SetMessage(Tools.get_translation("noInternet2"));
									alert.SetButton("Ok", (o, args) => {});
									alert.Show ();
								}
							}
						},
						checkdownload,isUpdate, true)
					);
				}
			}

			ListAdapter = new MyGenericAdapter<MyGenericView>(false, this, data);
		}
			
		/// <summary>
		/// Free bytes on the data partition, computed as available blocks times block size. For
		/// example, 250,000 blocks of 4096 bytes is 1,024,000,000 bytes, about 976 MB after the
		/// divisions in fill_list.
		/// </summary>
		public static float getAvailableInternalMemorySize() {
			Java.IO.File path = Android.OS.Environment.DataDirectory;;
			StatFs stat = new StatFs(path.Path);
			long blockSize = stat.BlockSize;
			long availableBlocks = stat.AvailableBlocks;
			return availableBlocks * blockSize;
		}
    }
}
