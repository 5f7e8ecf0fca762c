// test of the Xamarin.Forms platform stand-in that the Forms jobs rest on: alert answered, page pushed, back
using FormsStandIn;
using Xamarin.Forms;
using Xunit;

namespace TelreRen.Tests.FormsPlatform
{
	[Collection("Forms")]
	public class FormsPlatformTests
	{
		[Fact]
		public void Tap_AlertAnswered_PagePushedAndPrinted()
		{
			var d = FormsDriver.Start(() =>
			{
				var start = new ContentPage { Title = "Start" };
				var button = new Button { Text = "Weiter" };
				button.Clicked += async (s, e) =>
				{
					if (await start.DisplayAlert("Frage", "Seite öffnen?", "Ja", "Nein"))
						await start.Navigation.PushAsync(new ContentPage { Title = "Zweite", Content = new Label { Text = "Hallo" } });
				};
				start.Content = new StackLayout { Children = { button } };
				return new Application { MainPage = new NavigationPage(start) };
			});
			d.Tap("Weiter");
			Assert.Contains("dialog: Frage / Seite öffnen? [Ja] [Nein]", d.Print());
			d.Answer("Ja");
			var page = d.Print();
			Assert.Contains("== ContentPage \"Zweite\"", page);
			Assert.Contains("Hallo", page);
			Assert.DoesNotContain("dialog:", page);
			d.Back();
			Assert.StartsWith("== ContentPage \"Start\"", d.Print());
		}
	}
}
