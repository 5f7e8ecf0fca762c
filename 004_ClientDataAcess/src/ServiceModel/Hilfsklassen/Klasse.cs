/*
 * In-memory model without a DataContract attribute that holds a Bezeichnung, two string lists and
 * five flags. Each is a pass-through property with no validation, and the flags start out false.
 */
using System.Collections.Generic;

namespace ServiceModel.Hilfsklassen
{
    public class Klasse
    {
        private List<string> _Vorgaenger;
        private List<string> _Nachfolger;
        private string _Name;
        private bool _IstGewaehlt;
        private bool _IstWaehlbar;
        private bool _HatVorbesitz;
        private bool _BrauchtVorbesitz_B;
        private bool _BrauchtVorbesitz_C;

        /// <summary>
        /// The property name differs from its field: UebergeordneteKlassen reads and writes
        /// _Vorgaenger, and the list stays null until it is assigned.
        /// </summary>
        public List<string> UebergeordneteKlassen
        {
            get => _Vorgaenger;
            set => _Vorgaenger = value;
        }

        /// <summary>
        /// Backed by _Nachfolger and null until set; the getter returns the same list reference
        /// that was assigned, so a change made through either reference is seen by both.
        /// </summary>
        public List<string> UntergeordneteKlassen
        {
            get => _Nachfolger;
            set => _Nachfolger = value;
        }

        public string Bezeichnung
        {
            get => _Name;
            set => _Name = value;
        }

        public bool IstGewaehlt
        {
            get => _IstGewaehlt;
            set => _IstGewaehlt = value;
        }

        public bool IstWaehlbar
        {
            get => _IstWaehlbar;
            set => _IstWaehlbar = value;
        }

        public bool HatVorbesitz
        {
            get => _HatVorbesitz;
            set => _HatVorbesitz = value;
        }

        public bool BrauchtVorbesitz_B
        {
            get => _BrauchtVorbesitz_B;
            set => _BrauchtVorbesitz_B = value;
        }

        public bool BrauchtVorbesitz_C
        {
            get => _BrauchtVorbesitz_C;
            set => _BrauchtVorbesitz_C = value;
        }
    }
}
