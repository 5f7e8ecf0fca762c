/*
 * Caches the student record from DBController in a static field and uses its Sprache code to fetch
 * translated strings under a BCP 47 language tag. updateSchueler reloads that cache and then calls
 * mtts_listener.change_mtts_language. create_mtts runs a new listener's create_instance on a
 * separate thread.
 */
using System.Threading;
using BribeVo;

namespace TelreRen
{
	internal class Tools
	{
		private static Schueler mSchueler = null;
		/// <summary>
		/// Loads the record on first use only. Later calls return the cached one until
		/// updateSchueler replaces it.
		/// </summary>
		private static Schueler getSchueler()
		{
			if (mSchueler == null)
			{
				mSchueler = DBController.GetSchueler();
			}

			return mSchueler;
		}

		// Update bei jeder Fragesprachen-Änderung
		public static void updateSchueler()
		{
			mSchueler = DBController.GetSchueler();

			mtts_listener.change_mtts_language();
		}

		public static string get_translation(string TextToTranslate)
		{
			var translator = new Localization.Translator();
			// Builds a new Translator on each call. For example, a Sprache of "FR" fetches the
			// text for "fr-FR".
			string result = translator.Fetch(TextToTranslate, getBCP47LangCode(Tools.getSchueler().Sprache));

			return result;
		}

		public static Android.Speech.Tts.TextToSpeech mTts = null;
		private static mtts_listener mttslistener = null;

		public static void create_mtts()
		{
			try
			{
				mttslistener = new mtts_listener();

				Thread t = new Thread(mttslistener.create_instance);

				t.Start();
			}
			catch {}
		}

		public static string getBCP47LangCode(string lang)
		{
			string lang2 = null;

			// Any code not listed here, including null, falls to the default and maps to "de-DE",
			// so the result is never null.
			switch (lang)
			{
				case "DE":
					lang2 = "de-DE";
					break;
				case "EN":
					lang2 = "en-GB";
					break;
				case "FR":
					lang2 = "fr-FR";
					break;
				case "GR":
					lang2 = "el-GR";
					break;
				case "IT":
					lang2 = "it-IT";
					break;
				case "PO":
					lang2 = "pt-PT";
					break;
				case "PL":
					lang2 = "pl-PL";
					break;
				case "RM":
					lang2 = "ro-RO";
					break;
				case "KR":
					lang2 = "hr-HR";
					break;
				case "RU":
					lang2 = "ru-RU";
					break;
				case "SP":
					lang2 = "es-ES";
					break;
				case "TU":
					lang2 = "tr-TR";
					break;
				default:
					lang2 = "de-DE";
					break;
			}

			return lang2;
		}
	}
}
