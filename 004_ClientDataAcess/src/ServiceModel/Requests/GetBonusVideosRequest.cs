/*
 * ServiceStack request bound to /Bonusmaterial/GetBonusVideos that sends only Nr;
 * IReturn<List<BonusVideo>> types the reply as a BonusVideo list.
 */
using System.Collections.Generic;
using ClientDataAcess;
using ServiceStack;

namespace ServiceModel.Requests
{
    [Route("/Bonusmaterial/GetBonusVideos" )]
    public class GetBonusVideosRequest : IReturn<List<BonusVideo>>
    {
        private string _Nr;

        public string Nr
        {
            get => _Nr;
            set => _Nr = value;
        }
    }
}
