/*
 * Represents one theme of a licence class as a SQLite row plus display state. It holds question
 * counts by answer status, a colour parsed from the stored Farbe text, and a Filter that picks
 * which count is shown beside the correct answers. The load methods fill Fragen and AnzFragen from
 * DBController, by theme ID or, for error-point themes, by a point value derived from Sortierung.
 * RecalculateAnzFragen refreshes every counter but raises PropertyChanged for DispAnzFragen only.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading.Tasks;
using SQLite;
using Xamarin.Forms;

namespace TelreRen.Mobile.Forms
{
    public class Thema : INotifyPropertyChanged
    {
        private string _farbe;
        private string filter;

        [PrimaryKey]
        public int ID { get; set; }

        public string Nr { get; set; }

        public int Sortierung { get; set; }

        public string Bezeichnung { get; set; }

        public int IstGrundstoff { get; set; }

        public int Fahrerlaubnisklasse_ID { get; set; }

        public float AnzFragen { get; set; }

        [Ignore]
        public List<Frage> Fragen { get; set; }

        public int ThemenGruppe_ID { get; set; }

        public int IstFehlerpunktThema { get; set; }

        /// <summary>
        /// Expects four comma-separated numbers with alpha first: "255,0,128,64" gives alpha 255,
        /// red 0, green 128, blue 64. Fewer parts or non-numeric parts throw; null or empty selects
        /// a fixed fallback colour.
        /// </summary>
        public string Farbe
        {
            get => _farbe;
            set
            {
                _farbe = value;

                if (!string.IsNullOrEmpty(_farbe))
                {
                    var argb = _farbe.Split(',');

                    UIFarbe = Color.FromRgba(
                        Convert.ToInt16(argb[1]),
                        Convert.ToInt16(argb[2]),
                        Convert.ToInt16(argb[3]),
                        Convert.ToInt16(argb[0]));
                }
                else
                {
                    UIFarbe = Color.FromHex("0060AB");
                }
            }
        }

        [Ignore]
        public Color UIFarbe { get; set; }

        public float AnzKorrekteAntworten { get; set; }

        public float AnzFalscheAntworten { get; set; }

        public float AnzUnbeantwortete { get; set; }

        public float AnzVergessene { get; set; }

        [Ignore]
        public float DispAnzFragen { get; set; }

        [Ignore]
        public string Statistik => $"{AnzKorrekteAntworten} / {DispAnzFragen}";

        /// <summary>
        /// Only setting the filter copies the matching counter into DispAnzFragen. Later changes to
        /// the counters are not reflected until Filter is set again or RecalculateAnzFragen runs.
        /// Unknown or null filters show the total.
        /// </summary>
        [Ignore]
        public string Filter
        {
            get => filter;
            set
            {
                filter = value;
                switch (filter)
                {
                    case "FilterFalscheFragen":
                        DispAnzFragen = AnzFalscheAntworten;
                        break;
                    case "FilterUnbeantworteteFragen":
                        DispAnzFragen = AnzUnbeantwortete;
                        break;
                    case "FilterVergesseneFragen":
                        DispAnzFragen = AnzVergessene;
                        break;
                    default:
                        DispAnzFragen = AnzFragen;
                        break;
                }
            }
        }

        /// <summary>
        /// Replaces Fragen with this theme's questions for the class that match the filter, and
        /// sets AnzFragen to their number.
        /// </summary>
        public async Task LoadFragenInThemenForKlasse(string filter, bool grundstoff = false)
        {
            Fragen = await DBController.GetFragenInThemaForKlasse(ID, Fahrerlaubnisklasse_ID, filter, grundstoff);

            AnzFragen = Fragen.Count;
        }

        public async Task LoadFehlerpunktFragenInThemenForKlasse(string filter)
        {
            var fehlerpunkte = 0;
            // Sortierung 1, 2 and 3 map to 2, 3 and 5 error points; any other Sortierung queries
            // with 0. The query uses class, point value and IstGrundstoff, not this theme's ID.
            switch (Sortierung)
            {
                case 1:
                    fehlerpunkte = 2;
                    break;
                case 2:
                    fehlerpunkte = 3;
                    break;
                case 3:
                    fehlerpunkte = 5;
                    break;
            }

            Fragen = await DBController.GetFehlerpunktFragenInThemaForKlasse(Fahrerlaubnisklasse_ID, fehlerpunkte,
                IstGrundstoff, filter);

            AnzFragen = Fragen.Count;
        }

        /// <summary>
        /// Error-point themes are counted by loading four question lists; other themes use
        /// per-theme count queries.
        /// </summary>
        public async Task RecalculateAnzFragen()
        {
            var anzFragen = 0;
            if (IstFehlerpunktThema == 1)
            {
                var fehlerpunkte = 0;
                switch (Sortierung)
                {
                    case 1:
                        fehlerpunkte = 2;
                        break;
                    case 2:
                        fehlerpunkte = 3;
                        break;
                    case 3:
                        fehlerpunkte = 5;
                        break;
                }

                var korrekteFragen = await DBController.GetFehlerpunktFragenInThemaForKlasse(Fahrerlaubnisklasse_ID,
                    fehlerpunkte, IstGrundstoff, "FilterRichtigeFragen");
                var falscheFragen = await DBController.GetFehlerpunktFragenInThemaForKlasse(Fahrerlaubnisklasse_ID,
                    fehlerpunkte, IstGrundstoff, "FilterFalscheFragen");
                var vergesseneFragen = await DBController.GetFehlerpunktFragenInThemaForKlasse(Fahrerlaubnisklasse_ID,
                    fehlerpunkte, IstGrundstoff, "FilterVergesseneFragen");
                // A null filter selects every question with the point value.
                var Alle = await DBController.GetFehlerpunktFragenInThemaForKlasse(Fahrerlaubnisklasse_ID,
                    fehlerpunkte, IstGrundstoff, null);

                AnzKorrekteAntworten = korrekteFragen.Count;
                AnzFalscheAntworten = falscheFragen.Count;
                AnzVergessene = vergesseneFragen.Count;
                anzFragen = Alle.Count;
            }
            else
            {
                var value = await DBController.GetAnzahlRichtigeAntwortenInThema(ID, Fahrerlaubnisklasse_ID);
                AnzKorrekteAntworten = value;

                value = await DBController.GetAnzahlFalscheAntwortenInThema(ID, Fahrerlaubnisklasse_ID);
                AnzFalscheAntworten = value;

                value = await DBController.GetAnzahlVergesseneFragenInThema(ID, Fahrerlaubnisklasse_ID);
                AnzVergessene = value;

                anzFragen = await DBController.GetAnzahlFragenInThema(ID);
            }

            // Unanswered is what remains after right and wrong: 40 questions with 28 right and 5
            // wrong leave 7. Forgotten questions are not subtracted.
            AnzUnbeantwortete = anzFragen - AnzFalscheAntworten - AnzKorrekteAntworten;

            // Uses the stored filter field. The default case shows AnzFragen, which this method
            // does not change; the total counted here only feeds the unanswered figure.
            switch (filter)
            {
                case "FilterFalscheFragen":
                    DispAnzFragen = AnzFalscheAntworten;
                    break;
                case "FilterUnbeantworteteFragen":
                    DispAnzFragen = AnzUnbeantwortete;
                    break;
                case "FilterVergesseneFragen":
                    DispAnzFragen = AnzVergessene;
                    break;
                default:
                    DispAnzFragen = AnzFragen;
                    break;
            }

            // Only DispAnzFragen is notified, not Statistik or the other counters.
            OnPropertyChanged("DispAnzFragen");
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
