/*
 * More request DTOs, mixing one /Schueler route with /Frage routes. Replies are either a raw
 * string or lists of the Thema and Pruefungsimulation types. Those types are written with their
 * full ClientDataAcess names because that namespace is not imported here.
 */
using ServiceStack;
using ServiceModel;
using System.Collections.Generic;

namespace ServiceModel.Requests
{

	[Route("/Schueler/GetKarteiKartenFragenCount")]
	public class GetKarteiKartenFragenCountRequest : IReturn<string>
	{
        public int SchuelerId { get; set; }
        public string Klassenname { get; set; }
	}


	[Route("/Frage/GetTabWissenerwerb")]
	public class GetTabWissenerwerbRequest : IReturn<string>
	{
		public int SchuelerId { get; set; }
	}
	[Route("/Frage/GetGrundstoffThemenDetails")]
	public class GetGrundstoffThemenDetailsRequest : IReturn<List<ClientDataAcess.Thema>>
	{
        public int SchuelerId { get; set; }
	}
	[Route("/Frage/GetZusatzstoffThemenDetails")]
	public class GetZusatzstoffThemenDetailsRequest : IReturn<List<ClientDataAcess.Thema>>
	{
        public int SchuelerId { get; set; }
        public string KlassenName { get; set; }
	}
	
	/// <summary>
	/// Unlike the other requests in this file, the reply here is a list of Pruefungsimulation
	/// objects.
	/// </summary>
	[Route("/Frage/GetUeberpruefung")]
	public class GetUeberpruefungRequest : IReturn<List<ClientDataAcess.Pruefungsimulation>>
	{
		public int SchuelerId { get; set; }
	}
	
}
