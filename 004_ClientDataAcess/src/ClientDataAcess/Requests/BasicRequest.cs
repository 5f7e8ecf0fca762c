/*
 * Request DTOs for a ServiceStack service, with routes under /schueler and /Version. Each class
 * binds its route through its Route attribute. Its IReturn<T> interface tells a ServiceStack
 * client which type to deserialize the reply into, and its public properties are the fields the
 * client sends. Most requests carry a SchuelerId. SucheFahrschuleRequest sends only a
 * Fahrschulcode, and GetVersionenRequest sends nothing.
 */
using ServiceModel;
using ServiceStack;
using System.Collections.Generic;

namespace ClientDataAcess.Requests
{
    /// <summary>
    /// These three Post requests are answered with a full Schueler object, while the Get requests
    /// below expect only a string.
    /// </summary>
    [Route("/schueler/KennwortAendern")]
    public class KennwortAendernPost:IReturn<Schueler>
    {
        /// <summary>
        /// This is an int, so if it is never set it stays 0 and is sent as 0.
        /// </summary>
        public int SchuelerId { get; set; }
        public string NeuesKennwort { get; set; }
    }

     [Route("/schueler/SpracheAendern")]
    public class SpracheAendernPost : IReturn<Schueler>
    {
        public int SchuelerId { get; set; }
        public string Sprache { get; set; }
    }

     [Route("/schueler/ChangeFragenZahl")]
    public class ChangeFragenZahlPost : IReturn<Schueler>
    {
        public int SchuelerId { get; set; }
        public int Fragenzahl { get; set; }
    }

    [Route("/schueler/GetGueltigkeit")]
    public class GetGueltigkeitRequest : IReturn<string>
    {
        public int SchuelerId { get; set; }
    }
    [Route("/schueler/GetzugeordneteFahrschule")]
    public class GetzugeordneteFahrschuleRequest : IReturn<string>
    {
        public int SchuelerId { get; set; }
    }

    [Route("/schueler/SucheFahrschule")]
    public class SucheFahrschuleRequest : IReturn<string>
    {
        public string Fahrschulcode { get; set; }
    }
    [Route("/schueler/SendeAnfrage")]
    public class SendeAnfrageRequest : IReturn<string>
    {
        public int SchuelerId { get; set; }
        public string Fahrschulcode { get; set; }
    }
    [Route("/schueler/GetPruefungsSimulation")]
    public class GetPruefungsSimulationRequest : IReturn<string>
    {
        public int SchuelerId { get; set; }
    }
    [Route("/schueler/GetLogInTime")]
    public class GetLogInTimeRequest : IReturn<string>
    {
        public int SchuelerId { get; set; }
    }

    /// <summary>
    /// With no properties, the route alone identifies the request, and the reply is a list of
    /// VersionKlasse.
    /// </summary>
    [Route("/Version/GetVersionen")]
    public class GetVersionenRequest : IReturn<List<ServiceModel.Hilfsklassen.VersionKlasse>>
    {
    }


}
