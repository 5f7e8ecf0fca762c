/*
 * Two requests under /Schueler, both keyed by a Lizenzcode string and answered with a plain
 * string. PasswordResetRequest also sends a Passwort.
 */
using System;
using ServiceModel.Requests;
using ServiceStack;

namespace ServiceModel.Requests
{
    [Route("/Schueler/LizenzcodePruefen")]
    public class LizenzcodePruefenRequest : IReturn<String>
    {
        public String Lizenzcode { get; set; }
    }

    [Route("/Schueler/PasswordReset")]
    public class PasswordResetRequest : IReturn<String>
    {
        public String Lizenzcode { get; set; }
        public String Passwort { get; set; }

    }
}
