/*
 * Holds process-wide static state for questions and the exam simulation, and sets up app-wide
 * services when the process starts. OnCreate registers a screen-off receiver, crash reporting and
 * metrics, ServiceStack client configuration and an unhandled-exception handler. When the screen
 * turns off while the "fahrschulmodus" setting is on, the receiver sets a sync flag and brings
 * StartActivity2 to the front.
 */
using System;
using HockeyApp;
using HockeyApp.Android;
using System.Collections.Generic;
using TelreRen;
using BribeVo;
using Android.Content;
using Android.Media;
using HockeyApp.Android.Metrics;
using Java.Nio;
using ICSharpCode.SharpZipLib.Zip;
using ServiceStack;
using ICSharpCode.SharpZipLib.Core;
using Java.Lang;
using Android.Widget;
using System.Threading;
using Android.Preferences;
using Android.App;

namespace TelreRen {
	[Android.App.Application (Label="360° online")] 
	public class DalviNixApplication : Android.App.Application
	{

		/// <summary>
		/// Xamarin.Android needs this JNI constructor to create the managed application object from
		/// its Java peer.
		/// </summary>
		public DalviNixApplication(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer)
			: base(javaReference, transfer)

		{
		}
			
		/// <summary>
		/// These statics are shared by every activity for the life of the process and are lost when
		/// the process is killed; each starts as null or 0 until other code sets it.
		/// </summary>
		public static List<Frage> fragenlist = null;

		public static int fragenposition = 0;

		public static PruefungsSimulation simulation = null;

		public static List<PruefungsFragen> pruefungsfragenlist = null;

		public static Frage frage = null;

		public static Schueler oldschueler = null;

		public class MyBroadcastReceiver:BroadcastReceiver
		{

			public override void OnReceive(Android.Content.Context context, Android.Content.Intent intent)
			{
				// Preferences are read on every broadcast, so a change to "fahrschulmodus" takes
				// effect at the next screen-off without registering the receiver again.
				ISharedPreferences pref = Android.App.Application.Context.GetSharedPreferences("settings", FileCreationMode.Private);
				var isfahrmodus=pref.GetBoolean("fahrschulmodus", false);
				if (intent.Action.Equals("android.intent.action.SCREEN_OFF") &&isfahrmodus)
				{
					var editor=pref.Edit();
					editor.PutBoolean("make_new_sync", true);
					// Commit writes synchronously, so the flag is stored before StartActivity2 is
					// launched.
					editor.Commit();
					Intent intent2 = new Intent(Android.App.Application.Context, typeof(StartActivity2));
					// NewTask is needed because the launch comes from the application context, not
					// from an activity. ClearTop removes any activities above an existing
					// StartActivity2.
					intent2.AddFlags(ActivityFlags.ClearTop|ActivityFlags.NewTask);
					Android.App.Application.Context. StartActivity(intent2);
				}
			}

		}

		public void toast(string message) {
			Toast.MakeText (this.ApplicationContext, message, ToastLength.Long).Show ();
		}

		public override void OnCreate ()
		{

			base.OnCreate ();
			// Each step below is guarded on its own, so a throw in one step does not skip the
			// later ones, such as crash reporting and ServiceStack setup.
			try {
				Android.Content.IntentFilter intentFilter = new Android.Content.IntentFilter(Android.Content.Intent.ActionScreenOff);
				intentFilter.AddAction(Android.Content.Intent.ActionScreenOff);
				// Screen-off broadcasts reach only receivers registered at runtime, so this cannot
				// be declared in the manifest.
				RegisterReceiver(new DalviNixApplication.MyBroadcastReceiver(), intentFilter); 
			}
			catch (System.Exception e) { Android.Util.Log.Warn("DalviNixApplication", e.ToString()); }

			try {
				HockeyApp.Android.CrashManager.Register(this, "YOUR_HOCKEYAPP_APP_ID", new MyCrashManagerListener ());
			}
			catch (System.Exception e) { Android.Util.Log.Warn("DalviNixApplication", e.ToString()); }

			try {
				HockeyApp.Android.Metrics.MetricsManager.Register (new Android.App.Application (), "YOUR_HOCKEYAPP_APP_ID");
			}
			catch (System.Exception e) { Android.Util.Log.Warn("DalviNixApplication", e.ToString()); }

			try {
				ServiceStack.AndroidPclExportClient.Configure();
			}
			catch (System.Exception e) { Android.Util.Log.Warn("DalviNixApplication", e.ToString()); }

			try{
				Android.Runtime.AndroidEnvironment.UnhandledExceptionRaiser += (o, args) => {
					Dictionary<string,string> d=new Dictionary<string, string>();
					// The exception is reported with an empty dictionary of extra data.
					BugReportingHelper.SendException(args.Exception,d);
					try {
					Toast.MakeText(Android.App.Application.Context, "Unbekannter Fehler. Die App musste beendet werden.", ToastLength.Long).Show ();
					// Holds the crashing thread for five seconds, giving the toast time to show
					// before the process ends.
					Java.Lang.Thread.Sleep (5000);
					}catch{}
				};
			}catch{}
		}

		public static void SendException(System.Exception ex,string activityname,Android.App.Activity activity,
			string message="Unbekannter Fehler. Der Vorgang konnte nicht ausgeführt werden",
			bool closeactivity=true, int frageposition=0,int fragenummer=0,int themaid=0,
			string thematyp="",  bool usesavedinstance=false, bool sendextradata=false){
		}

	}

}
