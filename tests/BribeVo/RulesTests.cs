using System.Collections.Generic;
using BribeVo;
using Xunit;

namespace TelreRen.Tests.BribeVoTests
{
	public class RulesTests
	{
		static GewaehlteKlasse K(string name, int sel, string enthaelt = null, string voraus = null, string aus = null) =>
			new GewaehlteKlasse { Name = name, IsSelected = sel, Enthaelt = enthaelt, SetztVoraus = voraus, SchliesstAus = aus };

		[Theory]
		[InlineData(true, 1)]
		[InlineData(false, 0)]
		public void ToggleKlassen_AddsRequiredOnlyForFirstLicence_LocksIncludedAndExcluded(bool ersterwerb, int cSelected)
		{
			var klassen = new List<GewaehlteKlasse> { K("CE", 1, voraus: "C"), K("C", 0, enthaelt: "C1"), K("C1", 1), K("Mofa", 1, aus: "AM"), K("AM", 1) };
			new Klasse().ToggleKlassen(klassen, ersterwerb);
			Assert.Equal(cSelected, klassen[1].IsSelected);
			Assert.Equal(cSelected == 0, klassen[2].IsSelectable);
			Assert.Equal(cSelected == 0 ? 1 : 0, klassen[2].IsSelected);
			Assert.False(klassen[4].IsSelectable);
			Assert.Equal(0, klassen[4].IsSelected);
			Assert.True(klassen[0].IsSelectable);
		}

		[Fact]
		public void SetupKlassen_DropsGrundstoffAndForExtensionMofa()
		{
			var klassen = new List<GewaehlteKlasse> { K("Grundstoff", 1), K("Mofa", 1), K("B", 1) };
			new Klasse().SetupKlassen(klassen, true, true);
			Assert.Equal("B", Assert.Single(klassen).Name);
			Assert.Equal(0, klassen[0].IsSelected);
		}

		// A question with two ticked answers (the first correct) or a number entry, answered right or wrong.
		static Frage F(int gew, bool richtig, bool zahl = false)
		{
			var f = zahl ? new Frage { GewFehler = gew, AntwortWert1 = "1,5", AntwortWertText1 = "m" }
				: new Frage { GewFehler = gew, AntwortText1 = "a", AntwortText2 = "b", Antwort1 = 1 };
			f.CreateAntworten();
			foreach (var a in f.Antworten)
			{
				if (zahl) a.EnteredText = richtig ? " 1.5" : "-1.5";
				else a.IsSelected = (a.AntwortNummer == 1) == richtig;
			}
			return f;
		}

		[Theory]
		[InlineData(3, 4, 3, true)]   // 10 points of 10 allowed
		[InlineData(5, 0, 5, false)]  // two wrong 5-point questions, 10 points
		public void Exam_JudgedByErrorPoints(int grundGew, int zusatzGew1, int zusatzGew2, bool bestanden)
		{
			var grund = new PruefungsFragen(FragenType.Grundstoff, "B", new List<Frage> { F(grundGew, false), F(2, true, true) });
			var zusatz = new PruefungsFragen(FragenType.Zusatzstoff, "B", new List<Frage> { F(zusatzGew1, false, true), F(zusatzGew2, false), F(5, true) });
			zusatz.SetErlaubteFehlerPunkte(true, 2);
			grund.Auswerten();
			zusatz.Auswerten(grund.SummeFehler, grund.AnzahlFalscheSchwierigeFragen);
			Assert.Equal(10, zusatz.ErlaubteFehlerpunkte);
			Assert.Equal(1, grund.AnzahlRichtigeAntworten);
			Assert.Equal(bestanden, zusatz.Bestanden);
		}
	}
}
