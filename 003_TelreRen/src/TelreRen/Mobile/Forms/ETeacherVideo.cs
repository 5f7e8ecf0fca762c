/*
 * SQLite row for a video keyed by Id, with number, label and URL.
 */
using SQLite;

namespace TelreRen.Mobile.Forms
{
    public class ETeacherVideo
    {
        [PrimaryKey]
        public int Id { get; set; }

        public int Nummer { get; set; }
        public string Bezeichnung { get; set; }
        public string URL { get; set; }
    }
}
