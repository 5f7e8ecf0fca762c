// F7: statistics of topics and past exams, after a question answered by error points — driven from the Forms head
using System;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace TelreRen.Tests.Forms
{
	[Collection("Forms")]
	public class StatistikTests
	{
		[Fact]
		public void F7_Statistics_CountAnsweredQuestion()
		{
			var d = FormsLearner.Start();
			d.Tap("Lernen nach Fehlerpunkten");
			d.Tap("2 Fehlerpunkte");
			d.Answer(true);
			d.Tap(">");
			d.Back();
			d.Back();
			using (var db = FormsLearner.Db()) // ten more answered right: 11 of class B's 38 questions, 28.9 %
				db.Execute("update FrageStatusMenge set istBeantwortet = 1, istRichtigBeantwortet = 1 where DegenerNr in (select f.Nr from fenvizakatalog.Fragen f"
					+ " join fenvizakatalog.FragenVersions v on v.Frage_ID = f.ID join fenvizakatalog.FahrerlaubnisklassenFragen k on k.Frage_ID = f.ID"
					+ " where v.Version_ID = 19 and k.Fahrerlaubnisklasse_ID = 1 and f.Nr not in (select DegenerNr from FrageStatusMenge where istRichtigBeantwortet = 1) limit 10)");
			d.Tap("Statistik");
			var tile = d.Print();
			d.Tap("Lernen nach Themen");
			var topics = Regex.Matches(d.Print(), @"\| (\d+) / (\d+)").Select(m => (r: int.Parse(m.Groups[1].Value), n: int.Parse(m.Groups[2].Value))).ToList();
			Assert.Equal(11, topics.Sum(t => t.r));
			Assert.Contains("Lernen nach Themen\n  " + Math.Round(1100.0 / topics.Sum(t => t.n)) + "%", tile);
		}
	}
}
