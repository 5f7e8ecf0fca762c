/*
 * Shows a full-screen landscape notice in German, English and Arabic, asking the user to install
 * the current app version to learn in Arabic. An image button opens the app's store page. The OK
 * button only closes the screen and appears only when the starting intent sets the boolean extra
 * kannzurueck to true; otherwise the notice has no button back. Any exception during setup goes to
 * DalviNixApplication.SendException with this activity's tag.
 */
using System;
using System.Linq;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using TelreRen.MyList.MyView;
using Android.Content.PM;
using Android.Webkit;
using Android.Net;


namespace TelreRen
{
    [Activity(Label = "ArabischeWeiterleitung", Theme = "@android:style/Theme.NoTitleBar", ConfigurationChanges=Android.Content.PM.ConfigChanges.Orientation|Android.Content.PM.ConfigChanges.KeyboardHidden,  ScreenOrientation = ScreenOrientation.SensorLandscape)]		
    public class ArabischWarnungActivity : Activity
	{
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            // Create your application here
            RequestWindowFeature(WindowFeatures.NoTitle);
            // Keeps the screen awake and hides the status bar while the notice is shown. The
            // no-title request above has to come before SetContentView.
            Window.AddFlags(WindowManagerFlags.KeepScreenOn | WindowManagerFlags.Fullscreen);
            try
            {
                bool kannzurueck = false;
                // A missing extra reads as false, which hides the OK button.
                kannzurueck  = this.Intent.GetBooleanExtra("kannzurueck", false);
               
                SetContentView(Resource.Layout.ArabischWarnungView);

                TextView headertext = FindViewById<TextView>(Resource.Id.text_arabischwarnung);
                headertext.Text = "Information";


                TextView bodytext = FindViewById<TextView>(Resource.Id.text_arabischwarnung_body);
                bodytext.Text = "Bitte laden Sie die aktuelle Version der App aus dem App Store herunter, um in arabischer Sprache lernen zu können.\n\nPlease download the current version of the app from the App Store in order to learn in Arabic.\n\nيرجى تحميل النسخة الحديثة للتطبيق من متجر التطبيقات، لكي تتمكن من التعلم باللغة العربية.\n";


                ImageButton iosupdate_image = FindViewById<ImageButton>(Resource.Id.iosupdateimage);

                iosupdate_image.Click += delegate
                {
                    
                    // Opens the store listing through a market: view intent. This activity stays
                    // on the back stack and is not finished.
                    StartActivity (new Intent (Intent.ActionView, Android.Net.Uri.Parse ("market://details?id=de.sylevex.telreren.forms")));
                };


                Button OKAY_arabischwarnung_Button = FindViewById<Button>(Resource.Id.ArabischwarnungOKButton);


                if (kannzurueck) {
                    OKAY_arabischwarnung_Button.Visibility = Android.Views.ViewStates.Visible;

                    //Define the events that correspond to the different clicks (each should lead towards a different Activity)
                    OKAY_arabischwarnung_Button.Click += delegate {
                        Finish ();
                    };
                } else {
                    // Gone also removes the button from the layout, not just from view.
                    OKAY_arabischwarnung_Button.Visibility = Android.Views.ViewStates.Gone;
                }
            

                
                
            }
            catch (Exception e)
            {
                DalviNixApplication.SendException(e, "ArabischeWeiterleitungActivity", this);
            }
		
			
		}
		

    }
}
