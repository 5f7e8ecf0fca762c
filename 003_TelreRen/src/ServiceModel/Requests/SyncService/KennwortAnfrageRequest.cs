/*
 * Request body holding only a licence code string.
 */
namespace ServiceModel.Requests.SyncService
{
    public class KennwortAnfrageRequest
    {
        public string Lizenzcode { get; set; }
    }
}
