/*
 * Holds an exam attempt with its per-class results and answers, and turns a packed class string
 * into BasisKlasse entries. GetKlassen appends to Klassen, so the list must exist first: the
 * parameterless constructor creates it, while the other stores whatever list reference it is
 * given. A string with commas is read as "_"-separated "class,flag" pairs; a string without a
 * comma is taken as one class whose result comes from the bestanden argument.
 */
using System;
using System.Collections.Generic;

namespace ServiceModel.Hilfsklassen
{
    public class BasisPruefung
    {
        public long ID { get; set; }
        public int Bestanden { get; set; }
        public DateTime? Datum { get; set; }

        public List<BasisKlasse> Klassen { get; set; }
        public List<BasisAntwort> Antworten { get; set; }

        public int? VersionId { get; set; }

        public string AntwortenString { get; set; }
        public int? Vorpruefung { get; set; }

        public BasisPruefung() {
            this.Klassen = new List<BasisKlasse>();
            this.Antworten = new List<BasisAntwort>();
        }

        public BasisPruefung(int id, int bestanden, DateTime datum, List<BasisKlasse> klassen, List<BasisAntwort> antworten)
        {
            this.ID = id;
            this.Bestanden = bestanden;
            this.Datum = datum;
            this.Klassen = klassen;
            this.Antworten = antworten;
        }

        /// <summary>
        /// Example: "A,true_B,False" splits into "A,true" and "B,False", adding A with Bestanden 1
        /// and B with 0.
        /// </summary>
        public void GetKlassen(string klassen, bool? bestanden)
        {
            // A comma anywhere selects the packed format, while a plain name such as "B" has none.
            if(klassen.Contains(","))
            {
                string[] klassenarray = klassen.Split('_');

                foreach (var item in klassenarray)
                {

                    // Skips the empty pieces left by leading, trailing or doubled underscores, so
                    // "A,true_" yields only A.
                    if(!string.IsNullOrEmpty(item))
                    {
                        BasisKlasse k = new BasisKlasse();
                        k.Klasse = item.Split(',')[0];
                        // Only the text "true", in any letter case, gives 1; any other text, "1"
                        // included, gives 0, and any fields after a second comma are ignored.
                        k.Bestanden = (item.Split(',')[1].ToLower().Equals("true")) ? 1 : 0;
                        this.Klassen.Add(k);
                    }
                }
            }
            else
            {
                BasisKlasse k = new BasisKlasse();
                k.Klasse = klassen;
                // A null bestanden counts as 0.
                k.Bestanden = (bestanden == true) ? 1 : 0;
                this.Klassen.Add(k);
            }
            
        }

    }

    public class BasisKlasse
    {
        public string Klasse { get; set; }
        public int Bestanden { get; set; }

        public BasisKlasse() { }
    }
}
