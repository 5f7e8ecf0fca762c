/*
 * Request body pairing a code string with the user id NutzerID.
 */
namespace ServiceModel.Requests.SyncService
{
    public class LizenzVerlaengernRequest
    {
        public string Code { get; set; } 
        public string NutzerID { get; set; } 
    }
}
