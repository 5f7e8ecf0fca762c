/*
 * Per-question progress record. The parameterless constructor leaves IstBeantwortet at 0, while
 * the full constructor always sets it to 1, so building one that way marks the question as
 * answered. In that constructor istRichtig becomes 1 only when it is true, so null counts the same
 * as false.
 */
using System;

namespace ServiceModel.Hilfsklassen
{
    public class BasisFrageStatus
    {
        public long FrageID { get; set; }
        public string FrageNr { get; set; }
        public int IstBeantwortet { get; set; }
        public int IstRichtig { get; set; }
        public int KastenNr { get; set; }
        public bool IstMarkiert { get; set; }
        public DateTime? LetzteAntwortAm { get; set; }
        public BasisFrageStatus() { }
        public BasisFrageStatus(long FrageId, string FrageNr,bool? istRichtig,int kastennr,bool istMarkiert, DateTime? letzteAntwortAm)
        { this.FrageID = FrageId;
            this.FrageNr = FrageNr;
            IstBeantwortet = 1;
            IstRichtig = istRichtig==true ?1:0;
            this.KastenNr = kastennr;
            this.IstMarkiert = istMarkiert;
            this.LetzteAntwortAm = letzteAntwortAm;

        }
    }
}
