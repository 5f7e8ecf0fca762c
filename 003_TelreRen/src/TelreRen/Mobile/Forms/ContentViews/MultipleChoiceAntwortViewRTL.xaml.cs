/*
 * Grid view for one multiple-choice answer: a tap on the answer text either reads the answer aloud
 * or toggles its checkbox.
 */
using System;
using TelreRen.Mobile.Forms.Controls;
using TelreRen.Mobile.Forms.Helpers;
using Plugin.TextToSpeech;
using Plugin.TextToSpeech.Abstractions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
namespace TelreRen.Mobile.Forms.ContentViews
{
	[XamlCompilation (XamlCompilationOptions.Compile)]
	public partial class MultipleChoiceAntwortViewRTL : Grid
	{
		Antwort antwort;

		public MultipleChoiceAntwortViewRTL()
		{
			InitializeComponent ();
		}

		protected override void OnBindingContextChanged()
		{
			base.OnBindingContextChanged();
			// Cached for the tap handler, which reads the answer's text and its parent question.
			antwort = BindingContext as Antwort;
		}


		void OnAntwortTextTapped(object sender, EventArgs args)
		{
			// With sound output on, a tap only speaks; the checkbox toggles only while the
			// question is neither saved nor solved.
			if (Settings.Instance.SoundAusgabeAktiv == true)
			{
				// Speech uses the culture code of the student's language.
				CrossLocale cl = new CrossLocale { Language = Schueler.Instance.GetLang().CultureCode };
				CrossTextToSpeech.Current.Speak(antwort.Text, false, cl);
			}
			else if ((antwort.ParentFrage.IstGespeichert == false) && (antwort.ParentFrage.IstGeloest == false))
				checkbox2.IsChecked = !checkbox2.IsChecked;

		}
	}
}
