/*
 * Holds one exam result with its answers and the classes it covered. The parameterless constructor
 * starts with empty lists so GetKlassen can append to Klassen at once. The other constructor
 * stores the caller's lists as given, so GetKlassen needs a non-null klassen list there.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ServiceModel.Hilfsklassen
{
    public class BasisPruefung
    {
        public List<BasisAntwort> Antworten { get; set; }
        public string AntwortenString { get; set; }
        public int Bestanden { get; set; }
        public DateTime Datum { get; set; }
        public long ID { get; set; }
        public List<BasisKlasse> Klassen { get; set; }
        public int? VersionId { get; set; }
        public int? Vorpruefung { get; set; }

        public BasisPruefung() 
        {
            Klassen = new List<BasisKlasse>();
            Antworten = new List<BasisAntwort>();
        }

        public BasisPruefung(int id, int bestanden, DateTime datum, List<BasisKlasse> klassen, List<BasisAntwort> antworten)
        {
            ID = id;
            Bestanden = bestanden;
            Datum = datum;
            Klassen = klassen;
            Antworten = antworten;
        }

        /// <summary>
        /// A string containing a comma is split on '_' into entries of the form 'name,flag'; for
        /// example 'B,true_A,false' adds B with 1 and A with 0, and bestanden is ignored. A string
        /// with no comma becomes a single class whose flag comes from bestanden, with null counting
        /// as 0.
        /// </summary>
        public void GetKlassen(string klassen, bool? bestanden)
        {
            if (klassen.Contains(","))
            {
                foreach (string klasse in klassen.Split('_'))
                {
                    // Skips empty pieces, such as the one left after a trailing '_'.
                    if (!string.IsNullOrEmpty(klasse))
                    {
                        BasisKlasse k = new BasisKlasse();
                        k.Klasse = klasse.Split(',')[0];
                        // The flag compare ignores case, so 'True' gives 1; any other text gives
                        // 0.
                        k.Bestanden = klasse.Split(',')[1].ToLower().Equals("true") ? 1 : 0;
                        Klassen.Add(k);
                    }
                }
            }
            else {
                BasisKlasse k = new BasisKlasse { Klasse = klassen, Bestanden = bestanden == true ? 1 : 0 };
                Klassen.Add(k);
            }
        }
    }
}
