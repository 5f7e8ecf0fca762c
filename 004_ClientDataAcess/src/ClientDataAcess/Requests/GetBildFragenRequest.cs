using System.Collections.Generic;
using ServiceStack;


namespace ClientDataAcess.Requests
{
    [Route("/Frage/GetBildFragen")]     //Die Rute ist der Pfad für die Weiche im Datencenter -> Webtier
    public class GetBildFragenRequest : IReturn<List<Frage>>
    {
        public int SchuelerId { get; set; }
        public string Klassen { get; set; } //wie bei Neue Frage
        /// <summary>
        /// From and Count are sent unchecked, so zero or negative values go out as they are.
        /// </summary>
        public int From { get; set; }
        public int Count { get; set; }

    }

}
