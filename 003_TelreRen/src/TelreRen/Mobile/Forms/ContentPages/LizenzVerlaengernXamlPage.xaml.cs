/*
 * Lets the user renew a licence by entering a code, with the layout mirrored when the pupil's
 * language is "AR". A tap takes a tap lock and shows a loading indicator while the trimmed code is
 * sent for renewal. A status of "OK" shows a success message, waits, then syncs using that result.
 * Any other status becomes a SyncronisationException whose localized message and title are shown
 * as an alert.
 */
using TelreRen.Mobile.Forms.Helpers;
using Acr.UserDialogs;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TelreRen.Mobile.Forms.ContentPages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LizenzVerlaengernXamlPage : ContentPage, ITapLock
    {
        public TapLockVars TapLockVars { get; set; }
        public LizenzVerlaengernXamlPage()
        {
            InitializeComponent();
            // Runs after InitializeComponent, so the style entries from the XAML exist to be
            // copied; "AR" gets the right-aligned grid and entry styles.
            if (Schueler.Instance.Sprache.Equals("AR"))
            {
                Resources["languageleftStyle"] = Resources["GridRightStyle"];
                Resources["EntryStyle"] = Resources["entrytextright"];
            }
            else
            {
                Resources["languageleftStyle"] = Resources["GridLeftStyle"];
                Resources["EntryStyle"] = Resources["entrytextleft"];
            }
        }

        public async void OnUeberpruefenButtonClicked(object sender, EventArgs args)
        {
            // While the lock is held, further taps are ignored, so one renewal runs at a time.
            if (TapLockExtensions.AcquireTapLock(this))
            {
                try
                {
                    UserDialogs.Instance.ShowLoading(Resx.AppResources.Connecting);
                    SyncResult sr = await Sync.RenewLizenz(Lizenzcode.Text.Trim());
                    UserDialogs.Instance.HideLoading();
                    if (sr.Status == "OK")
                    {
                        UserDialogs.Instance.ShowSuccess(Resx.AppResources.LizenzRenewed, 2000);
                        // Waits out the two-second success message before the sync starts.
                        await System.Threading.Tasks.Task.Delay(2000);
                        await Sync.SyncNow(sr);
                    }
                    else
                        throw new SyncronisationException(sr);
                }
                catch (SyncronisationException scex)
                {

                    UserDialogs.Instance.HideLoading();
                    UserDialogs.Instance.Alert(L10n.Localize(scex.syncResult.Nachricht), L10n.Localize(scex.syncResult.Title), null);
                }
                // Runs after both success and the alert, letting the button be tapped again.
                TapLockExtensions.ReleaseTapLock(this);
            }
        }
    }
}
