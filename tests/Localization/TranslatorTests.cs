using Localization;
using Xunit;

namespace TelreRen.Tests.Localization
{
	public class TranslatorTests
	{
		// The app passes a BCP 47 tag from Tools.getBCP47LangCode, or "" (invariant) on some screens;
		// only the German neutral resources ship, so every culture falls back to them.
		[Theory]
		[InlineData("noInternet1", "de-DE", "Keine Internetverbindung")]
		[InlineData("UngueltigerZugang2", "en-GB", "Benutzername oder Passwort ist falsch.")]
		[InlineData("FSCodeError5", "", "Der Fahrschulcode wurde nicht gefunden.")]
		[InlineData("Versionsfehler2", "tr-TR", "Bitte aktualisieren Sie die App.")]
		public void Fetch_KnownKey_GivesGermanText(string key, string culture, string expected)
		{
			Assert.Equal(expected, new Translator().Fetch(key, culture));
		}

		[Theory]
		[InlineData("de-DE")]
		[InlineData("")]
		public void Fetch_UnknownKeyGivesKey_EmptyKeyGivesNull(string culture)
		{
			var translator = new Translator();
			Assert.Equal("Es wurde kein Gerät gefunden.", translator.Fetch("Es wurde kein Gerät gefunden.", culture));
			Assert.Null(translator.Fetch("", culture));
			Assert.Null(translator.Fetch(null, culture));
		}
	}
}
