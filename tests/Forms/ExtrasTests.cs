// F13: promotion page, question info, enlarged picture, video page and the reference-vehicle notice — driven from the Forms head
using System.IO;
using TelreRen.Mobile.Forms.ContentPages;
using TelreRen.Mobile.Forms.ContentViews;
using TelreRen.Mobile.Forms.Helpers;
using Xunit;

namespace TelreRen.Tests.Forms
{
	[Collection("Forms")]
	public class ExtrasTests
	{
		[Fact]
		public void F13_PromotionInfoMediaVideoReferenceVehicle()
		{
			var d = FormsLearner.Start("A", einblendung: true); // promotion on, class A
			Assert.Contains("== WerbungXamlPage", d.Print());
			d.Tap("WerbungBild");
			Assert.Contains("opened: https://www.verlag.example/werbung-partner", d.Print());
			d.Back();
			// the video packages as the media download unpacks them
			Directory.CreateDirectory(Path.Combine(Xamarin.Forms.Stubs.DataFolder.Path, "Videos"));
			File.WriteAllBytes(Path.Combine(Xamarin.Forms.Stubs.DataFolder.Path, "Videos", "1.1.03-001.mp4"), new byte[1]);
			d.Tap("Fragenfilter");
			d.Tap("Videofragen");
			d.Tap("Info");
			Assert.Contains("Filmfrage: Beobachten Sie den Fußgänger", d.Print());
			d.Back();
			d.Tap("Film starten");
			Assert.EndsWith("Videos/1.1.03-001.mp4", Assert.IsType<VideoViewXamlPage>(d.CurrentPage).FindByName("Video") is VideoView v ? v.FileSource : null);
			d.Back();
			d.Tap("Bildfragen");
			d.Tap("FrageBild");
			Assert.IsType<MediaViewXamlPage>(d.CurrentPage);
			Assert.Contains("== FragenScrollerXamlPage", d.Execute("up")); // the navigation bar's arrow closes the picture
			d.Back();
			d.Back();
			d.Tap("Prüfungssimulation");
			Assert.Contains("Klasse A:", d.Print());
			d.Toggle("checkbox");
			d.Tap("Weiter");
			Assert.False(Settings.Instance.ShowBezugsfahrzeugHinweis);
			d.Tap("Bezugsfahrzeug");
			Assert.Contains("In der Prüfung gilt als Bezugsfahrzeug:", d.Print());
			d.Back();
			Assert.IsType<SimulationScrollerXamlPage>(d.CurrentPage);
		}

		[Fact]
		public void F13_FilmStartsOnceDownloaded_AfterATapWhileMissing()
		{
			var d = FormsLearner.Start("A");
			d.Tap("Fragenfilter");
			d.Tap("Videofragen");
			d.Tap("Film starten"); // not downloaded yet: nothing opens
			Directory.CreateDirectory(Path.Combine(Xamarin.Forms.Stubs.DataFolder.Path, "Videos"));
			File.WriteAllBytes(Path.Combine(Xamarin.Forms.Stubs.DataFolder.Path, "Videos", "1.1.03-001.mp4"), new byte[1]);
			d.Tap("Film starten");
			Assert.IsType<VideoViewXamlPage>(d.CurrentPage);
		}
	}
}
