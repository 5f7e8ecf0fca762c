/*
 * Request DTO for the /Syn/Syn route that holds a raw Stream and is typed to return a SynAntwort.
 */
namespace ServiceModel.Requests.SyncService
{
    using System.IO;

    using ServiceModel.Hilfsklassen;

    using ServiceStack;

    [Route("/Syn/Syn")]
    public class SynRequest : IReturn<SynAntwort>
    {
        public Stream Stream { get; set; }
    }
}
