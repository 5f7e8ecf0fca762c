/*
 * Drives a page where the user logs in, links to a school code, opens license and password pages,
 * and contacts support by email. The constructor picks left-to-right or right-to-left styles from
 * the stored Schueler.Instance.Sprache, binds the page to Schueler.Instance, and subscribes to
 * "LanguageChanged" so OnSpracheChanged can reset the visible texts. Each tap handler runs only
 * after AcquireTapLock returns true and calls ReleaseTapLock when it finishes. Login and code
 * assignment both report a non-OK SyncResult by throwing SyncronisationException, which their
 * catch blocks turn into a localized alert.
 */
using TelreRen.Mobile.Forms.Helpers;
using TelreRen.Mobile.Forms.Resx;
using Plugin.Connectivity;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TelreRen.Mobile.Forms.ContentPages
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class ZugangsdatenPage : ContentPage, Helpers.ITapLock
	{
		public ZugangsdatenPage()
		{

			InitializeComponent();

            // When the stored value is "AR", the right-to-left styles are used and the left and
            // right grid styles are swapped. Any other value, including null or empty, falls back
            // to the left-to-right set.
            if (Schueler.Instance != null && !string.IsNullOrEmpty(Schueler.Instance.Sprache) && Schueler.Instance.Sprache.Equals("AR"))
            {
                Resources["languageGridStyle"] = Resources["GridStyle2"];
                Resources["languageStyle"] = Resources["rtlStyle"];
                Resources["languagerightStyle"] = Resources["GridLeftStyle"];
                Resources["languageleftStyle"] = Resources["GridRightStyle"];
                Resources["EntryStyle"] = Resources["entrytextright"];
            }
            else
            {
                Resources["languageGridStyle"] = Resources["GridStyle0"];
                Resources["languageStyle"] = Resources["ltrStyle"];
                Resources["languagerightStyle"] = Resources["GridRightStyle"];
                Resources["languageleftStyle"] = Resources["GridLeftStyle"];
                Resources["EntryStyle"] = Resources["entrytextleft"];
            }

			// Each "LanguageChanged" message sent by App re-runs OnSpracheChanged, so the labels
			// follow a language switch made while this page is open.
			MessagingCenter.Subscribe<App>(this, "LanguageChanged", (sender) => OnSpracheChanged());
            BindingContext = Schueler.Instance;

            // A Registriert value of 1 shows the stored email as a fixed, non-editable user name.
            // Any other value leaves an empty field the user can type in.
            if (Schueler.Instance.Registriert == 1)
            {
                Nutzername.Text = Schueler.Instance.email;
                Nutzername.IsEnabled = false;
                Nutzername.TextColor = Color.Black;
            }
            else
            {
                Nutzername.Text = "";
                Nutzername.IsEnabled = true;
            }

		}

		
		public Helpers.TapLockVars TapLockVars {get;set;}
		/// <summary>
		/// Builds a prefilled support email. The body holds the user's email, device model,
		/// platform, OS version, idiom and the app version and build, followed by a prompt line for
		/// the user's own text. It is sent only when the messenger reports CanSendEmail; otherwise
		/// the method does nothing and shows no message.
		/// </summary>
		public void sendmail(string subject)
		{
            string version = DependencyService.Get<IAppVersion>().GetVersion();
            int build = DependencyService.Get<IAppVersion>().GetBuild();

			string messagebody = "Benutzer: " + Schueler.Instance.email + "\n";
			messagebody +=
                "Gerät: " + Plugin.DeviceInfo.CrossDeviceInfo.Current.Model + " " +
                            Plugin.DeviceInfo.CrossDeviceInfo.Current.Platform.ToString() + " " +
                            Plugin.DeviceInfo.CrossDeviceInfo.Current.VersionNumber + " " +
                            Device.Idiom.ToString() + "\n";
            // With version "1.4" and build 12, this line reads "Version (2.0): 1.4 (12)".
            messagebody += String.Format("Version (2.0): {0} ({1})", version, build) + "\n";
			messagebody += "Deine Nachricht: ";
            var email = Plugin.Messaging.CrossMessaging.Current.EmailMessenger;
              if (email.CanSendEmail)
              {
				var tocontact = "helpdesk@support.example";
                var emailTask = new Plugin.Messaging.EmailMessageBuilder()
                      .To(tocontact)
                      .Subject(subject)
                      .Body(messagebody)
                      .Build();
                       email.SendEmail(emailTask);
              }
		}

        public async void OnSupportButtonClicked(object sender, EventArgs args)
        {
            if (this.AcquireTapLock())
            {
                // The action sheet is offered only when the user answers Yes to the combined
                // support text.
                if (await DisplayAlert("", AppResources.Support1 + "\n" + AppResources.Support2 + "\n" + AppResources.Support3 + "\n" + AppResources.Support4, AppResources.Yes, AppResources.No))
                {
                    var actions = new Acr.UserDialogs.ActionSheetConfig();

                    actions.SetTitle(AppResources.Support5);
                    // Each option sends the mail with its own fixed German subject line.
                    actions.Add(AppResources.Support6, () => sendmail("Anderes"));
                    actions.Add(AppResources.Support7, () => sendmail("Probleme beim Download der Mediadateien"));
                    actions.Add(AppResources.Support8, () => sendmail("Zugangsdaten vergessen"));
                    actions.Add(AppResources.Support9, () => sendmail("Ändern der Sprache"));
                    actions.Add(AppResources.Support10, () => sendmail("Probleme bei der Anmeldung"));
                    // The sheet is not awaited, so the lock is released below while the sheet is
                    // still open, and the chosen action runs sendmail later.
                    Acr.UserDialogs.UserDialogs.Instance.ActionSheet(actions);
                }
                this.ReleaseTapLock();
            }
        }

        public async void OnLoginButtonClicked(object sender, EventArgs args)
        {
            if (this.AcquireTapLock())
            {
                try
                {
                    // Starts with Status "OK" so JustUpload receives a usable result object. The
                    // variable is then replaced by the RegisterDevice result.
                    Helpers.SyncResult sr = new Helpers.SyncResult() { Status = "OK" };
                    Acr.UserDialogs.UserDialogs.Instance.ShowLoading(AppResources.Connecting);

                    // Uploads pending data first, but only when both the Fahrschulmodus and
                    // resumed settings are true.
                    if (Helpers.Settings.Instance.Fahrschulmodus && Helpers.Settings.Instance.resumed)
                    {
                        await Helpers.Sync.JustUpload(sr);
                    }

                    // A null field counts as empty, and surrounding spaces are trimmed before
                    // hashing.
                    string user = (Nutzername.Text ?? "").Trim();
                    string pass = (Passwort.Text ?? "").Trim();
                    // The user name is lower-cased before it is joined with the fixed string and
                    // the password, so the hash does not depend on the case typed in the user
                    // name. The password keeps its case.
                    string passmd5 = DBController.GetMD5Hash(user.ToLower() + "_salt_placeholder" + pass);
                    string token = "blub";
                    bool fahrschulmodus = Helpers.Settings.Instance.Fahrschulmodus;
                    string fahrschulmodusKennung = Helpers.Settings.Instance.FahrschulmodusGuid;
                    sr = await Helpers.Sync.RegisterDevice(user, passmd5, token, fahrschulmodus, fahrschulmodusKennung);

                    // A non-OK status becomes an exception so the one catch block below handles
                    // every failure the same way.
                    if (!sr.Status.Equals("OK"))
                    {
                        throw new Helpers.SyncronisationException(sr);
                    }

                    else
                    {
                        // The loading indicator is hidden before SyncNow runs.
                        Acr.UserDialogs.UserDialogs.Instance.HideLoading();
                        await Helpers.Sync.SyncNow(sr);
                        // Polls every 100 ms until Settings.Instance.isSleeping turns false before
                        // any dialog or navigation.
                        while (Helpers.Settings.Instance.isSleeping)
                        {
                            await Task.Delay(100);
                        }
                        if (Schueler.Instance.Fahrschule == null || Schueler.Instance.Fahrschule == "")
                        {
                            // SyncNow can change sr, so its status is checked again. If it is no
                            // longer "OK", nothing happens and the page stays open.
                            if (sr.Status.Equals("OK"))
                            {

                                if (await Acr.UserDialogs.UserDialogs.Instance.ConfirmAsync(L10n.Localize("FahrschulcodeAsk"), "", AppResources.Yes, AppResources.No))
                                {
                                    // This page is removed before the assignment page is pushed,
                                    // so going back from that page skips the login form.
                                    Navigation.RemovePage(this);
                                    FahrschulzuordnungXamlPage nextPage = new FahrschulzuordnungXamlPage();
                                    await Navigation.PushAsync(nextPage);
                                }
                                else
                                {
                                    await Navigation.PopAsync();
                                }
                            }
                        }
                        else
                        {
                            await Navigation.PopAsync();
                        }
                    }
                }
                catch (Helpers.SyncronisationException exc)
                {
                    Acr.UserDialogs.UserDialogs.Instance.HideLoading();
                    // Hides any loading indicator still showing, then shows the result's message
                    // and title, both passed through L10n.Localize.
                    Acr.UserDialogs.UserDialogs.Instance.Alert(L10n.Localize(exc.syncResult.Nachricht), L10n.Localize(exc.syncResult.Title), null);
                }
                this.ReleaseTapLock();
            }
        }

		
		public async void OnPasswordButtonClicked(object sender, EventArgs args)
		{
            if (this.AcquireTapLock())
            {
                PasswortVergessenXamlPage nextPage = new PasswortVergessenXamlPage();
                await Navigation.PushAsync(nextPage);
                this.ReleaseTapLock();
            }
		}

        

		
		public async void OnFahrschulcodeButtonClicked(object sender, EventArgs args)
		{
            if (this.AcquireTapLock())
            {
                // An empty code does nothing. The lock is released here because the return skips
                // the release at the end of the method.
                if (string.IsNullOrEmpty(Fahrschulcode.Text) == true)
                {
                    this.ReleaseTapLock();
                    return;
                }
                try
                {
                    Helpers.SyncResult sr = new Helpers.SyncResult() { Status = "OK" };
                    Acr.UserDialogs.UserDialogs.Instance.ShowLoading(AppResources.ValidateFSCode);
                    sr = await Helpers.Sync.ValidateFahrschulcode(Fahrschulcode.Text);
                    Acr.UserDialogs.UserDialogs.Instance.HideLoading();

                    if (sr.Status.Equals("OK"))
                    {
                        while (Helpers.Settings.Instance.isSleeping)
                        {
                            await Task.Delay(100);
                        }

                        // Uses the school name returned by validation as the title of the confirm
                        // dialog. Answering No ends the handler without assigning anything.
                        if (await Acr.UserDialogs.UserDialogs.Instance.ConfirmAsync(AppResources.FSCodeValid, sr.Fahrschulname, AppResources.Yes, AppResources.No))
                        {
                            // Links the student's ID to the entered code. Success shows a
                            // confirmation for 2000 ms, and any other status goes to the alert in
                            // the catch block.
                            sr = await Helpers.Sync.SchuelerZuordnen(Fahrschulcode.Text, Schueler.Instance.ID);
                            if (sr.Status.Equals("OK"))
                            {
                                Acr.UserDialogs.UserDialogs.Instance.ShowSuccess(AppResources.SyncSuccess, 2000);
                            }
                            else
                            {
                                throw new Helpers.SyncronisationException(sr);
                            }

                        }
                    }
                    else
                    {
                        throw new Helpers.SyncronisationException(sr);
                    }
                }
                catch (Helpers.SyncronisationException exc)
                {
                    Acr.UserDialogs.UserDialogs.Instance.HideLoading();
                    Acr.UserDialogs.UserDialogs.Instance.Alert(L10n.Localize(exc.syncResult.Nachricht), L10n.Localize(exc.syncResult.Title), null);
                }
                this.ReleaseTapLock();
            }
		}

		public async void OnLizenzButtonClicked(object sender, EventArgs args)
		{
            // Taps are ignored, and no lock is taken, unless both the email and the stored
            // language value are set.
            if (!string.IsNullOrEmpty(Schueler.Instance.email) && !string.IsNullOrEmpty(Schueler.Instance.Sprache))
            {
                if (this.AcquireTapLock())
                {
                    LizenzVerlaengernXamlPage nextPage = new LizenzVerlaengernXamlPage();
                    await Navigation.PushAsync(nextPage);
                    this.ReleaseTapLock();
                }
            }
		}


		
		/// <summary>
		/// Unlike the login path, this keeps the current page on the stack, so going back returns
		/// here.
		/// </summary>
		public async void OnNeueFahrschulzuordnungButtonClicked(object sender, EventArgs args)
		{
            if (this.AcquireTapLock())
            {
                FahrschulzuordnungXamlPage nextPage = new FahrschulzuordnungXamlPage();
                await Navigation.PushAsync(nextPage);
                this.ReleaseTapLock();
            }
		}

		
        /// <summary>
        /// Re-reads every visible text from AppResources after a language change. Only texts are
        /// reset; the styles chosen in the constructor stay as they were.
        /// </summary>
        void OnSpracheChanged()
        {
            Title = AppResources.Zugangsdaten;
            ZugangsdatenSection.Title = AppResources.Zugangsdaten;
            NutzernameLabel.Text = AppResources.Nutzername;
            Nutzername.Placeholder = AppResources.Nutzername;
            PasswortLabel.Text = AppResources.Passwort;
            LoginButton.Text = AppResources.Login;
            PasswortVergessenButton.Text = AppResources.PasswortVergessen;
            FahrschulcodeSection.Title = AppResources.Fahrschulcode;
            NeuZuordnenButton.Text = AppResources.FahrschulzuordnungNeuButton;
            SupportButton.Text = AppResources.Supportkontaktieren;
            FSZugeordnet.Text = AppResources.FSZugeordnet;
            ZuordnenHilfeLabel.Text = AppResources.ZuordnenHilfe;
            FahrschulcodeLabel.Text = AppResources.Fahrschulcode;
            ZuordnenButton.Text = AppResources.Zuordnen;
            LizenzSection.Title = AppResources.Lizenz;
            GuelttigBisLabel.Text = AppResources.GueltigBis;
            LizenzVerlaengernButton.Text = AppResources.LizenzVerlaengern;

        }

    }
}
