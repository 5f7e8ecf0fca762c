/*
 * Shows a page titled with a licence class and that class's hint text, and tells subscribers
 * through MessagingCenter, under the message "FrageInfoShowing", whether the page is visible: true
 * on appearing and false on disappearing.
 */
using TelreRen.Mobile.Forms.Resx;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TelreRen.Mobile.Forms.ContentPages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BezugsfahrzeugPopup : ContentPage
    {
        public BezugsfahrzeugPopup(string klasse)
        {
            InitializeComponent();

            // The second resource string is a format string into which the class is inserted, so
            // "A2" fills its placeholder.
            Title = AppResources.BFinPruefung1 + " - " + string.Format(AppResources.BFinPruefung2, klasse);

            string text = "";
            // Several classes share one hint, and any class not listed gets the same hint as
            // "Mofa".
            switch (klasse)
            {
                case "A":
                case "A1":
                case "A2": text = AppResources.BFHinweisAA2A1;
                    break;
                case "Mofa": text = AppResources.BFHinweisGMofa;
                    break;
                case "AM": text = AppResources.BFHinweisAM;
                    break;
                case "T": text = AppResources.BFHinweisT;
                    break;
                case "L": text = AppResources.BFHinweisL;
                    break;
                case "C":
                case "CE":
                case "D": text = AppResources.BFHinweisCCED;
                    break;
                case "B":
                case "C1":
                case "D1": text = AppResources.BFHinweisBC1D1;
                    break;
                default: text = AppResources.BFHinweisGMofa;
                    break;
            }
            // KlasseText comes from the XAML, so this must run after InitializeComponent.
            KlasseText.Text = text;
        }

        protected override void OnAppearing()
        {
            // Subscribers receive this page as sender and a bool payload.
            MessagingCenter.Send(this, "FrageInfoShowing", true);
            base.OnAppearing();
        }

        protected override void OnDisappearing()
        {
            MessagingCenter.Send(this, "FrageInfoShowing", false);
            base.OnDisappearing();
        }
    }
}
