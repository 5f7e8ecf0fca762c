/*
 * Requests that are each answered with a list of Thema. They come in two pairs, each with a plain
 * route and a _gefiltert route: one pair for Grundstoff and one for Zusatzstoff. The filtered
 * variants repeat the same fields and add an int Filter. The Zusatzstoff requests also send a
 * Klassenname string.
 */
using ServiceStack;
using System.Collections.Generic;

namespace ClientDataAcess.Requests
{
    [Route("/Schueler/GetGrundstoffThemen")]
    public class GetGrundstoffThemenRequest : IReturn<List<Thema>>
    {
        public int SchuelerId { get; set; }
    }

    [Route("/Schueler/GetGrundstoffThemen_gefiltert")]
    public class GetGrundstoffThemenGefiltertRequest : IReturn<List<Thema>>
    {
        public int SchuelerId { get; set; }
        public int Filter { get; set; }
    }
    [Route("/Schueler/GetZusatzstoffThemen")]
    public class GetZusatzstoffThemenRequest : IReturn<List<Thema>>
    {
        public int SchuelerId { get; set; }
        public string Klassenname { get; set; }
    }

    [Route("/Schueler/GetZusatzstoffThemen_gefiltert")]
    public class GetZusatzstoffThemenGefiltertRequest : IReturn<List<Thema>>
    {
        public int SchuelerId { get; set; }
        public string Klassenname { get; set; }
        public int Filter { get; set; }
    }




}
