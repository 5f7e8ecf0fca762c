/*
 * Stores one class row in SQLite, keyed by an ID that SQLite does not generate.
 */
using SQLite;

namespace TelreRen.Mobile.Forms
{
    public class Ausbildungsklassen
    {
        [SQLite.PrimaryKey]
        public int ID { get; set; }
        public string Name { get; set; }
        public long SchuelerAusbildungsklasse_Ausbildungsklasse_ID { get; set; }
    }
}
