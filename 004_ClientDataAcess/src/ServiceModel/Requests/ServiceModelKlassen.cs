/*
 * Request DTOs for the /Schueler endpoints. Each class binds one route through [Route] and names
 * its response type through IReturn<T>, so a typed ServiceStack client can send it and deserialize
 * the reply without naming that type again. The classes hold only properties, which ServiceStack
 * fills from the route, query string or body.
 */
using System.Collections.Generic;
using ClientDataAcess;
using ServiceStack;

namespace ServiceModel.Requests
{
    [Route("/Schueler/GetAntwort")]
    public class GetAntwortRequest : IReturn<List<IntFrage>>
    {
        public int FrageId { get; set; }
        public string Sprache { get; set; }
    }

    /// <summary>
    /// Same fields as DeMarkiereFrageRequest; only the route tells the two calls apart.
    /// </summary>
    [Route("/Schueler/MarkiereFrage")]
    public class MarkiereFrageRequest : IReturn<string>
    {
        public int FrageId { get; set; }
        public int SchuelerId { get; set; }
    }

    [Route("/Schueler/DeMarkiereFrage")]
    public class DeMarkiereFrageRequest : IReturn<string>
    {
        public int FrageId { get; set; }
        public int SchuelerId { get; set; }
    }

    [Route("/Schueler/FrageStatusSpeichern")]
    public class FrageStatusSpeichernRequest : IReturn<string>
    {
        public int FrageId { get; set; }
        public int SchuelerId { get; set; }
        /// <summary>
        /// A short rather than a bool, so it is serialized and bound as a number; so is IstRichtig.
        /// </summary>
        public short IstBeantwortet { get; set; }
        public short IstRichtig { get; set; }
    }

    /// <summary>
    /// Clients reach this class by its route path, not by its class name.
    /// </summary>
    [Route("/Schueler/ZweitspracheUmschalten")]
    public class SpracheAendernRequest : IReturn<string>
    {
        public int SchuelerId { get; set; }
    }

    [Route("/Schueler/GetIntFrage")]
    public class GetIntFrageRequest : IReturn<IntFrage>
    {
        public int FrageId { get; set; }
        public string Sprache { get; set; }
    }

    [Route("/Schueler/GetVerweise")]
    public class GetVerweiseRequest : IReturn<List<Verweis>>
    {
        public int FrageId { get; set; }
    }
}
