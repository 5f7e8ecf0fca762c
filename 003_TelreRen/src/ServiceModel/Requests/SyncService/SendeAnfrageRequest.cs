/*
 * Request body pairing a Fahrschulcode string with a numeric student id.
 */
namespace ServiceModel.Requests.SyncService
{
    public class SendeAnfrageRequest
    {
        public string Fahrschulcode { get; set; }
        public long SchuelerId { get; set; }
    }
}
