using System;
using System.Collections.Generic;
using System.Globalization;
using SQLite;
using PruefungsAntwort = ClientDataAcess.PruefungsAntwort;

namespace BribeVo
{
    /// <summary>
    /// A single exam question: its stored fields, the answers built from them and scoring.
    /// </summary>
    public class Frage
    {
        public int ID { get; set; }
        public int Nr { get; set; }
        public int Art { get; set; }
        public string Bild { get; set; }
        public int Antwort1 { get; set; }
        public int Antwort2 { get; set; }
        public int Antwort3 { get; set; }
        public string AntwortWert1 { get; set; }
        public string AntwortWert2 { get; set; }
        public string Kommentar { get; set; }
        public string AnnexNr { get; set; }
        public string AmtlNr { get; set; }
        public int GewFehler { get; set; }
        public int AnzahlVarianten { get; set; }
        public int IstVariante { get; set; }
        public string Mutterfrage { get; set; }
        public int MutterfrageId { get; set; }
        public int Grundstoff { get; set; }
        public string Klassen { get; set; }
        public int? Thema_ID { get; set; }
        public int Version_ID { get; set; }
        public string Sprache { get; set; }
        public string FrageText { get; set; }
        public string UeberschriftAntwort { get; set; }
        public string UnterschriftBild { get; set; }
        public string AntwortText1 { get; set; }
        public string AntwortText2 { get; set; }
        public string AntwortText3 { get; set; }
        public string AntwortWertVorne { get; set; }
        public string AntwortWertText1 { get; set; }
        public string AntwortWertText2 { get; set; }
        public int IstMarkiert { get; set; }
        [Ignore]
        public int IstBeantwortet { get; set; }
        public int IstRichtig { get; set; }
        public int KastenNr { get; set; }
        public string SourceVideo { get; set; }
        public string Bild_Start { get; set; }
        public string Bild_End { get; set; }
        public int Anzahl_Beantwortungen { get; set; }

        /// <summary>
        /// Empty until CreateAntworten runs; callers treat an empty list as "loaded by number only".
        /// </summary>
        [Ignore]
        public List<Antwort> Antworten { get; set; } = new List<Antwort>();
        [Ignore]
        public List<Verweis> Verweise { get; set; } = new List<Verweis>();

        /// <summary>
        /// How often the video was played (at most 5).
        /// </summary>
        public int videoplayed;
        /// <summary>
        /// Seed for the answer shuffle; 0 means none has been picked yet, so a rebuild keeps the order.
        /// </summary>
        public int RandomSeed = 0;

        /// <summary>
        /// Rebuilds Antworten from the stored columns: AntwortText1-3 give ticked answers, AntwortWert1-2
        /// numeric entries; each keeps its number so it maps back to its column after shuffling.
        /// </summary>
        public void CreateAntworten()
        {
            bool istOfflFrage = false;
            Antworten = new List<Antwort>();
            if (AntwortText1 != null)
                Antworten.Add(new Antwort { AntwortNummer = 1, Typ = AnswerType.MultiSelect, Text = AntwortText1, IsCorrect = Antwort1 });
            if (AntwortText2 != null)
                Antworten.Add(new Antwort { AntwortNummer = 2, Typ = AnswerType.MultiSelect, Text = AntwortText2, IsCorrect = Antwort2 });
            if (AntwortText3 != null)
                Antworten.Add(new Antwort { AntwortNummer = 3, Typ = AnswerType.MultiSelect, Text = AntwortText3, IsCorrect = Antwort3 });
            if (AntwortWert1 != null)
            {
                istOfflFrage = true;
                Antworten.Add(new Antwort { AntwortNummer = 1, Typ = AnswerType.Text, Text = AntwortWertText1, TextVorne = AntwortWertVorne, CorrectAnswerText = AntwortWert1 });
            }
            if (AntwortWert2 != null)
            {
                istOfflFrage = true;
                Antworten.Add(new Antwort { AntwortNummer = 2, Typ = AnswerType.Text, Text = AntwortWertText2, CorrectAnswerText = AntwortWert2 });
            }
            // Numeric entries keep their order because their text parts form one sentence.
            if (!istOfflFrage)
            {
                if (RandomSeed == 0) { RandomSeed = DateTime.Now.Millisecond; }
                Antworten.Shuffle(RandomSeed);
            }
        }

        /// <summary>
        /// Right only if every ticked answer is ticked exactly when it is correct and every entry
        /// equals its value. No answers counts as wrong.
        /// </summary>
        public void Auswerten()
        {
            if (Antworten.Count == 0)
            {
                IstRichtig = 0;
                return;
            }
            IstBeantwortet = 0;
            IstRichtig = 1;
            foreach (var antwort in Antworten)
            {
                bool richtig;
                if (antwort.Typ == AnswerType.MultiSelect)
                {
                    richtig = antwort.IsSelected == (antwort.IsCorrect == 1);
                    if (antwort.IsSelected) IstBeantwortet = 1;
                }
                else
                {
                    richtig = false;
                    if (antwort.EnteredText != null)
                    {
                        IstBeantwortet = 1;
                        decimal eingabe;
                        // A comma counts as decimal point; signs and thousands separators are rejected.
                        if (Decimal.TryParse(antwort.EnteredText.Replace(";", "").Replace(",", "."),
                            NumberStyles.AllowTrailingWhite | NumberStyles.AllowLeadingWhite | NumberStyles.AllowDecimalPoint,
                            CultureInfo.InvariantCulture, out eingabe))
                            richtig = eingabe == Decimal.Parse(antwort.CorrectAnswerText.Replace(",", "."), CultureInfo.InvariantCulture);
                    }
                }
                if (!richtig) IstRichtig = 0;
            }
        }

        /// <summary>
        /// Stores the answer as a practice answer; Auswerten must run first.
        /// </summary>
        public void SpeicherAntworten()
        {
            DBController.InsertAntwort(this, null, null, true);
        }

        /// <summary>
        /// Restores the ticks and entered text from a saved exam answer; CreateAntworten must run first.
        /// </summary>
        public void LadeAntworten(PruefungsAntwort pruefungsAntwort)
        {
            IstRichtig = pruefungsAntwort.IstRichtig ? 1 : 0;
            foreach (var antwort in Antworten)
            {
                if (antwort.Typ == AnswerType.MultiSelect)
                {
                    switch (antwort.AntwortNummer)
                    {
                        case 1: antwort.IsSelected = pruefungsAntwort.Antwort1; break;
                        case 2: antwort.IsSelected = pruefungsAntwort.Antwort2; break;
                        case 3: antwort.IsSelected = pruefungsAntwort.Antwort3; break;
                    }
                }
                else
                {
                    switch (antwort.AntwortNummer)
                    {
                        case 1: antwort.EnteredText = pruefungsAntwort.AntwortWert1; break;
                        case 2: antwort.EnteredText = pruefungsAntwort.AntwortWert2; break;
                    }
                }
            }
        }

        public void GetVerweise()
        {
            Verweise = DBController.GetVerweise(ID);
        }
    }

    public class Verweis
    {
        public string Buch { get; set; }
        public string Seite { get; set; }
    }
}
