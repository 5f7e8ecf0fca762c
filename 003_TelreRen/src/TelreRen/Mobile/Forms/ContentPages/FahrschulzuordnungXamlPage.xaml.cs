/*
 * Lets the student enter a driving-school code, checks it with the server, asks for confirmation
 * and then assigns the student to that school, returning to the previous page on success. The
 * constructor chooses right-aligned styles for Arabic and left-aligned styles for every other
 * language.
 */
using Acr.UserDialogs;
using TelreRen.Mobile.Forms.Helpers;
using System;
using Xamarin.Forms;

namespace TelreRen.Mobile.Forms.ContentPages
{
	public partial class FahrschulzuordnungXamlPage : ContentPage, ITapLock
	{
		public TapLockVars TapLockVars { get; set; }

		public FahrschulzuordnungXamlPage ()
		{
			InitializeComponent();
			// The style resource keys are repointed, so any element bound to them follows the
			// chosen alignment; a missing student or empty language falls to the left-aligned
			// branch.
			if(Schueler.Instance != null && !string.IsNullOrEmpty(Schueler.Instance.Sprache) && Schueler.Instance.Sprache.Equals("AR")){
				Resources["languageGridStyle"] = Resources["GridStyle2"];
				Resources["EntryStyle"] = Resources["entrytextright"];
			}else{
				Resources["languageGridStyle"] = Resources["GridLeftStyle"];
				Resources["EntryStyle"] = Resources["entrytextleft"];
			}
		}

		public async void OnZuordnenButtonClicked (object sender, EventArgs args)
		{
			if(string.IsNullOrEmpty(Fahrschulcode.Text)) return;
			// The tap lock stops a second tap from starting another run while this one awaits.
			if(this.AcquireTapLock() == false) return;
			try{
				SyncResult sr = new SyncResult() { Status = "OK" };
				UserDialogs.Instance.ShowLoading(Resx.AppResources.ValidateFSCode);
				sr = await Sync.ValidateFahrschulcode(Fahrschulcode.Text);
				UserDialogs.Instance.HideLoading();
				// Polls every 100 ms while the sleeping flag is set, so the dialogs appear only
				// after it clears.
				while (Settings.Instance.isSleeping)
					await System.Threading.Tasks.Task.Delay(100);
				if (sr.Status.Equals("OK")) {
					bool validatesuccess = false;
					// A student who already has a school gets a prompt about changing to the new
					// one instead.
					if(Schueler.Instance.Fahrschule != null && Schueler.Instance.Fahrschule != ""){
						validatesuccess = await UserDialogs.Instance.ConfirmAsync(string.Format(Resx.AppResources.FahrschulzuordnungNeu, sr.Fahrschulname), null, Resx.AppResources.Yes, Resx.AppResources.No);
					}else{
						validatesuccess = await UserDialogs.Instance.ConfirmAsync(Resx.AppResources.FSCodeValid, sr.Fahrschulname, Resx.AppResources.Yes, Resx.AppResources.No);
					}
					if (validatesuccess) {                  
						sr = await Sync.SchuelerZuordnen(Fahrschulcode.Text, Schueler.Instance.ID);
						if (sr.Status.Equals("OK")) {
							UserDialogs.Instance.ShowSuccess(Resx.AppResources.SyncSuccess, 2000);
							await Navigation.PopAsync();
						} else
							throw new SyncronisationException(sr);
					}
				} else
					throw new SyncronisationException(sr);
			}catch(SyncronisationException ex){
				// A validation failure leaves the loading indicator up, so it is hidden here too.
				UserDialogs.Instance.HideLoading();
				UserDialogs.Instance.Alert(L10n.Localize(ex.syncResult.Nachricht), L10n.Localize(ex.syncResult.Title));
			}
			this.ReleaseTapLock();
		}
	}
}
