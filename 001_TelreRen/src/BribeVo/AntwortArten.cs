/*
 * Defines three answer categories with values fixed explicitly at 0, 1 and 2.
 */
namespace BribeVo
{
    public enum AntwortArten
    {
        Richtige = 0,
        Falsche = 1,
        FalscheSchwierige = 2
    }
}
