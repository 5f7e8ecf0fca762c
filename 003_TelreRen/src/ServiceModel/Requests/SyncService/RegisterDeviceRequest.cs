/*
 * Request body linking a device id, a guid string and a user id.
 */
namespace ServiceModel.Requests.SyncService
{
    public class RegisterDeviceRequest
    {
        public string DeviceId { get; set; }
        public string FahrschulGuid { get; set; }
        public string NutzerId { get; set; }
    }
}
