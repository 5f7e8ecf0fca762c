/*
 * Carries one recorded answer as a flat record in which flags are kept as integers, not booleans.
 * The two filling constructors map istRichtig true to 1 and false to 0. The longer one also maps
 * each nullable answer flag to 1 only when it is true, so null and false both become 0. The
 * parameterless constructor leaves every field at its default.
 */
using System;

namespace ServiceModel.Hilfsklassen
{
    public class BasisAntwort
    {
        public int? Antwort1 { get; set; }
        public int? Antwort2 { get; set; }
        public int? Antwort3 { get; set; }
        public string AntwortWert1 { get; set; }
        public string AntwortWert2 { get; set; }
        public DateTime Datum { get; set; }
        public string DegenerNr { get; set; }
        public long? ID { get; set; }
        public int IstRichtig { get; set; }
        public string Klasse { get; set; }
        public int? Pruefungsimulations_ID { get; set; } 
        public BasisAntwort() { }
        public BasisAntwort(long? Id, DateTime Datum, string DegenerNr, bool istRichtig, int? Pruefungsimulations_ID, string Klasse) 
        { 
            ID = Id;
            this.Datum = Datum;
            IstRichtig = istRichtig ? 1 : 0;
            this.DegenerNr = DegenerNr;
            this.Pruefungsimulations_ID = Pruefungsimulations_ID;
            this.Klasse = Klasse;
        }

        /// <summary>
        /// The int? Id is widened to long? explicitly so that null stays null; for example Id 42
        /// becomes 42L.
        /// </summary>
        public BasisAntwort(  int? Id,DateTime Datum, string DegenerNr, bool istRichtig, bool? Antwort1, bool? Antwort2, bool? Antwort3, string AntwortWert1, string AntwortWert2, int? Pruefungsimulations_ID, string Klasse)
        {
            ID = Id==null? (long?)null:(long)Id;
            this.Datum = Datum;
            IstRichtig = istRichtig ? 1 : 0;
            this.DegenerNr = DegenerNr;
            // A null Antwort1 is stored as 0, not as null, so through this constructor the three
            // answer fields are never null.
            this.Antwort1 = Antwort1==true? 1:0 ;
            this.Antwort2 = Antwort2 == true ? 1 : 0;
            this.Antwort3 = Antwort3 == true ? 1 : 0;
            this.AntwortWert1 = AntwortWert1;
            this.AntwortWert2 = AntwortWert2;
            this.Pruefungsimulations_ID = Pruefungsimulations_ID;
            this.Klasse = Klasse;
        }
    }
}
