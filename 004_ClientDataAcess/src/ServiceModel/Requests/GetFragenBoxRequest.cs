/*
 * Request DTO for the GetFragenBox route, returning the Frage list type from ClientDataAcess;
 * unlike the other question requests, BoxNr and Klassenname are strings.
 */
namespace ServiceModel.Requests
{
    using System.Collections.Generic;

    using ClientDataAcess;

    using ServiceStack;

    [Route("/Schueler/GetFragenBox")]
    public class GetFragenBoxRequest : IReturn<List<Frage>>
    {
        public int SchuelerId { get; set; }
        public string BoxNr { get; set; }
        public string Klassenname { get; set; }
        public int From { get; set; }
        public int Count { get; set; }
    }
}
