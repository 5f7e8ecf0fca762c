/*
 * Request body pairing one Einstellungen snapshot with the user id.
 */
using ServiceModel.Hilfsklassen;

namespace ServiceModel.Requests.SyncService
{
    public class UploadEinstellungenRequest
    {
        public Einstellungen Einstellungen { get; set; }
        public string NutzerID { get; set; }
    }
}
