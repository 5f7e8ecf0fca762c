/*
 * Shows the simulation's questions as a grouped list and keeps each question's marked and answered
 * flags in step with messages from SimulationScrollerXamlPage. Tapping a row sends "GoToFrage"
 * with that question's index, and GoToFrageIndexInList scrolls the list to a question by index. A
 * "ShowBezugsfahrzeugInfo" request is answered by finding the question and sending its
 * DisplayKlasse as "ShowFrageInfo". The end and back buttons open an action sheet that evaluates
 * ("BewertePruefung"), continues, or cancels by popping the modal page.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Acr.UserDialogs;
using TelreRen.Mobile.Forms.Helpers;
using TelreRen.Mobile.Forms.Resx;
using System.Runtime.CompilerServices;
namespace TelreRen.Mobile.Forms.ContentPages
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
 	public partial class SimulationMasterPage : ContentPage, ITapLock
	{
		public SimulationMasterPage(List<FragenGroup> FragenGruppen)
		{
            InitializeComponent();
			SprachausgabeSwitch.BindingContext = Settings.Instance;
            _fragenGruppen = FragenGruppen;
			listView.ItemsSource = _fragenGruppen;
            SubscribeMessages();
		}

		public void SubscribeMessages() {
            // The page subscribes in its constructor and again each time its screen appears, one
            // subscription each.
            UnsubscribeMessages();
            MessagingCenter.Subscribe<SimulationScrollerXamlPage, FrageMessage>(this, "FrageMarkiert", (sender, arg) => {
                // The search stops at the first group holding the number, so only one question is
                // updated; a number found in no group changes nothing.
                foreach (FragenGroup g in _fragenGruppen)
                {
                    Frage f = g.FirstOrDefault(s => s.Nr == arg.FrageNr);
                    if (f != null)
                    {
                        f.IsMarked = arg.IstMarkiert;
                        break;
                    }
                }
            });
			MessagingCenter.Subscribe<SimulationScrollerXamlPage, FrageMessage>(this, "FrageBeantwortet", (sender, arg) => {
                foreach (FragenGroup g in _fragenGruppen)
                {
					 var f = g.FirstOrDefault(s => s.Nr == arg.FrageNr);
					if (f != null)
					{
						f.IsAnswered = arg.IstBeantwortet;
						break;
					}
                }
			});
			MessagingCenter.Subscribe<SimulationScrollerXamlPage, FrageMessage>(this, "ShowBezugsfahrzeugInfo", (sender, arg) =>
			{
			    foreach (FragenGroup g in _fragenGruppen)
			    {
			        var f = g.FirstOrDefault(s => s.Nr == arg.FrageNr);
			        if (f != null)
			        {
			            // Only Kommentar is filled: the reply carries the found question's
			            // DisplayKlasse text, sent with this page as the sender.
			            var message = new FrageMessage
			            {
			                Kommentar = f.DisplayKlasse
			            };
			            MessagingCenter.Send(this, "ShowFrageInfo", message);
			            break;
			        }
			    }
			});
		}

		public void UnsubscribeMessages() {
			 MessagingCenter.Unsubscribe<SimulationScrollerXamlPage, FrageMessage>(this, "FrageMarkiert");
			 MessagingCenter.Unsubscribe<SimulationScrollerXamlPage, FrageMessage>(this, "FrageBeantwortet");
		     MessagingCenter.Unsubscribe<SimulationScrollerXamlPage, FrageMessage>(this, "ShowBezugsfahrzeugInfo");
		}

		private void OnListViewItemTapped(object sender, ItemTappedEventArgs args) {
            // The handler body runs only when the tap lock is acquired.
            if (this.AcquireTapLock())
            {
                if (args.Item == null)
                {
                    return;
                }
   				var _frage = args.Item as Frage;
                MessagingCenter.Send(this, "GoToFrage", _frage.FrageIndex);
                ((ListView)sender).SelectedItem = null;
                this.ReleaseTapLock();
            }
		}

		public void GoToFrageIndexInList(int index) {
			 
            // The groups come back from ItemsSource, which the constructor set to the same list.
            // The first question whose FrageIndex equals index is centered without animation, and
            // an index found nowhere leaves the scroll position as it is.
            foreach(FragenGroup g in listView.ItemsSource as List<FragenGroup>)
            {
                Frage f = g.Find(x => x.FrageIndex == index);
                if (f != null)
                {
                    listView.ScrollTo(f, ScrollToPosition.Center, false);
                    break;
                }
            }
		}

        /// <summary>
        /// Set when the cancel pop starts, so choosing cancel again does not pop a second time.
        /// This page never resets it.
        /// </summary>
        private bool IsNavigating = false;
		public void SimulationBewerten()
		{
            MessagingCenter.Send(this, "BewertePruefung");
		}

        public void SimulationAbbrechen()
        {
            try
            {
                if (!this.IsNavigating)
                {
                    this.IsNavigating = true;
                    this.Navigation.PopModalAsync();
                }
            }catch(Exception) { }
		}

		public void zeigeMenu() {
			if (this.AcquireTapLock()) {
                var config = new ActionSheetConfig();
                config.SetTitle(AppResources.SimulationAsk);
                config.Add(AppResources.Bewerten, () => SimulationBewerten(), null);
                // The continue action is empty, so closing the sheet just returns to the
                // simulation.
                config.Add(AppResources.Fortsetzen, () =>
                {
                }, null);
                config.Add(AppResources.Abbrechen, () => SimulationAbbrechen(), null);
                UserDialogs.Instance.ActionSheet(config);
                this.ReleaseTapLock();
            }
		}
        public TapLockVars TapLockVars { get; set; }

        public void OnBeendenButtonClicked(object sender, EventArgs args)
        {		
            zeigeMenu(); 
        }
		/// <summary>
		/// The menu is shown first, then the base result is returned, so ContentPage decides
		/// whether the back press is consumed.
		/// </summary>
		protected override bool OnBackButtonPressed()
		{
			zeigeMenu();

            return base.OnBackButtonPressed();
		}

		/// <summary>
		/// This is the same list instance as the list view's ItemsSource, so flag changes from the
		/// message handlers reach the displayed items.
		/// </summary>
		private List<FragenGroup> _fragenGruppen;
	}
}
