using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using BribeVo;
using Xunit;

namespace TelreRen.Tests.BribeVoTests
{
	// The app's start (StartActivity2): copy the .jet assets, SetupDatabase, UpdateDatabase; then a learner row
	// as the login writes it and class B chosen on the first-licence screen.
	[Collection("DBController")]
	public class DbTests : IDisposable
	{
		readonly string dir = Path.Combine(Path.GetTempPath(), "bribevo-" + Guid.NewGuid().ToString("N"));
		readonly Schueler schueler;

		public DbTests()
		{
			var assets = AppContext.BaseDirectory;
			while (!Directory.Exists(Path.Combine(assets, "001_TelreRen"))) assets = Path.GetDirectoryName(assets);
			assets = Path.Combine(assets, "001_TelreRen", "src", "TelreRen", "Assets");
			Directory.CreateDirectory(dir);
			File.Copy(Path.Combine(assets, "Katalog_042018v2.jet"), Path.Combine(dir, "Katalog_042018v2.sqlite"));
			File.Copy(Path.Combine(assets, "fenvizaschueler.jet"), Path.Combine(dir, "fenvizaschueler.sqlite"));
			DBController.SetupDatabase(Path.Combine(dir, "fenvizaschueler.sqlite"), Path.Combine(dir, "Katalog_042018v2.sqlite"));
			DBController.UpdateDatabase();

			schueler = DBController.GetSchueler();
			schueler.ID = 1;
			schueler.email = "learner@test.example";
			schueler.VersionId = DBController.GetMaxVersion();
			schueler.Sprache = "DE";
			DBController.InsertOrUpdateSchueler(schueler);

			var verwaltung = new Klasse();
			var klassen = verwaltung.Ersterwerb(schueler.Modus);
			klassen.Find(k => k.Name == "B").IsSelected = 1;
			verwaltung.ToggleKlassen(klassen, true);
			DBController.UpdateSelectedClasses(klassen, schueler.ID);
			DBController.UpdateThemenTabelle();
		}

		public void Dispose()
		{
			DBController.CloseConnection();
			Directory.Delete(dir, true);
		}

		static void Beantworte(Frage f, bool richtig)
		{
			foreach (var a in f.Antworten)
			{
				if (a.Typ == AnswerType.MultiSelect) a.IsSelected = (a.IsCorrect == 1) == richtig;
				else a.EnteredText = richtig ? a.CorrectAnswerText : "x";
			}
		}

		[Fact]
		public async Task Exam_DrawnForClass_JudgedAndRestoredFromStore()
		{
			// Drawing loops until the catalogue supplies enough questions: a timeout fails instead of hanging.
			var sim = await Task.Run(() => new PruefungsSimulation()).WaitAsync(TimeSpan.FromSeconds(60));
			Assert.Equal(new[] { FragenType.Grundstoff, FragenType.Zusatzstoff }, sim.PruefungsFragenListe.Select(p => p.Art));
			Assert.Equal(sim.PruefungsFragenListe.Sum(p => p.Fragen.Count), sim.AlleFragen.Count);
			// The exam screen swaps each question drawn by number for its variant, then answers it.
			foreach (var p in sim.PruefungsFragenListe)
				for (int i = 0; i < p.Fragen.Count; i++)
				{
					if (p.Fragen[i].AmtlNr == null)
					{
						p.Fragen[i] = DBController.GetFragenVariante(p.Fragen[i].Mutterfrage);
						p.Fragen[i].CreateAntworten();
					}
					Beantworte(p.Fragen[i], true);
				}
			sim.Auswerten();
			var b = sim.Klassen.Single(k => k.Name == "B");
			Assert.True(b.Bestanden);

			sim.SpeicherSimulation();
			var gespeichert = new PruefungsSimulation(sim.ID);
			Assert.Equal(sim.AlleFragen.Count, gespeichert.AlleFragen.Count);
			Assert.True(gespeichert.Klassen.Single(k => k.Name == "B").Bestanden);
		}
	}
}
