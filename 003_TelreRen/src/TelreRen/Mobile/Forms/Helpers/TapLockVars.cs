namespace TelreRen.Mobile.Forms.Helpers
{
    /// <summary>
    /// Meist im Verbund mit dem ITapLock, die Variable für den Locked status, die im Grunde schon in
    /// einem Objekt vorhanden sein sollte, das ITapLock implementiert. Deshalb gibt es diese TapLockVars.
    /// </summary>
    public struct TapLockVars
    {
        /// <summary>
        /// Wenn *true*, dann sind gewisse Tap-Events (oft auch ClickEvents) im Objekt untersagt. Will man z.B.
        /// verhindern, dass zwei bestimmte Gesten gleichzeitig am selben Objekt und der selben Mapping-Seite
        /// wirken können, wie:
        ///   Hochziehen/Herunterziehen
        ///   Nach Links Ziehen/Nach Rechts Ziehen
        /// </summary>
        public bool Locked;
    }
}
