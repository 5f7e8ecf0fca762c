/*
 * Displays either a card box (Kasten) or a statistics entry, depending on which constructor builds
 * it, and navigates when tapped. Tapping a box that has questions loads them and opens a modal
 * learning page built from them. Tapping a statistics entry compares its localized text with
 * resource strings to decide which overview page to push. All tap handling runs only after
 * AcquireTapLock succeeds.
 */
using System;
using TelreRen.Mobile.Forms.ContentPages;
using TelreRen.Mobile.Forms.Resx;
using Acr.UserDialogs;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using TelreRen.Mobile.Forms.Helpers;

namespace TelreRen.Mobile.Forms.ContentViews
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LernkarteiView : ContentView, ITapLock
    {
        private Kasten _kasten;
        private Statistik _statistik;

        public TapLockVars TapLockVars { get; set; }
        /// <summary>
        /// Only the Kasten constructor sets this; views built from a Statistik keep true, but
        /// OnTapped ignores it for them.
        /// </summary>
        private readonly bool _clickable = true;

        public LernkarteiView(Kasten kasten, bool clickable)
        {
            InitializeComponent();
            _kasten = kasten;
            _clickable = clickable;
            // For example, box number 3 gets the AutomationId "3".
            AutomationId = kasten.Nr.ToString();
            BindingContext = _kasten;
        }

        public LernkarteiView(Statistik statistik)
        {
            InitializeComponent();
            _statistik = statistik;
            // The text is localized before binding, and OnTapped compares this localized text
            // against AppResources strings.
            _statistik.Text = L10n.Localize(_statistik.Text);
            BindingContext = _statistik;
        }

        public async void OnTapped(object sender, EventArgs args)
        {
            if (this.AcquireTapLock())
           {
                if (_kasten != null)
                {
                    if (_clickable)
                    {
                        // A box with zero questions does nothing on tap.
                        if (_kasten.AnzahlFragen > 0)
                        {
                            UserDialogs.Instance.ShowLoading(AppResources.LadeFragen);
           
                            // Fragen must be loaded before both the detail and the master page are
                            // initialized from it.
                            await _kasten.LoadFragenAsync();
                            var lernenPage = new LernenMasterDetailPage();
                            lernenPage.InitDetailPageWithFragen(_kasten.Fragen);
                            lernenPage.InitMasterPageWithFragen(_kasten.Fragen);
                            await Navigation.PushModalAsync(lernenPage);
                            UserDialogs.Instance.HideLoading();
                        }
                    }
                }
                else if (_statistik != null)
                {

                    // Text that matches none of the three resource strings pushes no page.
                    if (_statistik.Text.Equals(AppResources.LernenNachThemen))
                    {
                        UserDialogs.Instance.ShowLoading(AppResources.LadeThemen);
                        var themen = await ThemenGruppenList.GetThemenGruppen("");
                        var statsPage = new LernenNachThemenStatistikXamlPage(themen, null, null);
                        await Navigation.PushAsync(statsPage);
                        UserDialogs.Instance.HideLoading();
                    }
                    else if (_statistik.Text.Equals(AppResources.Lernkartei))
                    {
                        var statsPage = new LernkarteiXamlPage(false);
                        await Navigation.PushAsync(statsPage);
                    }
                    else if (_statistik.Text.Equals(AppResources.Pruefung))
                    {
                        UserDialogs.Instance.ShowLoading(AppResources.LadeSimulationen);
                        var simul = await DBController.GetSimulationenAsync();
                        var statsPage = new PruefungssimulationUebersichtXamlPage(simul);
                        await Navigation.PushAsync(statsPage);
                        UserDialogs.Instance.HideLoading();
                    }
                }
                
               // Reached on every path inside the lock, but only after any awaited loading and
               // navigation have finished.
               this.ReleaseTapLock();
           }
        }

        public string ViewBackgroundColor
        {
            // Write-only, and the value must be a hex color string that Color.FromHex accepts.
            set { frame.BackgroundColor = Color.FromHex(value); }
        }
    }
}
