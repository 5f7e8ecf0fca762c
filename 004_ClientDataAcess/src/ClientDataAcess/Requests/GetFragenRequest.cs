/*
 * Request DTO for the GetFragen route; all five fields are ints that default to 0 when unset, and
 * typed clients receive a List<Frage>.
 */
namespace ClientDataAcess.Requests
{
    using System.Collections.Generic;

    using ServiceStack;

    [Route("/Schueler/GetFragen")]
    public class GetFragenRequest : IReturn<List<Frage>>
    {
        public int SchuelerId { get; set; }
        public int ThemaId { get; set; }
        public int From { get; set; }
        public int Count { get; set; }
        public int Zusatzstoff { get; set; }
    }
}
