/*
 * Serializable pair of a Name and a Guid, both strings and both always written.
 */
using System;
using System.Runtime.Serialization;

namespace ServiceModel.Hilfsklassen
{
    [DataContract]
    public class FahrschulModus
    {
        #region Properties
        [DataMember]
        public String Name { get; set; }
        [DataMember]
        public String Guid { get; set; }
        #endregion
    }
}
