using System.Collections.Generic;

namespace BribeVo
{
    /// <summary>
    /// Prepares the licence classes for the selection screens and applies their rules (each class
    /// names the classes it includes, requires or excludes as a semicolon-separated list).
    /// </summary>
    public class Klasse
    {
        public List<GewaehlteKlasse> Ersterwerb(int modus)
        {
            return SetupKlassen(DBController.GetSelectedClassesFaster(false), false, modus != 0);
        }

        /// <summary>
        /// The modus mapping is the reverse of Ersterwerb: here modus 0 clears the selection.
        /// </summary>
        public List<GewaehlteKlasse> Erweiterung(int modus)
        {
            return SetupKlassen(DBController.GetSelectedClassesFaster(false), true, modus == 0);
        }

        /// <summary>
        /// Removes Grundstoff always, and Mofa for an extension, then makes every class selectable.
        /// </summary>
        public List<GewaehlteKlasse> SetupKlassen(List<GewaehlteKlasse> klassen, bool erweiterung, bool initUnselected)
        {
            if (erweiterung)
                klassen.RemoveAll(k => k.Name == "Mofa");
            klassen.RemoveAll(k => k.Name == "Grundstoff");
            foreach (var k in klassen)
            {
                k.IsSelectable = true;
                if (initUnselected)
                    k.IsSelected = 0;
            }
            return klassen;
        }

        /// <summary>
        /// Recomputes what can be selected: for a first licence the required classes are added,
        /// then included and excluded classes are cleared and locked, in list order.
        /// </summary>
        public void ToggleKlassen(List<GewaehlteKlasse> klassen, bool ersterwerb)
        {
            foreach (var k in klassen)
                k.IsSelectable = true;

            if (ersterwerb)
            {
                foreach (var k in klassen)
                {
                    if (k.IsSelected == 1 && k.SetztVoraus != null)
                    {
                        foreach (string kl in k.SetztVoraus.Split(';'))
                        {
                            var v = klassen.Find(x => x.Name == kl);
                            if (v != null) v.IsSelected = 1;
                        }
                    }
                }
            }

            foreach (var k in klassen)
            {
                if (k.IsSelected == 1 && k.Enthaelt != null)
                    Sperren(klassen, k.Enthaelt);
                if (k.IsSelected == 1 && k.SchliesstAus != null)
                    Sperren(klassen, k.SchliesstAus);
            }
        }

        private static void Sperren(List<GewaehlteKlasse> klassen, string namen)
        {
            foreach (string kl in namen.Split(';'))
            {
                var v = klassen.Find(x => x.Name == kl);
                if (v != null)
                {
                    v.IsSelectable = false;
                    v.IsSelected = 0;
                }
            }
        }
    }
}
