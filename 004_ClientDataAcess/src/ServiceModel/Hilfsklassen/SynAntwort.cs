/*
 * Serializable sync response holding a Status, a CheckSumme, an optional Nachricht, a student,
 * answer and exam lists, their string counterparts BasisAntworten and BasisPruefungen, Settings,
 * Einstellungen and a FahrschulModus. Every property is a plain field accessor. Except for Status
 * and CheckSumme, members are omitted from the output while null. Only the two lists created in
 * the constructor are non-null from the start, so an empty list is still written while other unset
 * members disappear. The lists and their string counterparts are separate fields, and nothing here
 * keeps them consistent.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace ServiceModel.Hilfsklassen
{
    [DataContract]
    public class SynAntwort
    {
        #region Felder
        private string _Status;
        private string _CheckSumme;
        private string _Nachricht;
        private SynSchueler _Schueler;
        private List<BasisAntwort> _Antworten;
        private string _BasisAntworten;
        private List<EmitSchuelerEigenschaft> _Settings;
        private string _BasisPruefungen;
        private List<BasisPruefung> _Pruefungsimulationen;
        private Einstellungen _Einstellungen;
        private FahrschulModus _FahrschulModus;
        #endregion

        #region Konstruktoren
        /// <summary>
        /// Antworten and Pruefungsimulationen start empty so callers can Add to them directly.
        /// Settings is not created and stays null, so it is omitted until assigned.
        /// </summary>
        public SynAntwort()
        {
            Antworten = new List<BasisAntwort>();
            Pruefungsimulationen = new List<BasisPruefung>();
        }
        #endregion

        #region Properties

        [DataMember]
        public string Status
        {
            get { return this._Status; }
            set { this._Status = value; }
        }

        /// <summary>
        /// CheckSumme is always written, even when null, as is Status.
        /// </summary>
        [DataMember]
        public string CheckSumme
        {
            get { return this._CheckSumme; }
            set { this._CheckSumme = value; }
        }

        [DataMember(EmitDefaultValue = false)]
        public string Nachricht
        {
            get { return this._Nachricht; }
            set { this._Nachricht = value; }
        }

        /// <summary>
        /// The wire name follows the property, SynSchueler, not the _Schueler field behind it.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public SynSchueler SynSchueler
        {
            get { return this._Schueler; }
            set { this._Schueler = value; }
        }

        [DataMember(EmitDefaultValue = false)]
        public List<BasisAntwort> Antworten
        {
            get { return this._Antworten; }
            set { this._Antworten = value; }
        }

        /// <summary>
        /// BasisAntworten is a single string sent beside the Antworten list; setting one does not
        /// change the other.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public string BasisAntworten
        {
            get { return this._BasisAntworten; }
            set { this._BasisAntworten = value; }
        }

        [DataMember(EmitDefaultValue = false)]
        public List<EmitSchuelerEigenschaft> Settings
        {
            get { return this._Settings; }
            set { this._Settings = value; }
        }
        
        [DataMember(EmitDefaultValue = false)]
        public string BasisPruefungen
        {
            get { return this._BasisPruefungen; }
            set { this._BasisPruefungen = value; }
        }

        /// <summary>
        /// Set this to null to drop the member from the output, because the empty list from the
        /// constructor is not a default value and is still emitted.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public List<BasisPruefung> Pruefungsimulationen
        {
            get { return this._Pruefungsimulationen; }
            set { this._Pruefungsimulationen = value; }
        }
        
        [DataMember(EmitDefaultValue=false)]
        public Einstellungen Einstellungen
        {
            get { return this._Einstellungen; }
            set { this._Einstellungen = value; }
        }

        [DataMember(EmitDefaultValue = false)]
        public FahrschulModus FahrschulModus
        {
            get { return this._FahrschulModus; }
            set { this._FahrschulModus = value; }
        }

        #endregion
    }
}
