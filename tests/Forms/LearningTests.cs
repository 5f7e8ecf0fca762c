// F2-F3: learning by topics and error points; the flash-card boxes behind their licence — driven from the Forms head
using System.Linq;
using TelreRen.Mobile.Forms;
using Xunit;

namespace TelreRen.Tests.Forms
{
	[Collection("Forms")]
	public class LearningTests
	{
		[Fact]
		public void F2_NoClassChosen_EveryTapAsksForOne()
		{
			var d = FormsLearner.Start();
			using (var db = FormsLearner.Db()) db.Execute("delete from Ausbildungsklassen");
			d.Tap("Lernen nach Themen");
			Assert.Contains("Keine Klasse ausgewählt.", d.Print());
			d.Answer("OK");
			d.Back();
			d.Tap("Lernen nach Themen");
			Assert.Contains("Keine Klasse ausgewählt.", d.Print());
		}

		[Fact]
		public void F2_Topic_AnswerCheckMark_StoredAndBoxMoved()
		{
			var d = FormsLearner.Start();
			d.Tap("Lernen nach Themen");
			d.Tap("Gefahrenlehre");
			d.Tap("Grundformen");
			int right = d.Answer(true);
			d.Tap(">");
			int wrong = d.Answer(false);
			d.Tap(">");
			Assert.Contains("Frage " + wrong, d.Print()); // checked wrong: kept on screen
			d.Tap("Markieren");
			using (var db = FormsLearner.Db())
			{
				var a = db.Query<Antworten>("select * from Antworten order by rowid");
				Assert.Equal(new[] { (right, 1), (wrong, 0) }, a.Select(x => (x.DegenerNr, x.IstRichtig)));
				var s = db.Query<FrageStatusMenge>("select * from FrageStatusMenge where DegenerNr in (?, ?) order by DegenerNr = ?", right, wrong, wrong);
				Assert.True(s[0].KastenNr > 1);
				Assert.Equal((1, 1), (s[1].KastenNr, s[1].istMarkiert));
			}
			d.Back();
			d.Back();
			d.Back();
			d.Tap("Lernen nach Fehlerpunkten");
			d.Tap("5 Fehlerpunkte");
			Assert.Contains("5 Punkte", d.Print());
			// after a restart (a new process has no pooled connection) the question answered wrong is answered right
			SQLite.SQLiteAsyncConnection.ResetPool();
			d = Mobile.Forms.Head.FormsHead.Start(Xamarin.Forms.Stubs.DataFolder.Path);
			d.Tap("Lernen nach Themen");
			d.Tap("Gefahrenlehre");
			d.Tap("Grundformen");
			for (int i = 0; i < 4 && !d.Print().Contains("Frage " + wrong + " |"); i++)
				d.Tap(">");
			d.Answer(true);
			d.Tap(">");
			using (var db = FormsLearner.Db())
			{
				Assert.Equal(new[] { 0, 1 }, db.QueryScalars<int>("select IstRichtig from Antworten where DegenerNr = ? order by rowid", wrong));
				Assert.True(db.ExecuteScalar<int>("select KastenNr from FrageStatusMenge where DegenerNr = ?", wrong) > 1);
			}
		}
	
		[Fact]
		public void F3_FlashCardBoxes_OfferedOnlyWithTheirLicence()
		{
			var d = FormsLearner.Start(); // the login gave no licence code with flash cards (PM*/AR*)
			Assert.DoesNotContain("Lernkartei", d.Print());
			d.Tap("Statistik");
			Assert.Equal(new[] { "Lernen nach Themen", "Prüfung" }, d.Print().Split('\n').Select(l => l.Trim()).Where(l => l == "Lernen nach Themen" || l == "Lernkartei" || l == "Prüfung"));
		}

		[Fact]
		public void F3_FlashCardBox_PractisedAnswerMovesQuestion()
		{
			var d = FormsLearner.Start(lizenz: "PM-TEST"); // a login whose licence holds flash cards
			d.Tap("Lernkartei");
			int[] Counts() => d.Print().Split('\n').Select(l => l.Trim()).Where(l => l.Length > 0 && l.All(char.IsDigit)).Select(int.Parse).ToArray();
			var before = Counts();
			d.Tap("1");
			// the box's order is random; a film question's answers show only after the film (class B has two)
			for (int i = 0; i < 2 && d.Print().Contains("Filmfrage"); i++)
				d.Tap(">");
			int nr = d.Answer(true);
			d.Tap(">");
			d.Menu();
			d.Tap("Lernen beenden");
			using (var db = FormsLearner.Db())
			{
				Assert.Equal(1, db.ExecuteScalar<int>("select IstRichtig from Antworten where DegenerNr = ?", nr));
				int box = db.ExecuteScalar<int>("select KastenNr from FrageStatusMenge where DegenerNr = ?", nr);
				Assert.True(box > 1); // right: up by its error weight
				Assert.Equal(new[] { before[0] - 1, 0, 0, 0, 0 }.Select((n, i) => i == box - 1 ? 1 : n), Counts());
			}
		}
	}
}
