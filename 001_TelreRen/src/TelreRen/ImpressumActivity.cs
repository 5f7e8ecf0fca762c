/*
 * Shows a static legal-notice screen in landscape, full screen, with the display kept on. The
 * layout's header text view gets a title and a second text view gets the fixed notice text.
 */
using System;
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;

namespace TelreRen
{
	[Activity (Label = "Impressum", ScreenOrientation = ScreenOrientation.SensorLandscape, ConfigurationChanges = Android.Content.PM.ConfigChanges.KeyboardHidden | Android.Content.PM.ConfigChanges.Orientation, Theme = "@android:style/Theme.NoTitleBar")]			
	public class ImpressumActivity : Activity
	{
        protected override void OnCreate (Bundle bundle)
        {
            base.OnCreate (bundle);

            // This call and the window flags are made before the try block, so an exception from
            // them is not reported through SendException. The feature request must come before
            // SetContentView.
            RequestWindowFeature(WindowFeatures.NoTitle);
            Window.AddFlags(WindowManagerFlags.Fullscreen | WindowManagerFlags.KeepScreenOn);

            try
            {
                SetContentView(Resource.Layout.impressum);
                // The header text view uses the same id as the table header in the list screens.
                var titletext = this.FindViewById<TextView>(Resource.Id.tableHeaderTextView);
                titletext.Text = "Impressum";
                var text = this.FindViewById<TextView>(Resource.Id.text);
                text.Text = "Verantwortlich für den Inhalt:\nMuster Verlag GmbH\nBeispielweg 1\n12345 Musterstadt\nDeutschland\nTel.: 0000-000 00 0\ninfo@verlag.example\nEingetragen beim Handelsregister Amtsgericht Musterstadt – Register-Nr. 000000\nUST.-ID-NUMMER: DE 000000000\nGeschäftsführer:\nMax Mustermann, Erika Musterfrau\nAlle Informationen und Erklärungen dieser Internetseiten sind unverbindlich. Die Muster Verlag GmbH übernimmt für die Richtigkeit und Vollständigkeit der Inhalte keine Gewähr. Es werden keine Garantie übernommen und keine Zusicherung von Produkteigenschaften gemacht. Aus den Inhalten der Internetseiten ergeben sich keine Rechtsansprüche. Fehler im Inhalt werden bei Kenntnis darüber unverzüglich korrigiert. Die Inhalte der Internetseiten können durch zeitverzögerte Aktualisierung nicht permanent aktuell sein. Bitte fragen Sie uns daherzu dem Stand, technischen Details und Lieferbarkeit der Produkte und Dienstleistungen. Links auf andere Internetseiten werden nicht permanent kontrolliert. Somit übernehmen wir keine Verantwortung für den Inhalt verlinkter Seiten.\n\nVersion: 18.4.1";
                
            }
            catch (Exception e)
            {
                DalviNixApplication.SendException(e,"ImpressumActivity",this,"Unbekannter Fehler. Der Vorgang konnte nicht ausgeführt werden");
            }
        }
	}
}
