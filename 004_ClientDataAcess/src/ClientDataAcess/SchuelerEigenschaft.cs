/*
 * Stores one named property of a Schueler as a name-value string pair.
 */
namespace ClientDataAcess
{
    public class SchuelerEigenschaft
    {
        public int ID { get; set; }
        public string Eigenschaftsname { get; set; }
        public string Eigenschaftswert { get; set; }
    }
}
