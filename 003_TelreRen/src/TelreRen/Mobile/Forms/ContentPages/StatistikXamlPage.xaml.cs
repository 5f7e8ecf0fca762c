/*
 * Fills Layout1 with one LernkarteiView per progress value in a fixed order: topics, then the
 * Lernkartei only when Schueler.Instance.HatLernkartei is true, then exams.
 */
using TelreRen.Mobile.Forms.ContentViews;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TelreRen.Mobile.Forms.ContentPages {
    [XamlCompilation (XamlCompilationOptions.Compile)]
    public partial class StatistikXamlPage : ContentPage {
        public StatistikXamlPage (Statistiken statistiken) {
            // This must run first, because Layout1 only exists once the XAML has been loaded.
            InitializeComponent ();

            LernkarteiView themenView = new LernkarteiView(statistiken.FortschrittLernenNachThemen);
            Layout1.Children.Add(themenView);

            if(Schueler.Instance.HatLernkartei) 
			{
                LernkarteiView kartenView = new LernkarteiView(statistiken.FortschrittLernkartei);
                Layout1.Children.Add(kartenView);
            }

            LernkarteiView pruefungView = new LernkarteiView(statistiken.FortschrittPruefungen);
            Layout1.Children.Add(pruefungView);

            // The page's XAML bindings resolve against the shared Schueler singleton.
            this.BindingContext = Schueler.Instance;
        }
    }
}
