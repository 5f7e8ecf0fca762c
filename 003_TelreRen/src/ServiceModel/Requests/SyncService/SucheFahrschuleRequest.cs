/*
 * Request body holding only the Fahrschulcode string to send.
 */
namespace ServiceModel.Requests.SyncService
{
    public class SucheFahrschuleRequest
    {
        public string Fahrschulcode { get; set; }
    }
}
