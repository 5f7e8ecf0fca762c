/*
 * Holds only a question number, Nr, with no key attribute.
 */
using SQLite;

namespace TelreRen.Mobile.Forms
{
    public class SchwierigeFrage
    {
        public int Nr { get; set; }
    }
}
