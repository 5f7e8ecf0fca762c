namespace TelreRen.Mobile.Forms.Helpers
{

    /// <summary>
    /// Ein Interface, für Items wie Views, in denen es verschiedene Elemente gibt, wie z.B. Left, und Right oder
    /// Up, und Down, wo diese Elemente ein Locked "VIP"-Mapping haben, wo sich nicht beide zur selben Zeit
    /// ausklappen lassen sollen.
    /// </summary>
    public interface ITapLock
    {
        /// <summary>
        /// A struct property: implementers hand out copies, so reassign it to change Locked.
        /// </summary>
        TapLockVars TapLockVars { get; set; }
    }
}
