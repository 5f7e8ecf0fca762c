/*
 * Shows one question in a view whose binding context is a FragenViewModel wrapping the given
 * Frage, and mirrors the layout when the pupil's language is "AR". Taps on the picture or the play
 * button take a tap lock, then push an image or video page and release the lock after the push.
 * Tapping a label reads its text aloud. AnimateTo slides the view sideways by the sign of
 * PageIndex and raises OnAnimationEnded only when PageIndex is 0.
 */
using System;
using System.Threading.Tasks;
using PCLStorage;
using Plugin.TextToSpeech;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using TelreRen.Mobile.Forms.ContentPages;
using TelreRen.Mobile.Forms.Helpers;
using Acr.UserDialogs;
using Plugin.TextToSpeech.Abstractions;
using TelreRen.Mobile.Forms.Resx;

namespace TelreRen.Mobile.Forms.ContentViews
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class FrageView : ContentView, ITapLock
	{
		public FragenViewModel model;

		public TapLockVars TapLockVars { get; set; }

		public int PageIndex { get; set; }
		/// <summary>
		/// Reads through model, which only the Frage constructor assigns; the parameterless
		/// constructor leaves model null.
		/// </summary>
		public int FrageIndex { get { return model.frage.FrageIndex; } }

		public FrageView()
		{
			InitializeComponent();
		}

		public FrageView(Frage frage)
		{
			InitializeComponent();
			model = new FragenViewModel();
			model.frage = frage;
			// The mirrored layout aligns texts to End and rebuilds the columns so column 0 takes
			// the remaining width and column 1 sizes to its content. Media moves to column 1, and
			// the answers and video hint move to column 0.
			if ("AR".Equals(Schueler.Instance.Sprache))
			{
				FrageText.HorizontalTextAlignment = TextAlignment.End;
				VideoHinweisText.HorizontalTextAlignment = TextAlignment.End;
				UeberschriftText.HorizontalTextAlignment = TextAlignment.End;
				MainGrid.ColumnDefinitions.Clear();
				MainGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
				MainGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Auto) });
				MediaGrid.SetValue(Grid.ColumnProperty, 1);
				AntwortenLayout.SetValue(Grid.ColumnProperty, 0);
				VideoHinweis.SetValue(Grid.ColumnProperty, 0);
			}
			FrageBild.AutomationId = "Bild";
			// Assigning BindingContext runs OnBindingContextChanged, which dereferences model, so
			// model and its frage must be set before this line.
			this.BindingContext = model;
		}

		private void SetFontSize()
		{
			if (Device.Idiom == TargetIdiom.Phone)
			{
				UeberschriftText.FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label));
			}
		}

		public void RemoveHeaderFromListView()
		{
		}

		protected override void OnBindingContextChanged()
		{
			model.CheckFilePaths();
			base.OnBindingContextChanged();
		}

		public event EventHandler OnAnimationEnded;

		public async void AnimateTo()
		{
			// k is the sign of PageIndex, so PageIndex -2 moves the view to x = -Width (off to the
			// left), 3 moves it to x = Width, and 0 brings it to x = 0 over 250 ms.
			int k = 0;

			if (PageIndex < 0)
			{
				k = -1;
			}
			else if (PageIndex > 0)
			{
				k = 1;
			}

			await this.LayoutTo(new Rectangle((k * this.Width), 0, this.Width, this.Height), 250, null);

			// The event fires only after the layout animation has completed, and only for the view
			// that lands in the visible position.
			if (this.PageIndex == 0 && OnAnimationEnded != null)
			{
				OnAnimationEnded(this, new EventArgs());
			}
		}

		private void OnTextTapped(object sender, EventArgs args)
		{
			if (Settings.Instance.SoundAusgabeAktiv)
			{
				// The label's text is spoken using the culture code of the pupil's current
				// language; the sender is cast to Label.
				var lang = new CrossLocale { Language = Schueler.Instance.GetLang().CultureCode };
				CrossTextToSpeech.Current.Speak((sender as Label).Text, (bool)false, (CrossLocale?)lang, (float?)null, (float?)null, (float?)null);
			}
		}

		private void OnBildTapped(object sender, EventArgs args)
		{
			if (TapLockExtensions.AcquireTapLock(this))
			{
				// A video path wins over an image, but if NumVideoPlayable is 0 or less the image
				// is shown instead.
				if (!string.IsNullOrEmpty(model.frage.VideoPath))
				{
					if (model.frage.NumVideoPlayable > 0)
					{
						GoToFilm();
					}
					else
					{
						GoToImage();
					}
				}
				else if (!string.IsNullOrEmpty(model.frage.ImagePath))
				{
					GoToImage();
				}
			}
		}

		public void OnPlayFilmClicked(object sender, EventArgs args)
		{
			if (TapLockExtensions.AcquireTapLock(this))
			{
				if (!string.IsNullOrEmpty(model.frage.VideoPath))
				{
					GoToFilm();
				}
			}
		}

		private async void GoToImage()
		{
			await FileSystem.Current.LocalStorage.CheckExistsAsync(model.frage.ImagePath);

			var frage = new FrageMessage();
			frage.ImagePath = model.frage.ImagePath;
			var imgView = new MediaViewXamlPage(this, model.frage.ImagePath);

			await Navigation.PushAsync(imgView);
			// The tap lock stays held for a further 300 ms after the page has been pushed before
			// it is released.
			await Task.Delay(300);
			TapLockExtensions.ReleaseTapLock(this);
		}

		private async void GoToFilm()
		{
			var path = "";
			var vidPath = FileSystem.Current.LocalStorage;
			// Existence is checked for Videos/<SourceVideo>.mp4, while the page itself is opened
			// with VideoPath. For example, SourceVideo "a1" checks "Videos/a1.mp4".
			path = System.IO.Path.Combine("Videos", model.frage.SourceVideo + ".mp4");
			// If the video file is missing the method releases the tap lock and returns without
			// navigating.
			if (await vidPath.CheckExistsAsync(path) == ExistenceCheckResult.NotFound)
			{
				TapLockExtensions.ReleaseTapLock(this);
				return;
			} 

			var film = new FrageMessage();
			film.VideoPath = model.frage.VideoPath;
			var imgView = new VideoViewXamlPage(this, model.frage.VideoPath);

			await Navigation.PushAsync(imgView);
			await Task.Delay(300);
			TapLockExtensions.ReleaseTapLock(this);
		}

		public void ErhoeheFilmPlayedCounter()
		{
			model.FilmPlayed();
		}

		public async void OnGoToAufgabeClicked(object sender, EventArgs args)
		{
			ConfirmConfig conconf = new ConfirmConfig();
			conconf.Title = AppResources.gotoAufgabe2;
			conconf.Message = AppResources.gotoAufgabe3;
			conconf.OkText = AppResources.Yes;
			conconf.CancelText = AppResources.No;
			// Polls in 100 ms steps while the sleeping flag is set, so the confirm dialog appears
			// only after it clears.
			while (Settings.Instance.isSleeping)
			{
				await Task.Delay(100);
			}
			// The model's played-video state is set only when the user answers Yes.
			if (await UserDialogs.Instance.ConfirmAsync(conconf))
			{
				model.SetNumVideoPlayed();
			}
		}
	}
}
