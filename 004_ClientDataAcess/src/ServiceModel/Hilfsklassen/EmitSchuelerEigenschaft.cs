/*
 * Data contract holding two strings exposed as Eigenschaftsname and Eigenschaftswert; DataMember
 * sits on the properties, so those names, not _Name and _Wert, appear when serialized.
 */
using System.Runtime.Serialization;

namespace ServiceModel.Hilfsklassen
{
    [DataContract]
    public class EmitSchuelerEigenschaft
    {
        private string _Name;
        private string _Wert;

        [DataMember]
        public string Eigenschaftsname
        {
            get => _Name;
            set => _Name = value;
        }

        [DataMember]
        public string Eigenschaftswert
        {
            get => _Wert;
            set => _Wert = value;
        }
    }
}
