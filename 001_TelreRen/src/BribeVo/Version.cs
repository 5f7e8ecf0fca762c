using System;

namespace BribeVo
{
	/// <summary>
	/// Klasse:                                             Version
	/// Beschreibung:                                       Version der Datenbank
	/// </summary>
	public class Version
	{
		/// <summary>
		/// Database version record with its validity range.
		/// </summary>
		public int ID { get; set; }
		public int VersionsNr { get; set; }
		public DateTime gueltigAb { get; set; }
		public DateTime gueltigBis { get; set; }
	}
}
