/*
 * A Xamarin.Forms content page whose layout comes from XAML compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TelreRen.Mobile.Forms.ContentPages
{
	[XamlCompilation (XamlCompilationOptions.Compile)]
	public partial class DatenschutzbestimmungenXamlPage : ContentPage
	{
		public DatenschutzbestimmungenXamlPage ()
		{
			// Builds the controls declared in the page's XAML markup.
			InitializeComponent ();
		}
	}
}
