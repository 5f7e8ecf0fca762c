using System;
using System.IO;
using Android.App;
using Android.Content;
using Android.Content.Res;
using Android.Media;
using Android.OS;
using Android.Widget;
using Android.Runtime;
using Android.Views;

namespace TelreRen
{
	using Localization = ModuleTexts;

	[ Activity (Label = "Video", Theme = "@android:style/Theme.NoTitleBar",ScreenOrientation=Android.Content.PM.ScreenOrientation.SensorLandscape, ConfigurationChanges=(Android.Content.PM.ConfigChanges.KeyboardHidden|Android.Content.PM.ConfigChanges.Orientation)) ]
	public class ShowVideoActivity : Activity
	{
		EventHandler<View.TouchEventArgs> videoTouchEventHandler ;
		EventHandler<Android.Media.MediaPlayer.ErrorEventArgs> videoErrorEventHandler ;

		protected override void OnResume ()
		{
			base.OnResume ();

			string videoName = this.Intent.GetStringExtra ("videoname");

			var videoView = FindViewById<VideoView> (Resource.Id.videoView1);
			SetVideoEvents (videoView);

			// The path is the documents folder plus "Videos/" plus the extra plus ".mp4", e.g.
			// "intro" becomes ".../Videos/intro.mp4". A missing extra leaves the name empty and so
			// leads to the not-found dialog.
			string absPath = System.Environment.GetFolderPath (System.Environment.SpecialFolder.MyDocuments) + "/Videos/" +
				videoName + ".mp4";
			if (System.IO.File.Exists (absPath)) {
				videoView.SetVideoPath (absPath);
				videoView.RequestFocus ();
				videoView.Start ();
			} else {
				var alert = new AlertDialog.Builder (this);
				alert.SetTitle (Localization.Module_MediaDataNotFound_Titel);
				alert.SetMessage (Localization.Module_MediaDataNotFound_Text);
				alert.SetPositiveButton (Localization.Module_MediaDataNotFound_GoToDownload, (senderAlert, args) => {                   
					// This activity stays open under the download screen, so OnResume runs again
					// on return and retries the file.
					Intent intent = new Intent (this, typeof(DownloadActvity));
					this.StartActivity (intent);
				});
				alert.SetNegativeButton (Localization.Module_MediaDataNotFound_Cancel, (senderAlert, args) => {                   
					Intent intent = new Intent ();
					// Every way of closing reports Ok with "complete" set to true, so the caller
					// cannot tell a watched video from a cancel or an error.
					intent.PutExtra ("complete", true);
					this.SetResult (Result.Ok, intent);
					Finish ();
				});
				alert.Show ();

			}
		}

		void copy_from_asset_to_file (string assetname, string filename)
		{
			var context = ApplicationContext;
			var assets = Resources.Assets;
			AssetFileDescriptor assetFd = null;

			if (!System.IO.File.Exists (
				    System.Environment.GetFolderPath (System.Environment.SpecialFolder.MyDocuments) + "/" + filename))
				try {
					assetFd = assets.OpenFd (assetname);
					var inStream = assetFd.CreateInputStream ();
					// The asset length is cast to int, so the whole asset is read into one array
					// in a single pass.
					var size = (int)assetFd.Length;
					if (inStream.IsDataAvailable () && size > 0) {
						var binaryReader = new BinaryReader (inStream);
						var bytes = new byte[size];
						binaryReader.Read (bytes, 0, size);
						var outStream = OpenFileOutput (filename, FileCreationMode.Private);
						var binWriter = new BinaryWriter (outStream);
						binWriter.Write (bytes, 0, size);
						binWriter.Close ();
					}
				} catch (Exception ex) {
					DalviNixApplication.SendException (ex, 
						"StartActivity:copy_from_asset_to_file",
						this,
						Localization.Module_StartActivity_Unknown_Fehler, true);
				}
		}

		/// <summary>
		/// Nach der Erstellung das Video-Layout laden.
		/// </summary>
		/// <param name="bundle">Das Bundle,das die Activity verwendet.</param>
		protected override void OnCreate (Bundle bundle)
		{
			base.OnCreate (bundle);

			// The no-title feature has to be requested before SetContentView.
			RequestWindowFeature (WindowFeatures.NoTitle);
			Window.SetFlags (WindowManagerFlags.Fullscreen, WindowManagerFlags.Fullscreen);
		

			SetContentView (Resource.Layout.VideoLayout);

		}

		void SetVideoEvents(VideoView videoView) {
			if (videoTouchEventHandler == null) {
				videoTouchEventHandler = (object o, View.TouchEventArgs args) => {
					TouchVideo( args);
				};
				// The handler is added only while its field is null, so each OnResume after an
				// OnPause attaches exactly one touch handler; without the null check repeated
				// resumes would stack handlers.
				videoView.Touch += videoTouchEventHandler;
			}
			if (videoErrorEventHandler == null) {
				videoErrorEventHandler = (object o, Android.Media.MediaPlayer.ErrorEventArgs args) => {
					Errorvideo();
				};
				videoView.Error += videoErrorEventHandler;
			}
		}

		protected  override void OnPause() {
			base.OnPause ();
			var videoView = FindViewById<VideoView> (Resource.Id.videoView1);
			// Detaching here and clearing the field lets the next OnResume attach fresh handlers;
			// a paused activity gets no taps or error callbacks.
			videoView.Touch -= videoTouchEventHandler;
			videoTouchEventHandler = null;
			videoView.Error -= videoErrorEventHandler;
			videoErrorEventHandler = null;
		}

		private void Errorvideo(){

			var alert = new AlertDialog.Builder (this);
			alert.SetMessage (Localization.Module_Video_CanNotPlay);

			alert.SetPositiveButton (Localization.Module_All_Ok, (senderAlert, args) => {                   
				Intent intent = new Intent ();
				intent.PutExtra ("complete", true);
				this.SetResult (Result.Ok, intent);
				Finish ();
			}); 
			alert.Show ();
		}

		private void TouchVideo(Android.Views.View.TouchEventArgs args){
			// Only the Down action finishes, so one tap closes the activity once rather than for
			// each move or up event.
			if (args.Event.Action == Android.Views.MotionEventActions.Down) {
				Intent intent = new Intent ();
				intent.PutExtra ("complete", true);
				this.SetResult (Result.Ok, intent);
				Finish ();
			}
		}

		public override void OnBackPressed ()
		{
			Intent intent = new Intent ();
			intent.PutExtra ("complete", true);
			this.SetResult (Result.Ok, intent);
			Finish ();

		}

	}
}
