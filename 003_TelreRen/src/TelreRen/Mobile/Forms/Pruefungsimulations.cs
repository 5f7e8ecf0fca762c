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
                // Values are converted to local time; a value equal to the current one is skipped,
                // so no conversion happens for it.
                if (value != datum)
                {
                    datum = value.ToLocalTime();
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
