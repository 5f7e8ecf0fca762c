/*
 * Sorts exam questions into titled groups for display and numbers them in one running sequence.
 * The first overload makes one group per question set of a simulation, titled either as base
 * material or by its class. The second puts a plain list into a single group. Both overloads write
 * numbers into the question objects and replace the shared static list.
 */
using TelreRen.Mobile.Forms.Resx;
using System.Collections.Generic;

namespace TelreRen.Mobile.Forms.ContentPages
{
    public class FragenGroup : List<Frage>
    {
        /// <summary>
        /// Each call replaces this with a new list, so it holds only the latest result.
        /// </summary>
        static List<FragenGroup> fragenGruppen;

        public string Title { get; private set; }
        FragenGroup(string title)
        {
            Title = title;
        }
        public static List<FragenGroup> GetFragen(PruefungsSimulation simulation)
        {
            fragenGruppen = new List<FragenGroup>();
            int lfdNr = 0;

            foreach (var pruefungsFragen in simulation.PruefungsFragenListe)
            {
                FragenGroup gruppe;
                string displayKlasse = "";
                if (pruefungsFragen.Art == FragenType.Grundstoff)
                {
                    gruppe = new FragenGroup(AppResources.Grundstoff);
                    displayKlasse = AppResources.Grundstoff;
                }
                else
                {
                    gruppe = new FragenGroup(string.Format(AppResources.ZusatzstoffKlasse, pruefungsFragen.Klasse));
                    displayKlasse = pruefungsFragen.Klasse;
                }
                fragenGruppen.Add(gruppe);
                foreach (var frage in pruefungsFragen.Fragen)
                {
                    // FrageIndex is zero-based and LfdNr one-based, and both continue across
                    // groups. For example, sets of 3 and 2 questions give LfdNr 1 to 5, and the
                    // second group starts at 4.
                    frage.FrageIndex = lfdNr;
                    frage.LfdNr = ++lfdNr;
                    frage.DisplayKlasse = displayKlasse;
                }
                gruppe.AddRange(pruefungsFragen.Fragen);
            }
            return fragenGruppen;
        }
        /// <summary>
        /// DisplayKlasse is not set here, so each question keeps its earlier value.
        /// </summary>
        public static List<FragenGroup> GetFragen(List<Frage> fragen)
        {
            fragenGruppen = new List<FragenGroup>();
            int lfdNr = 0;
            var gruppe = new FragenGroup(AppResources.Fragen);
            fragenGruppen.Add(gruppe);
            foreach (var frage in fragen)
            {
                frage.FrageIndex = lfdNr;
                frage.LfdNr = ++lfdNr;
            }
            gruppe.AddRange(fragen);
            return fragenGruppen;
        }
    }
}
