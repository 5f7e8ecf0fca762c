/*
 * A Xamarin.Forms page lists learning topics, either as topic groups or as the topics of one
 * group, in a single ListView. The runtime type of the ListView's ItemsSource decides how a filter
 * or catalog change reloads it. Tapping a group with several topics pushes a new instance of this
 * page for that group. Tapping any other group or a topic loads its questions under the current
 * filter and opens them modally. _filter is handed to every reload and to each child page, and a
 * tap lock pairs around the handlers.
 */
using System;
using System.Collections.Generic;
using Acr.UserDialogs;
using TelreRen.Mobile.Forms.Helpers;
using TelreRen.Mobile.Forms.Resx;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Threading.Tasks;
using System.Linq;
using TelreRen.Mobile.Forms.Extensions;


namespace TelreRen.Mobile.Forms.ContentPages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LernenNachThemenXamlPage : ContentPage, ITapLock
    {
        /// <summary>
        /// Holds the state behind AcquireTapLock and ReleaseTapLock, which each tap handler below
        /// calls around its work.
        /// </summary>
        public TapLockVars TapLockVars { get; set; }
        /// <summary>
        /// Set only when the page shows the topics of one group, so SetFilter and SetThemenkatalog
        /// can fetch that group's topics again; it stays null when groups are shown.
        /// </summary>
        private ThemenGruppe _gruppe;
        /// <summary>
        /// One of the filter keys offered in OnFilterButtonTapped; after the constructor it is
        /// never null or empty.
        /// </summary>
        private string _filter { get; set; }
        /// <summary>
        /// Switches GoToThema and SetFilter to the error-point loaders instead of the normal ones.
        /// </summary>
        bool IstFehlerpunkte = false;

        public LernenNachThemenXamlPage(List<ThemenGruppenList> themenGruppen, List<ThemenList> themen, ThemenGruppe gruppe, string filter, bool istFehlerpunkte = false)
        {
            InitializeComponent();
            themenListe.SeparatorVisibility = SeparatorVisibility.None;

            // When a LernenMasterPage sends "Lernenbeendet", answers are synced; the subscription
            // lasts until Unsubscribe removes it.
            MessagingCenter.Subscribe<LernenMasterPage>(this, "Lernenbeendet", sender =>
            {
                Sync.SyncAntwortenAutomatisch();
            });

            // A null or empty filter falls back to showing all questions.
            if (string.IsNullOrEmpty(filter))
            {
                this._filter = "FilterAlleFragen";
            }
            else
            {
                this._filter = filter;
            }
            //init ListView now with themen groups
            if (themenGruppen != null)
            {
                themenListe.ItemsSource = themenGruppen;
            }
            //init ListView now with themen
            else if (themen != null)
            {
                this._gruppe = gruppe;
                themenListe.ItemsSource = themen;
            }

            // The catalog toolbar item is dropped in error-point mode or when the student's
            // VersionId is below 17, e.g. 16.
            if (istFehlerpunkte || Schueler.Instance.VersionId < 17)
            {
                this.ToolbarItems.Remove(KatalogIcon);
            }

            this.IstFehlerpunkte = istFehlerpunkte;

            if (istFehlerpunkte)
            {
                Title = L10n.Localize("LernenNachFehlerpunkten");
                this.UebersetzeBezeichnung(themenGruppen);
            }
        }

        /// <summary>
        /// Replaces the three fixed German error-point labels with localized text, changing the
        /// group objects in place; any other label is left as it is.
        /// </summary>
        public void UebersetzeBezeichnung(List<ThemenGruppenList> themengruppen)
        {
            foreach (var gruppeList in themengruppen)
            {
                foreach (ThemenGruppe gruppe in gruppeList)
                {
                    switch (gruppe.Bezeichnung)
                    {
                        case "2 Fehlerpunkte":
                            gruppe.Bezeichnung = L10n.Localize("Fehlerpunkte2");
                            break;
                        case "3 oder 4 Fehlerpunkte":
                            gruppe.Bezeichnung = L10n.Localize("Fehlerpunkte3oder4");
                            break;
                        case "5 Fehlerpunkte":
                            gruppe.Bezeichnung = L10n.Localize("Fehlerpunkte5");
                            break;
                    }
                }
            }
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            //set barTextColor because it was changed to Accent color from LernenNachFragenAuswerten
            ((NavigationPage)Application.Current.MainPage).BarTextColor = Color.Default;
        }

        /// <summary>
        /// The lock is taken before anything else, so a second tap while navigation is awaited is
        /// ignored.
        /// </summary>
        private async void OnListViewItemTapped(object sender, ItemTappedEventArgs args)
        {
            if (this.AcquireTapLock())
            {
                if (args.Item == null)
                    return;

                ((ListView)sender).SelectedItem = null; // de-select the row

                //NavigateToThemenGruppen
                if (args.Item.GetType().Equals(typeof(ThemenGruppe)))
                {
                    ThemenGruppe themengruppe = args.Item as ThemenGruppe;
                    // A group with, say, 3 topics opens a new list of those topics; one with 1
                    // topic skips that list and opens FirstThema directly.
                    if (themengruppe.AnzThemen > 1)
                    {
                        //get Themen in Gruppe
                        List<ThemenList> _themen = await ThemenList.GetThemen(themengruppe, _filter);
                        // The child page gets this page's filter and the group, so its own filter
                        // and catalog reloads fetch this group's topics.
                        LernenNachThemenXamlPage _lernenNachThemenXamlPage = new LernenNachThemenXamlPage(themenGruppen: null, themen: _themen, themengruppe, _filter);

                        await Navigation.PushAsync(_lernenNachThemenXamlPage); // zeige neuen Themensraum ohne Gruppen
                    }
                    else
                    {
                        //themengruppeToLernenNachThemenXamlPage
                        await GoToThema(themengruppe.FirstThema);
                    }
                }
                //NavigateToThemenXamlPage
                else if (args.Item.GetType().Equals(typeof(Thema)))
                {
                    //themenToLernenNachThemenXamlPage
                    await GoToThema(args.Item as Thema);
                }
                // Released only after the awaited navigation or question load has finished.
                this.ReleaseTapLock();
            }
        }

        /// <summary>
        /// Copies the page filter onto the topic, then loads its questions with the loader matching
        /// the mode and license class; a topic whose displayed count is zero only shows an alert.
        /// </summary>
        private async Task GoToThema(Thema thema)
        {
            thema.Filter = this._filter;

            if (thema.DispAnzFragen > 0)
            {
                //fill fragen into thema with the filter of the selected item (ItemString)
                // FilterAlleFragen, FilterUnbeantworteteFragen, FilterFalscheFragen
                UserDialogs.Instance.ShowLoading(AppResources.LadeFragen);
                // wenn Fehlerpunkten zeige Fragen an aus bisher gestellten Fragen die im letzten Versuch mit Fehlerpunkten beantwortet wurden.
                if (IstFehlerpunkte)
                {
                    await thema.LoadFehlerpunktFragenInThemenForKlasse(this._filter);
                }
                else if (thema.Fahrerlaubnisklasse_ID == 1 || thema.Fahrerlaubnisklasse_ID == 13)
                {
                    await thema.LoadFragenInThemenForKlasse(this._filter);
                }
                else
                {
                    await thema.LoadFragenInThemenForKlasse(this._filter, thema.IstGrundstoff == 1);
                }

                // If the filter leaves no questions, nothing opens and only the loading indicator
                // is hidden.
                if (thema.Fragen.Count > 0)
                {
                    // The detail page gets the topic before the master page gets its questions,
                    // and only then is the whole page pushed modally.
                    LernenMasterDetailPage lernenMasterDetailPage = new LernenMasterDetailPage();
                    lernenMasterDetailPage.InitDetailPageWithThema(thema);
                    lernenMasterDetailPage.InitMasterPageWithFragen(thema.Fragen);

                    await Navigation.PushModalAsync(lernenMasterDetailPage);
                }
                UserDialogs.Instance.HideLoading();
            }
            else
            {
                AlertConfig alertConfig = new AlertConfig
                {
                    Title = "",
                    Message = AppResources.ThemaEmpty,
                    OkText = "Ok"
                };
                await UserDialogs.Instance.AlertAsync(alertConfig);
            }
        }

        /// <summary>
        /// The lock is released right after the sheet is shown; the chosen option later calls
        /// SetFilter with its key.
        /// </summary>
        private void OnFilterButtonTapped(object sender, EventArgs args)
        {
            if (this.AcquireTapLock())
            {
                var themesActionSheet = new ActionSheetConfig();
                themesActionSheet.SetTitle(AppResources.Fragenfilter);

                themesActionSheet.Add(AppResources.FilterAlleFragen, () => { this.SetFilter("FilterAlleFragen"); });
                themesActionSheet.Add(AppResources.FilterUnbeantworteteFragen, () => { this.SetFilter("FilterUnbeantworteteFragen"); });
                themesActionSheet.Add(AppResources.FilterFalscheFragen, () => { this.SetFilter("FilterFalscheFragen"); });
                themesActionSheet.Add(AppResources.FilterVergesseneFragen, () => { this.SetFilter("FilterVergesseneFragen"); });
                UserDialogs.Instance.ActionSheet(themesActionSheet);
                this.ReleaseTapLock();
            }
        }

        /// <summary>
        /// Stores the new filter and refetches whatever the list currently shows; after the groups
        /// branch runs, the ItemsSource is still a group list, so the second check does not also
        /// fire.
        /// </summary>
        private async void SetFilter(string filterActionResult)
        {

            this._filter = filterActionResult;

            if (themenListe.ItemsSource.GetType().Equals(typeof(List<ThemenGruppenList>)))
            {
                if (IstFehlerpunkte)
                {
                    // In error-point mode the groups come from the error-point source rather than
                    // the normal one.
                    themenListe.ItemsSource = await ThemenGruppenList.GetFehlerpunkteThemenGruppen(this._filter);
                }
                else
                {
                    themenListe.ItemsSource = await ThemenGruppenList.GetThemenGruppen(this._filter);
                }

            }
            if (themenListe.ItemsSource.GetType().Equals(typeof(List<ThemenList>)))
            {
                themenListe.ItemsSource = await ThemenList.GetThemen(this._gruppe, this._filter);
            }
        }

        /// <summary>
        /// Offers the two topic catalogs, mapped to ids 1 and 2, and hands the choice to
        /// SetThemenkatalog.
        /// </summary>
        private void OnKatalogButtonTapped(object sender, EventArgs args)
        {
            if (this.AcquireTapLock())
            {
                var themesActionSheet = new ActionSheetConfig();
                themesActionSheet.SetTitle("Themenkatalog");

                themesActionSheet.Add("SYLEVEX Themen", () => { SetThemenkatalog(1); });
                themesActionSheet.Add("Amtliche Themen", () => { SetThemenkatalog(2); });
                UserDialogs.Instance.ActionSheet(themesActionSheet);
                this.ReleaseTapLock();
            }
        }

        /// <summary>
        /// Writes the catalog id onto the shared Schueler instance before reloading, so the reload
        /// uses the new catalog, then saves the student to the database.
        /// </summary>
        private async void SetThemenkatalog(int ThemenKatalogId)
        {
            Schueler.Instance.ThemenKatalogId = ThemenKatalogId;
            if (themenListe.ItemsSource.GetType().Equals(typeof(List<ThemenGruppenList>)))
            {
                themenListe.ItemsSource = await ThemenGruppenList.GetThemenGruppen(this._filter);

            }
            if (themenListe.ItemsSource.GetType().Equals(typeof(List<ThemenList>)))
            {
                themenListe.ItemsSource = await ThemenList.GetThemen(this._gruppe, this._filter);
            }
            await DBController.UpdateSchueler(Schueler.Instance);
        }


        /// <summary>
        /// Removes the "Lernenbeendet" subscription made in the constructor.
        /// </summary>
        public void Unsubscribe()
        {
            MessagingCenter.Unsubscribe<LernenMasterPage>(this, "Lernenbeendet");
        }
    }
}
