using SQLite;

namespace BribeVo
{
    /// <summary>
    /// The saved state of each question, keyed by question number: box, answered, correct.
    /// </summary>
    public class FrageStatusMenge
    {
        [PrimaryKey]
        public int SylevexNr { get; set; }
        public int KastenNr { get; set; }
        public int istBeantwortet { get; set; }
        public int? istRichtigBeantwortet { get; set; }
    }
}
