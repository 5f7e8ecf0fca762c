/*
 * Request DTO for the GetCaptcha route, identified only by a Guid and answered with a string.
 */
namespace ClientDataAcess.Requests
{
    using System;

    using ServiceStack;

    [Route("/schueler/GetCaptcha")]
    public class GetCaptchaRequest : IReturn<string>
    {
        public Guid Guid { get; set; }
    }
}
