/*
 * Links one Fahrschule and one Schueler by plain ids, with no navigation properties.
 */
namespace ClientDataAcess
{
    public class ZuordnungsAntrag
    {
        public int Id { get; set; }
        public int FahrschuleId { get; set; }
        public int SchuelerId { get; set; }
    }
}
