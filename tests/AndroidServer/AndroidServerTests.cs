using System;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using AndroidHost;
using BribeVo;
using TelreRen.Tests.Support;
using Servicestack_SyncClient;
using ServiceStack;
using Xunit;

namespace TelreRen.Tests.AndroidServer
{
	// The Android app from its MainLauncher against stubs/SyncServer: the settings point it at the server the test starts.
	[Collection("DBController")]
	public class AndroidServerTests : IClassFixture<SyncServerFixture>, IDisposable
	{
		static readonly string[] Vars = { "TELREREN_SYNC_URL", "TELREREN_REGISTER_URL", "TELREREN_DOWNLOAD_URL" };
		readonly string[] saved = Vars.Select(Environment.GetEnvironmentVariable).ToArray();
		readonly Driver app = new Driver();
		readonly SyncServerFixture server;
		readonly string dir = Dir();

		static string Dir() => Path.Combine(Path.GetTempPath(), "androidserver-" + Guid.NewGuid().ToString("N"));

		public AndroidServerTests(SyncServerFixture server)
		{
			this.server = server;
			foreach (var v in Vars) Environment.SetEnvironmentVariable(v, server.BaseUrl + (v == "TELREREN_DOWNLOAD_URL" ? "Download/" : ""));
		}

		public void Dispose()
		{
			for (int i = 0; i < Vars.Length; i++) Environment.SetEnvironmentVariable(Vars[i], saved[i]);
		}

		// A learner known to the server (its admin route), on the sample catalogue version.
		long Learner(string email, string lizenz = "") => (long)JsonNode.Parse(server.Admin("learner",
			$"{{\"email\":\"{email}\",\"password\":\"geheim1\",\"vorname\":\"Max\",\"name\":\"Muster\",\"version\":12,\"lizenz\":\"{lizenz}\"}}"))["ID"];

		// From the start's login-or-register dialog to the login screen, name and password typed.
		string Login(string email, string pw = "geheim1", string data = null)
		{
			app.Start(data ?? dir);
			app.Do("dialog Anmelden");
			return Credentials(email, pw);
		}

		string Credentials(string email, string pw)
		{
			app.Do("pick 1");
			app.Do("type " + email);
			app.Do("dialog positive");
			app.Do("pick 2");
			app.Do("type " + pw);
			return app.Do("dialog positive");
		}

		void Row(int n, string text)
		{
			app.Do("pick " + n);
			app.Do("type " + text);
			app.Do("dialog positive");
		}

		// What the server holds for a learner (its state file).
		JsonNode Held(string email) => JsonNode.Parse(File.ReadAllText(Path.Combine(server.DataFolder, "server.json")))["Learners"].AsArray()
			.First(x => (string)x["Email"] == email);

		// A known learner logged in, the dialog declined, on the settings screen (Einstellungen2).
		void Settings(string email)
		{
			Learner(email);
			Login(email);
			app.Do("dialog Nein");
			app.Do("pick 4");
		}

		// The settings the server now holds, read back through the app's own client and the learner's NutzerId.
		(bool ErstErwerb, string Klassen, string Sprache) Sent()
		{
			var e = new SynServiceRequestClient(server.BaseUrl + "api", "", "", u => new JsonServiceClient(u)).DownloadEinstellungen(DBController.GetSchueler().Kennwort).Result.Einstellungen;
			return (e.ErstErwerb, string.Join(",", e.Klassen), e.Sprache);
		}

		[Fact]
		public void A2_ChosenClassesAreSavedAndSent()
		{
			Settings("a2@example.org");
			Assert.Contains("== KlassenActivity", app.Do("pick 1"));
			Assert.Contains("1: (MotorradA) | A | (ic_menu_done)", app.Do("pick 1"));
			Assert.Equal("B,A", Sent().Klassen);
			app.Do("tap Erweiterung");
			Assert.Contains("1: (MotorradA) | A | (ic_menu_done)", app.Do("pick 1"));
			Assert.Contains(DBController.GetSelectedClassesFaster(true), k => k.Name == "A" && k.IsSelected != 0);
			Assert.Equal((false, "A", "DE"), Sent());
			server.Admin("learner", "{\"email\":\"a2@example.org\",\"klassen\":[\"B\",\"A\"],\"erstErwerb\":1}");
			app.Do("tap Ersterwerb");
			Assert.Contains("[Server] [Mobil]", app.Do("pick 0"));
			var s = app.Do("dialog Server");
			Assert.Contains("0: (Pkw) | B | (ic_menu_done)", s);
			Assert.DoesNotContain("progress:", s);
		}

		[Fact]
		public void A10_LanguageAndReadAloudSavedAndSent()
		{
			Settings("a10@example.org");
			Assert.Contains("== SprachauswahlActivity", app.Do("pick 2"));
			Assert.DoesNotContain("progress:", app.Do("pick 1")); // the footer row starts no sync
			Assert.Contains("3: Sprachausgabe | (item_check)", app.Do("pick 3"));
			Assert.Contains("6: Englisch | (item_check)", app.Do("pick 6"));
			Assert.Equal(("EN", "EN"), (DBController.GetSchueler().Sprache, Sent().Sprache));
			Assert.True(global::Android.App.Application.Context.GetSharedPreferences("settings", 0).GetBoolean("speakeron", false));
			app.Do("pick 7"); // Französisch: its topics and a question (of topic 6, no pictures) show texts
			app.Do("back");
			app.Do("back");
			app.Do("pick 0");
			Assert.Matches(@"== FrageActivity[\s\S]*<\w[^>]*> #preftext", app.Do("pick 8"));
		}

		[Fact]
		public void A11_LoginSyncsAndAssignsDrivingSchool()
		{
			var id = Learner("a11@example.org");
			server.Admin("fahrschule", "{\"code\":\"FA1111\",\"name\":\"Fahrschule Elf\"}");
			Assert.Contains("Sie sind noch keiner Fahrschule zugeordnet", Login("a11@example.org"));
			var s = DBController.GetSchueler();
			Assert.Equal((id, "a11@example.org", 1, 12), (s.ID, s.email, s.Registriert, s.VersionId));
			app.Do("dialog Ja");
			app.Do("tap Fahrschulcode");
			app.Do("type fa1111");
			Assert.Contains("Fahrschulcode gültig - Fahrschule Elf", app.Do("dialog positive"));
			Assert.Contains("Fahrschulzuordnung | Fahrschule Elf", app.Do("dialog Ja"));
			Assert.Equal("Fahrschule Elf", DBController.GetSchueler().Fahrschule);
		}

		[Fact]
		public void A12_RegistrationNeedsConsentAndIsRefused()
		{
			app.Start(dir);
			app.Do("dialog Registrieren");
			Row(1, "neu@example.org");
			Row(2, "Erika");
			Row(3, "Muster");
			Row(4, "geheim1");
			Row(5, "geheim1");
			Row(6, "XY-00000001");
			Assert.Contains("dialog: Datenschutzbestimmungen", app.Do("pick 10"));
			app.Do("dialog Ok");
			app.Do("pick 8");
			app.Do("pick 1");
			Assert.Contains("Datenschutzbestimmungen | akzeptiert", app.Do("back"));
			Assert.Contains("dialog: Der Lizenzcode ist ungültig. - Die Lizenz konnte nicht registriert werden.", app.Do("pick 10"));
			Assert.NotEqual(1, DBController.GetSchueler().Registriert);
		}

		[Fact]
		public void A13_DrivingSchoolDeviceRefusedAndScreenOffForcesLogin()
		{
			app.Start(dir);
			app.Do("dialog Registrieren");
			for (int i = 0; i < 5; i++) app.Do("tap Registrierung");
			Row(1, "fs@example.org");
			Row(2, "geheim1");
			Assert.Contains("dialog: Lizenzpool Fehler - Im Lizenzpool ist keine Lizenz frei.", app.Do("pick 3"));
			Assert.Contains("== FahrschulRegistrierungActivity", app.Do("broadcast android.intent.action.SCREEN_OFF"));
			// The mode as a granted device registration leaves it: the next screen-off asks for a new login.
			var prefs = global::Android.App.Application.Context.GetSharedPreferences("settings", global::Android.Content.FileCreationMode.Private);
			prefs.Edit().PutBoolean("fahrschulmodus", true).PutString("fahrschulmodusguid", "G1").PutString("fahrschulmodusname", "Fahrschule").Commit();
			Assert.Matches(@"^== StartActivity2[\s\S]*\[Anmelden\] \[Registrieren\]", app.Do("broadcast android.intent.action.SCREEN_OFF"));
			Assert.True(prefs.GetBoolean("make_new_sync", false));
		}

		[Fact]
		public void A14_ForgottenPasswordIsReset()
		{
			Learner("a14@example.org", "XY-14141414");
			app.Start(dir);
			app.Do("dialog Anmelden");
			app.Do("pick 4");
			Row(3, "XY-14141414");
			Assert.Contains("Nutzername | a14@example.org", app.Do("pick 4"));
			Row(4, "neu1414");
			Row(5, "neu1414");
			Assert.Contains("== ZugangsdatenActivity", app.Do("pick 6"));
			Credentials("a14@example.org", "neu1414");
			Assert.Equal(1, DBController.GetSchueler().Registriert);
		}

		[Fact]
		public void A15_RenewalIsRefused()
		{
			Learner("a15@example.org");
			Login("a15@example.org");
			app.Do("dialog Ja");
			Assert.Contains("== LizenzverlaengernActivity", app.Do("tap Lizenz verlängern"));
			Row(2, "AB-15151515");
			Assert.Contains("dialog: Die Lizenz ist ungültig. - Der Lizenzcode ist ungültig.", app.Do("pick 3"));
		}

		[Fact]
		public void A16_SyncNowSendsUpAndSecondDeviceGetsStatusExamsSettings()
		{
			Learner("a16@example.org");
			Login("a16@example.org");
			app.Do("dialog Nein");
			foreach (var c in new[] { "pick 4", "pick 4", "pick 5", "pick 1", "back", "back", "back" }) app.Do(c);
			if (app.Do("pick 1").Contains("[Zum Download]")) app.Do("dialog Abbrechen");
			app.Do("tap abgebenbutton");
			app.Do("dialog Bewerten");
			app.Do("back");
			foreach (var nr in new[] { 1010, 1001, 1004 }) // GewFehler 2, 3, 4, answered right
			{
				var f = DBController.GetFrage(nr);
				f.IstRichtig = 1;
				DBController.InsertAntwort(f, null, "B", true);
			}
			var boxes = Boxes(dir);
			// Automatic sync set to "Nie": the exam stays on the device until "Jetzt synchronisieren".
			Assert.Empty(Held("a16@example.org")["Pruefungen"].AsArray());
			app.Do("pick 4");
			Assert.Contains("5: Synchronisation | Nie", app.Do("pick 4"));
			app.Do("pick 3");
			Assert.Equal(boxes, Boxes(dir));
			using (var db = new SQLite.SQLiteConnection(Path.Combine(dir, "files", "fenvizaschueler.sqlite"))) // the sent answers keep their learner
				Assert.Equal(0, db.ExecuteScalar<int>("select count(*) from Antworten where SchuelerAntwort_Antwort_ID != ?", DBController.GetSchueler().ID));
			var l = Held("a16@example.org");
			Assert.Single(l["Pruefungen"].AsArray());
			Assert.NotEmpty(l["Antworten"].AsArray());

			var second = Dir();
			Login("a16@example.org", data: second);
			Assert.Single(DBController.GetSimulationen());
			Assert.Contains(DBController.GetSelectedClassesFaster(true), k => k.Name == "B" && k.IsSelected != 0);
			Assert.Equal(boxes, Boxes(second));
		}

		// The answered questions' boxes on a device: "Nr:box,...".
		static string Boxes(string data)
		{
			using (var db = new SQLite.SQLiteConnection(Path.Combine(data, "files", "fenvizaschueler.sqlite")))
				return db.ExecuteScalar<string>("select group_concat(SylevexNr || ':' || KastenNr) from (select * from FrageStatusMenge where istBeantwortet = 1 order by SylevexNr)");
		}

		[Fact]
		public void A17_MediaListedFetchedUnpackedRecorded()
		{
			Settings("a17@example.org");
			Assert.Contains("3: Bilder | Benötigter Speicherplatz", app.Do("pick 5"));
			Assert.Contains("3: Bilder | (item_check)", app.Do("pick 3"));
			Assert.Contains("4: Videos | (item_check)", app.Do("pick 4"));
			var files = Path.Combine(dir, "files");
			Assert.True(File.Exists(Path.Combine(files, "Bilder", "blank.png")) && File.Exists(Path.Combine(files, "Videos", "blank.mp4")));
			Assert.False(File.Exists(Path.Combine(files, "Bilder_B_1.zip")));
			Assert.Equal(new[] { "Bilder_B_1.zip", "Videos_B_1.zip" }, DBController.GetAktiveDateien().Select(d => d.Name).OrderBy(n => n));
			app.Do("back");
			app.Do("back");
			app.Do("pick 2");
			Assert.DoesNotContain("[Zum Download]", app.Do("pick 1"));
			Assert.Matches(@"== FrageBildActivity\s+<[^>]+/Bilder/[^>]+\.jpg> #imageView", app.Do("tap abbildung"));
		}
	}
}
