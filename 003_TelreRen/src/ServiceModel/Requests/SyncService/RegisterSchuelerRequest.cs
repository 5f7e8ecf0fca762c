/*
 * Request body of six strings for a student registration: a code, an email, a Fahrschulcode, a
 * password and two name fields.
 */
using TelreRen.Mobile.Forms;

namespace ServiceModel.Requests.SyncService
{
    public class RegisterSchuelerRequest
    {
        public string Code { get; set; }
        public string Email { get; set; }
        public string Fahrschulcode { get; set; }
        public string Kennwort { get; set; }
        public string Name { get; set; }
        public string Vorname { get; set; }
    }
}
