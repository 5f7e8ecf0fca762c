// Forms tests: the app started from its head on a data folder whose learner DB holds what a login and its first sync write
using System;
using System.IO;
using System.Linq;
using FormsStandIn;
using SQLite;
using TelreRen.Mobile.Forms;

namespace TelreRen.Tests.Forms
{
	static class FormsLearner
	{
		public const string Email = "lea@example.org";

		/// <summary>Learner row as ZugangsdatenPage's login (RegisterDevice) and Sync's DownloadEinstellungen write it:
		/// registered, the licence code given (none by default), catalogue 19, first licence of the class given; then the app's start and the
		/// topic table rebuilt as that sync does. The first-use video notice is answered.</summary>
		public static FormsDriver Start(string klasse = "B", bool einblendung = false, string lizenz = "")
		{
			var dir = Path.Combine(Path.GetTempPath(), "forms-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(dir);
			var db = Path.Combine(dir, DBController.schuelerDBFilename);
			using (var s = typeof(DBController).Assembly.GetManifestResourceStream("TelreRen.Mobile.Forms.Database." + DBController.schuelerDBFilename))
			using (var f = File.Create(db)) s.CopyTo(f);
			using (var c = new SQLiteConnection(db))
			{
				long now = DateTime.Now.Ticks;
				c.Execute("insert into Schueler(ID, Name, Vorname, email, Kennwort, Modus, Registriert, VersionId, Revision, Sprache, Lizenz, ThemenKatalogId,"
					+ " LernkarteiAktiv, Vergessenskurve, Schwellwert, PruefungInProzent, MaxAllowedPruefungen, AbgegebenePruefungen, LizenzRegistriertAm,"
					+ " LizenzGueltigBis, LastSyncedDate, EinblendungAktiv, LastSyncedIDAntwort, LastSyncedIDPruefung, SyncFehlerAnzahl, LastFSZuordnung)"
					+ " values (1, 'Muster', 'Lea', ?, ?, 0, 1, 19, 0, 'DE', ?, 1, 1, 30, 0, 0, 0, 0, ?, 0, ?, ?, 0, 0, 0, 0)",
					Email, DBController.GetMD5Hash(Email + "_salt_placeholder" + "geheim1"), lizenz, now, now, einblendung);
				c.Execute("insert into Ausbildungsklassen values (?, ?, 1)", klasse == "B" ? 1 : 2, klasse);
			}
			var d = Mobile.Forms.Head.FormsHead.Start(dir);
			DBController.UpdateThemenTabelle().Wait();
			if (d.Print().Contains("[alert] Neu: Video-Tutorials")) d.Answer("OK");
			return d;
		}

		public static SQLiteConnection Db()
		{
			var c = new SQLiteConnection(Path.Combine(Xamarin.Forms.Stubs.DataFolder.Path, DBController.schuelerDBFilename));
			c.Execute("attach database ? as fenvizakatalog", Path.Combine(Xamarin.Forms.Stubs.DataFolder.Path, DBController.katalogDBFilename));
			return c;
		}

		public class Key { public int Nr { get; set; } public int A1 { get; set; } public int A2 { get; set; } public int A3 { get; set; } public string W { get; set; } public string T1 { get; set; } public string T2 { get; set; } public string T3 { get; set; } }

		/// <summary>Answers the question shown with the catalogue's key: all its right answers, else its first wrong one.</summary>
		public static int Answer(this FormsDriver d, bool right)
		{
			int nr = int.Parse(System.Text.RegularExpressions.Regex.Match(d.Print(), @"Frage (\d+)").Groups[1].Value);
			Key k;
			using (var db = Db())
				k = db.Query<Key>("select f.Nr, f.Antwort1 A1, f.Antwort2 A2, f.Antwort3 A3, f.AntwortWert1 W, i.Antwort1 T1, i.Antwort2 T2, i.Antwort3 T3"
					+ " from fenvizakatalog.Fragen f join fenvizakatalog.FragenVersions v on v.Frage_ID = f.ID join fenvizakatalog.IntFragen i on i.Frage_ID = f.ID"
					+ " where f.Nr = ? and v.Version_ID = 19 and i.Sprache = 'DE'", nr)[0];
			if (k.W != null) d.Type("entry", right ? k.W : k.W + "1");
			else
				foreach (var (flag, text) in new[] { (k.A1, k.T1), (k.A2, k.T2), (k.A3, k.T3) }.Where(a => (a.Item1 == 1) == right).Take(right ? 3 : 1))
					d.Tap(text);
			return nr;
		}

		/// <summary>Prints until the page shows the text (async work on the database outlasts the loop's quiet time).</summary>
		public static string Until(this FormsDriver d, string text)
		{
			string p = d.Print();
			for (int i = 0; i < 20 && !p.Contains(text); i++) { System.Threading.Thread.Sleep(200); p = d.Print(); }
			return p;
		}
	}
}
