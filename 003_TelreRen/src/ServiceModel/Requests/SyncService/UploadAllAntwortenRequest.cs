/*
 * Request body sending a list of BasisAntwort records together with the user id.
 */
using System.Collections.Generic;
using ServiceModel.Hilfsklassen;

namespace ServiceModel.Requests.SyncService
{
    public class UploadAllAntwortenRequest
    {
        public List<BasisAntwort> Antworten { get; set; }
        public string NutzerID { get; set; }
    }
}
