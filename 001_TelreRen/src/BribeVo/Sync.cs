/*
 * Registers students, driving-school devices and devices with a sync server, then exchanges
 * answers, exam simulations, question statistics and settings between the local database (through
 * DBController) and that server. Each async method builds a fresh client and calls one server
 * operation. It maps the response's Status string onto a SyncResult whose Title and Nachricht are
 * often localisation keys, and it turns any exception into a "Fehler" result instead of throwing.
 * The Start* methods block on these tasks with Wait, chain them, and throw SyncronisationException
 * with the failing SyncResult as soon as a step's Status is not "OK". StartSyncProcess fixes the
 * order: register device, upload answers, upload exams, download exams and question status,
 * download settings, then record the sync date.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using ServiceStack;
using System.Threading.Tasks;
using ServiceModel.Hilfsklassen;
using Servicestack_SyncClient;
using System.Security.Cryptography;

namespace BribeVo
{
	/// <summary>
	/// All members are static. The only shared state is the two client factory properties, which
	/// are filled lazily with defaults the first time a client is built.
	/// </summary>
	public class Sync
	{
		// Funktion zum Erstellen einer Client Verbindung zum Server
		private static string ServerUrl => Environment.GetEnvironmentVariable("TELREREN_SYNC_URL") ?? "https://server.example:44309/";
		private static string ServerUrlRegisterSchueler => Environment.GetEnvironmentVariable("TELREREN_REGISTER_URL") ?? "https://server.example/";
		/// <summary>
		/// Maps a URL to an IServiceClient. If it is still null when GetClient first runs, a
		/// GzipJsonServiceClient factory is installed, so a factory assigned before that point is
		/// kept and used for every later sync call.
		/// </summary>
		public static Func<string, IServiceClient> CreateClient { get; set;}
		/// <summary>
		/// Same hook for the registration endpoint. Its default is a plain JsonServiceClient
		/// without gzip, installed by GetRegisterSchuelerClient only while the property is null.
		/// </summary>
		public static Func<string, IServiceClient> CreateRegisterClient { get; set;}

		/// <summary>
		/// Builds a new SynServiceRequestClient on every call, so no connection object is reused
		/// between the steps of a sync run.
		/// </summary>
		static SynServiceRequestClient GetClient(){
			if(CreateClient == null) CreateClient = url => new GzipJsonServiceClient(url);
			var client = new SynServiceRequestClient(ServerUrl + "api", "", "", CreateClient);
			return client;
		}

		static SynServiceRequestClient GetRegisterSchuelerClient(){
			if(CreateRegisterClient == null) CreateRegisterClient = url => new JsonServiceClient(url);
			// Differs from GetClient in the base URL, the factory, and the literal "#REGISTER#"
			// passed where GetClient passes an empty string.
			var client = new SynServiceRequestClient(ServerUrlRegisterSchueler + "api", "#REGISTER#", "", CreateRegisterClient);
			return client;
		}

		// Funktion zum Registrieren eines Fahrschulmodus
		public static async Task<SyncResult> RegisterFahrschulmodus(string email, string kennwort, bool fahrschulmodus, string fahrschulmodusGuid)
		{
			// Unlike RegisterDevice, this method only reports the outcome and writes nothing to
			// the local database.
			SyncResult sr = new SyncResult();

			// Hashen der Zugangsdaten:
			var salt = System.Text.Encoding.UTF8.GetBytes("<HMAC_SALT>");
			// The HMAC key is the UTF-8 bytes of the fixed salt string. The same credentials
			// always yield the same hash, so the server can compare it with its own stored value.
			var hmacMD5 = new System.Security.Cryptography.HMACMD5(salt);
			var saltedHash = hmacMD5.ComputeHash(System.Text.Encoding.UTF8.GetBytes(String.Format("{0}_{1}", email.ToLower(), kennwort)));
			// BitConverter renders the 16-byte digest as "AB-01-…". Removing the dashes leaves 32
			// uppercase hex characters, and only this string, not the password, is sent.
			var hash = BitConverter.ToString(saltedHash).Replace("-", "");

			var client = GetClient();

			try
			{
				var resp = await client.RegisterFahrschulDevice(email, hash, fahrschulmodusGuid);
				// Status is compared case-sensitively here, so "ok" would fall through to the
				// generic error branch.
				if (!String.IsNullOrEmpty(resp.Status) && resp.Status.Equals("OK")){
					sr.Status = "OK";
					sr.Title = "Fahrschulmodus registriert";
					sr.Nachricht = "Fahrschulmodus erfolgreich aktiviert";
					// On "OK" the response's FahrschulModus object is read directly, so its Guid
					// and Name are returned to the caller for storage.
					sr.FahrschulmodusGuid = resp.FahrschulModus.Guid;
					sr.FahrschulmodusName = resp.FahrschulModus.Name;
				}else if (!String.IsNullOrEmpty(resp.Status) && resp.Status.Equals("Unauthorized")){
					sr.Status = "Ungültige Zugangsdaten";
					sr.Title = "UngueltigerZugang1";
					sr.Nachricht = "UngueltigerZugang2";
				}else if (!String.IsNullOrEmpty(resp.Status) && resp.Status.Equals("Ungültig")){
					sr.Status = "Lizenzpool Fehler";
					sr.Title = "Lizenzpool Fehler";
					sr.Nachricht = resp.Nachricht;
				}else if (!String.IsNullOrEmpty(resp.Status) && resp.Status.Equals("FM Fehler")){
					// Only in driving-school mode, and only when the server text matches this
					// sentence exactly, does "FM Fehler" become "Gerät abgemeldet", which lets the
					// caller ask whether to stay in driving-school mode. Any other text is
					// reported as a licence pool error.
					if (fahrschulmodus && resp.Nachricht.Equals("Es wurde kein Gerät mit dieser Kennzeichnung gefunden.")){
						sr.Status = "Gerät abgemeldet";
						sr.Title = "Gerät abgemeldet";
						sr.Nachricht = "Möchten Sie das Gerät im Fahrschulmodus weiter betreiben oder in den Schülermodus versetzen?";
					}else{
						sr.Status = "Lizenzpool Fehler";
						sr.Title = "Lizenzpool Fehler";
						sr.Nachricht = resp.Nachricht;
					}
				}else{
					// For statuses not handled above, the raw server status becomes the title,
					// which keeps unknown server answers visible.
					sr.Status = "Fehler";
					sr.Title = resp.Status;
					sr.Nachricht = resp.Nachricht;
				}
			}
			catch (Exception e)
			{
				// Every exception inside the try, including failures while reading the response,
				// ends here with the exception text as the message, so awaiting this method does
				// not throw.
				sr.Status = "Fehler";
				sr.Title = "Fehler bei Datenverbindung";
				sr.Nachricht = e.Message;
			}
			return sr;
		}

		// Funktion zum Registrieren des Schülers
		public static async Task<SyncResult> RegisterSchueler(string email, string vorname, string name, string kennwort, string code, string fahrschulcode)
		{
			SyncResult sr = new SyncResult();
			// Email and password are trimmed before sending. The names and the licence code are
			// sent unchanged, and the driving-school code is uppercased at the call.
			email = email.Trim();
			kennwort = kennwort.Trim();

			var client = GetRegisterSchuelerClient();
			try
			{
				// Versenden des Registrationsversuchs:
				var resp = await client.RegisterSchueler(email, vorname, name, kennwort, code, fahrschulcode.ToUpper());
				// This endpoint answers with a bare string. Only the exact text "Erfolg" counts as
				// success, and any other text is shown as the error title.
				if (resp.Equals("Erfolg"))
				{
                    sr.Status = "OK";
                    sr.Title = "Lizenz registriert";
                    sr.Nachricht = "Lizenz erfolgreich registriert";
				}
				else
				{
					sr.Status = "Fehler";
					sr.Title = resp;
					sr.Nachricht = "lizenzFehler";
				}
			}
			catch (Exception e)
			{
				sr.Status = "Fehler";
				sr.Title = "Fehler bei Datenverbindung";
				sr.Nachricht = e.Message;
			}
			return sr;
		}

		/// <summary>
		/// authString is the already hashed credential (StartSyncProcess builds it;
		/// StartRenewLicense passes the stored Kennwort), and it is stored unchanged as Kennwort on
		/// success.
		/// </summary>
		public static async Task<SyncResult> RegisterDevice(string email, string authString, string deviceId, bool fahrschulmodus, string fahrschulmodusGuid)
		{
			SyncResult sr = new SyncResult();
            Schueler schueler;
			email = email.Trim();
			var client = GetClient();
			try
			{
				// The driving-school GUID is sent only in driving-school mode; otherwise null goes
				// to the server.
				var resp = await client.RegisterDevice(authString, deviceId, fahrschulmodus ? fahrschulmodusGuid : null);
				if (!String.IsNullOrEmpty(resp.Status) && resp.Status.Equals("OK"))
				{
					// With no email stored locally, a new record is built from the server's
					// student data, and a missing or zero VersionId becomes 1. With an email
					// already stored, the local record is kept and the server's names are not
					// copied.
					Schueler origSchueler = DBController.GetSchueler();
					if(String.IsNullOrEmpty(origSchueler.email)){
						schueler = new Schueler
						{
							ID = resp.SynSchueler.ID,
							Name = resp.SynSchueler.Name,
							Vorname = resp.SynSchueler.Vorname,
							VersionId = resp.SynSchueler.VersionId == null ? 0 : (int)resp.SynSchueler.VersionId
						};
						if(schueler.VersionId == 0)
							schueler.VersionId = 1;
						schueler.email = email;
					}
					else
						schueler = origSchueler;
					// Example: the server reports VersionId 5 while the local catalogue maxes at
					// 4. A not-yet-registered local record is deleted, and the method returns
					// before the credentials are saved.
					if (resp.SynSchueler.VersionId > DBController.GetMaxVersion())
					{
						if (schueler.Registriert != 1)
							DBController.DropSchueler(origSchueler);
						sr.Status = "Versionsfehler";
						sr.Title = "Versionsfehler1";
						sr.Nachricht = "Versionsfehler2";
						return sr;
					}

					schueler.Kennwort = authString;
					schueler.Registriert = 1;
					// Revision -1 makes the next GetEinstellungen apply the server settings,
					// because it applies them whenever the server revision is greater than the
					// local one.
					schueler.Revision = -1;
                    DBController.InsertOrUpdateSchueler(schueler);
					sr.Status = "OK";
					sr.Title = "Zugangsdaten gespeichert";
				}
				else if (!String.IsNullOrEmpty(resp.Status) && resp.Status.Equals("Unauthorized"))
				{
					sr.Status = "Ungültige Zugangsdaten";
					sr.Title = "UngueltigerZugang1";
					sr.Nachricht = "UngueltigerZugang2";
				}
				else if (!String.IsNullOrEmpty(resp.Status) && resp.Status.Equals("FM Fehler"))
				{
					sr.Status = "Fahrschulmodus ungültig";
					sr.Title = "Dieses Gerät ist nicht für den Fahrschulmodus registriert";
					sr.Nachricht = "Bitte wenden Sie sich an Ihren Fahrlehrer";
				}
				else if (!String.IsNullOrEmpty(resp.Status) && resp.Status.Equals("Lizenz abgelaufen"))
				{
					// An expired licence still stores the credentials and the expiry date but
					// leaves Registriert unchanged. StartRenewLicense relies on this: it later
					// finds Registriert != 1 and calls RegisterDevice again with the stored
					// Kennwort.
					sr.Status = "Lizenz abgelaufen";
					sr.Title = "LizenzAbgelaufen1";
					sr.Nachricht = "LizenzAbgelaufen2";
					Schueler origSchueler = DBController.GetSchueler();
					if (origSchueler.Registriert != 1)
						DBController.DropSchueler(origSchueler);
					// Read again because DropSchueler may just have removed the record. A new
					// Schueler is created only when no stored email remains.
					origSchueler = DBController.GetSchueler();
					if(String.IsNullOrEmpty(origSchueler.email)){
						schueler = new Schueler();
						if(schueler.VersionId == 0)
							schueler.VersionId = 1;
						schueler.email = email;
					}
					else
						schueler = origSchueler;
					schueler.LizenzGueltigBis = resp.Einstellungen.AblaufDatum;
					schueler.Kennwort = authString;
					schueler.Revision = -1;
					DBController.InsertOrUpdateSchueler(schueler);
				}
				else
				{
					sr.Status = "Fehler";
					sr.Title = "Fehler bei Datenverbindung";
					// The raw server status is passed through as the message for any unrecognised
					// answer.
					sr.Nachricht = resp.Status;
				}
			}
			catch (Exception e)
			{
				sr.Status = "Fehler";
				sr.Title = "Fehler bei Datenverbindung";
				sr.Nachricht = e.Message;
			}
			return sr;
		}
			

		// Funktion zum Holen der Einstellungen
		public static async Task<SyncResult> GetEinstellungen()
		{
			// Needs a prior successful RegisterDevice, since it authenticates with the Kennwort
			// stored there.
			SyncResult sr = new SyncResult();

			var client = GetClient();
			try
			{
				var resp = await client.DownloadEinstellungen(DBController.GetSchueler().Kennwort);
				// OK, einstellungen bekommen
				if (!String.IsNullOrEmpty(resp.Status) && resp.Status.ToLower().Equals("ok"))
				{
					Schueler schueler = DBController.GetSchueler();
                    ServiceModel.Hilfsklassen.Einstellungen erg = resp.Einstellungen;
					// Same catalogue-version guard as in RegisterDevice, but here nothing local is
					// changed before returning.
					if (erg.KatalogVersion > DBController.GetMaxVersion())
					{
						sr.Status = "Versionsfehler";
						sr.Title = "Versionsfehler1";
						sr.Nachricht = "Versionsfehler2";
						return sr;
					}
					// A licence starting with "AR" (any case) deletes the local student and
					// returns an error. StartRegisterProcess rejects codes with this prefix before
					// contacting the server.
					if (erg.Lizenz.StartsWithIgnoreCase("AR"))
					{
						sr.Status = "Fehler";
						sr.Title = "arablizenz1";
						sr.Nachricht = "arablizenz2";
						DBController.DropSchueler(schueler);
						return sr;
					}

					// Schueler updaten (weil Max Prüfungen und abgegebene Prüfungen in der Tabelle stehen:
					schueler.MaxAllowedPruefungen = erg.MaxPruefungen;
					schueler.AbgegebenePruefungen = erg.PruefungsCount;
					schueler.VersionId = erg.KatalogVersion;
					schueler.Schwellwert = erg.PruefungSchwellwert;
					schueler.Fahrschule = erg.Fahrschulname;
					schueler.LizenzGueltigBis = erg.AblaufDatum;
					// These server-owned values are saved on every successful download. Only the
					// user-editable settings below depend on the revision.
					DBController.UpdateSchueler(schueler);

					// Einstellungen updaten wenn hoehere Revision da:
					if (erg.Revision > schueler.Revision)
					{
						// The server wins only with a strictly greater revision. Example: local 3,
						// server 3 keeps the local settings; local -1 after registration, server 0
						// applies the server settings.
						schueler.Revision = erg.Revision;
						schueler.Sprache = erg.Sprache;
						// ErstErwerb true maps to Modus 0 and false to 1, the reverse of the
						// mapping in PutEinstellungen.
						schueler.Modus = erg.ErstErwerb ? 0 : 1;
						schueler.Lizenz = erg.Lizenz;
						List<GewaehlteKlasse> gewaehlteKlassen = DBController.GetSelectedClassesFaster(false);
						Klasse klassenverwaltung = new Klasse();
						// The class list is loaded and passed through SetupKlassen before the
						// selection flags are rewritten.
						klassenverwaltung.SetupKlassen(gewaehlteKlassen, false, false);
						// Klassen erst mal alle auf nicht ausgewählt setzen
						foreach (var gk in gewaehlteKlassen)
						{
							// Every class is first cleared, then each class named by the server is
							// set to 1 by exact, case-sensitive name match. Classes missing from
							// the server list therefore end up deselected.
							gk.IsSelected = 0;
						}
						foreach (string k in erg.Klassen)
						{
							gewaehlteKlassen.Find(kl => kl.Name == k).IsSelected = 1;
						}

						if (schueler.Modus == 0)
						{
							DBController.UpdateSelectedClasses(gewaehlteKlassen, schueler.ID);
						}
						else
						{
							DBController.UpdateSelectedClasses(gewaehlteKlassen, schueler.ID);
						}
					}
                    // Second save, which persists the revision, language, mode and licence set in
                    // the block above.
                    DBController.UpdateSchueler(schueler);
                    sr.Status = "OK";
                    sr.Title = "Settings geladen";
				}
				// ERROR, zeige Fehlerzeug an
				else if (!String.IsNullOrEmpty(resp.Status) && resp.Status.Equals("Unauthorized"))
				{
					sr.Status = "Ungültige Zugangsdaten";
					sr.Title = "UngueltigerZugang1";
					sr.Nachricht = "UngueltigerZugang2";
				}
				else if (!String.IsNullOrEmpty(resp.Status) && resp.Status.Equals("Lizenz abgelaufen"))
				{
					sr.Status = "Ungültige Lizenzdaten";
					sr.Title = "ZugangAbgelaufen1";
					sr.Nachricht = "ZugangAbgelaufen2";
				}
				else
				{
					sr.Status = "Fehler";
					sr.Title = "Fehler bei Datenverbindung";
					sr.Nachricht = resp.Nachricht;
				}
			}
			catch (Exception)
			{
				sr.Status = "Fehler";
				sr.Title = "Fehler bei Datenverbindung";
				// Exceptions give the "tryLater" key rather than the exception text, unlike the
				// register methods.
				sr.Nachricht = "tryLater";
			}
			return sr;
		}

		// Funktion zum Upload der Einstellungen:
		public static async Task<SyncResult> PutEinstellungen(int ForceRevisionNr)
		{
			SyncResult sr = new SyncResult();

			Schueler schueler = DBController.GetSchueler();

			ServiceModel.Hilfsklassen.Einstellungen me = new ServiceModel.Hilfsklassen.Einstellungen();
			// A value of 0 or more replaces the local revision in memory only. What gets stored
			// afterwards is the revision the server returns on OK or on an identical Konflikt.
			if (ForceRevisionNr > -1)
			{
				schueler.Revision = ForceRevisionNr;
			}

			me.Revision = schueler.Revision;
			me.Sprache = schueler.Sprache;
			me.Klassen = new List<string>();
			// Modus 0 is sent as ErstErwerb true, mirroring GetEinstellungen.
			me.ErstErwerb = schueler.Modus == 0 ? true : false;

			List<GewaehlteKlasse> gewaehlteKlassen = DBController.GetSelectedClassesFaster(false);
			foreach (var gk in gewaehlteKlassen)
			{
				// Only selected classes are uploaded, and "Grundstoff" is always left out of the
				// list.
				if (gk.IsSelected == 1 && !gk.Name.Equals("Grundstoff"))
				{
					me.Klassen.Add(gk.Name);
				}
			}

			try
			{
				var client = GetClient();
				var resp = await client.UploadEinstellungen(DBController.GetSchueler().Kennwort, me);
				// Read before the status check; it is used only in the OK and Konflikt branches.
				var se = resp.Einstellungen;

				if (!String.IsNullOrEmpty(resp.Status) && resp.Status.ToLower().Equals("ok"))
				{
					schueler.Revision = se.Revision;
					DBController.UpdateSchueler(schueler);
					sr.Status = "OK";
					sr.Title = "Einstellungen gespeichert";
				}
				else if (!String.IsNullOrEmpty(resp.Status) && resp.Status.Equals("Unauthorized"))
				{
					sr.Status = "Ungültige Zugangsdaten";
					sr.Title = "UngueltigerZugang1";
					sr.Nachricht = "UngueltigerZugang2";
				}
				else if (!String.IsNullOrEmpty(resp.Status) && resp.Status.Equals("Lizenz abgelaufen"))
				{
					sr.Status = "Ungültige Lizenzdaten";
					sr.Title = "ZugangAbgelaufen1";
					sr.Nachricht = "ZugangAbgelaufen2";
				}
				else if (!String.IsNullOrEmpty(resp.Status) && resp.Status.Equals("Konflikt"))
				{
					// Wenn die Einstellungen identisch sind, kommt trotzdem ein Konflikt -> überprüfe, ob sie hier auch identisch sind
					if (me.Sprache.Equals(se.Sprache) && me.ErstErwerb == se.ErstErwerb && me.Klassen.Count == se.Klassen.Count && !me.Klassen.Except(se.Klassen).Any())
					{
						// The server reports Konflikt even for identical settings, so it counts as
						// success when language, mode and class set match. Example: local {B, A}
						// and server {A, B} have equal counts and no local class missing from the
						// server list, so the server revision is adopted.
						schueler.Revision = se.Revision;
						DBController.UpdateSchueler(schueler);
						sr.Status = "OK";
						sr.Title = "Einstellungen gespeichert";
					}
					else
					{
						// On differing settings, a copy of the server's settings is returned so
						// the caller can let the user choose between server and device.
						sr.Status = "Konflikt";
						sr.Title = "Wählen Sie die Konfiguration";
						sr.Nachricht = "Server oder Mobilseite?";
						sr.Einstellungen = new Einstellungen
						{
							ErstErwerb = se.ErstErwerb,
							Revision = se.Revision,
							Sprache = se.Sprache,
							PruefungSchwellwert = se.PruefungSchwellwert,
							Lizenz = se.Lizenz,
							Klassen = se.Klassen,
							KatalogVersion = se.KatalogVersion
						};
					}
				}
			}
			catch (Exception)
			{
				sr.Status = "Fehler";
				sr.Title = "Fehler bei Datenverbindung";
				sr.Nachricht = "tryLater";
			}
			return sr;
		}

		// Funktion, um alle Antworten hochzuladen:
		public static async Task<SyncResult> UploadAllAntworten()
		{
			// Starts true so that an empty queue reports OK without any network call.
			bool erfolgreich = true;
			SyncResult sr = new SyncResult();
			List<Antworten> ausstehendeAntworten = DBController.GetAllAntwortenForSync();

			List<ServiceModel.Hilfsklassen.BasisAntwort> basisAntwortList = new List<ServiceModel.Hilfsklassen.BasisAntwort>();
			foreach (Antworten antwort in ausstehendeAntworten)
			{
				// Integer flags become booleans only when they equal 1, DegenerNr is sent as text,
				// and two constructor slots are passed as null.
				basisAntwortList.Add(new ServiceModel.Hilfsklassen.BasisAntwort(null, antwort.Datum, antwort.DegenerNr.ToString(), antwort.IstRichtig == 1 ? true : false, antwort.Antwort1 == 1 ? true : false, antwort.Antwort2 == 1 ? true : false, antwort.Antwort3 == 1 ? true : false, antwort.AntwortWert1, 
				                                      antwort.AntwortWert2, null, antwort.Klasse));
			}

			if (basisAntwortList.Count > 0)
			{
				try
				{
					var client = GetClient();
					var resp = await client.UploadAllAntworten(DBController.GetSchueler().Kennwort, basisAntwortList);
					if (!String.IsNullOrEmpty(resp.Status) && resp.Status.Equals("OK"))
					{
						// Only on OK are the rows that were read at the start marked as synced.
						// Rows that failed to upload stay pending for the next run.
						DBController.UpdateSyncedAntworten(ausstehendeAntworten);
					}
					// ERROR, zeige Fehlerzeug an
					else if (!String.IsNullOrEmpty(resp.Status) && resp.Status.Equals("Unauthorized"))
					{
						erfolgreich = false;
						sr.Status = "Ungültige Zugangsdaten";
						sr.Title = "UngueltigerZugang1";
						sr.Nachricht = "UngueltigerZugang2";
					}
					else if (!String.IsNullOrEmpty(resp.Status) && resp.Status.Equals("Lizenz abgelaufen"))
					{
						erfolgreich = false;
						sr.Status = "Ungültige Lizenzdaten";
						sr.Title = "ZugangAbgelaufen1";
						sr.Nachricht = "ZugangAbgelaufen2";
					}
					else
					{
						erfolgreich = false;
						sr.Status = "Fehler";
						sr.Title = "Fehler bei Datenverbindung";
						sr.Nachricht = resp.Nachricht;
					}
				}
				catch (Exception)
				{
					erfolgreich = false;
					sr.Status = "Fehler";
					sr.Title = "Fehler bei Datenverbindung";
					sr.Nachricht = "tryLater";
				}
			}

			if (erfolgreich)
			{
				// Success overwrites any earlier values with the OK status and title.
				sr.Status = "OK";
				sr.Title = "Antworten synchronisiert";	
			}
			return sr;
		}

		public static async Task<SyncResult> DownloadFrageStatus()
		{
			bool erfolgreich = true;

			SyncResult sr = new SyncResult();

			var client = GetClient();
			try
			{
				var resp = await client.DownloadFrageStatus(DBController.GetSchueler().Kennwort);
				if (!String.IsNullOrEmpty(resp.Status) && resp.Status.Equals("OK"))
				{
					List<BasisFrageStatus> bfs = resp.FrageStatus;
					// The server's per-question status list is handed to the database in one call.
					DBController.UpdateFrageStatusMengeFromSync(bfs);
				}
				// ERROR, zeige Fehlerzeug an
				else if (!String.IsNullOrEmpty(resp.Status) && resp.Status.Equals("Unauthorized"))
				{
					erfolgreich = false;
					sr.Status = "Ungültige Zugangsdaten";
					sr.Title = "UngueltigerZugang1";
					sr.Nachricht = "UngueltigerZugang2";
				}
				else if (!String.IsNullOrEmpty(resp.Status) && resp.Status.Equals("Lizenz abgelaufen"))
				{
					erfolgreich = false;
					sr.Status = "Ungültige Lizenzdaten";
					sr.Title = "ZugangAbgelaufen1";
					sr.Nachricht = "ZugangAbgelaufen2";
				}
				else
				{
					erfolgreich = false;
					sr.Status = "Fehler";
					sr.Title = "Fehler bei Datenverbindung";
					sr.Nachricht = resp.Nachricht;
				}
			}
			catch (Exception)
			{
				erfolgreich = false;
				sr.Status = "Fehler";
				sr.Title = "Fehler bei Datenverbindung";
				sr.Nachricht = "tryLater";
			}

			if (erfolgreich)
			{
				sr.Status = "OK";
				sr.Title = "Antworten synchronisiert";
			}
			return sr;
		}
		
		/// <summary>
		/// Same pattern as UploadAllAntworten. An empty list reports OK without contacting the
		/// server.
		/// </summary>
		public static async Task<SyncResult> UploadPruefungen()
		{
			bool erfolgreich = true;

			SyncResult sr = new SyncResult();
			List<BasisPruefung> basisPruefungen = GetPruefungenFromDB();

			if (basisPruefungen.Count > 0)
			{
				try
				{
					var client = GetClient();
					var resp = await client.UploadPruefungen(DBController.GetSchueler().Kennwort, basisPruefungen);
					if (!String.IsNullOrEmpty(resp.Status) && resp.Status.Equals("OK"))
					{
						// The list that was sent is passed back so exactly those simulations are
						// marked as synced.
						DBController.UpdateSyncedPruefungen(basisPruefungen);
					}
					// ERROR, zeige Fehlerzeug an
					else if (!String.IsNullOrEmpty(resp.Status) && resp.Status.Equals("Unauthorized"))
					{
						erfolgreich = false;
						sr.Status = "Ungültige Zugangsdaten";
						sr.Title = "UngueltigerZugang1";
						sr.Nachricht = "UngueltigerZugang2";
					}
					else if (!String.IsNullOrEmpty(resp.Status) && resp.Status.Equals("Lizenz abgelaufen"))
					{
						erfolgreich = false;
						sr.Status = "Ungültige Lizenzdaten";
						sr.Title = "ZugangAbgelaufen1";
						sr.Nachricht = "ZugangAbgelaufen2";
					}
					else
					{
						erfolgreich = false;
						sr.Status = "Fehler";
						sr.Title = "Fehler bei Datenverbindung";
						sr.Nachricht = resp.Nachricht;
					}
				}
				catch (Exception)
				{
					erfolgreich = false;
					sr.Status = "Fehler";
					sr.Title = "Fehler bei Datenverbindung";
					sr.Nachricht = "tryLater";
				}
			}

			if (erfolgreich)
			{
				sr.Status = "OK";
				sr.Title = "Prüfungen synchronisiert";
			}
			return sr;
		}

		static List<BasisPruefung> GetPruefungenFromDB()
		{
			List<BasisPruefung> basisPruefungen = new List<BasisPruefung>();
			// One extra class lookup runs per simulation, so the cost grows with the number of
			// pending exams.
			var simus = DBController.GetAllPruefungenForSync();
			foreach (var simu in simus)
			{
				BasisPruefung bp = new BasisPruefung()
				{
					ID = simu.ID,
					Bestanden = simu.Bestanden,
					Datum = simu.Datum,
					AntwortenString = simu.Antworten,
					Klassen = DBController.GetKlassenFuerPruefungsimulation(simu.ID),
					VersionId = simu.VersionID,
					Vorpruefung = simu.Vorpruefung,
				};
				basisPruefungen.Add(bp);
			}
			return basisPruefungen;
		}

		public static async Task<SyncResult> DownloadLastTenPruefung()
		{
			bool erfolgreich = true;

			SyncResult sr = new SyncResult();

			var client = GetClient();
			try
			{
				var resp = await client.DownloadLastTenPruefungen(DBController.GetSchueler().Kennwort);
				if (!String.IsNullOrEmpty(resp.Status) && resp.Status.Equals("OK"))
				{
					// The local deletion runs before the server's exams are inserted.
					// StartSyncProcess calls UploadPruefungen first, so pending exams have already
					// been sent by the time this runs.
					DBController.DeleteSyncedPruefungen();
					DBController.InsertLastTenPruefungenFromSync(resp.Pruefungen);
				}
				// ERROR, zeige Fehlerzeug an
				else if (!String.IsNullOrEmpty(resp.Status) && resp.Status.Equals("Unauthorized"))
				{
					erfolgreich = false;
					sr.Status = "Ungültige Zugangsdaten";
					sr.Title = "UngueltigerZugang1";
					sr.Nachricht = "UngueltigerZugang2";
				}
				else if (!String.IsNullOrEmpty(resp.Status) && resp.Status.Equals("Lizenz abgelaufen"))
				{
					erfolgreich = false;
					sr.Status = "Ungültige Lizenzdaten";
					sr.Title = "ZugangAbgelaufen1";
					sr.Nachricht = "ZugangAbgelaufen2";
				}
				else
				{
					erfolgreich = false;
					sr.Status = "Fehler";
					sr.Title = "Fehler bei Datenverbindung";
					sr.Nachricht = resp.Nachricht;
				}
			}
			catch (Exception)
			{
				erfolgreich = false;
				sr.Status = "Fehler";
				sr.Title = "Fehler bei Datenverbindung";
				sr.Nachricht = "tryLater";
			}

			if (erfolgreich)
			{
				sr.Status = "OK";
				sr.Title = "Prüfungen synchronisiert";
			}
			return sr;
		}

        public static SyncResult StartFahrschulmodusRegisterProcess(SyncProgress p, string email, string pw, bool fahrschulmodus, string fahrschulModusGuid)
		{
			SyncResult sr = new SyncResult { Status = "OK" };


			p.SetSyncProgressText("connecting");
			var t = RegisterFahrschulmodus(email, pw, fahrschulmodus, fahrschulModusGuid);
			// Wait blocks the calling thread. Because the async method catches its own exceptions,
			// Result always holds a SyncResult, and any non-OK status becomes a
			// SyncronisationException.
			t.Wait();
			sr = t.Result;
			if (sr.Status.Equals("OK"))
			{
				p.SetSyncProgressText("Fahrschulmodus aktiviert");
				return sr;
			}
			else
			{
				throw new SyncronisationException(sr);
			}
		}

		public static void StartRegisterProcess(SyncProgress p, string email, string vorname, string name, string pw, string pw2, string code, string deviceid, bool fahrschulmodus, string fahrschulmodusGuid, string fahrschulcode)
		{
			SyncResult sr = new SyncResult { Status = "OK" };

			if (code != null && code.StartsWithIgnoreCase("AR"))
			{
				sr.Status = "Fehler";
				sr.Title = "arablizenz1";
				sr.Nachricht = "arablizenz2";
				throw new SyncronisationException(sr);
			}
			// IsNullOrWhiteSpace also catches empty and whitespace-only input, so "   " counts as
			// missing.
			if (String.IsNullOrEmpty(email) || String.IsNullOrWhiteSpace(email))
			{
				sr.Status = "Fehler";
				sr.Title = "missingEmail1";
				sr.Nachricht = "missingEmail2";
				throw new SyncronisationException(sr);
			}
			if (email.Length < 6)
			{
				sr.Status = "Fehler";
				sr.Title = "usernameToShort1";
				sr.Nachricht = "usernameToShort2";
				throw new SyncronisationException(sr);
			}
			if (pw.Length < 6)
			{
				sr.Status = "Fehler";
				sr.Title = "passwordToShort1";
				sr.Nachricht = "passwordToShort2";
				throw new SyncronisationException(sr);
			}
			if (String.IsNullOrEmpty(name) || String.IsNullOrWhiteSpace(name) || String.IsNullOrEmpty(vorname) || String.IsNullOrWhiteSpace(vorname))
			{
				sr.Status = "Fehler";
				sr.Title = "missingName1";
				sr.Nachricht = "missingName2";
				throw new SyncronisationException(sr);
			}
			if (String.IsNullOrEmpty(pw) || String.IsNullOrWhiteSpace(pw) || String.IsNullOrEmpty(pw2) || String.IsNullOrWhiteSpace(pw2) || !pw.Equals(pw2))
			{
				sr.Status = "Fehler";
				sr.Title = "passwordMismatch1";
				sr.Nachricht = "passwordMismatch2";
				throw new SyncronisationException(sr);
			}
			// A driving-school code is optional. If one is given, it must pass the local format
			// check before anything is sent.
			if (!String.IsNullOrEmpty(fahrschulcode))
			{
				sr = CheckFahrschulcode(fahrschulcode);
				if (!sr.Status.Equals("OK"))
				{
					throw new SyncronisationException(sr);
				}
			}

			p.SetSyncProgressText("connecting");
			var t = RegisterSchueler(email, vorname, name, pw, code, fahrschulcode);
			t.Wait();
			sr = t.Result;
			if (sr.Status.Equals("OK"))
			{
				// After the server registration, a full sync starts with device registration. It
				// passes the plain password, which StartSyncProcess trims and hashes itself.
				StartSyncProcess(p, true, email, pw, deviceid, false, fahrschulmodus, fahrschulmodusGuid);
			}
			else
			{
				throw new SyncronisationException(sr);
			}
		}

        public static async Task<SyncResult> CheckLizenz(string lizenzcode)
		{
			SyncResult sr = new SyncResult();

			var client = GetClient();
			try
			{
				// Sends only the licence code. The status check is case-insensitive, and the
				// server message is passed through on both outcomes.
				var resp = await client.KennwortAnfrage(lizenzcode);
				if (!String.IsNullOrEmpty(resp.Status) && resp.Status.EqualsIgnoreCase("OK"))
				{
					sr.Status = "OK";
					sr.Nachricht = resp.Nachricht;
				}
				else
				{
					sr.Status = "Fehler";
					sr.Title = "Die Lizenz ist ungültig.";
					sr.Nachricht = resp.Nachricht;
				}
			}
			catch (Exception)
			{
				sr.Status = "Fehler";
				sr.Title = "Fehler bei Datenverbindung";
				sr.Nachricht = "tryLater";
			}
			return sr;
		}

		public static void StartPWResetProcess(SyncProgress p, string lizenzcode, string pw, string pw2)
		{
			SyncResult sr = new SyncResult { Status = "OK" };

			if (String.IsNullOrEmpty(pw) || String.IsNullOrWhiteSpace(pw) || String.IsNullOrEmpty(pw2) || String.IsNullOrWhiteSpace(pw2) || !pw.Equals(pw2))
			{
				sr.Status = "Fehler";
				sr.Title = "passwordMismatch1";
				sr.Nachricht = "passwordMismatch2";
				throw new SyncronisationException(sr);
			}
			// Passwords must match and be non-blank before the server is asked to reset. An OK
			// result simply returns with nothing more to do.
			var t = SetPassword(lizenzcode, pw);
			t.Wait();
			sr = t.Result;
			if (sr.Status.EqualsIgnoreCase("ok"))
			{
			}
			else
			{
				// On failure, the server's message moves into Title and Nachricht is replaced by a
				// fixed key.
				sr.Status = "Fehler";
				sr.Title = sr.Nachricht;
				sr.Nachricht = "passwordMismatch2";
				throw new SyncronisationException(sr);
			}
		}

		public static async Task<SyncResult> SetPassword(string lizenzcode, string pw)
		{
			SyncResult sr = new SyncResult();

			var client = GetClient();
			try
			{
				var resp = await client.KennwortReset(lizenzcode, pw);
				if (!String.IsNullOrEmpty(resp.Status) && resp.Status.EqualsIgnoreCase("OK"))
				{
					sr.Status = "OK";
					sr.Nachricht = resp.Nachricht;
					Schueler schueler = DBController.GetSchueler();
					if (!String.IsNullOrEmpty(schueler.email))
					{
						// Rebuilds the stored credential with the same formula as StartSyncProcess
						// (lowercased email, salt, new password), so later calls authenticate with
						// the new password. This happens only when a student with an email exists
						// locally.
						string authString = DBController.GetMD5Hash(schueler.email.ToLower() + "<PASSWORD_SALT>" + pw);
						schueler.Kennwort = authString;
						DBController.UpdateSchueler(schueler);
					}
				}
				else
				{
					sr.Status = "Fehler";
					sr.Title = "Die Lizenz ist ungültig.";
					sr.Nachricht = resp.Nachricht;
				}
			}
			catch (Exception)
			{
				sr.Status = "Fehler";
				sr.Title = "Fehler bei Datenverbindung";
				sr.Nachricht = "tryLater";
			}
			return sr;
		}

		public static async Task<SyncResult> RenewLizenz(string lizenzcode)
		{
			SyncResult sr = new SyncResult();

			var client = GetClient();
			Schueler schueler = DBController.GetSchueler();
			try
			{
				// Authenticates with the stored hashed Kennwort and sends the new licence code to
				// extend it.
				var resp = await client.LizenzVerlaengern(schueler.Kennwort, lizenzcode);
				if (!String.IsNullOrEmpty(resp.Status) && resp.Status.EqualsIgnoreCase("OK"))
				{
					sr.Status = "OK";
					sr.Nachricht = resp.Nachricht;
				}
				else
				{
					sr.Status = "Fehler";
					sr.Title = "Die Lizenz ist ungültig.";
					sr.Nachricht = resp.Nachricht;
				}
			}
			catch (Exception)
			{
				sr.Status = "Fehler";
				sr.Title = "Fehler bei Datenverbindung";
				sr.Nachricht = "tryLater";
			}
			return sr;
		}

		public static void StartRenewLicense(SyncProgress p, string lizenzcode, string DeviceId, bool Fahrschulmodus, string FahrschulmodusGUID)
		{
			SyncResult sr = new SyncResult { Status = "OK" };
			p.SetSyncProgressText("Überprüfe Lizenz");
			var t = RenewLizenz(lizenzcode);
			t.Wait();
			sr = t.Result;
			Schueler schueler = DBController.GetSchueler();
			// A record left unregistered, for example by the expired-licence branch of
			// RegisterDevice, is registered again after a successful renewal. The stored Kennwort
			// is already hashed and is passed unchanged.
			if (schueler.Registriert != 1)
			{
				if (sr.Status.Equals("OK"))
				{
					var t2 = RegisterDevice(schueler.email, schueler.Kennwort, DeviceId, Fahrschulmodus, FahrschulmodusGUID);
					t2.Wait();
                    sr = t2.Result;
				}
				else
				{
					throw new SyncronisationException(sr);
				}
			}
			if (sr.Status.Equals("OK"))
			{
				p.SetSyncProgressText("Synchronisiere Einstellungen, bitte warten...");
                var eins = GetEinstellungen();
                eins.Wait();
                // The topic table is rebuilt after the settings task finishes, whatever its
                // result.
                DBController.UpdateThemenTabelle();
                sr = eins.Result;
			}
			else
			{
				throw new SyncronisationException(sr);
			}
		}

		public static void StartSyncProcess(SyncProgress p, bool registerDevice, string email, string pw, string deviceid, bool justUpload, bool fahrschulmodus, string fahrschulmodusGuid)
		{
			SyncResult sr = new SyncResult { Status = "OK" };

			// justUpload only suppresses most progress texts and skips the two downloads. The
			// settings download and the final bookkeeping still run.
			if (justUpload)
			{
				p.SetSyncProgressText("connecting");
			}
			if (registerDevice)
			{
				p.SetSyncProgressText("connecting");
				email = email.Trim();
				pw = pw.Trim();
				// The credential is the MD5 hash (via GetMD5Hash) of the lowercased, trimmed
				// email, the salt and the trimmed password. SetPassword uses the same formula.
				string authString = DBController.GetMD5Hash(email.ToLower() + "<PASSWORD_SALT>" + pw);
				var registerTask = RegisterDevice(email, authString, deviceid, fahrschulmodus, fahrschulmodusGuid);
				registerTask.Wait();
				sr = registerTask.Result;
			}
			// Each stage runs only if the previous result is OK; otherwise that result is thrown,
			// which stops the whole run.
			if (sr.Status.Equals("OK"))
			{
				if (!justUpload)
				{
					p.SetSyncProgressText("Synchronisiere Antworten, bitte warten...");
				}
				var antwortenTask = UploadAllAntworten();
				antwortenTask.Wait();
				sr = antwortenTask.Result;
			}
			else
			{
				throw new SyncronisationException(sr);
			}
			if (sr.Status.Equals("OK"))
			{
				if (!justUpload)
				{
					p.SetSyncProgressText("Synchronisiere Prüfungen, bitte warten...");
				}
				var pruefungenTask = UploadPruefungen();
				pruefungenTask.Wait();
				sr = pruefungenTask.Result;
			}
			else
			{
				throw new SyncronisationException(sr);
			}
			// Downloads run only in a full sync, after both uploads, so local pending data reaches
			// the server before being replaced.
			if (!justUpload)
			{
				if (sr.Status.Equals("OK"))
				{
					var t2 = DownloadLastTenPruefung();
					t2.Wait();
					sr = t2.Result;
				}
				else
				{
					throw new SyncronisationException(sr);
				}
				if (sr.Status.Equals("OK"))
				{
					p.SetSyncProgressText("Synchronisiere Statistik, bitte warten...");
					var t3 = DownloadFrageStatus();
					t3.Wait();
					sr = t3.Result;
				}
				else
				{
					throw new SyncronisationException(sr);
				}
			}
			if (sr.Status.Equals("OK"))
			{
                if (!justUpload)
				{
					p.SetSyncProgressText("Synchronisiere Einstellungen, bitte warten...");
				}
				var t = GetEinstellungen();
				t.Wait();
				// Like in StartRenewLicense, the topic table is rebuilt after the settings task
				// whatever its result, before that result is checked.
				DBController.UpdateThemenTabelle();
				sr = t.Result;
			}
			else
			{
				throw new SyncronisationException(sr);
			}
			if (sr.Status.Equals("OK"))
			{
				Schueler schueler = DBController.GetSchueler();
				// Only a fully successful run records the sync time, resets SyncFehlerAnzahl to 0
				// and sets up bug reporting.
				schueler.LastSyncedDate = DateTime.Now;
				schueler.SyncFehlerAnzahl = 0;
                DBController.UpdateSchueler(schueler);
				BugReportingHelper.SetupReporting();
				if (!justUpload)
				{
					p.SetSyncProgressText("Synchronisation erfolgreich");
				}
			}
			else
			{
				throw new SyncronisationException(sr);
			}
		}

		public static async Task<SyncResult> ValidateFahrschulcode(string fahrschulcode)
		{
			bool erfolgreich = true;

			SyncResult sr = new SyncResult();

			// The local format check runs first, and its result object is reused, so its "OK"
			// status carries over into the server check.
			sr = CheckFahrschulcode(fahrschulcode);
			if (!sr.Status.Equals("OK"))
			{
				return sr;
			}

			var client = GetRegisterSchuelerClient();
			try
			{
				var resp = await client.ValidateFahrschulcode(fahrschulcode.ToUpper());
				// Any non-empty reply other than "nicht gefunden" is taken as the driving school's
				// name.
				if (!String.IsNullOrEmpty(resp) && !resp.Equals("nicht gefunden"))
				{
					erfolgreich = true;
					sr.Fahrschulname = resp;
				}
				else
				{
					erfolgreich = false;
					sr.Status = "Fehler";
					sr.Title = "FSCodeError1";
					sr.Nachricht = "FSCodeError5";
				}
			}
			catch (Exception)
			{
				erfolgreich = false;
				sr.Status = "Fehler";
				sr.Title = "Fehler bei Datenverbindung";
				sr.Nachricht = "tryLater";
			}

			if (erfolgreich)
			{
				sr.Status = "OK";
				sr.Title = "Fahrschulcode überprüft";
			}
			return sr;
		}

		public static async Task<SyncResult> SchuelerZuordnen(string fahrschulcode, int schuelerid)
		{
			bool erfolgreich = true;
			SyncResult sr = new SyncResult();

			// The student is loaded before the call so the returned school name can be stored on
			// it.
			Schueler schueler = DBController.GetSchueler();

			var client = GetRegisterSchuelerClient();
			try
			{
				var resp = await client.SchuelerZuOrdnen(fahrschulcode.ToUpper(), schuelerid);
				// A non-empty reply is the school name and is saved locally; an empty reply is
				// reported with the same error keys as an unknown code.
				if (!String.IsNullOrEmpty(resp))
				{
					erfolgreich = true;
					schueler.Fahrschule = resp;
					DBController.UpdateSchueler(schueler);
				}
				else
				{
					erfolgreich = false;
					sr.Status = "Fehler";
					sr.Title = "FSCodeError1";
					sr.Nachricht = "FSCodeError5";
				}
			}
			catch (Exception)
			{
				erfolgreich = false;
				sr.Status = "Fehler";
				sr.Title = "Fehler bei Datenverbindung";
				sr.Nachricht = "tryLater";
			}

			if (erfolgreich)
			{
				sr.Status = "OK";
				sr.Title = "Schüler zugeordnet";
			}
			return sr;
		}

		public static SyncResult CheckFahrschulcode(string fahrschulcode)
		{
			SyncResult res = new SyncResult();
			res.Status = "OK";
			// The code must not be null and must have 6 to 8 characters; 5 gives FSCodeError2 and
			// 9 gives FSCodeError3.
			if (fahrschulcode.Length < 6)
			{
				res.Status = "Fehler";
				res.Title = "FSCodeError1";
				res.Nachricht = "FSCodeError2";
				return res;
			}
			if (fahrschulcode.Length > 8)
			{
				res.Status = "Fehler";
				res.Title = "FSCodeError1";
				res.Nachricht = "FSCodeError3";
				return res;
			}

			foreach (char c in fahrschulcode.ToCharArray())
			{
				// Allowed characters are 0-9, a-f, A-F and x/X. Example: "AB12CX" passes, while
				// "AB12G9" fails on 'G' with FSCodeError4.
				if (!((c >= '0' && c <= '9') || (c >= 'a' && c <= 'f') || (c >= 'A' && c <= 'F') || c == 'x' || c == 'X'))
				{
					res.Status = "Fehler";
					res.Title = "FSCodeError1";
					res.Nachricht = "FSCodeError4";
					return res;
				}
			}
			return res;
		}
    }

}
