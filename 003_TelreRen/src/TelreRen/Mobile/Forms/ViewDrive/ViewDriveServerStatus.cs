using System;

namespace TelreRen.Mobile.Forms.ViewDrive
{
    /// <summary>
    /// Server-status response; TestViewDrive reads only its inherited Code, not Version.
    /// </summary>
    public class ViewDriveServerStatus : ViewDriveServerResponse
    {
        public string Version { get; set; }
    }
}
