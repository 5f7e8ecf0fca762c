/*
 * Sync policy values 0 to 2; the DefaultValue attribute marks JustWLan as the default.
 */
using System.ComponentModel;

namespace BribeVo
{
    [DefaultValue(SyncMode.JustWLan)]
    public enum SyncMode
    {
        Never = 0,
        JustWLan = 1,
        Always = 2
    }
}
