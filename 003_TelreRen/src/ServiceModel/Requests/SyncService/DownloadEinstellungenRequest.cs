/*
 * Request body whose only content is the user id NutzerID.
 */
namespace ServiceModel.Requests.SyncService
{
    public class DownloadEinstellungenRequest
    {
        public string NutzerID { get; set; }
    }

    
}
