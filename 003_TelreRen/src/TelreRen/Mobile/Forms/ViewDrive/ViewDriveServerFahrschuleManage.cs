namespace TelreRen.Mobile.Forms.ViewDrive
{
    /// <summary>
    /// Response type adding an Edubreak_course_id string to the inherited Code and Msg.
    /// </summary>
    public class ViewDriveServerFahrschuleManage : ViewDriveServerResponse
    {
        public string Edubreak_course_id { get; set; }
    }
}
