/*
 * Runs a two-step password reset. The first button handler checks a license code through
 * Sync.CheckLizenz, keeps the code and the returned user name in fields, and swaps the visible
 * layout from stacklayout1 to stacklayout2. The second handler sends that stored code, with a
 * confirmed new password, to Sync.SetPassword and pops the page on success. The constructor picks
 * mirrored styles from the student's language. Both handlers acquire the tap lock first, so a tap
 * made while one is running returns at once.
 */
using System;
using System.Threading.Tasks;
using Acr.UserDialogs;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using TelreRen.Mobile.Forms.Resx;
using TelreRen.Mobile.Forms.Helpers;
using TelreRen.Mobile.Forms.ContentViews;

namespace TelreRen.Mobile.Forms.ContentPages {

    [XamlCompilation(XamlCompilationOptions.Compile)]

    public partial class PasswortVergessenXamlPage : ContentPage, ITapLock
    {
        public TapLockVars TapLockVars { get; set; }

        /// <summary>
        /// The license handler sets lizenzcode before its check runs, so it keeps the code even
        /// when the check fails; the password handler sends whatever value it holds at that moment.
        /// </summary>
        private String benutzername = "", lizenzcode= "";

        public PasswortVergessenXamlPage()
        {
            this.InitializeComponent();

            // Only the exact value "AR" selects right-to-left. Null, empty or any other language
            // takes the else branch, where the left and right grid styles swap back.
            if (!String.IsNullOrEmpty(Schueler.Instance.Sprache) && Schueler.Instance.Sprache.Equals("AR"))
            {
                Resources["languageStyle"] = Resources["rtlStyle"];
                Resources["languagerightStyle"] = Resources["GridLeftStyle"];
                Resources["languageleftStyle"] = Resources["GridRightStyle"];
                Resources["EntryStyle"] = Resources["entrytextright"];
            }
            else
            {
                Resources["languageStyle"] = Resources["ltrStyle"];
                Resources["languagerightStyle"] = Resources["GridRightStyle"];
                Resources["languageleftStyle"] = Resources["GridLeftStyle"];
                Resources["EntryStyle"] = Resources["entrytextleft"];
            }
        }
        public async void OnNeuesPasswortButtonClicked(object sender, EventArgs args)
        {
            if (!this.AcquireTapLock())
                return;

            UserDialogs.Instance.ShowLoading(AppResources.Connecting);

            String P1 = passwort1view.InputText;
            String P2 = passwort2view.InputText;

            // Both entries must be non-blank and ordinally equal. For example, "abc" and "abc "
            // differ, so they get the mismatch alert.
            if (String.IsNullOrEmpty(P1) || String.IsNullOrWhiteSpace(P1) || String.IsNullOrEmpty(P2) || String.IsNullOrWhiteSpace(P2) || !P1.Equals(P2))
            {
                UserDialogs.Instance.HideLoading();
                UserDialogs.Instance.Alert(L10n.Localize("PasswordMismatch2"), null, null);
                // Waiting before releasing the lock keeps taps ignored for 2000 ms while the alert
                // is shown.
                await Task.Delay(2000);
                this.ReleaseTapLock();
                return;
            }
            SyncResult syncResult = await TelreRen.Mobile.Forms.Helpers.Sync.SetPassword(lizenzcode, P1);
            UserDialogs.Instance.HideLoading();

            if (syncResult.Status == "OK")
            {
                UserDialogs.Instance.ShowSuccess(AppResources.SyncSuccess, 2000);
                // The page closes only when Status is exactly "OK"; any other status shows the
                // localized Title and stays on the page.
                await Navigation.PopAsync();
            }
            else
            {
                UserDialogs.Instance.Alert(L10n.Localize(syncResult.Title), null, null);
                await Task.Delay(2000);
            }
            this.ReleaseTapLock();
        }

        public async void OnPasswortVergessenButtonClicked (object sender, EventArgs args){

            if (!this.AcquireTapLock())
                return;

            lizenzcode = lizenzview.Text;

            UserDialogs.Instance.ShowLoading(AppResources.Connecting);
            SyncResult syncResult = await TelreRen.Mobile.Forms.Helpers.Sync.CheckLizenz(lizenzcode);
            UserDialogs.Instance.HideLoading();

            if (syncResult.Status == "OK") { 

                // On success, Nachricht carries the user name, which the second step displays
                // beside the code.
                benutzername = syncResult.Nachricht;

                lizenzcodeview.RightText = lizenzcode;
                nutzernameview.RightText = benutzername;
                stacklayout1.IsVisible = false;
                stacklayout2.IsVisible = true;

                UserDialogs.Instance.ShowSuccess(AppResources.SyncSuccess, 2000);

            }
            else
            {
                // On failure, Nachricht is shown as the message text and Title is localized as the
                // heading.
                UserDialogs.Instance.Alert(syncResult.Nachricht, L10n.Localize(syncResult.Title), null);
                await Task.Delay(2000);
            }
            this.ReleaseTapLock();
        }
    }
}
