using Localization;
using Xunit;

namespace TelreRen.Tests.Localization
{
	public class TranslatorTests
	{
		// The app passes a BCP 47 tag from Tools.getBCP47LangCode, or "" (invariant) on some screens;
		// only the German neutral resources ship, so every culture falls back to them.
		[Fact]
		public void Fetch_KnownKey_GivesGermanText()
		{
			Assert.Equal("Benutzername oder Passwort ist falsch.", new Translator().Fetch("UngueltigerZugang2", "en-GB"));
		}

		[Fact]
		public void Fetch_UnknownKeyGivesKey_EmptyKeyGivesNull()
		{
			var translator = new Translator();
			Assert.Equal("Es wurde kein Gerät gefunden.", translator.Fetch("Es wurde kein Gerät gefunden.", "de-DE"));
			Assert.Null(translator.Fetch("", "de-DE"));
		}
	}
}
