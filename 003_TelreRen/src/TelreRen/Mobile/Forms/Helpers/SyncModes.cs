/*
 * Three sync settings with fixed numbers; DefaultValue is only metadata, so default(SyncModes)
 * stays Never.
 */
using System.ComponentModel;

namespace TelreRen.Mobile.Forms.Helpers
{

    [DefaultValue(JustWLan)]
    public enum SyncModes
    {
        Never = 0,
        JustWLan = 1,
        Always = 2
    }

}
