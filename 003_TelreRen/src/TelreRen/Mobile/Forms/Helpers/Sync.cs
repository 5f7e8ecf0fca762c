/*
 * Synchronises a learner's local study data with a remote sync service and handles device, licence
 * and driving-school registration against a second registration service. Every network helper
 * follows the same pattern: it checks connectivity, builds a fresh HttpClient through GetClient,
 * posts a JSON body (gzip-compressed through GetGzipContent for the larger uploads), deserialises
 * the reply and maps the reply's Status string onto a SyncResult whose Title and Nachricht are
 * mostly resource keys. SyncNow chains the private upload and download helpers in a fixed order
 * and stops at the first result whose Status is not "OK". The shared state is the singletons
 * Schueler.Instance and Settings.Instance plus the local database behind DBController, and
 * Schueler.Instance.Kennwort is sent as the user id on every sync request.
 */
using Plugin.Connectivity;
using System;
using System.Collections.Generic;
using System.IO.Compression;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Acr.UserDialogs;
using Newtonsoft.Json;
using ServiceModel.Hilfsklassen;
using Xamarin.Forms;
using System.Net.Http.Headers;
using ServiceModel.Requests.SyncService;
using System.Linq;
using System.Security.Cryptography;

namespace TelreRen.Mobile.Forms.Helpers
{
    /// <summary>
    /// Stateless apart from the shared singletons: all members are static, and each call builds its
    /// own HttpClient, so no connection or cookie state carries over from one call to the next.
    /// </summary>
    public class Sync
    {
        #region UrlVariables

        /// <summary>
        /// Expression-bodied, so the environment variable is read again on every access; the
        /// literal after ?? is used only when the variable is unset, not when it is set to an empty
        /// string.
        /// </summary>
        static string ServerUrl => Environment.GetEnvironmentVariable("TELREREN_FORMS_SYNC_URL") ?? "https://mobilesync.service.example/";
        /// <summary>
        /// Base address for registration, licence checks and driving-school lookups, which sit
        /// behind an "authenticate" call rather than the NutzerID field that the sync endpoints
        /// use.
        /// </summary>
        static string ServerUrlRegisterSchueler => Environment.GetEnvironmentVariable("TELREREN_FORMS_SCHUELER_URL") ?? "https://schueler.service.example/";
        /// <summary>
        /// Reads the same environment variable and fallback as ServerUrl, so the file list and the
        /// sync calls always go to the same host unless this property is changed.
        /// </summary>
        static string FileListServerUrl => Environment.GetEnvironmentVariable("TELREREN_FORMS_SYNC_URL") ?? "https://mobilesync.service.example/";

        #endregion

        public Sync() { }

        #region GetSync

        /// <summary>
        /// Runs a full two-way sync: reset check, uploads of answers, markings and exams, downloads
        /// of recent exams and question status, form upload and download, hardest questions,
        /// e-teacher data and finally settings. The incoming sr is never read; it is only reused as
        /// the variable that holds each step's result. Each failed step throws
        /// SyncronisationException, which the method's own catch turns into an alert, so callers
        /// never see an exception from here.
        /// </summary>
        public static async Task SyncNow(SyncResult sr)
        {
            try
            {
                // Thrown rather than returned so the offline case reaches the same alert path as a
                // failed step; it is raised before ShowLoading, so the HideLoading in the catch
                // has nothing to hide.
                if (!CrossConnectivity.Current.IsConnected)
                    throw new SyncronisationException(new SyncResult
                    {
                        Status = "Fehler",
                        Title = "noInternet1",
                        Nachricht = "noInternet2"
                    });
                UserDialogs.Instance.ShowLoading(Resx.AppResources.SyncAnswers);
                // Runs before any upload, so a server-side reset date is applied to the local
                // learning state before the answers left over locally are collected and sent.
                sr = await ResetLernstand();

                // Status is compared with String.Equals, which is ordinal and case-sensitive, so
                // only the exact text "OK" continues; every helper below returns "OK" in that
                // exact form on success.
                if (!sr.Status.Equals("OK"))
                {
                    throw new SyncronisationException(sr);
                }

                // Empty local queues are not an error: the upload helpers return "OK" without
                // contacting the server when there is nothing to send.
                sr = await UploadAllAntworten();

                if (!sr.Status.Equals("OK"))
                {
                    throw new SyncronisationException(sr);
                }

                sr = await UploadAllMarkedFragen();

                if (!sr.Status.Equals("OK"))
                {
                    throw new SyncronisationException(sr);
                }

                UserDialogs.Instance.HideLoading();
                // The loading overlay is hidden and shown again only to change its label; the
                // steps that follow are grouped by the label the user sees.
                UserDialogs.Instance.ShowLoading(Resx.AppResources.SyncExams);
                sr = await UploadPruefungen();

                if (!sr.Status.Equals("OK"))
                {
                    throw new SyncronisationException(sr);
                }

                // Runs after UploadPruefungen, so exams that were just accepted by the server are
                // already marked synced when DownloadLastTenPruefung deletes synced exams and
                // inserts the server's list.
                sr = await DownloadLastTenPruefung();

                if (!sr.Status.Equals("OK"))
                {
                    throw new SyncronisationException(sr);
                }

                UserDialogs.Instance.HideLoading();
                UserDialogs.Instance.ShowLoading(Resx.AppResources.SyncStatistik);
                // Runs after the answers and markings have been uploaded, so the per-question
                // status coming back from the server can already take those answers into account.
                sr = await DownloadFrageStatus();

                if (!sr.Status.Equals("OK"))
                {
                    throw new SyncronisationException(sr);
                }

                UserDialogs.Instance.HideLoading();
                UserDialogs.Instance.ShowLoading(Resx.AppResources.SyncBogen);
                sr = await UploadBogen();

                if (!sr.Status.Equals("OK"))
                {
                    throw new SyncronisationException(sr);
                }

                // Forms are uploaded first and then downloaded, the same upload-before-download
                // order as for exams.
                sr = await DownloadBogenStatus();

                if (!sr.Status.Equals("OK"))
                {
                    throw new SyncronisationException(sr);
                }

                UserDialogs.Instance.HideLoading();
                UserDialogs.Instance.ShowLoading(Resx.AppResources.SyncSettings);
                sr = await DownloadSchwierigsteFragen();

                if (!sr.Status.Equals("OK"))
                {
                    throw new SyncronisationException(sr);
                }

                // Neither this result nor that of DownloadETeacherDaten is tested; sr is
                // overwritten by GetEinstellungen on the next calls, so a failure in either
                // e-teacher step does not stop the run.
                sr = await UploadETeacherVideoTeolnahmen();

                sr = await DownloadETeacherDaten();

                // Settings come last; a "Versionsfehler" here (server catalogue newer than the
                // local one) ends the run as a failure before LastSyncedDate is updated.
                sr = await GetEinstellungen();

                if (!sr.Status.Equals("OK"))
                {
                    throw new SyncronisationException(sr);
                }

                UserDialogs.Instance.HideLoading();
                // Reached only when every checked step succeeded; the new LastSyncedDate is what
                // the three automatic triggers compare with HoursToNextSync, and resetting
                // SyncFehlerAnzahl to 0 is persisted together with it.
                Schueler.Instance.LastSyncedDate = DateTime.Now;
                Schueler.Instance.SyncFehlerAnzahl = 0;
                await DBController.UpdateSchueler(Schueler.Instance);
                var mDownloadHelper = new DownloadHelper();
                // Looks for new files only after a complete sync, when the settings and catalogue
                // version held in Schueler.Instance are current.
                await mDownloadHelper.CheckForNewFiles();

                // Wait until sleeping Dialog invoked from syncsettng is done
                while (Settings.Instance.isSleeping)
                {
                    // Polls every 100 ms; the method's Task does not complete until the flag is
                    // cleared, so a caller awaiting SyncNow waits as well.
                    await Task.Delay(100);
                }
            }
            catch (SyncronisationException sEx)
            {
                UserDialogs.Instance.HideLoading();
                // Title and Nachricht of the failing SyncResult are resource keys such as
                // "noInternet1" or "FehlerDatenverbindung", which L10n.Localize turns into user
                // text; a few helpers put server text in Nachricht instead.
                UserDialogs.Instance.Alert(L10n.Localize(sEx.syncResult.Nachricht), L10n.Localize(sEx.syncResult.Title));
            }
            catch (Exception ex)
            {
                UserDialogs.Instance.HideLoading();
                // Any other exception, for example one thrown by the database calls after the
                // loop, is shown with its raw message and no title.
                UserDialogs.Instance.Alert(ex.Message);
            }
        }

        /// <summary>
        /// Uploads only: answers, marked questions and exams, then deletes the Schueler record that
        /// was read at the start and clears Settings.Instance.resumed. Unlike SyncNow it has no
        /// catch, so a failed step raises SyncronisationException to the caller, and DropSchueler
        /// is reached only when all three uploads returned "OK".
        /// </summary>
        public static async Task JustUpload(SyncResult sr)
        {
            // Captured before the uploads, which read Schueler.Instance.Kennwort for
            // authentication, so the record that is dropped afterwards is the one that was in
            // place before this method ran.
            var prevSchueler = DBController.GetSchueler();

            UserDialogs.Instance.ShowLoading(Resx.AppResources.Connecting);

            sr = await UploadAllAntworten();

            if (!sr.Status.Equals("OK"))
            {
                throw new SyncronisationException(sr);
            }

            sr = await UploadAllMarkedFragen();

            if (!sr.Status.Equals("OK"))
            {
                throw new SyncronisationException(sr);
            }

            sr = await UploadPruefungen();

            if (!sr.Status.Equals("OK"))
            {
                throw new SyncronisationException(sr);
            }

            await DBController.DropSchueler(prevSchueler);
            Settings.Instance.resumed = false;

            UserDialogs.Instance.HideLoading();
        }

        /// <summary>
        /// Builds a client for one call. The handler comes from the platform through
        /// DependencyService, so decompression and proxy behaviour depend on that platform's
        /// implementation. Every request from this client asks for a JSON response through the
        /// Accept header.
        /// </summary>
        private static HttpClient GetClient(string url)
        {
            var handler = DependencyService.Get<IHttpClientHandlerFactory>().GetHttpClientHandler();

            // Automatic decompression is switched on only where the handler reports support; where
            // it doesn't, the responses are read as delivered.
            if (handler.SupportsAutomaticDecompression)
            {
                handler.AutomaticDecompression = DecompressionMethods.GZip | DecompressionMethods.Deflate;
            }

            // A fresh CookieContainer per client means a cookie that an "authenticate" response
            // sets is sent with the next request on the same client but is gone once the client is
            // disposed.
            var cookies = new CookieContainer();

            handler.CookieContainer = cookies;
            handler.UseCookies = true;
            handler.UseProxy = true;

            var client = new HttpClient(handler);
            // With a base address, a path that starts with "/" replaces the whole path of the
            // base, while "authenticate" (no leading slash) is resolved relative to the base
            // address's own path.
            client.BaseAddress = new Uri(url);

            client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));

            return client;
        }

        /// <summary>
        /// Turns a JSON string into a gzip-compressed request body: UTF-8 bytes are written through
        /// a GZipStream into a MemoryStream, and the content headers declare JSON with gzip content
        /// encoding so the server can decompress it.
        /// </summary>
        private static StreamContent GetGzipContent(string jsonRequest)
        {
            byte[] buffer = Encoding.UTF8.GetBytes(jsonRequest);

            var ms = new System.IO.MemoryStream();

            // leaveOpen is true so disposing the GZipStream, which writes the final gzip block and
            // trailer, leaves the MemoryStream usable for the request.
            using (var zip = new GZipStream(ms, CompressionMode.Compress, true))
            {
                zip.Write(buffer, 0, buffer.Length);
            }

            // Rewinds after writing; without this the StreamContent would start at the end of the
            // stream and send an empty body.
            ms.Position = 0;

            var content = new StreamContent(ms);
            content.Headers.ContentType = new System.Net.Http.Headers.MediaTypeHeaderValue("application/json");
            content.Headers.ContentEncoding.Add("gzip");
            return content;
        }

        /// <summary>
        /// Fire-and-forget trigger for a full sync after answering questions. Three conditions must
        /// all hold: sync allowed and possible according to NetworkHelper, at least
        /// NoOfAnswersToSyncAfter unsynced answers, and more than HoursToNextSync hours since the
        /// last successful sync. Example: threshold 20, 25 unsynced answers, 2 hours and a last
        /// sync 3 hours ago gives a sync; 19 answers or a sync 1 hour ago gives none.
        /// </summary>
        public static async void SyncAntwortenAutomatisch()
        {
            // The unsynced-answer count is queried only when the network check passed, so no
            // database work is done when a sync could not run anyway.
            bool ActSync = NetworkHelper.IsSyncAllowedAndPossible();

            if (ActSync)
            {
                ActSync = await DBController.GetAnzahlUnsyncedAntworten() >= Settings.Instance.NoOfAnswersToSyncAfter;
            }

            if (ActSync)
            {
                // AddHours returns a new value, so LastSyncedDate itself is not changed here;
                // SyncNow updates it only after a successful run.
                if (Schueler.Instance.LastSyncedDate.AddHours(Settings.Instance.HoursToNextSync) < DateTime.Now)
                    await SyncNow(new SyncResult { Status = "OK" });
            }
        }

        /// <summary>
        /// Same rule as SyncAntwortenAutomatisch, but a single unsynced exam simulation is enough
        /// to satisfy the count condition.
        /// </summary>
        public static async void SyncPruefungenAutomatisch()
        {
            bool ActSync = NetworkHelper.IsSyncAllowedAndPossible();

            if (ActSync)
            {
                ActSync = await DBController.GetAnzahlUnsyncedPruefungsimulationen() > 0;
            }

            if (ActSync)
            {
                if (Schueler.Instance.LastSyncedDate.AddHours(Settings.Instance.HoursToNextSync) < DateTime.Now)
                    await SyncNow(new SyncResult { Status = "OK" });
            }
        }

        /// <summary>
        /// Same rule again for forms: any unsynced form, plus the network and time conditions,
        /// starts a full SyncNow.
        /// </summary>
        public static async void SyncBogenAutomatisch()
        {
            bool ActSync = NetworkHelper.IsSyncAllowedAndPossible();

            if (ActSync)
            {
                ActSync = await DBController.GetAnzahlUnsyncedBogen() > 0;
            }

            if (ActSync)
            {
                if (Schueler.Instance.LastSyncedDate.AddHours(Settings.Instance.HoursToNextSync) < DateTime.Now)
                    await SyncNow(new SyncResult { Status = "OK" });
            }
        }

        /// <summary>
        /// Registers this device for driving-school mode. The password is not sent; an HMAC-MD5 of
        /// the lower-cased email and the password is sent instead, and the server's Status is
        /// mapped to the results the UI expects, including "Gerät abgemeldet" when a device in
        /// driving-school mode is no longer known to the server.
        /// </summary>
        public static async Task<SyncResult> RegisterFahrschulmodus(string email, string kennwort, bool fahrschulmodus, string fahrschulmodusGuid)
        {
            if (!CrossConnectivity.Current.IsConnected)
            {
                return new SyncResult
                {
                    Status = "Fehler",
                    Title = "noInternet1",
                    Nachricht = "noInternet2"
                };
            }

            try
            {
                using (var client = GetClient(ServerUrl))
                {
                    // HMACMD5 keyed with a fixed UTF-8 key compiled into the app; the same key
                    // must be used wherever this value is computed or checked.
                    HMACMD5 crypt = new HMACMD5(Encoding.UTF8.GetBytes("HMAC_KEY_PLACEHOLDER"));

                    // The hashed input is "<email lower-cased>_<kennwort>". BitConverter.ToString
                    // yields pairs like "3F-A0-…", and removing the dashes gives 32 uppercase hex
                    // characters for the 16-byte MD5 output.
                    string hmacText = BitConverter.ToString(crypt.ComputeHash(Encoding.UTF8.GetBytes(string.Format("{0}_{1}", email.ToLower(), kennwort)))).Replace("-", "");

                    // Sent as plain JSON, not gzip; the email is trimmed in the request body,
                    // while the hash above uses the email as it was passed in, only lower-cased.
                    var jsonRequest = new StringContent(JsonConvert.SerializeObject(new RegisterFahrschulGeraetRequest { Email = email.Trim(), Kennwort = hmacText, Guid = fahrschulmodusGuid }), Encoding.UTF8,
                        "application/json");
                    var response = await client.PostAsync("/api/Syn/RegisterFahrschulGeraet", jsonRequest);
                    // .Result on ReadAsStringAsync blocks until the body has been read; the whole
                    // body is expected to be a SynAntwort JSON object, and a non-JSON body throws
                    // into the catch below.
                    var resp = JsonConvert.DeserializeObject<SynAntwort>(response.Content.ReadAsStringAsync().Result);
                    // Every branch first checks for a non-empty Status, so a reply without Status
                    // falls through to the final "Fehler" result.
                    if (!string.IsNullOrEmpty(resp.Status) && resp.Status.Equals("OK"))
                    {
                        return new SyncResult { Status = "OK", Title = "Fahrschulmodus registriert", Nachricht = "Fahrschulmodus erfolgreich aktiviert", FahrschulmodusGuid = resp.FahrschulModus.Guid, FahrschulmodusName = resp.FahrschulModus.Name };
                    }
                    else if (!string.IsNullOrEmpty(resp.Status) && resp.Status.Equals("Unauthorized"))
                    {
                        return new SyncResult { Status = "Ungültige Zugangsdaten", Title = "UngueltigerZugang1", Nachricht = "UngueltigerZugang2" };
                    }
                    else if (!string.IsNullOrEmpty(resp.Status) && resp.Status.Equals("Ungültig"))
                    {
                        return new SyncResult { Status = "Lizenzpool Fehler", Title = "Lizenzpool Fehler", Nachricht = resp.Nachricht };
                    }
                    else if (!string.IsNullOrEmpty(resp.Status) && resp.Status.Equals("FM Fehler"))
                    {
                        // The server's message text is compared word for word; only when the
                        // caller says the device is in driving-school mode and the text matches
                        // exactly does the user get the choice to keep driving-school mode or
                        // switch to learner mode.
                        if (fahrschulmodus && resp.Nachricht.Equals("Es wurde kein Gerät mit dieser Kennzeichnung gefunden."))
                        {
                            return new SyncResult { Status = "Gerät abgemeldet", Title = "Gerät abgemeldet", Nachricht = "Möchten Sie das Gerät im Fahrschulmodus weiter betreiben oder in den Schülermodus versetzen?" };
                        }
                        else
                        {
                            return new SyncResult { Status = "Lizenzpool Fehler", Title = "Lizenzpool Fehler", Nachricht = resp.Nachricht };
                        }
                    }
                    // For any other Status the server's own Status and Nachricht are passed
                    // through as Title and Nachricht, so they are not resource keys in this case.
                    return new SyncResult { Status = "Fehler", Title = resp.Status, Nachricht = resp.Nachricht };
                }
            }
            catch (Exception ex)
            {
                // Unlike most helpers, which return "tryLater", this catch puts the exception text
                // itself into Nachricht.
                return new SyncResult { Status = "Fehler", Title = "FehlerDatenverbindung", Nachricht = ex.Message };
            }
        }

        /// <summary>
        /// Registers the device for a user. On "OK" it fills Schueler.Instance from the server
        /// where no email is stored yet, refuses a catalogue version newer than the local maximum,
        /// and otherwise stores authString as Kennwort and persists the record. On "Lizenz
        /// abgelaufen" it still stores the credentials and licence dates so the app can show the
        /// expired licence.
        /// </summary>
        public static async Task<SyncResult> RegisterDevice(string email, string authString, string deviceId, bool fahrschulmodus, string fahrschulmodusGuid)
        {
            if (!CrossConnectivity.Current.IsConnected)
            {
                return new SyncResult
                {
                    Status = "Fehler",
                    Title = "noInternet1",
                    Nachricht = "noInternet2"
                };
            }

            try
            {
                using (var client = GetClient(ServerUrl))
                {
                    // FahrschulGuid is sent only in driving-school mode; otherwise null goes out
                    // even if a GUID was passed in.
                    var jsonRequest = GetGzipContent(JsonConvert.SerializeObject(new RegisterDeviceRequest { NutzerId = authString, DeviceId = deviceId, FahrschulGuid = (fahrschulmodus ? fahrschulmodusGuid : null) }));
                    var response = await client.PostAsync("/api/Syn/RegisterDevice", jsonRequest);
                    var resp = JsonConvert.DeserializeObject<SynAntwort>(response.Content.ReadAsStringAsync().Result);

                    if (!string.IsNullOrEmpty(resp.Status) && resp.Status.Equals("OK"))
                    {
                        // Identity fields are taken from the server only for a first registration,
                        // recognised by an empty stored email; an existing email keeps the local
                        // ID, name and version.
                        if (string.IsNullOrEmpty(Schueler.Instance.email))
                        {
                            Schueler.Instance.ID = resp.SynSchueler.ID;
                            Schueler.Instance.Name = resp.SynSchueler.Name;
                            Schueler.Instance.Vorname = resp.SynSchueler.Vorname;
                            // A missing or zero VersionId from the server ends up as 1, so the
                            // stored version is never 0 after this block.
                            Schueler.Instance.VersionId = resp.SynSchueler.VersionId.HasValue ? resp.SynSchueler.VersionId.Value : 0;

                            if (Schueler.Instance.VersionId == 0)
                                Schueler.Instance.VersionId = 1;

                            Schueler.Instance.email = email.Trim();
                        }

                        // Compared with the highest catalogue version in the local database.
                        // Example: server version 18 and local maximum 17 gives "Versionsfehler";
                        // a null VersionId makes the comparison false and registration continues.
                        if (resp.SynSchueler.VersionId > await DBController.GetMaxVersion())
                        {
                            // A record that was not yet registered is deleted before the version
                            // error is returned, so a failed first registration leaves no
                            // half-filled Schueler behind; a registered one is kept.
                            if (Schueler.Instance.Registriert != 1)
                            {
                                await DBController.DropSchueler(Schueler.Instance);
                            }

                            return new SyncResult { Status = "Versionsfehler", Title = "Versionsfehler1", Nachricht = "Versionsfehler2" };
                        }
                        // Revision -1 makes the next GetEinstellungen treat any server revision of
                        // 0 or higher as newer, so the server's language, mode, licence and
                        // classes are adopted on the first sync.
                        Schueler.Instance.Kennwort = authString;
                        Schueler.Instance.Registriert = 1;
                        Schueler.Instance.Revision = -1;
                        await DBController.InsertOrUpdateSchueler(Schueler.Instance);

                        return new SyncResult { Status = "OK", Title = "Zugangsdaten gespeichert" };
                    }
                    else if (!string.IsNullOrEmpty(resp.Status) && resp.Status.Equals("Unauthorized"))
                    {
                        return new SyncResult { Status = "Ungültige Zugangsdaten", Title = "UngueltigerZugang1", Nachricht = "UngueltigerZugang2" };
                    }
                    else if (!string.IsNullOrEmpty(resp.Status) && resp.Status.Equals("FM Fehler"))
                    {
                        return new SyncResult { Status = "Fahrschulmodus ungültig", Title = "Dieses Gerät ist nicht für den Fahrschulmodus registriert", Nachricht = "Bitte wenden Sie sich an Ihren Fahrlehrer" };
                    }
                    else if (!string.IsNullOrEmpty(resp.Status) && resp.Status.Equals("Lizenz abgelaufen"))
                    {
                        // Same clean-up rule as the version error: an unregistered record is
                        // dropped first, then the fields below are written to Schueler.Instance
                        // and saved again.
                        if (Schueler.Instance.Registriert != 1)
                        {
                            await DBController.DropSchueler(Schueler.Instance);
                        }

                        // Registriert is not set in this branch, so the saved record keeps its
                        // previous registration flag while holding the new credentials and licence
                        // dates.
                        if (string.IsNullOrEmpty(Schueler.Instance.email))
                        {
                            if (Schueler.Instance.VersionId == 0)
                                Schueler.Instance.VersionId = 1;

                            Schueler.Instance.email = email.Trim();
                        }
                        // These fields are read from resp.Einstellungen, which this branch
                        // requires the server to include with the "Lizenz abgelaufen" reply.
                        Schueler.Instance.LizenzRegistriertAm = resp.Einstellungen.RegistrierDatum;
                        Schueler.Instance.LizenzGueltigBis = resp.Einstellungen.AblaufDatum;
                        Schueler.Instance.Kennwort = authString;
                        Schueler.Instance.Sprache = resp.Einstellungen.Sprache;
                        Schueler.Instance.Revision = -1;

                        await DBController.InsertOrUpdateSchueler(Schueler.Instance);

                        return new SyncResult { Status = "Lizenz abgelaufen", Title = "LizenzAbgelaufen1", Nachricht = "LizenzAbgelaufen2" };
                    }

                    // Unrecognised statuses put the server's Status text into Nachricht under the
                    // generic connection-error title.
                    return new SyncResult { Status = "Fehler", Title = "FehlerDatenverbindung", Nachricht = resp.Status };
                }
            }
            catch (Exception ex)
            {
                return new SyncResult { Status = "Fehler", Title = "FehlerDatenverbindung", Nachricht = ex.Message };
            }
        }

        /// <summary>
        /// Uploads the local settings and resolves conflicts with the user. A revision above -1 is
        /// forced onto Schueler.Instance before the upload. On "Konflikt" the user sees the local
        /// and server settings side by side: "Mobil" repeats the upload with the server's revision,
        /// and "Server" downloads the server settings instead. Only SyncronisationException is
        /// caught here.
        /// </summary>
        public static async Task SyncSettings(int revision = -1)
        {
            try
            {
                SyncResult sr = new SyncResult { Status = "OK" };
                UserDialogs.Instance.ShowLoading(Resx.AppResources.SyncSettings);
                // PutEinstellungen returns "OK" both for a plain success and for a conflict whose
                // contents match the local settings, so both end here.
                sr = await PutEinstellungen(revision);

                if (sr.Status.Equals("OK"))
                {
                    UserDialogs.Instance.HideLoading();
                    // Keeps the method from completing for two seconds after the overlay is
                    // hidden.
                    await Task.Delay(2000);
                    return;
                }

                // A "Konflikt" result carries the server's settings in sr.Einstellungen, which the
                // texts below are built from.
                if (sr.Status.Equals("Konflikt"))
                {
                    UserDialogs.Instance.HideLoading();

                    string mobilKlassen = "";

                    // Builds a comma-separated list of the locally selected class names, e.g. "B,
                    // A1, BE"; only entries with IsSelected == 1 are included, and the first one
                    // is added without a leading separator.
                    foreach (var klasse in await DBController.GetSelectedClasses())
                    {
                        if (klasse.IsSelected == 1)
                        {
                            if (mobilKlassen.Length > 0)
                                mobilKlassen = mobilKlassen + ", " + klasse.Name;
                            else
                                mobilKlassen = klasse.Name;
                        }
                    }

                    // Modus 0 is shown as first acquisition (Ersterwerb) and any other value as
                    // extension (Erweiterung), the same mapping PutEinstellungen uses for
                    // ErstErwerb.
                    string mobilText = "Mobil: " + Resx.AppResources.Sprache + " " + Schueler.Instance.Sprache + ", "
                        + (Schueler.Instance.Modus == 0 ? Resx.AppResources.Ersterwerb : Resx.AppResources.Erweiterung)
                        + " " + Resx.AppResources.Klasse + " " + mobilKlassen;

                    string serverKlassen = "";

                    // The server list is joined the same way; PutEinstellungen never uploads
                    // "Grundstoff", but whatever the server returns is shown here as it is.
                    foreach (var klasse in sr.Einstellungen.Klassen)
                    {
                        if (serverKlassen.Length > 0)
                            serverKlassen = serverKlassen + ", " + klasse;
                        else
                            serverKlassen = klasse;
                    }

                    string serverText = "Server: " + Resx.AppResources.Sprache + " " + sr.Einstellungen.Sprache + ", "
                        + (sr.Einstellungen.ErstErwerb ? Resx.AppResources.Ersterwerb : Resx.AppResources.Erweiterung)
                        + " " + Resx.AppResources.Klasse + " " + serverKlassen;

                    // OK is labelled "Mobil" and Cancel "Server", so ConfirmAsync returning true
                    // means keep the device's settings.
                    var config = new ConfirmConfig();
                    config.SetTitle(Resx.AppResources.ChooseSettings);
                    config.SetMessage(mobilText + "\n" + serverText);
                    config.SetOkText("Mobil");
                    config.SetCancelText("Server");

                    // The dialog is held back while Settings.Instance.isSleeping is set; SyncNow's
                    // final wait depends on the same flag.
                    while (Settings.Instance.isSleeping)
                    {
                        await Task.Delay(100);
                    }

                    if (await UserDialogs.Instance.ConfirmAsync(config))
                    {
                        // Recursing with the server's revision makes the next PutEinstellungen
                        // upload the local settings under the revision the server reported; if
                        // that upload conflicts again, the user is asked again.
                        await SyncSettings(sr.Einstellungen.Revision);
                        return;
                    }

                    UserDialogs.Instance.ShowLoading(Resx.AppResources.SyncSettings);
                    // Choosing "Server" downloads the settings; GetEinstellungen adopts them only
                    // when the server revision is greater than the stored one.
                    sr = await GetEinstellungen();
                    UserDialogs.Instance.HideLoading();

                    if (!sr.Status.Equals("OK"))
                    {
                        throw new SyncronisationException(sr);
                    }
                }
                else
                {
                    // Any status other than "OK" or "Konflikt" is thrown and caught just below to
                    // show the localized alert; other exception types leave this method.
                    UserDialogs.Instance.HideLoading();
                    throw new SyncronisationException(sr);
                }
            }
            catch (SyncronisationException sEx)
            {
                UserDialogs.Instance.HideLoading();
                UserDialogs.Instance.Alert(L10n.Localize(sEx.syncResult.Nachricht), L10n.Localize(sEx.syncResult.Title));
            }
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Asks the server whether the learning progress was reset remotely and, if the server's
        /// reset date is newer than the one stored locally, resets the local learning state and
        /// remembers the server date. Returns "OK" whether or not a reset was applied.
        /// </summary>
        private static async Task<SyncResult> ResetLernstand()
        {
            if (!CrossConnectivity.Current.IsConnected)
            {
                return new SyncResult
                {
                    Status = "Fehler",
                    Title = "noInternet1",
                    Nachricht = "noInternet2"
                };
            }

            try
            {
                using (var client = GetClient(ServerUrl))
                {
                    var jsonRequest = new StringContent(JsonConvert.SerializeObject(new DownloadResetRequest { NutzerID = Schueler.Instance.Kennwort }), Encoding.UTF8, "application/json");
                    var response = await client.PostAsync("/api/Syn/v3/DownloadReset", jsonRequest);
                    var resp = JsonConvert.DeserializeObject<SynAntwort>(response.Content.ReadAsStringAsync().Result);

                    // This helper accepts "ok" in any letter case, while most others accept only
                    // the exact "OK".
                    if (!string.IsNullOrEmpty(resp.Status) && resp.Status.ToLower().Equals("ok"))
                    {
                        var serverResetDate = resp.Zuruecksetzen;

                        if (serverResetDate.HasValue)
                        {
                            // The stored date is converted to local time and compared with the
                            // server date's midnight. Example: stored date at midnight of one day
                            // and server date at noon of the next day gives midnight of that next
                            // day, which is later, so the reset runs; a server date on the same
                            // day does not.
                            if (Settings.Instance.ResetDate.ToLocalTime() < serverResetDate.Value.Date)
                            {
                                await DBController.ResetLernstand();
                                // The full server value, time included, is stored, so the next
                                // sync compares against it and does not reset a second time for
                                // the same date.
                                Settings.Instance.ResetDate = serverResetDate.Value;
                            }
                        }

                        return new SyncResult { Status = "OK", Title = "Lernstand zurückgesetzt" };
                    }
                    else if (!string.IsNullOrEmpty(resp.Status) && resp.Status.Equals("Unauthorized"))
                    {
                        return new SyncResult { Status = "Ungültige Zugangsdaten", Title = "UngueltigerZugang1", Nachricht = "UngueltigerZugang2" };
                    }
                    else if (!string.IsNullOrEmpty(resp.Status) && resp.Status.Equals("Lizenz abgelaufen"))
                    {
                        return new SyncResult { Status = "Ungültige Lizenzdaten", Title = "ZugangAbgelaufen1", Nachricht = "ZugangAbgelaufen2" };
                    }

                    return new SyncResult { Status = "Fehler", Title = "FehlerDatenverbindung", Nachricht = resp.Nachricht };
                }
            }
            catch
            {
                // A bare catch: network, parsing and database errors all become the same
                // "tryLater" result.
                return new SyncResult { Status = "Fehler", Title = "FehlerDatenverbindung", Nachricht = "tryLater" };
            }
        }

        /// <summary>
        /// Downloads the server settings and copies them into Schueler.Instance. Licence, limits,
        /// driving-school and catalogue fields are always taken over; language, mode, licence type
        /// and class selection only when the server revision is greater than the local one. Ends by
        /// rebuilding the topic table, so a settings change also updates the topics.
        /// </summary>
        private static async Task<SyncResult> GetEinstellungen()
        {
            if (!CrossConnectivity.Current.IsConnected)
            {
                return new SyncResult
                {
                    Status = "Fehler",
                    Title = "noInternet1",
                    Nachricht = "noInternet2"
                };
            }

            try
            {
                using (var client = GetClient(ServerUrl))
                {
                    var jsonRequest = new StringContent(JsonConvert.SerializeObject(new DownloadEinstellungenRequest { NutzerID = Schueler.Instance.Kennwort }), Encoding.UTF8, "application/json");
                    var response = await client.PostAsync("/api/Syn/v3/DownloadEinstellungen", jsonRequest);
                    var resp = JsonConvert.DeserializeObject<SynAntwort>(response.Content.ReadAsStringAsync().Result);

                    if (!string.IsNullOrEmpty(resp.Status) && resp.Status.ToLower().Equals("ok"))
                    {
                        var erg = resp.Einstellungen;

                        int serverVersion = erg.KatalogVersion;
                        int maxVersion = await DBController.GetMaxVersion();

                        // Guard against a catalogue the app does not have: example server version
                        // 19 with a local maximum of 18 returns "Versionsfehler" before anything
                        // in Schueler.Instance is changed.
                        if (serverVersion > maxVersion)
                        {
                            return new SyncResult { Status = "Versionsfehler", Title = "Versionsfehler1", Nachricht = "Versionsfehler2" };
                        }

                        // These values are copied on every successful download, independent of the
                        // revision check below.
                        Schueler.Instance.MaxAllowedPruefungen = erg.MaxPruefungen;
                        Schueler.Instance.AbgegebenePruefungen = erg.PruefungsCount;
                        Schueler.Instance.VersionId = erg.KatalogVersion;
                        Schueler.Instance.Schwellwert = erg.PruefungSchwellwert;
                        Schueler.Instance.PruefungInProzent = erg.PruefungInProzentDarstellen;
                        Schueler.Instance.Fahrschule = erg.Fahrschulname;
                        Schueler.Instance.Fahrschulcode = erg.Fahrschulcode;
                        Schueler.Instance.LernkarteiAktiv = erg.LernkarteiAktiv;
                        Schueler.Instance.LizenzRegistriertAm = resp.Einstellungen.RegistrierDatum;
                        Schueler.Instance.LizenzGueltigBis = erg.AblaufDatum;
                        Schueler.Instance.Vergessenskurve = erg.Vergessenskurve;
                        // Versions below 17 always use topic catalogue 1; from 17 on the server's
                        // catalogue id is taken only while none is stored (0), so a locally chosen
                        // catalogue is kept. Example: VersionId 17, stored 0, server 3 gives 3;
                        // stored 2 keeps 2.
                        if (Schueler.Instance.VersionId < 17)
                            Schueler.Instance.ThemenKatalogId = 1;
                        else if (Schueler.Instance.ThemenKatalogId == 0)
                            Schueler.Instance.ThemenKatalogId = erg.ThemaKatalogId;
                        Schueler.Instance.EinblendungAktiv = erg.EinblendungAktiv;
                        // Saved once before the revision check so the fields above persist even
                        // when the revision-dependent part is skipped.
                        await DBController.UpdateSchueler(Schueler.Instance);

                        // Server revision wins only when strictly greater; with equal revisions
                        // the local language and classes are kept. After RegisterDevice the local
                        // revision is -1, so any server revision from 0 upwards is taken.
                        if (erg.Revision > Schueler.Instance.Revision)
                        {
                            Schueler.Instance.Revision = erg.Revision;
                            Schueler.Instance.Sprache = erg.Sprache;
                            await DBController.UpdateSchueler(Schueler.Instance);

                            // ErstErwerb true maps to Modus 0 and false to Modus 1, the reverse of
                            // the mapping PutEinstellungen uploads.
                            if (erg.ErstErwerb)
                                Schueler.Instance.Modus = 0;
                            else
                                Schueler.Instance.Modus = 1;

                            Schueler.Instance.Lizenz = erg.Lizenz;

                            // All local classes are first cleared, then each class name sent by
                            // the server is looked up by exact Name and selected, so the local
                            // selection ends up exactly as the server's list.
                            var local_klassen = await DBController.GetSelectedClasses();
                            foreach (var klasse in local_klassen)
                            {
                                klasse.IsSelected = 0;
                            }

                            foreach (var klasse in erg.Klassen)
                            {
                                local_klassen.Find(k => k.Name == klasse).IsSelected = 1;
                            }

                            await DBController.UpdateSelectedClasses(local_klassen, Schueler.Instance.ID);
                        }

                        // Saved again because Modus and Lizenz were set after the previous save
                        // inside the revision block.
                        await DBController.UpdateSchueler(Schueler.Instance);
                        await DBController.UpdateThemenTabelle();
                        return new SyncResult { Status = "OK", Title = "Settings geladen" };
                    }
                    else if (!string.IsNullOrEmpty(resp.Status) && resp.Status.Equals("Unauthorized"))
                    {
                        return new SyncResult { Status = "Ungültige Zugangsdaten", Title = "UngueltigerZugang1", Nachricht = "UngueltigerZugang2" };
                    }
                    else if (!string.IsNullOrEmpty(resp.Status) && resp.Status.Equals("Lizenz abgelaufen"))
                    {
                        return new SyncResult { Status = "Ungültige Lizenzdaten", Title = "ZugangAbgelaufen1", Nachricht = "ZugangAbgelaufen2" };
                    }

                    return new SyncResult { Status = "Fehler", Title = "FehlerDatenverbindung", Nachricht = resp.Nachricht };
                }
            }
            catch
            {
                return new SyncResult { Status = "Fehler", Title = "FehlerDatenverbindung", Nachricht = "tryLater" };
            }
        }

        /// <summary>
        /// Uploads the local settings: revision, language, mode, topic catalogue and the selected
        /// classes except "Grundstoff". A conflict whose server contents equal what was uploaded
        /// counts as success and takes over the server revision; a real conflict returns "Konflikt"
        /// with the server's settings for SyncSettings to show.
        /// </summary>
        private static async Task<SyncResult> PutEinstellungen(int ForceRevisionNr)
        {
            if (!CrossConnectivity.Current.IsConnected)
            {
                return new SyncResult
                {
                    Status = "Fehler",
                    Title = "noInternet1",
                    Nachricht = "noInternet2"
                };
            }

            var ToUpload = new ServiceModel.Hilfsklassen.Einstellungen();

            // -1 means no forced revision; any other value overwrites the stored revision before
            // it is uploaded, which SyncSettings uses after the user chose the device's settings.
            if (ForceRevisionNr > -1)
            {
                Schueler.Instance.Revision = ForceRevisionNr;
            }

            ToUpload.Revision = Schueler.Instance.Revision;
            ToUpload.Sprache = Schueler.Instance.Sprache;
            ToUpload.Klassen = new List<string>();
            // Modus 0 becomes ErstErwerb true and every other Modus value false.
            ToUpload.ErstErwerb = Schueler.Instance.Modus == 0 ? true : false;
            ToUpload.ThemaKatalogId = Schueler.Instance.ThemenKatalogId;

            var klassen = await DBController.GetSelectedClasses();

            foreach (var klasse in klassen)
            {
                // "Grundstoff" is never uploaded even when selected, so the server's class list
                // never contains it from this path.
                if (klasse.IsSelected == 1 && !klasse.Name.Equals("Grundstoff"))
                {
                    ToUpload.Klassen.Add(klasse.Name);
                }
            }

            try
            {
                using (var client = GetClient(ServerUrl))
                {
                    var jsonRequest = GetGzipContent(JsonConvert.SerializeObject(new UploadEinstellungenRequest { NutzerID = Schueler.Instance.Kennwort, Einstellungen = ToUpload }));
                    var response = await client.PostAsync("/api/Syn/v3/UploadEinstellungen", jsonRequest);
                    var resp = JsonConvert.DeserializeObject<SynAntwort>(response.Content.ReadAsStringAsync().Result);

                    var erg = resp.Einstellungen;

                    // On success the server's revision replaces the local one, so the next upload
                    // is made against the revision the server now holds.
                    if (!string.IsNullOrEmpty(resp.Status) && resp.Status.ToLower().Equals("ok"))
                    {
                        Schueler.Instance.Revision = erg.Revision;
                        await DBController.UpdateSchueler(Schueler.Instance);

                        return new SyncResult { Status = "OK", Title = "SavedSettings" };
                    }
                    else if (!string.IsNullOrEmpty(resp.Status) && resp.Status.Equals("Unauthorized"))
                    {
                        return new SyncResult { Status = "Ungültige Zugangsdaten", Title = "UngueltigerZugang1", Nachricht = "UngueltigerZugang2" };
                    }
                    else if (!string.IsNullOrEmpty(resp.Status) && resp.Status.Equals("Lizenz abgelaufen"))
                    {
                        return new SyncResult { Status = "Ungültige Lizenzdaten", Title = "ZugangAbgelaufen1", Nachricht = "ZugangAbgelaufen2" };
                    }
                    else if (!string.IsNullOrEmpty(resp.Status) && resp.Status.Equals("Konflikt"))
                    {
                        // Treats the conflict as resolved when language, mode and the class set
                        // match. Example: uploaded ["B","A1"] and server ["A1","B"] have equal
                        // counts and an empty Except, so the server revision is adopted and "OK"
                        // returned; ["B"] against ["B","BE"] differs in count and stays a
                        // conflict.
                        if (ToUpload.Sprache.Equals(erg.Sprache) && ToUpload.ErstErwerb == erg.ErstErwerb && ToUpload.Klassen.Count == erg.Klassen.Count && !ToUpload.Klassen.Except(erg.Klassen).Any())
                        {
                            Schueler.Instance.Revision = erg.Revision;
                            await DBController.UpdateSchueler(Schueler.Instance);
                            return new SyncResult { Status = "OK", Title = "SavedSettings" };
                        }

                        // Only these fields are copied into the returned Einstellungen;
                        // SyncSettings reads Sprache, ErstErwerb, Klassen and Revision from it.
                        return new SyncResult
                        {
                            Status = "Konflikt",
                            Title = "ChooseConfig",
                            Nachricht = "ServerOrMobil",
                            Einstellungen = new Einstellungen
                            {
                                ErstErwerb = erg.ErstErwerb,
                                Revision = erg.Revision,
                                Sprache = erg.Sprache,
                                PruefungSchwellwert = erg.PruefungSchwellwert,
                                Lizenz = erg.Lizenz,
                                Klassen = erg.Klassen,
                                KatalogVersion = erg.KatalogVersion
                            }
                        };
                    }
                }
            }
            catch
            {
                return new SyncResult { Status = "Fehler", Title = "FehlerDatenverbindung", Nachricht = "tryLater" };
            }

            // Reached when the server answered with a Status that none of the branches above
            // handled.
            return new SyncResult
            {
                Status = "Fehler",
                Title = "FehlerDatenverbindung",
                Nachricht = "tryLater"
            };
        }

        /// <summary>
        /// Uploads the question markings that the database reports as pending. Nothing is sent when
        /// the list is empty, and on "OK" the same list is passed back to the database so exactly
        /// the uploaded markings are recorded as synced.
        /// </summary>
        private static async Task<SyncResult> UploadAllMarkedFragen()
        {
            if (!CrossConnectivity.Current.IsConnected)
            {
                return new SyncResult
                {
                    Status = "Fehler",
                    Title = "noInternet1",
                    Nachricht = "noInternet2"
                };
            }

            List<FrageStatusMenge> LatestFragenMarkierungen = await DBController.GetMarkierteFragenForSync();

            List<MarkierteFrage> markierteFragenList = new List<MarkierteFrage>();
            foreach (FrageStatusMenge fsm in LatestFragenMarkierungen)
            {
                // Each pending entry becomes a MarkierteFrage with its question number, the date
                // the marking changed and a boolean built from istMarkiert == 1.
                markierteFragenList.Add(new MarkierteFrage
                {
                    FrageNr = fsm.DegenerNr,
                    Datum = fsm.MarkiertChangedDatum,
                    IstMarkiert = fsm.istMarkiert == 1
                });
            }

            // Without pending markings the method goes straight to the "OK" result below without
            // creating a client.
            if (markierteFragenList.Count > 0)
            {
                try
                {
                    using (var client = GetClient(ServerUrl))
                    {
                        var jsonRequest = GetGzipContent(JsonConvert.SerializeObject(new PostMarkierteFrageRequest { NutzerId = Schueler.Instance.Kennwort, MarkierteFragen = markierteFragenList }));
                        var response = await client.PostAsync("/api/Syn/PostMarkierteFrage", jsonRequest);
                        var resp = JsonConvert.DeserializeObject<SynAntwort>(response.Content.ReadAsStringAsync().Result);


                        if (!string.IsNullOrEmpty(resp.Status) && resp.Status.Equals("OK"))
                        {
                            // Only success writes back; every other status returns before the
                            // local markings are touched, so they are offered again on the next
                            // sync.
                            await DBController.UpdateMarkierteFragen(markierteFragenList);
                        }
                        else if (!string.IsNullOrEmpty(resp.Status) && resp.Status.Equals("Unauthorized"))
                        {
                            return new SyncResult { Status = "Ungültige Zugangsdaten", Title = "UngueltigerZugang1", Nachricht = "UngueltigerZugang2" };
                        }
                        else if (!string.IsNullOrEmpty(resp.Status) && resp.Status.Equals("Lizenz abgelaufen"))
                        {
                            return new SyncResult { Status = "Ungültige Lizenzdaten", Title = "ZugangAbgelaufen1", Nachricht = "ZugangAbgelaufen2" };
                        }
                        else
                        {
                            return new SyncResult { Status = "Fehler", Title = "FehlerDatenverbindung", Nachricht = resp.Nachricht };
                        }
                    }
                }
                catch
                {
                    return new SyncResult { Status = "Fehler", Title = "FehlerDatenverbindung", Nachricht = "tryLater" };
                }
            }

            return new SyncResult
            {
                Status = "OK",
                Title = "AnswersSynced"
            };
        }

        /// <summary>
        /// Uploads all answers that the database reports as unsynced, gzip-compressed, and on "OK"
        /// hands the same Antworten objects to UpdateSyncedAntworten. Any non-OK reply leaves the
        /// local answers untouched so they are sent again next time.
        /// </summary>
        private static async Task<SyncResult> UploadAllAntworten()
        {
            if (!CrossConnectivity.Current.IsConnected)
            {
                return new SyncResult
                {
                    Status = "Fehler",
                    Title = "noInternet1",
                    Nachricht = "noInternet2"
                };
            }

            var AntwortenList = await DBController.GetAllAntwortenForSync();

            var alleAntworten = new List<BasisAntwort>();

            foreach (Antworten a in AntwortenList)
            {
                // Integer flags stored as 1/0 become booleans through == 1 and the question number
                // is sent as a string; two positional arguments are always null.
                alleAntworten.Add(new BasisAntwort(
                    null,
                    a.Datum,
                    a.DegenerNr.ToString(),
                    a.IstRichtig == 1,
                    a.Antwort1 == 1,
                    a.Antwort2 == 1,
                    a.Antwort3 == 1,
                    a.AntwortWert1,
                    a.AntwortWert2,
                    null,
                    a.Klasse));
            }

            // An empty answer list returns "OK" without any request, so SyncNow continues even on
            // a device with nothing to send.
            if (alleAntworten.Count > 0)
            {
                try
                {
                    using (var client = GetClient(ServerUrl))
                    {
                        var jsonRequest = GetGzipContent(JsonConvert.SerializeObject(new UploadAllAntwortenRequest
                        {
                            NutzerID = Schueler.Instance.Kennwort,
                            Antworten = alleAntworten
                        }));
                        var response = await client.PostAsync("/api/Syn/v3/UploadAllAntworten", jsonRequest);
                        var resp = JsonConvert.DeserializeObject<SynAntwort>(response.Content.ReadAsStringAsync().Result);

                        if (!string.IsNullOrEmpty(resp.Status) && resp.Status.Equals("OK"))
                        {
                            // The list loaded at the start is what gets marked, so answers written
                            // while the request was in flight stay unsynced for the next run.
                            await DBController.UpdateSyncedAntworten(AntwortenList);
                        }
                        else if (!string.IsNullOrEmpty(resp.Status) && resp.Status.Equals("Unauthorized"))
                        {
                            return new SyncResult { Status = "Ungültige Zugangsdaten", Title = "UngueltigerZugang1", Nachricht = "UngueltigerZugang2" };
                        }
                        else if (!string.IsNullOrEmpty(resp.Status) && resp.Status.Equals("Lizenz abgelaufen"))
                        {
                            return new SyncResult { Status = "Ungültige Lizenzdaten", Title = "ZugangAbgelaufen1", Nachricht = "ZugangAbgelaufen2" };
                        }
                        else
                        {
                            return new SyncResult { Status = "Fehler", Title = "FehlerDatenverbindung", Nachricht = resp.Nachricht };
                        }
                    }
                }
                catch
                {
                    return new SyncResult { Status = "Fehler", Title = "FehlerDatenverbindung", Nachricht = "tryLater" };
                }
            }

            return new SyncResult
            {
                Status = "OK",
                Title = "AnswersSynced"
            };
        }

        /// <summary>
        /// Downloads the server's list of hardest questions and stores it through
        /// InsertSchwierigsteFragen. The insert happens before the status check, so it runs with
        /// whatever SchwersteFragen the reply carries even when Status is not "OK".
        /// </summary>
        private static async Task<SyncResult> DownloadSchwierigsteFragen()
        {
            if (!CrossConnectivity.Current.IsConnected)
            {
                return new SyncResult
                {
                    Status = "Fehler",
                    Title = "noInternet1",
                    Nachricht = "noInternet2"
                };
            }

            try
            {
                using (var client = GetClient(ServerUrl))
                {
                    // Uses the same request type as DownloadFrageStatus; only the endpoint
                    // differs.
                    var jsonRequest = new StringContent(JsonConvert.SerializeObject(new DownloadFrageStatusRequest { NutzerID = Schueler.Instance.Kennwort }), Encoding.UTF8, "application/json");
                    var response = await client.PostAsync("/api/Syn/v3/DownloadSchwersteFragen", jsonRequest);
                    var resp = JsonConvert.DeserializeObject<SyncRequestAnswer>(response.Content.ReadAsStringAsync().Result);

                    await DBController.InsertSchwierigsteFragen(resp.SchwersteFragen);

                    if (!string.IsNullOrEmpty(resp.Status) && resp.Status.Equals("OK"))
                    {
                        return new SyncResult { Status = "OK", Title = "AnswersSynced" };
                    }
                    else if (!string.IsNullOrEmpty(resp.Status) && resp.Status.Equals("Unauthorized"))
                    {
                        return new SyncResult { Status = "Ungültige Zugangsdaten", Title = "UngueltigerZugang1", Nachricht = "UngueltigerZugang2" };
                    }
                    else if (!string.IsNullOrEmpty(resp.Status) && resp.Status.Equals("Lizenz abgelaufen"))
                    {
                        return new SyncResult { Status = "Ungültige Lizenzdaten", Title = "ZugangAbgelaufen1", Nachricht = "ZugangAbgelaufen2" };
                    }

                    return new SyncResult { Status = "Fehler", Title = "FehlerDatenverbindung", Nachricht = resp.Nachricht };
                }
            }
            catch (Exception)
            {
                return new SyncResult { Status = "Fehler", Title = "FehlerDatenverbindung", Nachricht = "tryLater" };
            }
        }

        /// <summary>
        /// Downloads the server's per-question status and, only on "OK", merges it into the local
        /// question status table.
        /// </summary>
        private static async Task<SyncResult> DownloadFrageStatus()
        {
            if (!CrossConnectivity.Current.IsConnected)
            {
                return new SyncResult
                {
                    Status = "Fehler",
                    Title = "noInternet1",
                    Nachricht = "noInternet2"
                };
            }

            try
            {
                using (var client = GetClient(ServerUrl))
                {
                    var jsonRequest = new StringContent(JsonConvert.SerializeObject(new DownloadFrageStatusRequest { NutzerID = Schueler.Instance.Kennwort }), Encoding.UTF8, "application/json");
                    var response = await client.PostAsync("/api/Syn/v3/DownloadFrageStatus", jsonRequest);
                    var resp = JsonConvert.DeserializeObject<SyncRequestAnswer>(response.Content.ReadAsStringAsync().Result);

                    if (!string.IsNullOrEmpty(resp.Status) && resp.Status.Equals("OK"))
                    {
                        await DBController.UpdateFrageStatusMengeFromSync(resp.FrageStatus);
                        return new SyncResult { Status = "OK", Title = "AnswersSynced" };
                    }
                    else if (!string.IsNullOrEmpty(resp.Status) && resp.Status.Equals("Unauthorized"))
                    {
                        return new SyncResult { Status = "Ungültige Zugangsdaten", Title = "UngueltigerZugang1", Nachricht = "UngueltigerZugang2" };
                    }
                    else if (!string.IsNullOrEmpty(resp.Status) && resp.Status.Equals("Lizenz abgelaufen"))
                    {
                        return new SyncResult { Status = "Ungültige Lizenzdaten", Title = "ZugangAbgelaufen1", Nachricht = "ZugangAbgelaufen2" };
                    }

                    return new SyncResult { Status = "Fehler", Title = "FehlerDatenverbindung", Nachricht = resp.Nachricht };
                }
            }
            catch
            {
                return new SyncResult { Status = "Fehler", Title = "FehlerDatenverbindung", Nachricht = "tryLater" };
            }
        }

        /// <summary>
        /// Downloads the form results held by the server and inserts them locally on "OK"; SyncNow
        /// calls it right after UploadBogen so the forms just sent are included in the download.
        /// </summary>
        private static async Task<SyncResult> DownloadBogenStatus()
        {
            if (!CrossConnectivity.Current.IsConnected)
            {
                return new SyncResult
                {
                    Status = "Fehler",
                    Title = "noInternet1",
                    Nachricht = "noInternet2"
                };
            }

            try
            {
                using (var client = GetClient(ServerUrl))
                {
                    var jsonRequest = new StringContent(JsonConvert.SerializeObject(new DownloadFrageStatusRequest { NutzerID = Schueler.Instance.Kennwort }), Encoding.UTF8, "application/json");
                    var response = await client.PostAsync("/api/Syn/v3/DownloadBogenPruefungen", jsonRequest);
                    var resp = JsonConvert.DeserializeObject<SyncRequestAnswer>(response.Content.ReadAsStringAsync().Result);

                    if (!string.IsNullOrEmpty(resp.Status) && resp.Status.Equals("OK"))
                    {
                        await DBController.InsertBogenFromSync(resp.BogenPruefungen);
                        return new SyncResult { Status = "OK", Title = "AnswersSynced" };
                    }
                    else if (!string.IsNullOrEmpty(resp.Status) && resp.Status.Equals("Unauthorized"))
                    {
                        return new SyncResult { Status = "Ungültige Zugangsdaten", Title = "UngueltigerZugang1", Nachricht = "UngueltigerZugang2" };
                    }
                    else if (!string.IsNullOrEmpty(resp.Status) && resp.Status.Equals("Lizenz abgelaufen"))
                    {
                        return new SyncResult { Status = "Ungültige Lizenzdaten", Title = "ZugangAbgelaufen1", Nachricht = "ZugangAbgelaufen2" };
                    }

                    return new SyncResult { Status = "Fehler", Title = "FehlerDatenverbindung", Nachricht = resp.Nachricht };
                }
            }
            catch (Exception)
            {
                return new SyncResult { Status = "Fehler", Title = "FehlerDatenverbindung", Nachricht = "tryLater" };
            }
        }

        /// <summary>
        /// Uploads the unsynced form results built by GetBogenFromDB. An empty list returns "OK"
        /// without a request; on "OK" the same list is passed to UpdateSyncedBogen.
        /// </summary>
        private static async Task<SyncResult> UploadBogen()
        {
            if (!CrossConnectivity.Current.IsConnected)
            {
                return new SyncResult
                {
                    Status = "Fehler",
                    Title = "noInternet1",
                    Nachricht = "noInternet2"
                };
            }

            // The list is built before connecting, so a database error here is thrown out of this
            // method instead of being turned into "tryLater".
            List<BasisBogenPruefung> basisBogen = await GetBogenFromDB();

            if (basisBogen.Count > 0)
            {
                try
                {
                    using (var client = GetClient(ServerUrl))
                    {
                        var jsonRequest = GetGzipContent(JsonConvert.SerializeObject(new UploadBogenPruefungenRequest { NutzerID = Schueler.Instance.Kennwort, Pruefungen = basisBogen }));
                        var response = await client.PostAsync("/api/Syn/v3/UploadBogenPruefungen", jsonRequest);
                        var resp = JsonConvert.DeserializeObject<SynAntwort>(response.Content.ReadAsStringAsync().Result);

                        if (!string.IsNullOrEmpty(resp.Status) && resp.Status.Equals("OK"))
                        {
                            await DBController.UpdateSyncedBogen(basisBogen);
                        }
                        else if (!string.IsNullOrEmpty(resp.Status) && resp.Status.Equals("Unauthorized"))
                        {
                            return new SyncResult { Status = "Ungültige Zugangsdaten", Title = "UngueltigerZugang1", Nachricht = "UngueltigerZugang2" };
                        }
                        else if (!string.IsNullOrEmpty(resp.Status) && resp.Status.Equals("Lizenz abgelaufen"))
                        {
                            return new SyncResult { Status = "Ungültige Lizenzdaten", Title = "ZugangAbgelaufen1", Nachricht = "ZugangAbgelaufen2" };
                        }
                        else
                        {
                            return new SyncResult { Status = "Fehler", Title = "FehlerDatenverbindung", Nachricht = resp.Nachricht };
                        }
                    }
                }
                catch
                {
                    return new SyncResult { Status = "Fehler", Title = "FehlerDatenverbindung", Nachricht = "tryLater" };
                }
            }

            return new SyncResult
            {
                Status = "OK",
                Title = "ExamsSynced"
            };
        }

        /// <summary>
        /// Converts the unsynced form rows from the database into the transfer type one by one; the
        /// order of the database result is kept.
        /// </summary>
        private static async Task<List<BasisBogenPruefung>> GetBogenFromDB()
        {
            List<BasisBogenPruefung> Bogen = new List<BasisBogenPruefung>();

            foreach (var b in await DBController.GetAllBogenForSync())
            {
                // Status is nullable on the row; GetValueOrDefault sends the type's default value
                // when it is unset.
                BasisBogenPruefung Pruefung = new BasisBogenPruefung
                {
                    BogenNr = b.Nummer,
                    Bestanden = b.Status.GetValueOrDefault(),
                    Datum = b.Datum,
                    AntwortenString = b.Antworten,
                    KlasseId = b.Fahrerlaubnisklasse_ID,
                    VersionId = b.Version_ID,
                    Ersterwerb = b.Ersterwerb
                };
                Bogen.Add(Pruefung);
            }

            return Bogen;
        }

        /// <summary>
        /// Uploads the unsynced exam simulations built by GetPruefungenFromDB, same rules as
        /// UploadBogen: empty list means "OK" without a request, and only an "OK" reply marks the
        /// list as synced.
        /// </summary>
        private static async Task<SyncResult> UploadPruefungen()
        {
            if (!CrossConnectivity.Current.IsConnected)
            {
                return new SyncResult
                {
                    Status = "Fehler",
                    Title = "noInternet1",
                    Nachricht = "noInternet2"
                };
            }

            List<BasisPruefung> basisPruefungen = await GetPruefungenFromDB();

            if (basisPruefungen.Count > 0)
            {
                try
                {
                    using (var client = GetClient(ServerUrl))
                    {
                        var jsonRequest = GetGzipContent(JsonConvert.SerializeObject(new UploadPruefungenRequest { NutzerID = Schueler.Instance.Kennwort, Pruefungen = basisPruefungen }));
                        var response = await client.PostAsync("/api/Syn/v3/UploadPruefungen", jsonRequest);
                        var resp = JsonConvert.DeserializeObject<SynAntwort>(response.Content.ReadAsStringAsync().Result);

                        if (!string.IsNullOrEmpty(resp.Status) && resp.Status.Equals("OK"))
                        {
                            await DBController.UpdateSyncedPruefungen(basisPruefungen);
                        }
                        else if (!string.IsNullOrEmpty(resp.Status) && resp.Status.Equals("Unauthorized"))
                        {
                            return new SyncResult { Status = "Ungültige Zugangsdaten", Title = "UngueltigerZugang1", Nachricht = "UngueltigerZugang2" };
                        }
                        else if (!string.IsNullOrEmpty(resp.Status) && resp.Status.Equals("Lizenz abgelaufen"))
                        {
                            return new SyncResult { Status = "Ungültige Lizenzdaten", Title = "ZugangAbgelaufen1", Nachricht = "ZugangAbgelaufen2" };
                        }
                        else
                        {
                            return new SyncResult { Status = "Fehler", Title = "FehlerDatenverbindung", Nachricht = resp.Nachricht };
                        }
                    }
                }
                catch
                {
                    return new SyncResult { Status = "Fehler", Title = "FehlerDatenverbindung", Nachricht = "tryLater" };
                }
            }

            return new SyncResult
            {
                Status = "OK",
                Title = "ExamsSynced"
            };
        }

        /// <summary>
        /// Builds the exam transfer objects and loads the classes of each simulation with a
        /// separate awaited query, so the number of queries grows with the number of unsynced
        /// exams.
        /// </summary>
        private static async Task<List<BasisPruefung>> GetPruefungenFromDB()
        {
            List<BasisPruefung> Pruefungen = new List<BasisPruefung>();

            foreach (var sim in await DBController.GetAllPruefungenForSync())
            {
                // The local ID is cast to int for the transfer object; an ID beyond the int range
                // would wrap to a different number.
                BasisPruefung Pruefung = new BasisPruefung
                {
                    ID = (int)sim.ID,
                    Bestanden = sim.Bestanden,
                    Datum = sim.Datum,
                    AntwortenString = sim.Antworten,
                    Klassen = await DBController.GetKlassenFuerPruefungsimulation(sim.ID),
                    VersionId = sim.VersionID,
                    Vorpruefung = sim.Vorpruefung
                };
                Pruefungen.Add(Pruefung);
            }

            return Pruefungen;
        }

        /// <summary>
        /// Replaces the locally stored synced exams with the server's list on "OK": first
        /// DeleteSyncedPruefungen, then InsertLastTenPruefungenFromSync with the exams in the
        /// reply.
        /// </summary>
        private static async Task<SyncResult> DownloadLastTenPruefung()
        {
            if (!CrossConnectivity.Current.IsConnected)
            {
                return new SyncResult
                {
                    Status = "Fehler",
                    Title = "noInternet1",
                    Nachricht = "noInternet2"
                };
            }

            try
            {
                using (var client = GetClient(ServerUrl))
                {
                    var jsonRequest = new StringContent(JsonConvert.SerializeObject(new DownloadLastTenPruefungenRequest { NutzerID = Schueler.Instance.Kennwort }), Encoding.UTF8, "application/json");
                    var response = await client.PostAsync("/api/Syn/v3/DownloadLastTenPruefungen", jsonRequest);
                    var resp = JsonConvert.DeserializeObject<SyncRequestAnswer>(response.Content.ReadAsStringAsync().Result);

                    if (!string.IsNullOrEmpty(resp.Status) && resp.Status.Equals("OK"))
                    {
                        // Delete before insert; the other order would remove the exams that were
                        // just inserted if they count as synced.
                        await DBController.DeleteSyncedPruefungen();
                        await DBController.InsertLastTenPruefungenFromSync(resp.Pruefungen);

                        return new SyncResult { Status = "OK", Title = "ExamsSynced" };
                    }
                    else if (!string.IsNullOrEmpty(resp.Status) && resp.Status.Equals("Unauthorized"))
                    {
                        return new SyncResult { Status = "Ungültige Zugangsdaten", Title = "UngueltigerZugang1", Nachricht = "UngueltigerZugang2" };
                    }
                    else if (!string.IsNullOrEmpty(resp.Status) && resp.Status.Equals("Lizenz abgelaufen"))
                    {
                        return new SyncResult { Status = "Ungültige Lizenzdaten", Title = "ZugangAbgelaufen1", Nachricht = "ZugangAbgelaufen2" };
                    }

                    return new SyncResult { Status = "Fehler", Title = "FehlerDatenverbindung", Nachricht = resp.Nachricht };
                }
            }
            catch (Exception)
            {
                return new SyncResult { Status = "Fehler", Title = "FehlerDatenverbindung", Nachricht = "tryLater" };
            }
        }

        /// <summary>
        /// Downloads the e-teacher video data and stores it. As in DownloadSchwierigsteFragen the
        /// insert runs before Status is checked.
        /// </summary>
        private static async Task<SyncResult> DownloadETeacherDaten()
        {
            if (!CrossConnectivity.Current.IsConnected)
            {
                return new SyncResult
                {
                    Status = "Fehler",
                    Title = "noInternet1",
                    Nachricht = "noInternet2"
                };
            }

            try
            {
                using (var client = GetClient(ServerUrl))
                {
                    var jsonRequest = new StringContent(JsonConvert.SerializeObject(new DownloadETeacherDatenRequest { NutzerID = Schueler.Instance.Kennwort }), Encoding.UTF8, "application/json");
                    var response = await client.PostAsync("/api/Syn/v3/DownloadETeacherDaten", jsonRequest);
                    var resp = JsonConvert.DeserializeObject<SyncRequestAnswer>(response.Content.ReadAsStringAsync().Result);

                    await DBController.InsertETeacherVideos(resp.ETeacherVideos);

                    if (!string.IsNullOrEmpty(resp.Status) && resp.Status.Equals("OK"))
                    {
                        return new SyncResult { Status = "OK", Title = "UnterrichteSynced" };
                    }
                    else if (!string.IsNullOrEmpty(resp.Status) && resp.Status.Equals("Unauthorized"))
                    {
                        return new SyncResult { Status = "Ungültige Zugangsdaten", Title = "UngueltigerZugang1", Nachricht = "UngueltigerZugang2" };
                    }
                    else if (!string.IsNullOrEmpty(resp.Status) && resp.Status.Equals("Lizenz abgelaufen"))
                    {
                        return new SyncResult { Status = "Ungültige Lizenzdaten", Title = "ZugangAbgelaufen1", Nachricht = "ZugangAbgelaufen2" };
                    }

                    return new SyncResult { Status = "Fehler", Title = "FehlerDatenverbindung", Nachricht = resp.Nachricht };
                }
            }
            catch (Exception)
            {
                return new SyncResult { Status = "Fehler", Title = "FehlerDatenverbindung", Nachricht = "tryLater" };
            }
        }

        /// <summary>
        /// Uploads the locally recorded e-teacher video participations when there are any. An "OK"
        /// reply changes nothing locally; other statuses return the usual error results.
        /// </summary>
        private static async Task<SyncResult> UploadETeacherVideoTeolnahmen()
        {
            if (!CrossConnectivity.Current.IsConnected)
            {
                return new SyncResult
                {
                    Status = "Fehler",
                    Title = "noInternet1",
                    Nachricht = "noInternet2"
                };
            }

            List<ETeacherVideoTeilnahme> teilnahmen = await DBController.GetETeacherVideoTeilnahmen();

            if (teilnahmen.Count > 0)
            {
                try
                {
                    using (var client = GetClient(ServerUrl))
                    {
                        var jsonRequest = GetGzipContent(JsonConvert.SerializeObject(new UploadETeacherVideoTeilnahmenRequestRequest { NutzerID = Schueler.Instance.Kennwort, Unterrichte = teilnahmen }));
                        var response = await client.PostAsync("/api/Syn/v3/UploadETeacherVideoTeilnahmen", jsonRequest);
                        var resp = JsonConvert.DeserializeObject<SynAntwort>(response.Content.ReadAsStringAsync().Result);

                        // The empty OK block lets success fall through to the final "OK" result
                        // below.
                        if (!string.IsNullOrEmpty(resp.Status) && resp.Status.Equals("OK"))
                        {
                        }
                        else if (!string.IsNullOrEmpty(resp.Status) && resp.Status.Equals("Unauthorized"))
                        {
                            return new SyncResult { Status = "Ungültige Zugangsdaten", Title = "UngueltigerZugang1", Nachricht = "UngueltigerZugang2" };
                        }
                        else if (!string.IsNullOrEmpty(resp.Status) && resp.Status.Equals("Lizenz abgelaufen"))
                        {
                            return new SyncResult { Status = "Ungültige Lizenzdaten", Title = "ZugangAbgelaufen1", Nachricht = "ZugangAbgelaufen2" };
                        }
                        else
                        {
                            return new SyncResult { Status = "Fehler", Title = "FehlerDatenverbindung", Nachricht = resp.Nachricht };
                        }
                    }
                }
                catch
                {
                    return new SyncResult { Status = "Fehler", Title = "FehlerDatenverbindung", Nachricht = "tryLater" };
                }
            }

            return new SyncResult
            {
                Status = "OK",
                Title = "ExamsSynced"
            };
        }

        #endregion

        #region Schülerregistrierung / Lizenzmanagement

        /// <summary>
        /// Asks the sync server about a licence code (endpoint KennwortAnfrage). Success requires
        /// Status to be exactly "Ok" with a lowercase k, and the server's Nachricht is passed
        /// through in both outcomes.
        /// </summary>
        public static async Task<SyncResult> CheckLizenz(string lizenzcode)
        {
            if (!CrossConnectivity.Current.IsConnected)
            {
                return new SyncResult
                {
                    Status = "Fehler",
                    Title = "noInternet1",
                    Nachricht = "noInternet2"
                };
            }

            try
            {
                using (var client = GetClient(ServerUrl))
                {
                    var jsonRequest = new StringContent(JsonConvert.SerializeObject(new KennwortAnfrageRequest { Lizenzcode = lizenzcode }), Encoding.UTF8, "application/json");
                    var response = await client.PostAsync("/api/Syn/KennwortAnfrage", jsonRequest);
                    var resp = JsonConvert.DeserializeObject<SyncRequestAnswer>(response.Content.ReadAsStringAsync().Result);

                    if (!string.IsNullOrEmpty(resp.Status) && resp.Status.Equals("Ok"))
                    {
                        return new SyncResult { Status = "OK", Nachricht = resp.Nachricht };
                    }

                    return new SyncResult { Status = "Fehler", Title = "LizenzInvalid", Nachricht = resp.Nachricht };
                }
            }
            catch
            {
                return new SyncResult { Status = "Fehler", Title = "FehlerDatenverbindung", Nachricht = "tryLater" };
            }
        }

        /// <summary>
        /// Sets a new password on the server for a licence code. On "Ok" and with an email stored
        /// locally, the stored Kennwort is replaced by the hash that sync requests send as
        /// NutzerID, so later syncs authenticate with the new password.
        /// </summary>
        public static async Task<SyncResult> SetPassword(string lizenzcode, string pw)
        {
            if (!CrossConnectivity.Current.IsConnected)
            {
                return new SyncResult
                {
                    Status = "Fehler",
                    Title = "noInternet1",
                    Nachricht = "noInternet2"
                };
            }

            try
            {
                using (var client = GetClient(ServerUrl))
                {
                    var jsonRequest = new StringContent(JsonConvert.SerializeObject(new KennwortResetRequest { Lizenzcode = lizenzcode, Kennwort = pw }), Encoding.UTF8, "application/json");
                    var response = await client.PostAsync("/api/Syn/KennwortReset", jsonRequest);
                    var resp = JsonConvert.DeserializeObject<SyncRequestAnswer>(response.Content.ReadAsStringAsync().Result);

                    if (!string.IsNullOrEmpty(resp.Status) && resp.Status.Equals("Ok"))
                    {
                        var schueler = Schueler.Instance;

                        if (!string.IsNullOrEmpty(schueler.email))
                        {
                            // The hash input is the lower-cased email, a fixed infix string and
                            // the new password, concatenated without separators; the same formula
                            // must match what the login code stores, or later sync calls are
                            // answered "Unauthorized".
                            var hashstring = DBController.GetMD5Hash(schueler.email.ToLower() + "_SALT_PLACEHOLDER" + pw);
                            schueler.Kennwort = hashstring;
                            await DBController.UpdateSchueler(schueler);
                        }

                        return new SyncResult { Status = "OK", Nachricht = resp.Nachricht };
                    }

                    return new SyncResult { Status = "Fehler", Title = "LizenzInvalid", Nachricht = resp.Nachricht };
                }
            }
            catch
            {
                return new SyncResult { Status = "Fehler", Title = "FehlerDatenverbindung", Nachricht = "tryLater" };
            }
        }

        /// <summary>
        /// Extends the licence with a code, sent in upper case. Unlike the other helpers it throws
        /// SyncronisationException when offline instead of returning a result, so the caller has to
        /// catch it.
        /// </summary>
        public static async Task<SyncResult> RenewLizenz(string lizenzcode)
        {
            if (!CrossConnectivity.Current.IsConnected)
            {
                throw new SyncronisationException(new SyncResult
                {
                    Status = "Fehler",
                    Title = "noInternet1",
                    Nachricht = "noInternet2"
                });
            }

            try
            {
                using (var client = GetClient(ServerUrl))
                {
                    var jsonRequest = new StringContent(JsonConvert.SerializeObject(new LizenzVerlaengernRequest { NutzerID = Schueler.Instance.Kennwort, Code = lizenzcode.ToUpper() }), Encoding.UTF8, "application/json");
                    var response = await client.PostAsync("/api/Syn/LizenzVerlaengern", jsonRequest);
                    var resp = JsonConvert.DeserializeObject<SyncRequestAnswer>(response.Content.ReadAsStringAsync().Result);

                    if (!string.IsNullOrEmpty(resp.Status) && resp.Status.Equals("OK"))
                    {
                        return new SyncResult { Status = "OK", Title = "LizenzRenewed", Nachricht = resp.Nachricht };
                    }
                    else
                    {
                        // Only this exact server message maps to the MaxLizenz keys; any other
                        // failure returns "LizenzInvalid" without a Nachricht.
                        if (resp.Nachricht == "Die maximale Anzahl an Verlängerungen wurde erreicht.")
                        {
                            return new SyncResult { Status = "Fehler", Title = "MaxLizenzTitle", Nachricht = "MaxLizenzMessage" };
                        }

                        return new SyncResult { Status = "Fehler", Title = "LizenzInvalid" };
                    }
                }
            }
            catch
            {
                return new SyncResult { Status = "Fehler", Title = "FehlerDatenverbindung", Nachricht = "tryLater" };
            }
        }

        /// <summary>
        /// Checks a licence code against the registration service. The client first posts fixed
        /// registration credentials to "authenticate", then posts the upper-cased code; a valid
        /// licence returns the driving-school code from the reply in FahrschulCode.
        /// </summary>
        public static async Task<SyncResult> PruefeLizenzcode(string code)
        {
            if (!CrossConnectivity.Current.IsConnected)
            {
                return new SyncResult
                {
                    Status = "Fehler",
                    Title = "noInternet1",
                    Nachricht = "noInternet2"
                };
            }

            try
            {
                using (var client = GetClient(ServerUrlRegisterSchueler))
                {
                    StringContent jsonRequest = new StringContent(JsonConvert.SerializeObject(new CustomAuth() { UserName = "#REGISTER#", Password = "REGISTER_PASSWORD_PLACEHOLDER", RememberMe = true }), Encoding.UTF8, "text/json");
                    // The authenticate response is not inspected; the check relies on the second
                    // request being accepted on the same client and its cookie container.
                    await client.PostAsync("authenticate", jsonRequest);

                    // The registration service requests use the media type "text/json", not
                    // "application/json" as the sync service does.
                    jsonRequest = new StringContent(JsonConvert.SerializeObject(new LizenzPruefenRequest { Lizenzcode = code.ToUpper() }), Encoding.UTF8, "text/json");
                    var response = await client.PostAsync("/Registrieren/LizenzPruefenRequest", jsonRequest);
                    var resp = JsonConvert.DeserializeObject<Lizenzpruefung>(response.Content.ReadAsStringAsync().Result);

                    if (resp.LizenzGueltig)
                    {
                        return new SyncResult { Status = "OK", Title = "LizenzRegistriert1", Nachricht = "LizenzRegistriert2", FahrschulCode = resp.Fahrschulcode };
                    }
                    // Title here is already localized text from the resources rather than a key,
                    // and Nachricht is the service's own message.
                    return new SyncResult { Status = "Fehler", Title = Resx.AppResources.LizenzInvalid, Nachricht = resp.Message };
                }
            }
            catch (Exception ex)
            {
                return new SyncResult { Status = "Fehler", Title = "FehlerDatenverbindung", Nachricht = ex.Message };
            }
        }

        /// <summary>
        /// Creates a learner account on the registration service after the same authenticate step.
        /// The reply body is read as plain text: exactly "Erfolg" means success, and any other body
        /// is returned as the Title with a localized error text as Nachricht.
        /// </summary>
        public static async Task<SyncResult> RegisterSchueler(string email, string vorname, string name, string kennwort, string code, string fahrschulcode)
        {
            if (!CrossConnectivity.Current.IsConnected)
            {
                return new SyncResult
                {
                    Status = "Fehler",
                    Title = "noInternet1",
                    Nachricht = "noInternet2"
                };
            }

            try
            {
                // Email and password are trimmed; names are sent as given, while the licence code
                // and driving-school code are upper-cased in the request.
                email = email.Trim();
                kennwort = kennwort.Trim();

                using (var client = GetClient(ServerUrlRegisterSchueler))
                {
                    StringContent jsonRequest = new StringContent(JsonConvert.SerializeObject(new CustomAuth() { UserName = "#REGISTER#", Password = "REGISTER_PASSWORD_PLACEHOLDER", RememberMe = true }), Encoding.UTF8, "text/json");
                    await client.PostAsync("authenticate", jsonRequest);

                    jsonRequest = new StringContent(JsonConvert.SerializeObject(new RegisterSchuelerRequest { Email = email, Vorname = vorname, Name = name, Kennwort = kennwort, Code = code.ToUpper(), Fahrschulcode = fahrschulcode.ToUpper() }), Encoding.UTF8, "text/json");
                    var response = await client.PostAsync("/api/Schueler/RegisterSchueler", jsonRequest);
                    var schuelerId = response.Content.ReadAsStringAsync().Result;

                    if (schuelerId.Equals("Erfolg"))
                    {
                        return new SyncResult { Status = "OK", Title = "LizenzRegistriert1", Nachricht = "LizenzRegistriert2" };
                    }
                    return new SyncResult { Status = "Fehler", Title = schuelerId, Nachricht = Resx.AppResources.lizenzFehler };
                }
            }
            catch (Exception ex)
            {
                return new SyncResult { Status = "Fehler", Title = "FehlerDatenverbindung", Nachricht = ex.Message };
            }
        }

        #endregion

        #region Fahrschulzuordnung

        /// <summary>
        /// Validates a driving-school code: first locally through CheckFahrschulcode, then by
        /// looking it up on the registration service. The reply body is the school's name unless it
        /// is empty or the exact not-found message.
        /// </summary>
        public static async Task<SyncResult> ValidateFahrschulcode(string fahrschulcode)
        {
            if (!CrossConnectivity.Current.IsConnected)
            {
                return new SyncResult
                {
                    Status = "Fehler",
                    Title = "noInternet1",
                    Nachricht = "noInternet2"
                };
            }

            // The local format check runs first, so a malformed code returns its specific error
            // key without any network request.
            var checkresult = CheckFahrschulcode(fahrschulcode);

            if (!checkresult.Status.Equals("OK"))
            {
                return checkresult;
            }

            try
            {
                using (var client = GetClient(ServerUrlRegisterSchueler))
                {
                    StringContent jsonRequest = new StringContent(JsonConvert.SerializeObject(new CustomAuth() { UserName = "#REGISTER#", Password = "REGISTER_PASSWORD_PLACEHOLDER", RememberMe = true }), Encoding.UTF8, "text/json");
                    await client.PostAsync("authenticate", jsonRequest);

                    jsonRequest = new StringContent(JsonConvert.SerializeObject(new SucheFahrschuleRequest { Fahrschulcode = fahrschulcode.ToUpper() }), Encoding.UTF8, "text/json");
                    var response = await client.PostAsync("/api/schueler/SucheFahrschule", jsonRequest);
                    var fahrschule = response.Content.ReadAsStringAsync().Result;

                    if (!string.IsNullOrEmpty(fahrschule) && !fahrschule.Equals("Fahrschule nicht gefunden"))
                    {
                        return new SyncResult { Status = "OK", Title = "Fahrschulcode überprüft", Fahrschulname = fahrschule };
                    }
                    return new SyncResult { Status = "Fehler", Title = "FSCodeError1", Nachricht = "FSCodeError5" };
                }
            }
            catch
            {
                return new SyncResult { Status = "Fehler", Title = "FehlerDatenverbindung", Nachricht = "tryLater" };
            }
        }

        /// <summary>
        /// Sends an assignment request linking the learner id to a driving-school code. Any
        /// non-empty reply body is taken as the school's name, stored in
        /// Schueler.Instance.Fahrschule and saved.
        /// </summary>
        public static async Task<SyncResult> SchuelerZuordnen(string fahrschulcode, long schuelerid)
        {
            if (!CrossConnectivity.Current.IsConnected)
            {
                return new SyncResult
                {
                    Status = "Fehler",
                    Title = "noInternet1",
                    Nachricht = "noInternet2"
                };
            }

            try
            {
                using (var client = GetClient(ServerUrlRegisterSchueler))
                {
                    StringContent jsonRequest = new StringContent(JsonConvert.SerializeObject(new CustomAuth() { UserName = "#REGISTER#", Password = "REGISTER_PASSWORD_PLACEHOLDER", RememberMe = true }), Encoding.UTF8, "text/json");
                    await client.PostAsync("authenticate", jsonRequest);
                    jsonRequest = new StringContent(JsonConvert.SerializeObject(new SendeAnfrageRequest { Fahrschulcode = fahrschulcode.ToUpper(), SchuelerId = schuelerid }), Encoding.UTF8, "text/json");
                    var response = await client.PostAsync("/api/schueler/SendeAnfrage", jsonRequest);
                    var fahrschule = response.Content.ReadAsStringAsync().Result;

                    if (!string.IsNullOrEmpty(fahrschule))
                    {
                        Schueler.Instance.Fahrschule = fahrschule;
                        await DBController.UpdateSchueler(Schueler.Instance);
                        return new SyncResult { Status = "OK", Title = "Schüler zugeordnet" };
                    }

                    return new SyncResult { Status = "Fehler", Title = "FSCodeError1", Nachricht = "FSCodeError5" };
                }
            }
            catch
            {
                return new SyncResult { Status = "Fehler", Title = "FehlerDatenverbindung", Nachricht = "tryLater" };
            }
        }

        /// <summary>
        /// Checks only the format of a driving-school code, without the network: 6 to 8 characters,
        /// each a digit, a letter a–f or A–F, or x/X. Each failure has its own message key.
        /// Example: "0x1A2B" has 6 allowed characters and passes; "12345" is too short
        /// (FSCodeError2); "1234567Z" fails on the Z (FSCodeError4).
        /// </summary>
        public static SyncResult CheckFahrschulcode(string fahrschulcode)
        {
            // Length is checked before the characters, so an over-long code with bad characters
            // reports FSCodeError3, not FSCodeError4.
            if (fahrschulcode.Length < 6)
            {
                return new SyncResult { Status = "Fehler", Title = "FSCodeError1", Nachricht = "FSCodeError2" };
            }

            if (fahrschulcode.Length > 8)
            {
                return new SyncResult { Status = "Fehler", Title = "FSCodeError1", Nachricht = "FSCodeError3" };
            }

            foreach (var letter in fahrschulcode.ToCharArray())
            {
                if (!((letter >= '0' && letter <= '9') || (letter >= 'a' && letter <= 'f') || (letter >= 'A' && letter <= 'F') || letter == 'x' || letter == 'X'))
                {
                    return new SyncResult { Status = "Fehler", Title = "FSCodeError1", Nachricht = "FSCodeError4" };
                }
            }

            return new SyncResult { Status = "OK" };
        }

        #endregion

        /// <summary>
        /// Fetches the list of downloadable files for the current user from the file-list endpoint;
        /// only an exact "OK" returns the list in Files, and every failure is the generic
        /// "tryLater" result.
        /// </summary>
        public static async Task<SyncResult> GetFileList()
        {
            if (!CrossConnectivity.Current.IsConnected)
            {
                return new SyncResult
                {
                    Status = "Fehler",
                    Title = "noInternet1",
                    Nachricht = "noInternet2"
                };
            }

            try
            {
                using (var client = GetClient(FileListServerUrl))
                {
                    StringContent jsonRequest = new StringContent(JsonConvert.SerializeObject(new FileListRequest { NutzerId = Schueler.Instance.Kennwort }), Encoding.UTF8, "application/json");
                    var response = await client.PostAsync("/api/Download/FileList", jsonRequest);
                    var resp = JsonConvert.DeserializeObject<FileListRequestAnswer>(response.Content.ReadAsStringAsync().Result);
                    if (!string.IsNullOrEmpty(resp.Status) && resp.Status.Equals("OK"))
                    {
                        return new SyncResult { Status = "OK", Files = resp.Files };
                    }

                    return new SyncResult { Status = "Fehler", Title = "FehlerDatenverbindung", Nachricht = "tryLater" };
                }
            }
            catch
            {
                return new SyncResult { Status = "Fehler", Title = "FehlerDatenverbindung", Nachricht = "tryLater" };
            }
        }

        /// <summary>
        /// Switches the learner to another catalogue version and, if the server accepts, runs a
        /// full SyncNow so settings and data match the new catalogue. Nothing happens when offline;
        /// when online the new-catalogue notice is cleared whatever the switch returned.
        /// </summary>
        public static async Task ChangeKatalog(int newkatalognr)
        {
            if (CrossConnectivity.Current.IsConnected)
            {
                // WechselKatalog shows the loading overlay itself; hiding it here, after the call
                // returns, covers its success, error and exception paths alike.
                var res = await WechselKatalog(newkatalognr);
                UserDialogs.Instance.HideLoading();
                if (res.Status.Equals("OK"))
                {
                    await SyncNow(new SyncResult { Status = "OK" });
                }

                Settings.Instance.ShowNewKatalogAvailable = false;
            }
        }

        /// <summary>
        /// Asks the server to move the user to catalogue version newkatalognr and maps its Status
        /// in the usual way; it changes no local data itself, which SyncNow then updates.
        /// </summary>
        private static async Task<SyncResult> WechselKatalog(int newkatalognr)
        {
            if (!CrossConnectivity.Current.IsConnected)
            {
                return new SyncResult
                {
                    Status = "Fehler",
                    Title = "noInternet1",
                    Nachricht = "noInternet2"
                };
            }

            try
            {
                using (var client = GetClient(ServerUrl))
                {
                    // The overlay is shown only after the client is created and is left open on
                    // every exit; ChangeKatalog hides it.
                    UserDialogs.Instance.ShowLoading(Resx.AppResources.CheckKatalog);
                    var jsonRequest = new StringContent(JsonConvert.SerializeObject(new WechselKatalogRequest { NutzerID = Schueler.Instance.Kennwort, VersionNr = newkatalognr }), Encoding.UTF8, "application/json");
                    var response = await client.PostAsync("/api/Syn/WechselKatalog", jsonRequest);
                    var resp = JsonConvert.DeserializeObject<SyncRequestAnswer>(response.Content.ReadAsStringAsync().Result);

                    if (!string.IsNullOrEmpty(resp.Status) && resp.Status.Equals("OK"))
                    {
                        return new SyncResult { Status = "OK", Title = "KatalogChanged" };
                    }
                    else if (!string.IsNullOrEmpty(resp.Status) && resp.Status.Equals("Unauthorized"))
                    {
                        return new SyncResult { Status = "Ungültige Zugangsdaten", Title = "UngueltigerZugang1", Nachricht = "UngueltigerZugang2" };
                    }
                    else if (!string.IsNullOrEmpty(resp.Status) && resp.Status.Equals("Lizenz abgelaufen"))
                    {
                        return new SyncResult { Status = "Ungültige Lizenzdaten", Title = "ZugangAbgelaufen1", Nachricht = "ZugangAbgelaufen2" };
                    }

                    return new SyncResult { Status = "Fehler", Title = "FehlerDatenverbindung", Nachricht = resp.Nachricht };
                }
            }
            catch
            {
                return new SyncResult { Status = "Fehler", Title = "FehlerDatenverbindung", Nachricht = "tryLater" };
            }
        }
    }
}
