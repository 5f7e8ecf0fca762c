/*
 * SQLite row of per-question learning state keyed by DegenerNr: box number, answered, correct and
 * marked flags, plus when the marking changed and the last answer time.
 */
using System;
using SQLite;

namespace TelreRen.Mobile.Forms
{
	public class FrageStatusMenge
	{
		[PrimaryKey]
        public int DegenerNr { get; set; }
        public int KastenNr { get; set; }
        public int istBeantwortet { get; set; }
        public int? istRichtigBeantwortet { get; set; }
        public int? istMarkiert { get; set; }
        public DateTime? MarkiertChangedDatum { get; set; }
        public DateTime? LetzteAntwortAm { get; set; }

		public FrageStatusMenge()
		{
		}
	}
}
