/*
 * Holds a guid string and a name; SynAntwort carries one as FahrschulModus.
 */
using System;

namespace ServiceModel.Hilfsklassen
{
    public class FahrschulModus
    {
        public string Guid { get; set; }
        public string Name { get; set; }
    }
}
