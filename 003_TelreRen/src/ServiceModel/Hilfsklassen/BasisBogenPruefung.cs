/*
 * Data-only record for one exam sheet result. It holds its answers both as a list and as a string,
 * plus integer fields such as Bestanden and Ersterwerb.
 */
using System;
using System.Collections.Generic;

namespace ServiceModel.Hilfsklassen
{
    public class BasisBogenPruefung
    {
        public long ID { get; set; }
        public int Bestanden { get; set; }
        public DateTime? Datum { get; set; }
        public List<BasisAntwort> Antworten { get; set; }
        public string AntwortenString { get; set; }
        public int? VersionId { get; set; }
        public int BogenNr { get; set; }
        public int KlasseId { get; set; }
        public int Ersterwerb { get; set; }
    }
}
