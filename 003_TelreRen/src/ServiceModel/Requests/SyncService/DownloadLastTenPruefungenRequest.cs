/*
 * Request body made of a single NutzerID string.
 */
namespace ServiceModel.Requests.SyncService
{
    public class DownloadLastTenPruefungenRequest
    {
        public string NutzerID { get; set; }
    }
}
