/*
 * Contract for items that report an integer ID through get_ItemID.
 */
namespace TelreRen.CustomTable
{
    interface IItemID
    {
        int get_ItemID();
    }
}
