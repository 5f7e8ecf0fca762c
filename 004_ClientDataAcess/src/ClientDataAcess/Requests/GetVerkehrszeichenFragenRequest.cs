/*
 * Request DTO routed to /Frage/GetVerkehrszeichenFragen, replying with List<Frage>; its fields
 * match GetNeueFragenRequest exactly.
 */
using System.Collections.Generic;
using ServiceStack;



namespace ClientDataAcess.Requests
{
    [Route("/Frage/GetVerkehrszeichenFragen")]
    public class GetVerkehrszeichenFragenRequest : IReturn<List<Frage>>
    {
        public int SchuelerId { get; set; }
        public string Klassen { get; set; } //wie bei Neue Frage
        /// <summary>
        /// From and Count pass through unchecked, so zero or negative values reach the service.
        /// </summary>
        public int From { get; set; }
        public int Count { get; set; }
    }

}
