/*
 * ServiceStack request DTOs for the exam-simulation endpoints, each bound to a route and a typed
 * reply.
 */
using System.Collections.Generic;
using ClientDataAcess;
using ServiceStack;

namespace ServiceModel.Requests
{
	[Route("/Pruefung/GetSimulationFragenCount")]
	public class GetSimulationFragenCountRequest : IReturn<string>
	{
		public int SchuelerId { get; set; }
		public string Klassen { get; set; }
	}
	[Route("/Pruefung/GetGrundstoffSimulationFragen")]
	public class GetGrundstoffSimulationFragenRequest : IReturn<List<Frage>>
	{
		public int SchuelerId { get; set; }
	}
	/// <summary>
	/// The reply is only a bool; it carries no count.
	/// </summary>
	[Route("/Pruefung/PruefungsimulationZaehlen")]
	public class PruefungsimulationZaehlenRequest : IReturn<bool>
	{
		public int SchuelerId { get; set; }
	}
	[Route("/Pruefung/PruefungsimulationSpeichern")]
	public class PruefungsimulationSpeichernRequest: IReturn<string>
	{
		public int SchuelerId { get; set; }
		public string Klasse { get; set; }
		/// <summary>
		/// The answers travel as plain strings, so the caller has to pack any list of answers into
		/// text before sending.
		/// </summary>
		public string FalscheAntworten { get; set; }
		public string RichtigeAntworten { get; set; }
	}
}
