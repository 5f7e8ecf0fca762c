using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using TelreRen.Mobile.Forms.Resx;
using System.Net.Http;
using Newtonsoft.Json;
using Acr.UserDialogs;
using TelreRen.Mobile.Forms.Helpers;
using FFImageLoading.Forms;
using FFImageLoading;

namespace TelreRen.Mobile.Forms.ContentPages
{
    public partial class DownloadXamlPage : ContentPage
	{
        /// <summary>
        /// One helper per page instance, reused for every sync button press.
        /// </summary>
        DownloadHelper dh;
		public DownloadXamlPage ()
		{
			// Must run first so the controls declared in XAML exist before anything else touches
			// the page.
			InitializeComponent ();

            // Helper-Klasse instanzieren
            dh = new DownloadHelper();
        }

        // Event-Handler für den löschen Button
        async public void OnRemoveImagesButtonClicked(object sender, EventArgs args)
        {
            // Zeige Infos zu den gelöschten Dokumenten
            using (UserDialogs.Instance.Loading(AppResources.DeletingImages))
            {
                // Lösche Dateien aus dem Dateisystem
                await FileHelper.CleanUpFolder("Bilder");
                // Lösche Dateien aus der Datenbank
                await DBController.RemoveFilesFromDB(await DBController.GetFileList("Bilder"));
            }

            // Zeige Erfolgsmeldung
            UserDialogs.Instance.ShowSuccess(AppResources.ImagesRemoved, 2000);

        }

        // Event-Handler für den löschen Button
        async public void OnRemoveVideosButtonClicked(object sender, EventArgs args)
        {
            // Zeige Infos zu den gelöschten Dokumenten
            using (UserDialogs.Instance.Loading(AppResources.DeletingVideos))
            {
                // Lösche Dateien aus dem Dateisystem
                await FileHelper.CleanUpFolder("Videos");
                // Lösche Dateien aus der Datenbank
                await DBController.RemoveFilesFromDB(await DBController.GetFileList("Videos"));
            }

            // Zeige Erfolgsmeldung
            UserDialogs.Instance.ShowSuccess(AppResources.VideosRemoved, 2000);
        }

        // Event-Handler für den Synchronisations-Button
        async public void OnGetFileListButtonClicked(object sender, EventArgs args)
        {
            // Only SyncronisationException is handled here; any other exception leaves this async
            // void handler and is rethrown on the UI synchronization context.
            try
            {
                // Prüfe auf neue vorhandene Updates
                await dh.CheckForNewFiles();
            }
            catch (SyncronisationException e)
            {
                // Close any loading dialog still open from the aborted sync before the alert
                // appears, so the alert is not left behind a spinner.
                UserDialogs.Instance.HideLoading();
                // Message and title come from the sync result as keys and are localized only at
                // display time.
                UserDialogs.Instance.Alert(L10n.Localize(e.syncResult.Nachricht), L10n.Localize(e.syncResult.Title), null);
            }
            
        }
    }
}
