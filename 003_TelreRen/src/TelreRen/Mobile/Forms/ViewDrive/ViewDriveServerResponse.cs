namespace TelreRen.Mobile.Forms.ViewDrive
{
    /// <summary>
    /// Base for every reply; Code 100 means success, and any other value is an error.
    /// </summary>
    public class ViewDriveServerResponse
    {
        /// <summary>
        /// 100 = OK
        /// 200 = Allgemeiner Fehler
        /// 201 = Ungültiger Api-Key
        /// 202 = Anfrage ist fehlerhaft; mindestens ein benötigter Post-/Get-Parameter fehlt
        /// 203 = Mail bereits vorhanden
        /// 204 = Kein Zugriff auf den angefragen Service
        /// 205 = Ungültige client_user_id
        /// 206 = Ungültige client_entity_id
        /// </summary>
        public ViewDriveResponseStatus Code { get; set; }
        public string Msg { get; set; }
    }

    /// <summary>
    /// Values match the codes listed on Code, so casting a numeric reply yields these names.
    /// </summary>
    public enum ViewDriveResponseStatus
    {
        OK = 100,
        General_error = 200,
        Invalid_api_key = 201,
        Malformed_request = 202,
        mail_exists = 203,
        Permission_denied = 204,
        Unkown_client_user_id = 205,
        Uknown_client_entity_id = 206,
    }
}
