/*
 * Two question categories, Grundstoff and Zusatzstoff, stored as zero and one.
 */
namespace TelreRen.Mobile.Forms
{
    public enum FragenType
    {
        Grundstoff,
        Zusatzstoff
    }
}
