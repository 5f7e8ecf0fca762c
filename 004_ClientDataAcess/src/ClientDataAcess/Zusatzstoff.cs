/*
 * Holds a Zusatzstoff record with Summe, Vorgabe, four Gewicht values, Klasse, Nr and a Katalog
 * navigation reference.
 */
namespace ClientDataAcess
{
    public class Zusatzstoff
    {
        public Zusatzstoff()
        {
            Gewicht2 = 0;
            Gewicht3 = 0;
            Gewicht4 = 0;
            Gewicht5 = 0;
        }

        public int Id { get; set; }
        public int Summe { get; set; }
        public int Vorgabe { get; set; }
        public int Gewicht2 { get; set; }
        public int Gewicht3 { get; set; }
        public int Gewicht4 { get; set; }
        public string Klasse { get; set; }
        public string Nr { get; set; }
        public int Gewicht5 { get; set; }

        /// <summary>
        /// No KatalogId property is declared, so this reference is the class's only link to
        /// Katalog.
        /// </summary>
        public virtual Katalog Katalog { get; set; }
    }
}
