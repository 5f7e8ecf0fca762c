/*
 * Describes how many questions of each point weight to draw for one combination number, and
 * fetches them. GetFragen calls DBController.GetFragenForPunkte once for each weight from 2 to 5
 * whose count is above zero and appends the results in that order. Number "1.5" is instead fetched
 * in one call with weight 0 and AnzFragen. Every fetched question then gets its answers built and
 * DisplayKlasse set to the requested class. The exclusion list given is returned in the result as
 * the same list object.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace TelreRen.Mobile.Forms
{
    public class PruefungsKombination
    {
        public string Nr { get; set; }
        public int Vorgabe { get; set; }
        public int Summe { get; set; }
        public int AnzFragen { get; set; }
        /// <summary>
        /// A null count is skipped in GetFragen, because the lifted comparison null &gt; 0 is
        /// false.
        /// </summary>
        public int? AnzFragen2 { get; set; }
        public int? AnzFragen3 { get; set; }
        public int? AnzFragen4 { get; set; }
        public int? AnzFragen5 { get; set; }

        public async Task<FragenListReturnType> GetFragen(string klasse, bool isGrundstoff, List<int> excludedFragenNr)
        {
            List<Frage> fragen = new List<Frage>();
            List<Frage> fragen2 = new List<Frage>();

            // "1.5" ignores the per-weight counts and draws AnzFragen questions in a single call
            // using weight 0.
            if (Nr.Equals("1.5"))
            {
                fragen2 = await DBController.GetFragenForPunkte(Nr, 0, AnzFragen, klasse, isGrundstoff, excludedFragenNr);
                fragen.AddRange(fragen2);
            }
            else
            {
                if(AnzFragen2 > 0)
                {
                    fragen2 = await DBController.GetFragenForPunkte(Nr, 2, AnzFragen2, klasse, isGrundstoff, excludedFragenNr);
                    fragen.AddRange(fragen2);
                }
                if (AnzFragen3 > 0)
                {
                    fragen2 = await DBController.GetFragenForPunkte(Nr, 3, AnzFragen3, klasse, isGrundstoff, excludedFragenNr);
                    fragen.AddRange(fragen2);
                }
                if (AnzFragen4 > 0)
                {
                    fragen2 = await DBController.GetFragenForPunkte(Nr, 4, AnzFragen4, klasse, isGrundstoff, excludedFragenNr);
                    fragen.AddRange(fragen2);
                }
                if (AnzFragen5 > 0)
                {
                    fragen2 = await DBController.GetFragenForPunkte(Nr, 5, AnzFragen5, klasse, isGrundstoff, excludedFragenNr);
                    fragen.AddRange(fragen2);
                }
            }

            // Runs after all fetches, so questions from every weight get their answers and the
            // requested class.
            foreach(Frage frage in fragen)
            {
                frage.CreateAntworten();
                frage.DisplayKlasse = klasse;

            }

            return new FragenListReturnType { Fragen = fragen, ExcludedFragenNr = excludedFragenNr };
        }
    }
}
