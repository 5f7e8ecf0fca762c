namespace TelreRen
{
	/// <summary>
	/// The Module_* texts of the video screen, through the learner's language.
	/// </summary>
	public static class ModuleTexts
	{
		public static string Module_MediaDataNotFound_Titel => Tools.get_translation("Mediendaten nicht gefunden");
		public static string Module_MediaDataNotFound_Text => Tools.get_translation("Das Video ist nicht vorhanden. Bitte laden Sie die Mediendaten herunter.");
		public static string Module_MediaDataNotFound_GoToDownload => Tools.get_translation("Zum Download");
		public static string Module_MediaDataNotFound_Cancel => Tools.get_translation("Abbrechen");
		public static string Module_StartActivity_Unknown_Fehler => Tools.get_translation("Unbekannter Fehler. Der Vorgang konnte nicht ausgeführt werden");
		public static string Module_Video_CanNotPlay => Tools.get_translation("Das Video kann nicht abgespielt werden.");
		public static string Module_All_Ok => Tools.get_translation("OK");
	}
}
