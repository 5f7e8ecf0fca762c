/*
 * Data contract that pairs a Klasse string with an integer Bestanden; both properties carry
 * DataMember, so exactly these two values are serialized.
 */
using System.Runtime.Serialization;

namespace ServiceModel.Hilfsklassen
{
    [DataContract]
    public class EmitKlasse
    {
        private string _Klasse;
        private int _Bestanden;

        [DataMember]
        public string Klasse
        {
            get => _Klasse;
            set => _Klasse = value;
        }

        [DataMember]
        public int Bestanden
        {
            get => _Bestanden;
            set => _Bestanden = value;
        }
    }
}
