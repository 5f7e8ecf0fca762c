/*
 * Lets the user pick a set of questions by category (traffic signs, wrong, marked, random,
 * picture, video, number, new, hardest or text search) and opens a modal learning page for the
 * chosen set. Each tap handler guards itself with AcquireTapLock, shows a loading overlay, loads a
 * List<Frage> from DBController and hands it to GoToPage. GoToPage builds the
 * LernenMasterDetailPage and hides the overlay again. A message subscription made in the
 * constructor starts the automatic answer sync whenever a LernenMasterPage sends "Lernenbeendet",
 * until Unsubscribe is called.
 */
using System;
using System.Collections.Generic;
using Acr.UserDialogs;
using TelreRen.Mobile.Forms.ContentPages;
using TelreRen.Mobile.Forms.Helpers;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TelreRen.Mobile.Forms.ContentPages
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class FragenFilterXamlPage : ContentPage, ITapLock
	{
		public TapLockVars TapLockVars { get; set; }

        public FragenFilterXamlPage()
		{
			InitializeComponent();

        // The subscription lives as long as the page, so every "Lernenbeendet" message triggers a
        // sync until Unsubscribe removes it.
        MessagingCenter.Subscribe<LernenMasterPage>(this, "Lernenbeendet", (sender) =>
        {
          Sync.SyncAntwortenAutomatisch();
        });
		}

    protected async override void OnAppearing()
		{
			base.OnAppearing();
			// Schwierigste Fragen wird nur angezeigt falls Klasse B ausgewählt
			foreach (Klasse k in await DBController.GetSelectedClasses())
			{
				if (k.Name == "B")
				{
					schwierigstefragenbutton.IsVisible = true;
					// Stops at the first class named "B". Nothing here sets the button back to
					// invisible, so once shown it stays shown.
					return;
				}
			}
		}

        private async void OnVerkehrszeichenTapped(object sender, EventArgs args)
    {
      // The handler body runs only when AcquireTapLock returns true, so a second tap while one is
      // in progress is ignored.
      if (this.AcquireTapLock())
      {
        UserDialogs.Instance.ShowLoading(TelreRen.Mobile.Forms.Resx.AppResources.LadeFragen);
        List<Frage> fragen = await DBController.GetVerkehrszeichenFragenAsync();
        GoToPage(fragen);
        // GoToPage is async void and is not awaited, so the lock is released as soon as GoToPage
        // first yields, before the modal push completes. The other category handlers below follow
        // the same pattern.
        this.ReleaseTapLock();
      }
    }

    private async void OnFalscheFragenTapped(object sender, EventArgs args)
    {
      if (this.AcquireTapLock())
      {
        UserDialogs.Instance.ShowLoading(TelreRen.Mobile.Forms.Resx.AppResources.LadeFragen);
        List<Frage> fragen = await DBController.GetFalscheFragenAsync();
        GoToPage(fragen);
        this.ReleaseTapLock();
      }
    }

    private async void OnMarkierteFragenTapped(object sender, EventArgs args)
    {
      if (this.AcquireTapLock())
      {
        UserDialogs.Instance.ShowLoading(TelreRen.Mobile.Forms.Resx.AppResources.LadeFragen);
        List<Frage> fragen = await DBController.GetMarkierteFragenAsync();
        GoToPage(fragen);
        this.ReleaseTapLock();
      }
    }

      private async void OnZufallsFragenTapped(object sender, EventArgs args)
      {
          if (this.AcquireTapLock())
          {
              // Offers fixed counts from 10 to 150. Picking "30", for example, calls
              // GoToZufallsfragen(30).
              ActionSheetConfig actionConfig = new ActionSheetConfig();
              actionConfig.SetTitle(TelreRen.Mobile.Forms.Resx.AppResources.AnzZufallsfragen);

              actionConfig.Add("10", () => GoToZufallsfragen(10));
              actionConfig.Add("20", () => GoToZufallsfragen(20));
              actionConfig.Add("30", () => GoToZufallsfragen(30));
              actionConfig.Add("40", () => GoToZufallsfragen(40));
              actionConfig.Add("50", () => GoToZufallsfragen(50));
              actionConfig.Add("100", () => GoToZufallsfragen(100));
              actionConfig.Add("150", () => GoToZufallsfragen(150));

              UserDialogs.Instance.ActionSheet(actionConfig);

              // ActionSheet is not awaited, so the lock is released while the sheet is still open.
              // The chosen count is then loaded outside the lock.
              this.ReleaseTapLock();
          }
      }

      /// <summary>
      /// Called only from the action-sheet callbacks. It has no lock of its own, and its
      /// ShowLoading is paired with the HideLoading in GoToPage.
      /// </summary>
      private async void GoToZufallsfragen(int anzahl)
      {
          UserDialogs.Instance.ShowLoading(TelreRen.Mobile.Forms.Resx.AppResources.LadeFragen);
          List<Frage> fragen = await DBController.GetZufallsfragen(anzahl);
          GoToPage(fragen);
      }

      private async void OnBildfragenTapped(object sender, EventArgs args)
    {
      if (this.AcquireTapLock())
      {
        UserDialogs.Instance.ShowLoading(TelreRen.Mobile.Forms.Resx.AppResources.LadeFragen);
        List<Frage> fragen = await DBController.GetBildFragenAsync();
        GoToPage(fragen);
        this.ReleaseTapLock();
      }
    }

    private async void OnVideofragenTapped(object sender, EventArgs args)
    {
      if (this.AcquireTapLock())
      {
        UserDialogs.Instance.ShowLoading(TelreRen.Mobile.Forms.Resx.AppResources.LadeFragen);
        List<Frage> fragen = await DBController.GetVideoFragenAsync();
        GoToPage(fragen);
        this.ReleaseTapLock();
      }
    }

    private async void OnZahlenfragenTapped(object sender, EventArgs args)
    {
      if (this.AcquireTapLock())
      {
        UserDialogs.Instance.ShowLoading(TelreRen.Mobile.Forms.Resx.AppResources.LadeFragen);
        List<Frage> fragen = await DBController.GetZahlenFragenAsync();
        GoToPage(fragen);
        this.ReleaseTapLock();
      }
    }

    private async void OnNeueFragenTapped(object sender, EventArgs args)
    {
      if (this.AcquireTapLock())
      {
        UserDialogs.Instance.ShowLoading(TelreRen.Mobile.Forms.Resx.AppResources.LadeFragen);
        List<Frage> fragen = await DBController.GetNeueFragenAsync();
        GoToPage(fragen);
        this.ReleaseTapLock();
      }
    }

    private async void OnSchwierigsteFragenTapped(object sender, EventArgs args)
    {
      if (this.AcquireTapLock())
      {
        UserDialogs.Instance.ShowLoading(TelreRen.Mobile.Forms.Resx.AppResources.LadeFragen);
        List<Frage> fragen = await DBController.GetSchwierigsteFragen();
        GoToPage(fragen);

        this.ReleaseTapLock();
      }
    }

    private async void OnSucheFragenTapped(object sender, EventArgs args)
    {
      if (this.AcquireTapLock())
      {
        PromptResult result = await UserDialogs.Instance.PromptAsync(new PromptConfig()
        {
          Title = TelreRen.Mobile.Forms.Resx.AppResources.SucheNach,
          Text = "",
          OkText = TelreRen.Mobile.Forms.Resx.AppResources.Suchen,
          CancelText = TelreRen.Mobile.Forms.Resx.AppResources.Abbrechen,
          IsCancellable = true,
          Placeholder = "",
          Message = ""
        });

        // Empty or whitespace-only input skips both the loading overlay and the search, so
        // HideLoading is not needed on that path.
        if (!string.IsNullOrWhiteSpace(result.Text))
        {
          UserDialogs.Instance.ShowLoading(TelreRen.Mobile.Forms.Resx.AppResources.SucheFragen);
          List<Frage> fragen = await DBController.GetFragenSuche(result.Text);
          GoToPage(fragen);
        }
        // Reached on both paths, so a skipped search still frees the lock.
        this.ReleaseTapLock();
      }
    }

    private async void GoToPage(List<Frage> fragen)
    {
      // With no questions nothing is pushed and the user stays on this page; only the overlay is
      // hidden.
      if (fragen.Count > 0)
      {
        LernenMasterDetailPage p = new LernenMasterDetailPage();
        // The detail and master pages are both initialised with the same list before the page is
        // shown.
        p.InitDetailPageWithFragen(fragen);
        p.InitMasterPageWithFragen(fragen);

        await Navigation.PushModalAsync(p);
      }
      // Runs whether or not a page was pushed, closing the overlay that every caller opened before
      // loading.
      UserDialogs.Instance.HideLoading();
    }

    public void Unsubscribe()
    {
      // Removes the constructor's subscription. Without this call, later "Lernenbeendet" messages
      // keep triggering syncs through this page.
      MessagingCenter.Unsubscribe<LernenMasterPage>(this,"Lernenbeendet");
    }
  }

  
  }
