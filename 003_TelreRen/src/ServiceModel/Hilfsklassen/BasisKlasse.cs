/*
 * Pairs a class name with an integer pass flag, as filled by BasisPruefung.GetKlassen.
 */
namespace ServiceModel.Hilfsklassen
{
    public class BasisKlasse
    {
        public int Bestanden { get; set; }
        public string Klasse { get; set; }


    }


}
