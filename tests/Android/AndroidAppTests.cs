using System;
using System.IO;
using AndroidHost;
using BribeVo;
using Xunit;

namespace TelreRen.Tests.Android
{
	// The Android app from its MainLauncher on the platform stand-in, driven like the touch screen.
	[Collection("DBController")]
	public class AndroidAppTests
	{
		readonly Driver app = new Driver();
		string dir = Path.Combine(Path.GetTempPath(), "android-" + Guid.NewGuid().ToString("N"));

		static AndroidAppTests()
		{
			// No server in these tests: sync calls are refused at once.
			Environment.SetEnvironmentVariable("TELREREN_SYNC_URL", "http://127.0.0.1:9/");
			Environment.SetEnvironmentVariable("TELREREN_REGISTER_URL", "http://127.0.0.1:9/");
		}

		// First start installs the databases; the learner row is then written as a login leaves it, and the app starts again.
		string LoggedIn(string sprache = "DE", bool klasseB = true)
		{
			app.Start(dir);
			DBController.InsertOrUpdateSchueler(new Schueler { ID = 7, email = "max@example.org", Vorname = "Max", Name = "Muster", Kennwort = "x",
				Registriert = 1, VersionId = DBController.GetMaxVersion(), Lizenz = "PM-TEST", Sprache = sprache, LastSyncedDate = DateTime.Now });
			var s = app.Start(dir);
			if (!klasseB)
				return s;
			app.Do("pick 0");
			app.Do("pick 0");
			app.Do("back");
			return app.Do("print");
		}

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
		public void A2_ChosenClassIsSaved()
		{
			var s = LoggedIn(klasseB: false);
			Assert.Contains("== KlassenActivity", app.Do("pick 0"));
			Assert.Matches(@"0: \(Pkw\) \| B \| \(ic_menu_done\)", app.Do("pick 0"));
			Assert.Contains(DBController.GetSelectedClassesFaster(true), k => k.Name == "B" && k.IsSelected != 0);
		}
	}
}
