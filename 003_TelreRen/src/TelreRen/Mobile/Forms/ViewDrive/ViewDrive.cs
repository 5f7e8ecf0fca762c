/*
 * Gets a ViewDrive authentication result for the current Schueler and registers that user on the
 * server when needed. It first checks the server status, then tries to fetch an app link for the
 * user's email. If that fails, it creates the user, checks the Fahrschule, assigns the user to it
 * and requests the link again. Any failed step ends with null.
 */
using Xamarin.Forms;

namespace TelreRen.Mobile.Forms.ViewDrive
{
    public class ViewDrive
    {
        public ViewDriveServerUserManage TestViewDrive()
        {
            var s = Schueler.Instance;

            // No server call is made unless a Fahrschule is set and ViewDrive is active.
            if (s.Fahrschule == null || !s.ViewDriveAktiv)
                return null;

            // Resolves the platform-specific service implementation at run time.
            var xd = DependencyService.Get<IViewDriveService>();
            var serverStatus = xd.ServerStatus();

            if (serverStatus != null && serverStatus.Code == ViewDriveResponseStatus.OK)
            {
                //prüfen ob auf dem Server vorhanden
                var userStatus = xd.GetAuthenticationLinkForApp(s.email);

                // An OK result means the user already exists, so the creation steps are skipped.
                if (userStatus != null && userStatus.Code == ViewDriveResponseStatus.OK)
                {
                    return userStatus;
                }

                //Benutzer anlegen wenn auf dem Server noch nicht vorhanden
                var userCreate = xd.BenutzerAnlegen(s.email, s.Vorname, s.Name, s.ViewDriveConnectEmail());
                if (userCreate != null && userCreate.Code == ViewDriveResponseStatus.OK)
                {
                    //sicherstellen, dass Fahrschule vorhanden ist
                    var fahrschuleStatus = xd.FahrschuleStatus(s.Fahrschulcode);

                    // Only a non-null, non-OK status aborts the flow; a null status lets the
                    // assignment proceed.
                    if (fahrschuleStatus != null && fahrschuleStatus.Code != ViewDriveResponseStatus.OK)
                        return null;

                    //User der Fahrschule zuweisen
                    var userzuordnen = xd.BenutzerEinerFahrschuleZuordnen(s.Fahrschulcode, s.email, false);

                    if (userzuordnen != null && userzuordnen.Code == ViewDriveResponseStatus.OK)
                    {
                        // The link is requested again because the first request failed before the
                        // user existed.
                        var userStatus2 = xd.GetAuthenticationLinkForApp(s.email);

                        if (userStatus2 != null && userStatus2.Code == ViewDriveResponseStatus.OK)
                        {
                            return userStatus2;
                        }
                    }
                    else if (userzuordnen != null)
                    {
                        GetResponseMessage(userzuordnen);
                    }
                }
                else if (userCreate != null)
                {
                    GetResponseMessage(userCreate);
                }
            }
            else if (serverStatus != null)
            {
                GetResponseMessage(serverStatus);
            }
            return null;
        }

        /// <summary>
        /// The server's Msg takes precedence, with the code name appended; for example, Msg "x"
        /// with General_error gives "x (General_error)". Otherwise there is German text for two
        /// codes, and otherwise the enum name.
        /// </summary>
        private string GetResponseMessage(ViewDriveServerResponse response)
        {
            if (!string.IsNullOrEmpty(response.Msg))
                return response.Msg + " (" + response.Code.ToString() + ")";

            if (response.Code == ViewDriveResponseStatus.mail_exists)
                return "Die Benutzerdaten werden bereits in ViewDrive verwendet. Anmeldung nicht möglich";
            if (response.Code == ViewDriveResponseStatus.Permission_denied)
                return "Kein Zugriff auf ViewDrive möglich. Anmeldung nicht möglich";

            return response.Code.ToString();
        }
    }
}
