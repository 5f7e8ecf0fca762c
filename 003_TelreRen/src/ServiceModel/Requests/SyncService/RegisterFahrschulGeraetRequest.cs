/*
 * Request body of three strings: an email, a guid and a password.
 */
using System;

namespace ServiceModel.Requests.SyncService
{
    public class RegisterFahrschulGeraetRequest
    {
        public string Email { get; set; }
        public string Guid { get; set; }
        public string Kennwort { get; set; }
    }
}
