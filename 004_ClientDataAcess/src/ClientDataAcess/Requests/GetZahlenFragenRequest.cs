/*
 * Request DTO routed to /Frage/GetZahlenFragen; typed ServiceStack clients receive List<Frage>,
 * with the same four fields as GetNeueFragenRequest.
 */
using System.Collections.Generic;
using ServiceStack;


namespace ClientDataAcess.Requests
{
    [Route("/Frage/GetZahlenFragen")]
    public class GetZahlenFragenRequest : IReturn<List<Frage>>
    {
        public int SchuelerId { get; set; }
        public string Klassen { get; set; } //wie bei Neue Frage
        public int From { get; set; }
        public int Count { get; set; }
    }

}
