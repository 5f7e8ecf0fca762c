/*
 * Serializable record of one answer: a class string, two int flags, up to three nullable answer
 * codes, two answer-value strings, a date, the SylevexNr string, an ID and a correctness flag.
 * Each property only reads or writes its backing field, with no checks or conversion. When
 * DataContractSerializer writes it, members marked EmitDefaultValue = false are left out while
 * they hold their default, so a receiver sees them as absent rather than as null or 0.
 */
using System;
using System.Runtime.Serialization;

namespace ServiceModel.Hilfsklassen
{
    [DataContract]
    public class EmitAntwort
    {
        #region Felder
        private string _Klasse;
        private int _IstGrundstoff;
        private int? _Antwort1;
        private int? _Antwort2;
        private int? _Antwort3;
        private string _AntwortWert1;
        private string _AntwortWert2;
        private DateTime _Datum;
        private string _SylevexNr;
        private int _ID;
        private int _IstRichtig;
        #endregion

        #region Properties

        [DataMember(EmitDefaultValue = false)]
        public string Klasse
        {
            get { return this._Klasse; }
            set { this._Klasse = value; }
        }

        /// <summary>
        /// IstGrundstoff is an int, not a bool; a value of 0 is its default and is therefore left
        /// out of the serialized output.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public int IstGrundstoff
        {
            get { return this._IstGrundstoff; }
            set { this._IstGrundstoff = value; }
        }

        /// <summary>
        /// For these int? members the default is null, so only null is omitted; an answer of 0 is
        /// still written.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public int? Antwort1
        {
            get { return this._Antwort1; }
            set { this._Antwort1 = value; }
        }

        [DataMember(EmitDefaultValue = false)]
        public int? Antwort2
        {
            get { return this._Antwort2; }
            set { this._Antwort2 = value; }
        }

        [DataMember(EmitDefaultValue = false)]
        public int? Antwort3
        {
            get { return this._Antwort3; }
            set { this._Antwort3 = value; }
        }

        [DataMember(EmitDefaultValue = false)]
        public string AntwortWert1
        {
            get { return this._AntwortWert1; }
            set { this._AntwortWert1 = value; }
        }

        [DataMember(EmitDefaultValue = false)]
        public string AntwortWert2
        {
            get { return this._AntwortWert2; }
            set { this._AntwortWert2 = value; }
        }

        /// <summary>
        /// Datum carries no EmitDefaultValue setting, so it is always written, as DateTime.MinValue
        /// if it was never set.
        /// </summary>
        [DataMember]
        public DateTime Datum
        {
            get { return this._Datum; }
            set { this._Datum = value; }
        }

        /// <summary>
        /// SylevexNr is also always written, appearing as a nil element when null.
        /// </summary>
        [DataMember]
        public string SylevexNr
        {
            get { return this._SylevexNr; }
            set { this._SylevexNr = value; }
        }

        /// <summary>
        /// An ID of 0 is omitted, as is an IstRichtig of 0, so a reader must treat a missing member
        /// as 0.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public int ID
        {
            get { return this._ID; }
            set { this._ID = value; }
        }

        [DataMember(EmitDefaultValue = false)]
        public int IstRichtig
        {
            get { return this._IstRichtig; }
            set { this._IstRichtig = value; }
        }
        #endregion
    }
}
