using System;
using ServiceStack;
using System.Xml.Serialization;
using System.Collections.Generic;

/////////// SYNCHRONISATION //////////////////////////////////

namespace BribeVo
{
	/// <summary>
	/// Klasse:                                             SyncResult
	/// Beschreibung:                                       Ergebnisobjekt der Synchronisation mit dem Server.
	///                                                     Bietet die Möglichkeit, das Ergebnis der Synchronisation und den zugehoerigen Nachrichtentext zu speichern.
	/// </summary>
	public class SyncResult
	{
		/// <summary>
		/// Status is kept as the raw string from the server, not as an enum.
		/// </summary>
		public string Status { get; set; }
		public string Title { get; set; }
		public string Nachricht { get; set; }
		public Einstellungen Einstellungen { get; set; }
		public string FahrschulmodusGuid { get; set; }
		public string FahrschulmodusName { get; set; }
		public string Fahrschulname { get; set; }
	}

	/// <summary>
	/// Klasse:                                             Einstellungen
	/// Beschreibung:                                       Einstellungsobjekt für des Empfangen von Einstellungseinagen von Sync-Server
	/// </summary>
	public class Einstellungen
	{
		public int Revision { get; set; }
		public string Sprache { get; set; }
		public int PruefungSchwellwert { get; set; }
		public List<String> Klassen { get; set; }
		public string Lizenz { get; set; }
		public int KatalogVersion { get; set; }
		public bool ErstErwerb { get; set; }

		public Einstellungen()
		{
			// A new instance always has an empty, non-null class list, so code can add to it or
			// loop over it without a null check.
			this.Klassen = new List<string>();
		}
	}

	/// <summary>
	/// Klasse:                                             SyncronisationException
	/// Beschreibung:                                       Exception bei Syncronisationsfehlern mit Server
	/// </summary>
	public class SyncronisationException : Exception
	{
		public SyncResult syncResult
		{
			get;
			private set;
		}

		/// <summary>
		/// The server's result travels with the exception, so a catcher can show its Title and
		/// Nachricht. The base exception message is left at its default.
		/// </summary>
		public SyncronisationException(SyncResult sr )
		{
			this.syncResult = sr;
		}
	}
}
