/*
 * Shows the evaluation of an exam simulation as a table: one section for the base material, then
 * one per additional-material set, each listing error points and counts of correct, wrong and
 * wrong hard answers. For every additional-material set, the overall section also gets a passed or
 * failed row that combines its results with the base material's. Tapping a count row filters that
 * set's questions and opens them in a modal learning page. Navigation only runs when the page's
 * tap lock is acquired.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using TelreRen.Mobile.Forms.ContentViews;
using TelreRen.Mobile.Forms.Helpers;
using TelreRen.Mobile.Forms.Resx;
using Xamarin.Forms;
using Acr.UserDialogs;
using Xamarin.Forms.Xaml;

namespace TelreRen.Mobile.Forms.ContentPages
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class PruefungssimulationDetailsXamlPage : ContentPage, ITapLock
	{
		public TapLockVars TapLockVars { get; set; }

		public bool syncAfterPop { get; private set; }
        public bool requestReviewAfterPop { get; private set; }

		public bool retBest { get; set; }

		/// <summary>
		/// Shared vertical spacing for every row built by this page.
		/// </summary>
		Thickness padding = new Thickness(0, 15, 0, 15);

		public PruefungssimulationDetailsXamlPage(PruefungsSimulation pruefung, bool syncAfterPop = false, bool requestReviewAfterPop = false)
		{
			InitializeComponent();

			this.syncAfterPop = syncAfterPop;
            this.requestReviewAfterPop = requestReviewAfterPop;

			BindingContext = pruefung;

			// Assumes the list holds a base-material set, because its totals are read right away
			// and added to each additional set's totals.
			var grundstoffPruefung = pruefung.PruefungsFragenListe.Find(PruefungsFragen.IsGrundstoff);


			int grundstoffFP = grundstoffPruefung.SummeFehler;
			int grundstoffFSF = grundstoffPruefung.AnzahlFalscheSchwierigeFragen;
			TableRoot.Add(AddSection(AppResources.Grundstoff, grundstoffPruefung));
			foreach (PruefungsFragen frage in pruefung.PruefungsFragenListe)
			{
				if (frage.Art == FragenType.Zusatzstoff)
				{
					var bestanden = AppResources.bestanden;
					// Overwritten for each additional set, so after the loop it holds the verdict
					// of the last one evaluated.
					retBest = true;
					// Error points are summed across base and additional material. For example, 6
					// base plus 5 additional against 10 allowed gives 11 > 10, which fails.
					if (frage.SummeFehler + grundstoffFP > frage.ErlaubteFehlerpunkte)
					{
						bestanden = AppResources.nichtbestanden;
						retBest = false;
					}
					// Two wrongly answered hard questions in total fail the set, for example one
					// in the base material and one in the additional material.
					if (frage.AnzahlFalscheSchwierigeFragen + grundstoffFSF >= 2)
					{
						bestanden = AppResources.nichtbestanden;
						retBest = false;
					}
					GesamtauswertungSection.Add(new ViewCell
					{
						View = new LeftTextAndRightTextView(frage.Klasse, bestanden)
						{
							Padding = padding
						}
					});

					TableRoot.Add(AddSection(AppResources.Zusatzstoff + " " + frage.Klasse, frage));
				}
			}
		}

		async Task GoToPage(List<Frage> fragen)
		{
			if (this.AcquireTapLock())
			{
				// An empty filter result opens nothing, but the lock is still released below.
				if (fragen.Count > 0)
				{
					var fragenPage = new LernenMasterDetailPage();
					fragenPage.InitDetailPageWithFragen(fragen);
					fragenPage.InitMasterPageWithFragen(fragen);

					await Navigation.PushModalAsync(fragenPage);
				}

				// Runs only after the modal push has completed, so taps during the transition are
				// still blocked.
				this.ReleaseTapLock();
			}
		}

		TableSection AddSection(string title, PruefungsFragen pfragen)
		{
            var section = new TableSection(title);
            
            var fehlerpunkte = new ViewCell
            {
                View = new LeftTextAndRightTextView(AppResources.Fehlerpunkte, pfragen.SummeFehler.ToString())
            	{
            		Padding = padding
            	}
            };
            section.Add(fehlerpunkte);

			var richtigeFragen = new ViewCell
			{
				View = new LeftTextAndRightTextView(AppResources.AnzKorrektAntworten, pfragen.AnzahlRichtigeAntworten.ToString(), 
                                                    async (sender, e) =>                                      
            {
                    // The loading indicator is hidden after GoToPage returns, whether or not a
                    // page was opened.
                    UserDialogs.Instance.ShowLoading(AppResources.SucheFragen);
                	// IstRichtig of 1 counts as correct and 0 as wrong. Questions with any other
                	// value appear in neither list.
                	var fragen = pfragen.Fragen.Where(frage => frage.IstRichtig == 1).ToList();                                                    
					await GoToPage(fragen);
                    UserDialogs.Instance.HideLoading();
				})
				{
					Padding = padding
				}
			};

			section.Add(richtigeFragen);


            var falscheFragen = new ViewCell
            {
			    View = new LeftTextAndRightTextView(AppResources.AnzFalscheAntworten, pfragen.AnzahlFalscheAntworten.ToString(), 
                                                    async (sender, e) =>                                           
            {
					UserDialogs.Instance.ShowLoading(AppResources.SucheFragen);
                	var fragen = pfragen.Fragen.Where(frage => frage.IstRichtig == 0).ToList();
					await GoToPage(fragen);
					UserDialogs.Instance.HideLoading();
                })
				{
					Padding = padding
				}
            };

			section.Add(falscheFragen);


			// Hard questions are filtered by error weight below, separately from the stored count
			// shown in this row.
			var falscheSchwierigeFragen = new ViewCell
			{
				View = new LeftTextAndRightTextView(AppResources.AnzFalscheSchwereAntworten, pfragen.AnzahlFalscheSchwierigeFragen.ToString(), 
				                                    async (sender, e) =>
                {
					UserDialogs.Instance.ShowLoading(AppResources.SucheFragen);
                	// Hard questions are the ones whose error weight is 5; only the wrongly answered ones are shown.
                	var fragen = pfragen.Fragen.Where(frage => frage.IstRichtig == 0 && frage.GewFehler == 5).ToList();
					await GoToPage(fragen);
					UserDialogs.Instance.HideLoading();

				})
				{
					Padding = padding
				}
			};

			section.Add(falscheSchwierigeFragen);


			return section;

		}
	}
}
