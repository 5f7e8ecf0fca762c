/*
 * Two answer kinds, multiple selection or free text, numbered zero and one.
 */
namespace TelreRen.Mobile.Forms
{
    public enum AnswerType
    {
        MultiSelect,
        Text
    }
}
