/*
 * Lists BogenStatus items and, when one is tapped, either starts a simulation of that Bogen or
 * shows its last evaluation. The constructor picks the grid and label styles by the pupil's
 * language before binding the list. The tap handler runs under a tap lock with a loading
 * indicator, both ended once navigation completes.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using TelreRen.Mobile.Forms.ContentViews;
using TelreRen.Mobile.Forms.ContentPages;
using TelreRen.Mobile.Forms.Helpers;
using Acr.UserDialogs;
using TelreRen.Mobile.Forms.Resx;

namespace TelreRen.Mobile.Forms.ContentPages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BogenUebersichtXamlPage : ContentPage, ITapLock
    {
        public TapLockVars TapLockVars { get; set; }
        public BogenUebersichtXamlPage(List<BogenStatus> bogen)
        {
            NavigationPage.SetBackButtonTitle(this, AppResources.BackButton);
            InitializeComponent();
            // For "AR" the left and right grid styles are swapped and the label style is set too;
            // otherwise each grid key gets its matching style.
            if ("AR".Equals(Schueler.Instance.Sprache))
            {
                Resources["languagerightStyle"] = Resources["GridLeftStyle"];
                Resources["languageleftStyle"] = Resources["GridRightStyle"];
                Resources["labelleftStyle"] = Resources["LabelRightStyle"];
            }
            else
            {
                Resources["languagerightStyle"] = Resources["GridRightStyle"];
                Resources["languageleftStyle"] = Resources["GridLeftStyle"];
            }

            // Each row's item is the BogenStatus that the tap handler reads back from args.Item.
            bogenListe.ItemsSource = bogen;
        }

        async void OnListViewItemTapped(object sender, ItemTappedEventArgs args)
        {
            // The handler only proceeds when AcquireTapLock returns true.
            if (this.AcquireTapLock())
            {
                if (ReferenceEquals(args.Item, null))
                    return;
                ((ListView)sender).SelectedItem = null;
                UserDialogs.Instance.ShowLoading(AppResources.ErstelleBogen);
                BogenStatus bs = args.Item as BogenStatus;
                // A null Status starts a new simulation at once; any other status asks the user
                // first.
                if (bs.Status == null)
                {
                    SimulationMasterDetailPage pruefungsseite = new SimulationMasterDetailPage();
                    pruefungsseite.PruefungsSimulation = await PruefungsSimulation.CreateBogenAsync(bs);
                    // The simulation is set before both Init calls, and the page is pushed modally
                    // after them.
                    pruefungsseite.InitDetailPage();
                    pruefungsseite.InitMasterPage();
                    await Navigation.PushModalAsync(pruefungsseite);
                }
                else
                {
                    // DisplayAlert returns true for "Erneut lernen" and false for "Auswertung".
                    if (await DisplayAlert("", "Möchten Sie diesen Bogen erneut lernen oder die letzte Auswertung sehen?", "Erneut lernen", "Auswertung"))
                    {
                        SimulationMasterDetailPage pruefungsseite = new SimulationMasterDetailPage();
                        pruefungsseite.PruefungsSimulation = await PruefungsSimulation.CreateBogenAsync(bs);
                        pruefungsseite.InitDetailPage();
                        pruefungsseite.InitMasterPage();
                        await Navigation.PushModalAsync(pruefungsseite);
                    }
                    else
                    {
                        // The stored status is reloaded by number, licence class ID and
                        // Ersterwerb, evaluated, and shown on a pushed, non-modal page.
                        PruefungssimulationDetailsXamlPage p = new PruefungssimulationDetailsXamlPage(await PruefungsSimulation.AuswertenBogenAsync(await DBController.GetBogenStatusForNummer(bs.Nummer, bs.Fahrerlaubnisklasse_ID, bs.Ersterwerb)), false, false);
                        await Navigation.PushAsync(p);
                    }
                }
                UserDialogs.Instance.HideLoading();
                this.ReleaseTapLock();
            }

        }
    }
}
