// F8: classes, language, topic catalogue, colours, QR code and Impressum changed and shown — driven from the Forms head (offline)
using System;
using System.Linq;
using TelreRen.Mobile.Forms;
using TelreRen.Mobile.Forms.Helpers;
using Xunit;

namespace TelreRen.Tests.Forms
{
	[Collection("Forms")]
	public class SettingsTests
	{
		[Fact]
		public void F8_Settings_ClassesLanguageCatalogueColoursQrImpressum()
		{
			Environment.SetEnvironmentVariable("FORMS_CONNECTION", "None");
			try
			{
				var d = FormsLearner.Start();
				d.Tap("Einstellungen");
				d.Tap("Klassenauswahl");
				d.Tap("A");
				d.Tap("Speichern");
				d.Back();
				d.Tap("Sprachauswahl");
				d.Pick(2); // English
				d.Back();
				d.Tap("Farbauswahl");
				d.Pick(2);
				d.Back();
				d.Tap("QR-Code anzeigen");
				var qr = (ZXing.Net.Mobile.Forms.ZXingBarcodeImageView)d.CurrentPage.FindByName("barcode");
				Assert.Equal(Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(FormsLearner.Email)) + ";" + Schueler.Instance.Kennwort, qr.BarcodeValue);
				d.Back();
				d.Tap("Impressum");
				Assert.Contains("Version: " + typeof(App).Assembly.GetName().Version.ToString(3), d.Print());
				d.Back();
				d.Back();
				d.Tap("Lernen nach Themen");
				d.Tap("KatalogIcon");
				d.Answer("Amtliche Themen");
				Assert.Contains("| 1.1 Hazard awareness |", d.Print());
				using (var db = FormsLearner.Db())
				{
					Assert.Equal(new[] { "A", "B" }, db.Query<Ausbildungsklassen>("select * from Ausbildungsklassen").Select(k => k.Name).OrderBy(n => n));
					Assert.Equal(("EN", 2), db.Query<Schueler>("select * from Schueler").Select(s => (s.Sprache, s.ThemenKatalogId)).Single());
				}
				Assert.Equal("Profil2", Settings.Instance.Farbauswahl);
				d.Back();
				d.Tap("Einstellungen");
				d.Tap("Sprachauswahl");
				d.Pick(3); // Français: its topics and questions show texts
				d.Back();
				d.Back();
				d.Tap("Lernen nach Themen");
				d.Tap("Umweltschutz");
				Assert.Matches(@"Frage 102[56][\s\S]*Kraftstoff(verbrauch| sparen)\?", d.Until("Kraftstoff"));
			}
			finally { Environment.SetEnvironmentVariable("FORMS_CONNECTION", null); }
		}
	}
}
