/*
 * Holds one exam simulation result with its answers; the correct and wrong answer views are worked
 * out from AlleAntworten when read, so only that list carries answer data through JSON.
 */
namespace ClientDataAcess
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Newtonsoft.Json;
    public class Pruefungsimulation
    {
        public int Id { get; set; }
        public string Klasse { get; set; }
        public DateTime? Datum { get; set; }
        public bool? Bestanden { get; set; }
        public bool? AufMobil { get; set; }
        public int VersionId { get; set; }

        public bool IstVorpruefung { get; set; }


        public List<PruefungsAntwort> AlleAntworten { get; set; }


        /// <summary>
        /// Newtonsoft skips this when serializing; the filter is deferred and runs again over
        /// AlleAntworten on each enumeration.
        /// </summary>
        [JsonIgnore]
        public IEnumerable<PruefungsAntwort> RichtigeAntworten
        {
            get
            {
                return AlleAntworten.Where(x => x.IstRichtig);
            }
        }

        [JsonIgnore]
        public IEnumerable<PruefungsAntwort> FalscheAntworten
        {
            get
            {
                return AlleAntworten.Where(x => !x.IstRichtig);
            }
        }
    }
}
