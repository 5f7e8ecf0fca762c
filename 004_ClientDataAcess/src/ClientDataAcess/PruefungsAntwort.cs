using System.Collections.Generic;
using Newtonsoft.Json;

namespace ClientDataAcess
{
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

        public static string AsJson(List<PruefungsAntwort> pruefungsAntworten)
        {
            try
            {
                var result = JsonConvert.SerializeObject(pruefungsAntworten, Formatting.None,
                    new JsonSerializerSettings {NullValueHandling = NullValueHandling.Ignore, DefaultValueHandling = DefaultValueHandling.Ignore}
                );
                return result;
            }
            catch
            {
                return "";
            }
        }

        public static List<PruefungsAntwort> FromJson(string json)
        {
            var result = JsonConvert.DeserializeObject<List<PruefungsAntwort>>(json,
                new JsonSerializerSettings {NullValueHandling = NullValueHandling.Ignore, DefaultValueHandling = DefaultValueHandling.Ignore}
            );
            return result;
        }

        public class BoolConverter : JsonConverter
        {
            public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
            {
                if ((bool)value) writer.WriteValue(1); else writer.WriteValue(0);
            }

            public override object ReadJson(JsonReader reader, System.Type objectType, object existingValue, JsonSerializer serializer)
            {
                return reader.Value.ToString() == "1" || reader.Value.ToString().ToLower() == "true";
            }

            public override bool CanConvert(System.Type objectType)
            {
                return objectType == typeof(bool);
            }
        }
    }
}
