/*
 * Turns database counts into three display tiles, one each for the learning card file, exam
 * simulations and learning by theme. Each tile has a label, a percentage, a text and a
 * traffic-light image. Statistiken must be built through CreateAsync, which awaits Initialize so
 * that all three tiles are filled before the object is returned.
 */
using System.Threading.Tasks;

namespace TelreRen.Mobile.Forms
{
    public class Statistik
    {
        public string Text { get; set; }

        /// <summary>
        /// 33 or less is red, 34 to 66 yellow, above 66 green; e.g. 50 gives the yellow image.
        /// </summary>
        public string ImageName
        {
            get
            {
                if (Prozent <= 33) return "ampel_rot.png";
                if (Prozent <= 66) return "ampel_gelb.png";
                return "ampel_gruen.png";
            }
        }

        public string Fortschritt { get; set; }

        public int Prozent { get; set; }

        public decimal Progress => -1;

        public bool ProgressVisible => false;
    }

    public class Statistiken
    {
        
        public Statistik FortschrittPruefungen { get; private set; }
        public Statistik FortschrittLernkartei { get; private set; }
        public Statistik FortschrittLernenNachThemen { get; private set; }

        public static async Task<Statistiken> CreateAsync()
        {
            var insance = new Statistiken();
            await insance.Initialize();
            return insance;
        }

        private async Task Initialize()
        {
            var kaesten = await DBController.GetKaesten();
            // Uses the percentage of the fifth box, so GetKaesten must return at least five
            // entries.
            var prozentLernkartei = kaesten[4].Prozent;
            FortschrittLernkartei = new Statistik
            {
                Text = "Lernkartei",
                Prozent = prozentLernkartei,
                Fortschritt = $"{prozentLernkartei}%"
            };

            var bestandenesSimulationen = await DBController.GetAnzahlBestandeneSimulationen();
            FortschrittPruefungen = new Statistik
            {
                Text = "Pruefung",
                Prozent = bestandenesSimulationen * 10,
                Fortschritt = $"{bestandenesSimulationen}/10"
            };
            // This replaces the text set in the initializer: 4 passed simulations show as 40% when
            // PruefungInProzent is set, and as 4/10 otherwise.
            if (Schueler.Instance.PruefungInProzent)
            {
                FortschrittPruefungen.Fortschritt = $"{FortschrittPruefungen.Prozent}%";
            }
            else
            {
                FortschrittPruefungen.Fortschritt = $"{bestandenesSimulationen}/10";
            }

            await BerechneLernenNachThemenStatistik();
        }

        private async Task BerechneLernenNachThemenStatistik()
        {
            var anzFragen = await DBController.GetAnzahlFragenInKlassen();
            var anzRichtige = await DBController.GetAnzahlRichtigeAntwortenInKlassen();
            FortschrittLernenNachThemen = new Statistik
            {
                Text = "LernenNachThemen",
                Prozent = (int) System.Math.Round(anzRichtige / (float) anzFragen * 100),
                Fortschritt = $"{(int) System.Math.Round(anzRichtige / (float) anzFragen * 100)}%"
            };
        }
    }
}
