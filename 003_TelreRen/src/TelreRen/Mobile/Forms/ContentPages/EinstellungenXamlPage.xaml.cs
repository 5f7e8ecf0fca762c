/*
 * Code-behind for a settings page whose buttons each open a sub-page or an external link. Every
 * click handler runs its body only when AcquireTapLock returns true and calls ReleaseTapLock at
 * the end, so overlapping taps on one page are filtered through the shared TapLockVars state. The
 * constructor subscribes to the "LanguageChanged" message so that OnSpracheChanged reloads the
 * title and button labels from AppResources. The subscription lasts until Unsubscribe is called.
 * The class-selection handler loads two class lists, filters them and wraps them in a tabbed page.
 */
using Acr.UserDialogs;
using TelreRen.Mobile.Forms.Helpers;
using TelreRen.Mobile.Forms.Resx;
using Plugin.StoreReview;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TelreRen.Mobile.Forms.ContentPages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EinstellungenXamlPage : ContentPage, Helpers.ITapLock
    {
        /// <summary>
        /// Holds the lock state that the AcquireTapLock and ReleaseTapLock helpers read and write
        /// for this page.
        /// </summary>
        public Helpers.TapLockVars TapLockVars { get; set; }

        public EinstellungenXamlPage(bool showKatalogWechsel)
        {
            InitializeComponent();

            // The page itself is the subscriber key, so the Unsubscribe method below removes
            // exactly this registration.
            MessagingCenter.Subscribe<App>(this, "LanguageChanged", (sender) =>
            {
                OnSpracheChanged();
            });
            // The catalog button is shown only when the caller passes true for showKatalogWechsel.
            KatalogauswahlButton.IsVisible = showKatalogWechsel;
        }

        public async void OnKlassenauswahlButtonClicked(object sender, EventArgs args)
        {
            if (this.AcquireTapLock())
            {

                // The loading indicator stays up through both class queries and the navigation
                // push, and is hidden only after PushAsync completes.
                UserDialogs.Instance.ShowLoading(AppResources.LadeKlassen);

                Klasse tempKlasse = new Klasse();
                // Both lists are fetched for the student's current Modus. The same value later
                // selects the starting tab.
                KlassenListe ersterwerbKlassen = await tempKlasse.GetErsterwerbKlassen(Schueler.Instance.Modus);
                KlassenListe erweiterungsKlassen = await tempKlasse.GetErweiterungKlassen(Schueler.Instance.Modus);

                // When HatLizenzAB is set, only classes B, L and names beginning with "A" are
                // kept, and "Mofa" is also kept in the first-acquisition list. For example, "A2"
                // and "Mofa" stay in the first list, while "C" is removed from both.
                if(Schueler.Instance.HatLizenzAB)
                {
                    ersterwerbKlassen.RemoveAll(x => x.Name != "B" && !x.Name.StartsWith("A") && x.Name != "Mofa" && x.Name != "L");
                    erweiterungsKlassen.RemoveAll(x => x.Name != "B" && !x.Name.StartsWith("A") && x.Name != "L");
                }

                // Marks the first list as first acquisition and the second as extension before
                // ToggleKlassen runs on each.
                ersterwerbKlassen.ersterwerb = true;
                erweiterungsKlassen.ersterwerb = false;
                ersterwerbKlassen.ToggleKlassen();
                erweiterungsKlassen.ToggleKlassen();

                KlassenListeXamlPage ersterwerbKlassenPage = new KlassenListeXamlPage(AppResources.Ersterwerb, ersterwerbKlassen);
                KlassenListeXamlPage erweiterungKlassenPage = new KlassenListeXamlPage(AppResources.Erweiterung, erweiterungsKlassen);

                // Tab icons are assigned only on iOS; on other platforms the tab pages have no
                // icon.
                if (Device.RuntimePlatform == "iOS")
                {
                    ersterwerbKlassenPage.Icon = new FileImageSource { File = "icon_ersterwerb.png" };
                    erweiterungKlassenPage.Icon = new FileImageSource { File = "icon_erweiterung.png" };
                }

                KlassenauswahlXamlPage page = new KlassenauswahlXamlPage(ersterwerbKlassen, erweiterungsKlassen);

                page.Children.Add(ersterwerbKlassenPage);
                page.Children.Add(erweiterungKlassenPage);
                // Modus is used directly as the tab index, so 0 opens the Ersterwerb tab and 1
                // opens the Erweiterung tab. Any other value falls outside the two children added
                // above.
                page.CurrentPage = page.Children[Schueler.Instance.Modus];

                await Navigation.PushAsync(page);

                UserDialogs.Instance.HideLoading();

                this.ReleaseTapLock();
            }

            
        }

        public async void OnZugangsdatenButtonClicked(object sender, EventArgs args)
        {
            if (this.AcquireTapLock())
            {

                ZugangsdatenPage page = new ZugangsdatenPage();
                await Navigation.PushAsync(page);

                this.ReleaseTapLock();
            }
        }

        public async void OnImpressumButtonClicked(object sender, EventArgs args)
        {
            if (this.AcquireTapLock())
            {

                ImpressumXamlPage page = new ImpressumXamlPage();
                await Navigation.PushAsync(page);

                this.ReleaseTapLock();
            }
        }

        public async void OnQRCodeButtonClicked(object sender, EventArgs args)
        {
            if (this.AcquireTapLock())
            { 
                QRCodeXamlPage page = new QRCodeXamlPage();
                await Navigation.PushAsync(page);

                this.ReleaseTapLock();
            }
        }

        public async void OnVideoTutorialButtonClicked(object sender, EventArgs args)
        {
            if (this.AcquireTapLock())
            {
                // Opens the link outside the app without pushing a page, so the lock is released
                // right away.
                Device.OpenUri(new Uri("https://www.fahrschulapp.example/video-tutorials"));

                this.ReleaseTapLock();
            }
        }


        public async void OnAppBewertenButtonClicked(object sender, EventArgs args)
        {
            if (this.AcquireTapLock())
            {
                // The two platform checks are independent. On any other platform no review page
                // opens, but the lock is still released.
                if (Device.RuntimePlatform == "iOS")
                {
                    CrossStoreReview.Current.OpenStoreReviewPage("YOUR_APP_STORE_ID");
                }

                if (Device.RuntimePlatform == "Android")
                {
                    CrossStoreReview.Current.OpenStoreReviewPage("YOUR_ANDROID_PACKAGE_NAME");
                }

                this.ReleaseTapLock();
            }
        }

        public async void OnDatenschutzButtonClicked(object sender, EventArgs args)
        {
            if (this.AcquireTapLock())
            {
                Device.OpenUri(new Uri("https://schueler.fahrschulapp.example/Content/Datenschutz"));
                this.ReleaseTapLock();
            }
        }

        public async void OnSprachauswahlButtonClicked(object sender, EventArgs args)
        {
            if (this.AcquireTapLock())
            {
                // Only students allowed to change language get the selection page. Everyone else
                // sees an alert.
                if (Schueler.Instance.DarfSpracheWechseln)
                {
                    SprachauswahlXamlPage page = new SprachauswahlXamlPage();
                    await Navigation.PushAsync(page);
                }
                else
                {
                    // Before showing the alert, the handler polls every 100 ms until
                    // Settings.Instance.isSleeping is false.
                    while (Helpers.Settings.Instance.isSleeping)
                    {
                        await Task.Delay(100);
                    }

                    await UserDialogs.Instance.AlertAsync(AppResources.LanguageRestricted, AppResources.LizenzRestricted);
                }

                this.ReleaseTapLock();
            }
        }

        public async void OnKatalogauswahlButtonClicked(object sender, EventArgs args)
        {
            if (this.AcquireTapLock())
            {
                // The version list is awaited from DBController before the catalog page is built,
                // so a slow query delays the push while the lock is still held.
                KatalogauswahlXamlPage page = new KatalogauswahlXamlPage(await DBController.GetVersionen());
                await Navigation.PushAsync(page);

                this.ReleaseTapLock();
            }
        }

        public async void OnSynchronisationButtonClicked(object sender, EventArgs args)
        {
            if (this.AcquireTapLock())
            {
                SynchronisationXamlPage page = new SynchronisationXamlPage();
                await Navigation.PushAsync(page);

                this.ReleaseTapLock();
            }
        }

        public async void OnFarbauswahlButtonClicked(object sender, EventArgs args)
        {
            if (this.AcquireTapLock())
            { 
                FarbauswahlXamlPage page = new FarbauswahlXamlPage();
                await Navigation.PushAsync(page);

                this.ReleaseTapLock();
            }
        }

        /// <summary>
        /// Removes the "LanguageChanged" subscription made in the constructor. After this call,
        /// OnSpracheChanged no longer runs.
        /// </summary>
        public void Unsubscribe ()
        {
            MessagingCenter.Unsubscribe<App>(this, "LanguageChanged");
        }

        /// <summary>
        /// Reassigns the title and each button label from AppResources, so the visible texts follow
        /// the resource values in effect when the message arrives.
        /// </summary>
        private void OnSpracheChanged ()
        {
            Title = AppResources.Einstellungen;

            KlassenauswahlButton.Text = AppResources.Klassenauswahl;
            SprachauswahlButton.Text = AppResources.Sprachauswahl;
            KatalogauswahlButton.Text = AppResources.Katalogauswahl;
            ZugangsdatenButton.Text = AppResources.Zugangsdaten;
            SynchronisationButton.Text = AppResources.Synchronisation;
            FarbauswahlButton.Text = AppResources.Farbauswahl;
            QRCodeButton.Text = AppResources.QRAnzeigen;
            AppBewertenButton.Text = AppResources.AppBewerten;
            ImpressumButton.Text = AppResources.Impressum;
            DatenschutzButton.Text = AppResources.Datenschutz;
        }
    }
}
