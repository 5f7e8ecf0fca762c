/*
 * ServiceStack request bound to /Frage/GetRichtigeFragenBySimulation that sends SimulationId and
 * Klasse; IReturn<List<Frage>> makes a typed client deserialize the reply as a list of Frage.
 */
using System.Collections.Generic;
using ServiceStack;

namespace ClientDataAcess.Requests
{
	//Route für Rest-Calls
	[Route("/Frage/GetRichtigeFragenBySimulation")]
	public class GetRichtigeFragenBySimulationRequest : IReturn<List<Frage>>
    {
        private int _SimulationId;
        private string _Klasse;

        public int SimulationId
        {
            get => _SimulationId;
            set => _SimulationId = value;
        }

        public string Klasse
        {
            get => _Klasse;
            set => _Klasse = value;
        }
    }
}
