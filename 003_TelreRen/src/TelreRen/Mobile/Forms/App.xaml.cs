/*
 * Application entry object that sets the language, builds the navigation stack rooted at the main
 * menu page, and wires the app lifecycle hooks. The constructor applies the stored language before
 * any page is created, so resources resolve in that culture. It then registers a Popped handler
 * that releases page subscriptions and, after the exam details page closes, may start background
 * syncs and a store review prompt. CustomOnStart and the sleep and resume overrides keep flags on
 * the shared Settings instance in step with the app's state, and a 'LanguageChanged' message from
 * Schueler re-applies the locale.
 */
using TelreRen.Mobile.Forms.ContentPages;
using TelreRen.Mobile.Forms.Helpers;
using TelreRen.Mobile.Forms.Resx;
using Plugin.Connectivity;
using Plugin.StoreReview;
using System;
using System.Reflection;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;
using Plugin.StoreReview.Abstractions;
using System.Globalization;

namespace TelreRen.Mobile.Forms
{
    public partial class App : Application
    {
        public NavigationPage navigationpage;
        public HauptmenuXamlPage hauptmenupage;
        protected string AndroidAppId = "<android-app-id>";
        protected string iOSAppId = "<ios-app-id>";

        public App()
        {
            InitializeComponent();
            // Writes each embedded resource name to the debug output; this has no other effect.
            var assembly = typeof(App).GetTypeInfo().Assembly;
            foreach (var res in assembly.GetManifestResourceNames())
                System.Diagnostics.Debug.WriteLine("found resource: " + res);
            // Applies the language stored for the Schueler instance, lets L10n refresh, and sets
            // AppResources.Culture from the platform's current locale so resource lookups follow
            // it.
            ILocale sd = DependencyService.Get<ILocale>();
            sd.SetLocale(Schueler.Instance.GetLang());
            L10n.SetLocale();
            AppResources.Culture = new CultureInfo(DependencyService.Get<ILocale>().GetCurrent());

            hauptmenupage = new HauptmenuXamlPage();

            NavigationPage.SetHasNavigationBar(hauptmenupage, false);
            navigationpage = new NavigationPage(hauptmenupage);
            // Runs after any page leaves the stack. Pages are matched by exact type, so a subclass
            // of one of these pages would not be unsubscribed.
            navigationpage.Popped += async (sender, e) =>
            {
                if (e.Page.GetType().Equals(typeof(EinstellungenXamlPage)))
                {
                    ((EinstellungenXamlPage)e.Page).Unsubscribe();
                }
                if (e.Page.GetType().Equals(typeof(LernkarteiXamlPage)))
                {
                    ((LernkarteiXamlPage)e.Page).Unsubscribe();
                }
                if (e.Page.GetType().Equals(typeof(LernenNachThemenXamlPage)))
                {
                    ((LernenNachThemenXamlPage)e.Page).Unsubscribe();
                }
                if (e.Page.GetType().Equals(typeof(FragenFilterXamlPage)))
                {
                    ((FragenFilterXamlPage)e.Page).Unsubscribe();
                }
                if (e.Page.GetType().Equals(typeof(PruefungssimulationDetailsXamlPage)))
                {
                    // The details page sets these flags. The syncs start without being awaited,
                    // and the review prompt appears only when both requestReviewAfterPop and
                    // retBest are true.
                    if (((PruefungssimulationDetailsXamlPage)e.Page).syncAfterPop)
                    {
                        Helpers.Sync.SyncPruefungenAutomatisch();
                        Helpers.Sync.SyncBogenAutomatisch();
                    }

                    if (((PruefungssimulationDetailsXamlPage)e.Page).requestReviewAfterPop)
                        if (((PruefungssimulationDetailsXamlPage)e.Page).retBest)

                            await CrossStoreReview.Current.RequestReview(false);
                    }
                
            };

            // Runs before MainPage is assigned, so the Settings flags and the language
            // subscription are in place when the first page appears.
            CustomOnStart();
            CrossConnectivity.Current.ConnectivityChanged += (sender, args) =>
            {
            };

            MainPage = navigationpage;
        }


        /// <summary>
        /// Marks the app as started and not sleeping, and subscribes to language changes for the
        /// lifetime of the App object.
        /// </summary>
        protected void CustomOnStart()
        {
            Settings.Instance.started = true;
            Settings.Instance.isSleeping = false;
            Settings.Instance.ShowNewKatalogAvailable = true;
            MessagingCenter.Subscribe<Schueler>(this, "LanguageChanged", async (sender) =>
            {
                ILocale sd = DependencyService.Get<ILocale>();
                sd.SetLocale(Schueler.Instance.GetLang());
                // Waits 100 ms between setting the platform locale and reading it back through
                // L10n and GetCurrent.
                await Task.Delay(100);
                L10n.SetLocale();
                AppResources.Culture = new CultureInfo(DependencyService.Get<ILocale>().GetCurrent());
                // Re-broadcasts with App as sender after the culture is updated, then refreshes
                // the themes table.
                MessagingCenter.Send<App>(this, "LanguageChanged");
                await DBController.UpdateThemenTabelle();
            });
        }

        protected override void OnStart()
        {
            // Handle when your app starts
            base.OnStart();
        }

        /// <summary>
        /// Clears started and resumed and sets isSleeping, so code that reads Settings can tell
        /// that the app is in the background.
        /// </summary>
        protected override void OnSleep()
        {
            // Handle when your app sleeps
            Settings.Instance.started = false;
            Settings.Instance.resumed = false;
            Settings.Instance.isSleeping = true;
        }

        /// <summary>
        /// Because this is async void, the 10 ms delay means the flags change after OnResume has
        /// already returned to the platform.
        /// </summary>
        protected override async void OnResume()
        {
            base.OnResume();
            await Task.Delay(10);
            // Handle when your app resumes
            Settings.Instance.isSleeping = false;
            Settings.Instance.started = false;
            // resumed becomes true only in Fahrschulmodus; otherwise it keeps the false value set
            // by OnSleep.
            if (Settings.Instance.Fahrschulmodus)
            {
                Settings.Instance.resumed = true;
            }
           
        }


        /// <summary>
        /// Only hosts ending in the given domain, compared case-insensitively, are logged; every
        /// other link is ignored, and no navigation happens either way.
        /// </summary>
        protected override void OnAppLinkRequestReceived(Uri uri)
        {
            if (uri.Host.EndsWith("apphost.example", StringComparison.OrdinalIgnoreCase))
            {
                System.Diagnostics.Debug.WriteLine("App open link " + uri.Host);
            }
        }
    }


}
