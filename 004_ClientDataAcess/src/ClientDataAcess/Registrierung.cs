/*
 * Plain registration record with contact data, a code and a status; its creation time is kept as
 * text, not a date.
 */
namespace ClientDataAcess
{
    public class Registrierung
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string Vorname { get; set; }
        public string Email { get; set; }
        public string RCode { get; set; }
        public string Status { get; set; }
        public string ErstelltAm { get; set; }
    }
}
