/*
 * Tabbed page for choosing Klasse entries from the ersterwerb and erweiterung lists. While the
 * page is visible, it relays "KlasseChanged" messages from KlassenView to the current tab's class
 * list. Saving writes the student's Modus and selected classes to the local database and clears
 * the other tab's selections. When a connection is available, it then syncs settings and checks
 * for new files.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Acr.UserDialogs;
using TelreRen.Mobile.Forms.ContentViews;
using TelreRen.Mobile.Forms.Helpers;
using TelreRen.Mobile.Forms.Resx;
using Plugin.Connectivity;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TelreRen.Mobile.Forms.ContentPages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class KlassenauswahlXamlPage : TabbedPage, ITapLock
    {
        /// <summary>
        /// Both lists are kept so that saving on one tab can clear the selections of the other.
        /// </summary>
        List<Klasse> ersterwerbKlassen;
        List<Klasse> erweiterungKlassen;
        
        public TapLockVars TapLockVars { get; set; }


        public KlassenauswahlXamlPage(List<Klasse> ersterwerb, List<Klasse> erweiterung)
        {
            InitializeComponent();
            // Users who may not change classes get the info text on the button, and clicking it
            // then shows a restriction alert instead of saving.
            if (Schueler.Instance.DarfKlasseWechseln)
            {
                SpeichernButton.Text = AppResources.Speichern;
            }
            else
            {
                SpeichernButton.Text = AppResources.InfoButtonText;
            }
            
            var ersterKlassen = ersterwerb;
            var erweiterungsKlassen = erweiterung;
            
            ersterwerbKlassen = ersterKlassen;
            erweiterungKlassen = erweiterungsKlassen;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Paired with the Unsubscribe in OnDisappearing, so repeated appearances don't stack
            // handlers. The handler expects the current tab to be a KlassenListeXamlPage.
            MessagingCenter.Subscribe<KlassenView>(this, "KlasseChanged", (sender) =>
                                                   {
                                                       (CurrentPage as KlassenListeXamlPage).klassen.ToggleKlassen();
                                                   });
        }
        
        async void OnSpeichernClicked(object sencer, EventArgs args)
        {      
            if (this.AcquireTapLock())
            {
                if (Schueler.Instance.DarfKlasseWechseln)
                {
                    UserDialogs.Instance.ShowLoading(AppResources.SaveSettings);
                    KlassenListeXamlPage klassen = CurrentPage as KlassenListeXamlPage;
                    // Nothing is saved when no class is selected; the loading indicator is just
                    // hidden again.
                    if (klassen.klassen.FindAll(k => k.Selected).Count > 0)
                    {
                        // Modus records which list was saved: 0 for the ersterwerb tab, 1 for any
                        // other tab.
                        if (klassen.ersterwerb)
                        {
                            Schueler.Instance.Modus = 0;
                        }
                        else
                        {
                            Schueler.Instance.Modus = 1;
                        }
                        // The student row, the student's selected classes and the theme table are
                        // updated one after another, each awaited before the next starts.
                        await DBController.UpdateSchueler(Schueler.Instance);
                        await DBController.UpdateSelectedClasses(klassen.klassen, Schueler.Instance.ID);
                        await DBController.UpdateThemenTabelle();
                        // Saving ersterwerb resets every erweiterung class, and vice versa, so
                        // only the saved tab keeps selections in memory.
                        if (klassen.ersterwerb)
                        {
                            UntoggleAlleKlassen(erweiterungKlassen);
                        }
                        else
                        {
                            UntoggleAlleKlassen(ersterwerbKlassen);
                        }
        
                        UserDialogs.Instance.HideLoading();
                        // When offline, the save stays local, and both the settings sync and the
                        // file check are skipped.
                        if (CrossConnectivity.Current.IsConnected)
                        {
                            await Sync.SyncSettings();                        
                            UserDialogs.Instance.HideLoading();
                            await CheckForNewFiles();
        
                        }
        
                    }
                    else
                    {
                        UserDialogs.Instance.HideLoading();
                    }
                }
                else
                {
                    UserDialogs.Instance.HideLoading();
                    await DisplayAlert(AppResources.LizenzRestricted, AppResources.ClassResctricted, "Ok");
                }
                this.ReleaseTapLock();
            }
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            MessagingCenter.Unsubscribe<KlassenView>(this, "KlasseChanged");
        }

        void UntoggleAlleKlassen(List<Klasse> klassen)
        {
            foreach(var klasse in klassen)
            {
                // Each class goes back to selectable and unselected, whatever state it had.
                klasse.IsSelectable = true;
                klasse.Selected = false;
            }
        }
        
        private async Task CheckForNewFiles()
        {
            var downloadHelper = new DownloadHelper();             
            try
            {                
                await downloadHelper.CheckForNewFiles();
            }
            catch(SyncronisationException e)
            {
                UserDialogs.Instance.HideLoading();                
                UserDialogs.Instance.Alert(L10n.Localize(e.syncResult.Nachricht),L10n.Localize(e.syncResult.Title));
            }
        }
    }
}
