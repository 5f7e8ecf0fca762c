/*
 * Request DTOs for the /Syn sync endpoints. Each is bound to a route by [Route] and tied to its
 * response type by IReturn<T>. The earlier calls send their payload as a string in Daten,
 * sometimes with a separate Checksumme, and are answered with SynAntwort. The v3 calls send typed
 * objects (Einstellungen, or lists of BasisAntwort or BasisPruefung) and are answered with
 * SyncRequestAnswer. Most requests carry the user as NutzerId, which the v3 classes name NutzerID.
 */
using System.Collections.Generic;
using ServiceModel.Hilfsklassen;
using ServiceStack;

namespace ServiceModel.Requests.SyncService
{
    #region Zur Lizenzdatenabfrage
    [Route("/Syn/GetAlleAntwortenByDatum")]
    public class GetAlleAntwortenByDatumRequest : IReturn<SynAntwort>
    {
        public string NutzerId { get; set; }
        public string Daten { get; set; }
        /// <summary>
        /// An int, so a request that leaves it out binds as 0.
        /// </summary>
        public int Anzahl { get; set; }
        public string Basic { get; set; }
        /// <summary>
        /// A public field rather than a property, with an initializer of true. Any request built
        /// without setting it therefore carries true.
        /// </summary>
        public bool Alle = true;
    }
    #endregion Poco's für die Aufrufe

    #region Poco's für Aufrufe der Mobilen Geräte

    [Route("/Syn/RegisterDevice")]
    public class RegisterDeviceRequest : IReturn<SynAntwort>
    {
        public string NutzerId { get; set; }
        public string DeviceId { get; set; }
        public string FahrschulGuid { get; set; }
    }

    #region Antworten Up- und Dwonload

    [Route("/Syn/UploadAntworten")]
    public class UploadAntwortenRequest : IReturn<SynAntwort>
    {
        public string NutzerId { get; set; }
        public string Daten { get; set; }
        /// <summary>
        /// Checksumme travels as its own string beside Daten. Nothing in this class computes it or
        /// checks it against Daten.
        /// </summary>
        public string Checksumme { get; set; }
    }

    #endregion Antworten Up- und Dwonload

    #region Prüfungsdaten Up- und Download

    [Route("/Syn/GetPruefung")]
    public class GetPruefungRequest : IReturn<SynAntwort>
    {
        public string NutzerId { get; set; }
        public string Daten { get; set; }
        public int Anzahl { get; set; }
    }

    /// <summary>
    /// Same fields as GetPruefungRequest; only the route differs.
    /// </summary>
    [Route("/Syn/GetAllPruefung")]
    public class GetAllPruefungRequest : IReturn<SynAntwort>
    {
        public string NutzerId { get; set; }
        public string Daten { get; set; }
        public int Anzahl { get; set; }
    }

    [Route("/Syn/UploadPruefung")]
    public class UploadPruefungRequest : IReturn<SynAntwort>
    {
        public string NutzerId { get; set; }
        public string Daten { get; set; }
        public string Checksumme { get; set; }
    }

    #endregion Prüfungsdaten Up- und Download

    #region Einstellungen Download

    [Route("/Syn/GetSettings")]
    public class GetSettingsRequest : IReturn<SynAntwort>
    {
        public string NutzerId { get; set; }
    }

    /// <summary>
    /// Same shape as GetSettingsRequest under a separate route.
    /// </summary>
    [Route("/Syn/GetEinstellungen")]
    public class GetEinstellungenRequest : IReturn<SynAntwort>
    {
        public string NutzerId { get; set; }
    }

    [Route("/Syn/PutEinstellungen")]
    public class PutEinstellungenRequest : IReturn<SynAntwort>
    {
        public string NutzerId { get; set; }
        public string Daten { get; set; }
        public string Checksumme { get; set; }
    }
    #endregion Einstellungen Download

    #region Synchronisierung mit Lizenzhinweis

    /// <summary>
    /// Identified only by Lizenzcode, with no NutzerId field, unlike the calls above.
    /// </summary>
    [Route("/Syn/KennwortAnfrage")]
    public class KennwortAnfrageRequest : IReturn<SyncRequestAnswer>
    {
        public string Lizenzcode { get; set; }
    }

    [Route("/Syn/KennwortReset")]
    public class KennwortResetRequest : IReturn<SyncRequestAnswer>
    {
        public string Lizenzcode { get; set; }
        public string Kennwort { get; set; }
    }

    [Route("/Syn/v3/DownloadEinstellungen")]
    public class DownloadEinstellungenRequest : IReturn<SyncRequestAnswer>
    {
        /// <summary>
        /// Both the route and the response type differ from GetEinstellungenRequest, although the
        /// request carries the same single user field.
        /// </summary>
        public string NutzerID { get; set; }
    }

    [Route("/Syn/v3/UploadEinstellungen")]
    public class UploadEinstellungenRequest : IReturn<SyncRequestAnswer>
    {
        public string NutzerID { get; set; }
        /// <summary>
        /// A typed object takes the place of the Daten string and Checksumme that
        /// PutEinstellungenRequest uses. It is serialized as a nested object.
        /// </summary>
        public Einstellungen Einstellungen { get; set; }

    }
    
    [Route("/Syn/v3/UploadAllAntworten")]
    public class UploadAllAntwortenRequest : IReturn<SyncRequestAnswer>
    {
        public string NutzerID { get; set; }
        /// <summary>
        /// Left null when a request omits it, because this is an uninitialized reference property.
        /// </summary>
        public List<BasisAntwort> Antworten { get; set; }

    }

    [Route("/Syn/v3/DownloadLastTenPruefungen")]
    public class DownloadLastTenPruefungenRequest : IReturn<SyncRequestAnswer>
    {
        /// <summary>
        /// Holds only the user id; no count or range is part of the request.
        /// </summary>
        public string NutzerID { get; set; }
    }

    [Route("/Syn/v3/UploadPruefungen")]
    public class UploadPruefungenRequest : IReturn<SyncRequestAnswer>
    {
        public string NutzerID { get; set; }
        public List<BasisPruefung> Pruefungen { get; set; }

    }

    [Route("/Syn/v3/DownloadFrageStatus")]
    public class DownloadFrageStatusRequest : IReturn<SyncRequestAnswer>
    {
        public string NutzerID { get; set; }
    }
    #endregion Synchronisierung mit Lizenzhinweis

    #endregion Poco's für Aufrufe der Mobilen Geräte
}
