/*
 * Request body sending a user id together with its list of BasisBogenPruefung sheet results.
 */
using System.Collections.Generic;
using ServiceModel.Hilfsklassen;

namespace ServiceModel.Requests.SyncService
{
    public class UploadBogenPruefungenRequest
    {
        public string NutzerID { get; set; }
        public List<BasisBogenPruefung> Pruefungen { get; set; }
    }
}
