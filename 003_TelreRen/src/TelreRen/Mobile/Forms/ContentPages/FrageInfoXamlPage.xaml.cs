/*
 * Builds a question's comment text as HTML and shows it in InfoText; for premium-licensed users,
 * one line per reference is appended with book, page and an eBook link. The page sends true under
 * "FrageInfoShowing" through MessagingCenter when it appears and false when it disappears.
 */
using System.Collections.Generic;
using TelreRen.Mobile.Forms.Helpers;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TelreRen.Mobile.Forms.ContentPages
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class FrageInfoXamlPage : ContentPage
	{
		string kommentar = "";
		public FrageInfoXamlPage( string text, List<Verweis> verweise )
		{
			InitializeComponent();
			kommentar = text;
			if( Schueler.Instance.HatPremiumLizenz )
			{
				// The "Verweis:" heading is added only when at least one reference exists, so an
				// empty list leaves the text unchanged.
				if( verweise.Count > 0)
				{ 
					kommentar += "<br/>";
					kommentar += "<br/>";
					kommentar += "Verweis:&nbsp;";
				}
				for( int i = 0; i < verweise.Count; ++i )
				{
					if( i > 0 )
					{
						kommentar += "&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;";
					}
					// A null or empty ESeite falls back to "1" as the eBook page passed to
					// KodiereLink.
					kommentar += verweise[i].Buch.ToString() + ", Seite " + verweise[i].Seite.ToString() + " <a href=\"" + EBookLinkCode.KodiereLink("https://books.example/", verweise[i].Buch, string.IsNullOrEmpty(verweise[i].ESeite)?"1":verweise[i].ESeite) + "\">eBook aufrufen</a><br/>";
				}
			}
			InfoText.Text = kommentar;
		}
		protected override void OnAppearing()
		{
			MessagingCenter.Send( this, "FrageInfoShowing", true );
			base.OnAppearing();
		}
		protected override void OnDisappearing()
		{
			MessagingCenter.Send( this, "FrageInfoShowing", false );
			base.OnDisappearing();
		}
	}
}
