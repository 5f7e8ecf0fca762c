/*
 * Wraps the sync service's endpoints in async methods, each of which builds one request object
 * from its arguments and posts it to the server. Every method asks the injected factory for a new
 * client bound to BaseUrl, awaits a single PostAsync inside a using block, and returns the typed
 * reply that the request class declares. The three methods in the Fahrschüler region first log in
 * on that same client through Connect with a fixed login pair, and only then send their request.
 * The other methods post without logging in. Only the constructor writes the stored values, so the
 * methods can be called in any order.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using ClientDataAcess.Requests;
using ServiceModel.Hilfsklassen;
using ServiceModel.Requests.SyncService;
using ServiceStack;

namespace Servicestack_SyncClient
{
    /// <summary>
    /// Each instance targets one server, because BaseUrl has a private setter and only the
    /// constructor assigns it. To use another server, create another instance.
    /// </summary>
    public class SynServiceRequestClient
    {
        /// <summary>
        /// Called once per method call with BaseUrl. The using block disposes whatever it returns,
        /// so it must hand out a client that can be disposed after one request, not a long-lived
        /// shared one.
        /// </summary>
        private readonly Func<string, IRestClientAsync> _createClient;
        private string Username { get; set; }
        private string Password { get; set; }
        private string BaseUrl { get; set; }
        /// <summary>
        /// Stores the arguments without checks. A null factory only fails on the first request,
        /// when invoking _createClient throws a NullReferenceException.
        /// </summary>
        public SynServiceRequestClient(string baseUrl, string username, string password, Func<string, IRestClientAsync> createClient)
        {
            Username = username;
            Password = password;
            BaseUrl = baseUrl;
            _createClient = createClient;
        }

        /// <summary>
        /// Posts the device registration without logging in first. PostAsync infers the SynAntwort
        /// result type from the request's declared return type.
        /// </summary>
        public async Task<SynAntwort> RegisterDevice(string nutzerId, string deviceId, string fahrschulModusGuid)
        {
            using (var client = _createClient(BaseUrl))
            {
                // The await must stay inside the using block. Returning the unawaited task would
                // dispose the client while the request is still in flight.
                return await client.PostAsync(new RegisterDeviceRequest { NutzerId = nutzerId, DeviceId = deviceId, FahrschulGuid = fahrschulModusGuid });
            }
        }
        #region Account handling

        /// <summary>
        /// Login request posted to the Authenticate route. Because it implements IReturnVoid,
        /// PostAsync yields a plain Task and there is no reply body to read.
        /// </summary>
        [Route("Authenticate")]
        public class CustomAuth : IReturnVoid
        {
            public string UserName { get; set; }
            public string Password { get; set; }
            /// <summary>
            /// Nullable, so it can be left unset. Connect always sets it to true.
            /// </summary>
            public bool? RememberMe { get; set; }
        }

        /// <summary>
        /// Logs in on the client passed in rather than on a new one, so any login state that client
        /// keeps carries over to the next request sent through the same instance. It is virtual, so
        /// a subclass can replace the login step that the registration methods use. If PostAsync
        /// throws here, the awaiting caller stops before sending its own request.
        /// </summary>
        public virtual async Task Connect(string email, string password, IRestClientAsync client)
        {
            await client.PostAsync(new CustomAuth { UserName = email, Password = password, RememberMe = true });
        }



        #endregion

        #region Fahrschüler Registrierung
        /// <summary>
        /// Logs in with the fixed registration pair, then sends all of the student's details in one
        /// post and returns the server's string reply. Both steps share one client, so Connect must
        /// complete before the registration post.
        /// </summary>
        public async Task<string> RegisterSchueler(string email, string vorname, string name, string kennwort, string code, string fahrschulcode)
        {
            // The same pair is repeated as constants in ValidateFahrschulcode and
            // SchuelerZuOrdnen, so changing the login means editing all three methods.
            const string loginuser = "#REGISTER#";
            const string loginpassword = "<REGISTER_PASSWORD>";
            using (var client = _createClient(BaseUrl))
            {
                await Connect(loginuser, loginpassword, client);

                return await client.PostAsync(new RegisterSchuelerRequest
                        {
                            Email = email,
                            Vorname = vorname,
                            Name = name,
                            Kennwort = kennwort,
                            Code = code,
                            Fahrschulcode = fahrschulcode
                        });
            }
        }

        /// <summary>
        /// Follows the same login-then-post order as RegisterSchueler, but sends only the
        /// Fahrschulcode in a SucheFahrschuleRequest and returns the string reply unchanged.
        /// </summary>
        public async Task<string> ValidateFahrschulcode(string fahrschulcode)
        {
            const string loginuser = "#REGISTER#";
            const string loginpassword = "<REGISTER_PASSWORD>";
            using (var client = _createClient(BaseUrl))
            {
                await Connect(loginuser, loginpassword, client);

                return await client.PostAsync(new SucheFahrschuleRequest {Fahrschulcode = fahrschulcode});
            }
        }

        /// <summary>
        /// Unlike the string ids used elsewhere, this method takes the user id as an int and copies
        /// it into SchuelerId. It logs in the same way before posting.
        /// </summary>
        public async Task<string> SchuelerZuOrdnen(string fahrschulcode, int nutzerId)
        {
            const string loginuser = "#REGISTER#";
            const string loginpassword = "<REGISTER_PASSWORD>";
            using (var client = _createClient(BaseUrl))
            {
                await Connect(loginuser, loginpassword, client);

                return await client.PostAsync(new SendeAnfrageRequest { Fahrschulcode = fahrschulcode, SchuelerId = nutzerId});
            }
        }
        #endregion
        #region Fahrschulservice Registrierung
        /// <summary>
        /// Does not call Connect. Instead, the account's email and password travel in the request
        /// body together with the device guid.
        /// </summary>
        public async Task<SynAntwort> RegisterFahrschulDevice(string email, string kennwort, string guid)
        {
            using (var client = _createClient(BaseUrl))
            {
                return await client.PostAsync(new RegisterFahrschulGeraetRequest { Email = email, Guid = guid, Kennwort = kennwort});
            }
        }
        #endregion

        #region Upload Sync Request
        /// <summary>
        /// Sends the data string and its checksum together. This client neither computes nor
        /// verifies the checksum, so the caller must supply one that matches daten.
        /// </summary>
        public async Task<SynAntwort> UploadAntworten(string nutzerId, string daten, string checksumme)
        {
            using (var client = _createClient(BaseUrl))
            {
                return await client.PostAsync(new UploadAntwortenRequest
                {
                    NutzerId = nutzerId,
                    Daten = daten,
                    Checksumme = checksumme
                });
            }
        }
        #endregion

        #region Download Sync Request
        /// <summary>
        /// Copies each argument into the matching field of GetAntwortenByDatumRequest. If the
        /// caller omits alle, it defaults to false.
        /// </summary>
        public async Task<SynAntwort> GetAntwortenByDatum(string nutzerId, string daten, int anzahl, string basic, bool alle = false)
        {
            using (var client = _createClient(BaseUrl))
            {
                return await client.PostAsync(new GetAntwortenByDatumRequest
                {
                    NutzerId = nutzerId,
                    Daten = daten,
                    Anzahl = anzahl,
                    Basic = basic,
                    Alle = alle
                });
            }
        }

        /// <summary>
        /// Takes the same arguments as GetAntwortenByDatum but posts
        /// GetAlleAntwortenByDatumRequest. Which server operation runs therefore depends on the
        /// method called, not only on the alle flag.
        /// </summary>
        public async Task<SynAntwort> GetAlleAntwortenByDatum(string nutzerId, string daten, int anzahl, string basic, bool alle = false)
        {
            using (var client = _createClient(BaseUrl))
            {
                return await client.PostAsync(new GetAlleAntwortenByDatumRequest
                {
                    NutzerId = nutzerId,
                    Daten = daten,
                    Anzahl = anzahl,
                    Basic = basic,
                    Alle = alle
                });
            }
        }
        #endregion

        #region Prüfungen Sync Request
        #region Download Prüfungen
        /// <summary>
        /// Has the same parameters as GetPruefung further down but posts GetAllPruefungRequest, so
        /// the two reach different server operations.
        /// </summary>
        public async Task<SynAntwort> GetAllPruefung(string nutzerId, string daten, int anzahl)
        {
            using (var client = _createClient(BaseUrl))
            {
                return await client.PostAsync(new GetAllPruefungRequest
                {
                    NutzerId = nutzerId,
                    Daten = daten,
                    Anzahl = anzahl
                });
            }
        }
        #endregion

        #region Upload Prüfungen
        /// <summary>
        /// Follows the UploadAntworten pattern of a data string plus a caller-supplied checksum,
        /// here for Prüfungen.
        /// </summary>
        public async Task<SynAntwort> UploadPruefung(string nutzerId, string daten, string checksumme)
        {
            using (var client = _createClient(BaseUrl))
            {
                return await client.PostAsync(new UploadPruefungRequest
                {
                    NutzerId = nutzerId,
                    Daten = daten,
                    Checksumme = checksumme
                });
            }
        }
        #endregion

        #endregion

        #region SettingsSync Request
        #region Download Settings
        /// <summary>
        /// Holt Settings vom Server
        /// </summary>
        /// <param name="nutzerId"></param>
        /// <returns></returns>
        public async Task<SynAntwort> GetSettings(string nutzerId)
        {
            // GetSettings and GetEinstellungen both send only the user id. They differ only in the
            // request type posted.
            using (var client = _createClient(BaseUrl))
            {
                return await client.PostAsync(new GetSettingsRequest() { NutzerId = nutzerId });
            }
        }
        /// <summary>
        /// Holt Einstellungen vom Server
        /// </summary>
        /// <param name="nutzerId"></param>
        /// <returns></returns>
        public async Task<SynAntwort> GetEinstellungen(string nutzerId)
        {
            using (var client = _createClient(BaseUrl))
            {
                return await client.PostAsync(new GetEinstellungenRequest() { NutzerId = nutzerId });
            }
        }

        #endregion
        
        #region Upload Setting

        /// <summary>
        /// Einstellungsdatensatz vom Server aktualisieren
        /// </summary>
        /// <param name="nutzerId"></param>
        /// <param name="daten"></param>
        /// <param name="checksumme"></param>
        /// <returns></returns>
        public async Task<SynAntwort> PutEinstellungen(string nutzerId, string daten, string checksumme)
        {
            // Uploads settings as a serialized string with a checksum, whereas UploadEinstellungen
            // further down sends a typed Einstellungen object.
            using (var client = _createClient(BaseUrl))
            {
                return await client.PostAsync(new PutEinstellungenRequest
                {
                    NutzerId = nutzerId,
                    Daten = daten,
                    Checksumme = checksumme
                });
            }
        }
        #endregion
        #region Download Pruefung
        /// <summary>
        /// Sends user id, data and count just like GetAllPruefung, but as a GetPruefungRequest.
        /// </summary>
        public async Task<SynAntwort> GetPruefung(string nutzerId, string daten, int anzahl)
        {
            using (var client = _createClient(BaseUrl))
            {
                return await client.PostAsync(new GetPruefungRequest
                {
                    NutzerId = nutzerId,
                    Daten = daten,
                    Anzahl = anzahl
                });
            }
        }
        #endregion



        #endregion

       
        #region Antwort by Datum

        /// <summary>
        /// Overload of GetAntwortenByDatum with the parameters in another order and no default for
        /// alle. The compiler tells the two apart by parameter types: a call with (true, 10, "d",
        /// "u", "b") binds here, while ("u", "d", 10, "b") binds to the first overload with alle
        /// false. Both fill the same request fields.
        /// </summary>
        public async Task<SynAntwort> GetAntwortenByDatum(bool alle, int anzahl, string daten, string nutzerId, string basic)
        {
            using (var client = _createClient(BaseUrl))
            {
                return await client.PostAsync(new GetAntwortenByDatumRequest
                {
                    Alle = alle,
                    Anzahl = anzahl,
                    Daten = daten,
                    NutzerId = nutzerId,
                    Basic = basic
                });
            }
        }
        #endregion

        #region Einstellungen
        #region Download
        /// <summary>
        /// Gibt Einstellungen zurück
        /// </summary>
        /// <param name="nutzerId"></param>
        /// <returns></returns>
        public async Task<SyncRequestAnswer> DownloadEinstellungen(string nutzerId)
        {
            // This method and the later ones return SyncRequestAnswer instead of SynAntwort, and
            // they set NutzerID with a capital D.
            using (var client = _createClient(BaseUrl))
            {
                return await client.PostAsync(new DownloadEinstellungenRequest
                {
                    NutzerID = nutzerId
                });
            }
        }
        #endregion
        #region Upload
        /// <summary>
        /// aktualisiert Einstellungen
        /// </summary>
        /// <param name="nutzerId"></param>
        /// <param name="einstellungen"></param>
        /// <returns></returns>
        public async Task<SyncRequestAnswer> UploadEinstellungen(string nutzerId, Einstellungen einstellungen)
        {
            using (var client = _createClient(BaseUrl))
            {
                // Sends the settings as an object inside the request, with no separate checksum
                // argument.
                return await client.PostAsync(new UploadEinstellungenRequest
                {
                    NutzerID = nutzerId,
                    Einstellungen = einstellungen
                });
            }
        }

        #endregion
        #endregion
        #region Antwort Upload
        /// <summary>
        /// lädt Antworten hoch
        /// </summary>
        /// <param name="nutzerId"></param>
        /// <param name="antworten"></param>
        /// <returns></returns>
        public async Task<SyncRequestAnswer> UploadAllAntworten(string nutzerId, List<BasisAntwort> antworten)
        {
            // Sends the whole list in one request. An empty list is still posted.
            using (var client = _createClient(BaseUrl))
            {
                return await client.PostAsync(new UploadAllAntwortenRequest
                {
                    NutzerID = nutzerId,
                    Antworten = antworten
                });
            }
        }
        #endregion
        #region Download LastTen Prüfungen

        public async Task<SyncRequestAnswer> DownloadLastTenPruefungen(string nutzerId)
        {
            // Sends only the user id. Nothing here limits or checks how many Prüfungen come back;
            // the server's reply is returned as is.
            using (var client = _createClient(BaseUrl))
            {
                return await client.PostAsync(new DownloadLastTenPruefungenRequest
                {
                    NutzerID = nutzerId
                });
            }
        }
        #endregion
        #region Prüfung Upload
        /// <summary>
        /// lädt Prüfungen hoch
        /// </summary>
        /// <param name="nutzerId"></param>
        /// <param name="pruefungen"></param>
        /// <returns></returns>
        public async Task<SyncRequestAnswer> UploadPruefungen(string nutzerId, List<BasisPruefung> pruefungen)
        {
            // Has the same shape as UploadAllAntworten, but the list holds BasisPruefung items and
            // the whole list goes in one post.
            using (var client = _createClient(BaseUrl))
            {
                return await client.PostAsync(new UploadPruefungenRequest
                {
                    NutzerID = nutzerId,
                    Pruefungen = pruefungen
                });
            }
        }
        #endregion
        #region Download FrageStatus
        /// <summary>
        /// Holt den aktuellen FrageStatus
        /// </summary>
        /// <param name="nutzerId"></param>
        /// <returns></returns>
        public async Task<SyncRequestAnswer> DownloadFrageStatus(string nutzerId)
        {
            // Sends only the user id and returns the server's answer without inspecting it.
            using (var client = _createClient(BaseUrl))
            {
                return await client.PostAsync(new DownloadFrageStatusRequest
                {
                    NutzerID = nutzerId
                });
            }
        }
       
        #endregion
        #region Kennwort reset

        /// <summary>
        /// Kennwortanfrage, holt die Mailadresse vom Server
        /// </summary>
        /// <param name="lizenzcode"></param>
        /// <returns></returns>
        public async Task<SyncRequestAnswer> KennwortAnfrage(string lizenzcode)
        {
            // Calls no Connect first. The license code is the only value sent, and the reply comes
            // back as SyncRequestAnswer.
            using (var client = _createClient(BaseUrl))
            {
                return await client.PostAsync(new KennwortAnfrageRequest { Lizenzcode = lizenzcode });
            }
        }

       

        /// <summary>
        /// setzt das Kennwort zurück
        /// </summary>
        /// <param name="lizenzcode"></param>
        /// <param name="kennwort"></param>
        /// <returns></returns>
        public async Task<SyncRequestAnswer> KennwortReset(string lizenzcode, string kennwort)
        {
            using (var client = _createClient(BaseUrl))
            {
                // Sends the new password together with the license code in a single post. Since no
                // login happens first, the license code is what names the account for this reset.
                return await client.PostAsync(new KennwortResetRequest { Lizenzcode = lizenzcode, Kennwort = kennwort});
            }
        }

       

        #endregion

        #region Lizenzverlängern
        /// <summary>
        /// verlängert Lizenz
        /// </summary>
        /// <param name="nutzerId"></param>
        /// <param name="code"></param>
        /// <returns></returns>
        public async Task<SyncRequestAnswer> LizenzVerlaengern(string nutzerId, string code)
        {
            using (var client = _createClient(BaseUrl))
            {
                // Posts the user id and the extension code together and returns the server's
                // answer without inspecting it.
                return await client.PostAsync(new LizenzVerlaengernRequest { NutzerID = nutzerId, Code = code });
            }
        }

        #endregion
    }
}
