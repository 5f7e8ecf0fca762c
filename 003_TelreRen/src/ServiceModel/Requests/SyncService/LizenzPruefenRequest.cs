/*
 * Request body holding a single licence code string.
 */
namespace ServiceModel.Requests.SyncService
{
    public class LizenzPruefenRequest
    {
        public string Lizenzcode { get; set; }
    }
}
