using System.Collections.Generic;

namespace BribeVo
{
    public class PruefungsFragen
    {
        public FragenType Art { get; set; }
        public string Klasse { get; set; }
        public List<Frage> Fragen { get; set; }
        public int SummeFehler { get; set; }
        public int AnzahlFalscheSchwierigeFragen { get; set; }
        public int ErlaubteFehlerpunkte { get; set; }
        public int AnzahlRichtigeAntworten { get; set; }
        public int AnzahlFalscheAntworten { get; set; }
        public bool Bestanden { get; set; }

        public PruefungsFragen()
        {
        }

        public PruefungsFragen(FragenType art, string klasse, List<Frage> fragen)
        {
            Art = art;
            Klasse = klasse;
            Fragen = fragen;
            SummeFehler = 0;
            AnzahlFalscheSchwierigeFragen = 0;
            AnzahlFalscheAntworten = 0;
            AnzahlRichtigeAntworten = 0;
            Bestanden = false;
        }

        /// <summary>
        /// Counts errors and weighted points only; Bestanden is left unchanged here, and the totals
        /// add onto previous values, so a second call double-counts.
        /// </summary>
        public void Auswerten()
        {
            foreach (Frage frage in Fragen)
            {
                frage.Auswerten();
                if(frage.IstRichtig == 0)
                {
                    SummeFehler += frage.GewFehler;
                    AnzahlFalscheAntworten++;
                    // A weight of 5 marks a hard question; these are counted separately because
                    // two of them fail the exam regardless of points.
                    if (frage.GewFehler == 5)
                        AnzahlFalscheSchwierigeFragen++;
                }
                else
                {
                    AnzahlRichtigeAntworten++;
                }
            }
        }

        /// <summary>
        /// Scores this part together with the basic part's results; e.g. 6 points here plus 5 from
        /// the basic part gives 11, failing when 10 are allowed.
        /// </summary>
        public void Auswerten(int fehlerGrundstoff, int anzahlFalscheSchwierigeFragenGrundstoff)
        {
            foreach (Frage frage in Fragen)
            {
                frage.Auswerten();
                if (frage.IstRichtig == 0)
                {
                    SummeFehler += frage.GewFehler;
                    AnzahlFalscheAntworten++;
                    if (frage.GewFehler == 5)
                        AnzahlFalscheSchwierigeFragen++;
                }
                else
                {
                    AnzahlRichtigeAntworten++;
                }
            }

            Bestanden = true;
            if ((SummeFehler + fehlerGrundstoff) > ErlaubteFehlerpunkte)
                Bestanden = false;

            // Two hard questions answered wrongly across both parts fail the exam even when the
            // point total is within the limit.
            if ((AnzahlFalscheSchwierigeFragen + anzahlFalscheSchwierigeFragenGrundstoff) >= 2)
                Bestanden = false;

        }

        /// <summary>
        /// Classes not listed leave ErlaubteFehlerpunkte unchanged, at 0 on a new instance, which
        /// makes any error fail.
        /// </summary>
        public void SetErlaubteFehlerPunkte(bool ersterwerb, int anzahlKlassen)
        {
            if (ersterwerb)
            {
                switch (Klasse)
                {
                    case "A":
                    case "A1":
                    case "A2":
                    case "B":
                    case "M":
                    case "AM":
                    case "S":
                    case "L":
                    case "T":
                        ErlaubteFehlerpunkte = 10;
                        break;
                    case "Mofa":
                        ErlaubteFehlerpunkte = 7;
                        break;
                }

                // C and D classes get a limit only when more than one class is taken at once;
                // alone they keep the previous value.
                if (anzahlKlassen > 1)
                {
                    switch (Klasse)
                    {
                        case "C":
                        case "C1":
                        case "CE":
                        case "D":
                        case "D1":
                            ErlaubteFehlerpunkte = 13;
                            break;
                    }
                }
            }
            else
            {
                switch (Klasse)
                {
                    case "A":
                    case "A1":
                    case "A2":
                    case "B":
                    case "M":
                    case "AM":
                    case "S":
                    case "L":
                    case "T":
                        ErlaubteFehlerpunkte = 6;
                        break;
                    case "C":
                    case "C1":
                    case "CE":
                    case "D":
                    case "D1":
                        ErlaubteFehlerpunkte = 10;
                        break;

                }
            }
        }

        /// <summary>
        /// Predicate form so it can be passed directly to list searches such as Find.
        /// </summary>
        public static bool IsGrundstoff(PruefungsFragen p)
        {
            if (p.Art == FragenType.Grundstoff)
                return true;
            else
                return false;
        }

        public static bool IsZusatzstoff (PruefungsFragen p)
        {
            if (p.Art == FragenType.Zusatzstoff)
                return true;
            else
                return false;
        }
    }
}
