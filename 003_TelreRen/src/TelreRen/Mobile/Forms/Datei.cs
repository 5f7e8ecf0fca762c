/*
 * Describes one file as a SQLite row keyed by Name, with IstGrundstoff held only in memory beside
 * the stored Grundstoff column.
 */
using System;
using SQLite;

namespace TelreRen.Mobile.Forms
{
    public class Datei
    {
        [SQLite.PrimaryKey]
        public string Name { get; set; }

        public string Version { get; set; }

        public string ContentTyp { get; set; }

        public string Typ { get; set; }

        public string Status { get; set; }

        public bool Grundstoff { get; set; }

        public string Klasse { get; set; }
        [Ignore]
        public bool IstGrundstoff { get; set; }
    }
}
