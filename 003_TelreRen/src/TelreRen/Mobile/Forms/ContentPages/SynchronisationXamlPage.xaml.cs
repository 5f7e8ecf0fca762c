/*
 * Settings page for synchronisation. The constructor picks RTL or LTR layout styles from the
 * learner's language, fills the auto-sync picker and selects the stored mode. It also subscribes
 * to language-change messages, which relabel the page until it disappears. Picker changes write
 * the chosen mode back to the settings, and the button starts a sync guarded by a tap lock.
 */
using System;
using Xamarin.Forms;
using TelreRen.Mobile.Forms.Extensions;
using Xamarin.Forms.Xaml;
using TelreRen.Mobile.Forms.Resx;
using TelreRen.Mobile.Forms.Helpers;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using System.Collections.Generic;

namespace TelreRen.Mobile.Forms.ContentPages
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class SynchronisationXamlPage : ITapLock
	{
		public TapLockVars TapLockVars { get; set; }

		public void selectedindexchanged(object sender, EventArgs args)
		{
			// The picker index is cast straight to the enum, so item order must match the
			// SyncModes values.
			Settings.Instance.SyncMode = (SyncModes)SyncList.SelectedIndex;
		}

		/// <summary>
		/// The order of this list defines the index-to-mode mapping used when reading and writing
		/// the sync mode.
		/// </summary>
		private List<string> autoSyncList = new List<string>() { AppResources.AutoSyncNever, AppResources.AutoSyncWifiOnly, AppResources.AutoSyncAlways };

		public SynchronisationXamlPage()
		{
			InitializeComponent();

			// Wenn die Sprache RTL ist, dann muss das Layout gedreht werden
			if (Schueler.Instance.Sprache != null && Schueler.Instance.Sprache.Equals("AR"))
			{
				// For Arabic the left and right grid styles are swapped so aligned content
				// mirrors.
				Resources["languageStyle"] = Resources["rtlStyle"];
				Resources["languagerightStyle"] = Resources["GridLeftStyle"];
				Resources["languageleftStyle"] = Resources["GridRightStyle"];
			}
			else
			{
				Resources["languageStyle"] = Resources["ltrStyle"];
				Resources["languagerightStyle"] = Resources["GridRightStyle"];
				Resources["languageleftStyle"] = Resources["GridLeftStyle"];
			}

			BindingContext = Schueler.Instance;


			foreach (var item in autoSyncList)
			{
				SyncList.Items.Add(item);
			}

			// Setting the index here may also fire the index-changed handler, which writes the
			// same mode back.
			SyncList.SelectedIndex = (int)Settings.Instance.SyncMode;

			MessagingCenter.Subscribe<App>(this, "LanguageChanged", (sender) =>
			{
				OnSpracheChanged();
			});
		}

		protected override void OnDisappearing()
		{
			base.OnDisappearing();
			MessagingCenter.Unsubscribe<App>(this, "LanguageChanged");
		}

		/// <summary>
		/// Sync-Button wurde gedrueckt
		/// </summary>
		/// <param name="sender">Sender.</param>
		/// <param name="args">Arguments.</param>
		public async void OnSyncButtonClicked(object sender, EventArgs args)
		{
			// The lock stops repeated taps from starting a second sync while one is still awaited.
			if (this.AcquireTapLock())
			{
				await Sync.SyncNow(new SyncResult() { Status = "OK" });

				this.ReleaseTapLock();
			}
		}

		/// <summary>
		/// Only the labels and the picker title are refreshed; the picker items keep the texts they
		/// were given in the constructor.
		/// </summary>
		private void OnSpracheChanged()
		{
			Title = AppResources.Synchronisation;
			LastSyncLabel.Text = AppResources.LastSync;
			SyncNowButton.Text = AppResources.SyncNow;
			AutoSyncLabel.Text = AppResources.AutoSync;
			SyncList.Title = AppResources.AutoSync;
		}
	}
}
