/*
 * Builds, scores and stores a driving-theory exam simulation as a list of question groups: one
 * basic-material group (Grundstoff) followed by one additional-material group per class. The
 * static factories pick the path: CreateAsync draws fresh questions, CreateBogenAsync loads a
 * fixed sheet, and AuswertenAsync and AuswertenBogenAsync rebuild a finished run from its stored
 * JSON answers and score it straight away. Each path fills PruefungsFragenListe and then copies
 * the groups, in order, into the flat AlleFragen list, which SetAntwort updates. Auswerten writes
 * those edits back into the groups and scores them. SpeicherSimulation turns the answers into JSON
 * and saves them as a sheet or as a simulation, depending on IstBogen.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace TelreRen.Mobile.Forms
{
    /// <summary>
    ///  die Simulation besteht aus einer Liste von PruefungsFragen. Die liste ist immer, Grundstoff  + ggf. Zusatzstoffe
    /// </summary>
    public class PruefungsSimulation : IDisposable
    {

        /// <summary>
        /// Group numbers for the basic-material draw. GrundstoffklasseFeststellen sets them from
        /// the first selected class and InitGrundstoff reads them. They stay null if that class
        /// name matches no case there.
        /// </summary>
        private string[] nr;
        private List<Klasse> _klassen;
        /// <summary>
        /// Name of the first selected class other than Grundstoff. It is the class for the
        /// basic-material draw and, when a run is reloaded, the value for the Mofa check.
        /// </summary>
        private string _firstClass;

        /// <summary>
        /// Set from the stored run in Auswertung, or from the value that
        /// SpeicherPruefungsSimulation returns.
        /// </summary>
        public long ID { get; set; }
        public int VersionId { get; set; }


        /// <summary>
        /// The setter writes _klassen directly, so assigning Klassen replaces the list that every
        /// other method reads.
        /// </summary>
        public List<Klasse> Klassen { get => _klassen; set => _klassen = value; }

        public bool IstVorpruefung { get; set; }

        /// <summary>
        /// IstErsterwerb entscheidet über Fehlerpunkte !!!
        /// </summary>
        public bool IstErsterwerb { get; set; }

        /// <summary>
        /// Flat list of all questions, built group by group in PruefungsFragenListe order, so
        /// basic-material questions come first. SetAntwort edits this list, not the groups.
        /// </summary>
        public List<Frage> AlleFragen { get; set; }

        /// <summary>
        /// In every build path the basic-material group is added first, which is why Auswertung
        /// adds basic questions at index 0.
        /// </summary>
        public List<PruefungsFragen> PruefungsFragenListe { get; set; }
        /// <summary>
        /// Decides in SpeicherSimulation whether to save a sheet or a simulation.
        /// </summary>
        public bool IstBogen { get; set; } = false;
        public BogenStatus BogenStatus { get; set; }

        /// <summary>
        /// Each entry is one question group number, passed in order to getPruefungsFragen. Entries
        /// after index 2 (index 3 for Mofa) are drawn with a correction for the gap between target
        /// and actual error points, so reordering the entries changes the result.
        /// </summary>
        string[] nrGrundstoff = { "1.3", "1.5", "1.4", "1.2", "1.1" };
        /// <summary>
        /// Four entries, so only the last one (index 3) gets a correction, and it gets the whole
        /// remaining gap.
        /// </summary>
        string[] nrErweiterung = { "1.4", "1.3", "1.2", "1.1" };

        //für Moped
        string[] nrGrundstoffMofa = { "1.3", "1.5", "1.2", "1.1", "1.4,1.7,1.8" };
        /// <summary>
        /// A single entry, so in getPruefungsFragen the index never passes the limit and
        /// additional-material draws never get a correction value.
        /// </summary>
        string[] nrZusatzstoff = { "2.*" };

        #region Konstruktor, Asynchroner Konstruktor

        /// <summary>
        /// Erstellt eine Pruefungsimulation und initialisiert alle Member
        /// </summary>
        public PruefungsSimulation()
        {
        }

        /// <summary>
        /// Erstellt eine neue Prüfungssimulation und initialisiert erforderlichen Objekte (asynchorn)
        /// </summary>
        /// <returns>Instanz von PruefungsSimulation</returns>
        public static async Task<PruefungsSimulation> CreateAsync()
        {
            // Initialize must finish before the instance is handed out, because the public
            // constructor leaves the lists null.
            var p = new PruefungsSimulation();
            await p.Initialize();
            return p;
        }

        /// <summary>
        /// Erstellt eine neue Prüfungssimulation an Hand eines Bogens und initialisiert erforderlichen Objekte (asynchorn)
        /// </summary>
        /// <param name="bogenStatus"></param>
        /// <returns>Instanz von PruefungsSimulation</returns>
        public static async Task<PruefungsSimulation> CreateBogenAsync(BogenStatus bogenStatus)
        {
            var p = new PruefungsSimulation();
            await p.InitializeBogen(bogenStatus);
            return p;

        }

        /// <summary>
        /// Asynchrone Initialisierung für die Simulation -> exilziter Aufruf notwendig!
        /// </summary>
        /// <returns></returns>
        private async Task Initialize()
        {
            // Fresh lists for this run; InitFragen appends to both.
            PruefungsFragenListe = new List<PruefungsFragen>();
            AlleFragen = new List<Frage>();
            IstBogen = false;

            // Prüfung auf Simulation für den Ersterwerb oder die Erweiterung
            IstErsterwerb = Schueler.Instance.Modus == 0;

            _klassen = await DBController.GetKlassenAsync(false, false);
            //Allen fragen müssen von einer VersionsId generiert werden
            VersionId = Schueler.Instance.VersionId;

            //Grundstoffklasse müssen wird vorher rausgenommen, da sie sonst doppelkt ist.

            if (_klassen.Exists(k => k.Name == "Grundstoff"))
            {
                // Only the first class named Grundstoff is removed.
                _klassen.Remove(_klassen.Find(k => k.Name == "Grundstoff"));
            }

            // IstErsterwerb must already be set, because this call uses it to choose between the
            // initial-acquisition and the extension group numbers. InitFragen then needs the
            // _firstClass and nr values chosen here.
            GrundstoffklasseFeststellen();
            await InitFragen();
        }

        private async Task InitializeBogen(BogenStatus bogenStatus)
        {
            // On the sheet path the sheet number, version, class and Ersterwerb flag fix which
            // questions are used, so no random draw happens.
            BogenStatus = bogenStatus;
            IstBogen = true;
            IstErsterwerb = bogenStatus.Ersterwerb == 1;
            PruefungsFragenListe = new List<PruefungsFragen>();
            AlleFragen = new List<Frage>();
            VersionId = Schueler.Instance.VersionId;
            var klassen = await DBController.GetKlassenAsync(false, false);
            Klassen = klassen.FindAll(x => x.ID == bogenStatus.Fahrerlaubnisklasse_ID);
            var allFragen = await DBController.GetFragenForBogen(bogenStatus.Nummer, bogenStatus.Version_ID, bogenStatus.Fahrerlaubnisklasse_ID, bogenStatus.Ersterwerb);

            // Questions with Grundstoff == 1 form the basic group and those with 0 form one
            // additional group named after the class, so a sheet has exactly two groups.
            PruefungsFragenListe.Add(new PruefungsFragen(FragenType.Grundstoff, "G", allFragen.FindAll(x => x.Grundstoff == 1)));

            PruefungsFragenListe.Add(new PruefungsFragen(FragenType.Zusatzstoff, _klassen.FirstOrDefault().Name, allFragen.FindAll(x => x.Grundstoff == 0)));


            foreach (PruefungsFragen p in PruefungsFragenListe)
            {
                // The group count (two here) is passed along with IstErsterwerb. Shuffling before
                // AddRange means AlleFragen follows the shuffled order within each group.
                p.SetErlaubteFehlerPunkte(IstErsterwerb, PruefungsFragenListe.Count);
                p.Fragen.Shuffle();
                AlleFragen.AddRange(p.Fragen);
            }
        }

        /// <summary>
        /// Fragenkatalog ist geladen, Klasse ist, sofern Mofa geladen steht die FahrerlaubnisKlasse im Klassen.Name
        /// </summary>
        private async Task InitFragen()
        {
            // One list created here is passed to both draws.
            List<int> excludedFragenNr = new List<int>();
            await InitGrundstoff(excludedFragenNr);
            await InitZusatzstoffe(excludedFragenNr);

            // Same finishing step as for sheets, with the group count now 1 plus the number of
            // selected classes.
            foreach (PruefungsFragen p in PruefungsFragenListe)
            {
                p.SetErlaubteFehlerPunkte(IstErsterwerb, PruefungsFragenListe.Count);
                p.Fragen.Shuffle();
                AlleFragen.AddRange(p.Fragen);
            }
        }

        private async Task InitGrundstoff(List<int> excludedFragenNr)
        {
            //Fragen Grundstoff
            PruefungsFragen pf = null;
            // The whole draw is repeated until it yields enough questions. The excluded-number
            // list returned by each attempt is kept for the next one.
            int count = 0;

            Klasse grundstoffKlasse = _klassen.Find(k => k.Name == _firstClass);
            // The target is the first class's FragenGrundstoff in mode 0 and 10 otherwise.
            // grundstoffKlasse is read only in mode 0, where _firstClass must name a class in
            // _klassen.
            while (count < (Schueler.Instance.Modus == 0 ? grundstoffKlasse.FragenGrundstoff : 10))
            {
                FragenListReturnType returnType = await getPruefungsFragen(true, nr, _firstClass, excludedFragenNr);
                excludedFragenNr = returnType.ExcludedFragenNr;
                pf = new PruefungsFragen(FragenType.Grundstoff, _firstClass, returnType.Fragen);
                count = pf.Fragen.Count;
            }
            PruefungsFragenListe.Add(pf); //Grundstoff-Fragen anhängen
        }

        private async Task InitZusatzstoffe(List<int> excludedFragenNr)
        {
            //Fragen Zusatzstoff

            foreach (Klasse k in _klassen)
            {
                // Bestanden is reset on every class, selected or not, so no verdict from an
                // earlier scoring remains.
                k.Bestanden = false;

                // Only classes with IsSelected == 1 get a group. As with the basic draw, it is
                // redrawn until it reaches the class's FragenZusatzstoff count, using
                // nrZusatzstoff with the class name as klasse.
                if (k.IsSelected == 1)
                {
                    int count = 0;
                    PruefungsFragen pf = null;
                    while (count < k.FragenZusatzstoff)
                    {
                        FragenListReturnType returnType = await getPruefungsFragen(false, nrZusatzstoff, k.Name, excludedFragenNr);
                        excludedFragenNr = returnType.ExcludedFragenNr;
                        pf = new PruefungsFragen(FragenType.Zusatzstoff, k.Name, returnType.Fragen);
                        count = pf.Fragen.Count;
                    }
                    PruefungsFragenListe.Add(pf);
                }

            }
        }
        #endregion
        #region Auswertung Prüfung, Auswertung Bogen

        /// <summary>
        /// Erstellt eine Instanz von PruefugnsSimulation mit den Werten von pruefung
        /// </summary>
        /// <param name="pruefung">Object, dass die Simmulation enthält, die so gewertet werden soll wie sie geloggen wurde</param>
        /// <returns>Instanz von PruefungsSimulation</returns>
        public static async Task<PruefungsSimulation> AuswertenAsync(Pruefungsimulations pruefung)
        {
            var ps = new PruefungsSimulation();
            await ps.Auswertung(pruefung);
            return ps;
        }

        public static async Task<PruefungsSimulation> AuswertenBogenAsync(BogenStatus bogen)
        {
            var ps = new PruefungsSimulation();
            await ps.AuswertungBogen(bogen);
            return ps;
        }

        /// <summary>
        /// Init Simulation an Hand einer vergangenen Prüfung (asynchron). Funktion läd einzelne Fragen aus der DB und stellt sicher, dass die Auswertung so erfolgt, 
        /// wie sie im definierten Prüfungszeitabschnitt getroffen wurde.
        /// </summary>
        /// <param name="pruefung"></param>
        /// <returns>Task</returns>
        private async Task Auswertung(Pruefungsimulations pruefung)
        {
            PruefungsFragenListe = new List<PruefungsFragen>();
            AlleFragen = new List<Frage>();

            ID = pruefung.ID;

            //String in Frage umwandeln
            VersionId = pruefung.VersionID;
            // Runs stored without a version get the version valid on the run's date. If none
            // matches, VersionId stays 0.
            if (VersionId == 0)
            {
                await VersionFeststellen(pruefung.Datum);
            }

            // Classes come from the stored run, not from the current selection.
            _klassen = await DBController.GetClassesForPruefungsimulation(pruefung.ID);

            List<PruefungsAntwort> pruefungsAntworten = PruefungsAntwort.FromJson(pruefung.Antworten);

            // Runs before IstErsterwerb is known; here only _firstClass is used, for the Mofa
            // check below.
            GrundstoffklasseFeststellen();
            //Die Fragen nach Grundstoff und Zusatzstoff sortieren        
            PruefungsFragenListe.Add(new PruefungsFragen(FragenType.Grundstoff, "G", new List<Frage>()));

            // Group 0 is the basic group, followed by one empty group per stored class; answers
            // are matched to these groups by class name.
            foreach (Klasse k in _klassen)
            {
                k.Bestanden = false;
                PruefungsFragenListe.Add(new PruefungsFragen(FragenType.Zusatzstoff, k.Name, new List<Frage>()));
            }

            foreach (PruefungsAntwort pa in pruefungsAntworten)
            {
                // A failure while loading one answer skips only that answer, and the rest of the
                // run is still rebuilt.
                try
                {
                    Frage f;
                    //get Frage by PA.FrageID
                    if (pa.DegenerNr > 0)
                    {
                        // A positive DegenerNr (SpeicherSimulation writes it from Frage.Nr) looks
                        // the question up by number; otherwise it is looked up by FrageID. Both
                        // lookups use VersionId.
                        f = await DBController.GetFrageByNr(pa.DegenerNr, VersionId);
                    }
                    else
                    {
                        f = await DBController.GetFrageById(pa.FrageID, VersionId);
                    }
                    // Answer options must exist before LadeAntworten copies the stored choices
                    // into them and Auswerten grades them.
                    f.CreateAntworten();

                    f.LadeAntworten(pa);
                    f.Auswerten();

                    foreach (Antwort a in f.Antworten)
                    {
                        // Locked so a question under review can't be changed.
                        a.IsSelectable = false;
                    }

                    // IstGespeichert is set just above, so the status depends only on IsCorrect.
                    f.IstGespeichert = true;
                    if (f.IstGespeichert && f.IsCorrect)
                    {
                        f.FrageStatus = FrageStatus.GespeichertUndRichtig;
                    }
                    if (f.IstGespeichert && !f.IsCorrect)
                    {
                        f.FrageStatus = FrageStatus.GespeichertUndFalsch;
                    }

                    if (f.Grundstoff == 1)
                    {
                        PruefungsFragenListe[0].Fragen.Add(f);
                    }
                    else
                    {
                        // If no group has the answer's class, Find returns null, and the resulting
                        // exception is caught like any other, which drops that question.
                        PruefungsFragenListe.Find(k => k.Klasse == pa.Klasse).Fragen.Add(f);
                    }

                }
                catch
                {

                }
            }

            // The run counts as initial acquisition if the basic group holds exactly 20 questions
            // or the first class is Mofa. This has to be decided before SetErlaubteFehlerPunkte
            // runs below.
            if (PruefungsFragenListe[0].Fragen.Count == 20 || (!string.IsNullOrEmpty(_firstClass) && _firstClass.Equals("Mofa")))
            {
                IstErsterwerb = true;

            }
            else
            {
                IstErsterwerb = false;
            }

            // The group count here is 1 plus the number of stored classes.
            foreach (PruefungsFragen p in PruefungsFragenListe)
            {
                p.SetErlaubteFehlerPunkte(IstErsterwerb, PruefungsFragenListe.Count);
                AlleFragen.AddRange(p.Fragen);
            }

            int summeFehler = 0;
            int anzahlSchwierigeFalsch = 0;
            // The basic group is scored first, and its totals are later added to each additional
            // group.
            PruefungsFragen grundstoffFragen = PruefungsFragenListe.Find(PruefungsFragen.IsGrundstoff);

            //Auswertung
            foreach (Frage f in grundstoffFragen.Fragen)
            {
                // IstRichtig == 0 means wrong: the question's GewFehler is added, and a wrong
                // 5-point question also counts as a hard error.
                if (f.IstRichtig == 0)
                {
                    grundstoffFragen.SummeFehler += f.GewFehler;
                    grundstoffFragen.AnzahlFalscheAntworten++;

                    if (f.GewFehler == 5)
                    {
                        grundstoffFragen.AnzahlFalscheSchwierigeFragen++;
                    }
                }
                else
                {
                    grundstoffFragen.AnzahlRichtigeAntworten++;
                }


            }

            summeFehler = grundstoffFragen.SummeFehler;
            anzahlSchwierigeFalsch = grundstoffFragen.AnzahlFalscheSchwierigeFragen;

            // Each class is judged separately with the basic totals added in. Example: basic
            // errors of 7 points with one wrong 5-pointer plus class errors of 3 points give 10,
            // which passes if ErlaubteFehlerpunkte is 10, since only more fails. A second wrong
            // 5-pointer anywhere fails the class regardless of points.
            foreach (PruefungsFragen pfl in PruefungsFragenListe.FindAll(PruefungsFragen.IsZusatzstoff))
            {

                foreach (Frage f in pfl.Fragen)
                {
                    if (f.IstRichtig == 0)
                    {
                        pfl.SummeFehler += f.GewFehler;
                        pfl.AnzahlFalscheAntworten++;

                        if (f.GewFehler == 5)
                        {
                            pfl.AnzahlFalscheSchwierigeFragen++;
                        }

                    }
                    else
                    {
                        pfl.AnzahlRichtigeAntworten++;
                    }

                }

                pfl.Bestanden = true;

                if (pfl.SummeFehler + summeFehler > pfl.ErlaubteFehlerpunkte)
                {
                    pfl.Bestanden = false;
                }
                if (pfl.AnzahlFalscheSchwierigeFragen + anzahlSchwierigeFalsch >= 2)
                {
                    pfl.Bestanden = false;
                }

                // Copies the verdict to the class of the same name, if there is one.
                if (_klassen.Exists(k => k.Name == pfl.Klasse))
                {
                    _klassen.Find(k => k.Name == pfl.Klasse).Bestanden = pfl.Bestanden;
                }

            }
        }

        /// <summary>
        /// Loading an old simulation
        /// </summary>
        /// <param name="bogenStatus"></param>
        /// <returns></returns>
        private async Task AuswertungBogen(BogenStatus bogenStatus)
        {
            // Same rebuild as Auswertung, but for a sheet: IstErsterwerb comes from the sheet,
            // classes are filtered by its class ID, and ID is not set.
            PruefungsFragenListe = new List<PruefungsFragen>();
            AlleFragen = new List<Frage>();

            //Check for Ersterwerb or Erweiterungsbogen
            IstErsterwerb = bogenStatus.Ersterwerb == 1;
            IstBogen = true;
            //String in Frage umwandeln
            VersionId = bogenStatus.Version_ID;
            if (VersionId == 0)
            {
                await VersionFeststellen(bogenStatus.Datum);
            }

            var klassen = await DBController.GetKlassenAsync(false, false);
            // If the sheet's class ID matches no class, only the basic group is created, and the
            // catch drops the non-basic answers.
            _klassen = klassen.FindAll(x => x.ID == bogenStatus.Fahrerlaubnisklasse_ID);

            List<PruefungsAntwort> pruefungsAntworten = PruefungsAntwort.FromJson(bogenStatus.Antworten);

            //Die Fragen nach Grundstoff und Zusatzstoff sortieren        
            PruefungsFragenListe.Add(new PruefungsFragen(FragenType.Grundstoff, "G", new List<Frage>()));

            foreach (Klasse k in _klassen)
            {
                k.Bestanden = false;
                PruefungsFragenListe.Add(new PruefungsFragen(FragenType.Zusatzstoff, k.Name, new List<Frage>()));
            }

            foreach (PruefungsAntwort pa in pruefungsAntworten)
            {
                try
                {
                    Frage f;
                    //get Frage by PA.FrageID
                    if (pa.DegenerNr > 0)
                    {
                        f = await DBController.GetFrageByNr(pa.DegenerNr, VersionId);
                    }
                    else
                    {
                        f = await DBController.GetFrageById(pa.FrageID, VersionId);
                    }
                    f.CreateAntworten();

                    f.LadeAntworten(pa);
                    f.Auswerten();

                    foreach (Antwort a in f.Antworten)
                    {
                        a.IsSelectable = false;
                    }

                    f.IstGespeichert = true;
                    if (f.IstGespeichert && f.IsCorrect)
                    {
                        f.FrageStatus = FrageStatus.GespeichertUndRichtig;
                    }
                    if (f.IstGespeichert && !f.IsCorrect)
                    {
                        f.FrageStatus = FrageStatus.GespeichertUndFalsch;
                    }

                    if (f.Grundstoff == 1)
                    {
                        PruefungsFragenListe[0].Fragen.Add(f);
                    }
                    else
                    {
                        PruefungsFragenListe.Find(k => k.Klasse == pa.Klasse).Fragen.Add(f);
                    }

                }
                catch
                {

                }
            }

            foreach (PruefungsFragen p in PruefungsFragenListe)
            {
                p.SetErlaubteFehlerPunkte(IstErsterwerb, PruefungsFragenListe.Count);
                AlleFragen.AddRange(p.Fragen);
            }

            int summeFehler = 0;
            int anzahlSchwierigeFalsch = 0;
            PruefungsFragen pruefungsFragen = PruefungsFragenListe.Find(PruefungsFragen.IsGrundstoff);

            //Auswertung
            foreach (Frage f in pruefungsFragen.Fragen)
            {
                if (f.IstRichtig == 0)
                {
                    pruefungsFragen.SummeFehler += f.GewFehler;
                    pruefungsFragen.AnzahlFalscheAntworten++;

                    if (f.GewFehler == 5)
                    {
                        pruefungsFragen.AnzahlFalscheSchwierigeFragen++;
                    }
                }
                else
                {
                    pruefungsFragen.AnzahlRichtigeAntworten++;
                }
            }

            summeFehler = pruefungsFragen.SummeFehler;
            anzahlSchwierigeFalsch = pruefungsFragen.AnzahlFalscheSchwierigeFragen;

            // Same pass rules as Auswertung: class points plus basic points must not exceed
            // ErlaubteFehlerpunkte, and there must be fewer than two wrong 5-point questions in
            // total.
            foreach (PruefungsFragen pfl in PruefungsFragenListe.FindAll(PruefungsFragen.IsZusatzstoff))
            {

                foreach (Frage f in pfl.Fragen)
                {
                    if (f.IstRichtig == 0)
                    {
                        pfl.SummeFehler += f.GewFehler;
                        pfl.AnzahlFalscheAntworten++;

                        if (f.GewFehler == 5)
                        {
                            pfl.AnzahlFalscheSchwierigeFragen++;
                        }

                    }
                    else
                    {
                        pfl.AnzahlRichtigeAntworten++;
                    }

                }

                pfl.Bestanden = true;

                if (pfl.SummeFehler + summeFehler > pfl.ErlaubteFehlerpunkte)
                {
                    pfl.Bestanden = false;
                }

                if (pfl.AnzahlFalscheSchwierigeFragen + anzahlSchwierigeFalsch >= 2)
                {
                    pfl.Bestanden = false;
                }

                if (_klassen.Exists(k => k.Name == pfl.Klasse))
                {
                    _klassen.Find(k => k.Name == pfl.Klasse).Bestanden = pfl.Bestanden;
                }

            }
        }

        private async Task VersionFeststellen(DateTime datum)
        {
            // Both comparisons are strict, so a date equal to gueltigAb or gueltigBis matches no
            // version. If several versions match, the last one in list order wins.
            List<Version> versionen = await DBController.GetVersionen();
            foreach (Version v in versionen)
            {
                if (v.gueltigAb < datum && datum < v.gueltigBis)
                {
                    VersionId = v.ID;
                }
            }
        }

        private void GrundstoffklasseFeststellen()
        {
            //Grundstoff feststellen
            foreach (Klasse k in _klassen)
            {
                // Only the first selected class other than Grundstoff counts, because the method
                // returns right after handling it.
                if (!k.Name.Equals("Grundstoff") && k.IsSelected == 1)
                {
                    _firstClass = k.Name;
                    // A name outside all cases leaves nr unchanged.
                    switch (k.Name)
                    {
                        case "Mofa":
                            nr = nrGrundstoffMofa;
                            break;
                        case "A":
                        case "A1":
                        case "A2":
                        case "B":
                        case "M":
                        case "AM":
                        case "S":
                        case "L":
                        case "T":
                            // For these classes IstErsterwerb chooses between the five-group list
                            // and the four-group list.
                            nr = IstErsterwerb ? nrGrundstoff : nrErweiterung;
                            break;

                        case "C":
                        case "C1":
                        case "CE":
                        case "D":
                        case "D1":
                            // These classes use the extension list in both modes.
                            nr = nrErweiterung;
                            break;
                    }
                    return;
                }
            }
        }

        /// <summary>
        /// Holt die Fragen anhand der Nummer und der Klasse. Klasse ist bei Grundstoff immer "G"
        /// </summary>
        /// <returns>Liste mit Prüfungsfragen</returns>
        private async Task<FragenListReturnType> getPruefungsFragen(bool grundstoff, string[] nr, string klasse, List<int> excludedFragenNr)
        {
            // soll adds up each group's Vorgabe and ist adds up the GewFehler of the questions
            // actually drawn. The gap between them steers the later groups.
            double soll = 0;
            double ist = 0;
            // Stays null until the index passes max, so the early groups are drawn without a
            // correction.
            double? differenz = null;
            List<Frage> fragen = new List<Frage>();
            int max;
            // max is the last index drawn without a correction: 3 for Mofa, 2 otherwise.
            if (klasse == "Mofa")
            {
                max = 3;
            }
            else
            {
                max = 2;
            }

            for (int i = 0; i < nr.Length; i++)
            {
                // Example: five groups with max 2, and soll 12 and ist 9 before index 3, give d =
                // 3, so ceil(1.5) = 2 is passed. At the last index the whole remaining gap is
                // passed. A d of -3 would give floor(-1.5) = -2.
                if (i > max)
                {
                    double d = soll - ist;

                    if (i == nr.Length - 1)
                    {
                        differenz = d;
                    }
                    else if (d > 0)
                    {
                        differenz = Math.Ceiling(d / 2);
                    }
                    else
                    {
                        differenz = Math.Floor(d / 2);
                    }

                }

                PruefungsKombination pk;
                if (grundstoff)
                {
                    // Group 1.5 gets a fixed combination of one question with Vorgabe 3, without a
                    // database lookup.
                    if (nr[i].Equals("1.5"))
                    {
                        pk = new PruefungsKombination { AnzFragen = 1, Nr = nr[i], Vorgabe = 3 };
                    }
                    else
                    {
                        pk = await DBController.GetPruefungsFragenGrundstoff(nr[i], differenz, IstErsterwerb, klasse);
                    }
                }
                else
                {
                    pk = await DBController.GetPruefungsFragenZusatzstoff(nr[i], differenz, klasse);
                }



                // Both sums include this group before the next index works out its gap.
                soll += pk.Vorgabe;

                // The excluded-number list returned here replaces the local one, then goes on to
                // the next group and finally back to the caller.
                FragenListReturnType fragenListReturnType = await pk.GetFragen(klasse, grundstoff, excludedFragenNr);
                excludedFragenNr = fragenListReturnType.ExcludedFragenNr;
                foreach (Frage f in fragenListReturnType.Fragen)
                {
                    ist += f.GewFehler;
                }

                fragen.AddRange(fragenListReturnType.Fragen);
            }

            return new FragenListReturnType { ExcludedFragenNr = excludedFragenNr, Fragen = fragen };
        }

        private async Task<List<Frage>> getPrüfungsFragenForSavedSimulation(long simulationID, bool grundstoff, string[] nr, string klasse)
        {
            // Fetches the saved questions of the simulation, filtered by grundstoff and klasse,
            // from DBController.
            return await DBController.GetFragenForPruefungsimulation(simulationID, grundstoff, klasse);

        }
        #endregion
        /// <summary>
        /// Ersetzt eine vorhandene Antwort in der Prüfungssimulation
        /// </summary>
        /// <param name="f">Frage.</param>
        public void SetAntwort(Frage f)
        {
            // Replaces each entry with a matching ID. The group lists keep the old objects until
            // Auswerten resyncs them by Nr.
            for (int index = 0; index < AlleFragen.Count; index++)
            {
                if (AlleFragen[index].ID == f.ID)
                {
                    AlleFragen[index] = f;
                }
            }
        }

        /// <summary>
        /// Berechnet das Score -> Correct == bestanden
        /// </summary>
        public async Task Auswerten()
        {
            int summeFehler = 0;
            int anzahlSchwierigeFalsch = 0;

            //Update Lists
            foreach (PruefungsFragen pfl in PruefungsFragenListe)
            {
                // Each group entry is replaced by the AlleFragen entry with the same Nr, so
                // answers set through SetAntwort reach the groups. An entry with no match becomes
                // null.
                for (int i = 0; i < pfl.Fragen.Count; i++)
                {
                    pfl.Fragen[i] = AlleFragen.Where(af => af.Nr == pfl.Fragen[i].Nr).FirstOrDefault();
                }
            }

            // Grundstoff feststellen und den Rest bestimmen
            PruefungsFragen grundstoffFragen = PruefungsFragenListe.Find(PruefungsFragen.IsGrundstoff);
            // The basic group is scored on its own first, and its error points and hard-error
            // count then go into each additional group's verdict.
            grundstoffFragen.Auswerten();

            summeFehler = grundstoffFragen.SummeFehler;
            anzahlSchwierigeFalsch = grundstoffFragen.AnzahlFalscheSchwierigeFragen;

            //Prüfungsfragen auswerten
            foreach (PruefungsFragen pfl in PruefungsFragenListe.FindAll(PruefungsFragen.IsZusatzstoff))
            {
                pfl.Auswerten(summeFehler, anzahlSchwierigeFalsch);

                if (_klassen.Exists(k => k.Name == pfl.Klasse))
                {
                    _klassen.Find(k => k.Name == pfl.Klasse).Bestanden = pfl.Bestanden;
                }

            }
        }

        /// <summary>
        /// Logt die Simmulation als Pruefungsimulation
        /// </summary>
        public async Task SpeicherSimulation()
        {
            // Each question becomes a PruefungsAntwort whose DegenerNr, FrageID and Klasse are the
            // fields Auswertung later uses to reload the question and put it in its group.
            List<PruefungsAntwort> antworten = new List<PruefungsAntwort>();
            foreach (PruefungsFragen pfl in PruefungsFragenListe)
            {
                foreach (Frage frage in pfl.Fragen)
                {
                    // Reads the current state from AlleFragen by Nr, because SetAntwort updates
                    // only that list.
                    Frage fr = AlleFragen.Where(af => af.Nr == frage.Nr).FirstOrDefault();
                    if (fr.Antworten.Count > 0)
                    {
                        fr.IstBeantwortet = 1;
                    }
                    try
                    {
                        // A question without AmtlNr is replaced by the variant loaded from its
                        // Mutterfrage, with fresh answer options. If that fails, the original
                        // question stays.
                        if (fr.AmtlNr == null)
                        {
                            fr = await DBController.GetFragenVarianteAsync(fr.Mutterfrage);
                            fr.CreateAntworten();
                        }
                    }
                    catch (Exception)
                    {
                    }
                    //Set Frage Antworten perspektivisch entfällt das auslesen der frage und erfolgt über den Controller!
                    Antworten antwortenModel = await DBController.CreateAntwortenFromFrage(fr, null, Schueler.Instance, pfl.Klasse);
                    PruefungsAntwort pf = new PruefungsAntwort
                    {
                        DegenerNr = fr.Nr,
                        FrageID = fr.ID,
                        IstRichtig = antwortenModel.IstRichtig == 1,
                        Antwort1 = antwortenModel.Antwort1 == 1,
                        Antwort2 = antwortenModel.Antwort2 == 1,
                        Antwort3 = antwortenModel.Antwort3 == 1,
                        AntwortWert1 = antwortenModel.AntwortWert1,
                        AntwortWert2 = antwortenModel.AntwortWert2,
                        Klasse = pfl.Klasse
                    };

                    //nach der neuen Simulation ist die unbeantwortete Frage auch falsch
                    if (fr.IstBeantwortet == 0)
                    {
                        pf.IstRichtig = false;
                    }

                    antworten.Add(pf);
                }
            }

            // A sheet is saved as a sheet. A simulation gets its new ID from the save and
            // increases the student's submitted count, which is then saved.
            if (IstBogen)
            {
                await DBController.SpeicherBogen(this, PruefungsAntwort.AsJson(antworten)); //speicher Antworten
            }
            else
            {
                ID = await DBController.SpeicherPruefungsSimulation(this, PruefungsAntwort.AsJson(antworten)); //speicher Antworten
                Schueler.Instance.AbgegebenePruefungen++;
                await DBController.UpdateSchueler(Schueler.Instance);
            }
        }

        /// <summary>
        /// Überprüft ob eine Prüfungssimulation Beendet wurde (alle Fragen beantwortet)
        /// </summary>
        /// <returns><c>true</c>, wenn alle Fragen beantwortet wurden, <c>false</c> wenn min eine nicht beantwortet ist.</returns>
        public bool AlleFragenBeantwortet()
        {
            // Returns false at the first unanswered question; an empty list counts as all
            // answered.
            foreach (Frage f in AlleFragen)
            {
                if (f.IstBeantwortet == 0)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Summiert die Fehlerpunkte aller Fragen.
        /// </summary>
        public void Ausgeben()
        {
            int score = 0;
            foreach (Frage f in AlleFragen)
            {
                score += f.GewFehler;
            }
        }

        public void Dispose()
        {
        }
    }

    /// <summary>
    /// Carries the drawn questions together with the updated excluded-number list, because async
    /// methods can't hand values back through ref or out parameters.
    /// </summary>
    public class FragenListReturnType
    {
        public List<int> ExcludedFragenNr { get; set; }

        public List<Frage> Fragen { get; set; }
    }
}
