/*
 * Contract for synchronous ViewDrive server calls, resolved through DependencyService; each call
 * returns a response object carrying a Code and a Msg.
 */
namespace TelreRen.Mobile.Forms.ViewDrive
{
    public interface IViewDriveService
    {
        ViewDriveServerStatus ServerStatus();
        ViewDriveServerUserManage BenutzerAnlegen(string client_id_user, string firstname, string lastname, string mail);
        ViewDriveServerUserManage GetAuthenticationLink(string client_id_user);

        ViewDriveServerUserManage GetAuthenticationLinkForApp(string client_id_user);
        ViewDriveServerFahrschuleStatus FahrschuleStatus(string fahrschulcode);
        /// <summary>
        /// IstManager defaults to false; TestViewDrive passes false for Lehrer as well.
        /// </summary>
        ViewDriveServerResponse BenutzerEinerFahrschuleZuordnen(string fahrschulcode, string client_id_user, bool Lehrer, bool IstManager = false);
    }
}
