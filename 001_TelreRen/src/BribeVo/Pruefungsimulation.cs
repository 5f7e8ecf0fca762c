/*
 * Builds a practice exam from question groups chosen through DBController, records answers, scores
 * it, saves the answers as JSON, and rebuilds and rescores saved runs. Pruefungsimulations is the
 * stored row, and PruefungsKombination turns one group's per-weight counts into fetched questions.
 * PruefungsSimulation drives everything: for a new exam, GrundstoffklasseFeststellen picks a
 * group-number list, and getPruefungsFragen walks it, asking the database for one combination per
 * entry. The same excluded-number list is passed to every query. The loading constructors parse
 * stored answers, sort questions into a Grundstoff list and one list per class, and score them
 * inline; Auswerten scores a live exam and SpeicherSimulation writes it back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using SQLite;
using PruefungsAntwort = ClientDataAcess.PruefungsAntwort;

using System.Xml.Linq;

namespace BribeVo
{
    /// <summary>
    /// Stored row of one finished simulation; the loading constructors read Antworten with
    /// PruefungsAntwort.FromJson, and VersionID 0 makes them derive the version from Datum instead.
    /// </summary>
    public class Pruefungsimulations
    {
        [PrimaryKey, AutoIncrement]
        public long ID { get; set; }
        public string Klasse { get; set; }
        public Nullable<DateTime> Datum { get; set; }
        public int Bestanden { get; set; }
        public int VersionID { get; set; }
        public int Vorpruefung { get; set; }
        /// <summary>
        /// JsonIgnore keeps this link column out of Newtonsoft serialization of the row.
        /// </summary>
        [JsonIgnore]
        public long SchuelerPruefungsimulation_Pruefungsimulation_ID { get; set; }
        /// <summary>
        /// MaxLength(8000) is the column size declared to SQLite for the serialized answer list.
        /// </summary>
        [MaxLength(8000)]
        public string Antworten { get; set; }
        /// <summary>
        /// Also excluded from JSON output, so it only lives in the local table.
        /// </summary>
        [JsonIgnore]
        public int AufServer { get; set; }
    }
    /// <summary>
    /// One database row for a group number Nr: how many picture, text and video questions of weight
    /// 2 to 5 to draw, plus Vorgabe and Summe, which getPruefungsFragen adds up to steer later
    /// groups; a null count means no questions of that kind.
    /// </summary>
    public class PruefungsKombination
    {
        public string Nr { get; set; }
        public int Vorgabe { get; set; }
        public int Summe { get; set; }
        public Nullable<int> AnzFragenBild2 { get; set; }
        public Nullable<int> AnzFragenBild3 { get; set; }
        public Nullable<int> AnzFragenBild4 { get; set; }
        public Nullable<int> AnzFragenBild5 { get; set; }
        public Nullable<int> AnzFragenText2 { get; set; }
        public Nullable<int> AnzFragenText3 { get; set; }
        public Nullable<int> AnzFragenText4 { get; set; }
        public Nullable<int> AnzFragenText5 { get; set; }
        public Nullable<int> AnzFragenVideo2 { get; set; }
        public Nullable<int> AnzFragenVideo3 { get; set; }
        public Nullable<int> AnzFragenVideo4 { get; set; }
        public Nullable<int> AnzFragenVideo5 { get; set; }

        /// <summary>
        /// Runs one query per non-empty count, in the order picture 2 to 5, text 2 to 5, then video
        /// 2 to 5, and appends each result, so the list order follows that sequence and its length
        /// follows whatever each query returns.
        /// </summary>
        public List<Frage> GetFragen(string klasse, bool isGrundstoff, ref List<int> excludedFragenNr)
        {
            bool bild, text, video;

            Schueler _schueler = DBController.GetSchueler();
            List<Frage> fragen = new List<Frage>();
            List<Frage> frage = new List<Frage>();
            // Nullable comparisons are lifted, so a null count compares as not greater than 0 and
            // counts as absent here and in every later check.
            if (AnzFragenBild2 > 0 ||
                AnzFragenBild3 > 0 ||
                AnzFragenBild4 > 0 ||
                AnzFragenBild5 > 0)
            { bild = true; } else { bild = false; }

            // The text flag is true only when picture questions are needed and all four text
            // counts are null; it is then passed as the text argument of the picture queries only.
            if (bild &&
                AnzFragenText2 == null &&
                AnzFragenText3 == null &&
                AnzFragenText4 == null &&
                AnzFragenText5 == null)
            { text = true; } else { text = false; }

            if (AnzFragenVideo2 > 0 ||
                AnzFragenVideo3 > 0 ||
                AnzFragenVideo4 > 0 ||
                AnzFragenVideo5 > 0)
            { video = true; } else { video = false; }

            // Picture queries pass true for the picture flag and the computed text flag; text
            // queries pass (false, true, false) and video queries (false, false, true).
            if (AnzFragenBild2 > 0)
            {
                frage = DBController.GetFragenForPunkte(Nr, 2, AnzFragenBild2, klasse, isGrundstoff, true, text, false, excludedFragenNr);
                fragen.AddRange(frage);
            }
            if (AnzFragenBild3 > 0)
            {
                frage = DBController.GetFragenForPunkte(Nr, 3, AnzFragenBild3, klasse, isGrundstoff, true, text, false, excludedFragenNr);
                fragen.AddRange(frage);
            }
            if (AnzFragenBild4 > 0)
            {
                frage = DBController.GetFragenForPunkte(Nr, 4, AnzFragenBild4, klasse, isGrundstoff, true, text, false, excludedFragenNr);
                fragen.AddRange(frage);
            }
            if (AnzFragenBild5 > 0)
            {
                frage = DBController.GetFragenForPunkte(Nr, 5, AnzFragenBild5, klasse, isGrundstoff, true, text, false, excludedFragenNr);
                fragen.AddRange(frage);
            }
            if (AnzFragenText2 > 0)
            {
                frage = DBController.GetFragenForPunkte(Nr, 2, AnzFragenText2, klasse, isGrundstoff, false, true, false, excludedFragenNr);
                fragen.AddRange(frage);
            }
            if (AnzFragenText3 > 0)
            {
                frage = DBController.GetFragenForPunkte(Nr, 3, AnzFragenText3, klasse, isGrundstoff, false, true, false, excludedFragenNr);
                fragen.AddRange(frage);
            }
            if (AnzFragenText4 > 0)
            {
                frage = DBController.GetFragenForPunkte(Nr, 4, AnzFragenText4, klasse, isGrundstoff, false, true, false, excludedFragenNr);
                fragen.AddRange(frage);
            }
            if (AnzFragenText5 > 0)
            {
                frage = DBController.GetFragenForPunkte(Nr, 5, AnzFragenText5, klasse, isGrundstoff, false, true, false, excludedFragenNr);
                fragen.AddRange(frage);
            }

            // Video counts are only honoured for a student with VersionId above 5; for lower
            // versions they are skipped, so the list can hold fewer questions than the counts add
            // up to.
            if (_schueler.VersionId > 5)
            {
                if (AnzFragenVideo2 > 0)
                {
                    frage = DBController.GetFragenForPunkte(Nr, 2, AnzFragenVideo2, klasse, isGrundstoff, false, false, true, excludedFragenNr);
                    fragen.AddRange(frage);
                }
                if (AnzFragenVideo3 > 0)
                {
                    frage = DBController.GetFragenForPunkte(Nr, 3, AnzFragenVideo3, klasse, isGrundstoff, false, false, true, excludedFragenNr);
                    fragen.AddRange(frage);
                }
                if (AnzFragenVideo4 > 0)
                {
                    frage = DBController.GetFragenForPunkte(Nr, 4, AnzFragenVideo4, klasse, isGrundstoff, false, false, true, excludedFragenNr);
                    fragen.AddRange(frage);
                }
                if (AnzFragenVideo5 > 0)
                {
                    frage = DBController.GetFragenForPunkte(Nr, 5, AnzFragenVideo5, klasse, isGrundstoff, false, false, true, excludedFragenNr);
                    fragen.AddRange(frage);
                }
            }
            // Every drawn question gets its answer objects created here, so callers receive
            // questions ready to take input and be scored.
            foreach (Frage f in fragen)
                f.CreateAntworten();
            return fragen;
        }

        /// <summary>
        /// Turns each question's Mutterfrage into an int; int.Parse throws on a null or non-numeric
        /// value, so one bad entry aborts the whole list.
        /// </summary>
        private List<int> ExcludeFragenNr(List<Frage> fragen)
        {
            List<int> excludedNr = new List<int>();
            foreach (Frage f in fragen)
            {
                excludedNr.Add(int.Parse(f.Mutterfrage));
            }
            return excludedNr;
        }

        /// <summary>
        /// Lists every count with its field name, with nulls printed as empty text by the
        /// interpolation.
        /// </summary>
        public override string ToString()
        {
            return $"[PruefungsKombination: Nr={Nr}, Vorgabe={Vorgabe}, Summe={Summe}, AnzFragenBild2={AnzFragenBild2}, AnzFragenBild3={AnzFragenBild3}, AnzFragenBild4={AnzFragenBild4}, AnzFragenBild5={AnzFragenBild5}, AnzFragenText2={AnzFragenText2}, AnzFragenText3={AnzFragenText3}, AnzFragenText4={AnzFragenText4}, AnzFragenText5={AnzFragenText5}, AnzFragenVideo2={AnzFragenVideo2}, AnzFragenVideo3={AnzFragenVideo3}, AnzFragenVideo4={AnzFragenVideo4}, AnzFragenVideo5={AnzFragenVideo5}]";
        }

        /// <summary>
        /// Compact form grouping the counts by type, weights 2 to 5 left to right.
        /// </summary>
        public string Ausgabe()
        {
            return $"[PruefungsKombination: Nr={Nr}, Summe={Summe}, Vorgabe={Vorgabe}, Bild: {AnzFragenBild2} | {AnzFragenBild3} | {AnzFragenBild4} | {AnzFragenBild5},  Text: {AnzFragenText2} | {AnzFragenText3} | {AnzFragenText4} | {AnzFragenText5}, Video: {AnzFragenVideo2} | {AnzFragenVideo3} | {AnzFragenVideo4} | {AnzFragenVideo5}]";
        }
    }

    /// <summary>
    /// A single exam run: the parameterless constructor draws a new exam, the other two rebuild and
    /// score a saved one, and the methods below record answers, score and save.
    /// </summary>
    public class PruefungsSimulation : IDisposable
    {
        public long ID { get; set; }
        public int VersionId { get; set; }
        private Schueler _schueler;
        public Schueler Schueler
        {
            get { return _schueler; }
            set { _schueler = value; }
        }

        private List<GewaehlteKlasse> _klassen;
        public List<GewaehlteKlasse> Klassen
        {
            get { return _klassen; }
            set { _klassen = value; }
        }

        /// <summary>
        /// Group-number list chosen by GrundstoffklasseFeststellen; it stays null when no case
        /// there matches.
        /// </summary>
        private string[] nr;
        /// <summary>
        /// Entry order matters: getPruefungsFragen balances only the entries after its index
        /// threshold, using the totals collected from the earlier ones.
        /// </summary>
        private string[] nrGrundstoff = { "1.3", "1.5", "1.4", "1.2", "1.1" };
        private string[] nrErweiterung = { "1.4", "1.3", "1.2", "1.1" };
        /// <summary>
        /// The last entry is one string holding three numbers and is passed to the database as a
        /// single group number.
        /// </summary>
        private string[] nrGrundstoffMofa = { "1.3", "1.5", "1.2", "1.1", "1.4,1.7,1.8" };
        /// <summary>
        /// With a single entry the index threshold in getPruefungsFragen is never passed, so the
        /// class query always gets a null balance value.
        /// </summary>
        private string[] nrZusatzstoff = { "2.*" };

        public bool IstVorpruefung { get; set; }
        public bool IstErsterwerb { get; set; }
        public List<Frage> AlleFragen { get; set; }
        public List<PruefungsFragen> PruefungsFragenListe { get; set; }
        /// <summary>
        /// Name of the first selected class other than Grundstoff, set by
        /// GrundstoffklasseFeststellen and used to fetch the Grundstoff questions.
        /// </summary>
        private string _firstClass;

        /// <summary>
        /// Draws a new exam for the current student: one Grundstoff group for the first selected
        /// class, then one group per selected class, each shuffled and appended to AlleFragen.
        /// </summary>
        public PruefungsSimulation()
        {
            PruefungsFragenListe = new List<PruefungsFragen>();
            AlleFragen = new List<Frage>();

            _schueler = DBController.GetSchueler();
            _klassen = DBController.GetSelectedClassesFaster(includeThemen: false);

            VersionId = _schueler.VersionId;

            // Drops the Grundstoff entry so that only real classes remain for the loops below;
            // List.Remove takes out just the first match.
            if (_klassen.Exists(k => k.Name == "Grundstoff"))
            {
                _klassen.Remove(_klassen.Find(k => k.Name == "Grundstoff"));
            }

            // Must run before GrundstoffklasseFeststellen, which reads IstErsterwerb to choose
            // between nrGrundstoff and nrErweiterung.
            IstErsterwerb = _schueler.Modus == 0;

            GrundstoffklasseFeststellen();

            List<int> excludedFragenNrs = new List<int>();

            int summePunkte = 0;
            PruefungsFragen pruefungsFragenGrundstoff = null;
            // Requires that _klassen holds a class named _firstClass; otherwise ersteKlasse is
            // null when the loop condition reads it.
            GewaehlteKlasse ersteKlasse = _klassen.Find(k => k.Name == _firstClass);
            // Redraws the whole Grundstoff set until it holds enough questions, comparing the
            // count, not points: FragenGrundstoff of the first class when Modus is 0, otherwise
            // 10. With a target of 20, a draw yielding 18 questions is thrown away and drawn
            // again, reusing the same exclusion list.
            while (summePunkte < (_schueler.Modus == 0 ? ersteKlasse.FragenGrundstoff : 10) )
            {
                pruefungsFragenGrundstoff = new PruefungsFragen(FragenType.Grundstoff, _firstClass, getPruefungsFragen(true, nr, _firstClass, ref excludedFragenNrs));
                summePunkte = pruefungsFragenGrundstoff.Fragen.Count;
            }

            PruefungsFragenListe.Add(pruefungsFragenGrundstoff);

            // Every class is reset to not passed, but only selected ones get a group, redrawn
            // until it holds at least FragenZusatzstoff questions.
            foreach (GewaehlteKlasse k in _klassen)
            {
                k.Bestanden = false;

                if (k.IsSelected == 1)
                {
                    summePunkte = 0;
                    PruefungsFragen pruefungsFragenZusatzstoff = null;
                    while (summePunkte < k.FragenZusatzstoff)
                    {
                        pruefungsFragenZusatzstoff = new PruefungsFragen(FragenType.Zusatzstoff, k.Name, getPruefungsFragen(false, nrZusatzstoff, k.Name, ref excludedFragenNrs));
                        summePunkte = pruefungsFragenZusatzstoff.Fragen.Count;
                    }
                    PruefungsFragenListe.Add(pruefungsFragenZusatzstoff);
                }
            }

            // Allowed error points depend on IstErsterwerb and on the total group count; shuffling
            // is per group, so AlleFragen keeps the Grundstoff group ahead of the class groups.
            foreach (PruefungsFragen p in PruefungsFragenListe)
            {
                p.SetErlaubteFehlerPunkte(IstErsterwerb, (PruefungsFragenListe.Count));
                //shuffle list
                p.Fragen.Shuffle();
                //add to AlleFragen
                AlleFragen.AddRange(p.Fragen);
            }
        }

        /// <summary>
        /// Rebuilds and scores a saved run by its ID, reading the answers stored with it rather
        /// than drawing new questions.
        /// </summary>
        public PruefungsSimulation(long pruefungID)
        {
            // The row read here supplies ID, VersionID, Datum and the JSON answers used below.
            Pruefungsimulations pruefung = DBController.GetPruefungByID(pruefungID);

            PruefungsFragenListe = new List<PruefungsFragen>();
            AlleFragen = new List<Frage>();

            ID = pruefung.ID;
            VersionId = pruefung.VersionID;

            // A stored VersionID of 0 is replaced by the version valid on Datum; Datum.Value
            // throws if the date is null.
            if (VersionId == 0)
            {
                VersionFeststellen(pruefung.Datum.Value);
            }

            _schueler = DBController.GetSchueler();
            // Classes come from this simulation, not from the student's current selection.
            _klassen = DBController.GetClassesForPruefungsimulation(pruefung.ID);
            //get List of PruefungsAntworten
            List<PruefungsAntwort> antworten = PruefungsAntwort.FromJson(pruefung.Antworten);
            //Grundstoffklasse feststellen
            GrundstoffklasseFeststellen();
            //Liste der PruefungsFragen erstellen
            //Grundstoffliste erstellen
            PruefungsFragenListe.Add(new PruefungsFragen(FragenType.Grundstoff, "G", new List<Frage>()));
            //Listen für Zusatzstoff erstellen
            foreach (GewaehlteKlasse k in _klassen)
            {
                // Index 0 of PruefungsFragenListe is always the Grundstoff list named "G",
                // followed by one empty list per class in the order returned.
                k.Bestanden = false;
                PruefungsFragenListe.Add(new PruefungsFragen(FragenType.Zusatzstoff, k.Name, new List<Frage>()));
            }
            //den Listen die Fragen zuweisen
            foreach (PruefungsAntwort a in antworten)
            {
                // Any failure for one answer, such as a question not found or no list for its
                // class (Find returns null), is swallowed and that answer is dropped from the
                // rebuilt exam.
                try
                {
                    Frage f = DBController.GetFrageById(a.FrageID, VersionId);
                    f.CreateAntworten();
                    f.LadeAntworten(a);
                    // The question's own Grundstoff flag decides the list; the stored Klasse is
                    // only used for the other questions.
                    if (f.Grundstoff == 1)
                    {
                        PruefungsFragenListe[0].Fragen.Add(f);
                    }
                    else
                    {
                        PruefungsFragenListe.Find(k => k.Klasse == a.Klasse).Fragen.Add(f);
                    }
                }
                catch (Exception) { }
            }
            //setze erlaubte Fehlerpunkte
            if (PruefungsFragenListe[0].Fragen.Count == 20 || (!string.IsNullOrEmpty(_firstClass) && _firstClass.Equals("Mofa")))
            { 
                // The first-acquisition mode is not stored, so it is inferred: exactly 20
                // Grundstoff questions or a first class of Mofa. Ten Grundstoff questions with
                // class B gives false.
                IstErsterwerb = true; 
            }
            else { IstErsterwerb = false; }

            foreach (PruefungsFragen p in PruefungsFragenListe)
            {
                // Allowances are set after the lists are filled, using the total list count
                // including the Grundstoff list.
                p.SetErlaubteFehlerPunkte(IstErsterwerb, (PruefungsFragenListe.Count));
                //add to AlleFragen
                AlleFragen.AddRange(p.Fragen);
            }

            //Grundstoff auswerten
            int grundstoffFehler = 0;
            int grundstoffSchwierigeFehler = 0;
            // A question with IstRichtig 0 counts as wrong and adds its GewFehler; a wrong
            // question weighted 5 is also counted as a hard error.
            PruefungsFragen pGrundstoff = PruefungsFragenListe.Find(PruefungsFragen.IsGrundstoff);
            foreach (Frage f in pGrundstoff.Fragen)
            {
                if (f.IstRichtig == 0)
                {
                    pGrundstoff.SummeFehler += f.GewFehler;
                    pGrundstoff.AnzahlFalscheAntworten += 1;
                    if (f.GewFehler == 5)
                        pGrundstoff.AnzahlFalscheSchwierigeFragen += 1;
                }
                else
                    pGrundstoff.AnzahlRichtigeAntworten += 1;
            }
            // The Grundstoff totals are added to every class below, so each class is judged on the
            // shared part plus its own.
            grundstoffFehler = pGrundstoff.SummeFehler;
            grundstoffSchwierigeFehler = pGrundstoff.AnzahlFalscheSchwierigeFragen;

            List<PruefungsFragen> pZusatzstoffe = PruefungsFragenListe.FindAll(PruefungsFragen.IsZusatzstoff);
            foreach (PruefungsFragen p in pZusatzstoffe)
            {
                foreach (Frage f in p.Fragen)
                {
                    if (f.IstRichtig == 0)
                    {
                        p.SummeFehler += f.GewFehler;
                        p.AnzahlFalscheAntworten += 1;
                        if (f.GewFehler == 5)
                            p.AnzahlFalscheSchwierigeFragen += 1;
                    }
                    else p.AnzahlRichtigeAntworten += 1;
                }

                // Each class starts as passed and is failed by either check below.
                p.Bestanden = true; //Starten mit pos. Bestanden - negativ-Check

                // Fails when the combined error points exceed the allowance: 6 Grundstoff points
                // plus 5 class points against an allowance of 10 gives 11 and fails.
                if ((p.SummeFehler + grundstoffFehler) > p.ErlaubteFehlerpunkte)
                {
                    p.Bestanden = false;
                }
                // Two or more wrong questions weighted 5, counted across Grundstoff and the class
                // together, fail the class: one in each already makes 2.
                if (!((p.AnzahlFalscheSchwierigeFragen + grundstoffSchwierigeFehler) < 2))
                {
                    p.Bestanden = false;
                }
                // The result is copied to the matching class so that Klassen reflects pass or fail
                // per class.
                if (_klassen.Exists(k => k.Name == p.Klasse))
                {
                    GewaehlteKlasse klasse = _klassen.Find(k => k.Name == p.Klasse);
                    klasse.Bestanden = p.Bestanden;
                }
            }
        }

        /// <summary>
        /// Same rebuild and scoring as the ID constructor, but starting from a row the caller
        /// already holds, so no database read of the row happens here.
        /// </summary>
        public PruefungsSimulation(Pruefungsimulations pruefung)
        {
            PruefungsFragenListe = new List<PruefungsFragen>();
            AlleFragen = new List<Frage>();

            ID = pruefung.ID;
            VersionId = pruefung.VersionID;

            // Version fallback as above: 0 means derive it from the date, and a null Datum throws.
            if (VersionId == 0)
            {
                VersionFeststellen(pruefung.Datum.Value);
            }

            _schueler = DBController.GetSchueler();
            // The class list, and so the per-class answer lists, are tied to this row's ID.
            _klassen = DBController.GetClassesForPruefungsimulation(pruefung.ID);
            //get List of PruefungsAntworten
            List<PruefungsAntwort> antworten = PruefungsAntwort.FromJson(pruefung.Antworten);
            //Grundstoffklasse feststellen
            GrundstoffklasseFeststellen();
            //Liste der PruefungsFragen erstellen
            //Grundstoffliste erstellen
            PruefungsFragenListe.Add(new PruefungsFragen(FragenType.Grundstoff, "G", new List<Frage>()));
            //Listen für Zusatzstoff erstellen
            foreach (GewaehlteKlasse k in _klassen)
            {
                k.Bestanden = false;
                PruefungsFragenListe.Add(new PruefungsFragen(FragenType.Zusatzstoff, k.Name, new List<Frage>()));
            }
            //den Listen die Fragen zuweisen
            foreach (PruefungsAntwort a in antworten)
            {
                // An answer that cannot be loaded or placed is skipped without error, so the
                // rebuilt exam may hold fewer questions than were saved.
                try
                {
                    Frage f = DBController.GetFrageById(a.FrageID, VersionId);
                    f.CreateAntworten();
                    f.LadeAntworten(a);
                    if (f.Grundstoff == 1)
                    {
                        PruefungsFragenListe[0].Fragen.Add(f);
                    }
                    else
                    {
                        // Questions without the Grundstoff flag go to the list whose Klasse
                        // matches the stored answer's class.
                        PruefungsFragenListe.Find(k => k.Klasse == a.Klasse).Fragen.Add(f);
                    }
                }
                catch (Exception) { }
            }
            //setze erlaubte Fehlerpunkte
            if (PruefungsFragenListe[0].Fragen.Count == 20 || (!string.IsNullOrEmpty(_firstClass) && _firstClass.Equals("Mofa")))
            { 
                // Inferred the same way as in the ID constructor: 20 Grundstoff questions or Mofa
                // as first class.
                IstErsterwerb = true; 
            }
            else { IstErsterwerb = false; }

            foreach (PruefungsFragen p in PruefungsFragenListe)
            {
                p.SetErlaubteFehlerPunkte(IstErsterwerb, (PruefungsFragenListe.Count));
                //add to AlleFragen
                AlleFragen.AddRange(p.Fragen);
            }

            //Grundstoff auswerten
            int grundstoffFehler = 0;
            int grundstoffSchwierigeFehler = 0;
            // Grundstoff is tallied first because its error points and hard-error count feed into
            // every class result below.
            PruefungsFragen pGrundstoff = PruefungsFragenListe.Find(PruefungsFragen.IsGrundstoff);
            foreach (Frage f in pGrundstoff.Fragen)
            {
                if (f.IstRichtig == 0)
                {
                    pGrundstoff.SummeFehler += f.GewFehler;
                    pGrundstoff.AnzahlFalscheAntworten += 1;
                    if (f.GewFehler == 5)
                        pGrundstoff.AnzahlFalscheSchwierigeFragen += 1;
                }
                else
                    pGrundstoff.AnzahlRichtigeAntworten += 1;
            }
            grundstoffFehler = pGrundstoff.SummeFehler;
            grundstoffSchwierigeFehler = pGrundstoff.AnzahlFalscheSchwierigeFragen;

            List<PruefungsFragen> pZusatzstoffe = PruefungsFragenListe.FindAll(PruefungsFragen.IsZusatzstoff);
            foreach (PruefungsFragen p in pZusatzstoffe)
            {
                foreach (Frage f in p.Fragen)
                {
                    if (f.IstRichtig == 0)
                    {
                        p.SummeFehler += f.GewFehler;
                        p.AnzahlFalscheAntworten += 1;
                        if (f.GewFehler == 5)
                            p.AnzahlFalscheSchwierigeFragen += 1;
                    }
                    else p.AnzahlRichtigeAntworten += 1;
                }

                p.Bestanden = true; //Starten mit pos. Bestanden - negativ-Check

                // Shared error points plus class error points must stay within the class
                // allowance.
                if ((p.SummeFehler + grundstoffFehler) > p.ErlaubteFehlerpunkte)
                {
                    p.Bestanden = false;
                }
                // The pass rule allows at most one wrong question weighted 5 across Grundstoff and
                // the class combined.
                if (!((p.AnzahlFalscheSchwierigeFragen + grundstoffSchwierigeFehler) < 2))
                {
                    p.Bestanden = false;
                }
                if (_klassen.Exists(k => k.Name == p.Klasse))
                {
                    GewaehlteKlasse klasse = _klassen.Find(k => k.Name == p.Klasse);
                    klasse.Bestanden = p.Bestanden;
                }
            }
        }

        /// <summary>
        /// Sets VersionId to a version whose validity range strictly contains the date; both bounds
        /// are exclusive, a later match overwrites an earlier one, and with no match VersionId
        /// stays 0.
        /// </summary>
        private void VersionFeststellen(DateTime datum)
        {
            List<Version> versionen = DBController.GetVersionen();
            foreach (Version v in versionen)
            {
                if (v.gueltigAb < datum && datum < v.gueltigBis)
                {
                    VersionId = v.ID;
                }
            }
        }

        /// <summary>
        /// Uses the first selected class that is not Grundstoff: it records its name and picks the
        /// group-number list, then the break after the switch ends the search. A name not listed in
        /// the switch leaves nr unchanged.
        /// </summary>
        private void GrundstoffklasseFeststellen()
        {
            foreach (GewaehlteKlasse k in _klassen)
            {
                if (k.Name.Equals("Grundstoff"))
                {

                }
                else
                {
                    if (k.IsSelected == 1)
                    {
                        _firstClass = k.Name;
                        switch (k.Name)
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
                                // Reads IstErsterwerb, so in the new-exam constructor it must
                                // already be set; the loading constructors call this while
                                // IstErsterwerb is still false.
                                if (IstErsterwerb)
                                    nr = nrGrundstoff;
                                else
                                    nr = nrErweiterung;
                                break;
                            case "C":
                            case "C1":
                            case "CE":
                            case "D":
                            case "D1":
                                // These classes always use the extension list, whatever the
                                // acquisition mode.
                                nr = nrErweiterung;
                                break;
                            case "Mofa":
                                nr = nrGrundstoffMofa;
                                break;

                        }
                        break;
                    }
                }

            }


        }

        /// <summary>
        /// Walks the group numbers in order, fetching one combination per entry and appending its
        /// questions; after the first few entries it passes a balance value so later groups can
        /// make up for the gap between the summed Vorgabe and Summe values.
        /// </summary>
        private List<Frage> getPruefungsFragen(bool grundstoff, string[] nr, string klasse, ref List<int> excludedFragenNr)
        {
            double vorgabesumme = 0;
            double summe = 0;
            double? kreuzsumme = null;
            List<Frage> resultListe = new List<Frage>();

            // Entries up to this index get a null balance value: indexes 0 to 2 normally, 0 to 3
            // for Mofa.
            int indexkorrektur = 0;
            if (klasse == "Mofa")
            {
                indexkorrektur = 3;
            }
            else
            {
                indexkorrektur = 2;
            }

            for (int i = 0; i < nr.Length; i++)
            {
                if (i > indexkorrektur)
                {
                    // Example with nrGrundstoff: after three groups Vorgabe totals 30 and Summe
                    // 27, so index 3 gets Ceiling(3 / 2) = 2; if that group adds Vorgabe 10 and
                    // Summe 11, index 4, the last, gets the full 40 - 38 = 2.
                    double kreuzDifferenz = vorgabesumme - summe;
                    if (i == nr.Length - 1) //letzte Fragengruppe
                    {
                        kreuzsumme = kreuzDifferenz;
                    }
                    else
                    {
                        // Halving rounds away from zero: a gap of 3 gives 2, a gap of -3 gives
                        // Floor(-1.5) = -2.
                        if (kreuzDifferenz > 0)
                        {
                            kreuzsumme = Math.Ceiling(kreuzDifferenz / 2);
                        }
                        else
                        {
                            kreuzsumme = Math.Floor(kreuzDifferenz / 2);
                        }
                    }
                }

                PruefungsKombination p;
                if (grundstoff)
                {
                    // Grundstoff combinations also depend on IstErsterwerb; class combinations
                    // depend only on the number, the balance value and the class.
                    p = DBController.GetPruefungsFragenGrundstoff(nr[i], kreuzsumme, IstErsterwerb, klasse);
                }
                else
                {
                    p = DBController.GetPruefungsFragenZusatzstoff(nr[i], kreuzsumme, klasse);
                }
                // Totals are updated after each fetch, so each balance value only sees the groups
                // already drawn.
                vorgabesumme += p.Vorgabe;
                summe += p.Summe;
                resultListe.AddRange(p.GetFragen(klasse, grundstoff, ref excludedFragenNr));
            }

            return resultListe;
        }

        /// <summary>
        /// Loads the questions of a stored simulation straight from the database for the given
        /// group flag and class.
        /// </summary>
        private List<Frage> getPrüfungsFragenForSavedSimulation(long simulationID, bool grundstoff, string[] nr, string klasse)
        {
            List<Frage> fragen = new List<Frage>();
            fragen = DBController.GetFragenForPruefungsimulation(simulationID, grundstoff, klasse);
            return fragen;

        }
        /// <summary>
        /// Replaces the entry with the same ID in AlleFragen; the group lists in
        /// PruefungsFragenListe keep their own references. The break right after the assignment
        /// ends the loop before the enumerator can see the changed list.
        /// </summary>
        public void SetAntwort(Frage f)
        {
            foreach (Frage frage in AlleFragen)
            {
                int x = AlleFragen.IndexOf(frage);
                if (frage.ID == f.ID)
                {
                    AlleFragen[x] = f;
                    break;
                }
            }
        }

        /// <summary>
        /// Scores a live exam through PruefungsFragen.Auswerten, Grundstoff first, because its
        /// error points and hard-error count are handed to every class evaluation.
        /// </summary>
        public void Auswerten()
        {
            //Grundstoff auswerten
            int grundstoffFehler = 0;
            int grundstoffSchwierigeFehler = 0;
            PruefungsFragen pGrundstoff = PruefungsFragenListe.Find(PruefungsFragen.IsGrundstoff);
            pGrundstoff.Auswerten();
            grundstoffFehler = pGrundstoff.SummeFehler;
            grundstoffSchwierigeFehler = pGrundstoff.AnzahlFalscheSchwierigeFragen;

            //Zusatzstoffe auswerten
            List<PruefungsFragen> pZusatzstoffe = PruefungsFragenListe.FindAll(PruefungsFragen.IsZusatzstoff);
            foreach (PruefungsFragen p in pZusatzstoffe)
            {
                p.Auswerten(grundstoffFehler, grundstoffSchwierigeFehler);
                // The class result is mirrored onto Klassen, as in the loading constructors.
                if (_klassen.Exists(k => k.Name == p.Klasse))
                {
                    GewaehlteKlasse klasse = _klassen.Find(k => k.Name == p.Klasse);
                    klasse.Bestanden = p.Bestanden;
                }
            }
        }

        /// <summary>
        /// Turns every question, in group order, into a PruefungsAntwort, stores them as JSON,
        /// takes the new ID, then counts the submission on the student record.
        /// </summary>
        public void SpeicherSimulation()
        {
            List<PruefungsAntwort> antworten = new List<PruefungsAntwort>();
            Schueler schueler = DBController.GetSchueler();
            foreach (PruefungsFragen p in PruefungsFragenListe)
            {
                foreach (Frage frage in p.Fragen)
                {
                    Frage f = frage;

                    // A question with any answer objects is marked answered before it is
                    // converted.
                    if (f.Antworten.Count > 0)
                    {
                        f.IstBeantwortet = 1;
                    }
                    //frage mit Parametern aus DB holen für Antwortobjekt

                    if (f.AmtlNr == null)
                    {
                        // When AmtlNr is null the question is replaced by the variant loaded by
                        // its Mutterfrage, with fresh answer objects, and the saved entry is built
                        // from that object.
                        f = DBController.GetFragenVariante(f.Mutterfrage);
                        f.CreateAntworten();
                    }

                    // The database answer record is only used to read the flags and values; its
                    // 1/0 fields become booleans in the saved entry.
                    Antworten antwort = DBController.CreateAntwortenFromFrage(f, null, schueler, p.Klasse);
                    PruefungsAntwort pruefAnt = new PruefungsAntwort()
                    {
                        FrageID = f.ID,
                        IstRichtig = (antwort.IstRichtig == 1),
                        Antwort1 = antwort.Antwort1 == 1,
                        Antwort2 = antwort.Antwort2 == 1,
                        Antwort3 = antwort.Antwort3 == 1,
                        AntwortWert1 = antwort.AntwortWert1,
                        AntwortWert2 = antwort.AntwortWert2,
                        Klasse = p.Klasse
                    };
                    // An unanswered question is always saved as wrong, whatever the answer record
                    // says.
                    if (f.IstBeantwortet == 0)
                    {
                        pruefAnt.IstRichtig = false;
                    }
                    antworten.Add(pruefAnt);
                }
            }
            // The student record read at the start is the one whose submission count is raised and
            // written back after saving.
            ID = DBController.SpeicherPruefungsSimulation(this, PruefungsAntwort.AsJson(antworten));
            schueler.AbgegebenePruefungen++;
            DBController.UpdateSchueler(schueler);
        }

        /// <summary>
        /// True when no question has IstBeantwortet 0, which includes an empty AlleFragen.
        /// </summary>
        public bool AlleFragenBeantwortet()
        {
            foreach (Frage f in AlleFragen)
            {
                if (f.IstBeantwortet == 0)
                    return false;
            }
            return true;

        }

        /// <summary>
        /// Adds up GewFehler over all questions and writes a console line when the total is not
        /// 110.
        /// </summary>
        public void Ausgeben()
        {
            int summe = 0;
            foreach (Frage f in AlleFragen)
            {
                summe += f.GewFehler;
            }
            if (!(summe == 110))
            {
                Console.WriteLine("blub");
            }
        }

        #region IDisposable Support
        /// <summary>
        /// Releases nothing; it exists so the type can be used where IDisposable is expected.
        /// </summary>
        public void Dispose()
        {

        }
        #endregion

    }

}
