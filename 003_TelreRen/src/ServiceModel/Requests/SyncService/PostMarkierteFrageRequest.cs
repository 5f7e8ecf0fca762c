/*
 * Request body sending a user id together with a list of MarkierteFrage entries.
 */
using Acr.UserDialogs;
using ServiceModel.Hilfsklassen;
using System.Collections.Generic;

namespace ServiceModel.Requests.SyncService
{
    public class PostMarkierteFrageRequest
    {
        public string NutzerId { get; set; }
        public List<MarkierteFrage> MarkierteFragen { get; set; }
    }
}
