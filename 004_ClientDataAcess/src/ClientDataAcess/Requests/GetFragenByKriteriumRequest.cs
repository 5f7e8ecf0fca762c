/*
 * Request DTO bound to /Frage/GetFragenByKriterium; typed ServiceStack clients deserialize its
 * reply as List<Frage>.
 */
using System.Collections.Generic;
using ServiceStack;

namespace ClientDataAcess.Requests
{
    [Route("/Frage/GetFragenByKriterium")]
    public class GetFragenByKriteriumRequest : IReturn<List<Frage>>
    {
        public int SchuelerId { get; set; }
        /// <summary>
        /// Sent as given; null or empty is not rejected here.
        /// </summary>
        public string Suche { get; set; }
        public int From { get; set; }
        public int Count { get; set; }
    }
}
