/*
 * Data shapes for a synchronisation response. SyncResult carries the status, message texts,
 * Einstellungen, Fahrschul fields and a list of Datei. SyncronisationException wraps a SyncResult
 * so that a catcher can read the response.
 */
using System;
using System.Collections.Generic;

namespace TelreRen.Mobile.Forms.Helpers
{
	public class SyncResult
	{
		public string Status { get; set; }
		public string Title { get; set; }
		public string Nachricht { get; set; }
		public Einstellungen Einstellungen { get; set; }
		public string FahrschulmodusGuid { get; set; }
		public string FahrschulmodusName { get; set; }
		public string Fahrschulname { get; set; }
        public string FahrschulCode { get; set; }
        public List<Datei> Files { get; set; }
    }

	public class Einstellungen
	{
		public int Revision { get; set; }
		public string Sprache { get; set; }
		public int PruefungSchwellwert { get; set; }
		public string Lizenz { get; set; }
		public bool ErstErwerb { get; set; }
		public List<string> Klassen { get; set; }
		public int KatalogVersion { get; set; }

		/// <summary>
		/// Klassen starts as an empty list so code can add to it or enumerate it before any value
		/// is assigned.
		/// </summary>
		public Einstellungen()
		{
			Klassen = new List<string>();
		}
	}

	public class SyncronisationException : Exception
	{
		public SyncResult syncResult { get; private set; }

		/// <summary>
		/// The base Exception gets no message here, so the details are only in syncResult.
		/// </summary>
		public SyncronisationException(SyncResult sr)
		{
			syncResult = sr;
		}
	}
}
