/*
 * Request body with a user id and a catalogue version number.
 */
namespace ServiceModel.Requests.SyncService
{
    public class WechselKatalogRequest
    {
        public string NutzerID { get; set; }
        public int VersionNr { get; set; }
    }
}
