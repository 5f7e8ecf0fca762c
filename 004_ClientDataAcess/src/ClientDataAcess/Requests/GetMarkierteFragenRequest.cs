/*
 * Request DTO for /Frage/GetMarkierteFragen, answered with a List of Frage for one SchuelerId.
 */
using System.Collections.Generic;
using ServiceStack;



namespace ClientDataAcess.Requests
{
    [Route("/Frage/GetMarkierteFragen")]
    public class GetMarkierteFragenRequest : IReturn<List<Frage>>
    {
        public int SchuelerId { get; set; }
        public int From { get; set; }
        public int Count { get; set; }
    }


}
