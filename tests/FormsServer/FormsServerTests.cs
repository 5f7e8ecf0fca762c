// F8-F12: the Forms app from its head against stubs/SyncServer: catalogue switch, sync, login and its pages, registration, media download
using System;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using System.Threading.Tasks;
using FormsStandIn;
using TelreRen.Mobile.Forms;
using TelreRen.Tests.Support;
using Xamarin.Forms;
using Xunit;

namespace TelreRen.Tests.FormsServer
{
	[Collection("Forms")]
	public class FormsServerTests : IDisposable
	{
		readonly SyncServerFixture server = new SyncServerFixture();
		readonly string data = Path.Combine(Path.GetTempPath(), "forms-server-" + Guid.NewGuid().ToString("N"));

		public FormsServerTests()
		{
			foreach (var v in new[] { "TELREREN_FORMS_SYNC_URL", "TELREREN_FORMS_SCHUELER_URL", "TELREREN_FORMS_CDN_URL" })
				Environment.SetEnvironmentVariable(v, server.BaseUrl);
			server.Admin("learner", "{\"email\":\"max@example.org\",\"password\":\"geheim\",\"vorname\":\"Max\",\"name\":\"Muster\",\"version\":19,\"lizenz\":\"XY-12345678\"}");
		}

		public void Dispose()
		{
			Environment.SetEnvironmentVariable("FORMS_CONNECTION", null);
			server.Dispose();
		}

		JsonNode Learner => JsonNode.Parse(File.ReadAllText(Path.Combine(server.DataFolder, "server.json")))["Learners"][0];

		/// <summary>Starts the app, logs in through the login page and answers the media offer and the driving-school question.</summary>
		FormsDriver Login(string download, string school)
		{
			var d = global::TelreRen.Mobile.Forms.Head.FormsHead.Start(data);
			d.Answer("Anmelden");
			d.Type("Nutzername", "max@example.org");
			d.Type("Passwort", "geheim");
			d.Tap("LoginButton");
			Assert.Contains("Neue Dateien verfügbar", d.Print());
			d.Answer(download);
			// the download runs beside the UI loop: the next question comes when it has finished
			for (int i = 0; i < 50 && !d.Print().Contains("Fahrschule zuordnen"); i++) { System.Threading.Thread.Sleep(200); d.Run(null); }
			d.Answer(school);
			return d;
		}

		/// <summary>Answers count random questions (none chosen), then the questions right in turn.</summary>
		static void Answer(int count, params int[] right) => Task.Run(async () =>
		{
			for (int i = 0; i < count + right.Length; i++)
			{
				var frage = await DBController.GetFrage(i < count ? (await DBController.GetZufallsFragenAsync(1))[0].Nr : right[i - count]);
				frage.CreateAntworten();
				if (i >= count) frage.IstRichtig = 1;
				await DBController.InsertAntwort(frage, null, "B", true);
			}
		}).Wait();

		/// <summary>Opens a topic's questions and ends learning there: the session's end is when the app syncs on its own.</summary>
		static void LearnAndEnd(FormsDriver d)
		{
			d.Tap("Lernen nach Themen");
			d.Tap("Gefahrenlehre");
			d.Tap("Grundformen");
			d.Menu();
			d.Tap("Lernen beenden");
			d.Back();
			d.Back();
		}

		[Fact]
		public void F8_CatalogueSwitchedOnServerAndLocally()
		{
			var d = Login("Nein", "Nein");
			d.Answer("OK");
			d.Tap("Einstellungen");
			d.Tap("KatalogauswahlButton"); // offered: catalogue 18 is still valid, 19 already is
			d.Pick(1, "Katalogpicker");
			Assert.Equal(18, (int)Learner["Version"]);
			Assert.Equal(18, DBController.GetSchueler().VersionId);
		}

		/// <summary>The answered questions' boxes on the device: "Nr:box,...".</summary>
		static string Boxes()
		{
			using (var db = TelreRen.Tests.Forms.FormsLearner.Db())
				return db.ExecuteScalar<string>("select group_concat(DegenerNr || ':' || KastenNr) from (select * from FrageStatusMenge where istBeantwortet = 1 order by DegenerNr)");
		}

		[Fact]
		public void F9_SyncNowUploadsAnswers_AutoSyncFollowsMode()
		{
			var d = Login("Ja", "Nein");
			d.Answer("OK");
			Answer(30);
			Schueler.Instance.LastSyncedDate = DateTime.Now.AddHours(-5);
			Environment.SetEnvironmentVariable("FORMS_CONNECTION", "Cellular");
			LearnAndEnd(d);
			Assert.Empty(Learner["Antworten"].AsArray());
			d.Tap("Einstellungen");
			d.Tap("SynchronisationButton");
			d.Pick(3, "SyncList");
			d.Back();
			d.Back();
			LearnAndEnd(d);
			Assert.Equal(30, Learner["Antworten"].AsArray().Count);
			Answer(2, 1003, 1001, 1001); // GewFehler 2, then 4 twice
			DBController.FrageMarkierenAsync(1007, true).Wait();
			var boxes = Boxes();
			d.Tap("Einstellungen");
			d.Tap("SynchronisationButton");
			d.Tap("SyncNowButton");
			Assert.Equal(35, Learner["Antworten"].AsArray().Count);
			using (var db = TelreRen.Tests.Forms.FormsLearner.Db()) // the sent answers keep their learner
				Assert.Equal(0, db.ExecuteScalar<int>("select count(*) from Antworten where SchuelerAntwort_Antwort_ID != ?", Schueler.Instance.ID));
			Assert.Equal(boxes, Boxes());
			Assert.True((bool)Learner["Markiert"]["1007"]["IstMarkiert"]);
			server.Admin("learner", "{\"email\":\"max@example.org\",\"reset\":true}");
			d.Tap("SyncNowButton");
			using (var db = TelreRen.Tests.Forms.FormsLearner.Db()) Assert.Equal(0, db.ExecuteScalar<int>("select count(*) from Antworten"));
		}

		[Fact]
		public void F10_LoginWritesLearner_SchoolAssigned_PasswordReset_RenewalRefused()
		{
			server.Admin("fahrschule", "{\"code\":\"ABC123\",\"name\":\"Fahrschule Muster\"}");
			var d = Login("Nein", "Ja");
			var s = DBController.GetSchueler();
			Assert.Equal((1001L, "max@example.org", 1), (s.ID, s.email, s.Registriert));
			d.Tap("ZuordnenButton"); // nothing typed yet: ignored, the next tap still counts
			d.Type("Fahrschulcode", "abc123");
			d.Tap("ZuordnenButton");
			d.Answer("Ja");
			Assert.Equal("ABC123", (string)Learner["Fahrschulcode"]);
			Assert.Equal("Fahrschule Muster", DBController.GetSchueler().Fahrschule);
			d.Execute("dialog OK");
			d.Tap("Einstellungen");
			d.Tap("ZugangsdatenButton");
			Assert.Contains("Fahrschule Muster", d.Print());
			d.Tap("LizenzVerlaengernButton");
			d.Type("Lizenzcode", "zz-99999999");
			d.Tap("Überprüfen");
			Assert.Contains("Die Lizenz ist ungültig.", d.Print());
			d.Answer("OK");
			d.Back();
			d.Tap("PasswortVergessenButton");
			d.Type("lizenzview", "XY-12345678");
			d.Tap("Überprüfen");
			d.Type("passwort1view", "neu123");
			d.Type("passwort2view", "neu123");
			d.Tap("Abschicken");
			Assert.Equal("neu123", (string)Learner["Password"]);
			d.Tap("SupportButton");
			d.Answer("Ja");
			Assert.Contains("Probleme bei der Anmeldung", d.Print());
			d.Answer("Probleme bei der Anmeldung");
			d.Type("Passwort", "neu123");
			d.Tap("LoginButton");
			Assert.Contains("Neue Dateien verfügbar", d.Print()); // the login with the new password syncs
		}

		[Fact]
		public void F11_RegistrationAndDeviceModeRefusedByLicenceCheck()
		{
			var d = global::TelreRen.Mobile.Forms.Head.FormsHead.Start(data);
			d.Answer("Registrieren");
			d.Type("Lizenzcode", "AB-12345678");
			d.Tap("Lizenzcode prüfen");
			Assert.Contains("Der Lizenzcode ist ungültig.", d.Print());
			d.Answer("OK");
			Assert.False(((Button)d.CurrentPage.FindByName("RegisterButton")).IsEnabled);
			d.Tap("Einstellungen");
			d.Answer("Fahrschulmodus");
			d.Type("Nutzername", "fahrlehrer@example.org");
			d.Type("passwortview", "geheim");
			d.Tap("Abschicken");
			Assert.Contains("Lizenzpool Fehler", d.Print());
			Assert.False(TelreRen.Mobile.Forms.Helpers.Settings.Instance.Fahrschulmodus);
		}

		[Fact]
		public void F12_MediaPackagesDownloadedUnpackedAndRecorded()
		{
			Login("Ja", "Nein");
			foreach (var f in new[] { "Bilder/1.1.02-001.jpg", "Videos/1.1.03-001.mp4", "Videos/1.1.03-001_start.jpg" })
				Assert.True(File.Exists(Path.Combine(data, f)), f);
			Assert.Empty(Directory.GetFiles(data, "*.zip", SearchOption.AllDirectories));
			var rows = new[] { "Bilder", "Videos" }.SelectMany(t => DBController.GetFileList(t).GetAwaiter().GetResult());
			Assert.Equal(new[] { "Bilder_B_1.zip unzipped", "Videos_B_1.zip unzipped" }, rows.Select(r => r.Name + " " + r.Status).OrderBy(x => x));
		}
	}
}
