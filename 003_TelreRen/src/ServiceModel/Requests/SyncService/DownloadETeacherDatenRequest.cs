/*
 * Request body with a single NutzerID string and nothing else.
 */
namespace ServiceModel.Requests.SyncService
{
    public class DownloadETeacherDatenRequest
    {
        public string NutzerID { get; set; }
    }
}
