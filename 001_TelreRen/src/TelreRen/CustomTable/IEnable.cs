/*
 * Contract for items that report through is_enabled whether they are enabled.
 */
namespace TelreRen.CustomTable
{
    interface IEnable
    {
        bool is_enabled();
    }
}
