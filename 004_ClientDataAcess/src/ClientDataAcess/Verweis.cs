/*
 * Holds one Verweis record: an Id plus Buch, Seite and ESeite strings.
 */
namespace ClientDataAcess
{
    public class Verweis
    {
        public int Id { get; set; }
        public string Buch { get; set; }
        public string Seite { get; set; }
        public string ESeite { get; set; }
    }
}
