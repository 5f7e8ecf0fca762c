/*
 * Shows one text passed in the "info" intent extra, with a back button that closes the screen, and
 * closes itself at once if the extra is missing or empty; the text is styled from a checkbox's
 * default look.
 */
using System;
using Android.App;
using Android.OS;
using Android.Content.PM;
using Android.Widget;
using Android.Content;
using TelreRen.MyList.MyAdapter;
using Android.Views;
using Android.Util;

namespace TelreRen
{
    [Activity(Label = "My Activity", Theme = "@android:style/Theme.NoTitleBar", ConfigurationChanges = Android.Content.PM.ConfigChanges.Keyboard | Android.Content.PM.ConfigChanges.KeyboardHidden, ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
    public class FragenInfoActivity : Activity
    {
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            try
            {
                RequestWindowFeature(WindowFeatures.NoTitle);
                Window.SetFlags(WindowManagerFlags.Fullscreen, WindowManagerFlags.Fullscreen);

                BribeVo.DBController.SetupDatabasePaths(ApplicationContext.FilesDir + "/fenvizaschueler.sqlite", ApplicationContext.FilesDir + "/" + "Katalog_042018v2.sqlite");
                SetContentView(Resource.Layout.fragenInfoApp);

                string info = null;
                info = Intent.GetStringExtra("info");
                // A null or empty extra finishes the activity immediately instead of showing a
                // blank screen.
                if (info != null && info.Length > 0)
                {
                    Button zurueckButton = FindViewById<Button>(Resource.Id.zurueck);
                    zurueckButton.Text = Tools.get_translation("Zurück");
                    zurueckButton.Click += (object sender, System.EventArgs e) =>
                    {
                        Finish();
                    };

                    TextView infoText = FindViewById<TextView>(Resource.Id.infotext);
                    infoText.Text = info;

                    // A throwaway CheckBox, never added to the layout, supplies its default text
                    // size. Its colour is set to black first, so the colour list copied below is
                    // black.
                    var checkbox = new CheckBox(this);
                    checkbox.SetTextColor(new Android.Graphics.Color(0, 0, 0));
                    // TextSize is reported in pixels, so it is applied with the pixel unit to
                    // avoid scaling it a second time.
                    infoText.SetTextSize(ComplexUnitType.Px, checkbox.TextSize);
                    infoText.SetTextColor(checkbox.TextColors);
                }
                else
                {
                    Finish();
                }
            }
            catch (Exception e)
            {
                // Failures during setup are reported with a user-facing message instead of
                // crashing the activity.
                DalviNixApplication.SendException(e, "FragenInfoActivity", this, "Unbekannter Fehler. Der Vorgang konnte nicht ausgeführt werden", true);
            }
        }
    }
}
