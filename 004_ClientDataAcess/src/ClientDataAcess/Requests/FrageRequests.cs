/*
 * ServiceStack request DTOs for the question endpoints, used to mark and unmark questions, fetch
 * question lists and fetch per-category counts. Each class pairs a Route path with an IReturn<T>
 * type, so a ServiceStack typed client can send it and deserialize the reply without naming the
 * URL or response type itself. The classes carry only data and share no state, so they can be sent
 * in any order.
 */
using ClientDataAcess;
using ServiceStack;
using System.Collections.Generic;

namespace ClientDataAcess.Requests
{
	//Frage
	[Route("/Frage/GetFalscheFragenBySimulation")]
	public class GetFalscheFragenBySimulationRequest : IReturn<List<Frage>>
	{
		/// <summary>
		/// Value-type fields default to 0 or false, so an unset field cannot be told apart from a
		/// real 0 once it is sent.
		/// </summary>
		public int SimulationId { get; set; }
		/// <summary>
		/// This request takes a single Klasse, while the count requests below take a Klassen
		/// string.
		/// </summary>
		public string Klasse { get; set; }
	}

	//Markierte Frage
	[Route("/Frage/MarkierteFrage")]
	public class MarkierteFrageRequest : IReturn<string>
	{
		/// <summary>
		/// Both fields are needed; without FrageId the request would carry 0.
		/// </summary>
		public int SchuelerId { get; set; }
		public int FrageId { get; set; }
	}

	//Beende Markierte Frage
	[Route("/Frage/DeMarkierteFrage")]
	public class DeMarkierteFrageRequest : IReturn<string>
	{
		/// <summary>
		/// The fields match MarkierteFrageRequest exactly, so only the route decides whether a
		/// question is marked or unmarked.
		/// </summary>
		public int SchuelerId { get; set; }
		public int FrageId { get; set; }
	}

	//Markierte Frage
	[Route("/Frage/GetMarkierteFragenCount")]
	public class GetMarkierteFragenCountRequest : IReturn<string>
	{
		public int SchuelerId { get; set; }
	}

	/// <summary>
	/// The reply is typed as a map from string keys to arrays of Frage, and the keys come from the
	/// server.
	/// </summary>
	[Route("/Frage/GetZusatzstoffSimulationFragen")]
	public class GetZusatzstoffSimulationFragenRequest : IReturn<Dictionary<string, Frage[]>>
	{
		public int SchuelerId { get; set; }
		/// <summary>
		/// This field is named KlassenName, unlike the Klassen fields on the count requests.
		/// </summary>
		public string KlassenName { get; set; }
	}

	//Falsche Frage Anzahl
	[Route("/Frage/GetFalscheFragenCount")]
	public class GetFalscheFragenCountRequest : IReturn<string>
	{
		/// <summary>
		/// Like the other count requests, this returns a string, so callers must parse it to get a
		/// number.
		/// </summary>
		public int SchuelerId { get; set; }
	}
	//Video Frage Anzahl
	[Route("/Frage/GetVideoFragenCount")]
	public class GetVideoFragenCountRequest : IReturn<string>
	{
		public int SchuelerId { get; set; }
		public string Klassen { get; set; }
	}
	//Video Fragen
	[Route("/Frage/GetVideoFragen")]
	public class GetVideoFragenRequest : IReturn<List<Frage>>
	{
		/// <summary>
		/// The list request takes only SchuelerId, although its count request also takes Klassen.
		/// </summary>
		public int SchuelerId { get; set; }
	}
	//Zahlen Frage Anzahl
	[Route("/Frage/GetZahlenFragenCount")]
	public class GetZahlenFragenCountRequest : IReturn<string>
	{
		public int SchuelerId { get; set; }
		public string Klassen { get; set; }
	}
	//Verkehrszeichen Frage Anzahl
	[Route("/Frage/GetVerkehrszeichenFragenCount")]
	public class GetVerkehrszeichenFragenCountRequest : IReturn<string>
	{
		public int SchuelerId { get; set; }
		public string Klassen { get; set; }
	}
	//Bild Frage Anzahl
	[Route("/Frage/GetBildFragenCount")]
	public class GetBildFragenCountRequest : IReturn<string>
	{
		public int SchuelerId { get; set; }
		public string Klassen { get; set; }
	}
	//Neue Frage Anzahl
	[Route("/Frage/GetNeueFragenCount")]
	public class GetNeueFragenCountRequest : IReturn<string>
	{
		public int SchuelerId { get; set; }
		public string Klassen { get; set; }
	}
	[Route("/Frage/GetVideoBild")]
	public class GetVideoBildRequest : IReturn<string>
	{
		public int FrageId { get; set; }
		/// <summary>
		/// If Pre is not set it is sent as false.
		/// </summary>
		public bool Pre { get; set; }
	}
	[Route("/Frage/GetVideoSource")]
	public class GetVideoSourceRequest : IReturn<string>
	{
		public int FrageId { get; set; }
	}
}
