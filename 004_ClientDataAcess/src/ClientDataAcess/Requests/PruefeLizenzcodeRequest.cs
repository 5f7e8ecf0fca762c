/*
 * Request DTO for the PruefeLizenzcode route, sending Praefix, Rcode, a CaptchaAntwort and a Guid,
 * and expecting a string reply.
 */
namespace ClientDataAcess.Requests
{
    using System;

    using ServiceStack;

    [Route("/schueler/PruefeLizenzcode")]
    public class PruefeLizenzcodeRequest : IReturn<string>
    {
        public string Praefix { get; set; }
        public string Rcode { get; set; }
        public string CaptchaAntwort { get; set; }
        public Guid Guid { get; set; }
    }
}
