/*
 * Request DTO for the Kennwort_vergessen route, carrying Praefix and Rcode, a Kennwort, and a
 * CaptchaAntwort with its Guid; the reply is a string.
 */
namespace ClientDataAcess.Requests
{
    using System;

    using ServiceStack;

    [Route("/schueler/Kennwort_vergessen")]
    public class KennwortVergessenRequest : IReturn<string>
    {
        public string Praefix { get; set; }
        public string Rcode { get; set; }
        public string Kennwort { get; set; }
        public string CaptchaAntwort { get; set; }
        public Guid Guid { get; set; }
    }
}
