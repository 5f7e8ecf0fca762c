/*
 * Request DTO for /Frage/GetNeueFragen; IReturn lets typed ServiceStack clients read the reply as
 * List<Frage>.
 */
using System.Collections.Generic;
using ServiceStack;


namespace ClientDataAcess.Requests
{
    [Route("/Frage/GetNeueFragen")]
    public class GetNeueFragenRequest : IReturn<List<Frage>>
    {
        public int SchuelerId { get; set; }
        /// <summary>
        /// A single string, so several values must be encoded inside it.
        /// </summary>
        public string Klassen { get; set; }
        public int From { get; set; }
        public int Count { get; set; }
    }

}
