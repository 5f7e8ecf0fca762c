/*
 * Request body sending a user id together with a list of ETeacherVideoTeilnahme records under
 * Unterrichte.
 */
using TelreRen.Mobile.Forms;
using System.Collections.Generic;

namespace ServiceModel.Requests.SyncService
{
    public class UploadETeacherVideoTeilnahmenRequestRequest
    {
        public string NutzerID { get; set; }
        public List<ETeacherVideoTeilnahme> Unterrichte { get; set; }
    }

    
}
