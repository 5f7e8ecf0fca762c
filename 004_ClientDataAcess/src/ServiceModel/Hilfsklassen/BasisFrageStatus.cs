/*
 * Records a question's box number and its correctness as 1/0 integers; the parameterised
 * constructor also marks the question as answered.
 */
namespace ServiceModel.Hilfsklassen
{
    public class BasisFrageStatus
    {
        public long FrageID { get; set; }
        public string FrageNr { get; set; }
        public int KastenNr { get; set; }
        public int IstRichtig { get; set; }
        public int IstBeantwortet { get; set; }

        public BasisFrageStatus() { }

        public BasisFrageStatus(long FrageId, string FrageNr, bool? istRichtig, int kastennr)
        {
            this.FrageID = FrageId;
            this.FrageNr = FrageNr;
            // Always 1 here, while the parameterless constructor leaves it 0.
            this.IstBeantwortet = 1;
            // A null istRichtig counts as 0.
            this.IstRichtig = (istRichtig == true) ? 1 : 0;
            this.KastenNr = kastennr;
        }
    }
}
