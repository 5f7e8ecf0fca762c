using Newtonsoft.Json;
using System;
using SQLite;

namespace TelreRen.Mobile.Forms
{
    /// <summary>
    /// Stored mock exam result; fields marked JsonIgnore stay local and are not sent in the JSON.
    /// </summary>
    public class Pruefungsimulations
    {
        [PrimaryKey, AutoIncrement]
        public long ID { get; set; }
        public string Klasse { get; set; }
        private DateTime datum;
        public DateTime Datum {
            get
            {
                return datum;
            }
            set
            {
                // Values are converted to local time; an unspecified one, as read back from the
                // database, is taken as local. A value equal to the current one is skipped.
                if (value != datum)
                {
                    datum = value.Kind == DateTimeKind.Unspecified ? DateTime.SpecifyKind(value, DateTimeKind.Local) : value.ToLocalTime();
                }
            }
        }
        public int Bestanden { get; set; }
        public int VersionID { get; set; }
        public int Vorpruefung { get; set; }
        [JsonIgnore]
        public long SchuelerPruefungsimulation_Pruefungsimulation_ID { get; set; }

        /// <summary>
        /// Holds the JSON from PruefungsAntwort.AsJson, which must fit in this column length.
        /// </summary>
        [MaxLength(8000)]
        public string Antworten { get; set; }
        [JsonIgnore]
        public int AufServer { get; set; }
    }
}
