/*
 * Request body carrying one user id string, NutzerID.
 */
namespace ServiceModel.Requests.SyncService
{
    public class DownloadFrageStatusRequest
    {
        public string NutzerID { get; set; }
    }
}
