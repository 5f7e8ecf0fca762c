namespace TelreRen.Mobile.Forms.ViewDrive
{
    /// <summary>
    /// Response for user calls; TestViewDrive returns it on success, so callers get its auth token
    /// and links.
    /// </summary>
    public class ViewDriveServerUserManage : ViewDriveServerResponse
    {
        public string Auth_token { get; set; }
        public string Auth_link { get; set; }
        public string Catch_link { get; set; }
        public string Store_link { get; set; }
    }
}
