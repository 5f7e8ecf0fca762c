/*
 * Provides the app's data access as static methods over one shared SQLite connection to the
 * learner database. The catalogue database is attached to that connection under the alias
 * fenvizakatalog when its file exists at connect time. Callers set the paths with SetupDatabase or
 * SetupDatabasePaths before the first call; GetConnection then opens the connection lazily, and
 * every method reuses it. UpdateDatabase builds indexes, adds missing columns and seeds one status
 * row per catalogue question. The query methods filter catalogue questions and topics by the
 * selected classes in Ausbildungsklassen, the learner's catalogue version and language; the write
 * methods record answers, move questions between boxes 1 to 5, store exam simulations and keep
 * sync flags and file records.
 */
using System;
using System.IO;
using System.Linq;
using System.Collections.Generic;

using SQLite;
using System.Text;
using System.Security.Cryptography;
using ServiceModel.Hilfsklassen;

namespace BribeVo
{
	/// <summary>
	/// Every member is static, so the connection and the cached learner row are shared by the whole
	/// process. An instance made with the public constructor holds no state of its own.
	/// </summary>
	public class DBController
    {
        /// <summary>
        /// Path of the catalogue database file. GetConnection attaches it only if the file exists
        /// when the connection opens, SetupViewsAndIndexes indexes it under the same check, and
        /// KatalogExists tests it.
        /// </summary>
        protected static string _katalogDb;

        /// <summary>
        /// The getter returns the fixed file name, and the private setter has an empty body, so any
        /// assignment inside the class is discarded.
        /// </summary>
        public static string schuelerDbName { get { return _schuelerDbName; } private set { } }
        public static string katalogDbName { get { return _katalogDbName; } private set { } }

        /// <summary>
        /// These fixed file names are only read by the two properties above; every connection in
        /// this class opens _schuelerDb or _katalogDb instead.
        /// </summary>
        protected static string _katalogDbName = "Katalog_042018v2.sqlite";
        protected static string _schuelerDbName = "fenvizaschueler.sqlite";

        /// <summary>
        /// Path of the learner database. Every connection made in this class opens this path,
        /// except the catalogue indexing step in SetupViewsAndIndexes.
        /// </summary>
        protected static string _schuelerDb;

        /// <summary>
        /// Shared connection, null until the first GetConnection and reset to null by
        /// CloseConnection. Each method assigns it from GetConnection, which returns the same
        /// instance while it is open, so all work in the class runs through one connection.
        /// </summary>
        private static SQLiteConnection conn;
        /// <summary>
        /// Cache of the learner row. GetSchueler overwrites it on many calls, and GetDateiliste,
        /// GetAnzahlAktiveDateien and GetAktiveDateien replace it with a new object holding only
        /// VersionId when the learner has no email. GetPruefungsFragenGrundstoff reads it without
        /// reloading, so an earlier call must have filled it.
        /// </summary>
        private static Schueler schueler;

		public DBController() { }
        
        public static void SetupDatabase(string schuelerDB, string katalogDB)
        {
            // CloseConnection detaches the catalogue and resets conn, so the next GetConnection
            // opens a connection with the new paths.
            CloseConnection();
            _schuelerDb = schuelerDB;
            _katalogDb = katalogDB;
        }

        /// <summary>
        /// Only stores the paths. A connection that is already open keeps using its old files until
        /// CloseConnection runs and the next GetConnection reopens it.
        /// </summary>
        public static void SetupDatabasePaths(string schuelerDB, string katalogDB)
        {
            _schuelerDb = schuelerDB;
            _katalogDb = katalogDB;
        }

        /// <summary>
        /// Uses its own short-lived connections, not the shared one. Antworten, FrageStatusMenge
        /// and Thema must already exist in the learner database, because create index on a missing
        /// table raises an error and UpdateDatabase calls this before any CreateTable step.
        /// </summary>
        private static void SetupViewsAndIndexes()
        {
            SQLiteConnection schuelerConnection = new SQLiteConnection(_schuelerDb, false);

            // The classes combination table is read from the catalogue
            // (fenvizakatalog.klassenkombinationen). Any local copy in the learner database is
            // removed so that no table of the same name remains in the learner database.
            schuelerConnection.Execute("drop table if exists KlassenKombinationen");
            // The indexes cover columns that later queries use as filters or join keys, such as
            // SylevexNr, IstBeantwortet and the Thema class ID. Because of "if not exists", a
            // repeated run does nothing once an index is there.
            schuelerConnection.Execute("create index if not exists idx_antworten_sylevexnr on Antworten ( SylevexNr )");
            schuelerConnection.Execute("create index if not exists idx_antworten_schuelerid on Antworten ( SchuelerAntwort_Antwort_ID )");
            schuelerConnection.Execute("create index if not exists idx_antworten_istrichtig on Antworten ( IstRichtig )");
            schuelerConnection.Execute("create index if not exists idx_antworten_datum on Antworten (Datum)");

            schuelerConnection.Execute("create index if not exists idx_fragestatusmenge_istbeantwortet on FrageStatusMenge (IstBeantwortet)");
            schuelerConnection.Execute("create index if not exists idx_fragestatusmenge_istrichtigbeantwortet on FrageStatusMenge (IstRichtigBeantwortet)");
            schuelerConnection.Execute("create index if not exists idx_fragestatusmenge_sylevexnr on FrageStatusMenge (SylevexNr)");

            schuelerConnection.Execute("create index if not exists idx_thema_klasseid on Thema (Fahrerlaubnisklasse_ID)");
            schuelerConnection.Execute("create index if not exists idx_thema_istgrundstoff on Thema (IstGrundstoff)");
            schuelerConnection.Execute("create index if not exists idx_thema_id on Thema (ID)");

            schuelerConnection.Commit();
            schuelerConnection.Close();
            schuelerConnection.Dispose();

            // The catalogue indexes are written into the catalogue file itself and are skipped
            // when that file is absent.
            if (File.Exists(_katalogDb))
            {
                schuelerConnection = new SQLiteConnection(_katalogDb, false);
                schuelerConnection.Execute("create index if not exists idx_intfragen_sprache on IntFragen (Sprache)");
                schuelerConnection.Execute("create index if not exists idx_themenfragen_themaid on ThemenFragen (Thema_ID)");
                schuelerConnection.Commit();
                schuelerConnection.Close();
                schuelerConnection.Dispose();
            }
        }

        /// <summary>
        /// Steps run in this order: indexes, then for each entity type a create or migrate step
        /// with TableAddedOrChanged, followed by backfills. The backfills run only when that step
        /// reports a changed column count, that is after the table was first created or gained
        /// columns, so that new columns get values instead of nulls.
        /// </summary>
        public static void UpdateDatabase()
        {
            SetupViewsAndIndexes();

            // From here on the shared connection is used. It has the catalogue attached only if
            // the file existed when the connection opened.
            conn = GetConnection();
            if (File.Exists(_katalogDb))
            {
                // The Thema cache is rebuilt from the catalogue only when its table is new or
                // gained columns. The Faster topic queries read from this cache.
                if (TableAddedOrChanged(typeof(Thema)))
                {
                    UpdateThemenTabelle();
                }

                // The return value is ignored; this call only makes sure FrageStatusMenge exists
                // with all mapped columns before it is seeded.
                TableAddedOrChanged(typeof(FrageStatusMenge));
                // Seeds a status row for each catalogue question number that has none yet: box 1,
                // unanswered, correctness null. Existing rows stay as they are. For example, with
                // 1000 distinct numbers in the catalogue and 990 status rows, 10 rows are
                // inserted.
                var insert = conn.Query<FrageStatusMenge>(string.Format("select distinct 1 as KastenNr, 0 as istBeantwortet , Nr as SylevexNr , null as istRichtigBeantwortet from fenvizakatalog.Fragen where nr not in (select sylevexnr from fragestatusmenge)"));
                conn.InsertAll(insert);
                conn.Commit();

            }
            // The learner columns added by migration get defaults: language DE, Revision -1, zero
            // submitted exams, and LastFSZuordnung set to the current local time.
            if (TableAddedOrChanged(typeof(Schueler)))
            {
                conn.Execute("update schueler set Sprache = 'DE' where sprache is null or sprache = ''");
                conn.Execute("update schueler set Revision = -1 where Revision is null");
                conn.Execute("update schueler set AbgegebenePruefungen = 0 where AbgegebenePruefungen is null");
                conn.Execute("update schueler set LastFSZuordnung = ? where LastFSZuordnung is null", DateTime.Now);
                conn.Commit();
            }
            if (TableAddedOrChanged(typeof(Pruefungsimulations)))
            {
                conn.Execute("update Pruefungsimulations set Vorpruefung = 0 where Vorpruefung is null");
                conn.Commit();
            }
            // File rows without a size get 1024 by 768. The comparison with '' also catches empty
            // text values stored in these columns.
            if (TableAddedOrChanged(typeof(Datei)))
            {
                conn.Execute("update datei set width = 1024 where width is null or width = 0 or width = ''");
                conn.Execute("update datei set height = 768 where height is null or height = 0 or height = ''");
                conn.Commit();
            }
        }

        public static bool TableAddedOrChanged(Type ty)
        {
            conn = GetConnection();
            int count = conn.GetTableInfo(ty.Name).Count;

            conn.CreateTable(ty);
            MigrateTable(conn.GetMapping(ty));
            conn.Commit();
            if (count != conn.GetTableInfo(ty.Name).Count)
                return true;
            return false;
        }

        /// <summary>
        /// Builds path/ContentTyp/name from the first active Fragenkatalog row, with every ".zip"
        /// in the name turned into ".sqlite". For example, path "/data" and name "kat.zip" give
        /// "/data/Fragenkatalog/kat.sqlite". It opens its own learner connection and does not use
        /// the shared one.
        /// </summary>
        public static string GetKatalogName(string path)
        {
            SQLiteConnection schuelerConnection = new SQLiteConnection(_schuelerDb, false);
            var query = "select * from Datei where ContentTyp = 'Fragenkatalog' and aktiv = 1";


            var list = schuelerConnection.Query<Datei>(query);
            Datei file = list.FirstOrDefault();

            var katalogPath = Path.Combine(path, file.ContentTyp, file.Name.Replace(".zip", ".sqlite"));
            return katalogPath;
        }

        /// <summary>
        /// Opens the shared connection once and reuses it. The catalogue is attached only if its
        /// file exists at this moment; a file that appears later is attached only after
        /// CloseConnection and the next call here.
        /// </summary>
        static SQLiteConnection GetConnection()
        {
            if (conn == null)
            {
                // The false argument makes sqlite-net store DateTime values as text rather than
                // ticks. MigrateTable declares added columns with the same setting through
                // StoreDateTimeAsTicks.
                conn = new SQLiteConnection(_schuelerDb, false);
                if (File.Exists(_katalogDb))
                {
                    // ATTACH and DETACH 
                    conn.Execute("attach database ? as fenvizakatalog", _katalogDb);
                }
            }
            return conn;
        }

        /// <summary>
        /// Detaches the catalogue, disposes the connection and clears the field, so the next
        /// GetConnection opens a new connection with the current paths. It does nothing when no
        /// connection is open.
        /// </summary>
        public static void CloseConnection()
        {
            if (conn != null)
            {
                try
                {
                    conn.Execute("detach database fenvizakatalog");
                }
                catch (SQLiteException)
                {
                    // The catalogue was not attached when this connection was opened.
                }
                conn.Dispose();
                conn = null;
            }
        }

        /// <summary>
        /// Returns the highest ID in the catalogue Version table, or 0 when the query gives no row.
        /// The catalogue must be attached.
        /// </summary>
        public static int GetMaxVersion()
        {
            conn = GetConnection();
            var query = "select max(id) as ID from fenvizakatalog.Version";
            var list = conn.Query<Version>(query);

            if (list.Count == 0)
                return 0;

            return list.FirstOrDefault().ID;
        }

        /// <summary>
        /// Returns every row of the catalogue Version table, in no set order.
        /// </summary>
        public static List<Version> GetVersionen()
        {
            conn = GetConnection();
            var query = "select * from fenvizakatalog.Version";
            var list = conn.Query<Version>(query);
            return list;
        }

        public static bool KatalogExists()
        {
            return File.Exists(_katalogDb);
        }

        /// <summary>
        /// Reads the first row of the learner table and caches it in the static field. With no row
        /// it returns a new, unsaved Schueler with the class's default values, so callers always
        /// get a non-null object.
        /// </summary>
        public static Schueler GetSchueler()
        {
            conn = GetConnection();

            var list = conn.Query<Schueler>("select * from schueler");

            schueler = list.FirstOrDefault();
            if (schueler == null)
            {
                schueler = new Schueler();
            }

            return schueler;
        }

        /// <summary>
        /// Update matches the row by primary key and returns the number of rows changed. A result
        /// of 0 means no row with that key exists, so the object is inserted instead.
        /// </summary>
        public static void InsertOrUpdateSchueler(Schueler schueler)
        {
            conn = GetConnection();

            int result = conn.Update(schueler);
            if(result == 0)
                conn.Insert(schueler);

            conn.Commit();
        }

        /// <summary>
        /// Resets the learner's data in one commit. The learner row, all answers, all
        /// simulation-to-class rows and the whole Thema cache are deleted, and every status row
        /// goes back to box 1, unanswered. Simulations, markings and selected classes are deleted
        /// only where they carry this learner's ID.
        /// </summary>
        public static void DropSchueler(Schueler schueler)
        {
            //Delete all dependencies of Schueler
            conn = GetConnection();


            conn.Delete(schueler);
            conn.Execute("delete from Antworten");
            conn.Execute("delete from Pruefungsimulations where SchuelerPruefungsimulation_Pruefungsimulation_ID = ?", schueler.ID);
            conn.Execute("delete from Zuord_Pruefung_Klasse");
            conn.Execute("delete from SchuelerFrageMarkiert where SchuelerMarkierungen_Id = ?", schueler.ID);
            conn.Execute("delete from Ausbildungsklassen where SchuelerAusbildungsklasse_Ausbildungsklasse_ID = ?", schueler.ID);
            conn.DeleteAll<Thema>();
            conn.Execute("update FrageStatusMenge set KastenNr = 1, istBeantwortet = 0, istRichtigBeantwortet = null");
            conn.Commit();


        }

        public static void UpdateSchueler(Schueler schueler)
        {
            conn = GetConnection();
			conn.Update(schueler);
            conn.Commit();
        }

        /// <summary>
        /// Kasten serves only as a carrier: the count of selected classes is aliased to
        /// AnzahlFragen, and NR is fixed at 0.
        /// </summary>
        public static int GetAnzSelectedClasses()
        {
            conn = GetConnection();
            var query = "select 0 as NR, count(id) as AnzahlFragen from Ausbildungsklassen";
            var list = conn.Query<Kasten>(query);
            if (list.Count == 0) return 0;
            return list.FirstOrDefault().AnzahlFragen;
        }

        /// <summary>
        /// Loads every class of the learner's catalogue version with its combination rules, marked
        /// as selected or not. For selected classes it can also load topics with their questions.
        /// Classes B and Mofa cover the Grundstoff topics. If at least one class is selected but
        /// neither of these two, a separate Grundstoff entry is added in front. Selecting A and C,
        /// for example, gives [Grundstoff, every class of the version].
        /// </summary>
        private static List<GewaehlteKlasse> GetSelectedClasses(bool includeThemen)
        {
            conn = GetConnection();
            schueler = GetSchueler();
            List<GewaehlteKlasse> klassen = new List<GewaehlteKlasse>();

			

            // The left join leaves a.Name null for unselected classes, so the CASE gives
            // IsSelected 0 for them. Rows come back sorted by the combination table's Sortierung.
            var list = conn.Query<GewaehlteKlasse>("select f.id, f.Name, case f.Name when a.Name then 1 else 0 end as IsSelected, k.Enthaelt, k.SetztVoraus, k.SchliesstAus, k.FragenGrundstoff, k.FragenZusatzstoff from fenvizakatalog.fahrerlaubnisklasse f left join ausbildungsklassen a on (f.id = a.id) join fenvizakatalog.klassenkombinationen k on (f.Name = k.Name) join fenvizakatalog.VersionsFahrerlaubnisklassen v_klasse on (v_klasse.Fahrerlaubnisklasse_ID = f.ID) where v_klasse.Version_ID = ? order by k.Sortierung", schueler.VersionId);
            var grundstoffHinzugefuegt = false;
            var selected = 0;

            foreach (var item in list)
            {
                if (item.IsSelected == 1)
                {
                    selected++;

                    switch (item.Name)
                    {
                        case "B":
                            if (includeThemen)
                            {
                                // Grundstoff topics load their questions against the whole class
                                // list, while the class-specific topics in the default branch pass
                                // only their own class.
                                item.Themen = GetGrundstoffThemen(list);
                                foreach (var thema in item.Themen)
                                {
                                    thema.LoadFragenInThemenForKlasse(list);
                                }
                            }
                            grundstoffHinzugefuegt = true;
                            break;
                        case "Mofa":
                            if (includeThemen)
                            {
                                // For Mofa, catalogue versions above 2 use the Grundstoff topics;
                                // versions 2 and below use Mofa's own topics.
                                if (schueler.VersionId > 2)
                                    item.Themen = GetGrundstoffThemen(list);
                                else
                                    item.Themen = GetThemenForKlasse(item.ID);
                                foreach (var thema in item.Themen)
                                {
                                    thema.LoadFragenInThemenForKlasse(list);
                                }
                            }
                            grundstoffHinzugefuegt = true;
                            break;
                        default:
                            if (includeThemen)
                            {
                                item.Themen = GetThemenForKlasse(item.ID);
                                foreach (var thema in item.Themen)
                                {
                                    thema.LoadFragenInThemenForKlasse(item);
                                }
                            }
                            break;
                    }
                }
            }
            // This extra entry has only Name and IsSelected set, so its ID keeps the class's
            // default value.
            if (!grundstoffHinzugefuegt && selected > 0)
            {
                GewaehlteKlasse g = new GewaehlteKlasse();
                g.Name = "Grundstoff";
                g.IsSelected = 1;
                if (includeThemen)
                {
                    g.Themen = GetGrundstoffThemen(list);
                    foreach (var thema in g.Themen)
                    {
                        thema.LoadFragenInThemenForKlasse(list);
                    }
                }
                klassen.Add(g);
            }
            // The result holds the extra Grundstoff entry, if any, followed by all classes of the
            // version, the unselected ones included.
            klassen.AddRange(list);
            return klassen;
        }

        /// <summary>
        /// Makes the same class list and the same Grundstoff decision as GetSelectedClasses.
        /// Topics, however, come from the Thema cache through the Faster queries, and their
        /// question lists are not loaded. By default it loads no topics at all.
        /// </summary>
        public static List<GewaehlteKlasse> GetSelectedClassesFaster(bool includeThemen = false)
        {
            conn = GetConnection();
            schueler = GetSchueler();
            List<GewaehlteKlasse> klassen = new List<GewaehlteKlasse>();

            var list = conn.Query<GewaehlteKlasse>("select f.id, f.Name, case f.Name when a.Name then 1 else 0 end as IsSelected, k.Enthaelt, k.SetztVoraus, k.SchliesstAus, k.FragenGrundstoff, k.FragenZusatzstoff from fenvizakatalog.fahrerlaubnisklasse f left join ausbildungsklassen a on (f.id = a.id) join fenvizakatalog.klassenkombinationen k on (f.Name = k.Name) join fenvizakatalog.VersionsFahrerlaubnisklassen v_klasse on (v_klasse.Fahrerlaubnisklasse_ID = f.ID) where v_klasse.Version_ID = ? order by k.Sortierung", schueler.VersionId);
            var grundstoffHinzugefuegt = false;
            var selected = 0;

            foreach (var item in list)
            {
                if (item.IsSelected == 1)
                {
                    selected++;

                    switch (item.Name)
                    {
                        case "B":
                            if (includeThemen)
                            {
                                item.Themen = GetGrundstoffThemenFaster();
                            }
                            grundstoffHinzugefuegt = true;
                            break;
                        case "Mofa":
                            if (includeThemen)
                            {
                                if (schueler.VersionId > 2)
                                    item.Themen = GetGrundstoffThemenFaster();
                                else
                                    item.Themen = GetThemenForKlasseFaster(item.ID);
                            }
                            grundstoffHinzugefuegt = true;
                            break;
                        default:
                            if (includeThemen)
                            {
                                item.Themen = GetThemenForKlasseFaster(item.ID);
                            }
                            break;
                    }
                }
            }
            if (!grundstoffHinzugefuegt && selected > 0)
            {
                GewaehlteKlasse g = new GewaehlteKlasse();
                g.Name = "Grundstoff";
                g.IsSelected = 1;
                if (includeThemen)
                {
                    g.Themen = GetGrundstoffThemenFaster();
                }
                klassen.Add(g);
            }
            klassen.AddRange(list);
            return klassen;
        }

        /// <summary>
        /// Replaces the whole Ausbildungsklassen table with one row per entry whose IsSelected is
        /// 1, linked to the given learner ID. Most question queries here filter with "in (select
        /// a.id from ausbildungsklassen a)", so this table decides which questions they return.
        /// </summary>
        public static void UpdateSelectedClasses(List<GewaehlteKlasse> klassen, long schuelerID)
        {
            conn = GetConnection();
            conn.Execute("delete from ausbildungsklassen");
            foreach (var item in klassen)
            {
                if (item.IsSelected == 1)
                {
                    Ausbildungsklassen k = new Ausbildungsklassen();
                    k.ID = item.ID;
                    k.Name = item.Name;
                    k.SchuelerAusbildungsklasse_Ausbildungsklasse_ID = schuelerID;
                    conn.Insert(k);
                }
            }
            conn.Commit();
        }

        /// <summary>
        /// Fills only ID and Name from the stored selection; the other GewaehlteKlasse properties
        /// keep their defaults.
        /// </summary>
        public static List<GewaehlteKlasse> GetKlassen()
        {
            conn = GetConnection();
            var list = conn.Query<GewaehlteKlasse>("select ID, Name from Ausbildungsklassen");
            return list;
        }

        /// <summary>
        /// Appends the rows and keeps those already there; UpdateThemenTabelle calls ClearThemen
        /// first.
        /// </summary>
        public static void UpdateThemen(List<Thema> themen)
        {
            conn = GetConnection();
            conn.InsertAll(themen);
            conn.Commit();
        }

        public static void ClearThemen()
        {
            conn = GetConnection();
            conn.DeleteAll<Thema>();
            conn.Commit();
        }

        /// <summary>
        /// Rebuilds the Thema cache: clear it, load the selected classes together with their
        /// topics, then hand each selected entry, the extra Grundstoff entry included, to
        /// SpeicherThemen.
        /// </summary>
        public static void UpdateThemenTabelle()
        {
            ClearThemen();
            var klassen = GetSelectedClasses(true);
            foreach (var item in klassen)
            {
                if (item.IsSelected == 1)
                    item.SpeicherThemen();
            }
        }

        /// <summary>
        /// For each Grundstoff topic of the learner's version and language that belongs to a
        /// selected class, three correlated subqueries count the distinct questions answered right,
        /// answered wrong and not answered. Each subquery uses "select distinct f.*" so a question
        /// linked to several selected classes counts once. The outer joins on ThemenFragen and
        /// Fragen repeat each topic row, and "group by t.ID" folds them back to one row per topic.
        /// </summary>
        public static List<Thema> GetGrundstoffThemen(List<GewaehlteKlasse> klassen)
        {
            conn = GetConnection();
            schueler = GetSchueler();
            List<object> parameters = new List<object>();
            var query = "select t.ID, t.Nr, t.Grundstoff as IstGrundstoff, t.Sortierung, tint.Bezeichnung, t.Farbe "
                      +"   , ("
                      +"    select count(*) from ("
                      +"       select distinct f.* "
                      +"         , (select istRichtigBeantwortet from FrageStatusMenge where SylevexNr = f.Nr) as istRichtigBeantwortet"
                      +"       from fenvizakatalog.fragen f "
                      +"       join fenvizakatalog.FragenVersions v on (v.Frage_ID = f.ID) "
                      +"       join fenvizakatalog.ThemenFragen thf on (thf.Frage_ID = f.ID)"
                      +"      join fenvizakatalog.FahrerlaubnisklassenFragen fahr_fr on (fahr_fr.Frage_ID = f.ID)"
                      +"      where thf.Thema_ID = t.ID"
                      +"      and fahr_fr.Fahrerlaubnisklasse_ID in (select a.id from ausbildungsklassen a) "
                      +"      and v.Version_ID = vt.version_id "
                      +"      and istRichtigBeantwortet = 1 "
                      +"    ) "
                      +"   ) as AnzKorrekteAntworten "
                      +"   , ("
                      +"    select count(*) from ("
                      +"       select distinct f.* "
                      +"         , (select istRichtigBeantwortet from FrageStatusMenge where SylevexNr = f.Nr) as istRichtigBeantwortet"
                      +"       from fenvizakatalog.fragen f "
                      +"       join fenvizakatalog.FragenVersions v on (v.Frage_ID = f.ID) "
                      +"       join fenvizakatalog.ThemenFragen thf on (thf.Frage_ID = f.ID)"
                      +"      join fenvizakatalog.FahrerlaubnisklassenFragen fahr_fr on (fahr_fr.Frage_ID = f.ID)"
                      +"      where thf.Thema_ID = t.ID"
                      +"      and fahr_fr.Fahrerlaubnisklasse_ID in (select a.id from ausbildungsklassen a) "
                      +"      and v.Version_ID = vt.version_id "
                      +"      and istRichtigBeantwortet = 0 "
                      +"    ) "
                      +"   ) as AnzFalscheAntworten "
                      +"   , ("
                      +"    select count(*) from ("
                      +"       select distinct f.* "
                      +"         , (select istBeantwortet from FrageStatusMenge where SylevexNr = f.Nr) as istBeantwortet"
                      +"       from fenvizakatalog.fragen f "
                      +"       join fenvizakatalog.FragenVersions v on (v.Frage_ID = f.ID) "
                      +"       join fenvizakatalog.ThemenFragen thf on (thf.Frage_ID = f.ID)"
                      +"      join fenvizakatalog.FahrerlaubnisklassenFragen fahr_fr on (fahr_fr.Frage_ID = f.ID)"
                      +"      where thf.Thema_ID = t.ID"
                      +"      and fahr_fr.Fahrerlaubnisklasse_ID in (select a.id from ausbildungsklassen a) "
                      +"      and v.Version_ID = vt.version_id "
                      +"      and istBeantwortet = '0' "
                      +"    ) "
                      +"   ) as AnzUnbeantwortete "
                      +"from fenvizakatalog.themen t "
                      +"join fenvizakatalog.IntThema tint on (t.id = tint.ThemaId) "
                      +"join fenvizakatalog.VersionsThemen vt on (vt.Thema_ID = t.ID) "
                      +"join fenvizakatalog.FahrerlaubnisklassenThemen fahr_th on (fahr_th.Thema_ID = t.ID ) "
                      + "join fenvizakatalog.ThemenFragen thf on (thf.Thema_ID = t.ID) "
                      + "join fenvizakatalog.Fragen f on (thf.Frage_ID = f.ID) "
                      + "left join fenvizakatalog.FahrerlaubnisklassenFragen fahr_fr on ( f.ID = fahr_fr.Frage_ID) "
                      + "where vt.Version_ID = ? "
                      + "and fahr_th.Fahrerlaubnisklasse_ID in (select a.id from ausbildungsklassen a) "
                      + "and t.grundstoff = 1 "
                      + "and tint.Sprache = ? "
                      + "group by t.ID ";
            // The parameters bind in the order of the ? placeholders: version first, then
            // language.
            parameters.Add(schueler.VersionId);
            parameters.Add(schueler.Sprache);
            var list = conn.Query<Thema>(query, parameters.ToArray());
            return list;
        }

        /// <summary>
        /// Reads the Grundstoff topics from the Thema cache, sorted by Sortierung, and reuses the
        /// stored AnzFragen. The counts of right, wrong and unanswered questions are still computed
        /// live against the catalogue and FrageStatusMenge. The version is passed three times, once
        /// for each subquery.
        /// </summary>
        public static List<Thema> GetGrundstoffThemenFaster()
        {
            conn = GetConnection();
            schueler = GetSchueler();
            var query = @"select t.id
	, t.nr
    , t.IstGrundstoff
    , t.Sortierung
    , t.Bezeichnung
    , t.Farbe
	,t.AnzFragen
    , ("
                      + @"    select count(*) from ("
                      + @"       select distinct f.* "
                      + @"         , (select istRichtigBeantwortet from FrageStatusMenge where SylevexNr = f.Nr) as istRichtigBeantwortet"
                      + @"       from fenvizakatalog.fragen f "
                      + @"       join fenvizakatalog.FragenVersions v on (v.Frage_ID = f.ID) "
                      + @"       join fenvizakatalog.ThemenFragen thf on (thf.Frage_ID = f.ID)"
                      + @"      join fenvizakatalog.FahrerlaubnisklassenFragen fahr_fr on (fahr_fr.Frage_ID = f.ID)"
                      + @"      where thf.Thema_ID = t.ID"
                      + @"      and fahr_fr.Fahrerlaubnisklasse_ID in (select a.id from ausbildungsklassen a) "
                      + @"      and v.Version_ID = ? "
                      + @"      and istRichtigBeantwortet = 1 "
                      + @"    ) "
                      + @"   ) as AnzKorrekteAntworten "
                      + @"   , ("
                      + @"    select count(*) from ("
                      + @"       select distinct f.* "
                      + @"         , (select istRichtigBeantwortet from FrageStatusMenge where SylevexNr = f.Nr) as istRichtigBeantwortet"
                      + @"       from fenvizakatalog.fragen f "
                      + @"       join fenvizakatalog.FragenVersions v on (v.Frage_ID = f.ID) "
                      + @"       join fenvizakatalog.ThemenFragen thf on (thf.Frage_ID = f.ID)"
                      + @"      join fenvizakatalog.FahrerlaubnisklassenFragen fahr_fr on (fahr_fr.Frage_ID = f.ID)"
                      + @"      where thf.Thema_ID = t.ID"
                      + @"      and fahr_fr.Fahrerlaubnisklasse_ID in (select a.id from ausbildungsklassen a) "
                      + @"      and v.Version_ID = ? "
                      + @"      and istRichtigBeantwortet = 0 "
                      + @"    ) "
                      + @"   ) as AnzFalscheAntworten "
                      + @"   , ("
                      + @"    select count(*) from ("
                      + @"       select distinct f.* "
                      + @"         , (select istBeantwortet from FrageStatusMenge where SylevexNr = f.Nr) as istBeantwortet"
                      + @"       from fenvizakatalog.fragen f "
                      + @"       join fenvizakatalog.FragenVersions v on (v.Frage_ID = f.ID) "
                      + @"       join fenvizakatalog.ThemenFragen thf on (thf.Frage_ID = f.ID)"
                      + @"      join fenvizakatalog.FahrerlaubnisklassenFragen fahr_fr on (fahr_fr.Frage_ID = f.ID)"
                      + @"      where thf.Thema_ID = t.ID"
                      + @"      and fahr_fr.Fahrerlaubnisklasse_ID in (select a.id from ausbildungsklassen a) "
                      + @"      and v.Version_ID = ? "
                      + @"      and istBeantwortet = '0' "
                      + @"    ) "
                      + @"   ) as AnzUnbeantwortete "
                      + @"from Thema t " 
                      +" where IstGrundstoff = 1 order by sortierung";
            System.Diagnostics.Stopwatch queryTime = new System.Diagnostics.Stopwatch();
            var list = conn.Query<Thema>(query, schueler.VersionId, schueler.VersionId, schueler.VersionId);
            queryTime.Stop();
            return list;
        }

        /// <summary>
        /// Returns null when the topic has no translation in the learner's language or does not
        /// exist.
        /// </summary>
        public static Thema GetThemaById(int themaId)
        {
            conn = GetConnection();
            schueler = GetSchueler();
            var list = conn.Query<Thema>("select t.ID, t.Sortierung, tint.Bezeichnung, t.Fahrerlaubnisklasse_ID, t.Grundstoff as IstGrundstoff from fenvizakatalog.themen t join fenvizakatalog.IntThema tint on (t.id = tint.ThemaId) where t.ID = ? and tint.Sprache = ?", themaId, schueler.Sprache);
            return list.FirstOrDefault();
        }

        /// <summary>
        /// Lists the non-Grundstoff topics of one class for the learner's version and language.
        /// Each row gets AnzFragen, the distinct questions of the topic in that version linked to
        /// this class, plus counts of right, wrong and unanswered questions for the class.
        /// Parameters bind as class ID three times for the last three subqueries, then class ID,
        /// version and language for the outer filter.
        /// </summary>
        public static List<Thema> GetThemenForKlasse(int klasseId)
        {
            conn = GetConnection();
            schueler = GetSchueler();
            var list = conn.Query<Thema>("select t.ID, t.Nr, t.Sortierung, tint.Bezeichnung, t.Farbe, t.Grundstoff as IstGrundstoff, fahr_th.Fahrerlaubnisklasse_ID"
                                       + "   , ("
                                       + "    select count(*) from ("
                                       + "      select distinct f.* "
                                       + "        , (select Fahrerlaubnisklasse_ID from fenvizakatalog.FahrerlaubnisklassenFragen fahr_fr where fahr_fr.Frage_ID = f.ID and fahr_fr.Fahrerlaubnisklasse_ID= fahr_th.Fahrerlaubnisklasse_ID) as klasse_id "
                                       + "      from fenvizakatalog.fragen f "
                                       + "      join fenvizakatalog.FragenVersions v on (v.Frage_ID = f.ID) "
                                       + "      join fenvizakatalog.ThemenFragen thf on (thf.Frage_ID = f.ID) "
                                       + "      where thf.Thema_ID = t.ID "
                                       + "      and v.Version_ID = vt.version_id "
                                       + "    ) "
                                       + "    where klasse_id = fahr_th.Fahrerlaubnisklasse_ID "
                                       + "  ) as AnzFragen "
                                       + "   , ("
                                       + "    select count(*) from ("
                                       + "      select distinct f.* "
                                       + "        , (select istRichtigBeantwortet from FrageStatusMenge where SylevexNr = f.Nr) as istRichtigBeantwortet"
                                       + "      from fenvizakatalog.fragen f "
                                       + "      join fenvizakatalog.FragenVersions v on (v.Frage_ID = f.ID) "
                                       + "      join fenvizakatalog.ThemenFragen thf on (thf.Frage_ID = f.ID)"
                                       + "      join fenvizakatalog.FahrerlaubnisklassenFragen fahr_fr on (fahr_fr.Frage_ID = f.ID)"
                                       + "      join fenvizakatalog.FahrerlaubnisklassenThemen fahr_th on (fahr_th.Thema_ID = thf.Thema_ID) "
                                       + "      where thf.Thema_ID = t.ID "
                                       + "       and fahr_fr.Fahrerlaubnisklasse_ID = ? "
                                       + "       and fahr_th.Fahrerlaubnisklasse_ID = fahr_fr.Fahrerlaubnisklasse_ID "
                                       + "       and v.Version_ID = vt.version_id "
                                       + "      and istRichtigBeantwortet = 1 " 
                                       + "    ) " 
                                       + "  ) as AnzKorrekteAntworten "
                                       + "   , ("
                                       + "    select count(*) from ("
                                       + "      select distinct f.* "
                                       + "        , (select istRichtigBeantwortet from FrageStatusMenge where SylevexNr = f.Nr) as istRichtigBeantwortet"
                                       + "      from fenvizakatalog.fragen f "
                                       + "      join fenvizakatalog.FragenVersions v on (v.Frage_ID = f.ID) "
                                       + "      join fenvizakatalog.ThemenFragen thf on (thf.Frage_ID = f.ID)"
                                       + "      join fenvizakatalog.FahrerlaubnisklassenFragen fahr_fr on (fahr_fr.Frage_ID = f.ID)"
                                       + "      join fenvizakatalog.FahrerlaubnisklassenThemen fahr_th on (fahr_th.Thema_ID = thf.Thema_ID) "
                                       + "      where thf.Thema_ID = t.ID "
                                       + "       and fahr_fr.Fahrerlaubnisklasse_ID = ? "
                                       + "       and fahr_th.Fahrerlaubnisklasse_ID = fahr_fr.Fahrerlaubnisklasse_ID "
                                       + "       and v.Version_ID = vt.version_id "
                                       + "      and istRichtigBeantwortet = 0 "
                                       + "    ) " 
                                       + "  ) as AnzFalscheAntworten "
                                       + "   , ("
                                       + "    select count(*) from ("
                                       + "      select distinct f.* "
                                       + "        , (select istBeantwortet from FrageStatusMenge where SylevexNr = f.Nr) as istBeantwortet"
                                       + "      from fenvizakatalog.fragen f "
                                       + "      join fenvizakatalog.FragenVersions v on (v.Frage_ID = f.ID) "
                                       + "      join fenvizakatalog.ThemenFragen thf on (thf.Frage_ID = f.ID)"
                                       + "      join fenvizakatalog.FahrerlaubnisklassenFragen fahr_fr on (fahr_fr.Frage_ID = f.ID)"
                                       + "      join fenvizakatalog.FahrerlaubnisklassenThemen fahr_th on (fahr_th.Thema_ID = thf.Thema_ID) "
                                       + "      where thf.Thema_ID = t.ID "
                                       + "       and fahr_fr.Fahrerlaubnisklasse_ID = ? "
                                       + "       and fahr_th.Fahrerlaubnisklasse_ID = fahr_fr.Fahrerlaubnisklasse_ID "
                                       + "       and v.Version_ID = vt.version_id "
                                       + "      and istBeantwortet = '0' "
                                       + "    ) " 
                                       + "  ) as AnzUnbeantwortete "
                                       + "from fenvizakatalog.themen t " 
                                       + "join fenvizakatalog.IntThema tint on (t.id = tint.ThemaId) "
                                       + "join fenvizakatalog.FahrerlaubnisklassenThemen fahr_th on (t.ID = fahr_th.Thema_ID) "
                                       + "join fenvizakatalog.VersionsThemen vt on (vt.Thema_ID = t.ID) "
                                       + "where fahr_th.Fahrerlaubnisklasse_ID = ? "
                                       + "and t.grundstoff = 0 "
                                       + "and vt.version_id = ? " 
                                       + "and tint.Sprache = ?"
                                       + "order by t.sortierung", klasseId, klasseId, klasseId, klasseId, schueler.VersionId, schueler.Sprache);
            return list;
        }

        /// <summary>
        /// Reads the class's topics from the Thema cache. Inside the subqueries the class comes
        /// from each cached row's own Fahrerlaubnisklasse_ID, so the class ID is bound only once,
        /// after the three version values.
        /// </summary>
        public static List<Thema> GetThemenForKlasseFaster(int klasseId)
        {
            conn = GetConnection();
            schueler = GetSchueler();

            System.Diagnostics.Stopwatch queryTime = new System.Diagnostics.Stopwatch();
            queryTime.Start();
            var list = conn.Query<Thema>(@"select t.ID
	, t.Nr
    , t.Sortierung
    , t.Bezeichnung
    , t.Farbe
    , t.IstGrundstoff
	, t.AnzFragen
	,t.Fahrerlaubnisklasse_ID
    , (
    select count(*) from (
      select distinct f.* 
        , (select istRichtigBeantwortet from FrageStatusMenge where SylevexNr = f.Nr) as istRichtigBeantwortet
      from fenvizakatalog.fragen f 
      join fenvizakatalog.FragenVersions v on (v.Frage_ID = f.ID) 
      join fenvizakatalog.ThemenFragen thf on (thf.Frage_ID = f.ID)
      join fenvizakatalog.FahrerlaubnisklassenFragen fahr_fr on (fahr_fr.Frage_ID = f.ID)
      join fenvizakatalog.FahrerlaubnisklassenThemen fahr_th on (fahr_th.Thema_ID = thf.Thema_ID) 
      where thf.Thema_ID = t.ID 
       and fahr_fr.Fahrerlaubnisklasse_ID = t.Fahrerlaubnisklasse_ID 
       and fahr_th.Fahrerlaubnisklasse_ID = fahr_fr.Fahrerlaubnisklasse_ID 
       and v.Version_ID = ?
      and istRichtigBeantwortet = 1 
    ) 
  ) as AnzKorrekteAntworten 
  , (
    select count(*) from (
       select distinct f.* 
         , (select istRichtigBeantwortet from FrageStatusMenge where SylevexNr = f.Nr) as istRichtigBeantwortet
       from fenvizakatalog.fragen f 
      join fenvizakatalog.FragenVersions v on (v.Frage_ID = f.ID) 
      join fenvizakatalog.ThemenFragen thf on (thf.Frage_ID = f.ID)
      join fenvizakatalog.FahrerlaubnisklassenFragen fahr_fr on (fahr_fr.Frage_ID = f.ID)
      join fenvizakatalog.FahrerlaubnisklassenThemen fahr_th on (fahr_th.Thema_ID = thf.Thema_ID) 
      where thf.Thema_ID = t.ID 
       and fahr_fr.Fahrerlaubnisklasse_ID = t.Fahrerlaubnisklasse_ID 
       and fahr_th.Fahrerlaubnisklasse_ID = fahr_fr.Fahrerlaubnisklasse_ID 
       and v.Version_ID = ?
      and istRichtigBeantwortet = 0 
    ) 
   ) as AnzFalscheAntworten 
   , (
    select count(*) from (
       select distinct f.* 
         , (select istBeantwortet from FrageStatusMenge where SylevexNr = f.Nr) as istBeantwortet
       from fenvizakatalog.fragen f 
      join fenvizakatalog.FragenVersions v on (v.Frage_ID = f.ID) 
      join fenvizakatalog.ThemenFragen thf on (thf.Frage_ID = f.ID)
      join fenvizakatalog.FahrerlaubnisklassenFragen fahr_fr on (fahr_fr.Frage_ID = f.ID)
      join fenvizakatalog.FahrerlaubnisklassenThemen fahr_th on (fahr_th.Thema_ID = thf.Thema_ID) 
      where thf.Thema_ID = t.ID 
       and fahr_fr.Fahrerlaubnisklasse_ID = t.Fahrerlaubnisklasse_ID 
       and fahr_th.Fahrerlaubnisklasse_ID = fahr_fr.Fahrerlaubnisklasse_ID 
       and v.Version_ID = ?
      and istBeantwortet = '0'
     ) 
   ) as AnzUnbeantwortete 
from Thema t  where Fahrerlaubnisklasse_ID = ? and istGrundstoff = 0 order by sortierung", schueler.VersionId, schueler.VersionId, schueler.VersionId, klasseId);
            queryTime.Stop();
            return list;
        }

        /// <summary>
        /// The parameters bind in this order: topic, learner's version, class.
        /// </summary>
        public static int GetAnzahlFragenInThema(int themaId, int klasseId)
        {
            conn = GetConnection();
            schueler = GetSchueler();
            var query = "select count(*) from ("
                      +"   select f.* "
                      +"     , (select Fahrerlaubnisklasse_ID from fenvizakatalog.FahrerlaubnisklassenFragen fahr_fr where fahr_fr.Frage_ID = f.ID) as klasse_id "
                      +"   from fenvizakatalog.fragen f "
                      +"   join fenvizakatalog.FragenVersions v on (v.Frage_ID = f.ID) "
                      +"  join fenvizakatalog.ThemenFragen thf on (thf.Frage_ID = f.ID)"
                      +"  where thf.Thema_ID = ? "
                      +"   and v.Version_ID = ?"
                      +") " 
                      + "where klasse_id = ?";
            var list = conn.Query<Kasten>(query, themaId, schueler.VersionId, klasseId);
            if (list.Count == 0)
            {
                return 0;
            }
            return list.FirstOrDefault().AnzahlFragen;
        }

        /// <summary>
        /// Gives one row per box in the kasten table, counting the status rows whose question is in
        /// the learner's version and linked to a selected class. The left join keeps empty boxes,
        /// and count of a column skips their nulls, so box 3 with no questions shows 0. The
        /// distinct pairs make a question with several selected classes count once.
        /// </summary>
        public static List<Kasten> GetKaesten()
        {
            conn = GetConnection();

            schueler = GetSchueler();
            var query = "select k.Nr as Nr, count(fsm.kastennr) as AnzahlFragen "
                      + "from kasten k "
                      + "left join ("
                      + "   select distinct fsm.KastenNr, fsm.SylevexNr "
                      + "   from FrageStatusMenge fsm "
                      + "   join fenvizakatalog.fragen f on (f.Nr = fsm.SylevexNr) "
                      + "   join fenvizakatalog.FragenVersions v on (v.Frage_ID = f.ID) "
                      + "   join fenvizakatalog.FahrerlaubnisklassenFragen ff on (ff.Frage_id = f.id) "
                      + "   join ausbildungsklassen a on (a.id = ff.Fahrerlaubnisklasse_ID) "
                      + "   where v.Version_ID = ?"
                      + ") fsm on (k.nr = fsm.kastennr) "
                      + "group by k.nr";
            var list = conn.Query<Kasten>(query, schueler.VersionId);
            return list;
        }

        /// <summary>
        /// Sorted ascending, unanswered questions come before answered ones. SQLite puts a null
        /// correctness before 0 and 1 in that order, and random() shuffles the questions within
        /// each group.
        /// </summary>
        public static List<Frage> GetFragenInKasten(int boxNr)
        {
            conn = GetConnection();
            schueler = GetSchueler();
            var query = "select distinct f.Nr, f.Mutterfrage "
                      + "from FrageStatusMenge fsm "
                      + "join fenvizakatalog.fragen f on (f.Nr = fsm.SylevexNr) "
                      + "join fenvizakatalog.FragenVersions v on (v.Frage_ID = f.ID) "
                      + "join fenvizakatalog.FahrerlaubnisklassenFragen ff on (ff.Frage_id = f.id) "
                      + "join ausbildungsklassen a on (a.id = ff.Fahrerlaubnisklasse_ID) "
                      + "where v.Version_ID = ? and fsm.KastenNr = ? "
                      + "order by fsm.istBeantwortet, fsm.istRichtigBeantwortet, random()";
            var list = conn.Query<Frage>(query, schueler.VersionId, boxNr);
            return list;
        }

		/// <summary>
		/// Lists the questions of a topic in the learner's version that are linked to any selected
		/// class, either because the topic is Grundstoff or because one of its classes is selected.
		/// The filter "falsche" keeps wrong answers and "unbeantwortet" keeps unanswered ones; any
		/// other value, null included, adds no condition.
		/// </summary>
		public static List<Frage> GetFragenInThemaForKlasse(int themaId, List<GewaehlteKlasse> klassen, string filter)
		{
            conn = GetConnection();
            schueler = GetSchueler();
            List<object> parameters = new List<object>();
            var query = "select distinct ID, Nr, Mutterfrage, Thema_ID from ( "
								+"   select f.ID, f.Nr, f.Mutterfrage, thf.Thema_ID, v.version_id, fsm.istBeantwortet, fsm.istRichtigBeantwortet "
								+ "    , (select Fahrerlaubnisklasse_ID from fenvizakatalog.FahrerlaubnisklassenFragen fahr_fr where fahr_fr.Frage_ID = f.ID and fahr_fr.Fahrerlaubnisklasse_ID= fahr_th.Fahrerlaubnisklasse_ID) as klasse_id "
								+"   from fenvizakatalog.Fragen f "
								+"   join fenvizakatalog.fragenversions v on (v.frage_id = f.id)"
								+"   join fenvizakatalog.Themenfragen thf on (thf.Frage_id = f.ID)"
								+"   join fenvizakatalog.Themen t on (thf.Thema_ID = t.ID) "
		+"   join fenvizakatalog.FahrerlaubnisklassenThemen fahr_th on (fahr_th.Thema_ID = t.ID)"
		+"   join FrageStatusMenge fsm on (f.Nr = fsm.SylevexNr)"
								+"   where t.ID = ? "
								+"   and (" 
								+"    t.Grundstoff = 1 "
								+"    or fahr_th.Fahrerlaubnisklasse_ID in (select a.id from ausbildungsklassen a)"
        +"  ) ) "
                              + "where version_id = ? and klasse_id in (select a.id from ausbildungsklassen a)";
                     // The filter is added to the outer where clause, so it must come before the
                     // order by that follows.
                     switch (filter)
                     {
                         case "falsche":
                            query+= " and istRichtigBeantwortet = 0";
                            break;
                        case "unbeantwortet":
                            query+= " and istBeantwortet = 0";
                            break;
                     }
            query+=" order by istBeantwortet, istRichtigBeantwortet, random()";
            parameters.Add(themaId);
            parameters.Add(schueler.VersionId);
            var list = conn.Query<Frage>(query, parameters.ToArray());
            return list;
		}
        /// <summary>
        /// Same query as the list overload, except that the question's class must equal the given
        /// class's ID instead of any selected class. That ID is bound last, after topic and
        /// version.
        /// </summary>
        public static List<Frage> GetFragenInThemaForKlasse(int themaId, GewaehlteKlasse klasse, string filter)
        {
            conn = GetConnection();
            schueler = GetSchueler();
            List<object> parameters = new List<object>();
            var query = "select distinct ID, Nr, Mutterfrage, Thema_ID from ( "
                                + "   select f.ID, f.Nr, f.Mutterfrage, thf.Thema_ID, v.version_id, fsm.istBeantwortet, fsm.istRichtigBeantwortet "
                                + "    , (select Fahrerlaubnisklasse_ID from fenvizakatalog.FahrerlaubnisklassenFragen fahr_fr where fahr_fr.Frage_ID = f.ID and fahr_fr.Fahrerlaubnisklasse_ID= fahr_th.Fahrerlaubnisklasse_ID) as klasse_id "
                                + "   from fenvizakatalog.Fragen f "
                                + "   join fenvizakatalog.fragenversions v on (v.frage_id = f.id)"
                                + "   join fenvizakatalog.Themenfragen thf on (thf.Frage_id = f.ID)"
                                + "   join fenvizakatalog.Themen t on (thf.Thema_ID = t.ID) "
                                + "   join fenvizakatalog.FahrerlaubnisklassenThemen fahr_th on (fahr_th.Thema_ID = t.ID)"
                                + "   join FrageStatusMenge fsm on (f.Nr = fsm.SylevexNr)"
                                + "   where t.ID = ? "
                                + "   and ("
                                + "    t.Grundstoff = 1 "
                                + "    or fahr_th.Fahrerlaubnisklasse_ID in (select a.id from ausbildungsklassen a)"
                                + "  ) ) "
                              + "where version_id = ?  and klasse_id = ? ";
            switch (filter)
            {
                case "falsche":
                    query += " and istRichtigBeantwortet = 0";
                    break;
                case "unbeantwortet":
                    query += " and istBeantwortet = 0";
                    break;
            }
            query += " order by istBeantwortet, istRichtigBeantwortet, random()";
            parameters.Add(themaId);
            parameters.Add(schueler.VersionId);
            parameters.Add(klasse.ID);
            var list = conn.Query<Frage>(query, parameters.ToArray());
            return list;
        }

		/// <summary>
		/// Counts the distinct (KastenNr, SylevexNr) pairs whose question is in the learner's
		/// version and linked to a selected class. It is the same set GetKaesten spreads over the
		/// boxes.
		/// </summary>
		public static int GetAnzahlFragenInKlassen()
		{
			conn = GetConnection();
			schueler = GetSchueler();
			var query = "select count(*) as AnzahlFragen "
					  + "from ("
					  + " select distinct fsm.KastenNr, fsm.SylevexNr"
					  + " from FrageStatusMenge fsm"
					  + " join fenvizakatalog.fragen f on (f.Nr = fsm.SylevexNr)"
					  + " join fenvizakatalog.FragenVersions v on (v.Frage_ID = f.ID)"
					  + " join fenvizakatalog.FahrerlaubnisklassenFragen ff on (ff.Frage_id = f.id)"
					  + " join ausbildungsklassen a on (a.id = ff.fahrerlaubnisklasse_id)"
					  + " where v.Version_ID = ?"
					  + ")";
			var list = conn.Query<Kasten>(query, schueler.VersionId);
			if (list.Count == 0)
			{
				return 0;
			}
			return list.FirstOrDefault().AnzahlFragen;
		}
		/// <summary>
		/// Counts the joined rows whose question's topic belongs to a selected class and to the
		/// learner's version. There is no distinct step, so every matching class and topic link of
		/// a question adds a row.
		/// </summary>
		public static int GetAnzahlFragenInThemen()
		{
			conn = GetConnection();
			schueler = GetSchueler();
			var query = @"select count(*) as AnzahlFragen 
						  from ( 
							  select sylevexnr 
							  from FrageStatusMenge fsm
							  join fenvizakatalog.fragen f on (f.Nr = fsm.SylevexNr)
							  join fenvizakatalog.FragenVersions v on (v.Frage_ID = f.ID)
							  join fenvizakatalog.FahrerlaubnisklassenFragen ff on (ff.Frage_id = f.id)
							  join ausbildungsklassen a on (a.id = ff.fahrerlaubnisklasse_id)
							  join fenvizakatalog.FahrerlaubnisklassenThemen fk_th on (fk_th.Thema_ID = th_fr.Thema_ID and a.id = fk_th.Fahrerlaubnisklasse_ID)
							  join fenvizakatalog.themenFragen th_fr on (th_fr.frage_ID = f.ID) 
							  join fenvizakatalog.VersionsThemen th_v on (th_v.version_ID = v.Version_ID and th_fr.thema_ID = th_v.Thema_ID)
							  where v.Version_ID = ?
						  )";
			var list = conn.Query<Kasten>(query, schueler.VersionId);
			if(list.Count == 0)
			{
				return 0;
			}
			return list.FirstOrDefault().AnzahlFragen;
		}

		/// <summary>
		/// Same join and count as GetAnzahlFragenInThemen, limited to status rows marked right.
		/// </summary>
		public static int GetAnzahlRichtigeAntwortenInThemen()
		{
			conn = GetConnection();
			schueler = GetSchueler();
			var query = @"select count(*) as AnzahlFragen 
						  from ( 
							  select sylevexnr 
							  from FrageStatusMenge fsm
							  join fenvizakatalog.fragen f on (f.Nr = fsm.SylevexNr)
							  join fenvizakatalog.FragenVersions v on (v.Frage_ID = f.ID)
							  join fenvizakatalog.FahrerlaubnisklassenFragen ff on (ff.Frage_id = f.id)
							  join ausbildungsklassen a on (a.id = ff.fahrerlaubnisklasse_id)
							  join fenvizakatalog.FahrerlaubnisklassenThemen fk_th on (fk_th.Thema_ID = th_fr.Thema_ID and a.id = fk_th.Fahrerlaubnisklasse_ID)
							  join fenvizakatalog.themenFragen th_fr on (th_fr.frage_ID = f.ID) 
							  join fenvizakatalog.VersionsThemen th_v on (th_v.version_ID = v.Version_ID and th_fr.thema_ID = th_v.Thema_ID)
							  where v.Version_ID = ?
							  and fsm.istRichtigBeantwortet = 1
						  )";
			var list = conn.Query<Kasten>(query, schueler.VersionId);
			if(list.Count == 0)
			{
				return 0;
			}
			return list.FirstOrDefault().AnzahlFragen;
		}

        /// <summary>
        /// Loads one question with its text in the learner's language, its mark flag, status, box,
        /// video data and the ID of its mother question within the same topic. In the antworten
        /// subquery SQLite takes the bare columns from the row that holds max(datum), so IstRichtig
        /// is the result of the newest answer. Verweise are then loaded onto the result.
        /// </summary>
        public static Frage GetFrage(int SylevexNr, int themaId)
        {
            conn = GetConnection();
            schueler = GetSchueler();
            var query =  "select f.ID, f.Nr, f.Art, f.Bild "
                      + "   , thf.Thema_ID"
                      + "   , f.Antwort1, f.Antwort2, f.Antwort3 "
                      + "   , f.AmtlNr, f.Klassen, f.AnnexNr, f.Grundstoff, f.IstVariante, f.Kommentar, f.GewFehler, f.Mutterfrage "
                      + " , f.AntwortWert1, f.AntwortWert2, f.AnzahlVarianten  "
                      + "   , i.Sprache, i.FrageText, i.UeberschriftAntwort, i.UnterschriftBild, i.Antwort1 as AntwortText1, i.Antwort2 as AntwortText2, i.Antwort3 as AntwortText3 "
                      + "  , i.AntwortWertVorne, i.AntwortWert1 as AntwortWertText1, i.AntwortWert2 as AntwortWertText2 "
                      + "   , case when m.SchuelerMarkierungen_ID is null then 0 else 1 end as IstMarkiert "
                      + "   , fsm.istBeantwortet "
                      + "   , a.istRichtig as IstRichtig "
                      + "   , fsm.KastenNr "
                      + "   , ( "
                      + "    select n.ID from fenvizakatalog.fragen n "
                      + "    join fenvizakatalog.ThemenFragen t on (t.Frage_ID = n.ID) "
                      + "    where n.Nr = f.Mutterfrage "
                      + "    and t.Thema_ID = thf.Thema_ID "
                      + "  ) as MutterfrageId "
                      + " , v.Version_ID, vf.SourceVideo, vf.Bild_Start, vf.Bild_End, vf.Anzahl_Beantwortungen "
                      +"  from fenvizakatalog.fragen f "
                      +"  join fenvizakatalog.FragenVersions v on (v.Frage_ID = f.ID)"
                      +"  join fenvizakatalog.ThemenFragen thf on (thf.Frage_ID = f.ID)"
                      +"  join fenvizakatalog.intfragen i on (f.ID = i.Frage_ID) "
                      + "  join FrageStatusMenge fsm on (f.Nr = fsm.SylevexNr)  "
                      +"  left join SchuelerFrageMarkiert m on ( f.Nr = m.MarkierteFragen_id) "
                      +"  left join fenvizakatalog.VideoFrage vf on (vf.Frage_ID = f.ID) "
                      +"  left join ( "
                      +"   select SylevexNr, max(datum), istRichtig, SchuelerAntwort_Antwort_ID from antworten group by SylevexNr "
                      +" ) a on (a.SylevexNr = f.Nr)"
                      + "where f.Nr = ? and v.Version_ID = ? and thf.Thema_ID = ? and i.Sprache = ?";
            var list = conn.Query<Frage>(query, SylevexNr,schueler.VersionId,themaId, schueler.Sprache);
            Frage returnFrage = list.FirstOrDefault();
            returnFrage.GetVerweise();
            return returnFrage;
        }

		/// <summary>
		/// Same question data as the topic overload, but without the topic join, so the mother
		/// question ID is not selected. "limit 1" keeps a single row.
		/// </summary>
		public static Frage GetFrage(int SylevexNr)
		{
			conn = GetConnection();
			schueler = GetSchueler();

			var query = "select f.ID, f.Nr, f.Art, f.Bild "
					  + "   , f.Antwort1, f.Antwort2, f.Antwort3 "
					  + "   , f.AmtlNr, f.Klassen, f.AnnexNr, f.Grundstoff, f.IstVariante, f.Kommentar, f.GewFehler, f.Mutterfrage "
					  + " , f.AntwortWert1, f.AntwortWert2, f.AnzahlVarianten  "
					  + "   , i.Sprache, i.FrageText, i.UeberschriftAntwort, i.UnterschriftBild, i.Antwort1 as AntwortText1, i.Antwort2 as AntwortText2, i.Antwort3 as AntwortText3 "
					  + "  , i.AntwortWertVorne, i.AntwortWert1 as AntwortWertText1, i.AntwortWert2 as AntwortWertText2 "
					  + "   , case when m.SchuelerMarkierungen_ID is null then 0 else 1 end as IstMarkiert "
					  + "   , fsm.istBeantwortet "
					  + "   , a.istRichtig as IstRichtig "
					  + "   , fsm.KastenNr "
					  + "   , v.Version_ID, vf.SourceVideo, vf.Bild_Start, vf.Bild_End, vf.Anzahl_Beantwortungen "
                      + "  from fenvizakatalog.fragen f "
                      + "  join fenvizakatalog.FragenVersions v on (v.Frage_ID = f.ID) "
                      + "  join fenvizakatalog.intfragen i on (f.ID = i.Frage_ID) "
					  + "  join FrageStatusMenge fsm on (f.Nr = fsm.SylevexNr)  "
					  + "  left join SchuelerFrageMarkiert m on ( f.Nr = m.MarkierteFragen_id) "
					  + "  left join ( "
					  + "   select SylevexNr, max(datum), istRichtig, SchuelerAntwort_Antwort_ID from antworten group by SylevexNr "
					  + " ) a on (a.SylevexNr = f.Nr)"
                      + "  left join fenvizakatalog.VideoFrage vf on (vf.Frage_ID = f.ID) "
                      + "where f.Nr = ? and v.Version_ID = ? and i.Sprache = ?" 
					  + "limit 1";
			var list = conn.Query<Frage>(query, SylevexNr, schueler.VersionId, schueler.Sprache);
			Frage returnFrage = list.FirstOrDefault();
			returnFrage.GetVerweise();
			return returnFrage;
		}
        /// <summary>
        /// Looks the question up by catalogue ID and the given version, not the learner's. Any
        /// exception, including the one from a missing row when GetVerweise is called on null,
        /// makes it return null.
        /// </summary>
        public static Frage GetFrageById(int FrageID, int VersionID)
        {
            conn = GetConnection();
            schueler = GetSchueler();

            var query = "select f.ID, f.Nr, f.Art, f.Bild "
                      + "   , f.Antwort1, f.Antwort2, f.Antwort3 "
                      + "   , f.AmtlNr, f.Klassen, f.AnnexNr, f.Grundstoff, f.IstVariante, f.Kommentar, f.GewFehler, f.Mutterfrage "
                      + " , f.AntwortWert1, f.AntwortWert2, f.AnzahlVarianten  "
                      + "   , i.Sprache, i.FrageText, i.UeberschriftAntwort, i.UnterschriftBild, i.Antwort1 as AntwortText1, i.Antwort2 as AntwortText2, i.Antwort3 as AntwortText3 "
                      + "  , i.AntwortWertVorne, i.AntwortWert1 as AntwortWertText1, i.AntwortWert2 as AntwortWertText2 "
                      + "   , case when m.SchuelerMarkierungen_ID is null then 0 else 1 end as IstMarkiert "
                      + "   , fsm.istBeantwortet "
                      + "   , a.istRichtig as IstRichtig "
                      + "   , fsm.KastenNr "
                      + "   , v.Version_ID, vf.SourceVideo, vf.Bild_Start, vf.Bild_End, vf.Anzahl_Beantwortungen "
                      + "  from fenvizakatalog.fragen f "
                      + "  join fenvizakatalog.FragenVersions v on (v.Frage_ID = f.ID) "
                      + "  join fenvizakatalog.intfragen i on (f.ID = i.Frage_ID) "
                      + "  join FrageStatusMenge fsm on (f.Nr = fsm.SylevexNr)  "
                      + "  left join SchuelerFrageMarkiert m on ( f.Nr = m.MarkierteFragen_id) "
                      + "  left join ( "
                      + "   select SylevexNr, max(datum), istRichtig, SchuelerAntwort_Antwort_ID from antworten group by SylevexNr "
                      + " ) a on (a.SylevexNr = f.Nr)"
                      + "  left join fenvizakatalog.VideoFrage vf on (vf.Frage_ID = f.ID) "
                      + "where f.ID = ? and v.Version_ID = ? and i.Sprache = ?"
                      + "limit 1";
            try
            {
                var list = conn.Query<Frage>(query, FrageID, VersionID, schueler.Sprache);
                Frage returnFrage = list.FirstOrDefault();
                returnFrage.GetVerweise();
                return returnFrage;
            }
            catch (Exception)
            { 
                return null; 
                  
            }

        }

		/// <summary>
		/// Loads full data for a list of questions by building one placeholder per question for the
		/// IN list. For three questions this gives "in (?,?,?)" with parameters version, language,
		/// nr1, nr2, nr3. SQLite accepts an empty "in ()", so an empty input list returns no rows.
		/// </summary>
		public static List<Frage> GetFragen(List<Frage> fragen)
		{
			conn = GetConnection();
			schueler = GetSchueler();
			List<object> parameters = new List<object>();


			var query = "select distinct f.ID, f.Nr, f.Art, f.Bild "
					  + "   , f.Antwort1, f.Antwort2, f.Antwort3 "
					  + "   , f.AmtlNr, f.Klassen, f.AnnexNr, f.Grundstoff, f.IstVariante, f.Kommentar, f.GewFehler, f.Mutterfrage "
					  + " , f.AntwortWert1, f.AntwortWert2, f.AnzahlVarianten  "
					  + "   , i.Sprache, i.FrageText, i.UeberschriftAntwort, i.UnterschriftBild, i.Antwort1 as AntwortText1, i.Antwort2 as AntwortText2, i.Antwort3 as AntwortText3 "
					  + "  , i.AntwortWertVorne, i.AntwortWert1 as AntwortWertText1, i.AntwortWert2 as AntwortWertText2 "
					  + "   , case when m.SchuelerMarkierungen_ID is null then 0 else 1 end as IstMarkiert "
					  + "   , fsm.istBeantwortet "
					  + "   , a.istRichtig as IstRichtig "
					  + "   , fsm.KastenNr "
					  + "   , ( "
					  + "    select n.ID from fenvizakatalog.fragen n "
					  + "    join fenvizakatalog.ThemenFragen t on (t.Frage_ID = n.ID) "
					  + "    where n.Nr = f.Mutterfrage "
					  + "    and t.Thema_ID = thf.Thema_ID "
					  + "  ) as MutterfrageId "
					  + " , v.Version_ID, vf.SourceVideo, vf.Bild_Start, vf.Bild_End, vf.Anzahl_Beantwortungen "
                      +"  from fenvizakatalog.fragen f "
                      +"  join fenvizakatalog.FragenVersions v on (v.Frage_ID = f.ID)"
                      +"  join fenvizakatalog.ThemenFragen thf on (thf.Frage_ID = f.ID)"
                      +"  join fenvizakatalog.intfragen i on (f.ID = i.Frage_ID) "
					  + "  join FrageStatusMenge fsm on (f.Nr = fsm.SylevexNr)  "
					  + "  left join SchuelerFrageMarkiert m on ( f.Nr = m.MarkierteFragen_id) "
					  + "  left join ( "
					  + "   select SylevexNr, max(datum), istRichtig, SchuelerAntwort_Antwort_ID from antworten group by SylevexNr "
					  + " ) a on (a.SylevexNr = f.Nr)" 
                      +"  left join fenvizakatalog.VideoFrage vf on (vf.Frage_ID = f.ID) "
                      + "where v.Version_ID = ? and i.sprache = ? and f.Nr in (";
			// Version and language must be added before the question numbers, because their
			// placeholders come first in the query.
			parameters.Add(schueler.VersionId);
			parameters.Add(schueler.Sprache);
			var whereInCondition = "";
			foreach (var item in fragen)
			{
				if (whereInCondition.Length >= 1)
				{
					whereInCondition += ",";
				}
				whereInCondition += "?";
				parameters.Add(item.Nr);
			}
			
			query = query + whereInCondition + ")";
			var list = conn.Query<Frage>(query, parameters.ToArray());
			// Each loaded question gets its Verweise with a separate query.
			foreach(var frage in list)
			{
				frage.GetVerweise();
			}
			return list;
		}

        /// <summary>
        /// Picks one random variant with the given mother question number in the learner's version
        /// and language. If none exists, GetVerweise on null throws, the catch takes it, and null
        /// is returned.
        /// </summary>
        public static Frage GetFragenVariante(string mutterfrageNr)
        {
            conn = GetConnection();
            schueler = GetSchueler();
            var query = "select f.ID, f.Nr, f.Art, f.Bild "
                      + "   , thf.Thema_ID"
                      + "   , f.Antwort1, f.Antwort2, f.Antwort3 "
                      + "   , f.AmtlNr, f.Klassen, f.AnnexNr, f.Grundstoff, f.IstVariante, f.Kommentar, f.GewFehler, f.Mutterfrage "
                      + " , f.AntwortWert1, f.AntwortWert2, f.AnzahlVarianten  "
                      + "   , i.Sprache, i.FrageText, i.UeberschriftAntwort, i.UnterschriftBild, i.Antwort1 as AntwortText1, i.Antwort2 as AntwortText2, i.Antwort3 as AntwortText3 "
                      + "  , i.AntwortWertVorne, i.AntwortWert1 as AntwortWertText1, i.AntwortWert2 as AntwortWertText2 "
                      + "   , case when m.SchuelerMarkierungen_ID is null then 0 else 1 end as IstMarkiert "
                      + "   , fsm.istBeantwortet "
                      + "   , a.istRichtig as IstRichtig "
                      + "   , fsm.KastenNr "
                      + "   , ( "
                      + "    select n.ID from fenvizakatalog.fragen n "
                      + "    join fenvizakatalog.ThemenFragen t on (t.Frage_ID = n.ID) "
                      + "    where n.Nr = f.Mutterfrage "
                      + "    and t.Thema_ID = thf.Thema_ID "
                      + "  ) as MutterfrageId "
                      + " , v.Version_ID, vf.SourceVideo, vf.Bild_Start, vf.Bild_End, vf.Anzahl_Beantwortungen "
                      + "  from fenvizakatalog.fragen f "
                      +"  join fenvizakatalog.FragenVersions v on (v.Frage_ID = f.ID) "
                      +"  join fenvizakatalog.ThemenFragen thf on (thf.Frage_ID = f.ID) "
                      +"  join fenvizakatalog.intfragen i on (f.ID = i.Frage_ID) "
                      + "  join FrageStatusMenge fsm on (f.Nr = fsm.SylevexNr)  "
                      +"  left join SchuelerFrageMarkiert m on (f.Nr = m.MarkierteFragen_id) "
                      +"  left join ( "
                      +"   select SylevexNr, max(datum), istRichtig, SchuelerAntwort_Antwort_ID from antworten group by SylevexNr "
                      +" ) a on (a.SylevexNr = f.Nr)" 
                      +"  left join fenvizakatalog.VideoFrage vf on (vf.Frage_ID = f.ID) "
                      +"where f.Mutterfrage = ? and v.Version_ID = ? and i.sprache = ? order by random() limit 1";
            try
            {
                var list = conn.Query<Frage>(query, mutterfrageNr, schueler.VersionId, schueler.Sprache);
                Frage returnFrage = list.FirstOrDefault();
                returnFrage.GetVerweise();
                return returnFrage;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Loads all catalogue columns for the number in any version, sorted newest version first,
        /// so the first row is the latest version. Returns null when the number is unknown.
        /// </summary>
        public static Frage GetFrageGewicht(int SylevexNr)
        {
            conn = GetConnection();
            var query = "select distinct f.*, v.Version_ID "
                      +"  from fenvizakatalog.fragen f "
                      + "  join fenvizakatalog.FragenVersions v on (v.Frage_ID = f.ID) "
                      + "where f.Nr = ? order by v.Version_ID desc ";
            var list = conn.Query<Frage>(query, SylevexNr);
            if (list.Count == 0)
                return null;

            Frage returnFrage = list.FirstOrDefault();

            return returnFrage;
        }

        /// <summary>
        /// Lists the questions with Art value 9 in the learner's version that are linked to a
        /// selected class. Sorted ascending, a null correctness comes first, then 0, then 1, and
        /// random() shuffles within each group.
        /// </summary>
        public static List<Frage> GetBildFragen(List<GewaehlteKlasse> klassen)
        {
            conn = GetConnection();
            schueler = GetSchueler();
            List<object> parameters = new List<object>();
            var query = "select distinct f.Nr, f.Mutterfrage "
                      +"   , (select istRichtigBeantwortet from fragestatusmenge where sylevexNr = f.nr) as istRichtigbeantwortet"
                      +" from fenvizakatalog.fragen f "
                      + "join fenvizakatalog.FragenVersions vf on (vf.Frage_ID = f.ID) "
                      +"join fenvizakatalog.FahrerlaubnisKlassenFragen fahr_fr on (fahr_fr.Frage_ID = f.ID)"
                      +" where f.Art = 9 "
                      +" and fahr_fr.Fahrerlaubnisklasse_ID in (select a.id from ausbildungsklassen a)"
                      + " and vf.Version_ID = ? "
                      +"order by istRichtigBeantwortet, random()"; 
            parameters.Add(schueler.VersionId);
            var list = conn.Query<Frage>(query, parameters.ToArray());
            return list;
        }

        /// <summary>
        /// Only Bild is selected, so the returned Frage objects carry just the distinct image names
        /// of versions above 4.
        /// </summary>
        public static List<Frage> GetAllBilder()
        {
            conn = GetConnection();
            var query = "select distinct bild from fragen join FragenVersions fv on (fv.Frage_ID = Fragen.ID) where bild is not null and fv.Version_ID > 4" ;
            var list = conn.Query<Frage>(query);
            return list;
        }

        /// <summary>
        /// Returns every question row that uses the given image name.
        /// </summary>
        public static List<Frage> GetFrageByBildName(string bildname)
        {
            conn = GetConnection();
            var query = "select * from fragen where bild = ?";
            var list = conn.Query<Frage>(query, bildname);
            return list;
        }

        /// <summary>
        /// Like GetBildFragen, but with Art value 11, and the inner join on VideoFrage keeps only
        /// questions that have a video row.
        /// </summary>
        public static List<Frage> GetVideoFragen(List<GewaehlteKlasse> klassen = null)
        {
            conn = GetConnection();
            schueler = GetSchueler();
            List<object> parameters = new List<object>();
            var query = "select distinct f.Nr, f.Mutterfrage "
                      + "   , (select istRichtigBeantwortet from fragestatusmenge where sylevexNr = f.nr) as istRichtigbeantwortet"
                      + " from fenvizakatalog.fragen f "
                      + "join fenvizakatalog.FragenVersions vf on (vf.Frage_ID = f.ID) "
                      +"join fenvizakatalog.FahrerlaubnisKlassenFragen fahr_fr on (fahr_fr.Frage_ID = f.ID)"
                      + " join fenvizakatalog.VideoFrage video on (video.Frage_ID = f.ID) "
                      +" where f.Art = 11 "
                      +" and fahr_fr.Fahrerlaubnisklasse_ID in (select a.id from ausbildungsklassen a)"
                      + " and vf.Version_ID = ? "
                        + "order by istRichtigBeantwortet, random()";
            parameters.Add(schueler.VersionId);
            var list = conn.Query<Frage>(query, parameters.ToArray());
            return list;
        }

        /// <summary>
        /// Like GetBildFragen, but with Art value 10.
        /// </summary>
        public static List<Frage> GetVerkehrszeichenFragen(List<GewaehlteKlasse> klassen)
        {
            conn = GetConnection();
            schueler = GetSchueler();
            List<object> parameters = new List<object>();
            var query = "select distinct f.Nr, f.Mutterfrage "
                      +"   , (select istRichtigBeantwortet from fragestatusmenge where sylevexNr = f.nr) as istRichtigbeantwortet"
                      +" from fenvizakatalog.fragen f "
                      + "join fenvizakatalog.FragenVersions vf on (vf.Frage_ID = f.ID) "
                      +"join fenvizakatalog.FahrerlaubnisKlassenFragen fahr_fr on (fahr_fr.Frage_ID = f.ID)"
                      +" where f.Art = 10 "
                      +" and fahr_fr.Fahrerlaubnisklasse_ID in (select a.id from ausbildungsklassen a)"
                      + " and vf.Version_ID = ? "
                      +"order by istRichtigBeantwortet, random()";
            parameters.Add(schueler.VersionId);
            var list = conn.Query<Frage>(query, parameters.ToArray());
            return list;
        }

        /// <summary>
        /// Selects the questions whose three Antwort columns are all 0, with the same class,
        /// version and order rules as the other type lists.
        /// </summary>
        public static List<Frage> GetZahlenFragen(List<GewaehlteKlasse> klassen)
        {
            conn = GetConnection();
            schueler = GetSchueler();
            List<object> parameters = new List<object>();
            var query = "select distinct f.Nr, f.Mutterfrage "
                      +"   , (select istRichtigBeantwortet from fragestatusmenge where sylevexNr = f.nr) as istRichtigbeantwortet"
                      +" from fenvizakatalog.fragen f "
                      + "join fenvizakatalog.FragenVersions vf on (vf.Frage_ID = f.ID) "
                      +"join fenvizakatalog.FahrerlaubnisKlassenFragen fahr_fr on (fahr_fr.Frage_ID = f.ID)"
                      + " where f.Antwort1 = 0 and f.Antwort2 = 0 and f.Antwort3 = 0 "
                      +" and fahr_fr.Fahrerlaubnisklasse_ID in (select a.id from ausbildungsklassen a)"
                      + " and vf.Version_ID = ? "
                      +"order by istRichtigBeantwortet, random()";
            parameters.Add(schueler.VersionId);
            var list = conn.Query<Frage>(query, parameters.ToArray());
            return list;
            
        }

        /// <summary>
        /// Lists the marked questions linked to a selected class, filtered to the learner's version
        /// in the outer query and sorted by correctness, then at random. The marking rows are not
        /// filtered by learner ID.
        /// </summary>
        public static List<Frage> GetMarkierteFragen()
        {
            conn = GetConnection();
            schueler = GetSchueler();
            var query = "select Nr, Mutterfrage, istRichtigBeantwortet from ( "
                      + "  select distinct f.Nr, f.Mutterfrage "
                      + "    , (select istRichtigBeantwortet from fragestatusmenge where sylevexNr = f.nr) as istRichtigbeantwortet "
                      + "    , v.version_id "
                      + "  from fenvizakatalog.fragen f "		
					  + "  join fenvizakatalog.fragenversions v on (v.frage_id = f.id)"
                      + "  join fenvizakatalog.FahrerlaubnisklassenFragen fahr_fr on (fahr_fr.Frage_Id = f.ID)"
                      + "  join SchuelerFrageMarkiert m on (f.Nr = m.MarkierteFragen_id) "
                      + "  where fahr_fr.Fahrerlaubnisklasse_ID in (select a.id from ausbildungsklassen a)) "
                      + "where version_id = ? "
                      + "order by istRichtigBeantwortet, random()";
            var list = conn.Query<Frage>(query, schueler.VersionId);
            return list;
        }
        /// <summary>
        /// Lists the questions of the learner's version that are linked to a selected class and
        /// absent from the catalogue version with the lowest ID.
        /// </summary>
        public static List<Frage> GetNeueFragen()
        {
            conn = GetConnection();
            schueler = GetSchueler();
            List<object> parameters = new List<object>();
            var query = "select distinct f.Nr, f.Mutterfrage "
                      + "   , (select istRichtigBeantwortet from fragestatusmenge where sylevexNr = f.nr) as istRichtigbeantwortet "
                      +"from fenvizakatalog.fragen f "
                      + "join fenvizakatalog.FragenVersions vf on (vf.Frage_ID = f.ID) "
                      +"join fenvizakatalog.FahrerlaubnisKlassenFragen fahr_fr on (fahr_fr.Frage_ID = f.ID)"
                      +"where fahr_fr.Fahrerlaubnisklasse_ID in (select a.id from ausbildungsklassen a)"
                      + "and vf.Version_ID = ? "
                      + "and vf.frage_id not in ("
                      +"	select frage_id "
                      +"	from fragenVersions"
                      +"	where version_id = (select min(id) as ID from fenvizakatalog.Version))"
                        +"order by istRichtigBeantwortet, random()";
            parameters.Add(schueler.VersionId);
            var list = conn.Query<Frage>(query, parameters.ToArray());
            return list;
            
        }
        /// <summary>
        /// Returns at most anzahl random distinct pairs of number and mother question from the
        /// selected classes in the learner's version. The limit is bound as a parameter.
        /// </summary>
        public static List<Frage> GetZufallsfragen(int anzahl)
        {
            conn = GetConnection();
            schueler = GetSchueler();
            List<object> parameters = new List<object>();
            var query = "select distinct f.Nr, f.Mutterfrage from fenvizakatalog.fragen f "
                      + "join fenvizakatalog.FragenVersions vf on (vf.Frage_ID = f.ID) "
                      +"join fenvizakatalog.FahrerlaubnisKlassenFragen fahr_fr on (fahr_fr.Frage_ID = f.ID)"
                      +"where fahr_fr.Fahrerlaubnisklasse_ID in (select a.id from ausbildungsklassen a)"
                      + "and vf.Version_ID = ? order by random() limit ?";
            parameters.Add(schueler.VersionId);
            parameters.Add(anzahl);
            var list = conn.Query<Frage>(query, parameters.ToArray());
            return list;
            
        }

        /// <summary>
        /// Counts, per version, the distinct questions of the topic answered right, and keeps the
        /// learner's version. Grundstoff topics count regardless of the class link. With no
        /// matching row it returns 0.
        /// </summary>
        public static int GetAnzahlRichtigeAntwortenInThema(int themaId)
		{
			conn = GetConnection();
			schueler = GetSchueler();
			var query = "select NR, AnzahlFragen from ( "
                      + "  select 0 as NR, count(distinct f.nr) as AnzahlFragen "
                      + "     , (select istRichtigBeantwortet from FrageStatusMenge where SylevexNr = f.Nr) as istRichtigBeantwortet"
                      + "    , v.version_id "
                      +"  from fenvizakatalog.fragen f "		
					  +"  join fenvizakatalog.fragenversions v on (v.frage_id = f.id)"
                      +"  join fenvizakatalog.ThemenFragen thf on (thf.Frage_ID = f.ID) "
                      +"  join fenvizakatalog.FahrerlaubnisklassenFragen fahr_fr on (fahr_fr.Frage_ID = f.ID) "
                      +"  join fenvizakatalog.themen t on (f.Thema_ID = t.id) "
                      +"  where thf.Thema_ID = ? "
                      +"  and (" 
                      +"    fahr_fr.Fahrerlaubnisklasse_ID in (select a.id from ausbildungsklassen a)"
                      +"    or t.Grundstoff = 1"
                      +"  )"
                      +"  and istRichtigBeantwortet = 1"
                      +"  group by v.version_id)"
                      +"  where version_id = ?";
			var list = conn.Query<Kasten>(query, themaId, schueler.VersionId);
			if(list.Count == 0)
			{
				return 0;
			}
			return list.FirstOrDefault().AnzahlFragen;
		}

        /// <summary>
        /// Lists the questions whose status is answered and wrong, linked to a selected class in
        /// the learner's version, in random order.
        /// </summary>
        public static List<Frage> GetFalscheFragen()
        {
            conn = GetConnection();
			schueler = GetSchueler();
            var query = "select distinct f.nr, f.Mutterfrage, fsm.istRichtigBeantwortet "
                      + "from fragestatusmenge fsm " 
                      +"join fenvizakatalog.fragen f on (f.Nr = fsm.SylevexNr) "
                      +"join fenvizakatalog.fragenversions v on (v.frage_id = f.id) "
                      +"join fenvizakatalog.FahrerlaubnisklassenFragen fahr_fr on (fahr_fr.Frage_ID = f.ID) "
                      +"where fsm.istBeantwortet = 1 "
                      +"and fsm.istRichtigBeantwortet = 0 "
                      +"and fahr_fr.Fahrerlaubnisklasse_ID in (select a.id from ausbildungsklassen a) "
                      +"and v.version_id = ? "
                      +"order by random()";
            var list = conn.Query<Frage>(query, schueler.VersionId);
            return list;
            
        }

        /// <summary>
        /// Returns book and page references for one catalogue question ID.
        /// </summary>
        public static List<Verweis> GetVerweise(int frage_Id)
        {
            conn = GetConnection();
            var query = "select Buch, Seite from fenvizakatalog.Verweise where Frage_ID = ?";
            var list = conn.Query<Verweis>(query, frage_Id);
            return list;
        }        
        
        /// <summary>
        /// Counts the passed rows among the 10 newest (simulation, class) rows. A simulation with
        /// two classes fills two of those rows, so the window can hold as few as 5 simulations.
        /// </summary>
        public static int GetAnzahlBestandeneSimulationen()
		{
			conn = GetConnection();
			var query = "select 0 as NR, count(*) as AnzahlFragen from ("
					  +" select p.id, p.datum , z.klasse, z.bestanden"
					  +" from pruefungsimulations p"
					  + " join zuord_pruefung_klasse z on (z.Pruefung_ID = p.ID) "
					  +" order by p.datum desc limit 10"
					  +")"
					  +"where bestanden = 1";
			var list = conn.Query<Kasten>(query);
			if(list.Count == 0)
			{
				return 0;
			}
			return list.FirstOrDefault().AnzahlFragen;
		}

		/// <summary>
		/// Returns the 10 newest rows, one per class per simulation, with the pass flag of that
		/// class.
		/// </summary>
		public static List<Pruefungsimulations> GetSimulationen()
		{
			conn = GetConnection();
			var query = "select s.Id, z.Klasse, s.Datum, z.Bestanden, s.Antworten, s.Vorpruefung, s.VersionID" 
					  +" from pruefungsimulations s"
					  +" join Zuord_Pruefung_klasse z on (z.Pruefung_id = s.ID)"
					  +" order by datum desc limit 10";
			var list = conn.Query<Pruefungsimulations>(query);
			return list;
		}

        /// <summary>
        /// Stores the answer, marks the question answered, records whether it was right, and moves
        /// it between boxes by GewFehler: 2 moves 4 boxes, 3 or 4 move 2, 5 moves 1, up when right
        /// and down when wrong; other values stay. The box is then clamped to 1 through 5. With
        /// commit false the caller commits, as SpeicherPruefungsSimulation does once for the whole
        /// batch.
        /// </summary>
        public static void InsertAntwort(Frage frage, long? simulationId, string klasse, bool commit)
        {
            conn = GetConnection();
            schueler = GetSchueler();


            Antworten antwort = CreateAntwortenFromFrage(frage, simulationId, schueler, klasse);

            conn.Insert(antwort);
            // First throws when the question has no status row; UpdateDatabase seeds these rows
            // for every catalogue question.
            var result = conn.Query<FrageStatusMenge>("select KastenNr, SylevexNr, istBeantwortet, istRichtigBeantwortet from FrageStatusMenge where SylevexNr = ?", frage.Nr);
            FrageStatusMenge frageStatus = result.First();
            frageStatus.istBeantwortet = 1;
            if (frage.IstRichtig == 1)
            {
                frageStatus.istRichtigBeantwortet = 1;

                switch (frage.GewFehler)
                {
                    case 2:
                        frageStatus.KastenNr += 4;
                        break;
                    case 3:
                    case 4:
                        frageStatus.KastenNr += 2;
                        break;
                    case 5:
                        frageStatus.KastenNr += 1;
                        break;
                    default:
                        break;
                }
            }
            else
            {
                frageStatus.istRichtigBeantwortet = 0;
                switch (frage.GewFehler)
                {
                    case 2:
                        frageStatus.KastenNr -= 4;
                        break;
                    case 3:
                    case 4:
                        frageStatus.KastenNr -= 2;
                        break;
                    case 5:
                        frageStatus.KastenNr -= 1;
                        break;
                    default:
                        break;
                }
            }
            // Example: box 2 with GewFehler 2 answered wrong gives -2 and is clamped to 1; box 4
            // with GewFehler 3 answered right gives 6 and is clamped to 5.
            if (frageStatus.KastenNr > 5) frageStatus.KastenNr = 5;
            if (frageStatus.KastenNr < 1) frageStatus.KastenNr = 1;
            // The new box is also written back to the caller's Frage object, so the UI can show it
            // without a reload.
            frage.KastenNr = frageStatus.KastenNr;
            conn.Update(frageStatus);
            if(commit)
            {
                conn.Commit();
            }

        }

        /// <summary>
        /// Builds an answer row from the caller's question. Multi-select answers 1 to 3 become 1 or
        /// 0; text answers 1 and 2 keep the entered text; other answer numbers are ignored.
        /// </summary>
        public static Antworten CreateAntwortenFromFrage(Frage frage, long? simulationId, Schueler schueler, string klasse)
        {
            // The initializer reads IstRichtig and Nr before frage can be replaced further down,
            // so both always come from the caller's object.
            Antworten antwort = new Antworten
            {
                IstRichtig = frage.IstRichtig,
                Datum = DateTime.Now,
                SchuelerAntwort_Antwort_ID = schueler.ID,
                DegenerNr = frage.Nr,
                Antwort1 = null,
                Antwort2 = null,
                Antwort3 = null,
                AntwortWert1 = null,
                AntwortWert2 = null,
                Pruefungsimulations_ID = simulationId,
                Klasse = klasse
            };
            // A question passed without answer objects is reloaded by number, and its answer
            // objects are built before the mapping loop.
            if(frage.Antworten.Count == 0)
            {
                frage = GetFrage(frage.Nr);
                frage.CreateAntworten();
            }
            foreach (var a in frage.Antworten)
            {
                if (a.Typ == AnswerType.MultiSelect)
                {
                    switch (a.AntwortNummer)
                    {
                        case 1:
                            antwort.Antwort1 = a.IsSelected == true ? 1 : 0;
                            break;
                        case 2:
                            antwort.Antwort2 = a.IsSelected == true ? 1 : 0;
                            break;
                        case 3:
                            antwort.Antwort3 = a.IsSelected == true ? 1 : 0;
                            break;
                        default:
                            //weiter im Programm
                            break;
                    }
                }
                else if (a.Typ == AnswerType.Text)
                {
                    switch (a.AntwortNummer)
                    {
                        case 1:
                            antwort.AntwortWert1 = a.EnteredText;
                            break;
                        case 2:
                            antwort.AntwortWert2 = a.EnteredText;
                            break;
                        default:
                            //weiter im Programm
                            break;
                    }
                }
            }
            return antwort;
        }

        /// <summary>
        /// Returns the answer to the question within the given simulation, the first one if there
        /// are several, or null.
        /// </summary>
        public static Antworten LadeAntwort(Frage frage, long pruefungsId)
        {
            conn = GetConnection();
            var query = "select * from Antworten where Pruefungsimulations_ID = ? and SylevexNr = ?";
            var list = conn.Query<Antworten>(query, pruefungsId, frage.Nr);
            return list.FirstOrDefault();
        }

        /// <summary>
        /// Returns the newest practice answer, meaning one not linked to a simulation, or null.
        /// </summary>
        public static Antworten LadeAntwort(Frage frage)
        {
            conn = GetConnection();
            var query = "select * from Antworten where Pruefungsimulations_ID is null and SylevexNr = ? order by datum desc limit 1";
            var list = conn.Query<Antworten>(query, frage.Nr);
            return list.FirstOrDefault();
        }

        /// <summary>
        /// Adds a marking row for the current learner's ID. GetMarkierteFragen and the IstMarkiert
        /// column of the question queries read these rows.
        /// </summary>
        public static void FrageMarkieren(int frageNr)
        {
            conn = GetConnection();
            schueler = GetSchueler();
            conn.Execute("insert into SchuelerFrageMarkiert (SchuelerMarkierungen_Id, MarkierteFragen_ID) values (?,?)", schueler.ID, frageNr);
            conn.Commit();
        }
        /// <summary>
        /// Deletes every marking row for this learner and question.
        /// </summary>
        public static void FrageDemarkieren(int frageNr)
        {
            conn = GetConnection();
            schueler = GetSchueler();
            conn.Execute("delete from SchuelerFrageMarkiert where SchuelerMarkierungen_Id = ? and MarkierteFragen_ID = ?", schueler.ID, frageNr);
            conn.Commit();
        }

        /// <summary>
        /// Lists the classes recorded for the simulation with their pass flags. IsSelected reflects
        /// the current Ausbildungsklassen table, not the simulation, and only classes selected now
        /// get their topics loaded.
        /// </summary>
        public static List<GewaehlteKlasse> GetClassesForPruefungsimulation(long pruefungID)
        {
            conn = GetConnection();
            var list = conn.Query<GewaehlteKlasse>("select f.id, f.Name, case f.Name when a.Name then 1 else 0 end as IsSelected, k.Enthaelt, k.SetztVoraus, k.SchliesstAus, k.FragenGrundstoff, k.FragenZusatzstoff, p.Bestanden from fenvizakatalog.fahrerlaubnisklasse f left join ausbildungsklassen a on (f.id = a.id) join fenvizakatalog.klassenkombinationen k on (f.Name = k.Name) join zuord_pruefung_klasse p on (p.Klasse = k.Name) where p.pruefung_id = ? order by f.id", pruefungID);

            foreach (var item in list)
            {
                if (item.IsSelected == 1)
                {
                    item.Themen = GetThemenForKlasse(item.ID);
                }
            }
            return list;
        }

        /// <summary>
        /// Returns only class name and pass flag for each class of the simulation.
        /// </summary>
        public static List<BasisKlasse> GetKlassenFuerPruefungsimulation(long pruefungID)
        {
            conn = GetConnection();
            var list = conn.Query<BasisKlasse>("select p.Klasse, p.Bestanden from zuord_pruefung_klasse p where p.pruefung_id = ?", pruefungID);
            return list;
        }
        /// <summary>
        /// Lists the questions answered in the simulation, split into Grundstoff and the rest, and
        /// filtered to the learner's current version. SpeicherPruefungsSimulation stores Grundstoff
        /// answers with a null class, so those are read with klasse null, which adds no class
        /// condition.
        /// </summary>
        public static List<Frage> GetFragenForPruefungsimulation(long pruefungID, bool grundstoff, string klasse)
        {
            conn = GetConnection();
            schueler = GetSchueler();
            List<object> parameters = new List<object>();
            string query = "select Nr, Mutterfrage from ( "
                         + "  select distinct f.Nr, f.Mutterfrage "
                         + "    , v.version_id  "
                         + "  from antworten a "
                         + "  join fenvizakatalog.fragen f on (f.Nr = a.SylevexNr) "
                         + "  join fenvizakatalog.fragenversions v on (v.frage_id = f.id)"
                         + "  where a.pruefungsimulations_id = ?";
            parameters.Add(pruefungID);
            if (grundstoff)
            {
                query += "  and f.grundstoff = 1";
            }
            else
            {
                query += "  and f.grundstoff = 0";
            }
            if (klasse != null)
            {
                query += "  and a.klasse = ?";
                parameters.Add(klasse);
            }
            query += ") where version_id = ?";
            parameters.Add(schueler.VersionId);
            var list = conn.Query<Frage>(query, parameters.ToArray());
            return list;
        }

        /// <summary>
        /// Picks one random combination row whose Nr starts with nr. With ersterwerb and a class,
        /// KlasseErsterwerb must contain the class followed by ";"; otherwise the row must have a
        /// non-empty KlasseErweiterung. differenz, when set, limits Summe minus Vorgabe. For nr
        /// "1.1" and class "B", the patterns are "1.1*" and "*B;*".
        /// </summary>
        public static PruefungsKombination GetPruefungsFragenGrundstoff(string nr, double? differenz, bool ersterwerb, string klasse)
        {
            conn = GetConnection();
            List<object> parameters = new List<object>();
            string query = "select Nr, Summe, Vorgabe, Bild2 as AnzFragenBild2, Bild3 as AnzFragenBild3, Bild4 as AnzFragenBild4, Bild5 as AnzFragenBild5, Text2 as AnzFragenText2, Text3 as AnzFragenText3, Text4 as AnzFragenText4, Text5 as AnzFragenText5";
            // The video columns and the catalogue alias are used only for catalogue versions above
            // 5; lower versions read the table without the alias.
            if (schueler.VersionId > 5)
            {
                query += ", Video2 as AnzFragenVideo2, Video3 as AnzFragenVideo3, Video4 as AnzFragenVideo4, Video5 as AnzFragenVideo5 from fenvizakatalog.FragenKombinationenGrundstoff where Nr glob ?";
            }
            else
            {
                query += " from FragenKombinationenGrundstoff where Nr glob ?";
            }
            parameters.Add(nr+"*");
            if (ersterwerb && klasse != null)
            {
                query += " and KlasseErsterwerb glob ?" ;
                parameters.Add("*"+klasse+";*");
            }
            else
            {
                query += " and KlasseErweiterung is not null and length(KlasseErweiterung) > 0";
            }

            if (differenz != null)
            {
                query += " and Summe - Vorgabe = ?";
                parameters.Add(differenz);
            }
            query += " order by random() limit 1";
            var result = conn.Query<PruefungsKombination>(query, parameters.ToArray());
            return result.FirstOrDefault();
        }

        /// <summary>
        /// Picks one random Zusatzstoff combination in the same way. Its Gewicht columns fill the
        /// AnzFragenBild properties. Without a class, any row with a non-null Klasse qualifies.
        /// </summary>
        public static PruefungsKombination GetPruefungsFragenZusatzstoff(string nr, double? differenz, string klasse)
        {
            conn = GetConnection();
            List<object> parameters = new List<object>();
            parameters.Add(nr+"*");
            string query = "select Nr, Summe, Vorgabe, Gewicht2 as AnzFragenBild2, Gewicht3 as AnzFragenBild3, Gewicht4 as AnzFragenBild4, Gewicht5 as AnzFragenBild5 from fenvizakatalog.FragenKombinationenZusatzstoff where Nr glob ?";
            if (klasse != null)
            {
                query += " and Klasse glob ?";
                parameters.Add("*" + klasse + ";*");
            }
            else
            {
                query += " and Klasse is not null";
            }
            if (differenz != null)
            {
                query += " and Summe - Vorgabe = ?";
                parameters.Add(differenz);
            }
            query += " order by random() limit 1";
            var result = conn.Query<PruefungsKombination>(query, parameters.ToArray());
            return result.FirstOrDefault();
        }

        /// <summary>
        /// Draws up to anzahl questions, one random query per draw, with the given GewFehler, an
        /// AmtlNr prefix from the list, type and Grundstoff rules, and a class-name match. Each hit
        /// adds its mother question number to excludedFragenNr, which is the caller's list, so no
        /// two variants of one mother question are drawn. Draws without a match add nothing, and a
        /// null anzahl makes "i &lt; anzahl" false, which returns an empty list.
        /// </summary>
        public static List<Frage> GetFragenForPunkte(string nr, int gewicht, int? anzahl, string klasse, bool isGrundstoff, bool hasBildfragen, bool hasTextfragen, bool hasVideoFragen, List<int> excludedFragenNr)
        {
            conn = GetConnection();
            schueler = GetSchueler();
            List<Frage> result = new List<Frage>();
            int i = 0;
            while (i < anzahl)
            {
                List<object> parameters = new List<object>();
                string query = "select distinct Nr, Mutterfrage, GewFehler, IstMarkiert from ( "
                             +"  select distinct f.Nr, f.Mutterfrage, f.GewFehler "
                             + "     , case when m.SchuelerMarkierungen_ID is null then 0 else 1 end as IstMarkiert "
                             + "     , v.version_id "
                             +"   from fenvizakatalog.fragen f "
                             +"   join fenvizakatalog.fragenversions v on (v.frage_id = f.id)"
                             +"   join fenvizakatalog.FahrerlaubnisklassenFragen fahr_fr on (fahr_fr.Frage_ID = f.ID)"
                             +"   join fenvizakatalog.Fahrerlaubnisklasse k on (k.ID = fahr_fr.Fahrerlaubnisklasse_ID)"
                             +"   left join schuelerfragemarkiert m on (m.markiertefragen_id = f.nr)"
                             + "   where f.GewFehler = ?";
                parameters.Add(gewicht);
                // For nr "1.1,1.2" this builds "(f.amtlnr glob ? or f.amtlnr glob ?)" with "1.1*"
                // and "1.2*". An empty nr splits into one empty element, whose pattern "*" matches
                // any number.
                var amtlnrs = nr.Split(',');
                var k = 0;
                foreach (var a in amtlnrs)
                {
                    if (k == 0)
                    {
                        query += "  and (f.amtlnr glob ?";
                    }
                    else
                    {
                        query += "  or f.amtlnr glob ?";
                    }
                    parameters.Add(a + "*");
                    k++;
                }
                if (k > 0)
                {
                    query += "  )";
                }
                // Grundstoff video draws need Art 11, and picture-only draws need Art 2 to 10.
                // Non-Grundstoff picture-only draws need any Art above 1. Text-only draws need Art
                // 1 in both cases.
                if (isGrundstoff)
                {
                    query += "  and f.grundstoff = 1";
                    if (hasVideoFragen)
                    {
                        query += "  and f.art = 11";
                    }
                    if(hasBildfragen && !hasTextfragen)
                    {
                        query += "  and f.art > 1 and f.art < 11";
                    }
                }
                else
                {
                    query += "  and f.grundstoff = 0";
                    if (hasBildfragen && !hasTextfragen)
                    {
                        query += "  and f.art > 1";
                    }
                }
                if(hasTextfragen && !hasBildfragen)
                {
                    query += "  and f.art = 1";
                }
                // The class is used as a glob pattern with no wildcard added, so it matches the
                // name exactly unless the caller passes wildcards.
                query += "  and k.Name glob ?";
                parameters.Add(klasse);
                if (excludedFragenNr.Count > 0)
                {
                    query += "  and f.Mutterfrage not in ( ";
                    k = 0;
                    foreach (var e in excludedFragenNr)
                    {
                        if (k > 0)
                        {
                            query += ", ?";
                        }
                        else
                        {
                            query += " ?";
                        }
                        parameters.Add(e);
                        k++;
                    }
                    query += "  )";
                }
                query += ") where version_id = ? ";
                parameters.Add(schueler.VersionId);
                query += "order by random() limit 1";
                
                var list = conn.Query<Frage>(query, parameters.ToArray());
                var returnFrage = list.FirstOrDefault();
                if (returnFrage != null)
                {
                    // int.Parse throws if Mutterfrage is not a whole number.
                    excludedFragenNr.Add(int.Parse(returnFrage.Mutterfrage));
                    result.Add(returnFrage);
                }
                i++;
            }
            return result;
        }

        /// <summary>
        /// Saves a finished simulation in one transaction: the simulation row, one class row per
        /// selected class with its pass flag, then an answer per question through InsertAntwort
        /// without commit, so box moves and answers are committed together. The ID that Insert
        /// gives the simulation row links the class rows and answers and is returned.
        /// </summary>
        public static long SpeicherPruefungsSimulation(PruefungsSimulation simulation, string AntwortenAsJson)
        {
            conn = GetConnection();
            conn.BeginTransaction();
            Pruefungsimulations pruefung = new Pruefungsimulations { Datum = DateTime.Now, SchuelerPruefungsimulation_Pruefungsimulation_ID = simulation.Schueler.ID, Antworten = AntwortenAsJson, VersionID = simulation.VersionId, Vorpruefung = simulation.IstVorpruefung ? 1 : 0 };
            conn.Insert(pruefung);
            foreach (var item in simulation.Klassen)
            {
                var query = "insert into Zuord_Pruefung_Klasse(Pruefung_ID, KLasse, Bestanden) values (?,?,?)";
                if (item.IsSelected == 1)
                {
                    conn.Execute(query, pruefung.ID, item.Name, item.Bestanden ? 1 : 0);
                }
            }
            foreach (var item in simulation.PruefungsFragenListe)
            {
                // Grundstoff answers are stored with a null class and Zusatzstoff answers with
                // their group's class; GetFragenForPruefungsimulation relies on this split.
                if(item.Art == FragenType.Grundstoff)
                {
                    foreach(var f in item.Fragen)
                    {   
                        InsertAntwort(f, pruefung.ID, null, false);
                    }
                    
                }
                if(item.Art == FragenType.Zusatzstoff)
                {
                    foreach(var f in item.Fragen)
                    {
                        InsertAntwort(f, pruefung.ID, item.Klasse, false);
                    }
                    
                }
            }
            conn.Commit();
            return pruefung.ID;
            
        }

        /// <summary>
        /// Returns the unsynced answers, oldest first, with rowid selected as well.
        /// </summary>
        public static List<Antworten> GetAllAntwortenForSync()
        {
            conn = GetConnection();
            var query = "select rowid, * from Antworten where AufServer = 0 order by Datum ";
            var all = conn.Query<Antworten>(query);
            return all;
        }

        /// <summary>
        /// Sets the flag on the objects and writes them back through UpdateAll, which matches rows
        /// by primary key.
        /// </summary>
        public static void UpdateSyncedAntworten(List<Antworten> antworten)
        {
            conn = GetConnection();
            foreach(var item in antworten)
            {
                item.AufServer = 1;
            }
            conn.UpdateAll(antworten);
            conn.Commit();
        }

        /// <summary>
        /// Overwrites the local status with the server's values. It loads every status row, patches
        /// the matching ones in memory, and writes all rows back in one commit, the unchanged rows
        /// included.
        /// </summary>
        public static void UpdateFrageStatusMengeFromSync(List<BasisFrageStatus> bfs)
        {
            conn = GetConnection();
            var fs = conn.Query<FrageStatusMenge>("select KastenNr, SylevexNr, istBeantwortet, istRichtigBeantwortet from FrageStatusMenge");
            foreach(var item in bfs)
            {
                // Server numbers are strings and are parsed to match SylevexNr. A number without
                // a local status row makes Find return null, and the assignment then throws.
                var schnittFrage = fs.Find( k => k.SylevexNr == int.Parse(item.FrageNr));
                schnittFrage.istBeantwortet = item.IstBeantwortet;
                schnittFrage.istRichtigBeantwortet = item.IstRichtig;
                schnittFrage.KastenNr = item.KastenNr;
            }
            conn.UpdateAll(fs);
            conn.Commit();
        }

        /// <summary>
        /// Unlike LadeAntwort without an ID, this also returns answers given in simulations.
        /// </summary>
        public static Antworten GetLastAntwortForFrage(int Nr)
        {
            conn = GetConnection();
            var query = "select * from Antworten where SylevexNr = ? order by datum desc limit 1";
            var list = conn.Query<Antworten>(query, Nr);
            Antworten last = list.FirstOrDefault();
            return last;
        }

        /// <summary>
        /// Returns the date of the newest synced answer, or the default DateTime when none is
        /// synced yet.
        /// </summary>
        public static DateTime GetLastDateTime()
        {
            conn = GetConnection();
            var query = "select * from antworten where aufServer = 1 order by datum desc limit 1";
            var last = conn.Query<Antworten>(query);
            Antworten result = last.FirstOrDefault();
            if (result == null)
            {
                return new DateTime();
            }
            return result.Datum;
        }

        /// <summary>
        /// Returns null when no simulation has that ID.
        /// </summary>
        public static Pruefungsimulations GetPruefungByID(long id)
        {
            conn = GetConnection();
            var query = "select p.* from Pruefungsimulations p where id = ?";
            var list = conn.Query<Pruefungsimulations>(query, id);
            return list.FirstOrDefault();
        }

        /// <summary>
        /// Returns the unsynced simulations, oldest first.
        /// </summary>
        public static List<Pruefungsimulations> GetAllPruefungenForSync()
        {
            conn = GetConnection();
             var query = "select p.* from Pruefungsimulations p where p.AufServer = 0 order by p.Datum";
            var list = conn.Query<Pruefungsimulations>(query);
            return list;
        }

        /// <summary>
        /// Marks each given simulation synced by ID; IDs without a local row change nothing.
        /// </summary>
        public static void UpdateSyncedPruefungen(List<BasisPruefung> pruefungen)
        {
            conn = GetConnection();
            foreach (var item in pruefungen)
            {
                conn.Execute("update Pruefungsimulations set AufServer = 1 where id = ?" ,item.ID);
            }
            conn.Commit();
        }

        /// <summary>
        /// Deletes only the simulation rows flagged as synced.
        /// </summary>
        public static void DeleteSyncedPruefungen()
        {
            conn = GetConnection();
            conn.Execute("delete from Pruefungsimulations where AufServer = 1");
            conn.Commit();
        }

        /// <summary>
        /// Inserts server simulations as synced rows, with 0 in place of a null version or
        /// Vorpruefung, and adds their class rows. The learner row is updated after each item, so
        /// it ends with the ID of the last item in the list. Everything is committed once at the
        /// end.
        /// </summary>
        public static void InsertLastTenPruefungenFromSync(List<BasisPruefung> pruefungen)
        {
            conn = GetConnection();
            schueler = GetSchueler();
            foreach (var item in pruefungen)
            {
                Pruefungsimulations pruefung = new Pruefungsimulations { Datum = item.Datum, Bestanden = item.Bestanden, SchuelerPruefungsimulation_Pruefungsimulation_ID = schueler.ID, AufServer = 1, Antworten = item.AntwortenString };
                if(item.VersionId != null)
                {
                    pruefung.VersionID = (int)item.VersionId;
                } else
                {
                    pruefung.VersionID = 0;
                }
                if(item.Vorpruefung!= null)
                {
                    pruefung.Vorpruefung = (int)item.Vorpruefung;
                } else
                {
                    pruefung.Vorpruefung = 0;
                }
                conn.Insert(pruefung);
                foreach (var klasse in item.Klassen)
                {
                    var query = "insert into Zuord_Pruefung_Klasse(Pruefung_ID, KLasse, Bestanden) values (?,?,?)";
                    conn.Execute(query, pruefung.ID, klasse.Klasse, klasse.Bestanden);
                }
                schueler.LastSyncedIDPruefung = item.ID;
                schueler.LastSyncedDate = DateTime.Now;
                conn.Update(schueler);
            }
            
            conn.Commit();
        }

        /// <summary>
        /// Counts simulations not yet synced; NR is fixed at 0 and the count goes into
        /// AnzahlFragen.
        /// </summary>
        public static int GetAnzahlUnsyncedPruefungsimulationen()
        {
            conn = GetConnection();
            var query = "select 0 as Nr, count(*) as AnzahlFragen from Pruefungsimulations where AufServer = 0";
            var list = conn.Query<Kasten>(query);
            if (list.Count == 0)
            {
                return 0;
            }
            return list.FirstOrDefault().AnzahlFragen;
        }

        /// <summary>
        /// Counts unsynced practice answers only; answers linked to a simulation are excluded.
        /// </summary>
        public static int GetAnzahlUnsyncedAntworten()
        {
            conn = GetConnection();
            var query = "select 0 as Nr, count(*) as AnzahlFragen from Antworten where Pruefungsimulations_ID is null and AufServer = 0";
            var list = conn.Query<Kasten>(query);
            if (list.Count == 0)
            {
                return 0;
            }
            return list.FirstOrDefault().AnzahlFragen;
        }

		/// <summary>
		/// Computes an HMAC-MD5 of the UTF-8 input with a fixed UTF-8 key. BitConverter writes the
		/// 16 bytes as dash-separated uppercase hex, such as "0A-FF-…", and removing the dashes
		/// leaves 32 hex characters.
		/// </summary>
		public static String GetMD5Hash(String toHash)
		{
			byte[] keyBytes = Encoding.UTF8.GetBytes("YOUR_PASSWORD_KEY");
			HMACMD5 hmacMd5 = new HMACMD5(keyBytes);
			byte[] hash = hmacMd5.ComputeHash(Encoding.UTF8.GetBytes(toHash));
			return BitConverter.ToString(hash).Replace("-", "");
		}
        
        /// <summary>
        /// Adds each mapped column that the table lacks. Names are compared case-insensitively, so
        /// a mapped "Width" matches an existing "width". Columns are never dropped or changed. An
        /// added column is null in existing rows unless its declaration sets a default, which is
        /// why UpdateDatabase backfills after migration.
        /// </summary>
        private static void MigrateTable(TableMapping map)
		{
			conn = GetConnection();
			var cols = conn.GetTableInfo(map.TableName);

			var toBeAdded = new List<TableMapping.Column>();

			foreach (var p in map.Columns)
			{
				var found = false;
				foreach (var c in cols)
				{
					found = (0 ==
							 string.Compare(p.Name, c.Name, StringComparison.OrdinalIgnoreCase));
					if (found)
						break;
				}
				if (!found)
				{
					toBeAdded.Add(p);
				}
			}

			foreach (var p in toBeAdded)
			{
				// The declaration comes from sqlite-net's Orm.SqlDecl with the connection's
				// DateTime and TimeSpan storage settings, so new columns match those created by
				// CreateTable.
				var addCol = "alter table \"" + map.TableName + "\" add column " + Orm.SqlDecl(p, conn.StoreDateTimeAsTicks, conn.StoreTimeSpanAsTicks);
				conn.Execute(addCol);
			}
		}

        /// <summary>
        /// Writes every file and update of the package list with insert or replace. Before a row is
        /// replaced, the subquery reads its Aktiv value and keeps it, while a new ID gets a null
        /// Aktiv. An update row stores its file's ID as Parent and takes that file's width and
        /// height. int.Parse throws on a non-numeric KatalogVersion.
        /// </summary>
        public static void InsertDateien(Filelist fl)
        {
            conn = GetConnection();
            foreach (var package in fl.Packages)
            {
                foreach (var file in package.Dateien)
                {
                    List<object> parameters = new List<object>();
                    var query = "insert or replace into Datei (ID, Name, Katalogversion_ID, ContentTyp, Gueltig_Von, Gueltig_Bis, Compressed, Uncompressed, Aktiv, Version, Typ, Width, Height) values(?,?,?,?,?,?,?,?, (select Aktiv from Datei where ID = ?), ?, ?, ?, ?)";
                    parameters.Add(file.ID);
                    parameters.Add(file.Name);
                    parameters.Add(int.Parse(package.KatalogVersion));
                    parameters.Add(file.ContentTyp);
                    parameters.Add(package.GueltigVon);
                    parameters.Add(package.GueltigBis);
                    parameters.Add(file.Compressed);
                    parameters.Add(file.Uncompressed);
                    parameters.Add(file.ID);
                    parameters.Add(package.Version);
                    parameters.Add(file.Typ);
                    parameters.Add(file.Width);
                    parameters.Add(file.Height);
                    conn.Execute(query, parameters.ToArray());
                    foreach (var update in file.Updates)
                    {
                        List<object> p2 = new List<object>();
                        var query2 = "insert or replace into Datei (ID, Name, Katalogversion_ID, ContentTyp, Gueltig_Von, Gueltig_Bis, Compressed, Uncompressed, Aktiv, Version, Typ, Parent, Width, Height) values(?,?,?,?,?,?,?,?, (select Aktiv from Datei where ID = ?), ?, ?, ?, ?, ?)";
                        p2.Add(update.ID);
                        p2.Add(update.Name);
                        p2.Add(int.Parse(package.KatalogVersion));
                        p2.Add(update.ContentTyp);
                        p2.Add(package.GueltigVon);
                        p2.Add(package.GueltigBis);
                        p2.Add(update.Compressed);
                        p2.Add(update.Uncompressed);
                        p2.Add(update.ID);
                        p2.Add(package.Version);
                        p2.Add(update.Typ);
                        p2.Add(file.ID);
                        p2.Add(file.Width);
                        p2.Add(file.Height);
                        conn.Execute(query2, p2.ToArray());
                    }

                }
            }
            conn.Commit();
        }

        /// <summary>
        /// For a top-level file, where Parent is null, every file of the same ContentTyp is set
        /// inactive before d is saved, so d's own Aktiv decides the new state. For an update file
        /// the other rows stay unchanged.
        /// </summary>
        public static void UpdateDateiStatus(Datei d)
        {
            conn = GetConnection();
            var query = "select * from Datei where ContentTyp = ?";
            var result = conn.Query<Datei>(query, d.ContentTyp);
            if (d.Parent == null)
            {
                foreach (var r in result)
                {
                    r.Aktiv = 0;
                }
                conn.UpdateAll(result);
            }
            if (d != null)
            {
                conn.Update(d);
            }
            conn.Commit();
        }

        /// <summary>
        /// Deletes the row by primary key and commits.
        /// </summary>
        public static void DeleteDatei(Datei d)
        {
            conn = GetConnection();
            conn.Delete(d);
            conn.Commit();
        }

        /// <summary>
        /// Returns every other file row of the same ContentTyp as the given file.
        /// </summary>
        public static List<Datei> GetFilesToDelete(Datei file)
        {
            conn = GetConnection();
            var query = "select * from Datei where ContentTyp = ? and ID != ?";
            var result = conn.Query<Datei>(query, file.ContentTyp, file.ID);
            return result;
        }

        /// <summary>
        /// Returns the row whose ID equals the file's Parent, or null when there is none.
        /// </summary>
        public static Datei GetParentFile(Datei file)
        {
            conn = GetConnection();
            var query = "select * from Datei where ID = ?";
            var result = conn.Query<Datei>(query, file.Parent);
            var returnFile = result.FirstOrDefault();
            return returnFile;
        }

        /// <summary>
        /// A learner without email is replaced by an object holding only the newest catalogue
        /// version, so files are listed for that version. The group by gives at most one package
        /// for the version, and its non-catalogue files are sorted largest width and height first.
        /// </summary>
        public static List<Package> GetDateiliste()
        {
            conn = GetConnection();
            schueler = GetSchueler();
            if (string.IsNullOrEmpty(schueler.email))
			{
                schueler = new Schueler {VersionId = GetMaxVersion() }; //Referenz auf Katalogversion
            }
            var query = "select Katalogversion_ID as KatalogVersion, Version, Gueltig_Von as GueltigVon, Gueltig_Bis as GueltigBis from Datei where Katalogversion_ID = ? group by Katalogversion_ID";
            var result = conn.Query<Package>(query, schueler.VersionId);
            foreach (var r in result)
            {
                query = "select * from Datei where Katalogversion_ID = ? and ContentTyp != 'Fragenkatalog' order by Width desc, Height desc";
                var files = conn.Query<Datei>(query, r.KatalogVersion);
                r.Dateien = files;
            }
            return result;
        }

        /// <summary>
        /// Returns every Fragenkatalog row, active or not.
        /// </summary>
        public static List<Datei> GetFragenkatalogliste()
        {
            conn = GetConnection();

            var query = "select * from Datei where ContentTyp = 'Fragenkatalog'";
            var result = conn.Query<Datei>(query);
            return result;
        }

        /// <summary>
        /// The group by gives no row when no file is active, and that case returns 0.
        /// </summary>
        public static int GetAnzahlAktiveDateien()
        {
            conn = GetConnection();
            schueler = GetSchueler();
            if (string.IsNullOrEmpty(schueler.email))
            {
                schueler = new Schueler {VersionId = GetMaxVersion()}; //Referenz auf Katalogversion
            }
            var query = "select 0 as Nr, count(*) as AnzahlFragen from Datei where Katalogversion_ID = ? and Aktiv = 1 group by Katalogversion_ID";
            var list = conn.Query<Kasten>(query, schueler.VersionId);
            if (list.Count == 0)
            {
                return 0;
            }
            return list.FirstOrDefault().AnzahlFragen;
        }

        /// <summary>
        /// Returns the active file rows of the learner's version, or of the newest version when the
        /// learner has no email.
        /// </summary>
        public static List<Datei> GetAktiveDateien()
        {
            conn = GetConnection();
            schueler = GetSchueler();
            if (string.IsNullOrEmpty(schueler.email))
            {
                schueler = new Schueler {VersionId = GetMaxVersion()}; //Referenz auf Katalogversion
            }
            var query = "select * from Datei where Katalogversion_ID = ? and Aktiv = 1";
            var list = conn.Query<Datei>(query, schueler.VersionId);
            return list;
        }

        /// <summary>
        /// Reads language code and label from the catalogue; the catalogue must be attached.
        /// </summary>
        public static List<Sprache> GetSprachen()
        {
            conn = GetConnection();
            var query = "select Kuerzel, Text from fenvizakatalog.sprachen";
            var list = conn.Query<Sprache>(query);
            return list;
        }
    }
}
