/*
 * ServiceStack request for the Bonusmaterial route; IReturn<BonusThema> types the response for
 * clients.
 */
using ClientDataAcess;
using ServiceStack;

namespace ServiceModel.Requests
{
    /// <summary>
    /// The route has no {Id} placeholder, so Id is bound from the query string or the request body.
    /// </summary>
    [Route("/Bonusmaterial/GetBonusThema")]
    public class GetBonusThemaRequest : IReturn<BonusThema>
    {
        private int _id;
        public int Id
        {
            get { return _id; }
            set { _id = value; }
        }
    }
}
