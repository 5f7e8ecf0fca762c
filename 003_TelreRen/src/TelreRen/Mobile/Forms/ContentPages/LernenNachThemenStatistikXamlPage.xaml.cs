/*
 * Shows topic groups or topics in one list view; tapping a group that has more than one topic
 * loads that group's topics and pushes a new instance of this same page to show them, all behind a
 * tap lock.
 */
using TelreRen.Mobile.Forms.Helpers;
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration.AndroidSpecific;
using Xamarin.Forms.Xaml;

namespace TelreRen.Mobile.Forms.ContentPages
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class LernenNachThemenStatistikXamlPage : ContentPage, ITapLock
	{
		public TapLockVars TapLockVars { get; set; }

		public LernenNachThemenStatistikXamlPage(List<ThemenGruppenList> themenGruppen, List<ThemenList> themen, ThemenGruppe gruppe)
		{
			InitializeComponent();

			// If both lists are given, the groups win; if both are null, no items source is set.
			if (themenGruppen != null)
			{
				themenListe.ItemsSource = themenGruppen;
			}
			else if (themen != null)
			{
				themenListe.ItemsSource = themen;
			}
		}

		private async void OnListViewItemTapped(object sender, ItemTappedEventArgs args)
		{
			if (this.AcquireTapLock())
			{
				if (args.Item == null)
					return;

				((Xamarin.Forms.ListView)sender).SelectedItem = null;

				// The exact type is compared, so subclasses of ThemenGruppe are not handled here.
				if (args.Item.GetType().Equals(typeof(ThemenGruppe)))
				{
					var themengruppe = args.Item as ThemenGruppe;

					// Groups with one topic or none open no further page.
					if (themengruppe.AnzThemen > 1)
					{
						var themen = await ThemenList.GetThemen(themengruppe, null);
						// Passing null for the groups makes the new page show the loaded topics.
						var page1 = new LernenNachThemenStatistikXamlPage(null, themen, themengruppe);
						await this.Navigation.PushAsync(page1);

					}
				}
				this.ReleaseTapLock();
			}

		}

	}
}
