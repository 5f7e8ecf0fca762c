/*
 * Holds answer data: Antwort is one answer option with its typed, correct and entered text.
 * Antworten is a stored answer row whose attributes decide which properties become SQLite columns
 * and which become JSON fields. fromBasisAntwort copies a BasisAntwort into the row, and
 * toBasisAntwort copies it back out, turning DegenerNr from text to int and back.
 */
using System;
using ServiceModel.Hilfsklassen;
using SQLite;
using Newtonsoft.Json;

namespace BribeVo
{
    /// <summary>
    /// One answer option; the constructor sets IsSelected to false, so each new option starts
    /// unselected.
    /// </summary>
    public class Antwort
    {
        public AnswerType Typ { get; set; }
        public string Text { get; set; }
        public string TextVorne { get; set; }
        public int IsCorrect { get; set; }
        public string CorrectAnswerText { get; set; }
        public string EnteredText { get; set; }
        public int AntwortNummer { get; set; }
        public bool IsSelected { get; set; }

        public Antwort()
        {
            IsSelected = false;
        }
    }

    public class Antworten
    {
        /// <summary>
        /// Kept only in memory: it is neither a SQLite column nor serialized, and the conversion
        /// methods fill and read it.
        /// </summary>
        [Ignore]
        [JsonIgnore]
        public Int32 ID { get; set; }

        /// <summary>
        /// Database key, assigned by SQLite on insert and left out of JSON.
        /// </summary>
        [PrimaryKey]
        [AutoIncrement]
        [JsonIgnore]
        public long rowid { get; set; }


        public DateTime Datum { get; set; }
        /// <summary>
        /// Stored in the column SylevexNr, although the property is named DegenerNr.
        /// </summary>
        [Column("SylevexNr")]
        public Int32 DegenerNr { get; set; }
        public Int32 IstRichtig { get; set; }
        public Int32? Antwort1 { get; set; }
        public Int32? Antwort2 { get; set; }
        public Int32? Antwort3 { get; set; }
        public string AntwortWert1 { get; set; }
        public string AntwortWert2 { get; set; }
        public long? Pruefungsimulations_ID { get; set; }

        /// <summary>
        /// Serialized under the short JSON name K.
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
        /// Not a SQLite column, but still written to JSON.
        /// </summary>
        [Ignore]
        public int? IstGrundstoff { get; set; }

        public Antworten()
        {
        }

        /// <summary>
        /// Copies each field from a BribeVo.BasisAntwort, and a null ID becomes 0. int.Parse throws
        /// if DegenerNr is null or not a whole number: "42" gives 42, but "4a" fails.
        /// </summary>
        public void fromBasisAntwort(BasisAntwort b)
        {
            this.ID = b.ID == null ? 0 : (Int32)b.ID;
            this.Datum = b.Datum;
            this.DegenerNr = int.Parse(b.DegenerNr);
            this.IstRichtig = b.IstRichtig;
            this.Antwort1 = b.Antwort1;
            this.Antwort2 = b.Antwort2;
            this.Antwort3 = b.Antwort3;
            this.AntwortWert1 = b.AntwortWert1;
            this.AntwortWert2 = b.AntwortWert2;
            this.Klasse = b.Klasse;
            this.Pruefungsimulations_ID = b.Pruefungsimulations_ID;
            this.KastenNr = b.KastenNr;
        }
        /// <summary>
        /// Does the same copy for the ServiceModel BasisAntwort, but this overload leaves KastenNr
        /// unchanged.
        /// </summary>
        public void fromBasisAntwort(ServiceModel.Hilfsklassen.BasisAntwort b)
        {
            this.ID = b.ID == null ? 0 : (Int32)b.ID;
            this.Datum = b.Datum;
            this.DegenerNr = int.Parse(b.DegenerNr);
            this.IstRichtig = b.IstRichtig;
            this.Antwort1 = b.Antwort1;
            this.Antwort2 = b.Antwort2;
            this.Antwort3 = b.Antwort3;
            this.AntwortWert1 = b.AntwortWert1;
            this.AntwortWert2 = b.AntwortWert2;
            this.Klasse = b.Klasse;
            this.Pruefungsimulations_ID = b.Pruefungsimulations_ID == null ? null : (long?)b.Pruefungsimulations_ID;
        }
        /// <summary>
        /// Builds a new BasisAntwort with ID widened to long and DegenerNr as text, so 42 becomes
        /// "42". KastenNr is not copied.
        /// </summary>
        public BasisAntwort toBasisAntwort()
        {
            BasisAntwort b = new BasisAntwort();
            b.ID = (long)this.ID;
            b.Datum = this.Datum;
            b.DegenerNr = this.DegenerNr.ToString();
            b.IstRichtig = this.IstRichtig;
            b.Antwort1 = this.Antwort1;
            b.Antwort2 = this.Antwort2;
            b.Antwort3 = this.Antwort3;
            b.AntwortWert1 = this.AntwortWert1;
            b.AntwortWert2 = this.AntwortWert2;
            b.Klasse = this.Klasse;
            b.Pruefungsimulations_ID = this.Pruefungsimulations_ID;
            return b;
        }
    }
}
