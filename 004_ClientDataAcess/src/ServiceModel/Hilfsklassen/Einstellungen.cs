/*
 * Holds settings as a data contract in which all twelve properties carry DataMember, so they are
 * serialized under their property names and the private backing fields are not. Each property only
 * reads or writes its field, with no validation or defaults, so any value round-trips unchanged,
 * including null strings and lists.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace ServiceModel.Hilfsklassen
{
    /// <summary>
    /// Einstellungen
    /// </summary>
    [DataContract]
    public class Einstellungen
    {
        private int _Revision;
        private string _Sprache;
        private int _PruefungSchwelle;
        private string _Lizenz;
        private bool _ErstErwerb;
        /// <summary>
        /// Stays null until assigned, because no empty list is created here, so readers of Klassen
        /// must handle null.
        /// </summary>
        private List<string> _Klassen;
        private int _Katalogversion;
        private int _PruefungsCount;
        private int _MaxPruefungen;
        private string _Fahrschulname;
        private bool _SimDriveAktiv;
        private DateTime _Ablaufdatum;

        [DataMember]
        public int Revision
        {
            get => _Revision;
            set => _Revision = value;
        }

        [DataMember]
        public string Sprache
        {
            get => _Sprache;
            set => _Sprache = value;
        }

        /// <summary>
        /// Serialized under the property name PruefungSchwellwert rather than the field name
        /// _PruefungSchwelle, because DataMember sits on the property.
        /// </summary>
        [DataMember]
        public int PruefungSchwellwert
        {
            get => _PruefungSchwelle;
            set => _PruefungSchwelle = value;
        }

        [DataMember]
        public string Lizenz
        {
            get => _Lizenz;
            set => _Lizenz = value;
        }

        [DataMember]
        public bool ErstErwerb
        {
            get => _ErstErwerb;
            set => _ErstErwerb = value;
        }
        
        [DataMember]
        public List<string> Klassen
        {
            get => _Klassen;
            set => _Klassen = value;
        }

        [DataMember]
        public int KatalogVersion
        {
            get => _Katalogversion;
            set => _Katalogversion = value;
        }

        [DataMember]
        public int PruefungsCount
        {
            get => _PruefungsCount;
            set => _PruefungsCount = value;
        }

        [DataMember]
        public int MaxPruefungen
        {
            get => _MaxPruefungen;
            set => _MaxPruefungen = value;
        }

        [DataMember]
        public string Fahrschulname
        {
            get => _Fahrschulname;
            set => _Fahrschulname = value;
        }

        [DataMember]
        public bool SimDriveAktiv
        {
            get => _SimDriveAktiv;
            set => _SimDriveAktiv = value;
        }

        /// <summary>
        /// DateTime is a value type, so if this is never set it reads DateTime.MinValue rather than
        /// null.
        /// </summary>
        [DataMember]
        public DateTime AblaufDatum
        {
            get => _Ablaufdatum;
            set => _Ablaufdatum = value;
        }
    }
}
