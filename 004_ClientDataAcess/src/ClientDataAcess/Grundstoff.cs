/*
 * Holds one record of integer counts (Summe, Vorgabe, Bild2 to Bild5, Text2 to Text5) and three
 * strings, linked to a single Katalog through an overridable virtual property.
 */
namespace ClientDataAcess
{
    public class Grundstoff
    {
        public Grundstoff()
        {
            // Int properties already start at zero, so these assignments keep the default values;
            // ID, Summe and Vorgabe also stay zero, and the strings stay null.
            this.Bild2 = 0;
            this.Bild3 = 0;
            this.Bild4 = 0;
            this.Text2 = 0;
            this.Text3 = 0;
            this.Text4 = 0;
            this.Bild5 = 0;
            this.Text5 = 0;
        }
    
        public int ID { get; set; }
        public int Summe { get; set; }
        public int Vorgabe { get; set; }
        public int Bild2 { get; set; }
        public int Bild3 { get; set; }
        public int Bild4 { get; set; }
        public int Text2 { get; set; }
        public int Text3 { get; set; }
        public int Text4 { get; set; }
        public string Ersterwerb { get; set; }
        public string Nr { get; set; }
        public int Bild5 { get; set; }
        public int Text5 { get; set; }
        public string Erweiterung { get; set; }

        public virtual Katalog Katalog { get; set; }
    }
}
