/*
 * ServiceStack request bound to /Bonusmaterial/GetBonusBilder that sends only Nr;
 * IReturn<List<BonusBild>> types the reply as a BonusBild list.
 */
using System.Collections.Generic;
using ClientDataAcess;
using ServiceStack;

namespace ServiceModel.Requests
{
    [Route("/Bonusmaterial/GetBonusBilder" )]
    public class GetBonusBilderRequest : IReturn<List<BonusBild>>
    {
        private string _Nr;

        public string Nr
        {
            get => _Nr;
            set => _Nr = value;
        }
    }
}
