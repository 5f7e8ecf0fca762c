/*
 * ServiceStack request DTOs for per-student endpoints, each mapping a route to the reply type a
 * typed client expects.
 */
using System.Collections.Generic;
using ServiceModel.Hilfsklassen;
using ServiceStack;

namespace ClientDataAcess.Requests
{
//LoginZeit
	[Route("/schueler/PostLoginTime")]
	public class PostLoginTime : IReturn<string>
	{
		public int SchuelerId { get; set; }
	}
	//Prozent Simulation Abruf
	[Route("/schueler/GetProzentSimulation")]
	public class ProzentSimulationRequest : IReturn<string>
	{
		public int SchuelerId { get; set; }
	}
	[Route("/schueler/SetVersions")]
	public class SetVersions : IReturn<string>
	{
		public int SchuelerId { get; set; }
		public int VersionId { get; set; }
	}
	[Route("/schueler/UpdateKlassen")]
	public class PostUpdateKlassen : IReturn<bool>
	{
		public int SchuelerId { get; set; }
		/// <summary>
		/// Both lists are null unless set, so a caller must assign them explicitly, even to an
		/// empty list.
		/// </summary>
		public List<string>  ZuloeschendeKlassen { get; set; } 
		public List<string> NeueKlassen { get; set; }
		/// <summary>
		/// If Ersterwerb is not set it is sent as false.
		/// </summary>
		public bool Ersterwerb { get; set; }

	}
	[Route("/schueler/getAusbildungsKlassen_ersterwerb")]
	public class GetAusbildungsKlassenErsterwerbRequest : IReturn<List<Klasse>>
	{
		public int SchuelerId { get; set; }
	}
	/// <summary>
	/// The shape matches the Ersterwerb request, so only the route picks which list of Klasse comes
	/// back.
	/// </summary>
	[Route("/schueler/getAusbildungsKlassen_erweiterung")]
	public class GetAusbildungsKlassenErweiterungRequest : IReturn<List<Klasse>>
	{
		public int SchuelerId { get; set; }
	}
}
