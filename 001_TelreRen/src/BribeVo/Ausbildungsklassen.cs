/*
 * Training class row in SQLite, keyed by an ID the code assigns and not auto-incremented.
 */
using SQLite;
using ServiceModel.Hilfsklassen;

namespace BribeVo
{
    public class Ausbildungsklassen
    {
        [PrimaryKey]
        public int ID { get; set; }
        public string Name { get; set; }
        public long SchuelerAusbildungsklasse_Ausbildungsklasse_ID { get; set; }
    }
}
