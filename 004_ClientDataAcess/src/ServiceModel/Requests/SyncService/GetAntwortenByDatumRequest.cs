/*
 * Sync request answered with a SynAntwort. Alle is a public field initialised to false, while the
 * other members are properties.
 */
using ServiceStack;
using ServiceModel.Hilfsklassen;

namespace ServiceModel.Requests.SyncService
{


    [Route("/Syn/GetAntwortenByDatum")]
    public class GetAntwortenByDatumRequest : IReturn<SynAntwort>
    {
        public bool Alle = false;
        public string NutzerId { get; set; }
        public string Daten { get; set; }
        public int Anzahl { get; set; }
        public string Basic { get; set; }
    }

}
