/*
 * Represents a group of themes for one class, with the same answer counters and Filter switch as a
 * single theme. The counters are set from outside, and only Filter chooses which one DispAnzFragen
 * shows. GetThemen loads the group's themes through DBController by class and group ID, and the
 * first loaded theme supplies the group's colour.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading.Tasks;
using SQLite;

namespace TelreRen.Mobile.Forms
{
    public class ThemenGruppe : INotifyPropertyChanged
    {
        private string filter;
        public int Id { get; set; }
        public string Bezeichnung { get; set; }
        public int AnzThemen { get; set; }
        public int KlasseID { get; set; }

        public int Sortierung { get; set; }
        public int Grundstoff { get; set; }

        public float DispAnzFragen { get; set; }
        public float AnzFragen { get; set; }

        public float AnzKorrekteAntworten { get; set; }

        public float AnzFalscheAntworten { get; set; }

        public float AnzUnbeantwortete { get; set; }

        public float AnzVergessene { get; set; }

        public string Statistik => $"{AnzKorrekteAntworten} / {DispAnzFragen}";

        /// <summary>
        /// Setting the filter copies the matching counter into DispAnzFragen; unknown or null
        /// values show AnzFragen.
        /// </summary>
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

        private List<Thema> _themen { get; set; }

        public List<Thema> Themen
        {
            get => _themen;
            set => _themen = value;
        }

        /// <summary>
        /// Returns null before GetThemen has run; an empty loaded list makes the index throw.
        /// </summary>
        public Thema FirstThema => _themen == null ? null : _themen[0];


        /// <summary>
        /// Needs at least one loaded theme, because FirstThema is dereferenced without a null
        /// check.
        /// </summary>
        [Ignore]
        public Xamarin.Forms.Color UIFarbe => FirstThema.UIFarbe;

        /// <summary>
        /// Replaces the whole list without raising PropertyChanged.
        /// </summary>
        public async Task GetThemen()
        {
            _themen = await DBController.GetThemenInGruppeForKlasseAsync(KlasseID, Id);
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
