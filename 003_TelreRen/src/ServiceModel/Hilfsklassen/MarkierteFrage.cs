/*
 * One flag state for a question number with an optional date; PostMarkierteFrageRequest sends a
 * list of them.
 */
using System;

namespace ServiceModel.Hilfsklassen
{
    public class MarkierteFrage
    {
        public int FrageNr { get; set; }
        public DateTime? Datum { get; set; }
        public bool IstMarkiert { get; set; }
    }
}
