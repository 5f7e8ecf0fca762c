/*
 * Plain record of per-user settings with no logic of its own. UploadEinstellungenRequest carries
 * it to the service, and SyncRequestAnswer and SynAntwort carry it back, so renaming a property
 * here changes the serialized shape on both paths. Its values cover expiry and registration dates,
 * licence, catalogue version, class list, exam limits and feature switches.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace ServiceModel.Hilfsklassen
{
    public class Einstellungen
    {
        public DateTime AblaufDatum { get; set; }
        public bool ErstErwerb { get; set; }
        public string Fahrschulname { get; set; }
        public int KatalogVersion { get; set; }
        public List<string> Klassen { get; set; }
        public string Lizenz { get; set; }
        public int MaxPruefungen { get; set; }
        public int PruefungSchwellwert { get; set; }
        public int PruefungsCount { get; set; }
        public bool PruefungInProzentDarstellen { get; set; }
        public int Revision { get; set; }
        public bool SimDriveAktiv { get; set; }
        public string Sprache { get; set; }
        public string Fahrschulcode { get; set; }
        public bool LernkarteiAktiv { get; set; }
        public int Vergessenskurve { get; set; }
        public bool EinblendungAktiv { get; set; }
        public int ThemaKatalogId { get; set; }
        public DateTime RegistrierDatum { get; set; }
    }
}
