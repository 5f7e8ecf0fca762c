/*
 * Defines two question categories with values fixed explicitly at 0 and 1.
 */
namespace BribeVo
{
    public enum FragenType
    {
        Grundstoff = 0,
        Zusatzstoff = 1
    }
}
