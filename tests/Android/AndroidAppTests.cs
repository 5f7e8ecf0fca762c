using System;
using System.IO;
using System.Linq;
using AndroidHost;
using BribeVo;
using TelreRen.Tests.Support;
using Xunit;

namespace TelreRen.Tests.Android
{
	// The Android app from its MainLauncher on the platform stand-in, driven like the touch screen.
	[Collection("DBController")]
	public class AndroidAppTests : IClassFixture<SyncServerFixture>, IDisposable
	{
		readonly Driver app = new Driver();
		string dir = Path.Combine(Path.GetTempPath(), "android-" + Guid.NewGuid().ToString("N"));

		readonly string[] saved = { Environment.GetEnvironmentVariable("TELREREN_SYNC_URL"), Environment.GetEnvironmentVariable("TELREREN_REGISTER_URL") };

		public void Dispose()
		{
			Environment.SetEnvironmentVariable("TELREREN_SYNC_URL", saved[0]);
			Environment.SetEnvironmentVariable("TELREREN_REGISTER_URL", saved[1]);
			try { Directory.Delete(dir, true); } catch (IOException) { }
		}

		// The app syncs with a SyncServer of this class (it knows no learner of these tests).
		public AndroidAppTests(SyncServerFixture server)
		{
			Environment.SetEnvironmentVariable("TELREREN_SYNC_URL", server.BaseUrl);
			Environment.SetEnvironmentVariable("TELREREN_REGISTER_URL", server.BaseUrl);
		}

		// First start installs the databases; the learner row is then written as a login leaves it (a licence code only where a test gives one), and the app starts again.
		string LoggedIn(string sprache = "DE", bool klasseB = true, string lizenz = "")
		{
			app.Start(dir);
			DBController.InsertOrUpdateSchueler(new Schueler { ID = 7, email = "max@example.org", Vorname = "Max", Name = "Muster", Kennwort = "x",
				Registriert = 1, VersionId = DBController.GetMaxVersion(), Lizenz = lizenz, Sprache = sprache, LastSyncedDate = DateTime.Now });
			var s = app.Start(dir);
			if (!klasseB)
				return s;
			app.Do("pick 0");
			app.Do("pick 0");
			app.Do("back");
			return app.Do("print");
		}

		// The sample data ship no media: a question with a picture first reports it missing.
		string NoMissingMedia(string screen) => screen.Contains("[Zum Download]") ? app.Do("dialog Abbrechen") : screen;

		[Fact]
		public void A1_StartInstallsDatabasesAndGatesUnregisteredLearner()
		{
			var s = app.Start(dir);
			Assert.Contains("== StartActivity2", s);
			Assert.Contains("Lernen nach Themen", s);
			Assert.Contains("[Anmelden] [Registrieren]", s);
			Assert.True(File.Exists(Path.Combine(dir, "files", "Katalog_042018v2.sqlite")));
			Assert.Contains("== ArabischWarnungActivity", LoggedIn("AR", false));
		}

		[Fact]
		public void A3_TopicAnswerIsStoredAndMovesBox()
		{
			LoggedIn();
			Assert.Contains("7: 5. Umweltschutz", app.Do("pick 0"));
			var s = NoMissingMedia(app.Do("pick 7"));
			app.Do("tap markierenbtn");
			var frage = DBController.GetFrage(int.Parse(System.Text.RegularExpressions.Regex.Match(s, @"Frage: (\d+)").Groups[1].Value));
			frage.CreateAntworten();
			foreach (var a in frage.Antworten)
				if (a.Typ == AnswerType.Text)
					app.Do("type " + a.CorrectAnswerText);
				else if (a.IsCorrect == 1)
					Assert.Matches(@"\[x\] \n  <" + System.Text.RegularExpressions.Regex.Escape(a.Text), app.Do("tap " + a.Text));
			Assert.Contains("2 / ", NoMissingMedia(app.Do("tap nextbutton")));
			Assert.Contains("<ic_favorite>", NoMissingMedia(app.Do("tap backbutton")));
			Assert.Equal(1, DBController.GetKaesten().FindAll(k => k.Nr > 1).Sum(k => k.AnzahlFragen));
			// after a restart the same question (listed last, as answered) is answered again, wrong this time
			app.Start(dir);
			app.Do("pick 0");
			s = NoMissingMedia(app.Do("pick 7"));
			for (int i = 0; i < 5 && !s.Contains("Frage: " + frage.Nr + " "); i++)
				s = NoMissingMedia(app.Do("tap nextbutton"));
			foreach (var a in frage.Antworten.FindAll(a => a.IsCorrect == 0))
				app.Do(a.Typ == AnswerType.Text ? "type 1" + a.CorrectAnswerText : "tap " + a.Text);
			app.Do("tap nextbutton");
			Assert.Equal(0, DBController.GetLastAntwortForFrage(frage.Nr).IstRichtig);
			Assert.Equal(0, DBController.GetKaesten().FindAll(k => k.Nr > 1).Sum(k => k.AnzahlFragen));
		}

		[Fact]
		public void A4_FlashCardBoxIsPractised()
		{
			LoggedIn(lizenz: "PM-TEST"); // a licence code that holds the flash cards
			Assert.Matches(@"1: Box 1 \| (\d+) Fragen", app.Do("pick 1"));
			Assert.Matches(@"== FrageActivity[\s\S]*1 / \d+ #frageposition", app.Do("pick 1"));
		}

		[Fact]
		public void A5_FiltersAndRandomQuestions()
		{
			LoggedIn();
			Assert.Contains("3: Zahlenfragen | 3", app.Do("pick 2"));
			Assert.Contains("1 / 3 #frageposition", app.Do("pick 3"));
			app.Do("back");
			Assert.Contains("== ZufaelligeFragenAuswahlActivity", app.Do("pick 8"));
			Assert.Contains("1 / 10 #frageposition", app.Do("pick 1"));
		}

		[Fact]
		public void A6_QuestionExtras()
		{
			LoggedIn();
			app.Do("pick 2");
			app.Do("pick 3");
			Assert.Contains("== FragenInfoActivity", app.Do("tap infobtn"));
			app.Do("back");
			app.Do("tap btnSpeaker");
			Assert.Contains("speak: ", app.Do("tap preftext"));
			app.Do("back");
			NoMissingMedia(app.Do("pick 1"));
			Assert.Contains("== FrageBildActivity", app.Do("tap abbildung"));
		}

		[Fact]
		public void A7_ExamSimulationIsJudgedAndReviewed()
		{
			LoggedIn();
			// practised right first: 1025, topic 1.5's only 2-point text question, is in every class B exam
			app.Do("pick 0");
			var s = NoMissingMedia(app.Do("pick 7"));
			for (int i = 0; i < 5 && !s.Contains("Frage: 1025 "); i++)
				s = NoMissingMedia(app.Do("tap nextbutton"));
			var frage = DBController.GetFrage(1025);
			frage.CreateAntworten();
			foreach (var a in frage.Antworten.FindAll(a => a.IsCorrect == 1))
				app.Do("tap " + a.Text);
			NoMissingMedia(app.Do("tap nextbutton"));
			app.Do("back");
			app.Do("back");
			Assert.Contains("== SimulationActivity", NoMissingMedia(app.Do("pick 1")));
			app.Do("tap abgebenbutton");
			s = app.Do("dialog Bewerten");
			Assert.Contains("Klasse B | nicht bestanden", s);
			Assert.DoesNotMatch(@"richtige Antworten \| [1-9]", s);
			Assert.Contains("== PruefungssimulationDetailFragenListeActivity", app.Do("pick 6"));
			Assert.Contains("== PruefungssimulationenFrageAuswertungActivity", app.Do("pick 1"));
		}

		[Fact]
		public void A8_Statistics()
		{
			LoggedIn(lizenz: "PM-TEST"); // the box statistics need the flash-card licence
			NoMissingMedia(app.Do("pick 2"));
			app.Do("tap abgebenbutton");
			app.Do("dialog Bewerten");
			app.Do("back");
			Assert.Contains("== StatistikActivity2", app.Do("pick 4"));
			Assert.Contains("== LernenNachThemenAuswertungActivity", app.Do("pick 1"));
			app.Do("back");
			Assert.Matches(@"Box 1 \| \d+ Fragen", app.Do("pick 2"));
			app.Do("back");
			Assert.Matches(@"1: Klasse B \| .* \| nicht bestanden", app.Do("pick 3"));
		}

		[Fact]
		public void A9_Settings()
		{
			LoggedIn();
			app.Do("pick 4");
			Assert.Contains("Vibration | (item_check)", app.Do("pick 6"));
			Assert.DoesNotContain("(item_check)", app.Do("pick 2"));
			app.Do("back");
			Assert.Contains("Version: 18.4.1", app.Do("pick 8"));
			app.Do("back");
			app.Do("pick 4");
			app.Do("pick 5");
			Assert.Contains("3: in jedem Netz | (item_check)", app.Do("pick 3"));
			var prefs = global::Android.App.Application.Context.GetSharedPreferences("settings", 0);
			Assert.False(prefs.GetBoolean("vibrationon", true));
			Assert.Equal(3, prefs.GetInt("connectiontyp", 0));
		}
	}
}
