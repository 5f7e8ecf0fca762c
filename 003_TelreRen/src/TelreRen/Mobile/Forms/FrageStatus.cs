/*
 * Three question states; Unbeantwortet is zero, so it is the default value.
 */
namespace TelreRen.Mobile.Forms
{
    public enum FrageStatus
    {
        Unbeantwortet,
        GespeichertUndRichtig,
        GespeichertUndFalsch
    }
}
