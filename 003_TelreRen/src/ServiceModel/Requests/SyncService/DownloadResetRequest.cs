/*
 * Request body holding just the user id NutzerID.
 */
namespace ServiceModel.Requests.SyncService
{
    public class DownloadResetRequest
    {
        public string NutzerID { get; set; }
    }
}
