/*
 * Request body pairing a password string with a licence code string.
 */
namespace ServiceModel.Requests.SyncService
{
    public class KennwortResetRequest
    {
        public string Kennwort { get; set; }
        public string Lizenzcode { get; set; }
    }
}
