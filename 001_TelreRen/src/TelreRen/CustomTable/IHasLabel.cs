/*
 * Contract for items that expose a read-only string Label.
 */
namespace TelreRen.CustomTable
{
    public interface IHasLabel
    {
        string Label { get; }
    }
}
