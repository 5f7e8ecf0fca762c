// F4: every question filter and the search — driven from the Forms head
using System.Text.RegularExpressions;
using TelreRen.Mobile.Forms.ContentPages;
using FormsStandIn;
using Xunit;

namespace TelreRen.Tests.Forms
{
	[Collection("Forms")]
	public class FilterTests
	{
		static int Shown(FormsDriver d) => int.Parse(Regex.Match(d.Print(), @"Frage (\d+)").Groups[1].Value);

		static int Catalogue(string sql, int nr)
		{
			using (var db = FormsLearner.Db()) return db.ExecuteScalar<int>(sql, nr);
		}

		[Fact]
		public void F4_FiltersAndSearch_ShowTheirQuestions()
		{
			var d = FormsLearner.Start();
			d.Tap("Fragenfilter");
			d.Tap("Falsch beantwortete Fragen");
			Assert.IsType<FragenFilterXamlPage>(d.CurrentPage); // nothing answered wrong yet
			d.Tap("Suche");
			d.Answer("Suchen", "Ball");
			Assert.Contains("Ball", d.Print());
			int nr = d.Answer(false);
			d.Tap(">");
			d.Tap("Markieren");
			d.Back();
			foreach (var filter in new[] { "Falsch beantwortete Fragen", "Markierte Fragen" })
			{
				d.Tap(filter);
				Assert.Contains("1 / 1", d.Print());
				Assert.Equal(nr, Shown(d));
				d.Back();
			}
			foreach (var (filter, art) in new[] { ("Verkehrszeichen", 10), ("Bildfragen", 9), ("Videofragen", 11) })
			{
				d.Tap(filter);
				Assert.Equal(art, Catalogue("select Art from fenvizakatalog.Fragen where Nr = ?", Shown(d)));
				d.Back();
			}
			d.Tap("Zahlenfragen");
			Assert.Contains("| entry: \"\" |", d.Print());
			d.Back();
			d.Tap("Neue Fragen");
			Assert.Equal(0, Catalogue("select count(*) from fenvizakatalog.Fragen f join fenvizakatalog.FragenVersions v on v.Frage_ID = f.ID where f.Nr = ? and v.Version_ID = 18", Shown(d)));
			d.Back();
			d.Tap("Zufallsfragen");
			d.Answer("10");
			Assert.Contains("\n  1 / 10\n", d.Print()); // drawn from all the class's questions
			d.Back();
			d.Tap("Schwierigste Fragen");
			Assert.IsType<FragenFilterXamlPage>(d.CurrentPage); // the hardest questions come with a sync
		}
	}
}
