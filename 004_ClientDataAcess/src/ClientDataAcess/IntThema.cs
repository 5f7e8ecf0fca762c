/*
 * Holds one Bezeichnung string per Sprache, linked to a single Thema.
 */
namespace ClientDataAcess
{
    public class IntThema
    {
        public int Id { get; set; }
        public string Sprache { get; set; }
        public string Bezeichnung { get; set; }

        public virtual Thema Thema { get; set; }
    }
}
