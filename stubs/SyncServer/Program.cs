// Stand-in for the maker's sync/registration servers (and media CDN): a small working replacement, bound to 127.0.0.1 only.
// Start:  dotnet run --project stubs/SyncServer -- --port 5099 [--data DIR]
//   --data keeps the state in DIR/server.json (else in memory); media/ beside the program holds files.json + one folder
//   per archive.
// Admin routes (for tests and tries; the only way a learner or a driving school becomes known):
//   POST /admin/learner    {email, password, vorname, name[, version, klassen:["B"], sprache, erstErwerb, lizenz, abgelaufen, reset,
//                           ablaufDatum, einblendungAktiv, pruefungSchwellwert]}
//        creates or updates the learner with that email; lizenz is a plain string the apps read as flags ("" by default,
//        no "PM"/"AR" prefix: those would unlock purchase features); abgelaufen=true makes login and sync answer
//        "Lizenz abgelaufen"; reset=true sets the reset date and clears the stored learning state; ablaufDatum (shown as
//        "gültig bis"), einblendungAktiv (the Forms app's promotion page) and pruefungSchwellwert (the exam's knowledge
//        threshold) are sent in the settings as they are and grant nothing.  -> {ID}
//   POST /admin/fahrschule {code, name}
// Boxes (Syn/v3/DownloadFrageStatus): the uploaded answers are replayed with each question's GewFehler, read at start from
//   the apps' sample catalogues (kataloge/android, kataloge/forms beside the program, copied there by SyncServer.csproj),
//   by the box rule of the app whose catalogue holds the learner's version (12: the Android app's, 18/19: the Forms app's).
// App routes (an optional /api prefix and the case of the path are ignored; bodies may be gzip; dates /Date(ms+zzzz)/ or ISO):
//   POST Syn/RegisterDevice, Syn/RegisterFahrschulGeraet, Syn/KennwortAnfrage, Syn/KennwortReset, Syn/LizenzVerlaengern,
//        Syn/PostMarkierteFrage, Syn/WechselKatalog, Syn/v3/{Upload,Download}Einstellungen, Syn/v3/UploadAllAntworten,
//        Syn/v3/UploadPruefungen, Syn/v3/DownloadLastTenPruefungen, Syn/v3/DownloadFrageStatus, Syn/v3/DownloadReset,
//        Syn/v3/DownloadSchwersteFragen, Syn/v3/{Upload,Download}BogenPruefungen, Syn/v3/DownloadETeacherDaten,
//        Syn/v3/UploadETeacherVideoTeilnahmen, Download/FileList, Authenticate, Schueler/RegisterSchueler,
//        Schueler/SucheFahrschule, Schueler/SendeAnfrage, Registrieren/LizenzPruefenRequest
//   GET|HEAD .../filesAndroid.xml (file list XML), .../Download/<archive name> (zip of the archive's folder)
// Licence routes always refuse; this server makes no key and passes no licence check.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Xml.Linq;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Logging;
using SQLite;

namespace SyncServer
{
    public class Learner
    {
        public long ID { get; set; }
        public string Email { get; set; }
        public string Password { get; set; }
        public string Vorname { get; set; }
        public string Name { get; set; }
        public string Lizenz { get; set; } = "";
        public string Sprache { get; set; } = "DE";
        public int Version { get; set; }
        public bool ErstErwerb { get; set; } = true;
        public List<string> Klassen { get; set; } = new List<string> { "B" };
        public int ThemaKatalogId { get; set; } = 1;
        public int Revision { get; set; }
        public bool Abgelaufen { get; set; }
        public DateTime Registriert { get; set; } = DateTime.Now;
        public string Zuruecksetzen { get; set; }
        public string Fahrschulcode { get; set; }
        public string Fahrschulname { get; set; }
        public JsonArray Antworten { get; set; } = new JsonArray();
        public JsonArray Pruefungen { get; set; } = new JsonArray();
        public Dictionary<string, JsonObject> Markiert { get; set; } = new Dictionary<string, JsonObject>();
        public Dictionary<string, JsonObject> Bogen { get; set; } = new Dictionary<string, JsonObject>();
        public Dictionary<string, JsonObject> Teilnahmen { get; set; } = new Dictionary<string, JsonObject>();
        public string AblaufDatum { get; set; } = "0001-01-01T00:00:00";
        public bool EinblendungAktiv { get; set; }
        public int PruefungSchwellwert { get; set; }

        static string Hmac(string key, string text) =>
            Convert.ToHexString(new HMACMD5(Encoding.UTF8.GetBytes(key)).ComputeHash(Encoding.UTF8.GetBytes(text)));

        // NutzerId as the apps derive it from email and password, with the placeholder keys and salts as they stand in
        // the code: BribeVo (Sync.cs / DBController.GetMD5Hash) and the Forms app (login, registration, password reset).
        public bool Matches(string nutzerId)
        {
            if (string.IsNullOrEmpty(nutzerId)) return false;
            var e = Email.ToLowerInvariant();
            return new[] { Hmac("YOUR_PASSWORD_KEY", e + "<PASSWORD_SALT>" + Password) }
                .Concat(new[] { "_salt_placeholder", "_fenvizag", "_SALT_PLACEHOLDER" }.Select(s => Hmac("HMAC_KEY_PLACEHOLDER", e + s + Password)))
                .Contains(nutzerId.ToUpperInvariant());
        }
    }

    public class State
    {
        public long NextId { get; set; } = 1001;
        public List<Learner> Learners { get; set; } = new List<Learner>();
        public Dictionary<string, string> Fahrschulen { get; set; } = new Dictionary<string, string>();
    }

    public class Gewicht
    {
        public int Version { get; set; }
        public int Nr { get; set; }
        public int GewFehler { get; set; }
    }

    public class MediaEntry
    {
        public string Name { get; set; }
        public string Ordner { get; set; }
        public string ContentTyp { get; set; }
        public string Typ { get; set; }
        public string Version { get; set; }
        public string Klasse { get; set; }
        public bool IstGrundstoff { get; set; }
        public int Width { get; set; }
        public int Height { get; set; }
        public int KatalogVersion { get; set; }
        public string Parent { get; set; }
    }

    public static class Program
    {
        const string Refused = "Der Lizenzcode ist ungültig.";
        static readonly JsonSerializerOptions Opts = new JsonSerializerOptions { PropertyNameCaseInsensitive = true };
        static readonly JsonNodeOptions NodeOpts = new JsonNodeOptions { PropertyNameCaseInsensitive = true };
        static State state = new State();
        static string dataFile, mediaDir = Path.Combine(AppContext.BaseDirectory, "media");
        static List<MediaEntry> media = new List<MediaEntry>();
        static readonly Dictionary<string, byte[]> zips = new Dictionary<string, byte[]>();
        static readonly HashSet<string> sessions = new HashSet<string>();
        // catalogue version -> (the Forms app's catalogue?, question Nr -> GewFehler)
        static readonly Dictionary<int, (bool Forms, Dictionary<int, int> Gew)> kataloge = new Dictionary<int, (bool, Dictionary<int, int>)>();

        public static void Main(string[] args)
        {
            var builder = WebApplication.CreateBuilder(args);
            var cfg = builder.Configuration;
            builder.WebHost.UseUrls("http://127.0.0.1:" + (cfg["port"] ?? "5099"));
            builder.Logging.SetMinimumLevel(LogLevel.Warning);
            if (File.Exists(Path.Combine(mediaDir, "files.json")))
                media = JsonSerializer.Deserialize<List<MediaEntry>>(File.ReadAllText(Path.Combine(mediaDir, "files.json")), Opts);
            foreach (var f in Directory.GetFiles(Path.Combine(AppContext.BaseDirectory, "kataloge"), "*", SearchOption.AllDirectories))
                using (var db = new SQLiteConnection(f, SQLiteOpenFlags.ReadOnly))
                    foreach (var g in db.Query<Gewicht>("select v.Version_ID as Version, f.Nr, f.GewFehler from Fragen f join FragenVersions v on v.Frage_ID = f.ID"))
                    {
                        if (!kataloge.ContainsKey(g.Version)) kataloge[g.Version] = (Path.GetFileName(Path.GetDirectoryName(f)) == "forms", new Dictionary<int, int>());
                        kataloge[g.Version].Gew[g.Nr] = g.GewFehler;
                    }
            if (cfg["data"] != null)
            {
                Directory.CreateDirectory(cfg["data"]);
                dataFile = Path.Combine(cfg["data"], "server.json");
                if (File.Exists(dataFile)) state = JsonSerializer.Deserialize<State>(File.ReadAllText(dataFile), Opts);
            }
            var app = builder.Build();
            app.MapPost("/admin/learner", async (HttpRequest r) => Locked(AdminLearner, await Body(r)));
            app.MapPost("/admin/fahrschule", async (HttpRequest r) => Locked(b => { state.Fahrschulen[(Str(b, "code") ?? "").Trim().ToUpperInvariant()] = Str(b, "name"); return Ans("OK"); }, await Body(r)));
            app.MapPost("/{**path}", async (HttpContext c) => { var b = await Body(c.Request); lock (state) return Post(c, b); });
            app.MapMethods("/{**path}", new[] { "GET", "HEAD" }, (HttpContext c) => Get(c.Request.Path.Value));
            app.Run();
        }

        static IResult Locked(Func<JsonObject, JsonObject> f, JsonObject body)
        {
            lock (state)
            {
                var r = f(body);
                Save();
                return r == null ? Results.BadRequest() : Results.Json(r);
            }
        }

        static void Save()
        {
            if (dataFile != null) File.WriteAllText(dataFile, JsonSerializer.Serialize(state));
        }

        static JsonObject AdminLearner(JsonObject b)
        {
            var email = (Str(b, "email") ?? "").Trim();
            var lizenz = Str(b, "lizenz");
            var l = state.Learners.FirstOrDefault(x => x.Email.Equals(email, StringComparison.OrdinalIgnoreCase));
            if (email == "" || (l == null && Str(b, "password") == null)
                || (lizenz != null && (lizenz.StartsWith("PM", StringComparison.OrdinalIgnoreCase) || lizenz.StartsWith("AR", StringComparison.OrdinalIgnoreCase))))
                return null;
            if (l == null) state.Learners.Add(l = new Learner { ID = state.NextId++, Email = email });
            l.Password = Str(b, "password") ?? l.Password;
            l.Vorname = Str(b, "vorname") ?? l.Vorname;
            l.Name = Str(b, "name") ?? l.Name;
            l.Sprache = Str(b, "sprache") ?? l.Sprache;
            if (b["version"] != null) l.Version = Int(b["version"]);
            if (b["klassen"] is JsonArray k) l.Klassen = k.Select(x => x.ToString()).ToList();
            if (b["erstErwerb"] != null) l.ErstErwerb = Int(b["erstErwerb"]) == 1;
            if (b["abgelaufen"] != null) l.Abgelaufen = Int(b["abgelaufen"]) == 1;
            l.Lizenz = lizenz ?? l.Lizenz;
            if (b["ablaufDatum"] != null) l.AblaufDatum = Date(b["ablaufDatum"]).DateTime.ToString("s");
            if (b["einblendungAktiv"] != null) l.EinblendungAktiv = Int(b["einblendungAktiv"]) == 1;
            if (b["pruefungSchwellwert"] != null) l.PruefungSchwellwert = Int(b["pruefungSchwellwert"]);
            if (b["reset"] != null && Int(b["reset"]) == 1)
            {
                l.Zuruecksetzen = DateTime.Now.ToString("o");
                l.Antworten.Clear();
                l.Markiert.Clear();
            }
            if (new[] { "klassen", "sprache", "erstErwerb", "version", "lizenz" }.Any(k => b[k] != null)) l.Revision++;
            return new JsonObject { ["ID"] = l.ID };
        }

        static async Task<JsonObject> Body(HttpRequest r)
        {
            var ms = new MemoryStream();
            await r.Body.CopyToAsync(ms);
            var bytes = ms.ToArray();
            if (r.Headers.ContentEncoding.ToString().Contains("gzip") || (bytes.Length > 1 && bytes[0] == 0x1f && bytes[1] == 0x8b))
            {
                try
                {
                    var unzipped = new MemoryStream();
                    using (var gz = new GZipStream(new MemoryStream(bytes), CompressionMode.Decompress)) gz.CopyTo(unzipped);
                    bytes = unzipped.ToArray();
                }
                catch (InvalidDataException) { }
            }
            try
            {
                if (JsonNode.Parse(Encoding.UTF8.GetString(bytes).TrimStart('\uFEFF'), NodeOpts) is JsonObject o) { NormDates(o); return o; }
            }
            catch (JsonException) { }
            return new JsonObject(NodeOpts);
        }

        // ServiceStack writes dates as /Date(ms+zzzz)/, Newtonsoft as ISO: everything is stored as ISO.
        static void NormDates(JsonNode n)
        {
            if (n is JsonObject o)
                foreach (var k in o.Select(p => p.Key).ToList()) { var d = MsDate(o[k]); if (d != null) o[k] = d; else NormDates(o[k]); }
            else if (n is JsonArray a)
                for (int i = 0; i < a.Count; i++) { var d = MsDate(a[i]); if (d != null) a[i] = d; else NormDates(a[i]); }
        }

        static string MsDate(JsonNode n)
        {
            if (!(n is JsonValue v) || !v.TryGetValue(out string s)) return null;
            var m = Regex.Match(s, @"^/Date\((-?\d+)([+-])?(\d\d)?(\d\d)?\)/$");
            if (!m.Success) return null;
            try
            {
                var d = DateTimeOffset.FromUnixTimeMilliseconds(long.Parse(m.Groups[1].Value));
                if (!m.Groups[2].Success) return d.ToLocalTime().ToString("o");
                // "-0000" marks a DateTime of unspecified kind: its wall-clock time, without an offset.
                if (m.Groups[2].Value == "-" && m.Groups[3].Value + m.Groups[4].Value == "0000") return d.UtcDateTime.ToString("yyyy-MM-ddTHH:mm:ss.fffffff");
                var off = new TimeSpan(int.Parse(m.Groups[3].Value), int.Parse(m.Groups[4].Value), 0);
                return d.ToOffset(m.Groups[2].Value == "-" ? -off : off).ToString("o");
            }
            catch (ArgumentOutOfRangeException) { return "0001-01-01T00:00:00"; }
        }

        static string Str(JsonNode o, string key) => o?[key] is JsonValue v ? (v.TryGetValue(out string s) ? s : v.ToString()) : null;

        static int Int(JsonNode n)
        {
            if (n is JsonValue v)
            {
                if (v.TryGetValue(out bool b)) return b ? 1 : 0;
                if (v.TryGetValue(out int i)) return i;
                if (v.TryGetValue(out string s)) return s.Equals("true", StringComparison.OrdinalIgnoreCase) ? 1 : int.TryParse(s, out i) ? i : 0;
            }
            return 0;
        }

        static DateTimeOffset Date(JsonNode n) => n is JsonValue v && v.TryGetValue(out string s)
            && DateTimeOffset.TryParse(s, CultureInfo.InvariantCulture, DateTimeStyles.AssumeLocal, out var d) ? d : DateTimeOffset.MinValue;

        static JsonObject Ans(string status, string nachricht = null)
        {
            var a = new JsonObject { ["Status"] = status };
            if (nachricht != null) a["Nachricht"] = nachricht;
            return a;
        }

        static JsonArray Arr(IEnumerable<JsonNode> items) => new JsonArray(items.Select(i => i?.DeepClone()).ToArray());

        static JsonArray List(JsonObject b, string key) => b[key] as JsonArray ?? new JsonArray();

        static IResult Text(string s) => Results.Text(s, "text/plain", Encoding.UTF8);

        static IResult Post(HttpContext c, JsonObject b)
        {
            var path = Regex.Replace(c.Request.Path.Value.ToLowerInvariant().TrimEnd('/'), "^/api(?=/)", "");
            var r = PostRegister(c, path, b) ?? (path.StartsWith("/syn/") || path == "/download/filelist" ? Results.Json(Sync(path, b)) : Results.NotFound());
            Save();
            return r;
        }

        // The registration server: a cookie session from the #REGISTER# login, then plain-text replies.
        static IResult PostRegister(HttpContext c, string path, JsonObject b)
        {
            if (path == "/authenticate")
            {
                var pw = Str(b, "Password");
                if (Str(b, "UserName") != "#REGISTER#" || (pw != "<REGISTER_PASSWORD>" && pw != "REGISTER_PASSWORD_PLACEHOLDER"))
                    return Results.Text("Unauthorized", "text/plain", Encoding.UTF8, 401);
                var id = Guid.NewGuid().ToString("N");
                sessions.Add(id);
                c.Response.Cookies.Append("ss-id", id);
                return Results.Json(new JsonObject { ["UserName"] = "#REGISTER#", ["SessionId"] = id });
            }
            if (!new[] { "/schueler/registerschueler", "/schueler/suchefahrschule", "/schueler/sendeanfrage", "/registrieren/lizenzpruefenrequest" }.Contains(path))
                return null;
            if (!sessions.Contains(c.Request.Cookies["ss-id"] ?? ""))
                return Results.Text("Unauthorized", "text/plain", Encoding.UTF8, 401);
            var code = (Str(b, "Fahrschulcode") ?? "").Trim().ToUpperInvariant();
            state.Fahrschulen.TryGetValue(code, out var schule);
            switch (path)
            {
                case "/schueler/registerschueler":
                    return Text(Refused);
                case "/registrieren/lizenzpruefenrequest":
                    return Results.Json(new JsonObject { ["LizenzGueltig"] = false, ["FahrschuleVorhanden"] = false, ["Fahrschulcode"] = null, ["Message"] = Refused });
                case "/schueler/suchefahrschule":
                    // The Forms app (posting text/json) compares "Fahrschule nicht gefunden", BribeVo "nicht gefunden".
                    return Text(schule ?? ((c.Request.ContentType ?? "").Contains("text/json") ? "Fahrschule nicht gefunden" : "nicht gefunden"));
                default:
                    var l = state.Learners.FirstOrDefault(x => x.ID == Int(b["SchuelerId"]));
                    if (schule == null || l == null) return Text("");
                    l.Fahrschulcode = code;
                    l.Fahrschulname = schule;
                    return Text(schule);
            }
        }

        static JsonObject Sync(string path, JsonObject b)
        {
            switch (path)
            {
                case "/syn/registerfahrschulgeraet":
                    return Ans("Ungültig", "Im Lizenzpool ist keine Lizenz frei.");
                case "/syn/lizenzverlaengern":
                    return Ans("Ungültig", Refused);
                case "/syn/kennwortanfrage":
                case "/syn/kennwortreset":
                    // Password reset: the code only identifies a learner added through /admin/learner; it grants nothing.
                    var code = (Str(b, "Lizenzcode") ?? "").Trim();
                    var pw = (Str(b, "Kennwort") ?? "").Trim();
                    var known = state.Learners.FirstOrDefault(x => !string.IsNullOrEmpty(x.Lizenz) && x.Lizenz.Equals(code, StringComparison.OrdinalIgnoreCase));
                    if (known == null) return Ans("Ungültig", Refused);
                    if (path == "/syn/kennwortanfrage") return Ans("Ok", known.Email);
                    if (pw == "") return Ans("nicht gefunden", Refused);
                    known.Password = pw;
                    return Ans("Ok", known.Email);
            }
            var l = state.Learners.FirstOrDefault(x => x.Matches(Str(b, "NutzerID")));
            if (l == null) return Ans("Unauthorized", "Unbekannte Zugangsdaten");
            if (path == "/syn/registerdevice")
            {
                if (!string.IsNullOrEmpty(Str(b, "FahrschulGuid")))
                    return Ans("FM Fehler", "Es wurde kein Gerät mit dieser Kennzeichnung gefunden.");
                if (l.Abgelaufen)
                    return new JsonObject { ["Status"] = "Lizenz abgelaufen", ["Einstellungen"] = Einstellungen(l) };
                return new JsonObject { ["Status"] = "OK", ["SynSchueler"] = new JsonObject { ["ID"] = l.ID, ["Name"] = l.Name, ["Vorname"] = l.Vorname, ["VersionId"] = l.Version } };
            }
            if (l.Abgelaufen) return Ans("Lizenz abgelaufen");
            var a = Ans("OK");
            switch (path)
            {
                case "/syn/v3/uploadallantworten":
                    // an answer is its question and time: one sent again (e.g. by two syncs at once) is kept once
                    foreach (var x in List(b, "Antworten"))
                        if (!l.Antworten.Any(y => Str(y, "DegenerNr") == Str(x, "DegenerNr") && Str(y, "Datum") == Str(x, "Datum"))) l.Antworten.Add(x?.DeepClone());
                    break;
                case "/syn/v3/uploadpruefungen":
                    foreach (var x in List(b, "Pruefungen")) l.Pruefungen.Add(x?.DeepClone());
                    break;
                case "/syn/v3/uploadbogenpruefungen":
                    foreach (var x in List(b, "Pruefungen").OfType<JsonObject>())
                        l.Bogen[Str(x, "BogenNr") + "_" + Str(x, "KlasseId") + "_" + Str(x, "Ersterwerb")] = (JsonObject)x.DeepClone();
                    break;
                case "/syn/v3/uploadeteachervideoteilnahmen":
                    foreach (var x in List(b, "Unterrichte").OfType<JsonObject>()) l.Teilnahmen[Str(x, "Nummer")] = (JsonObject)x.DeepClone();
                    break;
                case "/syn/postmarkiertefrage":
                    foreach (var x in List(b, "MarkierteFragen").OfType<JsonObject>())
                    {
                        var nr = Str(x, "FrageNr");
                        if (!l.Markiert.TryGetValue(nr, out var old) || Date(x["Datum"]) >= Date(old["Datum"])) l.Markiert[nr] = (JsonObject)x.DeepClone();
                    }
                    break;
                case "/syn/wechselkatalog":
                    l.Version = Int(b["VersionNr"]);
                    l.Revision++;
                    break;
                case "/syn/v3/downloadlasttenpruefungen":
                    var ten = l.Pruefungen.OrderByDescending(p => Date(p["Datum"])).Take(10).Reverse().Select(p => p.DeepClone()).ToList();
                    foreach (var p in ten.OfType<JsonObject>()) if (p["Klassen"] == null) p["Klassen"] = new JsonArray();
                    a["Pruefungen"] = new JsonArray(ten.ToArray());
                    break;
                case "/syn/v3/downloadfragestatus":
                    a["FrageStatus"] = FrageStatus(l);
                    break;
                case "/syn/v3/downloadbogenpruefungen":
                    a["BogenPruefungen"] = Arr(l.Bogen.Values);
                    break;
                case "/syn/v3/downloadeinstellungen":
                    a["Einstellungen"] = Einstellungen(l);
                    break;
                case "/syn/v3/uploadeinstellungen":
                    var e = b["Einstellungen"] as JsonObject;
                    if (e == null || Int(e["Revision"]) != l.Revision) a["Status"] = "Konflikt";
                    else
                    {
                        l.Sprache = Str(e, "Sprache") ?? l.Sprache;
                        l.ErstErwerb = Int(e["ErstErwerb"]) == 1;
                        if (e["Klassen"] is JsonArray k) l.Klassen = k.Select(x => x.ToString()).ToList();
                        if (Int(e["ThemaKatalogId"]) > 0) l.ThemaKatalogId = Int(e["ThemaKatalogId"]);
                        l.Revision++;
                    }
                    a["Einstellungen"] = Einstellungen(l);
                    break;
                case "/syn/v3/downloadreset":
                    a["Zuruecksetzen"] = l.Zuruecksetzen;
                    break;
                case "/syn/v3/downloadschwerstefragen":
                    // The questions answered wrongly most often, over all learners.
                    a["SchwersteFragen"] = new JsonArray(state.Learners.SelectMany(x => x.Antworten).Where(x => Int(x["IstRichtig"]) == 0)
                        .Select(x => int.TryParse(Str(x, "DegenerNr"), out var nr) ? nr : 0).Where(nr => nr > 0)
                        .GroupBy(nr => nr).OrderByDescending(g => g.Count()).ThenBy(g => g.Key).Take(20).Select(g => (JsonNode)g.Key).ToArray());
                    break;
                case "/syn/v3/downloadeteacherdaten":
                    a["ETeacherVideos"] = new JsonArray();
                    break;
                case "/download/filelist":
                    a["Files"] = new JsonArray(media.Select(m => (JsonNode)new JsonObject
                    {
                        ["Name"] = m.Name, ["Version"] = m.Version, ["ContentTyp"] = m.ContentTyp, ["Typ"] = m.Typ,
                        ["Klasse"] = m.Klasse, ["IstGrundstoff"] = m.IstGrundstoff
                    }).ToArray());
                    break;
                default:
                    return Ans("Fehler", "Unbekannte Anfrage " + path);
            }
            return a;
        }

        static JsonObject Einstellungen(Learner l) => new JsonObject
        {
            ["Revision"] = l.Revision, ["Sprache"] = l.Sprache, ["PruefungSchwellwert"] = l.PruefungSchwellwert, ["Lizenz"] = l.Lizenz,
            ["ErstErwerb"] = l.ErstErwerb, ["Klassen"] = new JsonArray(l.Klassen.Select(k => (JsonNode)k).ToArray()),
            ["KatalogVersion"] = l.Version, ["PruefungsCount"] = l.Pruefungen.Count, ["MaxPruefungen"] = 0,
            ["Fahrschulname"] = l.Fahrschulname, ["Fahrschulcode"] = l.Fahrschulcode, ["SimDriveAktiv"] = false,
            ["AblaufDatum"] = l.AblaufDatum, ["RegistrierDatum"] = l.Registriert.ToString("o"),
            ["PruefungInProzentDarstellen"] = false, ["LernkarteiAktiv"] = true, ["Vergessenskurve"] = 30,
            ["EinblendungAktiv"] = l.EinblendungAktiv, ["ThemaKatalogId"] = l.ThemaKatalogId
        };

        // Replays the uploaded answers in date order with the box rule of the app whose catalogue holds the learner's version:
        // the Android app's (BribeVo DBController.InsertAntwort: GewFehler 2 moves four boxes, 3 or 4 two, 5 one) or the Forms
        // app's (DBController.InsertAntwort: 2 or 3 two; 4 two up from box 1, two down from box 3, else one; 5 one);
        // any other weight, or a question the catalogue lacks, leaves the box; boxes stay within 1 to 5.
        static JsonArray FrageStatus(Learner l)
        {
            kataloge.TryGetValue(l.Version, out var kat);
            var st = new SortedDictionary<int, (int Kasten, int Beantwortet, int Richtig, string Am)>();
            foreach (var x in l.Antworten.OrderBy(x => Date(x["Datum"])))
            {
                if (!int.TryParse(Str(x, "DegenerNr"), out var nr)) continue;
                var s = st.TryGetValue(nr, out var old) ? old : (1, 0, 0, null);
                var richtig = Int(x["IstRichtig"]) == 1;
                var g = kat.Gew != null && kat.Gew.TryGetValue(nr, out var w) ? w : 0;
                var step = kat.Forms ? g switch { 2 or 3 => 2, 4 => s.Kasten == (richtig ? 1 : 3) ? 2 : 1, 5 => 1, _ => 0 }
                    : g switch { 2 => 4, 3 or 4 => 2, 5 => 1, _ => 0 };
                st[nr] = (Math.Clamp(s.Kasten + (richtig ? step : -step), 1, 5), 1, richtig ? 1 : 0, Str(x, "Datum"));
            }
            foreach (var nr in l.Markiert.Keys.Select(k => int.TryParse(k, out var n) ? n : 0).Where(n => n > 0 && !st.ContainsKey(n)))
                st[nr] = (1, 0, 0, null);
            return new JsonArray(st.Select(p => (JsonNode)new JsonObject
            {
                ["FrageID"] = p.Key, ["FrageNr"] = p.Key.ToString(), ["KastenNr"] = p.Value.Kasten, ["IstRichtig"] = p.Value.Richtig,
                ["IstBeantwortet"] = p.Value.Beantwortet, ["LetzteAntwortAm"] = p.Value.Am,
                ["IstMarkiert"] = l.Markiert.TryGetValue(p.Key.ToString(), out var m) && Int(m["IstMarkiert"]) == 1
            }).ToArray());
        }

        static IResult Get(string path)
        {
            var name = Path.GetFileName(path.TrimEnd('/'));
            if (name.Equals("filesAndroid.xml", StringComparison.OrdinalIgnoreCase))
                return Results.Text(FileListXml(), "application/xml", Encoding.UTF8);
            var m = media.FirstOrDefault(x => x.Name.Equals(name, StringComparison.OrdinalIgnoreCase));
            return m == null ? Results.NotFound() : Results.Bytes(Zip(m), "application/zip");
        }

        static byte[] Zip(MediaEntry m)
        {
            lock (zips)
            {
                if (!zips.TryGetValue(m.Name, out var z))
                {
                    var ms = new MemoryStream();
                    ZipFile.CreateFromDirectory(Path.Combine(mediaDir, m.Ordner), ms);
                    zips[m.Name] = z = ms.ToArray();
                }
                return z;
            }
        }

        // BribeVo's Filelist/Package/Datei as XmlSerializer reads them: one Package per catalogue version, updates
        // nested under their base file.
        static string FileListXml()
        {
            XElement Datei(MediaEntry m) => new XElement("Datei",
                new XElement("ID", media.IndexOf(m) + 1), new XElement("Name", m.Name), new XElement("ContentTyp", m.ContentTyp),
                new XElement("Compressed", Zip(m).Length),
                new XElement("Uncompressed", Directory.GetFiles(Path.Combine(mediaDir, m.Ordner), "*", SearchOption.AllDirectories).Sum(f => new FileInfo(f).Length)),
                new XElement("Typ", m.Typ), new XElement("Version", m.Version), new XElement("Width", m.Width), new XElement("Height", m.Height),
                new XElement("Updates", media.Where(u => u.Parent == m.Name).Select(Datei)));
            var packages = media.Where(m => m.Parent == null).GroupBy(m => m.KatalogVersion).Select(g => new XElement("Package",
                new XElement("KatalogVersion", g.Key), new XElement("Version", g.Max(m => m.Version)), new XElement("Dateien", g.Select(Datei))));
            return "<?xml version=\"1.0\" encoding=\"utf-8\"?>\n" + new XElement("Filelist", new XElement("Packages", packages));
        }
    }
}
