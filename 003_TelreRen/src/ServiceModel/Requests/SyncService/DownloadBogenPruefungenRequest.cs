/*
 * Request body holding only a user id string, NutzerID.
 */
namespace ServiceModel.Requests.SyncService
{
    public class DownloadBogenPruefungenRequest
    {
        public string NutzerID { get; set; }
    }
}
