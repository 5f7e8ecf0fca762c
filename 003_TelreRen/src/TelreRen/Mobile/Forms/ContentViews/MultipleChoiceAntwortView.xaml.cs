/*
 * Shows one multiple-choice answer and reacts to taps on its text. The bound answer is cached
 * whenever the binding context changes; the tap handler then reads it aloud in the student's
 * language when sound output is on, or otherwise toggles the checkbox.
 */
using System;
using TelreRen.Mobile.Forms.Helpers;
using Plugin.TextToSpeech;
using Plugin.TextToSpeech.Abstractions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TelreRen.Mobile.Forms.ContentViews
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MultipleChoiceAntwortView : Grid
    {
		Antwort antwort;
       
        public MultipleChoiceAntwortView()
        {
            InitializeComponent();
        }

        private void SetFontSize()
        {
            if (Device.Idiom == TargetIdiom.Tablet)
            {
                // Only tablets get the medium named size; other idioms keep the size set in XAML.
                AntwortTextLabel.FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label));
			}
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
			antwort = BindingContext as Antwort;
        }

		void OnAntwortTextTapped(object sender, EventArgs args)
		{
			if (Settings.Instance.SoundAusgabeAktiv)
			{
                var config = new CrossLocale
                {
                    Language = Schueler.Instance.GetLang().CultureCode
                };
				CrossTextToSpeech.Current.Speak(antwort.Text, locale: config);
			}
			else
			{
				// Once the parent question is saved or solved, tapping no longer changes the
				// selection.
				if (!antwort.ParentFrage.IstGespeichert && !antwort.ParentFrage.IstGeloest)
				{
					checkbox2.IsChecked = !checkbox2.IsChecked;
				}
			}
		}
	}
}
