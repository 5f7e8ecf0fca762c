/*
 * Holds one answer record in which yes/no values are stored as the integers 1 or 0 rather than as
 * bools. The constructors do that conversion, so callers can pass booleans.
 */
namespace ServiceModel.Hilfsklassen
{
    public class BasisAntwort
    {
        public long? ID { get; set; }
        public System.DateTime Datum { get; set; }
        public string DegenerNr { get; set; }
        public int IstRichtig { get; set; }

        public int? Antwort1 { get; set; }
        public int? Antwort2 { get; set; }
        public int? Antwort3 { get; set; }

        public string AntwortWert1 { get; set; }
        public string AntwortWert2 { get; set; }
        public int? Pruefungsimulations_ID { get; set; }

        public string Klasse { get; set; }

        public BasisAntwort() { }

        /// <summary>
        /// Leaves Antwort1 to Antwort3 and both AntwortWert fields null. The other constructor
        /// always sets the three flags, so records from the two constructors differ there.
        /// </summary>
        public BasisAntwort(long?   Id, System.DateTime Datum, string DegenerNr, bool istRichtig, int? Pruefungsimulations_ID, string Klasse)
        {
            this.ID = Id;
            this.Datum = Datum;
            this.IstRichtig = (istRichtig) ? 1 : 0;
            this.DegenerNr = DegenerNr;
            this.Pruefungsimulations_ID = Pruefungsimulations_ID;
            this.Klasse = Klasse;
        }

        /// <summary>
        /// Id arrives as int? and is widened into the long? ID.
        /// </summary>
        public BasisAntwort(int? Id, System.DateTime Datum, string DegenerNr, bool istRichtig, bool? Antwort1, bool? Antwort2,
            bool? Antwort3, string AntwortWert1, string AntwortWert2, int? Pruefungsimulations_ID, string Klasse)
        {
            this.ID = Id;
            this.Datum = Datum;
            this.IstRichtig = istRichtig ? 1 : 0;
            this.DegenerNr = DegenerNr;
            // A null flag maps to 0 just like false, so once stored an unset answer cannot be told
            // from a false one.
            this.Antwort1 = (Antwort1 == true) ? 1 : 0;
            this.Antwort2 = (Antwort2 == true) ? 1 : 0;
            this.Antwort3 = (Antwort3 == true) ? 1 : 0;
            this.AntwortWert1 = AntwortWert1;
            this.AntwortWert2 = AntwortWert2;
            this.Pruefungsimulations_ID = Pruefungsimulations_ID;
            this.Klasse = Klasse;

        }
    }


}
