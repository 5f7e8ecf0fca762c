/*
 * Drives the registration screen. A licence code is first checked against the server, which
 * reveals the driving-school code fields and enables the register button. Registration then
 * validates the form, creates the pupil account, registers this device with a hashed password and
 * runs a first synchronisation. Each async handler proceeds only when AcquireTapLock returns true
 * and calls ReleaseTapLock at its end, so taps during an await are ignored. Local and remote
 * failures both travel as a SyncronisationException carrying a SyncResult, whose Title and
 * Nachricht are shown once loading is hidden and Settings.Instance.isSleeping has cleared.
 */
using System;
using System.Threading.Tasks;
using System.Xml.Serialization;
using System.Net.Http;
using Acr.UserDialogs;
using Newtonsoft.Json;
using PCLStorage;
using TelreRen.Mobile.Forms.Helpers;
using TelreRen.Mobile.Forms.Extensions;
using TelreRen.Mobile.Forms.Resx;
using Plugin.StoreReview;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;


namespace TelreRen.Mobile.Forms.ContentPages
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class RegistrierenXamlPage : ContentPage, ITapLock
	{
        /// <summary>
        /// Use this class to decet if current object 
        /// is busy or not while working in async thread
        /// </summary>
        public TapLockVars TapLockVars { get; set; }

        /// <summary>
        /// Creates the XAML-declared controls, such as Lizenzcode, Fahrschulcode and
        /// RegisterButton, that the handlers below read and toggle.
        /// </summary>
        public RegistrierenXamlPage()
		{
			InitializeComponent ();
        }

        private void OnHamburgerMenuTapped(object sender, EventArgs args)
        {
            // The action sheet is shown without awaiting, so this handler returns before the user
            // picks an entry and takes no tap lock.
            var config = new Acr.UserDialogs.ActionSheetConfig();
            config.SetTitle("Einstellungen");
            config.Add("Fahrschulmodus", () =>
            {
                var fahrSchulmodusXamlPage = new FahrschulmodusXamlPage();
                // The page is pushed from inside the sheet's callback, after the user picks the
                // entry; Abbrechen only closes the sheet.
                this.Navigation.PushAsync(fahrSchulmodusXamlPage);
            });
            config.Add("Abbrechen", () => { });
            UserDialogs.Instance.ActionSheet(config);


        }

        /// <summary>
        /// Fires up AGB page - needs to be lock with ITapLock extension
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="args"></param>
        public async void OnAGBButtonClicked(object sender, EventArgs args)
        {
            // The lock is released only after PushAsync completes, so a second tap during the
            // transition does not push the page twice.
            if (this.AcquireTapLock())
            {
                var datenschutzbestimmungenXamlPage = new DatenschutzbestimmungenXamlPage();
                await Navigation.PushAsync(datenschutzbestimmungenXamlPage);
                this.ReleaseTapLock();
            }
        }
         
        /// <summary>
        /// Checks the licence code with the server. On success it shows the driving-school code
        /// section, pre-fills it when the server sent a code, and enables registration.
        /// </summary>
        public async void OnPruefenButtonClicked(object sender, EventArgs args)
        {
            if (this.AcquireTapLock())
            {
                try
                {
                    // Input-Check
                    var licenceKey = this.Lizenzcode.Text.Trim();

                    SyncResult sr = null;

                    // Prüfe den Lizenzcode
                    UserDialogs.Instance.ShowLoading(AppResources.Connecting);
                    // Any Status other than exactly "OK" becomes an exception, so the catch block
                    // shows the server's own Title and Nachricht.
                    sr = await Sync.PruefeLizenzcode(licenceKey);


                    if (!sr.Status.Equals("OK"))
                    {
                        throw new SyncronisationException(sr);
                    }

                    FahrschulCodeLayout.IsVisible = true;
                    FahrschulCodeLayoutHinweis.IsVisible = true;

                    // An empty FahrschulCode from the server leaves whatever the user already
                    // typed in the field.
                    if (!string.IsNullOrEmpty(sr.FahrschulCode)) 
                    { 
                        this.Fahrschulcode.Text = sr.FahrschulCode; 
                    }

                    // Registrierungsbutton aktivieren
                    RegisterButton.IsEnabled = true;

                    UserDialogs.Instance.HideLoading();
                }
                catch (SyncronisationException se)
                {
                    // The throw skipped the HideLoading in the try block, so the overlay is closed
                    // here before the alert.
                    UserDialogs.Instance.HideLoading();

                    // Polls every 100 ms until isSleeping is false, so the alert only appears once
                    // that flag clears; the tap lock stays taken while waiting.
                    while (Settings.Instance.isSleeping)
                    {
                        await Task.Delay(100);
                    }

                    await UserDialogs.Instance.AlertAsync(se.syncResult.Nachricht, se.syncResult.Title, null, null);
                }
                // Reached after success and after a handled SyncronisationException. The lock
                // belongs to the page, so every handler that acquires it is blocked until this
                // runs.
                this.ReleaseTapLock();
            }
        }

        /// <summary>
        /// Runs local checks in a fixed order and stops at the first failure, so one message
        /// appears at a time: consent, email present, email length, password length, names,
        /// password match. Server calls start only after all pass.
        /// </summary>
        public async void OnRegisterButtonClicked(object sender, EventArgs args)
        {
            if (this.AcquireTapLock())
            {
                // Registrierung durchführen
                try
                {
                    // Input-Check
                    var email = this.Nutzername.Text.Trim();
                    var pw = this.Passwort.Text.Trim();
                    var pw2 = this.PasswortRepeat.Text.Trim();
                    var vorname = this.Vorname.Text.Trim();
                    var nachname = this.Nachname.Text.Trim();
                    var licenceKey = this.Lizenzcode.Text.Trim();
                    

                    var fahrschulcode = this.Fahrschulcode.Text.Trim();

                    // Sind die Datenschutzbestimmungen akzeptiert?
                    if (!AGBSwitch.IsToggled)
                    {
                        // Local failures reuse SyncResult with Status "Fehler" so the same catch
                        // block displays them.
                        throw new SyncronisationException(new SyncResult()
                        {
                            Status = "Fehler",
                            Title = AppResources.Datenschutzbestimmungen,
                            Nachricht = AppResources.AcceptDS
                        });
                    }

                    if (string.IsNullOrEmpty(email) || string.IsNullOrWhiteSpace(email))
                    {
                        throw new SyncronisationException(new SyncResult()
                        {
                            Status = "Fehler",
                            Title = AppResources.MissingEmail1,
                            Nachricht = AppResources.MissingEmail2
                        });
                    }

                    if (email.Length < 6)
                    {
                        throw new SyncronisationException(new SyncResult()
                        {
                            Status = "Fehler",
                            Title = AppResources.UsernameToShort1,
                            Nachricht = AppResources.UsernameToShort2
                        });
                    }

                    // A 6-character password passes here; whether it equals the repeat is checked
                    // later, after the name check.
                    if (pw.Length < 6)
                        {
                        throw new SyncronisationException(new SyncResult()
                        {
                            Status = "Fehler",
                            Title = AppResources.PasswortToShort1,
                            Nachricht = AppResources.PasswortToShort2

                        });
                    }

                if (string.IsNullOrEmpty(nachname) || string.IsNullOrWhiteSpace(nachname) ||
                    string.IsNullOrEmpty(vorname) || string.IsNullOrWhiteSpace(vorname))
                    {
                        throw new SyncronisationException(new SyncResult()
                        {
                            Status = "Fehler",
                            Title = AppResources.MissingName1,
                            Nachricht = AppResources.MissingName2
                        });
                    }

                // Both values are trimmed before this comparison, which is ordinal and
                // case-sensitive, so "Abcdef" and "abcdef" count as a mismatch.
                if (string.IsNullOrEmpty(pw) || string.IsNullOrWhiteSpace(pw) || 
                    string.IsNullOrEmpty(pw2) || string.IsNullOrWhiteSpace(pw2) || !pw.Equals(pw2))
                    {
                        throw new SyncronisationException(new SyncResult()
                        {
                            Status = "Fehler",
                            Title = AppResources.PasswordMismatch1,
                            Nachricht = AppResources.PasswordMismatch2
                        });
                    }


                    SyncResult sr;

                    // Prüfe ggf. den Fahrschulcode

                    if (!string.IsNullOrEmpty(fahrschulcode))
                    {
                        // Checked synchronously and before the loading overlay appears. An unknown
                        // code aborts before any account is created.
                        sr = Sync.CheckFahrschulcode(fahrschulcode);
                        if(!sr.Status.Equals("OK")) throw new SyncronisationException(sr);
                    }
              
        // Erstelle Nutzer
        UserDialogs.Instance.ShowLoading(AppResources.Connecting);
                    // Sends the licence key entered earlier and the school code, which may be
                    // empty, together with the account data.
                    sr = await Sync.RegisterSchueler(email, vorname, nachname, pw, licenceKey, fahrschulcode);
                    if (!sr.Status.Equals("OK")) throw new SyncronisationException(sr);

        // Melde Device an
        var pwHash = DBController.GetMD5Hash(email.ToLower() + "_fenvizag" + pw);
                    var serial = "blub";
                    // The current Fahrschulmodus settings from Settings.Instance are sent along
                    // with the device registration.
                    var uitmodus = Settings.Instance.Fahrschulmodus;
                    var uitmodusguid = Settings.Instance.FahrschulmodusGuid;
                    sr = await Sync.RegisterDevice(email, pwHash, serial,uitmodus,uitmodusguid);
                    // Hidden before the status check, so the overlay is already gone when a
                    // failing result is thrown.
                    UserDialogs.Instance.HideLoading();
                    if (!sr.Status.Equals("OK")) throw new SyncronisationException(sr);

                    // Synchronisation
                    await Sync.SyncNow(sr);
                    
  
                    // The success message stays for 2000 ms.
                    UserDialogs.Instance.ShowSuccess(AppResources.LizenzRegistriert2, 2000);

                    while (Settings.Instance.isSleeping)
                    {
                        await Task.Delay(100);
                    }



                    // Wenn man noch keiner Fahrschule zugeordnet ist, fragen ob das
                    // nicht vielleicht doch gewünscht ist
                    if (Schueler.Instance.Fahrschule == null || Schueler.Instance.Fahrschule == "")
                    { 
                        if(sr.Status.Equals("OK"))
                        {
                            var wollenSieSich = L10n.Localize("FahrschulcodeAsk");

                            var zuordnen = await UserDialogs.Instance.ConfirmAsync(wollenSieSich, "", AppResources.Yes, AppResources.No);


                            if (zuordnen)
                            {
                                // This page is removed before the assignment page is pushed, so
                                // going back from there skips the registration form.
                                Navigation.RemovePage(this);

                                FahrschulzuordnungXamlPage fahrschulzuordnungXamlPage = new FahrschulzuordnungXamlPage();
                                await Navigation.PushAsync(fahrschulzuordnungXamlPage);
                            }
                            else
                            {
                                await Navigation.PopAsync();
                            }
                        }
                    }
                    else
                    {
                        // A pupil who already has a Fahrschule after sync simply returns to the
                        // previous page.
                        await Navigation.PopAsync();
                    }
                }
                catch (SyncronisationException se)
                {
                    // Reached both for local validation failures and for server failures raised
                    // after ShowLoading.
                    UserDialogs.Instance.HideLoading();

                    while (Settings.Instance.isSleeping)
                    {
                        await Task.Delay(100);
                    }                   
                    
                    await UserDialogs.Instance.AlertAsync(se.syncResult.Nachricht, se.syncResult.Title, null, null);
                }
                // Also runs on the success path, after the navigation away from this page has
                // finished.
                this.ReleaseTapLock();
            }
        }


    }
}
