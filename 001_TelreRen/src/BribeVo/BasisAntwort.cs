/*
 * Carries one answer in plain form for conversion to and from Antworten, with the number kept as
 * text and the answer flags kept as integers.
 */
using System;
using System.ComponentModel;

namespace BribeVo
{
    public class BasisAntwort
    {
        /// <summary>
        /// DefaultValue only adds metadata and does not set the property, so a new instance holds
        /// null or 0 until assigned, KastenNr included.
        /// </summary>
        [DefaultValue(0)]
        public long? ID { get; set; }
        public DateTime Datum { get; set; }
        public string DegenerNr { get; set; }
        [DefaultValue(0)]
        public int IstRichtig { get; set; }
        [DefaultValue(0)]
        public int? Antwort1 { get; set; }
        [DefaultValue(0)]
        public int? Antwort2 { get; set; }
        [DefaultValue(0)]
        public int? Antwort3 { get; set; }
        public string AntwortWert1 { get; set; }
        public string AntwortWert2 { get; set; }
        public string Klasse { get; set; }
        [DefaultValue(1)]
        public int KastenNr { get; set; }
        public long? Pruefungsimulations_ID { get; set; }

        public BasisAntwort() { }
        /// <summary>
        /// Turns the bool flags into 1 or 0, and a null Antwort flag counts as false: Antwort1 null
        /// gives 0, true gives 1.
        /// </summary>
        public BasisAntwort(long? id, DateTime Datum, string DegenerNr, bool istRichtig, bool? Antwort1, bool? Antwort2, bool? Antwort3, string AntwortWert1, string AntwortWert2, long? Pruefungsimulations_ID, string Klasse, int KastenNr)
        {
            this.ID = id;
            this.Datum = Datum;
            this.IstRichtig = istRichtig ? 1 : 0;
            this.DegenerNr = DegenerNr;
            this.Antwort1 = Antwort1 == true ? 1 : 0;
            this.Antwort2 = Antwort2 == true ? 1 : 0;
            this.Antwort3 = Antwort3 == true ? 1 : 0;
            this.AntwortWert1 = AntwortWert1;
            this.AntwortWert2 = AntwortWert2;
            this.Pruefungsimulations_ID = Pruefungsimulations_ID;
            this.Klasse = Klasse;
            this.KastenNr = KastenNr;
        }
    }
}
