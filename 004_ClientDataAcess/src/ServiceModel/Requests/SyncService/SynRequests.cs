/*
 * Declares two ServiceStack request types bound to routes under /Syn; each declares through
 * IReturn the response type a typed client deserializes its reply into.
 */
#region

using ServiceModel.Hilfsklassen;
using ServiceStack;

#endregion

namespace ServiceModel.Requests.SyncService
{
    [Route("/Syn/RegisterFahrschulGeraet")]
    public class RegisterFahrschulGeraetRequest : IReturn<SynAntwort>
    {
        public string Email { get; set; }

        public string Kennwort { get; set; }

        public string Guid { get; set; }
    }

    [Route("/Syn/LizenzVerlaengern")]
    public class LizenzVerlaengernRequest : IReturn<SyncRequestAnswer>
    {
        public string NutzerID { get; set; }

        public string Code { get; set; }
    }
}
