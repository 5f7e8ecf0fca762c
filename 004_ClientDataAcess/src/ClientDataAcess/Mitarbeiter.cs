/*
 * Holds an Email, Kennwort, Vorname and Name, plus a plain int FahrschuleId with no linked object.
 */
namespace ClientDataAcess
{
    public class Mitarbeiter
    {
        public int Id { get; set; }
        public string Email { get; set; }
        public string Kennwort { get; set; }
        public int FahrschuleId { get; set; }
        public string Vorname { get; set; }
        public string Name { get; set; }
    }
}
