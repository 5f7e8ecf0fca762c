/*
 * Request DTO for the filtered question route, with the same fields as GetFragenRequest plus an
 * integer Filter; typed clients receive a List<Frage>.
 */
namespace ClientDataAcess.Requests
{
    using System.Collections.Generic;

    using ServiceStack;

    [Route("/Schueler/GetFragen_gefiltert")]
    public class GetFragenGefiltertRequest : IReturn<List<Frage>>
    {
        public int SchuelerId { get; set; }
        public int ThemaId { get; set; }
        /// <summary>
        /// From and Count are plain ints with no checks here, so unset values go out as 0.
        /// </summary>
        public int From { get; set; }
        public int Count { get; set; }
        public int Zusatzstoff { get; set; }
        public int Filter { get; set; }
    }
}
