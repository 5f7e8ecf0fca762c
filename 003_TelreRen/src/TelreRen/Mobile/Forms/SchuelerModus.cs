namespace TelreRen.Mobile.Forms
{
    /// <summary>Values of Schueler.Modus: 0 first licence, 1 extension (the Klassenauswahl tabs).</summary>
    public static class SchuelerModus
    {
        public const int ERWERB_EV = 0;
    }
}
