/*
 * Request for /Frage/GetZufallsFragen replying with List<Frage>; unlike its sibling requests it
 * carries no From or Klassen.
 */
using System.Collections.Generic;
using ServiceStack;


namespace ClientDataAcess.Requests
{
    [Route("/Frage/GetZufallsFragen")]
    public class GetZufallsFragenRequest : IReturn<List<Frage>>
    {
        public int SchuelerId { get; set; }
        public int Count { get; set; }
    }

}
