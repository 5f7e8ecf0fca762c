/*
 * Request body sending a user id together with a list of BasisPruefung results.
 */
using System.Collections.Generic;
using ServiceModel.Hilfsklassen;

namespace ServiceModel.Requests.SyncService
{
    public class UploadPruefungenRequest
    {
        public string NutzerID { get; set; }
        public List<BasisPruefung> Pruefungen { get; set; }
    }
}
