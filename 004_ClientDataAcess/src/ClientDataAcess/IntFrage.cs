/*
 * Holds one text entry, found by Id and a Sprache string, with question text, captions, three
 * answers, answer values and Nr, all as strings.
 */
namespace ClientDataAcess
{
    public class IntFrage
    {
        public int Id { get; set; }
        public string Sprache { get; set; }
        public string FrageText { get; set; }
        public string UeberschriftAntwort { get; set; }
        public string UnterschriftBild { get; set; }
        public string Antwort1 { get; set; }
        public string Antwort2 { get; set; }
        public string Antwort3 { get; set; }
        /// <summary>
        /// Answer values are strings, not numbers, so no numeric range is enforced here.
        /// </summary>
        public string AntwortWertVorne { get; set; }
        public string AntwortWert1 { get; set; }
        public string AntwortWert2 { get; set; }
        public string Nr { get; set; }
    }
}
