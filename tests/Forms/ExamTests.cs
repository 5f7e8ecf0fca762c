// F5-F7: exam simulation drawn, answered, evaluated, reviewed and listed in the statistics; the official exam sheets — driven from the Forms head
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace TelreRen.Tests.Forms
{
	[Collection("Forms")]
	public class ExamTests
	{
		[Fact]
		public void F5_Exam_DrawnAnsweredEvaluatedReviewed()
		{
			var d = FormsLearner.Start();
			d.Tap("Prüfungssimulation");
			d.Tap("Weiter"); // reference-vehicle notice
			d.Menu();
			var list = d.Print();
			var points = Regex.Matches(list, @"\d+\. (\d+) \| (\d) Punkte").Select(m => (n: int.Parse(m.Groups[1].Value), p: int.Parse(m.Groups[2].Value))).ToList();
			Assert.Equal(30, points.Count);
			int hard = points.First(x => x.p == 5).n; // a hard basic question answered right
			d.Pick(hard, "listView"); // the menu stays open
			d.Answer(true);
			d.Tap(">");
			d.Tap("Simulation beenden");
			d.Answer("Bewerten");
			var result = d.Until("Simulationsbewertung");
			Assert.Contains("B | nicht bestanden", result);
			int expected = points.Where(x => x.n != hard && x.n <= 20).Sum(x => x.p);
			Assert.Contains("Fehlerpunkte | " + expected + "\n    2. Anzahl richtige Antworten | 1", result);
			using (var db = FormsLearner.Db())
				Assert.Equal(0, db.ExecuteScalar<int>("select Bestanden from Pruefungsimulations"));
			d.Tap("Anzahl richtige Antworten");
			Assert.Contains("1 / 1", d.Print());
			d.Back();
			d.Tap("Anzahl falsch beantwortete schwierige Fragen");
			Assert.Contains("1 / " + (points.Count(x => x.n <= 20 && x.p == 5) - 1), d.Print());
			d.Back();
			d.Back();
			d.Tap("Statistik");
			d.Tap("Prüfung");
			Assert.Contains("1. Klasse B | " + System.DateTime.Now.ToString("dd.MM.yyyy"), d.Print());
			Assert.Contains("| nicht bestanden", d.Print());
		}
	
		[Fact]
		public void F5_ExamListedAtTheTimeItWasTaken_OutsideUtc()
		{
			var tz = System.Environment.GetEnvironmentVariable("TZ");
			System.Environment.SetEnvironmentVariable("TZ", "Europe/Berlin");
			System.TimeZoneInfo.ClearCachedData();
			try
			{
				var d = FormsLearner.Start();
				d.Tap("Prüfungssimulation");
				d.Tap("Weiter");
				d.Menu();
				var before = System.DateTime.Now.ToString("dd.MM.yyyy HH:mm");
				d.Tap("Simulation beenden");
				d.Answer("Bewerten");
				d.Until("Simulationsbewertung");
				var after = System.DateTime.Now.ToString("dd.MM.yyyy HH:mm");
				d.Back();
				d.Back();
				d.Tap("Statistik");
				d.Tap("Prüfung");
				Assert.Matches("1. Klasse B \\| (" + before + "|" + after + ")", d.Print());
			}
			finally
			{
				System.Environment.SetEnvironmentVariable("TZ", tz);
				System.TimeZoneInfo.ClearCachedData();
			}
		}

		[Fact]
		public void F6_Sheet_AnsweredEvaluatedShownInOverview()
		{
			var d = FormsLearner.Start();
			d.Tap("Lernen nach Bogen");
			d.Tap("Bogen 2");
			int nr = d.Answer(true);
			d.Menu();
			d.Tap("Simulation beenden");
			d.Answer("Bewerten");
			var result = d.Until("Simulationsbewertung");
			Assert.Contains("B | nicht bestanden", result);
			using (var db = FormsLearner.Db())
				Assert.Equal(0, db.ExecuteScalar<int>("select Status from BogenStatus where Nummer = 2 and Antworten like ?", "%\"Nr\":" + nr + ",\"R\":1%"));
			d.Back();
			d.Back();
			d.Tap("Lernen nach Bogen");
			Assert.Contains("2. Bogen 2 | " + System.DateTime.Now.ToString("dd.MM.yyyy"), d.Print());
			Assert.Contains("| nicht bestanden", d.Print());
			d.Tap("Bogen 2");
			d.Answer("Auswertung");
			string Table(string page) => page.Substring(page.IndexOf("— Gesamt")).Split("\nnote:")[0];
			Assert.Equal(Table(result), Table(d.Until("Simulationsbewertung")));
		}
	}
}
