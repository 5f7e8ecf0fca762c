/*
 * Holds a student id, two name strings and an optional version id.
 */
namespace ServiceModel.Hilfsklassen
{
    public class SynSchueler
    {
        public long ID { get; set; }
        public string Name { get; set; }
        public int? VersionId { get; set; }
        public string Vorname { get; set; }

    }
}
