/*
 * Name and value string pair; SynAntwort carries a list of them as Settings.
 */
namespace ServiceModel.Hilfsklassen
{
    public class EmitSchuelerEigenschaft
    {
        public string Eigenschaftsname { get; set; }
        public string Eigenschaftswert { get; set; }
    }


}
