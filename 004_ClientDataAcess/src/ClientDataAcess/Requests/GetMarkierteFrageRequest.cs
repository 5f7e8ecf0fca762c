/*
 * ServiceStack request bound to /Frage/GetMarkierteFrage that sends SchuelerId and FragenId;
 * IReturn<string> makes a typed client read the reply as a single string.
 */
using ServiceStack;

namespace ClientDataAcess.Requests
{
	//Route für Rest-Calls
	[Route("/Frage/GetMarkierteFrage")]
	public class GetMarkierteFrageRequest : IReturn<string>
    {
        private int _SchuelerId;
        private string _FragenId;

        public int SchuelerId
        {
            get => _SchuelerId;
            set => _SchuelerId = value;
        }

		public string FragenId
        {
            get => _FragenId;
            set => _FragenId = value;
        }
    }
}
