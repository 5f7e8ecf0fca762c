/*
 * Shows a list of exam simulations and, when an entry is tapped, evaluates it and opens its detail
 * page. The constructor picks mirrored styles for Arabic before binding the list. The tap handler
 * uses the tap lock around showing a loading dialog, awaiting the evaluation and pushing the
 * detail page.
 */
using System;
using System.Collections.Generic;
using Acr.UserDialogs;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using TelreRen.Mobile.Forms.ContentViews;
using TelreRen.Mobile.Forms.Extensions;
using TelreRen.Mobile.Forms.Helpers;
using TelreRen.Mobile.Forms.Resx;

namespace TelreRen.Mobile.Forms.ContentPages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PruefungssimulationUebersichtXamlPage : ContentPage, ITapLock
    {
        public TapLockVars TapLockVars { get; set; }

        public PruefungssimulationUebersichtXamlPage(List<Pruefungsimulations> simulationen)
        {
            NavigationPage.SetBackButtonTitle(this, AppResources.BackButton);
            InitializeComponent();
            // For the language AR, the left and right style keys are swapped so the layout reads
            // right to left. Any other value, including null, takes the else branch.
            if ("AR".Equals(Schueler.Instance.Sprache))
            {
                Resources["languagerightStyle"] = Resources["GridLeftStyle"];
                Resources["languageleftStyle"] = Resources["GridRightStyle"];
                Resources["labelleftStyle"] = Resources["LabelRightStyle"];
            } else
            {
                Resources["languagerightStyle"] = Resources["GridRightStyle"];
                Resources["languageleftStyle"] = Resources["GridLeftStyle"];
                Resources["labelleftStyle"] = Resources["LabelLeftStyle"];
            }

            pruefungsListe.ItemsSource = simulationen;
        }

        async void OnListViewItemTapped(object sender, ItemTappedEventArgs args)
        {
            if (this.AcquireTapLock())
            {
                PruefungsSimulation simulation;

                if (args.Item == null)
                    return;

                ((ListView)sender).SelectedItem = null; //de-select the row
                UserDialogs.Instance.ShowLoading(AppResources.LadeSimulation);

                // The item is cast with as, so a tapped item of another type is passed on as null.
                simulation = await PruefungsSimulation.AuswertenAsync(args.Item as Pruefungsimulations);

                var uebersichtsSeite = new PruefungssimulationDetailsXamlPage(simulation, false, false);

                await Navigation.PushAsync(uebersichtsSeite);
                UserDialogs.Instance.HideLoading();

                this.ReleaseTapLock();
            }
        }
    }
}
