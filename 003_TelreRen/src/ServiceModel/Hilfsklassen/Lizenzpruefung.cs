/*
 * Check result made of a message, a Fahrschulcode, and the two boolean flags LizenzGueltig and
 * FahrschuleVorhanden.
 */
namespace ServiceModel.Hilfsklassen
{
    public class Lizenzpruefung
    {
        public string Message { get; set; }
        public string Fahrschulcode { get; set; }
        public bool LizenzGueltig { get; set; }
        public bool FahrschuleVorhanden { get; set; }
    }
}
