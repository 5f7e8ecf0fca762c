/*
 * Request DTO that ServiceStack sends to /Frage/GetFalscheFragen; through IReturn, typed clients
 * read the reply as a List of Frage.
 */
using System.Collections.Generic;
using ServiceStack;


namespace ClientDataAcess.Requests
{
    [Route("/Frage/GetFalscheFragen")]
    public class GetFalscheFragenRequest : IReturn<List<Frage>>
    {

        //Parameter für Suchauftrtag
        public int SchuelerId { get; set; }
        public int From { get; set; }
        public int Count { get; set; }
    }

}
