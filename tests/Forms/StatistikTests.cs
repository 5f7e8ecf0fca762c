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
			d.Tap("Statistik");
			var tile = d.Print();
			d.Tap("Lernen nach Themen");
			var topics = Regex.Matches(d.Print(), @"\| (\d+) / (\d+)").Select(m => (r: int.Parse(m.Groups[1].Value), n: int.Parse(m.Groups[2].Value))).ToList();
			Assert.Equal(1, topics.Sum(t => t.r));
			Assert.Contains("Lernen nach Themen\n  " + Math.Round(100.0 / topics.Sum(t => t.n)) + "%", tile);
		}
	}
}
