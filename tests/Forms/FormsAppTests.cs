using System.IO;
using TelreRen.Mobile.Forms.Head;
using Xamarin.Forms.Stubs;
using Xunit;

namespace TelreRen.Tests.FormsTests
{
	public class FormsAppTests
	{
		// F1: the head starts the app on a fresh data folder: main menu, and the unregistered learner is asked to log in or register.
		[Fact]
		public void Start_ShowsMainMenuAndAsksUnregisteredLearnerToLogIn()
		{
			DataFolder.Path = Path.Combine(Path.GetTempPath(), "forms-test-" + Path.GetRandomFileName());
			Program.Start();
			string screen = Driver.Execute("print");
			Assert.Contains("=== HauptmenuXamlPage", screen);
			Assert.Contains("[confirm] Zugang erforderlich", screen);
			Assert.Contains("Zugangsdaten", Driver.Execute("answer Anmelden"));
		}
	}
}
