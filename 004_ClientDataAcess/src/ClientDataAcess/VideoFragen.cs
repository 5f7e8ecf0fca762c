/*
 * Holds SourceVideo, BildStart, BildEnd and AnzahlBeantwortungen strings for the Frage keyed by
 * FrageId, with no Id of its own.
 */
namespace ClientDataAcess
{
    public class VideoFragen
    {
        public string SourceVideo { get; set; }
        public string BildStart { get; set; }
        public string BildEnd { get; set; }
        public string AnzahlBeantwortungen { get; set; }
        public int FrageId { get; set; }
    }
}
