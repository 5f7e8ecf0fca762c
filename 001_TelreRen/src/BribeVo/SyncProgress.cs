/*
 * Callback contract through which a sync reports its current status as a text.
 */
namespace BribeVo
{
    public interface SyncProgress
    {
        void SetSyncProgressText(string text);   
    }
}
