/*
 * Three answer categories, numbered zero to two in declaration order.
 */
namespace TelreRen.Mobile.Forms
{
    public enum AntwortArten
    {
        Richtige,
        Falsche,
        FalscheSchwierige
    }
}
