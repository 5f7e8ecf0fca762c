using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace BribeVo
{
    /// <summary>
    /// Compact per-question answer record; short JSON names keep the serialized list small for
    /// storage in a length-limited column.
    /// </summary>
    public class PruefungsAntwort
    {
        [JsonProperty(PropertyName = "R")]
        [JsonConverter(typeof(BoolConverter))]
        public bool IstRichtig { get; set; }
        [JsonProperty(PropertyName = "A1")]
        [JsonConverter(typeof(BoolConverter))]
        public bool Antwort1 { get; set; }
        [JsonProperty(PropertyName = "A2")]
        [JsonConverter(typeof(BoolConverter))]
        public bool Antwort2 { get; set; }
        [JsonProperty(PropertyName = "A3")]
        [JsonConverter(typeof(BoolConverter))]
        public bool Antwort3 { get; set; }
        [JsonProperty(PropertyName = "AW1")]
        public string AntwortWert1 { get; set; }
        [JsonProperty(PropertyName = "AW2")]
        public string AntwortWert2 { get; set; }
        [JsonProperty(PropertyName = "K")]
        public string Klasse { get; set; }
        [JsonProperty(PropertyName = "F")]
        public int FrageID { get; set; }

        /// <summary>
        /// Writes booleans as 1 or 0 and reads back "1" or "true" in any case; every other value,
        /// including "0" and "false", reads as false.
        /// </summary>
        public class BoolConverter : JsonConverter
        {
            public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
            {
                var boolean = (bool)value;
                if (boolean)
                    writer.WriteValue(1);
                else
                    writer.WriteValue(0);
            }

            public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
            {
                // A null token leaves reader.Value null, so ToString throws here.
                return reader.Value.ToString() == "1" || reader.Value.ToString().ToLower() == "true";
            }

            public override bool CanConvert(Type objectType)
            {
                return objectType == typeof(bool);
            }
        }

        public static string AsJson(List<PruefungsAntwort> pruefungsAntworten)
        {
            try
            {
                // DefaultValueHandling.Ignore drops false flags, zero numbers and null strings, so
                // an unanswered question serializes to little more than its non-default fields.
                return JsonConvert.SerializeObject(pruefungsAntworten, Newtonsoft.Json.Formatting.None, new JsonSerializerSettings
                {
                    NullValueHandling = NullValueHandling.Ignore,
                    DefaultValueHandling = DefaultValueHandling.Ignore
                });
            }
            catch
            {
                // Any serialization failure yields an empty string instead of an exception, so
                // callers must treat "" as no data.
                return "";
            }
        }

        public static List<PruefungsAntwort> FromJson(string json)
        {
            // Properties omitted by AsJson come back as their defaults, which matches what was
            // dropped when writing.
            return JsonConvert.DeserializeObject<List<PruefungsAntwort>>(json, new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore, DefaultValueHandling = DefaultValueHandling.Ignore });
        }
    }
}
