/*
 * Holds one answer record that is both stored as a SQLite row and serialized as JSON, with
 * attributes choosing for each property which of the two it takes part in.
 */
using System;
using FFImageLoading.Forms;
using ICSharpCode.SharpZipLib.Zip;
using MR.Gestures;
using Newtonsoft.Json;
using PCLStorage;
using SQLite;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;


namespace TelreRen.Mobile.Forms
{
    public class Antworten
    {
        /// <summary>
        /// Excluded from both the table and the JSON, so it exists only in memory.
        /// </summary>
        [Ignore]
        [JsonIgnore]
        public int ID { get; set; }
        /// <summary>
        /// The table key is assigned by SQLite's AutoIncrement and is kept out of the JSON.
        /// </summary>
        [PrimaryKey, AutoIncrement]
        [JsonIgnore]
        public long rowid { get; set; }
        public DateTime Datum { get; set; }
        public int DegenerNr { get; set; }
        public int IstRichtig { get; set; }
        public int? Antwort1 { get; set; }
        public int? Antwort2 { get; set; }
        public int? Antwort3 { get; set; }
        public string AntwortWert1 { get; set; }
        public string AntwortWert2 { get; set; }
        public long? Pruefungsimulations_ID { get; set; }
        /// <summary>
        /// Serialized under the short name K instead of Klasse.
        /// </summary>
        [JsonProperty(PropertyName = "K")]
        public string Klasse { get; set; }
        [JsonIgnore]
        public long SchuelerAntwort_Antwort_ID { get; set; }
        [JsonIgnore]
        public int AufServer { get; set; }
        [Ignore]
        [JsonIgnore]
        public int KastenNr { get; set; }
        /// <summary>
        /// Goes into the JSON but is not stored as a column.
        /// </summary>
        [Ignore]
        public int? IstGrundstoff { get; set; }
    }
}
