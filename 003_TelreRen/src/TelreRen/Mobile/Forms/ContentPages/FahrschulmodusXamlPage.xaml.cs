/*
 * Lets the user register or unregister this device for Fahrschulmodus. The page title shows the
 * stored device name. The submit button sends the user name, password, current mode flag and Guid
 * to Sync.RegisterFahrschulmodus. The reply's Status decides whether the stored settings are
 * filled in, cleared, or left unchanged with an alert. A tap lock stops repeated taps from
 * starting overlapping requests.
 */
using System.Threading.Tasks;

using Acr.UserDialogs;

using TelreRen.Mobile.Forms.Helpers;
using TelreRen.Mobile.Forms.Resx;

using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Xamarin.Forms.Xaml;

namespace TelreRen.Mobile.Forms.ContentPages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FahrschulmodusXamlPage : ContentPage, ITapLock
    {
        public TapLockVars TapLockVars { get; set; }

        public FahrschulmodusXamlPage()
        {
            InitializeComponent();

            var geraetename = Settings.Instance.FahrschulmodusName;
            // An empty stored name is shown as an unregistered device.
            if (geraetename.Length == 0)
            {
                geraetenameview.Title = "Gerät nicht registriert";
            }
            else
            {
                geraetenameview.Title = geraetename + " ist im Fahrschulmodus";
            }
        }

        public async void OnAbschickenButtonClicked(object sender, System.EventArgs args)
        {
            // Returns early while an earlier submission still holds the lock, which is released
            // only at the end of this method.
            if (!this.AcquireTapLock())
            {
                return;
            }

            UserDialogs.Instance.ShowLoading(AppResources.Connecting);
            var res = await Sync.RegisterFahrschulmodus(Nutzername.Text, passwortview.Text, Settings.Instance.Fahrschulmodus, Settings.Instance.FahrschulmodusGuid);
            UserDialogs.Instance.HideLoading();

            if (res.Status == "OK")
            {
                Settings.Instance.Fahrschulmodus = true;
                Settings.Instance.FahrschulmodusGuid = res.FahrschulmodusGuid;
                Settings.Instance.FahrschulmodusName = res.FahrschulmodusName;
                geraetenameview.Title = Settings.Instance.FahrschulmodusName;
                UserDialogs.Instance.ShowSuccess(res.Nachricht, 2000);

                await Navigation.PopAsync();
            }
            else if (res.Status == "Gerät abgemeldet")
            {
                // This reply means the device was signed off, so the settings are reset to the
                // empty name that the constructor treats as unregistered.
                Settings.Instance.Fahrschulmodus = false;
                Settings.Instance.FahrschulmodusGuid = "";
                Settings.Instance.FahrschulmodusName = "";
                geraetenameview.Title = "Gerät nicht registriert";
                UserDialogs.Instance.ShowSuccess(res.Status, 2000);

                await Navigation.PopAsync();
            }
            else
            {
                UserDialogs.Instance.Alert(res.Title);
                // Keeps the lock two more seconds after the alert, the same time the success
                // toasts are shown.
                await Task.Delay(2000);
            }

            this.ReleaseTapLock();
        }
    }
}
