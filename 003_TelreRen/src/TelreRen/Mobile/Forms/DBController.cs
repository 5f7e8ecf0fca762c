/*
 * Static data-access layer over SQLite for a question-trainer app. It puts the bundled student and
 * catalog database files into local storage and keeps the student's own tables in step with the
 * read-only catalog, which the SQL reaches under the schema name fenvizakatalog. The student
 * tables hold learning status per question, answers, exam simulations, sheet results, selected
 * classes, cached themes and the file list. SetupDatabase must run first: it copies the files,
 * creates or migrates the tables and seeds one status row per question. Afterwards nearly every
 * method fetches a connection from the ISQLite dependency service, stores it in the shared static
 * conn or asyncConn, binds positional ? parameters and maps rows to model types. Most filtering
 * rests on the Ausbildungsklassen table of selected classes, on FrageStatusMenge keyed by question
 * number, and on Schueler.Instance for version, language, theme catalog and the forgetting
 * interval.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SQLite;
using System.Threading.Tasks;
using PCLStorage;
using Xamarin.Forms;
using System.Reflection;
using ServiceModel.Hilfsklassen;
using TelreRen.Mobile.Forms;
using IO = System.IO;

namespace TelreRen.Mobile.Forms
{
    /// <summary>
    /// Every member is static, so callers use the class itself; the public constructor builds an
    /// object with no state of its own.
    /// </summary>
    public class DBController
    {
        /// <summary>
        /// Name of the bundled student database, used both for the embedded resource under
        /// Database/ and for the file in local storage; CopyDatabaseFiles copies it only while no
        /// file of this name exists, so saved progress is kept across starts.
        /// </summary>
        public static string schuelerDBFilename = "schueler.sqlite";
        /// <summary>
        /// Name of the bundled question catalog. CopyDatabaseFiles checks for exactly this name, so
        /// changing the constant makes an existing install copy the new file on the next setup and
        /// then run UpdateDatabase to add status rows for its questions.
        /// </summary>
        public static string katalogDBFilename = "Katalog_102023.sqlite";

        /// <summary>
        /// Synchronous connection last returned by GetConnection; the synchronous methods read it
        /// after fetching, and CloseConnection sets it back to null.
        /// </summary>
        static SQLiteConnection conn;
        /// <summary>
        /// Asynchronous connection last returned by GetAsyncConnection. Most async methods
        /// overwrite it before use, but GetSchwierigsteFragen reads it as it stands, so it relies
        /// on an earlier call having set it.
        /// </summary>
        static SQLiteAsyncConnection asyncConn;

        /// <summary>
        /// Guard for UpdateThemenTabelle: while it is true, further calls return at once instead of
        /// clearing and refilling the Thema table again.
        /// </summary>
        static bool isUpdating = false;

        public DBController()
        {
        }

        /// <summary>
        /// Runs the whole first-time setup before returning: copy the bundled files, create the
        /// student tables, then create the remaining tables and migrate old marks in
        /// SetupTableAfterUpdate. The lambda runs on a thread-pool thread while Wait blocks the
        /// caller, so the awaits inside resume on pool threads and never need the blocked caller's
        /// context. An exception from the awaited steps reaches the caller from Wait wrapped in an
        /// AggregateException.
        /// </summary>
        public static void SetupDatabase()
        {
            Task.Run(async () =>
            {
                // Copying comes first so the table steps after it work on the copied files and on
                // a catalog that UpdateDatabase has already matched with status rows.
                await CopyDatabaseFiles();
                DBController.UpdateSchuelerTable();
                // Creates the tables that UpdateSchuelerTable does not cover and moves marks out
                // of the old SchuelerFrageMarkiert table if it is still there.
                await SetupTableAfterUpdate();
            }).Wait();
        }

        /// <summary>
        /// Copies each bundled database from the embedded resources into local storage, but only
        /// when no file of that name exists there yet, so a student database already in use is
        /// never replaced by this method. On iOS each newly copied file also gets the skip-backup
        /// attribute through the platform IFileHelper.
        /// </summary>
        public static async Task CopyDatabaseFiles()
        {
            IFolder rootFolder = PCLStorage.FileSystem.Current.LocalStorage;
            // Only a NotFound result triggers the copy; a file, or even a folder, with this name
            // already present leaves everything as it is.
            if (await rootFolder.CheckExistsAsync(schuelerDBFilename) == ExistenceCheckResult.NotFound)
            {
                var assembly = typeof(DBController).GetTypeInfo().Assembly;
                // The resource path is Database/ followed by the file name, so the resource has to
                // be embedded in this assembly under that folder; ReplaceExisting only governs the
                // write itself, since the existence check has already failed.
                await new Plugin.EmbeddedResource.ResourceWriter(assembly).WriteFile("Database/" + schuelerDBFilename, rootFolder.Path, CreationCollisionOption.ReplaceExisting);

                if (Device.RuntimePlatform == Device.iOS)
                {
                    // The path is built from the storage root and the file name, the same location
                    // the resource writer has just written to.
                    DependencyService.Get<IFileHelper>().SetSkipBackupAttribute(IO.Path.Combine(rootFolder.Path, schuelerDBFilename), true);
                }
            }

            // The catalog is checked on its own, so a missing catalog is restored even when the
            // student database is already in place.
            if (await rootFolder.CheckExistsAsync(katalogDBFilename) == ExistenceCheckResult.NotFound)
            {
                var assembly = typeof(DBController).GetTypeInfo().Assembly;
                await new Plugin.EmbeddedResource.ResourceWriter(assembly).WriteFile("Database/" + katalogDBFilename, rootFolder.Path, CreationCollisionOption.ReplaceExisting);

                if (Device.RuntimePlatform == Device.iOS)
                {
                    DependencyService.Get<IFileHelper>().SetSkipBackupAttribute(IO.Path.Combine(rootFolder.Path, katalogDBFilename), true);
                }

                // Status rows are seeded only after a fresh catalog copy, because only then can
                // the catalog hold question numbers that FrageStatusMenge does not yet know.
                await UpdateDatabase();


            }
        }

        /// <summary>
        /// Adds one FrageStatusMenge row for every catalog question number that has none yet,
        /// starting it in box 1, unanswered and with no correctness value; rows that already exist
        /// keep their progress. Nothing is inserted while the catalog file is missing from local
        /// storage.
        /// </summary>
        public static async Task UpdateDatabase()
        {
            asyncConn = await GetAsyncConnection();
            if (await PCLStorage.FileSystem.Current.LocalStorage.CheckExistsAsync(katalogDBFilename) == ExistenceCheckResult.FileExists)
            {
                // distinct collapses catalog rows sharing a Nr, so each number gets a single new
                // row. Example: catalog numbers 100, 101 and 102 with status rows for 100 and 101
                // insert one row for 102 with KastenNr 1 and istBeantwortet 0. Under SQL rules a
                // NULL DegenerNr in FrageStatusMenge would make NOT IN match nothing, so that
                // column must never hold NULL.
                List<FrageStatusMenge> frageStatusListe = await asyncConn.QueryAsync<FrageStatusMenge>("select distinct 1 as KastenNr, 0 as istBeantwortet , Nr as DegenerNr , null as istRichtigBeantwortet " +
                    "from fenvizakatalog.Fragen " +
                    "where nr not in (select degenernr from fragestatusmenge)");
                // The whole batch is written in one call; an empty list inserts nothing.
                await asyncConn.InsertAllAsync(frageStatusListe);
            }
        }

        /// <summary>
        /// Creates the remaining student tables, then moves marks out of the old
        /// SchuelerFrageMarkiert table when it still exists. sqlite-net's CreateTableAsync creates
        /// a missing table and adds columns the model has gained, so running this on every start
        /// leaves existing rows in place.
        /// </summary>
        public static async Task SetupTableAfterUpdate()
        {
            asyncConn = await GetAsyncConnection();
            await asyncConn.CreateTableAsync<ETeacherVideo>();
            await asyncConn.CreateTableAsync<ETeacherVideoTeilnahme>();
            await asyncConn.CreateTableAsync<BogenStatus>();
            await asyncConn.CreateTableAsync<SchwierigeFrage>();
            // FrageStatusMenge, with its istMarkiert column, has to exist before the migration
            // update below writes into it.
            await asyncConn.CreateTableAsync<FrageStatusMenge>();

            // feststellen ob es die tabelle SchuelerFrageMarkiert noch gibt
            string s = "select name from sqlite_master where type='table' and name='SchuelerFrageMarkiert'";
            // ExecuteScalarAsync yields null when sqlite_master has no row for that name; the
            // empty check treats this as already migrated.
            var itemid = await asyncConn.ExecuteScalarAsync<string>(s);

            if (string.IsNullOrEmpty(itemid))
            {
                // alte tabelle gibt es nicht mehr, nichts weiter zu tun
                return;
            }
            else if (itemid.Equals("SchuelerFrageMarkiert"))
            {
                // migration wenn schuelerfrage markiert noch existiert
                await asyncConn.ExecuteAsync("update " +
                    "FrageStatusMenge set istMarkiert=1 where DegenerNr in (select MarkierteFragen_ID from SchuelerFrageMarkiert)");

                // alte tabelle löschen
                await asyncConn.ExecuteAsync("drop table if exists SchuelerFrageMarkiert");
            }
        }

        /// <summary>
        /// Called from SetupDatabase without await, so the caller neither waits for it nor sees its
        /// exceptions. It retries the schema migration once a second for as long as SQLiteException
        /// is thrown, which covers a database that is still locked.
        /// </summary>
        public static async void UpdateSchuelerTable()
        {
            // The loop ends only when all three CreateTable calls succeed in one pass; a failure
            // at the second or third call repeats the first one too, which sqlite-net does for an
            // existing table without changing its rows.
            bool ok = false;

            while (!ok)
            {
                try
                {
                    // The connection is fetched anew on each attempt, so a retry uses whatever
                    // ISQLite hands out at that moment.
                    conn = GetConnection();
                    conn.CreateTable<Schueler>();
                    conn.CreateTable<FrageStatusMenge>();
                    conn.CreateTable<Thema>();
                    ok = true;
                }
                catch (SQLiteException ex)
                {
                    _ = ex;

                    // Waits one second between attempts. Only SQLiteException is caught, so any
                    // other exception leaves the loop at once.
                    await Task.Delay(TimeSpan.FromMilliseconds(1000));
                }
            }

            // When the in-memory student still has ThemenKatalogId 0, it is set to 1 and saved
            // with UpdateSchueler, and the Thema cache is rebuilt so the cached themes belong to
            // that catalog.
            if(Schueler.Instance.ThemenKatalogId == 0)
            {
                Schueler.Instance.ThemenKatalogId = 1; // auf standard setzen
                await UpdateSchueler(Schueler.Instance);

                await UpdateThemenTabelle();
            }

			// Commits on the synchronous connection the retry loop fetched, then releases it
			// through CloseConnection, which also clears conn.
			conn.Commit();
            CloseConnection();
        }

        /// <summary>
        /// Asks the platform ISQLite service for a connection and keeps it in conn, so synchronous
        /// code that reads conn afterwards uses the same object.
        /// </summary>
        public static SQLiteConnection GetConnection()
        {
            conn = DependencyService.Get<ISQLite>().GetConnection();
            return conn;
        }

        /// <summary>
        /// Asynchronous counterpart: awaits the service's connection, stores it in asyncConn and
        /// returns it.
        /// </summary>
        public static async Task<SQLiteAsyncConnection> GetAsyncConnection()
        {
            asyncConn = await DependencyService.Get<ISQLite>().GetAsyncConnection();
            return asyncConn;
        }

        /// <summary>
        /// Closing goes through the platform service instead of through conn itself; afterwards
        /// conn is null, while asyncConn keeps its value.
        /// </summary>
        public static void CloseConnection()
        {
            DependencyService.Get<ISQLite>().CloseConnection();
            conn = null;
        }

        /// <summary>
        /// The commit is issued on whatever connection GetConnection returns at this moment.
        /// </summary>
        public static void Commit()
        {
            conn = GetConnection();
            conn.Commit();
        }

        /// <summary>
        /// Returns the first stored student row, or a new Schueler when the table is empty, so
        /// callers never get null. The query has no ORDER BY, so with several rows the one returned
        /// follows SQLite's row order. A null LernkarteiAktiv is reported as true; that change
        /// exists only in the returned object and is not saved.
        /// </summary>
        public static Schueler GetSchueler()
        {
            conn = GetConnection();
            Schueler schueler = conn.Query<Schueler>("select * from schueler").FirstOrDefault();

            if (schueler == null)
            {
                schueler = new Schueler();
            }
            if (schueler.LernkarteiAktiv == null)
            {
                schueler.LernkarteiAktiv = true;
            }
            return schueler;
        }

        /// <summary>
        /// Updates by primary key; when no row has that key, nothing is written and no error is
        /// raised.
        /// </summary>
        public static async Task UpdateSchueler(Schueler schueler)
        {
            asyncConn = await GetAsyncConnection();
            await asyncConn.UpdateAsync(schueler);
        }

        /// <summary>
        /// UpdateAsync returns the number of changed rows, and 0 means the student is not stored
        /// yet, so it is inserted. Example: a fresh Schueler updates 0 rows and is then inserted,
        /// while a loaded one updates 1 row and stops there.
        /// </summary>
        public static async Task InsertOrUpdateSchueler(Schueler schueler)
        {
            asyncConn = await GetAsyncConnection();
            if (await asyncConn.UpdateAsync(schueler) == 0)
            {
                await asyncConn.InsertAsync(schueler);
            }
        }

        /// <summary>
        /// Removes the student together with their data. Answers, class-result links and cached
        /// themes are cleared for everyone, while simulations and selected classes are deleted only
        /// where their student column equals schueler.ID. Learning status returns to box 1 and
        /// unanswered, but istMarkiert and LetzteAntwortAm are kept, unlike in ResetLernstand.
        /// </summary>
        public static async Task DropSchueler(Schueler schueler)
        {
            asyncConn = await GetAsyncConnection();
            await asyncConn.DeleteAsync(schueler);
            await asyncConn.ExecuteAsync("delete from Antworten");
            await asyncConn.ExecuteAsync("delete from Pruefungsimulations where SchuelerPruefungsimulation_Pruefungsimulation_ID = ?", schueler.ID);
            await asyncConn.ExecuteAsync("delete from Zuord_Pruefung_Klasse");
            await asyncConn.ExecuteAsync("delete from Ausbildungsklassen where SchuelerAusbildungsklasse_Ausbildungsklasse_ID = ?", schueler.ID);
            await asyncConn.ExecuteAsync("delete from Thema");
            // Status rows are reset rather than deleted, so every question keeps the row that many
            // queries here require through an inner join on FrageStatusMenge.
            await asyncConn.ExecuteAsync("update FrageStatusMenge set KastenNr = 1, istBeantwortet = 0, istRichtigBeantwortet = null");

            // The singleton is reset even when schueler is a different object, since the rest of
            // the code reads Schueler.Instance.
            Schueler.Instance.Reset();
        }

        /// <summary>
        /// Clears all learning progress but keeps the student, the selected classes and the cached
        /// Thema rows. Unlike DropSchueler it also empties the sheet results, all simulations and
        /// the hardest-question list, unmarks every question, clears LetzteAntwortAm and zeroes the
        /// counters stored in Thema.
        /// </summary>
        public static async Task ResetLernstand()
        {
            asyncConn = await GetAsyncConnection();
            await asyncConn.ExecuteAsync("delete from Antworten");
            await asyncConn.ExecuteAsync("delete from BogenStatus");
            await asyncConn.ExecuteAsync("delete from Zuord_Pruefung_Klasse");
            await asyncConn.ExecuteAsync("delete from Pruefungsimulations");
            await asyncConn.ExecuteAsync("delete from SchwierigeFrage");
            // Afterwards every status row is in box 1, unanswered and unmarked. A NULL
            // LetzteAntwortAm fails every date comparison, so no question counts as forgotten any
            // more.
            await asyncConn.ExecuteAsync("update FrageStatusMenge set KastenNr = 1, istBeantwortet = 0, istRichtigBeantwortet = null, istMarkiert = 0, LetzteAntwortAm = null");
            await asyncConn.ExecuteAsync("update Thema set AnzKorrekteAntworten = 0, AnzFalscheAntworten = 0, AnzUnbeantwortete = 0, AnzVergessene = 0");

        }

        /// <summary>
        /// Returns the keyed HMAC-MD5 of the UTF-8 bytes of toHash, using a fixed key, as 32
        /// uppercase hex digits. BitConverter.ToString yields pairs such as 0A-1B, and removing the
        /// dashes leaves 0A1B. A null toHash makes GetBytes throw.
        /// </summary>
        public static string GetMD5Hash(string toHash)
        {
            System.Security.Cryptography.HMACMD5 tm = new System.Security.Cryptography.HMACMD5(System.Text.Encoding.UTF8.GetBytes("HMAC_KEY_PLACEHOLDER"));
            string md5value = BitConverter.ToString(tm.ComputeHash(System.Text.Encoding.UTF8.GetBytes(toHash))).Replace("-", "");
            return md5value;
        }

        /// <summary>
        /// Reads the highest VersionsNr of the catalog through the ID column of Version, so the
        /// value returned is a version number, not a Version row ID; 0 when the query yields no
        /// row.
        /// </summary>
        public static async Task<int> GetMaxVersion()
        {
            asyncConn = await GetAsyncConnection();
            string sql = "select max(VersionsNr) as ID from fenvizakatalog.Version";

            List<Version> vl = await asyncConn.QueryAsync<Version>(sql);
            if (vl.Count == 0)
            {
                return 0;
            }
            else
            {
                return vl.FirstOrDefault().ID;
            }

        }

        /// <summary>
        /// Same as GetMaxVersion but with min; GetSimulationenAsync uses the two results as the
        /// range of accepted simulation versions.
        /// </summary>
        public static async Task<int> GetMinVersion()
        {
            asyncConn = await GetAsyncConnection();
            string sql = "select min(VersionsNr) as ID from fenvizakatalog.Version";

            List<Version> vl = await asyncConn.QueryAsync<Version>(sql);
            if (vl.Count == 0)
            {
                return 0;
            }
            else
            {
                return vl.FirstOrDefault().ID;
            }

        }

        /// <summary>
        /// Builds the class list for the overview screens from the catalog classes valid in the
        /// student's version, ordered by the combination table's Sortierung. Classes found in
        /// Ausbildungsklassen get IsSelected 1. Depending on the flags and on ThemenKatalogId, each
        /// selected class gets theme groups, fehlerpunkt groups or both. Unselected classes come
        /// back without groups.
        /// </summary>
        public static async Task<List<Klasse>> GetKlassenAsync(bool includeThemen, bool includeFehlerpunktThemen = false)
        {
            asyncConn = await GetAsyncConnection();

            List<Klasse> klassen = new List<Klasse>();
            // The left join leaves a.Name NULL for classes the student has not chosen, and the
            // CASE then yields 0. The inner joins drop catalog classes that have no combination
            // row or no link to Schueler.Instance.VersionId.
            List<Klasse> klassen2 = await asyncConn.QueryAsync<Klasse>(@"select f.id, f.Name, case f.Name when a.Name then 1 else 0 end as IsSelected, k.Enthaelt, k.SetztVoraus, k.SchliesstAus, k.FragenGrundstoff, k.FragenZusatzstoff, f.Farbe from fenvizakatalog.fahrerlaubnisklasse f left join ausbildungsklassen a on (f.id = a.id) join fenvizakatalog.klassenkombinationen k on (f.Name = k.Name) join fenvizakatalog.VersionsFahrerlaubnisklassen v_klasse on (v_klasse.Fahrerlaubnisklasse_ID = f.ID) where v_klasse.Version_ID = ? order by k.Sortierung", Schueler.Instance.VersionId);

            // firstClassId is the ID of the first selected class in Sortierung order, or 0 when
            // none is selected; only the Grundstoff fehlerpunkt branch reads it. Example: selected
            // A and BE, with A sorted first, give A's ID.
            int firstClassId = 0;
            if (klassen2.Any(x => x.IsSelected == 1))
                firstClassId = klassen2.FirstOrDefault(x => x.IsSelected == 1).ID;

            // A synthetic selected Grundstoff entry is added when neither B nor Mofa is selected.
            // With ThemenKatalogId 2 it is also added when B or Mofa is selected, unless
            // fehlerpunkt groups are requested, because B and Mofa then get only Zusatzstoff
            // groups below. It is added even when no class is selected at all.
            if (!klassen2.Any(x => (x.Name.Equals("B") || x.Name.Equals("Mofa")) && x.IsSelected == 1) || (Schueler.Instance.ThemenKatalogId == 2 && !includeFehlerpunktThemen))
            {
                Klasse k = new Klasse();
                k.Name = "Grundstoff";
                k.IsSelected = 1;
                // Inserted at index 0 so it leads the list; GetSelectedClassesWithThemen appends
                // its Grundstoff entry at the end instead.
                klassen2.Insert(0, k);
            }

            foreach (Klasse k in klassen2)
            {
                if (k.IsSelected == 1)
                {
                    switch (k.Name)
                    {
                        case "Grundstoff":
                            // With both flags set, the fehlerpunkt groups below replace these
                            // theme groups, because ThemenGruppen is assigned a second time.
                            if(includeThemen)
                                k.ThemenGruppen = await GetGrundstoffThemenGruppenForKlasseAsync();

                            if (includeFehlerpunktThemen)
                            {
                                // Fehlerpunkt themes are limited to the first selected class. With
                                // no selected class, firstClassId is 0, and the query then only
                                // finds a selected class whose ID is 0.
                                List<Thema> themen1 = await GetGrundstoffFehlerpunktThemenForKlasseAsync(firstClassId);

                                List<ThemenGruppe> themengruppen1 = new List<ThemenGruppe>();
                                foreach (Thema thema in themen1)
                                {
                                    // Each fehlerpunkt theme is wrapped as a group holding just
                                    // that theme, with its counters copied and AnzThemen 1, so it
                                    // can be listed like a real theme group.
                                    themengruppen1.Add(new ThemenGruppe
                                    {
                                        Id = thema.ID,
                                        Bezeichnung = thema.Bezeichnung,
                                        AnzFragen = thema.AnzFragen,
                                        AnzFalscheAntworten = thema.AnzFalscheAntworten,
                                        AnzKorrekteAntworten = thema.AnzKorrekteAntworten,
                                        AnzUnbeantwortete = thema.AnzUnbeantwortete,
                                        AnzVergessene = thema.AnzVergessene,
                                        AnzThemen = 1,
                                        KlasseID = thema.Fahrerlaubnisklasse_ID,
                                        Sortierung = thema.Sortierung,
                                        Grundstoff = thema.IstGrundstoff,
                                        Themen = new List<Thema> { thema }
                                    });
                                }
                                k.ThemenGruppen = themengruppen1;
                            }

                            break;

                        case "B":
                            if (includeThemen)
                            {
                                k.ThemenGruppen = new List<ThemenGruppe>();

                                // Catalog 1 puts the basic-material groups under B, and catalog 2
                                // puts the class's Zusatzstoff groups there; any other catalog ID
                                // leaves the list empty.
                                if (Schueler.Instance.ThemenKatalogId == 1)
                                    k.ThemenGruppen.AddRange(await GetGrundstoffThemenGruppenForKlasseBorMofaAsync());
                                if (Schueler.Instance.ThemenKatalogId == 2)
                                    k.ThemenGruppen.AddRange(await GetZusatzstoffThemenGruppenForKlasseAsync(k.ID));
                            }

                            if (includeFehlerpunktThemen)
                            {
                                // For B the fehlerpunkt themes cover both basic and extra material
                                // of this class, since GetFehlerpunktThemenForKlasseAsync does not
                                // filter on grundstoff.
                                List<Thema> themen = await GetFehlerpunktThemenForKlasseAsync(k.ID);

                                List<ThemenGruppe> themengruppen = new List<ThemenGruppe>();
                                foreach (Thema thema in themen)
                                {
                                    themengruppen.Add(new ThemenGruppe
                                    {
                                        Id = thema.ID,
                                        Bezeichnung = thema.Bezeichnung,
                                        AnzFragen = thema.AnzFragen,
                                        AnzFalscheAntworten = thema.AnzFalscheAntworten,
                                        AnzKorrekteAntworten = thema.AnzKorrekteAntworten,
                                        AnzUnbeantwortete = thema.AnzUnbeantwortete,
                                        AnzVergessene = thema.AnzVergessene,
                                        AnzThemen = 1,
                                        KlasseID = thema.Fahrerlaubnisklasse_ID,
                                        Sortierung = thema.Sortierung,
                                        Grundstoff = thema.IstGrundstoff,
                                        Themen = new List<Thema> { thema }
                                    });
                                }
                                k.ThemenGruppen = themengruppen;
                            }
                            break;
                        // Mofa is handled exactly like B, so a change to one of the two branches
                        // needs the same change in the other.
                        case "Mofa":
                            if (includeThemen)
                            {
                                k.ThemenGruppen = new List<ThemenGruppe>();

                                if (Schueler.Instance.ThemenKatalogId == 1)
                                    k.ThemenGruppen.AddRange(await GetGrundstoffThemenGruppenForKlasseBorMofaAsync());
                                if (Schueler.Instance.ThemenKatalogId == 2)
                                    k.ThemenGruppen.AddRange(await GetZusatzstoffThemenGruppenForKlasseAsync(k.ID));
                            }

                            if (includeFehlerpunktThemen)
                            {
                                List<Thema> themen = await GetFehlerpunktThemenForKlasseAsync(k.ID);

                                List<ThemenGruppe> themengruppen = new List<ThemenGruppe>();
                                foreach (Thema thema in themen)
                                {
                                    themengruppen.Add(new ThemenGruppe
                                    {
                                        Id = thema.ID,
                                        Bezeichnung = thema.Bezeichnung,
                                        AnzFragen = thema.AnzFragen,
                                        AnzFalscheAntworten = thema.AnzFalscheAntworten,
                                        AnzKorrekteAntworten = thema.AnzKorrekteAntworten,
                                        AnzUnbeantwortete = thema.AnzUnbeantwortete,
                                        AnzVergessene = thema.AnzVergessene,
                                        AnzThemen = 1,
                                        KlasseID = thema.Fahrerlaubnisklasse_ID,
                                        Sortierung = thema.Sortierung,
                                        Grundstoff = thema.IstGrundstoff,
                                        Themen = new List<Thema> { thema }
                                    });
                                }
                                k.ThemenGruppen = themengruppen;
                            }
                            break;
                        default:
                            // Every other selected class gets only its Zusatzstoff groups, and its
                            // fehlerpunkt themes are limited to extra material by
                            // GetAllFehlerpunktThemenForKlasseAsync.
                            if (includeThemen)
                            {
                                k.ThemenGruppen = await GetZusatzstoffThemenGruppenForKlasseAsync(k.ID);
                            }

                            if (includeFehlerpunktThemen)
                            {
                                List<Thema> themen = await GetAllFehlerpunktThemenForKlasseAsync(k.ID);

                                List<ThemenGruppe> themengruppen = new List<ThemenGruppe>();
                                foreach (Thema thema in themen)
                                {
                                    themengruppen.Add(new ThemenGruppe
                                    {
                                        Id = thema.ID,
                                        Bezeichnung = thema.Bezeichnung,
                                        AnzFragen = thema.AnzFragen,
                                        AnzFalscheAntworten = thema.AnzFalscheAntworten,
                                        AnzKorrekteAntworten = thema.AnzKorrekteAntworten,
                                        AnzUnbeantwortete = thema.AnzUnbeantwortete,
                                        AnzVergessene = thema.AnzVergessene,
                                        AnzThemen = 1,
                                        KlasseID = thema.Fahrerlaubnisklasse_ID,
                                        Sortierung = thema.Sortierung,
                                        Grundstoff = thema.IstGrundstoff,
                                        Themen = new List<Thema> { thema }
                                    });
                                }
                                k.ThemenGruppen = themengruppen;
                            }
                            break;
                    }
                }
            }
            // The result is a new list holding the same Klasse objects, the inserted Grundstoff
            // entry among them.
            klassen.AddRange(klassen2);
            return klassen;
        }

        /// <summary>
        /// Loads one question by catalog ID for the given version in the student's language, with
        /// its status, latest answer result, video data and references. Any exception is caught and
        /// turned into null, including the one raised when no row matches and GetVerweiseAsync is
        /// called on null.
        /// </summary>
        public static async Task<Frage> GetFrageById(int FrageID, int VersionID)
        {
            asyncConn = await GetAsyncConnection();

            string sqlString;

            // The answers subquery groups by question number and uses max(datum); SQLite then
            // takes bare columns such as istRichtig from the row holding that maximum, so
            // IstRichtig reflects the newest answer. Questions never answered get NULL through the
            // left join. The inner join on FrageStatusMenge drops any question without a status
            // row.
            sqlString = @"select f.ID, f.Nr, f.Art, f.Bild " +

                ", f.Antwort1, f.Antwort2, f.Antwort3 " +

                ", f.AmtlNr, f.Klassen, f.AnnexNr, f.Grundstoff, f.IstVariante, f.Kommentar, f.GewFehler, f.Mutterfrage " +

                ", f.AntwortWert1, f.AntwortWert2, f.AnzahlVarianten " +

                ", i.Sprache, i.FrageText, i.UeberschriftAntwort, i.UnterschriftBild, i.Antwort1 as AntwortText1, i.Antwort2 as AntwortText2, i.Antwort3 as AntwortText3 " +

                ", i.AntwortWertVorne, i.AntwortWert1 as AntwortWertText1, i.AntwortWert2 as AntwortWertText2 " +

                ", fsm.istMarkiert as IstMarkiert " +

                ", fsm.istBeantwortet, a.istRichtig as IstRichtig, fsm.KastenNr, v.Version_ID, vf.SourceVideo, vf.Bild_Start, vf.Bild_End, vf.Anzahl_Beantwortungen " +

                "from fenvizakatalog.fragen f " +

                "join fenvizakatalog.FragenVersions v on (v.Frage_ID = f.ID) " +
                "join fenvizakatalog.intfragen i on (f.ID = i.Frage_ID) " +

                "join FrageStatusMenge fsm on (f.Nr = fsm.DegenerNr) " +
                "left join (" +
                "select DegenerNr, max(datum), istRichtig, SchuelerAntwort_Antwort_ID from antworten group by DegenerNr " +
                ") a on (a.DegenerNr = f.Nr) " +
                "left join fenvizakatalog.VideoFrage vf on (vf.Frage_ID = f.ID)" +


                "where f.ID = ? and v.Version_ID = ? and i.Sprache = ?" +
                "limit 1";

            try
            {
                // Parameter order follows the placeholders: question ID, version, then language.
                List<Frage> fl = await asyncConn.QueryAsync<Frage>(sqlString, FrageID, VersionID, Schueler.Instance.Sprache);
                Frage f = fl.FirstOrDefault();
                await f.GetVerweiseAsync();
                return f;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Same as GetFrageById but matches the question number Nr, the key that FrageStatusMenge
        /// and Antworten use as well.
        /// </summary>
        public static async Task<Frage> GetFrageByNr(int FrageNr, int VersionID)
        {
            asyncConn = await GetAsyncConnection();

            string sqlString;

            sqlString = @"select f.ID, f.Nr, f.Art, f.Bild " +

                ", f.Antwort1, f.Antwort2, f.Antwort3 " +

                ", f.AmtlNr, f.Klassen, f.AnnexNr, f.Grundstoff, f.IstVariante, f.Kommentar, f.GewFehler, f.Mutterfrage " +

                ", f.AntwortWert1, f.AntwortWert2, f.AnzahlVarianten " +

                ", i.Sprache, i.FrageText, i.UeberschriftAntwort, i.UnterschriftBild, i.Antwort1 as AntwortText1, i.Antwort2 as AntwortText2, i.Antwort3 as AntwortText3 " +

                ", i.AntwortWertVorne, i.AntwortWert1 as AntwortWertText1, i.AntwortWert2 as AntwortWertText2 " +

                ", fsm.istMarkiert as IstMarkiert " +

                ", fsm.istBeantwortet, a.istRichtig as IstRichtig, fsm.KastenNr,  v.Version_ID, vf.SourceVideo, vf.Bild_Start, vf.Bild_End, vf.Anzahl_Beantwortungen " +

                "from fenvizakatalog.fragen f " +

                "join fenvizakatalog.FragenVersions v on (v.Frage_ID = f.ID) " +
                "join fenvizakatalog.intfragen i on (f.ID = i.Frage_ID) " +

                "join FrageStatusMenge fsm on (f.Nr = fsm.DegenerNr) " +
                "left join (" +
                "select DegenerNr, max(datum), istRichtig, SchuelerAntwort_Antwort_ID from antworten group by DegenerNr " +
                ") a on (a.DegenerNr = f.Nr) " +
                "left join fenvizakatalog.VideoFrage vf on (vf.Frage_ID = f.ID)" +


                "where f.Nr = ? and v.Version_ID = ? and i.Sprache = ?" +
                "limit 1";

            try
            {
                // Parameter order: question number, version, then language.
                List<Frage> fl = await asyncConn.QueryAsync<Frage>(sqlString, FrageNr, VersionID, Schueler.Instance.Sprache);
                Frage f = fl.FirstOrDefault();
                await f.GetVerweiseAsync();
                return f;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Picks one random variant of a mother question for the student's version and language.
        /// The join on ThemenFragen yields one row per theme the variant belongs to, and order by
        /// random() chooses among all those rows. MutterfrageId is the catalog ID of the question
        /// whose Nr equals the variant's Mutterfrage within the same theme. On any error, or when
        /// nothing matches, the result is null.
        /// </summary>
        public static async Task<Frage> GetFragenVarianteAsync(string mutterfrageNr)
        {
            asyncConn = await GetAsyncConnection();

            string sqlString;

            sqlString = @"select f.ID, f.Nr, f.Art, f.Bild " +

                ", thf.Thema_ID " +

                ", f.Antwort1, f.Antwort2, f.Antwort3 " +

                ", f.AmtlNr, f.Klassen, f.AnnexNr, f.Grundstoff, f.IstVariante, f.Kommentar, f.GewFehler, f.Mutterfrage " +

                ", f.AntwortWert1, f.AntwortWert2, f.AnzahlVarianten " +

                ", i.Sprache, i.FrageText, i.UeberschriftAntwort, i.UnterschriftBild, i.Antwort1 as AntwortText1, i.Antwort2 as AntwortText2, i.Antwort3 as AntwortText3 " +

                ", i.AntwortWertVorne, i.AntwortWert1 as AntwortWertText1, i.AntwortWert2 as AntwortWertText2 " +

                ", fsm.istMarkiert as IstMarkiert " +

                ", fsm.istBeantwortet, a.istRichtig as IstRichtig, fsm.KastenNr " +
                
                ", ( " +
                "select n.ID from fenvizakatalog.fragen n " +
                "join fenvizakatalog.ThemenFragen t on (t.Frage_ID = n.ID) " +
                "where n.Nr = f.Mutterfrage " +
                "and t.Thema_ID = thf.Thema_ID " +
                " ) as MutterfrageId " +

                ", v.Version_ID, vf.SourceVideo, vf.Bild_Start, vf.Bild_End, vf.Anzahl_Beantwortungen " +

                "from fenvizakatalog.fragen f " +

                "join fenvizakatalog.FragenVersions v on (v.Frage_ID = f.ID) " +

                "join fenvizakatalog.ThemenFragen thf on (thf.Frage_ID = f.ID) " +

                "join fenvizakatalog.intfragen i on (f.ID = i.Frage_ID) " +

                "join FrageStatusMenge fsm on (f.Nr = fsm.DegenerNr) " +
                "left join (" +
                "select DegenerNr, max(datum), istRichtig, SchuelerAntwort_Antwort_ID from antworten group by DegenerNr " +
                ") a on (a.DegenerNr = f.Nr) " +
                "left join fenvizakatalog.VideoFrage vf on (vf.Frage_ID = f.ID)" +

                "where f.Mutterfrage = ? and v.Version_ID = ? and i.sprache = ? " +
                "order by random() limit 1";
            try
            {
                // mutterfrageNr is bound as a string and compared with f.Mutterfrage; version and
                // language come from the student.
                List<Frage> fl = await asyncConn.QueryAsync<Frage>(sqlString, mutterfrageNr, Schueler.Instance.VersionId, Schueler.Instance.Sprache);
                Frage f = fl.FirstOrDefault();
                await f.GetVerweiseAsync();
                return f;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Draws up to anzahl questions for one exam slot, one random query per question. Each
        /// query filters by official-number prefixes, error weight, class pattern, basic or extra
        /// material and the current version, and leaves out mother questions already used.
        /// excludedFragenNr is changed in place: every question drawn adds its Mutterfrage, so
        /// later calls with the same list avoid it too. A null anzahl yields an empty list, and a
        /// pass without a match adds nothing, so fewer than anzahl may return.
        /// </summary>
        public static async Task<List<Frage>> GetFragenForPunkte(string nr, int gewicht, int? anzahl, string klasse, bool isGrundstoff, List<int> excludedFragenNr)
        {
            asyncConn = await GetAsyncConnection();
            List<Frage> retVal = new List<Frage>();


            // SQL and parameters are rebuilt on every pass because the exclusion list grows after
            // each hit.
            for (int i = 0; i < (anzahl ?? 0); i++)
            {

                List<object> parameters = new List<object>();
                string sql = "select distinct Nr, Mutterfrage, GewFehler, IstMarkiert from (" +
                "select distinct f.Nr, f.Mutterfrage, f.GewFehler " +
                    ", fsm.istMarkiert as IstMarkiert " +
                    ", v.version_id " +
                "from fenvizakatalog.fragen f " +
                "join fenvizakatalog.fragenversions v on (v.frage_id = f.id) " +
                "join fenvizakatalog.FahrerlaubnisklassenFragen fahr_fr on (fahr_fr.Frage_ID = f.ID) " +
                "join fenvizakatalog.Fahrerlaubnisklasse k on (k.ID = fahr_fr.Fahrerlaubnisklasse_ID) " +
                "join FrageStatusMenge fsm on (f.Nr = fsm.DegenerNr) " +
                "where 1 = 1 ";

                // A gewicht of 0 or below drops the weight filter, so questions of any weight
                // qualify.
                if (gewicht > 0)
                {
                    sql += " and f.GewFehler = ?";
                    parameters.Add(gewicht);
                }

                // Each comma-separated part becomes one glob prefix. Split always yields at least
                // one part, so the parenthesis is always opened and closed. Example: nr "1.1,2.3"
                // gives (f.amtlnr glob ? or f.amtlnr glob ?) with the values 1.1* and 2.3*, and an
                // empty nr gives the single pattern *.
                string[] nrArray = nr.Split(',');
                int count = 0;
                foreach (string nrPart in nrArray)
                {
                    sql += (count == 0) ? "  and (f.amtlnr glob ?" : "  or f.amtlnr glob ?";
                    parameters.Add(nrPart + "*");
                    count++;
                }
                if (count > 0)
                {
                    sql += "  )";
                }

                // Basic and extra material exclude each other: isGrundstoff chooses grundstoff =
                // 1, otherwise grundstoff = 0.
                sql += (isGrundstoff) ? "  and f.grundstoff = 1" : "  and f.grundstoff = 0";
                // klasse is matched with glob, so * and ? in it act as wildcards, and plain names
                // match exactly and case-sensitively.
                sql += "  and k.Name glob ?";
                parameters.Add(klasse);
                // Each excluded number gets its own placeholder; an empty list adds no NOT IN
                // clause at all.
                if (excludedFragenNr.Count > 0)
                {
                    sql += "  and f.Mutterfrage not in ( ";
                    count = 0;
                    foreach (int fragenNr in excludedFragenNr)
                    {
                        sql += (count > 0) ? ", ?" : " ?";
                        parameters.Add(fragenNr);
                        count++;
                    }
                    sql += "  )";
                }


                // The version filter applies on the outer query to the version_id the subquery
                // exposes, and its parameter comes after all the filter values above.
                sql += ") where version_id = ? ";

                parameters.Add(Schueler.Instance.VersionId);

                sql += "order by random() limit 1";

                var frageList = await asyncConn.QueryAsync<Frage>(sql, parameters.ToArray());

                Frage f = frageList.FirstOrDefault();
                if (f != null)
                {
                    // int.Parse expects Mutterfrage to hold a number; the parsed value is compared
                    // with f.Mutterfrage in the following passes.
                    excludedFragenNr.Add(int.Parse(f.Mutterfrage));
                    retVal.Add(f);
                }
            }

            return retVal;
        }

        /// <summary>
        /// Stores a finished exam simulation: one Pruefungsimulations row with the answers as JSON,
        /// one Zuord_Pruefung_Klasse row per selected class with its pass result, and one Antworten
        /// row per question. Because InsertAntwort also moves each question between boxes, exam
        /// answers count toward learning progress. Returns the ID of the new simulation.
        /// </summary>
        public static async Task<long> SpeicherPruefungsSimulation(PruefungsSimulation simulation, string AntwortenAsJson)
        {
            asyncConn = await GetAsyncConnection();
            Pruefungsimulations pruefungsSimulation = new Pruefungsimulations();
            pruefungsSimulation.Datum = DateTime.Now;
            pruefungsSimulation.SchuelerPruefungsimulation_Pruefungsimulation_ID = Schueler.Instance.ID;
            pruefungsSimulation.Antworten = AntwortenAsJson;
            pruefungsSimulation.VersionID = simulation.VersionId;

            // The exam kind is stored as 1 for a preliminary exam and 0 otherwise.
            pruefungsSimulation.Vorpruefung = simulation.IstVorpruefung ? 1 : 0;
            // The ID read after this insert is the key that the class rows and the answers refer
            // to, so the insert has to come first.
            await asyncConn.InsertAsync(pruefungsSimulation);


            foreach (Klasse k in simulation.Klassen)
            {
                string sql = "insert into Zuord_Pruefung_Klasse(Pruefung_ID, KLasse, Bestanden) values (?,?,?)";
                // Only selected classes are recorded, with Bestanden stored as 1 or 0.
                if (k.IsSelected == 1)
                {
                    await asyncConn.ExecuteAsync(sql, pruefungsSimulation.ID, k.Name, k.Bestanden ? 1 : 0);
                }
            }

            foreach (PruefungsFragen pruefungsFragen in simulation.PruefungsFragenListe)
            {
                // Basic-material answers are stored without a class and Zusatzstoff answers with
                // the class of their group; groups of any other Art store nothing.
                if(pruefungsFragen.Art == FragenType.Grundstoff)
                {
                    foreach (Frage frage in pruefungsFragen.Fragen)
                    {
                        await DBController.InsertAntwort(frage, pruefungsSimulation.ID, null, false);
                    }
                }
                if (pruefungsFragen.Art == FragenType.Zusatzstoff)
                {
                    foreach (Frage frage in pruefungsFragen.Fragen)
                    {
                        await DBController.InsertAntwort(frage, pruefungsSimulation.ID, pruefungsFragen.Klasse, false);
                    }
                }

            }
            return pruefungsSimulation.ID;
        }

        /// <summary>
        /// Saves the result of a practice sheet. It loads the sheet's row through
        /// GetBogenStatusForNummer, overwrites date, answers, version, class, pass state and
        /// acquisition flag, and writes it with InsertOrReplaceAsync. The answers are then stored
        /// without a simulation ID and also move their questions between boxes.
        /// </summary>
        public static async Task SpeicherBogen(PruefungsSimulation simulation, string AntwortenAsJson)
        {
            asyncConn = await GetAsyncConnection();

            // The lookup uses the acquisition flag carried by the simulation, while the value
            // written below is taken from the student's mode.
            BogenStatus bStatus = await DBController.GetBogenStatusForNummer(simulation.BogenStatus.Nummer, simulation.BogenStatus.Fahrerlaubnisklasse_ID, simulation.BogenStatus.Ersterwerb);

            bStatus.Datum = DateTime.Now;
            bStatus.Antworten = AntwortenAsJson;
            bStatus.Version_ID = Schueler.Instance.VersionId;
            bStatus.Fahrerlaubnisklasse_ID = simulation.BogenStatus.Fahrerlaubnisklasse_ID;
            Klasse klasse = simulation.Klassen.Find(k => k.ID == bStatus.Fahrerlaubnisklasse_ID);
            // The pass state comes from the class in simulation.Klassen whose ID matches the
            // sheet's class.
            bStatus.Status = klasse.Bestanden ? 1 : 0;

            // Ersterwerb is recomputed from the student's mode instead of kept from the loaded
            // row: 1 for ERWERB_EV, otherwise 0.
            bStatus.Ersterwerb = (Schueler.Instance.Modus == SchuelerModus.ERWERB_EV) ? 1 : 0;

            // InsertOrReplaceAsync writes by primary key. When no local result existed yet, the bs
            // columns of the left join, ID included, came back as NULL.
            await asyncConn.InsertOrReplaceAsync(bStatus);


            // Answers are stored the same way as in SpeicherPruefungsSimulation, only without a
            // simulation ID.
            foreach (PruefungsFragen pruefungsFragen in simulation.PruefungsFragenListe)
            {
                if (pruefungsFragen.Art == FragenType.Grundstoff)
                {
                    foreach (Frage frage in pruefungsFragen.Fragen)
                    {
                        await DBController.InsertAntwort(frage, null, null, false);
                    }
                }
                if (pruefungsFragen.Art == FragenType.Zusatzstoff)
                {
                    foreach (Frage frage in pruefungsFragen.Fragen)
                    {
                        await DBController.InsertAntwort(frage, null, pruefungsFragen.Klasse, false);
                    }
                }
            }
        }

        /// <summary>
        /// Applies sheet results received from the server. Each entry is matched by sheet number,
        /// class and acquisition flag in the student's current version; entries the local catalog
        /// does not know are skipped. Matched results are saved with AufServer 1, so
        /// GetAllBogenForSync does not send them back.
        /// </summary>
        public static async Task InsertBogenFromSync(List<BasisBogenPruefung> bogen)
        {
            asyncConn = await GetAsyncConnection();

            foreach (var b in bogen)
            {
                BogenStatus bStatus = await DBController.GetBogenStatusForNummer(b.BogenNr, b.KlasseId, b.Ersterwerb);
                if (bStatus != null)
                {
                    // A missing server date falls back to now, and a missing version to the
                    // student's current one.
                    bStatus.Datum = b.Datum ?? DateTime.Now;
                    bStatus.Antworten = b.AntwortenString;
                    bStatus.Version_ID = b.VersionId ?? Schueler.Instance.VersionId;
                    bStatus.Fahrerlaubnisklasse_ID = b.KlasseId;
                    bStatus.Status = b.Bestanden;
                    bStatus.Ersterwerb = b.Ersterwerb;
                    bStatus.AufServer = 1;

                    await asyncConn.InsertOrReplaceAsync(bStatus);
                }
            }
        }

        /// <summary>
        /// Replaces the whole hardest-question list: every row is deleted first, then one row is
        /// written per number; an empty input leaves the table empty.
        /// </summary>
        public static async Task InsertSchwierigsteFragen(List<int> schwierigstefragen)
        {
            asyncConn = await GetAsyncConnection();

            await asyncConn.DeleteAllAsync<SchwierigeFrage>();

            foreach (var i in schwierigstefragen)
            {
                SchwierigeFrage sf = new SchwierigeFrage();
                sf.Nr = i;

                await asyncConn.InsertOrReplaceAsync(sf);
            }
        }

        /// <summary>
        /// Returns the stored hardest questions that belong to a selected class and to the current
        /// version, with only Nr and Mutterfrage filled. It queries through asyncConn as left by an
        /// earlier call instead of fetching a connection, so some other method must have set it
        /// before.
        /// </summary>
        public static async Task<List<Frage>> GetSchwierigsteFragen()
        {
            List<object> paramlist = new List<object>();
            string sql = "select distinct f.Nr, f.Mutterfrage from fenvizakatalog.fragen f " +
                "join fenvizakatalog.FragenVersions vf on (vf.Frage_ID = f.ID) " +
                "join fenvizakatalog.FahrerlaubnisKlassenFragen fahr_fr on (fahr_fr.Frage_ID = f.ID) " +
                "inner join schwierigefrage schwfr " +
                "on(f.Nr = schwfr.Nr)" +
                "where fahr_fr.Fahrerlaubnisklasse_ID in (select a.id from ausbildungsklassen a) " +
                "and vf.Version_ID = ?";

            paramlist.Add(Schueler.Instance.VersionId);

            return await asyncConn.QueryAsync<Frage>(sql, paramlist.ToArray());
        }

        /// <summary>
        /// OR REPLACE makes the batch an upsert: a video whose key already exists is overwritten
        /// instead of added a second time.
        /// </summary>
        public static async Task InsertETeacherVideos(List<ETeacherVideo> etacherVideos)
        {
            asyncConn = await GetAsyncConnection();

            await asyncConn.InsertAllAsync(etacherVideos, "OR REPLACE");
        }

        /// <summary>
        /// Returns the stored videos ordered by Nummer.
        /// </summary>
        public static async Task<List<ETeacherVideo>> GetETeacherVideos()
        {
            asyncConn = await GetAsyncConnection();

            string sql = "select Id, Nummer, Bezeichnung, URL from ETeacherVideo " +
                " order by Nummer";

            return await asyncConn.QueryAsync<ETeacherVideo>(sql);
        }

        /// <summary>
        /// Records a video view, replacing an existing row with the same key.
        /// </summary>
        public static async Task InsertETeacherVideoTeilnahme(ETeacherVideoTeilnahme etacherVideoteilnahme)
        {
            asyncConn = await GetAsyncConnection();
            await asyncConn.InsertOrReplaceAsync(etacherVideoteilnahme);
        }


        /// <summary>
        /// Returns the recorded views with Nummer and Datum, ordered by Nummer.
        /// </summary>
        public static async Task<List<ETeacherVideoTeilnahme>> GetETeacherVideoTeilnahmen()
        {
            asyncConn = await GetAsyncConnection();

            string sql = "select Nummer, Datum from ETeacherVideoTeilnahme " +
                " order by Nummer";

            return await asyncConn.QueryAsync<ETeacherVideoTeilnahme>(sql);
        }

        /// <summary>
        /// Stores one answer to frage and updates its learning status; exams pass a simulation ID,
        /// practice passes null. The answer row is built from the question's selections, then the
        /// question's status row is marked answered with the current time, gets its correctness set
        /// and has its box moved by the weight rules below.
        /// </summary>
        public static async Task InsertAntwort(Frage frage, long? simulationId, string klasse, bool commit)
        {
            asyncConn = await GetAsyncConnection();

            Antworten antwort = await CreateAntwortenFromFrage(frage, simulationId, Schueler.Instance, klasse);
            await asyncConn.InsertAsync(antwort);

            // First throws when frage.Nr has no status row, so every answered question needs its
            // FrageStatusMenge row.
            List<FrageStatusMenge> fList = await asyncConn.QueryAsync<FrageStatusMenge>("select KastenNr, DegenerNr, istBeantwortet, istRichtigBeantwortet, istMarkiert from FrageStatusMenge where DegenerNr = ?", frage.Nr);
            FrageStatusMenge f = fList.First();
            f.istBeantwortet = 1;
            f.LetzteAntwortAm = DateTime.Now;
            // Correct answers move up: weight 2 or 3 by two boxes, weight 4 by two from box 1 and
            // by one from any other box, weight 5 by one; other weights keep the box. Example: box
            // 1, weight 4, correct gives box 3.
            if (frage.IstRichtig == 1)
            {
                f.istRichtigBeantwortet = 1;
                switch (frage.GewFehler)
                {
                    case 2:
                    case 3:
                        f.KastenNr = f.KastenNr + 2;
                        break;
                    case 4:
                        if (f.KastenNr == 1)
                        {
                            f.KastenNr = f.KastenNr + 2;
                        }
                        else
                        {
                            f.KastenNr = f.KastenNr + 1;
                        }
                        break;
                    case 5:
                        f.KastenNr = f.KastenNr + 1;
                        break;
                }
            }
            else
            {
                // Wrong answers mirror this downward: weight 2 or 3 by two, weight 4 by two from
                // box 3 and by one from any other box, weight 5 by one. Example: box 3, weight 4,
                // wrong gives box 1, while from box 4 it gives box 3.
                f.istRichtigBeantwortet = 0;
                switch (frage.GewFehler)
                {
                    case 2:
                    case 3:
                        f.KastenNr = f.KastenNr - 2;
                        break;
                    case 4:
                        if (f.KastenNr == 3)
                        {
                            f.KastenNr = f.KastenNr - 2;
                        }
                        else
                        {
                            f.KastenNr = f.KastenNr - 1;
                        }
                        break;
                    case 5:
                        f.KastenNr = f.KastenNr - 1;
                        break;
                }
            }

            // The box is kept between 1 and 5. Example: box 4, weight 2, correct gives 6 and is
            // set to 5; box 1, weight 3, wrong gives -1 and is set to 1.
            if (f.KastenNr > 5)
                f.KastenNr = 5;

            if (f.KastenNr < 1)
                f.KastenNr = 1;

            // The new box is copied into the in-memory question so the caller can show it without
            // reloading.
            frage.KastenNr = f.KastenNr;

            await asyncConn.UpdateAsync(f);
        }

        /// <summary>
        /// Returns every catalog version with its validity range, ordered by VersionsNr.
        /// </summary>
        public static async Task<List<Version>> GetVersionen()
        {
            asyncConn = await GetAsyncConnection();

            string sqlString = "select ID, VersionsNr, gueltigAb, gueltigBis from fenvizakatalog.Version order by VersionsNr";
            return await asyncConn.QueryAsync<Version>(sqlString);
        }

        /// <summary>
        /// Picks one random basic-material combination whose Nr starts with nr. For a first
        /// acquisition with a class, KlasseErsterwerb must contain that class followed by a
        /// semicolon; otherwise only rows with a non-empty KlasseErweiterung qualify. Example:
        /// klasse B binds the pattern *B;* which matches A;B;BE; . A non-null differenz also
        /// requires Summe minus Vorgabe to equal it. Returns null when nothing matches.
        /// </summary>
        public static async Task<PruefungsKombination> GetPruefungsFragenGrundstoff(string nr, double? differenz, bool ersterwerb, string klasse)
        {
            asyncConn = await GetAsyncConnection();

            List<object> param = new List<object>();
            string sqlString = "select Nr, Summe, Vorgabe , Gewicht2 as AnzFragen2 , Gewicht3 as AnzFragen3 , Gewicht4 as AnzFragen4 , Gewicht5 as AnzFragen5 " +
                " from fenvizakatalog.FragenKombinationenGrundstoff " +
                " where Nr glob ? ";
            param.Add(nr + "*");

            // A first acquisition with a null class takes the else branch and is treated like an
            // extension.
            if (ersterwerb && (klasse != null))
            {
                sqlString += " and KlasseErsterwerb glob ? ";
                param.Add("*" + klasse + ";*");
            }
            else
            {
                sqlString += " and KlasseErweiterung is not null " +
                    " and length(KlasseErweiterung) > 0 ";
            }

            if (differenz != null)
            {
                sqlString += " and Summe - Vorgabe = ? ";

                param.Add(differenz);
            }

            sqlString += " order by random() limit 1";

            // The Gewicht2 to Gewicht5 columns are read into AnzFragen2 to AnzFragen5 on the
            // result.
            return (await asyncConn.QueryAsync<PruefungsKombination>(sqlString, param.ToArray())).FirstOrDefault();
        }

        /// <summary>
        /// Zusatzstoff counterpart: Nr prefix through glob, the class matched as *klasse;* within
        /// Klasse or any non-null Klasse when klasse is null, an optional Summe minus Vorgabe
        /// filter, then one random row or null.
        /// </summary>
        public static async Task<PruefungsKombination> GetPruefungsFragenZusatzstoff(string nr, double? differenz, string klasse)
        {
            asyncConn = await GetAsyncConnection();

            List<object> param = new List<object>();
            // The prefix parameter is added before the SQL grows so it stays bound to the first
            // placeholder.
            param.Add(nr + "*");

            string sqlString = "select Nr, Summe, Vorgabe, Gewicht2 as AnzFragen2, Gewicht3 as AnzFragen3, Gewicht4 as AnzFragen4, Gewicht5 as AnzFragen5 " +
                " from fenvizakatalog.FragenKombinationenZusatzstoff " +
                " where Nr glob ?";

            if (klasse != null)
            {
                sqlString += " and Klasse glob ?";
                param.Add("*" + klasse + ";*");
            }
            else
            {
                sqlString += " and Klasse is not null";
            }

            if (differenz != null)
            {
                sqlString += " and Summe - Vorgabe = ?";
                param.Add(differenz);
            }

            sqlString += " order by random() limit 1";

            return (await asyncConn.QueryAsync<PruefungsKombination>(sqlString, param.ToArray())).FirstOrDefault();
        }

        /// <summary>
        /// Returns the simulation with this ID, or null when there is none.
        /// </summary>
        public static async Task<Pruefungsimulations> GetPruefungByIDAsync(long id)
        {
            asyncConn = await GetAsyncConnection();

            string sql = "select p.* from Pruefungsimulations p where id = ?";

            return (await asyncConn.QueryAsync<Pruefungsimulations>(sql, id)).FirstOrDefault();
        }

        /// <summary>
        /// Returns the distinct questions answered in one simulation, limited to basic or extra
        /// material and, when klasse is given, to the class stored on each answer. The outer filter
        /// keeps only questions that belong to the current version, so questions dropped from it
        /// disappear from the review.
        /// </summary>
        public static async Task<List<Frage>> GetFragenForPruefungsimulation(long pruefungID, bool grundstoff, string klasse)
        {
            asyncConn = await GetAsyncConnection();

            List<object> paramList = new List<object>();
            string sql = "select Nr, Mutterfrage from (" +
                "select distinct f.Nr, f.Mutterfrage " +
                    ", v.version_id " +
                "from antworten a " +
                "join fenvizakatalog.fragen f on (f.Nr = a.DegenerNr) " +
                "join fenvizakatalog.fragenversions v on (v.frage_id = f.id) " +
                "where a.pruefungsimulations_id = ?";

            paramList.Add(pruefungID);

            if (grundstoff)
            {
                sql += "  and f.grundstoff = 1";
            }
            else
            {
                sql += "  and f.grundstoff = 0";
            }

            if (klasse != null)
            {
                sql += "  and a.klasse = ?";
                paramList.Add(klasse);
            }

            sql += ") where version_id = ?";

            paramList.Add(Schueler.Instance.VersionId);

            return await asyncConn.QueryAsync<Frage>(sql, paramList.ToArray());
        }

        /// <summary>
        /// Loads one question by number; an empty language or a version of 0 falls back to the
        /// student's settings. Unlike GetFrageByNr there is no try block, so any error reaches the
        /// caller.
        /// </summary>
        public static async Task<Frage> GetFrage(int DegenerNr, string sprache = "", int versionid = 0)
        {
            if (sprache == "")
                sprache = Schueler.Instance.Sprache;

            if (versionid == 0)
                versionid = Schueler.Instance.VersionId;

            asyncConn = await GetAsyncConnection();
            string sqlString;

            sqlString = @"select f.ID, f.Nr, f.Art, f.Bild " +

            ", f.Antwort1, f.Antwort2, f.Antwort3 " +

            ", f.AmtlNr, f.Klassen, f.AnnexNr, f.Grundstoff, f.IstVariante, f.Kommentar, f.GewFehler, f.Mutterfrage " +

            ", f.AntwortWert1, f.AntwortWert2, f.AnzahlVarianten " +

            ", i.Sprache, i.FrageText, i.UeberschriftAntwort, i.UnterschriftBild, i.Antwort1 as AntwortText1, i.Antwort2 as AntwortText2, i.Antwort3 as AntwortText3 " +

            ", i.AntwortWertVorne, i.AntwortWert1 as AntwortWertText1, i.AntwortWert2 as AntwortWertText2 " +

            ", fsm.istMarkiert as IstMarkiert " +

            ", fsm.istBeantwortet, a.istRichtig as IstRichtig, fsm.KastenNr " +

            ", v.Version_ID, vf.SourceVideo, vf.Bild_Start, vf.Bild_End, vf.Anzahl_Beantwortungen " +

            "from fenvizakatalog.fragen f " +

            "join fenvizakatalog.FragenVersions v on (v.Frage_ID = f.ID) " +

            "join fenvizakatalog.intfragen i on (f.ID = i.Frage_ID) " +

            "join FrageStatusMenge fsm on (f.Nr = fsm.DegenerNr) " +
            "left join (" +
            "select DegenerNr, max(datum), istRichtig, SchuelerAntwort_Antwort_ID from antworten group by DegenerNr " +
            ") a on (a.DegenerNr = f.Nr) " +
            "left join fenvizakatalog.VideoFrage vf on (vf.Frage_ID = f.ID)" +

            "where f.Nr = ? and v.Version_ID = ? and i.Sprache = ?" +
            "limit 1";


            List<Frage> fl = await asyncConn.QueryAsync<Frage>(sqlString, DegenerNr, versionid, sprache);
            Frage f = fl.FirstOrDefault();
            await f.GetVerweiseAsync();
            return f;

        }

        /// <summary>
        /// Builds, without saving, an Antworten row from the question: correctness, time, student
        /// ID, question number, simulation ID, class and the chosen answers. Every answer field
        /// starts as null, so fields the question does not use stay null.
        /// </summary>
        public static async Task<Antworten> CreateAntwortenFromFrage(Frage frage, long? simulationId, Schueler schueler, string klasse)
        {


            Antworten antwort = new Antworten();
            antwort.IstRichtig = frage.IstRichtig;
            antwort.Datum = DateTime.Now;
            antwort.SchuelerAntwort_Antwort_ID = schueler.ID;
            antwort.DegenerNr = frage.Nr;
            antwort.Antwort1 = null;
            antwort.Antwort2 = null;
            antwort.Antwort3 = null;

            antwort.AntwortWert1 = null;
            antwort.AntwortWert2 = null;

            antwort.Pruefungsimulations_ID = simulationId;
            antwort.Klasse = klasse;

            // A question object without an answer list is reloaded by number and gets its answers
            // created, and the loop then reads that fresh list rather than the object passed in.
            // IstRichtig has already been taken from the original object above.
            if(frage.Antworten.Count == 0)
            {
                frage = await GetFrage(frage.Nr);
                frage.CreateAntworten();
            }
            foreach (Antwort a in frage.Antworten)
            {
                // Multi-select answers 1 to 3 become 1 or 0 in Antwort1 to Antwort3, and text
                // answers 1 and 2 store their entered text. Example: answers 1 and 3 ticked give
                // Antwort1 1, Antwort2 0 and Antwort3 1. Other numbers and types are ignored.
                if (a.Typ == AnswerType.MultiSelect)
                {
                    switch (a.AntwortNummer)
                    {
                        case 1:
                            antwort.Antwort1 = a.IsSelected ? 1 : 0;
                            break;
                        case 2:
                            antwort.Antwort2 = a.IsSelected ? 1 : 0;
                            break;
                        case 3:
                            antwort.Antwort3 = a.IsSelected ? 1 : 0;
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
                    }
                }
            }
            return antwort;
        }

        /// <summary>
        /// Returns the classes recorded for one simulation with their pass flag, matched through
        /// the class name stored in Zuord_Pruefung_Klasse. Classes that are still selected also get
        /// their Zusatzstoff themes with live counters, one GetThemenForKlasse query per class.
        /// </summary>
        public static async Task<List<Klasse>> GetClassesForPruefungsimulation(long pruefungID)
        {
            asyncConn = await GetAsyncConnection();

            List<Klasse> klassen = await asyncConn.QueryAsync<Klasse>("select f.id, f.Name, case f.Name when a.Name then 1 else 0 end as IsSelected, k.Enthaelt, k.SetztVoraus, k.SchliesstAus, k.FragenGrundstoff, k.FragenZusatzstoff, p.Bestanden from fenvizakatalog.fahrerlaubnisklasse f left join ausbildungsklassen a on (f.id = a.id) join fenvizakatalog.klassenkombinationen k on (f.Name = k.Name) join zuord_pruefung_klasse p on (p.Klasse = k.Name) where p.pruefung_id = ? order by f.id", pruefungID);
            foreach (Klasse k in klassen)
            {
                if (k.IsSelected == 1)
                {
                    k.Themen = await GetThemenForKlasse(k.ID);
                }
            }
            return klassen;
        }

        /// <summary>
        /// Returns the class list of the current version with selection marks but without themes. A
        /// synthetic Grundstoff entry goes first when at least one class is selected and none of
        /// them is B or Mofa; with nothing selected it is left out, unlike in GetKlassenAsync.
        /// </summary>
        public static async Task<List<Klasse>> GetSelectedClasses()
        {
            asyncConn = await GetAsyncConnection();

            List<Klasse> klassen = new List<Klasse>();
            List<Klasse> klassen2 = await asyncConn.QueryAsync<Klasse>("select f.id, f.Name, case f.Name when a.Name then 1 else 0 end as IsSelected, k.Enthaelt, k.SetztVoraus, k.SchliesstAus, k.FragenGrundstoff, k.FragenZusatzstoff, f.Farbe from fenvizakatalog.fahrerlaubnisklasse f left join ausbildungsklassen a on (f.id = a.id) join fenvizakatalog.klassenkombinationen k on (f.Name = k.Name) join fenvizakatalog.VersionsFahrerlaubnisklassen v_klasse on (v_klasse.Fahrerlaubnisklasse_ID = f.ID) where v_klasse.Version_ID = ? order by k.Sortierung", Schueler.Instance.VersionId);
            // hasB is set by a selected B or a selected Mofa; anzSelected counts every selected
            // class.
            bool hasB = false;
            int anzSelected = 0;
            foreach (Klasse k in klassen2)
            {
                if (k.IsSelected == 1)
                {
                    anzSelected++;

                    switch (k.Name)
                    {
                        case "B":
                            hasB = true;
                            break;
                        case "Mofa":
                            hasB = true;
                            break;
                    }
                }
            }
            if (!hasB && anzSelected > 0)
            {
                Klasse k = new Klasse();
                k.Name = "Grundstoff";
                k.IsSelected = 1;
                klassen.Add(k);
            }
            klassen.AddRange(klassen2);

            return klassen;
        }

        /// <summary>
        /// Builds the class list with full Thema objects, which UpdateThemenTabelle writes into the
        /// Thema cache. The Grundstoff entry is appended at the end when neither B nor Mofa is
        /// selected, even if nothing is selected. Each theme then loads its questions through
        /// LoadFragenInThemenForKlasse, with true passed only for the Grundstoff entry.
        /// </summary>
        public static async Task<List<Klasse>> GetSelectedClassesWithThemen()
        {
            asyncConn = await GetAsyncConnection();

            List<Klasse> klassen = new List<Klasse>();
            List<Klasse> klassen2 = await asyncConn.QueryAsync<Klasse>("select f.id, f.Name, case f.Name when a.Name then 1 else 0 end as IsSelected, k.Enthaelt, k.SetztVoraus, k.SchliesstAus, k.FragenGrundstoff, k.FragenZusatzstoff, f.Farbe from fenvizakatalog.fahrerlaubnisklasse f left join ausbildungsklassen a on (f.id = a.id) join fenvizakatalog.klassenkombinationen k on (f.Name = k.Name) join fenvizakatalog.VersionsFahrerlaubnisklassen v_klasse on (v_klasse.Fahrerlaubnisklasse_ID = f.ID) where v_klasse.Version_ID = ? order by k.Sortierung", Schueler.Instance.VersionId);

            if (!klassen2.Any(x => (x.Name.Equals("B") || x.Name.Equals("Mofa")) && x.IsSelected == 1))
            {
                Klasse k = new Klasse();
                k.Name = "Grundstoff";
                k.IsSelected = 1;
                klassen2.Add(k);
            }

            foreach (Klasse k in klassen2)
            {
                if (k.IsSelected == 1)
                {
                    switch (k.Name)
                    {
                        case "Grundstoff":
                            // Grundstoff themes are gathered across all selected classes.
                            k.Themen = await GetGrundstoffThemen();
                            foreach (Thema t in k.Themen)
                                await t.LoadFragenInThemenForKlasse(null, true);
                            break;

                        case "B":
                            k.Themen = new List<Thema>();
                            // B and Mofa get their class's basic themes first and its extra themes
                            // after them.
                            k.Themen.AddRange(await GetGrundstoffThemenForKlasseBorMofa(k.ID));
                            k.Themen.AddRange(await GetZusatzstoffThemenForKlasseID(k.ID));
                            foreach (Thema t in k.Themen)
                                await t.LoadFragenInThemenForKlasse(null, false);
                            break;
                        case "Mofa":
                            k.Themen = new List<Thema>();
                            k.Themen.AddRange(await GetGrundstoffThemenForKlasseBorMofa(k.ID));
                            k.Themen.AddRange(await GetZusatzstoffThemenForKlasseID(k.ID));
                            foreach (Thema t in k.Themen)
                                await t.LoadFragenInThemenForKlasse(null, false);
                            break;
                        default:
                            // Every other class gets only its extra-material themes.
                            k.Themen = await GetZusatzstoffThemenForKlasseID(k.ID);
                            foreach (Thema t in k.Themen)
                                await t.LoadFragenInThemenForKlasse(null, false);
                            break;
                    }
                }
            }
            klassen.AddRange(klassen2);

            return klassen;
        }

        /// <summary>
        /// Reads basic-material themes from the cached Thema table and recomputes their four
        /// counters live over the selected classes and the current version. Each counter counts
        /// distinct catalog questions of the theme whose status fits: correct, wrong, unanswered,
        /// or answered with a last answer before the forgetting cutoff.
        /// </summary>
        public static async Task<List<Thema>> GetGrundstoffThemenFasterAsync()
        {
            asyncConn = await GetAsyncConnection();

            string sql = @"select t.id, t.nr, t.IstGrundstoff, t.Sortierung, t.Bezeichnung, t.Farbe, t.AnzFragen " +
                       ", (select count(*) from ( " +
                       "   select distinct f.* " +
                       "     , (select istRichtigBeantwortet from FrageStatusMenge where DegenerNr = f.Nr) as istRichtigBeantwortet " +
                       "   from fenvizakatalog.fragen f " +
                       "   join fenvizakatalog.FragenVersions v on (v.Frage_ID = f.ID) " +
                       "   join fenvizakatalog.ThemenFragen thf on (thf.Frage_ID = f.ID) " +
                       "  join fenvizakatalog.FahrerlaubnisklassenFragen fahr_fr on (fahr_fr.Frage_ID = f.ID) " +
                       "  where thf.Thema_ID = t.ID " +
                       "  and fahr_fr.Fahrerlaubnisklasse_ID in (select a.id from ausbildungsklassen a) " +
                       "   and v.Version_ID = ? " +
                       "   and v.Version_ID = thf.version_id " +
                       "   and istRichtigBeantwortet = 1 " +
                       " )) as AnzKorrekteAntworten " +
                       ", (select count(*) from ( " +
                       "   select distinct f.* " +
                       "     , (select istRichtigBeantwortet from FrageStatusMenge where DegenerNr = f.Nr) as istRichtigBeantwortet " +
                       "   from fenvizakatalog.fragen f " +
                       "   join fenvizakatalog.FragenVersions v on (v.Frage_ID = f.ID) " +
                       "   join fenvizakatalog.ThemenFragen thf on (thf.Frage_ID = f.ID) " +
                       "  join fenvizakatalog.FahrerlaubnisklassenFragen fahr_fr on (fahr_fr.Frage_ID = f.ID) " +
                       "  where thf.Thema_ID = t.ID " +
                       "  and fahr_fr.Fahrerlaubnisklasse_ID in (select a.id from ausbildungsklassen a) " +
                       "   and v.Version_ID = ? " +
                       "   and v.Version_ID = thf.version_id " +
                       "   and istRichtigBeantwortet = 0 " +
                       " )) as AnzFalscheAntworten " +
                       ", (select count(*) from ( " +
                       "   select distinct f.* " +
                       "     , (select istBeantwortet from FrageStatusMenge where DegenerNr = f.Nr) as istBeantwortet " +
                       "   from fenvizakatalog.fragen f " +
                       "   join fenvizakatalog.FragenVersions v on (v.Frage_ID = f.ID) " +
                       "   join fenvizakatalog.ThemenFragen thf on (thf.Frage_ID = f.ID) " +
                       "  join fenvizakatalog.FahrerlaubnisklassenFragen fahr_fr on (fahr_fr.Frage_ID = f.ID) " +
                       "  where thf.Thema_ID = t.ID " +
                       "  and fahr_fr.Fahrerlaubnisklasse_ID in (select a.id from ausbildungsklassen a) " +
                       "   and v.Version_ID = ? " +
                       "   and v.Version_ID = thf.version_id " +
                       "   and istBeantwortet = '0' " +
                       " )) as AnzUnbeantwortete " +
                       ", (select count(*) from ( " +
                       "   select distinct f.* " +
                       "     , (select istBeantwortet from FrageStatusMenge where DegenerNr = f.Nr) as istBeantwortet " +
                       "     , (select LetzteAntwortAm from FrageStatusMenge where DegenerNr = f.Nr) as LastAnswerDate " +
                       "   from fenvizakatalog.fragen f " +
                       "   join fenvizakatalog.FragenVersions v on (v.Frage_ID = f.ID) " +
                       "   join fenvizakatalog.ThemenFragen thf on (thf.Frage_ID = f.ID) " +
                       "  join fenvizakatalog.FahrerlaubnisklassenFragen fahr_fr on (fahr_fr.Frage_ID = f.ID) " +
                       "  where thf.Thema_ID = t.ID " +
                       "  and fahr_fr.Fahrerlaubnisklasse_ID in (select a.id from ausbildungsklassen a) " +
                       "   and v.Version_ID = ? " +
                       "   and v.Version_ID = thf.version_id " +
                       "   and istBeantwortet = '1' " +
                       "   and LastAnswerDate < ? " +
                       " )) as AnzVergessene " +
                       "from Thema t " +
                       "where IstGrundstoff = 1 " +
                       "order by sortierung";

            // The version is bound once per counter, four times in all, followed by the cutoff:
            // now minus Vergessenskurve days as a tick count, compared directly with
            // LetzteAntwortAm. Example: with Vergessenskurve 7, a question last answered ten days
            // ago counts as forgotten and one answered yesterday does not.
            return await asyncConn.QueryAsync<Thema>(sql, Schueler.Instance.VersionId, Schueler.Instance.VersionId, Schueler.Instance.VersionId, Schueler.Instance.VersionId, DateTime.Now.AddDays(-1 * Schueler.Instance.Vergessenskurve).Ticks);
        }


        /// <summary>
        /// Reads one class's Zusatzstoff themes straight from the catalog in the student's language
        /// and version, with AnzFragen and the four counters per theme, sorted by catalog
        /// Sortierung. AnzFragen counts the distinct questions of the theme and version whose
        /// correlated klasse_id, the class ID or NULL, equals the theme's class.
        /// </summary>
        public static async Task<List<Thema>> GetThemenForKlasse(int klasseId)
        {
            asyncConn = await GetAsyncConnection();

            string sql = @"select t.ID, t.Nr, t.Sortierung, tint.Bezeichnung, t.Farbe, t.Grundstoff as IstGrundstoff, t.ThemenGruppe_ID " +
                       ", fahr_th.Fahrerlaubnisklasse_ID " +
                       ", (select count(*) from ( " +
                       "  select distinct f.* " +
                       "    , (select Fahrerlaubnisklasse_ID from fenvizakatalog.FahrerlaubnisklassenFragen fahr_fr where fahr_fr.Frage_ID = f.ID and fahr_fr.Fahrerlaubnisklasse_ID= fahr_th.Fahrerlaubnisklasse_ID) as klasse_id " +
                       "  from fenvizakatalog.fragen f " +
                       "  join fenvizakatalog.FragenVersions v on (v.Frage_ID = f.ID) " +
                       "  join fenvizakatalog.ThemenFragen thf on (thf.Frage_ID = f.ID) " +
                       "  where thf.Thema_ID = t.ID " +
                       "  and v.Version_ID = vt.version_id " +
                       "  and thf.version_id = v.version_id " +
                       ") " +
                       "where klasse_id = fahr_th.Fahrerlaubnisklasse_ID " +
                       ") as AnzFragen, " +
                       "(select count(*) from ( " +
                       "select distinct f.* " +
                       "  , (select istRichtigBeantwortet from FrageStatusMenge where DegenerNr = f.Nr) as istRichtigBeantwortet " +
                       "from fenvizakatalog.fragen f " +
                       "join fenvizakatalog.FragenVersions v on (v.Frage_ID = f.ID) " +
                       "join fenvizakatalog.ThemenFragen thf on (thf.Frage_ID = f.ID) " +
                       "join fenvizakatalog.FahrerlaubnisklassenFragen fahr_fr on (fahr_fr.Frage_ID = f.ID) " +
                       "join fenvizakatalog.FahrerlaubnisklassenThemen fahr_th on (fahr_th.Thema_ID = thf.Thema_ID) " +
                       "where thf.Thema_ID = t.ID " +
                       "and fahr_fr.Fahrerlaubnisklasse_ID = ? " +
                       "and fahr_th.Fahrerlaubnisklasse_ID = fahr_fr.Fahrerlaubnisklasse_ID " +
                       "and v.Version_ID = vt.version_id " +
                       "and thf.version_id = v.version_id " +
                       "and istRichtigBeantwortet = 1 " +
                       ") " +
                       ") as AnzKorrekteAntworten " +
                       ", " +
                       "(select count(*) from ( " +
                       "select distinct f.* " +
                       ", (select istRichtigBeantwortet from FrageStatusMenge where DegenerNr = f.Nr) as istRichtigBeantwortet " +
                       "from fenvizakatalog.fragen f " +
                       "join fenvizakatalog.FragenVersions v on (v.Frage_ID = f.ID) " +
                       "join fenvizakatalog.ThemenFragen thf on (thf.Frage_ID = f.ID) " +
                       "join fenvizakatalog.FahrerlaubnisklassenFragen fahr_fr on (fahr_fr.Frage_ID = f.ID) " +
                       "join fenvizakatalog.FahrerlaubnisklassenThemen fahr_th on (fahr_th.Thema_ID = thf.Thema_ID) " +
                       "where thf.Thema_ID = t.ID " +
                       "and fahr_fr.Fahrerlaubnisklasse_ID = ? " +
                       "and fahr_th.Fahrerlaubnisklasse_ID = fahr_fr.Fahrerlaubnisklasse_ID " +
                       "and v.Version_ID = vt.version_id " +
                       "and thf.version_id = v.version_id " +
                       "and istRichtigBeantwortet = 0 " +
                       ") " +
                       ") as AnzFalscheAntworten " +
                       ", " +
                       "(select count(*) from ( " +
                       "select distinct f.* " +
                       ", (select istBeantwortet from FrageStatusMenge where DegenerNr = f.Nr) as istBeantwortet " +
                       "from fenvizakatalog.fragen f " +
                       "join fenvizakatalog.FragenVersions v on (v.Frage_ID = f.ID) " +
                       "join fenvizakatalog.ThemenFragen thf on (thf.Frage_ID = f.ID) " +
                       "join fenvizakatalog.FahrerlaubnisklassenFragen fahr_fr on (fahr_fr.Frage_ID = f.ID) " +
                       "join fenvizakatalog.FahrerlaubnisklassenThemen fahr_th on (fahr_th.Thema_ID = thf.Thema_ID) " +
                       "where thf.Thema_ID = t.ID " +
                       "and fahr_fr.Fahrerlaubnisklasse_ID = ? " +
                       "and fahr_th.Fahrerlaubnisklasse_ID = fahr_fr.Fahrerlaubnisklasse_ID " +
                       "and v.Version_ID = vt.version_id " +
                       "and thf.version_id = v.version_id " +
                       "and istBeantwortet = '0' " +
                       ") " +
                       ") as AnzUnbeantwortete " +
                       ", " +
                       "(select count(*) from ( " +
                       "select distinct f.* " +
                       ", (select istBeantwortet from FrageStatusMenge where DegenerNr = f.Nr) as istBeantwortet " +
                       ", (select LetzteAntwortAm from FrageStatusMenge where DegenerNr = f.Nr) as LastAnswerDate " +
                       "from fenvizakatalog.fragen f " +
                       "join fenvizakatalog.FragenVersions v on (v.Frage_ID = f.ID) " +
                       "join fenvizakatalog.ThemenFragen thf on (thf.Frage_ID = f.ID) " +
                       "join fenvizakatalog.FahrerlaubnisklassenFragen fahr_fr on (fahr_fr.Frage_ID = f.ID) " +
                       "join fenvizakatalog.FahrerlaubnisklassenThemen fahr_th on (fahr_th.Thema_ID = thf.Thema_ID) " +
                       "where thf.Thema_ID = t.ID " +
                       "and fahr_fr.Fahrerlaubnisklasse_ID = ? " +
                       "and fahr_th.Fahrerlaubnisklasse_ID = fahr_fr.Fahrerlaubnisklasse_ID " +
                       "and v.Version_ID = vt.version_id " +
                       "and thf.version_id = v.version_id " +
                       "and istBeantwortet = '1' " +
                       "and LastAnswerDate < ? " +
                       ") " +
                       ") as AnzVergessene " +
                       "from fenvizakatalog.themen t " +
                       "join fenvizakatalog.IntThema tint " +
                       "on (t.id = tint.ThemaId) " +
                       "join fenvizakatalog.FahrerlaubnisklassenThemen fahr_th " +
                       "on (t.ID = fahr_th.Thema_ID) " +
                       "join fenvizakatalog.VersionsThemen vt " +
                       "on (vt.Thema_ID = t.ID) " +
                       "where fahr_th.Fahrerlaubnisklasse_ID = ? " +
                       "and t.grundstoff = 0 " +
                       "and vt.version_id = ? " +
                       "and tint.Sprache = ?" +
                       "order by t.sortierung";

            // Placeholders are positional: the class ID for the correct, wrong, unanswered and
            // forgotten counters, then the cutoff ticks, then class ID, version and language for
            // the outer filter. Changing a subquery means checking this list again.
            return await asyncConn.QueryAsync<Thema>(sql, klasseId, klasseId, klasseId, klasseId, DateTime.Now.AddDays(-1 * Schueler.Instance.Vergessenskurve).Ticks, klasseId, Schueler.Instance.VersionId, Schueler.Instance.Sprache);

        }

        /// <summary>
        /// Cached variant for one class: reads that class's Zusatzstoff rows from Thema, keeps
        /// their stored AnzFragen and recomputes only the four counters, which avoids the catalog
        /// joins of GetThemenForKlasse. The class in the counters comes from each cached row's
        /// Fahrerlaubnisklasse_ID.
        /// </summary>
        public static async Task<List<Thema>> GetThemenForKlasseFasterAsync(int klasseId)
        {
            asyncConn = await GetAsyncConnection();

            string sql = "select t.ID, t.Nr, t.Sortierung, t.Bezeichnung, t.Farbe, t.IstGrundstoff, t.AnzFragen, t.Fahrerlaubnisklasse_ID " +
                       ", (select count(*) from ( " +
                       "  select distinct f.* " +
                       "    , (select istRichtigBeantwortet from FrageStatusMenge where DegenerNr = f.Nr) as istRichtigBeantwortet " +
                       "  from fenvizakatalog.fragen f " +
                       "  join fenvizakatalog.FragenVersions v on (v.Frage_ID = f.ID) " +
                       "  join fenvizakatalog.ThemenFragen thf on (thf.Frage_ID = f.ID) " +
                       "  join fenvizakatalog.FahrerlaubnisklassenFragen fahr_fr on (fahr_fr.Frage_ID = f.ID) " +
                       "  join fenvizakatalog.FahrerlaubnisklassenThemen fahr_th on (fahr_th.Thema_ID = thf.Thema_ID) " +
                       "  where thf.Thema_ID = t.ID " +
                       "  and fahr_fr.Fahrerlaubnisklasse_ID = t.Fahrerlaubnisklasse_ID " +
                       "  and fahr_th.Fahrerlaubnisklasse_ID = fahr_fr.Fahrerlaubnisklasse_ID " +
                       "  and v.Version_ID = ? " +
                       "  and v.Version_ID = thf.version_id " +
                       "  and istRichtigBeantwortet = 1 " +
                       ")" +
                       ") as AnzKorrekteAntworten " +
                       ", (select count(*) from ( " +
                        "  select distinct f.* " +
                        "    , (select istRichtigBeantwortet from FrageStatusMenge where DegenerNr = f.Nr) as istRichtigBeantwortet " +
                        "  from fenvizakatalog.fragen f " +
                        "  join fenvizakatalog.FragenVersions v on (v.Frage_ID = f.ID) " +
                        "  join fenvizakatalog.ThemenFragen thf on (thf.Frage_ID = f.ID) " +
                        "  join fenvizakatalog.FahrerlaubnisklassenFragen fahr_fr on (fahr_fr.Frage_ID = f.ID) " +
                        "  join fenvizakatalog.FahrerlaubnisklassenThemen fahr_th on (fahr_th.Thema_ID = thf.Thema_ID) " +
                        "  where thf.Thema_ID = t.ID " +
                        "  and fahr_fr.Fahrerlaubnisklasse_ID = t.Fahrerlaubnisklasse_ID " +
                        "  and fahr_th.Fahrerlaubnisklasse_ID = fahr_fr.Fahrerlaubnisklasse_ID " +
                        "  and v.Version_ID = ? " +
                        "  and v.Version_ID = thf.version_id " +
                        "  and istRichtigBeantwortet = 0 " +
                     "  )" +
                        ") as AnzFalscheAntworten " +
                        ", (select count(*) from ( " +
                        "  select distinct f.* " +
                        "    , (select istBeantwortet from FrageStatusMenge where DegenerNr = f.Nr) as istBeantwortet " +
                        "  from fenvizakatalog.fragen f " +
                        "  join fenvizakatalog.FragenVersions v on (v.Frage_ID = f.ID) " +
                        "  join fenvizakatalog.ThemenFragen thf on (thf.Frage_ID = f.ID) " +
                        "  join fenvizakatalog.FahrerlaubnisklassenFragen fahr_fr on (fahr_fr.Frage_ID = f.ID) " +
                        "  join fenvizakatalog.FahrerlaubnisklassenThemen fahr_th on (fahr_th.Thema_ID = thf.Thema_ID) " +
                        "  where thf.Thema_ID = t.ID " +
                        "  and fahr_fr.Fahrerlaubnisklasse_ID = t.Fahrerlaubnisklasse_ID " +
                        "  and fahr_th.Fahrerlaubnisklasse_ID = fahr_fr.Fahrerlaubnisklasse_ID " +
                        "  and v.Version_ID = ? " +
                        "  and v.Version_ID = thf.version_id " +
                        "  and istBeantwortet = '0' " +
                        " ) " +
                        ") as AnzUnbeantwortete " +
                        ", (select count(*) from ( " +
                        "  select distinct f.* " +
                        "    , (select istBeantwortet from FrageStatusMenge where DegenerNr = f.Nr) as istBeantwortet " +
                        "    , (select LetzteAntwortAm from FrageStatusMenge where DegenerNr = f.Nr) as LastAnswerDate " +
                        " from fenvizakatalog.fragen f " +
                        "  join fenvizakatalog.FragenVersions v on (v.Frage_ID = f.ID) " +
                        "  join fenvizakatalog.ThemenFragen thf on (thf.Frage_ID = f.ID) " +
                        "  join fenvizakatalog.FahrerlaubnisklassenFragen fahr_fr on (fahr_fr.Frage_ID = f.ID) " +
                        "  join fenvizakatalog.FahrerlaubnisklassenThemen fahr_th on (fahr_th.Thema_ID = thf.Thema_ID) " +
                        "  where thf.Thema_ID = t.ID " +
                        "  and fahr_fr.Fahrerlaubnisklasse_ID = t.Fahrerlaubnisklasse_ID " +
                        "  and fahr_th.Fahrerlaubnisklasse_ID = fahr_fr.Fahrerlaubnisklasse_ID " +
                        "  and v.Version_ID = ? " +
                        "  and v.Version_ID = thf.version_id " +
                        "  and istBeantwortet = '0' " +
                        "  and LastAnswerDate < ? " +
                        " ) " +
                        ") as AnzVergessene " +
                        "from Thema t " +
                        " where Fahrerlaubnisklasse_ID = ? and istGrundstoff = 0 order by sortierung";

            // Parameters: the version four times, the cutoff ticks, then the class ID for the
            // outer filter.
            return await asyncConn.QueryAsync<Thema>(sql, Schueler.Instance.VersionId, Schueler.Instance.VersionId, Schueler.Instance.VersionId, Schueler.Instance.VersionId, DateTime.Now.AddDays(-1 * Schueler.Instance.Vergessenskurve).Ticks, klasseId);

        }

        /// <summary>
        /// Groups the cached basic themes by theme group for the active catalog and language,
        /// summing AnzFragen and the counters of their themes. The inner select yields one row per
        /// theme, and GROUP BY adds them up, with AnzThemen as the row count per group. Example: a
        /// group with cached themes of 10 and 15 questions gives AnzThemen 2 and AnzFragen 25.
        /// Counters span all selected classes and count only basic-material questions.
        /// </summary>
        public static async Task<List<ThemenGruppe>> GetGrundstoffThemenGruppenForKlasseAsync()
        {
            asyncConn = await GetAsyncConnection();

            string sql = @"select Id, Bezeichnung, KlasseID " +
                "       , count (*) as AnzThemen " +
                "       , sum (anzfragen) as AnzFragen " +
                "       , sum (AnzRichtigBeantworteteFragen) as AnzKorrekteAntworten " +
                "       , sum (AnzFalschBeantworteteFragen) as AnzFalscheAntworten " +
                "       , sum (AnzUnbeantworteteFragen) as AnzUnbeantwortete " +
                "       , sum (AnzVergesseneFragen) as AnzVergessene " +
                "       , Sortierung " +
                "       , Grundstoff " +
                "       from " +
                "       (select tgr.Id, int_tgr.Bezeichnung, fahr_th.Fahrerlaubnisklasse_Id as KlasseID, tgr.Sortierung , t.AnzFragen, tgr.Grundstoff " +
                "       , (select count(*) from ( " +
                "       select distinct f.* " +
                "       , (select istRichtigBeantwortet from FrageStatusMenge where DegenerNr = f.Nr) as istRichtigBeantwortet " +
                "       from fenvizakatalog.fragen f " +
                "       join fenvizakatalog.FragenVersions v on (v.Frage_ID = f.ID) " +
                "       join fenvizakatalog.ThemenFragen thf on (thf.Frage_ID = f.ID) " +
                "       join fenvizakatalog.FahrerlaubnisklassenFragen fahr_fr on (fahr_fr.Frage_ID = f.ID) " +
                "       where thf.Thema_ID = t.ID " +
                "       and fahr_fr.Fahrerlaubnisklasse_ID in (select a.id from ausbildungsklassen a) " +
                "       and v.Version_ID = ? " +
                "       and v.Version_ID = thf.version_id " +
                "       and istRichtigBeantwortet = 1 " +
                "       and f.Grundstoff = 1 " +
                "     )) as AnzRichtigBeantworteteFragen " +
                "       , (select count(*) from ( " +
                "       select distinct f.* " +
                "       , (select istRichtigBeantwortet from FrageStatusMenge where DegenerNr = f.Nr) as istRichtigBeantwortet " +
                "       from fenvizakatalog.fragen f " +
                "       join fenvizakatalog.FragenVersions v on (v.Frage_ID = f.ID) " +
                "       join fenvizakatalog.ThemenFragen thf on (thf.Frage_ID = f.ID) " +
                "       join fenvizakatalog.FahrerlaubnisklassenFragen fahr_fr on (fahr_fr.Frage_ID = f.ID) " +
                "       where thf.Thema_ID = t.ID " +
                "       and fahr_fr.Fahrerlaubnisklasse_ID in (select a.id from ausbildungsklassen a) " +
                "       and v.Version_ID = ? " +
                "       and v.Version_ID = thf.version_id " +
                "       and istRichtigBeantwortet = 0 " +
                "       and f.Grundstoff = 1 " +
                "     )) as AnzFalschBeantworteteFragen " +
                "       , (select count(*) from ( " +
                "       select distinct f.* " +
                "       , (select istBeantwortet from FrageStatusMenge where DegenerNr = f.Nr) as istBeantwortet " +
                "       from fenvizakatalog.fragen f " +
                "       join fenvizakatalog.FragenVersions v on (v.Frage_ID = f.ID) " +
                "       join fenvizakatalog.ThemenFragen thf on (thf.Frage_ID = f.ID) " +
                "       join fenvizakatalog.FahrerlaubnisklassenFragen fahr_fr on (fahr_fr.Frage_ID = f.ID) " +
                "       where thf.Thema_ID = t.ID " +
                "       and fahr_fr.Fahrerlaubnisklasse_ID in (select a.id from ausbildungsklassen a) " +
                "       and v.Version_ID = ? " +
                "       and v.Version_ID = thf.version_id " +
                "       and istBeantwortet = '0' " +
                "       and f.Grundstoff = 1 " +
                "     )) as AnzUnbeantworteteFragen " +
                "       , (select count(*) from ( " +
                "       select distinct f.* " +
                "       , (select istBeantwortet from FrageStatusMenge where DegenerNr = f.Nr) as istBeantwortet " +
                "       , (select LetzteAntwortAm from FrageStatusMenge where DegenerNr = f.Nr) as LastAnswerDate " +
                "       from fenvizakatalog.fragen f " +
                "       join fenvizakatalog.FragenVersions v on (v.Frage_ID = f.ID) " +
                "       join fenvizakatalog.ThemenFragen thf on (thf.Frage_ID = f.ID) " +
                "       join fenvizakatalog.FahrerlaubnisklassenFragen fahr_fr on (fahr_fr.Frage_ID = f.ID) " +
                "       where thf.Thema_ID = t.ID " +
                "       and fahr_fr.Fahrerlaubnisklasse_ID in (select a.id from ausbildungsklassen a) " +
                "       and v.Version_ID = ? " +
                "       and v.Version_ID = thf.version_id " +
                "       and istBeantwortet = '1' " +
                "       and LastAnswerDate < ? " +
                "       and f.Grundstoff = 1 " +
                "     )) as AnzVergesseneFragen " +
                "from fenvizakatalog.themengruppe tgr " +
                "join thema t on (t.ThemenGruppe_ID = tgr.id and t.Fahrerlaubnisklasse_ID = fahr_th.Fahrerlaubnisklasse_ID) " +
                "join fenvizakatalog.FahrerlaubnisklassenThemenGruppe fahr_th on (fahr_th.ThemenGruppe_ID = tgr.id) " +
                "join fenvizakatalog.IntThemenGruppe int_tgr on (int_tgr.ThemenGruppe_ID = tgr.id) " +
                "where tgr.Grundstoff = 1 " +
                "and tgr.ThemaKatalog_ID = ? " +
                "and int_tgr.Sprache = ? " +
                ") " +
                "group by id, bezeichnung " +
                "order by Sortierung";

            // Order: the version four times, cutoff ticks, ThemenKatalogId, then language.
            return await asyncConn.QueryAsync<ThemenGruppe>(sql, Schueler.Instance.VersionId, Schueler.Instance.VersionId, Schueler.Instance.VersionId, Schueler.Instance.VersionId, DateTime.Now.AddDays(-1 * Schueler.Instance.Vergessenskurve).Ticks, Schueler.Instance.ThemenKatalogId, Schueler.Instance.Sprache);
        }

        /// <summary>
        /// Same grouping as GetGrundstoffThemenGruppenForKlasseAsync, but its counters do not
        /// require f.Grundstoff = 1, so extra-material questions filed under these themes are
        /// counted as well. GetKlassenAsync uses it for B and Mofa under catalog 1.
        /// </summary>
        public static async Task<List<ThemenGruppe>> GetGrundstoffThemenGruppenForKlasseBorMofaAsync()
        {
            asyncConn = await GetAsyncConnection();

            string sql = @"select Id, Bezeichnung, KlasseID " +
                "       , count (*) as AnzThemen " +
                "       , sum (anzfragen) as AnzFragen " +
                "       , sum (AnzRichtigBeantworteteFragen) as AnzKorrekteAntworten " +
                "       , sum (AnzFalschBeantworteteFragen) as AnzFalscheAntworten " +
                "       , sum (AnzUnbeantworteteFragen) as AnzUnbeantwortete " +
                "       , sum (AnzVergesseneFragen) as AnzVergessene " +
                "       , Sortierung " +
                "       , Grundstoff " +
                "       from " +
                "       (select tgr.Id, int_tgr.Bezeichnung, fahr_th.Fahrerlaubnisklasse_Id as KlasseID, tgr.Sortierung , t.AnzFragen, tgr.Grundstoff " +
                "       , (select count(*) from ( " +
                "       select distinct f.* " +
                "       , (select istRichtigBeantwortet from FrageStatusMenge where DegenerNr = f.Nr) as istRichtigBeantwortet " +
                "       from fenvizakatalog.fragen f " +
                "       join fenvizakatalog.FragenVersions v on (v.Frage_ID = f.ID) " +
                "       join fenvizakatalog.ThemenFragen thf on (thf.Frage_ID = f.ID) " +
                "       join fenvizakatalog.FahrerlaubnisklassenFragen fahr_fr on (fahr_fr.Frage_ID = f.ID) " +
                "       where thf.Thema_ID = t.ID " +
                "       and fahr_fr.Fahrerlaubnisklasse_ID in (select a.id from ausbildungsklassen a) " +
                "       and v.Version_ID = ? " +
                "       and v.Version_ID = thf.version_id " +
                "       and istRichtigBeantwortet = 1 " +
                "     )) as AnzRichtigBeantworteteFragen " +
                "       , (select count(*) from ( " +
                "       select distinct f.* " +
                "       , (select istRichtigBeantwortet from FrageStatusMenge where DegenerNr = f.Nr) as istRichtigBeantwortet " +
                "       from fenvizakatalog.fragen f " +
                "       join fenvizakatalog.FragenVersions v on (v.Frage_ID = f.ID) " +
                "       join fenvizakatalog.ThemenFragen thf on (thf.Frage_ID = f.ID) " +
                "       join fenvizakatalog.FahrerlaubnisklassenFragen fahr_fr on (fahr_fr.Frage_ID = f.ID) " +
                "       where thf.Thema_ID = t.ID " +
                "       and fahr_fr.Fahrerlaubnisklasse_ID in (select a.id from ausbildungsklassen a) " +
                "       and v.Version_ID = ? " +
                "       and v.Version_ID = thf.version_id " +
                "       and istRichtigBeantwortet = 0 " +
                "     )) as AnzFalschBeantworteteFragen " +
                "       , (select count(*) from ( " +
                "       select distinct f.* " +
                "       , (select istBeantwortet from FrageStatusMenge where DegenerNr = f.Nr) as istBeantwortet " +
                "       from fenvizakatalog.fragen f " +
                "       join fenvizakatalog.FragenVersions v on (v.Frage_ID = f.ID) " +
                "       join fenvizakatalog.ThemenFragen thf on (thf.Frage_ID = f.ID) " +
                "       join fenvizakatalog.FahrerlaubnisklassenFragen fahr_fr on (fahr_fr.Frage_ID = f.ID) " +
                "       where thf.Thema_ID = t.ID " +
                "       and fahr_fr.Fahrerlaubnisklasse_ID in (select a.id from ausbildungsklassen a) " +
                "       and v.Version_ID = ? " +
                "       and v.Version_ID = thf.version_id " +
                "       and istBeantwortet = '0' " +
                "     )) as AnzUnbeantworteteFragen " +
                "       , (select count(*) from ( " +
                "       select distinct f.* " +
                "       , (select istBeantwortet from FrageStatusMenge where DegenerNr = f.Nr) as istBeantwortet " +
                "       , (select LetzteAntwortAm from FrageStatusMenge where DegenerNr = f.Nr) as LastAnswerDate " +
                "       from fenvizakatalog.fragen f " +
                "       join fenvizakatalog.FragenVersions v on (v.Frage_ID = f.ID) " +
                "       join fenvizakatalog.ThemenFragen thf on (thf.Frage_ID = f.ID) " +
                "       join fenvizakatalog.FahrerlaubnisklassenFragen fahr_fr on (fahr_fr.Frage_ID = f.ID) " +
                "       where thf.Thema_ID = t.ID " +
                "       and fahr_fr.Fahrerlaubnisklasse_ID in (select a.id from ausbildungsklassen a) " +
                "       and v.Version_ID = ? " +
                "       and v.Version_ID = thf.version_id " +
                "       and istBeantwortet = '1' " +
                "       and LastAnswerDate < ? " +
                "     )) as AnzVergesseneFragen " +
                "from fenvizakatalog.themengruppe tgr " +
                "join thema t on (t.ThemenGruppe_ID = tgr.id and t.Fahrerlaubnisklasse_ID = fahr_th.Fahrerlaubnisklasse_ID) " +
                "join fenvizakatalog.FahrerlaubnisklassenThemenGruppe fahr_th on (fahr_th.ThemenGruppe_ID = tgr.id) " +
                "join fenvizakatalog.IntThemenGruppe int_tgr on (int_tgr.ThemenGruppe_ID = tgr.id) " +
                "where tgr.Grundstoff = 1 " +
                "and tgr.ThemaKatalog_ID = ? " +
                "and int_tgr.Sprache = ? " +
                ") " +
                "group by id, bezeichnung " +
                "order by Sortierung";

            // Same parameter order as the Grundstoff variant: version four times, cutoff, catalog,
            // language.
            return await asyncConn.QueryAsync<ThemenGruppe>(sql, Schueler.Instance.VersionId, Schueler.Instance.VersionId, Schueler.Instance.VersionId, Schueler.Instance.VersionId, DateTime.Now.AddDays(-1 * Schueler.Instance.Vergessenskurve).Ticks, Schueler.Instance.ThemenKatalogId, Schueler.Instance.Sprache);
        }

        /// <summary>
        /// Groups the cached extra-material themes of one class by theme group for the active
        /// catalog and language. The counters are limited to questions of the group's class instead
        /// of all selected classes.
        /// </summary>
        public static async Task<List<ThemenGruppe>> GetZusatzstoffThemenGruppenForKlasseAsync(int klasseId)
        {
            asyncConn = await GetAsyncConnection();

            string sql = @"select Id, Bezeichnung, KlasseID " +
                "       , count (*) as AnzThemen " +
                "       , sum (anzfragen) as AnzFragen " +
                "       , sum (AnzRichtigBeantworteteFragen) as AnzKorrekteAntworten " +
                "       , sum (AnzFalschBeantworteteFragen) as AnzFalscheAntworten " +
                "       , sum (AnzUnbeantworteteFragen) as AnzUnbeantwortete " +
                "       , sum (AnzVergesseneFragen) as AnzVergessene " +
                "       , Sortierung " +
                "       , Grundstoff " +
                "       from " +
                "       (select tgr.Id, int_tgr.Bezeichnung, fahr_th.Fahrerlaubnisklasse_Id as KlasseID, tgr.Sortierung , t.AnzFragen, tgr.Grundstoff " +
                "       , (select count(*) from ( " +
                "       select distinct f.* " +
                "       , (select istRichtigBeantwortet from FrageStatusMenge where DegenerNr = f.Nr) as istRichtigBeantwortet " +
                "       from fenvizakatalog.fragen f " +
                "       join fenvizakatalog.FragenVersions v on (v.Frage_ID = f.ID) " +
                "       join fenvizakatalog.ThemenFragen thf on (thf.Frage_ID = f.ID) " +
                "       join fenvizakatalog.FahrerlaubnisklassenFragen fahr_fr on (fahr_fr.Frage_ID = f.ID) " +
                "       where thf.Thema_ID = t.ID " +
                "       and fahr_fr.Fahrerlaubnisklasse_ID = fahr_th.Fahrerlaubnisklasse_ID " +
                "       and v.Version_ID = ? " +
                "       and v.Version_ID = thf.version_id " +
                "       and istRichtigBeantwortet = 1 " +
                "     )) as AnzRichtigBeantworteteFragen " +
                "       , (select count(*) from ( " +
                "       select distinct f.* " +
                "       , (select istRichtigBeantwortet from FrageStatusMenge where DegenerNr = f.Nr) as istRichtigBeantwortet " +
                "       from fenvizakatalog.fragen f " +
                "       join fenvizakatalog.FragenVersions v on (v.Frage_ID = f.ID) " +
                "       join fenvizakatalog.ThemenFragen thf on (thf.Frage_ID = f.ID) " +
                "       join fenvizakatalog.FahrerlaubnisklassenFragen fahr_fr on (fahr_fr.Frage_ID = f.ID) " +
                "       where thf.Thema_ID = t.ID " +
                "       and fahr_fr.Fahrerlaubnisklasse_ID = fahr_th.Fahrerlaubnisklasse_ID " +
                "       and v.Version_ID = ? " +
                "       and v.Version_ID = thf.version_id " +
                "       and istRichtigBeantwortet = 0 " +
                "     )) as AnzFalschBeantworteteFragen " +
                "       , (select count(*) from ( " +
                "       select distinct f.* " +
                "       , (select istBeantwortet from FrageStatusMenge where DegenerNr = f.Nr) as istBeantwortet " +
                "       from fenvizakatalog.fragen f " +
                "       join fenvizakatalog.FragenVersions v on (v.Frage_ID = f.ID) " +
                "       join fenvizakatalog.ThemenFragen thf on (thf.Frage_ID = f.ID) " +
                "       join fenvizakatalog.FahrerlaubnisklassenFragen fahr_fr on (fahr_fr.Frage_ID = f.ID) " +
                "       where thf.Thema_ID = t.ID " +
                "       and fahr_fr.Fahrerlaubnisklasse_ID = fahr_th.Fahrerlaubnisklasse_ID " +
                "       and v.Version_ID = ? " +
                "       and v.Version_ID = thf.version_id " +
                "       and istBeantwortet = '0' " +
                "     )) as AnzUnbeantworteteFragen " +
                "       , (select count(*) from ( " +
                "       select distinct f.* " +
                "       , (select istBeantwortet from FrageStatusMenge where DegenerNr = f.Nr) as istBeantwortet " +
                "       , (select LetzteAntwortAm from FrageStatusMenge where DegenerNr = f.Nr) as LastAnswerDate " +
                "       from fenvizakatalog.fragen f " +
                "       join fenvizakatalog.FragenVersions v on (v.Frage_ID = f.ID) " +
                "       join fenvizakatalog.ThemenFragen thf on (thf.Frage_ID = f.ID) " +
                "       join fenvizakatalog.FahrerlaubnisklassenFragen fahr_fr on (fahr_fr.Frage_ID = f.ID) " +
                "       where thf.Thema_ID = t.ID " +
                "       and fahr_fr.Fahrerlaubnisklasse_ID = fahr_th.Fahrerlaubnisklasse_ID " +
                "       and v.Version_ID = ? " +
                "       and v.Version_ID = thf.version_id " +
                "       and istBeantwortet = '1' " +
                "       and LastAnswerDate < ? " +
                "     )) as AnzVergesseneFragen " +
                "from fenvizakatalog.themengruppe tgr " +
                "join thema t on (t.Themengruppe_ID = tgr.id and t.Fahrerlaubnisklasse_ID = fahr_th.Fahrerlaubnisklasse_ID) " +
                "join fenvizakatalog.FahrerlaubnisklassenThemenGruppe fahr_th on (fahr_th.ThemenGruppe_ID = tgr.id) " +
                "join fenvizakatalog.IntThemenGruppe int_tgr on (int_tgr.ThemenGruppe_ID = tgr.id) " +
                "where fahr_th.Fahrerlaubnisklasse_ID = ? " +
                "and tgr.Grundstoff = 0 " +
                "and tgr.ThemaKatalog_ID = ? " +
                "and int_tgr.Sprache = ? " +
                ") " +
                "group by id, bezeichnung " +
                "order by Sortierung";

            // Order: version four times, cutoff ticks, class ID, ThemenKatalogId, then language.
            return await asyncConn.QueryAsync<ThemenGruppe>(sql, Schueler.Instance.VersionId, Schueler.Instance.VersionId, Schueler.Instance.VersionId, Schueler.Instance.VersionId, DateTime.Now.AddDays(-1 * Schueler.Instance.Vergessenskurve).Ticks, klasseId, Schueler.Instance.ThemenKatalogId, Schueler.Instance.Sprache);
        }

        /// <summary>
        /// Returns the cached themes of one class inside one theme group, with counters recomputed
        /// for that class and the current version.
        /// </summary>
        public static async Task<List<Thema>> GetThemenInGruppeForKlasseAsync(int klasseId, int gruppeId)
        {
            asyncConn = await GetAsyncConnection();

            string sql = "select t.ID, t.Sortierung, t.Bezeichnung, t.Farbe, t.AnzFragen, t.Fahrerlaubnisklasse_ID, t.IstGrundstoff " +
                "  , t.ThemenGruppe_ID " +
                "       , (select count(*) from ( " +
                "       select distinct f.* " +
                "       , (select istRichtigBeantwortet from FrageStatusMenge where DegenerNr = f.Nr) as istRichtigBeantwortet " +
                "       from fenvizakatalog.fragen f " +
                "       join fenvizakatalog.FragenVersions v on (v.Frage_ID = f.ID) " +
                "       join fenvizakatalog.ThemenFragen thf on (thf.Frage_ID = f.ID) " +
                "       join fenvizakatalog.FahrerlaubnisklassenFragen fahr_fr on (fahr_fr.Frage_ID = f.ID) " +
                "       where thf.Thema_ID = t.ID " +
                "       and fahr_fr.Fahrerlaubnisklasse_ID = t.Fahrerlaubnisklasse_ID " +
                "       and v.Version_ID = ? " +
                "       and v.Version_ID = thf.version_id " +
                "       and istRichtigBeantwortet = 1 " +
                "     )) as AnzKorrekteAntworten " +
                "       , (select count(*) from ( " +
                "       select distinct f.* " +
                "       , (select istRichtigBeantwortet from FrageStatusMenge where DegenerNr = f.Nr) as istRichtigBeantwortet " +
                "       from fenvizakatalog.fragen f " +
                "       join fenvizakatalog.FragenVersions v on (v.Frage_ID = f.ID) " +
                "       join fenvizakatalog.ThemenFragen thf on (thf.Frage_ID = f.ID) " +
                "       join fenvizakatalog.FahrerlaubnisklassenFragen fahr_fr on (fahr_fr.Frage_ID = f.ID) " +
                "       where thf.Thema_ID = t.ID " +
                "       and fahr_fr.Fahrerlaubnisklasse_ID = t.Fahrerlaubnisklasse_ID " +
                "       and v.Version_ID = ? " +
                "       and v.Version_ID = thf.version_id " +
                "       and istRichtigBeantwortet = 0 " +
                "     )) as AnzFalscheAntworten " +
                "       , (select count(*) from ( " +
                "       select distinct f.* " +
                "       , (select istBeantwortet from FrageStatusMenge where DegenerNr = f.Nr) as istBeantwortet " +
                "       from fenvizakatalog.fragen f " +
                "       join fenvizakatalog.FragenVersions v on (v.Frage_ID = f.ID) " +
                "       join fenvizakatalog.ThemenFragen thf on (thf.Frage_ID = f.ID) " +
                "       join fenvizakatalog.FahrerlaubnisklassenFragen fahr_fr on (fahr_fr.Frage_ID = f.ID) " +
                "       where thf.Thema_ID = t.ID " +
                "       and fahr_fr.Fahrerlaubnisklasse_ID = t.Fahrerlaubnisklasse_ID " +
                "       and v.Version_ID = ? " +
                "       and v.Version_ID = thf.version_id " +
                "       and istBeantwortet = '0' " +
                "     )) as AnzUnbeantwortete " +
                "       , (select count(*) from ( " +
                "       select distinct f.* " +
                "       , (select istBeantwortet from FrageStatusMenge where DegenerNr = f.Nr) as istBeantwortet " +
                "       , (select LetzteAntwortAm from FrageStatusMenge where DegenerNr = f.Nr) as LastAnswerDate " +
                "       from fenvizakatalog.fragen f " +
                "       join fenvizakatalog.FragenVersions v on (v.Frage_ID = f.ID) " +
                "       join fenvizakatalog.ThemenFragen thf on (thf.Frage_ID = f.ID) " +
                "       join fenvizakatalog.FahrerlaubnisklassenFragen fahr_fr on (fahr_fr.Frage_ID = f.ID) " +
                "       where thf.Thema_ID = t.ID " +
                "       and fahr_fr.Fahrerlaubnisklasse_ID = t.Fahrerlaubnisklasse_ID " +
                "       and v.Version_ID = ? " +
                "       and v.Version_ID = thf.version_id " +
                "       and istBeantwortet = '1' " +
                "       and LastAnswerDate < ? " +
                "     )) as AnzVergessene " +
                "from Thema t " +
                " where t.Fahrerlaubnisklasse_ID = ? and t.ThemenGruppe_ID = ? " +
                "order by sortierung";

            // Order: version four times, cutoff ticks, class ID, then group ID.
            return await asyncConn.QueryAsync<Thema>(sql, Schueler.Instance.VersionId, Schueler.Instance.VersionId, Schueler.Instance.VersionId, Schueler.Instance.VersionId, DateTime.Now.AddDays(-1 * Schueler.Instance.Vergessenskurve).Ticks, klasseId, gruppeId);

        }

        /// <summary>
        /// Reads the basic-material themes linked to one class from the catalog, with counters
        /// limited to questions of that class, ordered by theme ID. GetSelectedClassesWithThemen
        /// uses it for B and Mofa when filling the Thema cache.
        /// </summary>
        public static async Task<List<Thema>> GetGrundstoffThemenForKlasseBorMofa(int klasseId)
        {
            asyncConn = await GetAsyncConnection();

            string sql = @"select t.ID, t.Nr, t.Sortierung, tint.Bezeichnung, t.Farbe, t.Grundstoff as IstGrundstoff, t.ThemenGruppe_ID " +
                       ", fahr_th.Fahrerlaubnisklasse_ID " +
                       "       , (select count(*) from ( " +
                       "       select distinct f.* " +
                       "       , (select istRichtigBeantwortet from FrageStatusMenge where DegenerNr = f.Nr) as istRichtigBeantwortet " +
                       "       from fenvizakatalog.fragen f " +
                       "       join fenvizakatalog.FragenVersions v on (v.Frage_ID = f.ID) " +
                       "       join fenvizakatalog.ThemenFragen thf on (thf.Frage_ID = f.ID) " +
                       "       join fenvizakatalog.FahrerlaubnisklassenFragen fahr_fr on (fahr_fr.Frage_ID = f.ID) " +
                       "       join fenvizakatalog.FahrerlaubnisklassenThemen fahr_th on (fahr_th.Thema_ID = thf.Thema_ID) " +
                       "       where thf.Thema_ID = t.ID " +
                       "       and fahr_fr.Fahrerlaubnisklasse_ID = ? " +
                       "       and fahr_th.Fahrerlaubnisklasse_ID = fahr_fr.Fahrerlaubnisklasse_ID " +
                       "       and v.Version_ID = vt.version_id " +
                       "       and v.Version_ID = thf.version_id " +
                       "       and istRichtigBeantwortet = 1 " +
                       "     )) as AnzKorrekteAntworten " +
                       "       , (select count(*) from ( " +
                       "       select distinct f.* " +
                       "       , (select istRichtigBeantwortet from FrageStatusMenge where DegenerNr = f.Nr) as istRichtigBeantwortet " +
                       "       from fenvizakatalog.fragen f " +
                       "       join fenvizakatalog.FragenVersions v on (v.Frage_ID = f.ID) " +
                       "       join fenvizakatalog.ThemenFragen thf on (thf.Frage_ID = f.ID) " +
                       "       join fenvizakatalog.FahrerlaubnisklassenFragen fahr_fr on (fahr_fr.Frage_ID = f.ID) " +
                       "       join fenvizakatalog.FahrerlaubnisklassenThemen fahr_th on (fahr_th.Thema_ID = thf.Thema_ID) " +
                       "       where thf.Thema_ID = t.ID " +
                       "       and fahr_fr.Fahrerlaubnisklasse_ID = ? " +
                       "       and fahr_th.Fahrerlaubnisklasse_ID = fahr_fr.Fahrerlaubnisklasse_ID " +
                       "       and v.Version_ID = vt.version_id " +
                       "       and v.Version_ID = thf.version_id " +
                       "       and istRichtigBeantwortet = 0 " +
                       "     )) as AnzFalscheAntworten " +
                       "       , (select count(*) from ( " +
                       "       select distinct f.* " +
                       "       , (select istBeantwortet from FrageStatusMenge where DegenerNr = f.Nr) as istBeantwortet " +
                       "       from fenvizakatalog.fragen f " +
                       "       join fenvizakatalog.FragenVersions v on (v.Frage_ID = f.ID) " +
                       "       join fenvizakatalog.ThemenFragen thf on (thf.Frage_ID = f.ID) " +
                       "       join fenvizakatalog.FahrerlaubnisklassenFragen fahr_fr on (fahr_fr.Frage_ID = f.ID) " +
                       "       join fenvizakatalog.FahrerlaubnisklassenThemen fahr_th on (fahr_th.Thema_ID = thf.Thema_ID) " +
                       "       where thf.Thema_ID = t.ID " +
                       "       and fahr_fr.Fahrerlaubnisklasse_ID = ? " +
                       "       and fahr_th.Fahrerlaubnisklasse_ID = fahr_fr.Fahrerlaubnisklasse_ID " +
                       "       and v.Version_ID = vt.version_id " +
                       "       and v.Version_ID = thf.version_id " +
                       "       and istBeantwortet = '0' " +
                       "     )) as AnzUnbeantwortete " +
                       "       , (select count(*) from ( " +
                       "       select distinct f.* " +
                       "       , (select istBeantwortet from FrageStatusMenge where DegenerNr = f.Nr) as istBeantwortet " +
                       "       , (select LetzteAntwortAm from FrageStatusMenge where DegenerNr = f.Nr) as LastAnswerDate " +
                       "       from fenvizakatalog.fragen f " +
                       "       join fenvizakatalog.FragenVersions v on (v.Frage_ID = f.ID) " +
                       "       join fenvizakatalog.ThemenFragen thf on (thf.Frage_ID = f.ID) " +
                       "       join fenvizakatalog.FahrerlaubnisklassenFragen fahr_fr on (fahr_fr.Frage_ID = f.ID) " +
                       "       join fenvizakatalog.FahrerlaubnisklassenThemen fahr_th on (fahr_th.Thema_ID = thf.Thema_ID) " +
                       "       where thf.Thema_ID = t.ID " +
                       "       and fahr_fr.Fahrerlaubnisklasse_ID = ? " +
                       "       and fahr_th.Fahrerlaubnisklasse_ID = fahr_fr.Fahrerlaubnisklasse_ID " +
                       "       and v.Version_ID = vt.version_id " +
                       "       and v.Version_ID = thf.version_id " +
                       "       and istBeantwortet = '1' " +
                       "       and LastAnswerDate < ? " +
                       "     )) as AnzVergessene " +
                       "from fenvizakatalog.themen t " +
                       "join fenvizakatalog.IntThema tint " +
                       "on (t.id = tint.ThemaId) " +
                       "join fenvizakatalog.FahrerlaubnisklassenThemen fahr_th " +
                       "on (t.ID = fahr_th.Thema_ID) " +
                       "join fenvizakatalog.VersionsThemen vt " +
                       "on (vt.Thema_ID = t.ID) " +
                       "where fahr_th.Fahrerlaubnisklasse_ID = ? " +
                       "and t.grundstoff = 1 " +
                       "and vt.version_id = ? " +
                       "and tint.Sprache = ?" +
                       "order by id";

            // Same parameter order as GetThemenForKlasse: class ID four times, cutoff, class ID,
            // version, language.
            return await asyncConn.QueryAsync<Thema>(sql, klasseId, klasseId, klasseId, klasseId, DateTime.Now.AddDays(-1 * Schueler.Instance.Vergessenskurve).Ticks, klasseId, Schueler.Instance.VersionId, Schueler.Instance.Sprache);

        }

        /// <summary>
        /// Reads basic-material themes linked to any selected class from the catalog, with counters
        /// over all selected classes. The extra joins on ThemenFragen, Fragen and
        /// FahrerlaubnisklassenFragen multiply the rows per theme, and GROUP BY t.ID folds them
        /// back into one row each, so a theme without question rows drops out. The counters compare
        /// with vt.version_id, so the bound version enters only through the outer WHERE.
        /// </summary>
        public static async Task<List<Thema>> GetGrundstoffThemen()
        {
            asyncConn = await GetAsyncConnection();

            string sql = @"select t.ID, t.Nr, t.Grundstoff as IstGrundstoff, t.Sortierung, tint.Bezeichnung, t.Farbe, t.ThemenGruppe_ID " +
                       ", fahr_th.Fahrerlaubnisklasse_ID " +
                       "       , (select count(*) from ( " +
                       "       select distinct f.* " +
                       "       , (select istRichtigBeantwortet from FrageStatusMenge where DegenerNr = f.Nr) as istRichtigBeantwortet " +
                       "       from fenvizakatalog.fragen f " +
                       "       join fenvizakatalog.FragenVersions v on (v.Frage_ID = f.ID) " +
                       "       join fenvizakatalog.ThemenFragen thf on (thf.Frage_ID = f.ID) " +
                       "       join fenvizakatalog.FahrerlaubnisklassenFragen fahr_fr on (fahr_fr.Frage_ID = f.ID) " +
                       "       where thf.Thema_ID = t.ID " +
                       "       and fahr_fr.Fahrerlaubnisklasse_ID in (select a.id from ausbildungsklassen a) " +
                       "       and v.Version_ID = vt.version_id " +
                       "       and v.Version_ID = thf.version_id " +
                       "       and istRichtigBeantwortet = 1 " +
                       "       and f.grundstoff = 1 " +
                       "     )) as AnzKorrekteAntworten " +
                       "       , (select count(*) from ( " +
                       "       select distinct f.* " +
                       "       , (select istRichtigBeantwortet from FrageStatusMenge where DegenerNr = f.Nr) as istRichtigBeantwortet " +
                       "       from fenvizakatalog.fragen f " +
                       "       join fenvizakatalog.FragenVersions v on (v.Frage_ID = f.ID) " +
                       "       join fenvizakatalog.ThemenFragen thf on (thf.Frage_ID = f.ID) " +
                       "       join fenvizakatalog.FahrerlaubnisklassenFragen fahr_fr on (fahr_fr.Frage_ID = f.ID) " +
                       "       where thf.Thema_ID = t.ID " +
                       "       and fahr_fr.Fahrerlaubnisklasse_ID in (select a.id from ausbildungsklassen a) " +
                       "       and v.Version_ID = vt.version_id " +
                       "       and v.Version_ID = thf.version_id " +
                       "       and istRichtigBeantwortet = 0 " +
                       "       and f.grundstoff = 1 " +
                       "     )) as AnzFalscheAntworten " +
                       "       , (select count(*) from ( " +
                       "       select distinct f.* " +
                       "       , (select istBeantwortet from FrageStatusMenge where DegenerNr = f.Nr) as istBeantwortet " +
                       "       from fenvizakatalog.fragen f " +
                       "       join fenvizakatalog.FragenVersions v on (v.Frage_ID = f.ID) " +
                       "       join fenvizakatalog.ThemenFragen thf on (thf.Frage_ID = f.ID) " +
                       "       join fenvizakatalog.FahrerlaubnisklassenFragen fahr_fr on (fahr_fr.Frage_ID = f.ID) " +
                       "       where thf.Thema_ID = t.ID " +
                       "       and fahr_fr.Fahrerlaubnisklasse_ID in (select a.id from ausbildungsklassen a) " +
                       "       and v.Version_ID = vt.version_id " +
                       "       and v.Version_ID = thf.version_id " +
                       "       and istBeantwortet = '0' " +
                       "       and f.grundstoff = 1 " +
                       "     )) as AnzUnbeantwortete " +
                       "       , (select count(*) from ( " +
                       "       select distinct f.* " +
                       "       , (select istBeantwortet from FrageStatusMenge where DegenerNr = f.Nr) as istBeantwortet " +
                       "       , (select LetzteAntwortAm from FrageStatusMenge where DegenerNr = f.Nr) as LastAnswerDate " +
                       "       from fenvizakatalog.fragen f " +
                       "       join fenvizakatalog.FragenVersions v on (v.Frage_ID = f.ID) " +
                       "       join fenvizakatalog.ThemenFragen thf on (thf.Frage_ID = f.ID) " +
                       "       join fenvizakatalog.FahrerlaubnisklassenFragen fahr_fr on (fahr_fr.Frage_ID = f.ID) " +
                       "       where thf.Thema_ID = t.ID " +
                       "       and fahr_fr.Fahrerlaubnisklasse_ID in (select a.id from ausbildungsklassen a) " +
                       "       and v.Version_ID = vt.version_id " +
                       "       and v.Version_ID = thf.version_id " +
                       "       and istBeantwortet = '1' " +
                       "       and LastAnswerDate < ? " +
                       "       and f.grundstoff = 1 " +
                       "     )) as AnzVergessene " +
                       "from fenvizakatalog.themen t " +
                       "join fenvizakatalog.IntThema tint " +
                       "on (t.id = tint.ThemaId) " +
                       "join fenvizakatalog.VersionsThemen vt " +
                       "on (vt.Thema_ID = t.ID) " +
                       "join fenvizakatalog.FahrerlaubnisklassenThemen fahr_th " +
                       "on (fahr_th.Thema_ID = t.ID ) " +
                       "join fenvizakatalog.ThemenFragen thf on (thf.Thema_ID = t.ID) " +
                       "join fenvizakatalog.Fragen f on (thf.Frage_ID = f.ID) " +
                       "left join fenvizakatalog.FahrerlaubnisklassenFragen fahr_fr on ( f.ID = fahr_fr.Frage_ID) " +
                       "where vt.Version_ID = ? " +
                       "and fahr_th.Fahrerlaubnisklasse_ID in (select a.id from ausbildungsklassen a) " +
                       "and t.grundstoff = 1 " +
                       "and tint.Sprache = ? " +
                       "group by t.ID ";

            // Only three parameters: the cutoff ticks for the forgotten counter, then version and
            // language.
            return await asyncConn.QueryAsync<Thema>(sql, DateTime.Now.AddDays(-1 * Schueler.Instance.Vergessenskurve).Ticks, Schueler.Instance.VersionId, Schueler.Instance.Sprache);

        }

        /// <summary>
        /// Same as GetGrundstoffThemenForKlasseBorMofa, but for the extra-material themes of one
        /// class.
        /// </summary>
        public static async Task<List<Thema>> GetZusatzstoffThemenForKlasseID(int klasseId)
        {
            asyncConn = await GetAsyncConnection();

            string sql = @"select t.ID, t.Nr, t.Sortierung, tint.Bezeichnung, t.Farbe, t.Grundstoff as IstGrundstoff, t.ThemenGruppe_ID " +
                       ", fahr_th.Fahrerlaubnisklasse_ID " +
                       "       , (select count(*) from ( " +
                       "       select distinct f.* " +
                       "       , (select istRichtigBeantwortet from FrageStatusMenge where DegenerNr = f.Nr) as istRichtigBeantwortet " +
                       "       from fenvizakatalog.fragen f " +
                       "       join fenvizakatalog.FragenVersions v on (v.Frage_ID = f.ID) " +
                       "       join fenvizakatalog.ThemenFragen thf on (thf.Frage_ID = f.ID) " +
                       "       join fenvizakatalog.FahrerlaubnisklassenFragen fahr_fr on (fahr_fr.Frage_ID = f.ID) " +
                       "       join fenvizakatalog.FahrerlaubnisklassenThemen fahr_th on (fahr_th.Thema_ID = thf.Thema_ID) " +
                       "       where thf.Thema_ID = t.ID " +
                       "       and fahr_fr.Fahrerlaubnisklasse_ID = ? " +
                       "       and fahr_th.Fahrerlaubnisklasse_ID = fahr_fr.Fahrerlaubnisklasse_ID " +
                       "       and v.Version_ID = vt.version_id " +
                       "       and thf.version_id = v.version_id " +
                       "       and istRichtigBeantwortet = 1 " +
                       "     )) as AnzKorrekteAntworten " +
                       "       , (select count(*) from ( " +
                       "       select distinct f.* " +
                       "       , (select istRichtigBeantwortet from FrageStatusMenge where DegenerNr = f.Nr) as istRichtigBeantwortet " +
                       "       from fenvizakatalog.fragen f " +
                       "       join fenvizakatalog.FragenVersions v on (v.Frage_ID = f.ID) " +
                       "       join fenvizakatalog.ThemenFragen thf on (thf.Frage_ID = f.ID) " +
                       "       join fenvizakatalog.FahrerlaubnisklassenFragen fahr_fr on (fahr_fr.Frage_ID = f.ID) " +
                       "       join fenvizakatalog.FahrerlaubnisklassenThemen fahr_th on (fahr_th.Thema_ID = thf.Thema_ID) " +
                       "       where thf.Thema_ID = t.ID " +
                       "       and fahr_fr.Fahrerlaubnisklasse_ID = ? " +
                       "       and fahr_th.Fahrerlaubnisklasse_ID = fahr_fr.Fahrerlaubnisklasse_ID " +
                       "       and v.Version_ID = vt.version_id " +
                       "       and thf.version_id = v.version_id " +
                       "       and istRichtigBeantwortet = 0 " +
                       "     )) as AnzFalscheAntworten " +
                       "       , (select count(*) from ( " +
                       "       select distinct f.* " +
                       "       , (select istBeantwortet from FrageStatusMenge where DegenerNr = f.Nr) as istBeantwortet " +
                       "       from fenvizakatalog.fragen f " +
                       "       join fenvizakatalog.FragenVersions v on (v.Frage_ID = f.ID) " +
                       "       join fenvizakatalog.ThemenFragen thf on (thf.Frage_ID = f.ID) " +
                       "       join fenvizakatalog.FahrerlaubnisklassenFragen fahr_fr on (fahr_fr.Frage_ID = f.ID) " +
                       "       join fenvizakatalog.FahrerlaubnisklassenThemen fahr_th on (fahr_th.Thema_ID = thf.Thema_ID) " +
                       "       where thf.Thema_ID = t.ID " +
                       "       and fahr_fr.Fahrerlaubnisklasse_ID = ? " +
                       "       and fahr_th.Fahrerlaubnisklasse_ID = fahr_fr.Fahrerlaubnisklasse_ID " +
                       "       and v.Version_ID = vt.version_id " +
                       "       and thf.version_id = v.version_id " +
                       "       and istBeantwortet = '0' " +
                       "     )) as AnzUnbeantwortete " +
                       "       , (select count(*) from ( " +
                       "       select distinct f.* " +
                       "       , (select istBeantwortet from FrageStatusMenge where DegenerNr = f.Nr) as istBeantwortet " +
                       "       , (select LetzteAntwortAm from FrageStatusMenge where DegenerNr = f.Nr) as LastAnswerDate " +
                       "       from fenvizakatalog.fragen f " +
                       "       join fenvizakatalog.FragenVersions v on (v.Frage_ID = f.ID) " +
                       "       join fenvizakatalog.ThemenFragen thf on (thf.Frage_ID = f.ID) " +
                       "       join fenvizakatalog.FahrerlaubnisklassenFragen fahr_fr on (fahr_fr.Frage_ID = f.ID) " +
                       "       join fenvizakatalog.FahrerlaubnisklassenThemen fahr_th on (fahr_th.Thema_ID = thf.Thema_ID) " +
                       "       where thf.Thema_ID = t.ID " +
                       "       and fahr_fr.Fahrerlaubnisklasse_ID = ? " +
                       "       and fahr_th.Fahrerlaubnisklasse_ID = fahr_fr.Fahrerlaubnisklasse_ID " +
                       "       and v.Version_ID = vt.version_id " +
                       "       and thf.version_id = v.version_id " +
                       "       and istBeantwortet = '1' " +
                       "       and LastAnswerDate < ? " +
                       "     )) as AnzVergessene " +
                       "from fenvizakatalog.themen t " +
                       "join fenvizakatalog.IntThema tint " +
                       "on (t.id = tint.ThemaId) " +
                       "join fenvizakatalog.FahrerlaubnisklassenThemen fahr_th " +
                       "on (t.ID = fahr_th.Thema_ID) " +
                       "join fenvizakatalog.VersionsThemen vt " +
                       "on (vt.Thema_ID = t.ID) " +
                       "where fahr_th.Fahrerlaubnisklasse_ID = ? " +
                       "and t.grundstoff = 0 " +
                       "and vt.version_id = ? " +
                       "and tint.Sprache = ? " +
                       "order by id";

            return await asyncConn.QueryAsync<Thema>(sql, klasseId, klasseId, klasseId, klasseId, DateTime.Now.AddDays(-1 * Schueler.Instance.Vergessenskurve).Ticks, klasseId, Schueler.Instance.VersionId, Schueler.Instance.Sprache);

        }

        /// <summary>
        /// Replaces the selected classes: every Ausbildungsklassen row is deleted, then one is
        /// inserted per Klasse with IsSelected 1. Most queries here filter questions through this
        /// table, so counts and lists follow at once, while the Thema cache changes only after
        /// UpdateThemenTabelle.
        /// </summary>
        public static async Task UpdateSelectedClasses(List<Klasse> klassen, long schuelerID)
        {
            asyncConn = await GetAsyncConnection();

            await asyncConn.DeleteAllAsync<Ausbildungsklassen>();

            foreach (Klasse k in klassen)
            {
                if (k.IsSelected == 1)
                {
                    Ausbildungsklassen ausbildungsKlasse = new Ausbildungsklassen();
                    ausbildungsKlasse.ID = k.ID;
                    ausbildungsKlasse.Name = k.Name;
                    ausbildungsKlasse.SchuelerAusbildungsklasse_Ausbildungsklasse_ID = schuelerID;
                    await asyncConn.InsertAsync(ausbildungsKlasse);
                }
            }
        }

        /// <summary>
        /// Adds the given themes in one batch; UpdateThemenTabelle clears the table before calling
        /// this, so rows are only added and never merged.
        /// </summary>
        public static async Task UpdateThemen(List<Thema> themen)
        {
            asyncConn = await GetAsyncConnection();

            await asyncConn.InsertAllAsync(themen);
        }

        /// <summary>
        /// Empties the Thema cache.
        /// </summary>
        public static async Task ClearThemen()
        {
            asyncConn = await GetAsyncConnection();
            await asyncConn.DeleteAllAsync<Thema>();
        }

        /// <summary>
        /// Rebuilds the Thema cache: clear it, load the selected classes with their themes, then
        /// insert the themes of every selected class. A call made while a rebuild is running
        /// returns at once without waiting for it.
        /// </summary>
        public static async Task UpdateThemenTabelle()
        {
            if (!isUpdating)
            {
                isUpdating = true;
                await DBController.ClearThemen();

                List<Klasse> klassen = await DBController.GetSelectedClassesWithThemen();

                foreach (Klasse k in klassen)
                {
                    if (k.IsSelected == 1)
                    {
                        // The Grundstoff entry is selected as well, so its themes are inserted
                        // along with those of the real classes.
                        await DBController.UpdateThemen(k.Themen);
                    }
                }
                isUpdating = false;
            }
        }

        /// <summary>
        /// Lists the questions of one theme for a quiz, limited to the current version and to
        /// questions of a selected class. The filters FilterFalscheFragen,
        /// FilterUnbeantworteteFragen and FilterVergesseneFragen narrow the set; any other value,
        /// null included, returns all of them.
        /// </summary>
        public static async Task<List<Frage>> GetFragenInThemaForKlasse(int themaId, int klasseId, string filter, bool grundstoff = false)
        {
            asyncConn = await GetAsyncConnection();
            List<object> paramlist = new List<object>();
            // klasse_id is the class of the theme's class link when the question belongs to that
            // class too, otherwise NULL, so such questions drop out at the outer IN test.
            string sql = "select distinct ID, Nr, Mutterfrage, Thema_ID, GewFehler, IstMarkiert from (" +
                "select f.ID, f.Nr, f.Mutterfrage, thf.Thema_ID, v.version_id, fsm.istBeantwortet, fsm.istRichtigBeantwortet " +
                "   , fsm.LetzteAntwortAm " +
                "   , f.GewFehler " +
                "   , fsm.istMarkiert as IstMarkiert " +
                "   , (select Fahrerlaubnisklasse_ID from fenvizakatalog.FahrerlaubnisklassenFragen fahr_fr where fahr_fr.Frage_ID = f.ID and fahr_fr.Fahrerlaubnisklasse_ID= fahr_th.Fahrerlaubnisklasse_ID) as klasse_id " +
                "from fenvizakatalog.Fragen f " +
                "join fenvizakatalog.fragenversions v on (v.frage_id = f.id) " +
                "join fenvizakatalog.Themenfragen thf on (thf.Frage_id = f.ID) " +
                "join fenvizakatalog.Themen t on (thf.Thema_ID = t.ID) " +
                "join fenvizakatalog.FahrerlaubnisklassenThemen fahr_th on (fahr_th.Thema_ID = t.ID) " +
                "join FrageStatusMenge fsm on (f.Nr = fsm.DegenerNr) " +
                "where t.ID = ? " +
                " and thf.version_id = v.version_id ";
            // With grundstoff set, a question must carry the same basic or extra flag as its
            // theme.
            if (grundstoff)
            {
                sql += " and f.Grundstoff = t.Grundstoff ";
            }
            // Basic themes accept any of their class links; extra themes accept only the link to
            // klasseId.
            sql += " and (" +
                "   t.Grundstoff = 1 or fahr_th.Fahrerlaubnisklasse_ID = ?" +
                " ) ) where" +
                " version_id = ? and klasse_id in (select a.id from ausbildungsklassen a)";

            // Placeholder order: theme ID, class ID, version, and the cutoff only for the
            // forgotten filter.
            paramlist.Add(themaId);
            paramlist.Add(klasseId);
            paramlist.Add(Schueler.Instance.VersionId);

            switch (filter)
            {
                case ("FilterFalscheFragen"):
                    sql += " and istRichtigBeantwortet = 0";
                    break;
                case ("FilterUnbeantworteteFragen"):
                    sql += " and istBeantwortet = 0";
                    break;
                case ("FilterVergesseneFragen"):
                    sql += " and istBeantwortet = 1 and LetzteAntwortAm < ? ";
                    paramlist.Add((DateTime.Now.AddDays(-Schueler.Instance.Vergessenskurve)).Ticks);
                    break;
            }

            // Unanswered questions come first, then by correctness ascending, where SQLite puts
            // NULL before 0 before 1, so unrated and wrong ones lead; random() shuffles within
            // each tier.
            sql += " order by istBeantwortet, istRichtigBeantwortet, random()";

            return await asyncConn.QueryAsync<Frage>(sql, paramlist.ToArray());
        }


        /// <summary>
        /// Synchronous loader of one question by number in the student's version and language.
        /// Without themaId the row may come from any theme the question belongs to, and only the
        /// first distinct row is used; with themaId the theme is fixed and Thema_ID is selected.
        /// MutterfrageId resolves the mother question within the same theme, and GetVerweise then
        /// loads the references.
        /// </summary>
        public static Frage GetFrage(int DegenerNr, int? themaId)
        {
            conn = GetConnection();
            string sqlString;

            // The Thema_ID column is selected only when a theme is given, so without one it is not
            // filled.
            sqlString = @"select distinct f.ID, f.Nr, f.Art, f.Bild " +

            (themaId != null ? ", thf.Thema_ID " : "") +

            ", f.Antwort1, f.Antwort2, f.Antwort3 " +

            ", f.AmtlNr, f.Klassen, f.AnnexNr, f.Grundstoff, f.IstVariante, f.Kommentar, f.GewFehler, f.Mutterfrage " +

            ", f.AntwortWert1, f.AntwortWert2, f.AnzahlVarianten " +

            ", i.Sprache, i.FrageText, i.UeberschriftAntwort, i.UnterschriftBild, i.Antwort1 as AntwortText1, i.Antwort2 as AntwortText2, i.Antwort3 as AntwortText3 " +

            ", i.AntwortWertVorne, i.AntwortWert1 as AntwortWertText1, i.AntwortWert2 as AntwortWertText2 " +

            ", fsm.istMarkiert as IstMarkiert " +

            ", fsm.istBeantwortet, a.istRichtig as IstRichtig, fsm.KastenNr " +

            ", ( " +
            "select n.ID from fenvizakatalog.fragen n " +
            "join fenvizakatalog.ThemenFragen t on (t.Frage_ID = n.ID) " +
            "where n.Nr = f.Mutterfrage " +
            "and t.Thema_ID = thf.Thema_ID" +
            ") as MutterfrageId" +

            ", v.Version_ID, vf.SourceVideo, vf.Bild_Start, vf.Bild_End, vf.Anzahl_Beantwortungen " +

            "from fenvizakatalog.fragen f " +

            "join fenvizakatalog.FragenVersions v on (v.Frage_ID = f.ID) " +

            "join fenvizakatalog.ThemenFragen thf on (thf.Frage_ID = f.ID) " +

            "join fenvizakatalog.intfragen i on (f.ID = i.Frage_ID) " +

            "join FrageStatusMenge fsm on (f.Nr = fsm.DegenerNr) " +
            "left join fenvizakatalog.VideoFrage vf on (vf.Frage_ID = f.ID) " +
            "left join (" +
            "select DegenerNr, max(datum), istRichtig, SchuelerAntwort_Antwort_ID from antworten group by DegenerNr " +
            ") a on (a.DegenerNr = f.Nr)" +
            "where f.Nr = ? and v.Version_ID = ? and v.Version_ID = thf.version_id and i.Sprache = ?";

            // The theme filter is appended after the base parameters, so its placeholder comes
            // last.
            List<object> paramlist = new List<object>() { DegenerNr, Schueler.Instance.VersionId, Schueler.Instance.Sprache };
            if (themaId != null)
            {
                sqlString += " and thf.Thema_ID = ? ";
                paramlist.Add(themaId);
            }

            Frage f = conn.Query<Frage>(sqlString, paramlist.ToArray()).FirstOrDefault();
            f.GetVerweise();
            return f;
        }

        /// <summary>
        /// Async twin of the synchronous GetFrage with themaId; the two SQL texts have to be kept
        /// alike.
        /// </summary>
        public static async Task<Frage> GetFrageAsync(int DegenerNr, int? themaId)
        {
            asyncConn = await GetAsyncConnection();

            string sqlString;

            sqlString = @"select distinct f.ID, f.Nr, f.Art, f.Bild " +

            (themaId != null ? ", thf.Thema_ID " : "") +

            ", f.Antwort1, f.Antwort2, f.Antwort3 " +

            ", f.AmtlNr, f.Klassen, f.AnnexNr, f.Grundstoff, f.IstVariante, f.Kommentar, f.GewFehler, f.Mutterfrage " +

            ", f.AntwortWert1, f.AntwortWert2, f.AnzahlVarianten " +

            ", i.Sprache, i.FrageText, i.UeberschriftAntwort, i.UnterschriftBild, i.Antwort1 as AntwortText1, i.Antwort2 as AntwortText2, i.Antwort3 as AntwortText3 " +

            ", i.AntwortWertVorne, i.AntwortWert1 as AntwortWertText1, i.AntwortWert2 as AntwortWertText2 " +

            ", fsm.istMarkiert as IstMarkiert " +

            ", fsm.istBeantwortet, a.istRichtig as IstRichtig, fsm.KastenNr " +

            ", ( " +
            "select n.ID from fenvizakatalog.fragen n " +
            "join fenvizakatalog.ThemenFragen t on (t.Frage_ID = n.ID) " +
            "where n.Nr = f.Mutterfrage " +
            "and t.Thema_ID = thf.Thema_ID" +
            ") as MutterfrageId" +

            ", v.Version_ID, vf.SourceVideo, vf.Bild_Start, vf.Bild_End, vf.Anzahl_Beantwortungen " +

            "from fenvizakatalog.fragen f " +

            "join fenvizakatalog.FragenVersions v on (v.Frage_ID = f.ID) " +

            "join fenvizakatalog.ThemenFragen thf on (thf.Frage_ID = f.ID) " +

            "join fenvizakatalog.intfragen i on (f.ID = i.Frage_ID) " +

            "join FrageStatusMenge fsm on (f.Nr = fsm.DegenerNr) " +
            "left join fenvizakatalog.VideoFrage vf on (vf.Frage_ID = f.ID) " +
            "left join (" +
            "select DegenerNr, max(datum), istRichtig, SchuelerAntwort_Antwort_ID from antworten group by DegenerNr " +
            ") a on (a.DegenerNr = f.Nr)" +
            "where f.Nr = ? and v.Version_ID = ? and v.Version_ID = thf.version_id and i.Sprache = ?";

            List<object> paramlist = new List<object>() { DegenerNr, Schueler.Instance.VersionId, Schueler.Instance.Sprache };
            if (themaId != null)
            {
                sqlString += " and thf.Thema_ID = ? ";
                paramlist.Add(themaId);
            }

            List<Frage> fl = await asyncConn.QueryAsync<Frage>(sqlString, paramlist.ToArray());
            Frage f = fl.FirstOrDefault();
            await f.GetVerweiseAsync();
            return f;

        }


        /// <summary>
        /// Counts questions per learning box for the selected classes and current version. Each box
        /// row from kasten gets AnzahlFragen, its distinct questions, and AnzahlAlleFragen, the
        /// total over all boxes from a one-row subquery joined to every row. The left join keeps
        /// empty boxes with a count of 0. Example: 120 questions in box 1 and 30 in box 2 give (1,
        /// 120, 150), (2, 30, 150) and 0 with 150 for the other boxes.
        /// </summary>
        public static async Task<List<Kasten>> GetKaestenAsync()
        {
            asyncConn = await GetAsyncConnection();

            string sqlString;

            sqlString = @"select k.Nr as Nr, count(fsm.kastennr) as AnzahlFragen " +
            " , anz.AnzahlAlleFragen" +
            " from kasten k " +
            " left join (" +
            "   select distinct fsm.KastenNr, fsm.DegenerNr " +
            "   from FrageStatusMenge fsm " +
            "   join fenvizakatalog.fragen f on (f.Nr = fsm.DegenerNr) " +
            "   join fenvizakatalog.FragenVersions v on (v.Frage_ID = f.ID) " +
            "   join fenvizakatalog.FahrerlaubnisklassenFragen ff on (ff.Frage_id = f.id) " +
            "   join ausbildungsklassen a on (a.id = ff.Fahrerlaubnisklasse_ID) " +
            "   where v.Version_ID = ?) fsm on (k.nr = fsm.kastennr)" +
            "left join (" +
            "  select count(*) as AnzahlAlleFragen from (" +
            "    select distinct fsm.KastenNr, fsm.DegenerNr from FrageStatusMenge fsm" +
            "    join fenvizakatalog.fragen f on (f.Nr = fsm.DegenerNr)" +
            "    join fenvizakatalog.FragenVersions v on (v.Frage_ID = f.ID)" +
            "    join fenvizakatalog.FahrerlaubnisklassenFragen ff on (ff.Frage_id = f.id)" +
            "    join ausbildungsklassen a on (a.id = ff.fahrerlaubnisklasse_id)" +
            "    where v.Version_ID = ? " +
            "  )" +
            ") anz " +
            "  group by k.nr";

            // The version is bound twice, once for the per-box counts and once for the total.
            return await asyncConn.QueryAsync<Kasten>(sqlString, Schueler.Instance.VersionId, Schueler.Instance.VersionId);
        }

        /// <summary>
        /// Runs the same query as GetKaestenAsync; the two have to stay equal.
        /// </summary>
        public static async Task<List<Kasten>> GetKaesten()
        {
            asyncConn = await GetAsyncConnection();

            string sqlString;

            sqlString = @"select k.Nr as Nr, count(fsm.kastennr) as AnzahlFragen " +
            " , anz.AnzahlAlleFragen" +
            " from kasten k " +
            " left join (" +
            "   select distinct fsm.KastenNr, fsm.DegenerNr " +
            "   from FrageStatusMenge fsm " +
            "   join fenvizakatalog.fragen f on (f.Nr = fsm.DegenerNr) " +
            "   join fenvizakatalog.FragenVersions v on (v.Frage_ID = f.ID) " +
            "   join fenvizakatalog.FahrerlaubnisklassenFragen ff on (ff.Frage_id = f.id) " +
            "   join ausbildungsklassen a on (a.id = ff.Fahrerlaubnisklasse_ID) " +
            "   where v.Version_ID = ?) fsm on (k.nr = fsm.kastennr)" +
            "left join (" +
            "  select count(*) as AnzahlAlleFragen from (" +
            "    select distinct fsm.KastenNr, fsm.DegenerNr from FrageStatusMenge fsm" +
            "    join fenvizakatalog.fragen f on (f.Nr = fsm.DegenerNr)" +
            "    join fenvizakatalog.FragenVersions v on (v.Frage_ID = f.ID)" +
            "    join fenvizakatalog.FahrerlaubnisklassenFragen ff on (ff.Frage_id = f.id)" +
            "    join ausbildungsklassen a on (a.id = ff.fahrerlaubnisklasse_id)" +
            "    where v.Version_ID = ? " +
            "  )" +
            ") anz " +
            "  group by k.nr";

            return await asyncConn.QueryAsync<Kasten>(sqlString, Schueler.Instance.VersionId, Schueler.Instance.VersionId);
        }

        /// <summary>
        /// Returns the questions of one box for the selected classes and version, with number,
        /// mother question, weight and mark. Unanswered ones come first, then by correctness
        /// ascending, shuffled within equal values.
        /// </summary>
        public static async Task<List<Frage>> GetFragenInKastenAsync(int boxNr)
        {
            asyncConn = await GetAsyncConnection();

            string sql = "select distinct f.Nr, f.Mutterfrage, f.GewFehler " +
                "  , fsm.istMarkiert as IstMarkiert " +
                " from " +
                " FrageStatusMenge fsm" +
                " join fenvizakatalog.fragen f on (f.Nr = fsm.DegenerNr)" +
                " join fenvizakatalog.FragenVersions v on (v.Frage_ID = f.ID)" +
                " join fenvizakatalog.FahrerlaubnisklassenFragen ff on (ff.Frage_id = f.id)" +
                " join ausbildungsklassen a on (a.id = ff.Fahrerlaubnisklasse_ID)" +
                " where v.Version_ID = ? and fsm.KastenNr = ? " +
                " order by fsm.istBeantwortet, fsm.istRichtigBeantwortet, random()";

            return await asyncConn.QueryAsync<Frage>(sql, Schueler.Instance.VersionId, boxNr);
        }

        /// <summary>
        /// Returns up to anzahl random questions with Art 9 for the selected classes and current
        /// version; a smaller pool gives fewer rows.
        /// </summary>
        public static async Task<List<Frage>> GetZufallsFragenAsync(int anzahl)
        {
            asyncConn = await GetAsyncConnection();
            List<object> paramlist = new List<object>();
            string sql = "select distinct f.Nr, f.Mutterfrage, f.GewFehler " +
                "  , fsm.istMarkiert as IstMarkiert " +
                "  , fsm.istRichtigBeantwortet " +
                "from fenvizakatalog.fragen f " +
                "join FrageStatusMenge fsm on (f.Nr = fsm.DegenerNr) " +
                "join fenvizakatalog.FragenVersions vf on (vf.Frage_ID = f.ID) " +
                "join fenvizakatalog.FahrerlaubnisKlassenFragen fahr_fr on (fahr_fr.Frage_ID = f.ID) " +
                "where f.Art = 9 " +
                "and fahr_fr.Fahrerlaubnisklasse_ID in (select a.id from ausbildungsklassen a) " +
                "and vf.Version_ID = ? " +
                "order by random() limit ?";

            paramlist.Add(Schueler.Instance.VersionId);
            paramlist.Add(anzahl);

            return await asyncConn.QueryAsync<Frage>(sql, paramlist.ToArray());
        }

        /// <summary>
        /// Every Art 9 question of the selected classes and version, ordered by
        /// istRichtigBeantwortet ascending, so unrated and wrong ones come first, random within
        /// each value.
        /// </summary>
        public static async Task<List<Frage>> GetBildFragenAsync()
        {
            asyncConn = await GetAsyncConnection();
            List<object> paramlist = new List<object>();
            string sql = "select distinct f.Nr, f.Mutterfrage, f.GewFehler " +
                "  , fsm.istMarkiert as IstMarkiert " +
                "  , fsm.istRichtigBeantwortet " +
                "from fenvizakatalog.fragen f " +
                "join FrageStatusMenge fsm on (f.Nr = fsm.DegenerNr) " +
                "join fenvizakatalog.FragenVersions vf on (vf.Frage_ID = f.ID) " +
                "join fenvizakatalog.FahrerlaubnisKlassenFragen fahr_fr on (fahr_fr.Frage_ID = f.ID) " +
                "where f.Art = 9 " +
                "and fahr_fr.Fahrerlaubnisklasse_ID in (select a.id from ausbildungsklassen a) " +
                "and vf.Version_ID = ? " +
                "order by istRichtigBeantwortet, random()";

            paramlist.Add(Schueler.Instance.VersionId);

            return await asyncConn.QueryAsync<Frage>(sql, paramlist.ToArray());
        }

        /// <summary>
        /// Art 11 questions that also have a VideoFrage row; an Art 11 question without video data
        /// is left out.
        /// </summary>
        public static async Task<List<Frage>> GetVideoFragenAsync()
        {
            asyncConn = await GetAsyncConnection();
            List<object> paramlist = new List<object>();
            string sql = "select distinct f.Nr, f.Mutterfrage, f.GewFehler " +
                "  , fsm.istMarkiert as IstMarkiert " +
                "  , fsm.istRichtigBeantwortet " +
                "from fenvizakatalog.fragen f " +
                "join FrageStatusMenge fsm on (f.Nr = fsm.DegenerNr) " +
                "join fenvizakatalog.FragenVersions vf on (vf.Frage_ID = f.ID) " +
                "join fenvizakatalog.FahrerlaubnisKlassenFragen fahr_fr on (fahr_fr.Frage_ID = f.ID) " +
                "join fenvizakatalog.VideoFrage video on (video.Frage_ID = f.ID) " +
                "where f.Art = 11 " +
                "and fahr_fr.Fahrerlaubnisklasse_ID in (select a.id from ausbildungsklassen a) " +
                "and vf.Version_ID = ? " +
                "order by istRichtigBeantwortet, random()";

            paramlist.Add(Schueler.Instance.VersionId);

            return await asyncConn.QueryAsync<Frage>(sql, paramlist.ToArray());
        }

        /// <summary>
        /// Art 10 questions of the selected classes and version, with the same ordering.
        /// </summary>
        public static async Task<List<Frage>> GetVerkehrszeichenFragenAsync()
        {
            asyncConn = await GetAsyncConnection();
            List<object> paramlist = new List<object>();
            string sql = "select distinct f.Nr, f.Mutterfrage, f.GewFehler " +
                "  , fsm.istMarkiert as IstMarkiert " +
                "  , fsm.istRichtigBeantwortet " +
                "from fenvizakatalog.fragen f " +
                "join FrageStatusMenge fsm on (f.Nr = fsm.DegenerNr) " +
                "join fenvizakatalog.FragenVersions vf on (vf.Frage_ID = f.ID) " +
                "join fenvizakatalog.FahrerlaubnisKlassenFragen fahr_fr on (fahr_fr.Frage_ID = f.ID) " +
                "where f.Art = 10 " +
                "and fahr_fr.Fahrerlaubnisklasse_ID in (select a.id from ausbildungsklassen a) " +
                "and vf.Version_ID = ? " +
                "order by istRichtigBeantwortet, random()";

            paramlist.Add(Schueler.Instance.VersionId);

            return await asyncConn.QueryAsync<Frage>(sql, paramlist.ToArray());
        }

        /// <summary>
        /// Questions whose three catalog answer flags are all 0, for the selected classes and
        /// version, with the same ordering.
        /// </summary>
        public static async Task<List<Frage>> GetZahlenFragenAsync()
        {
            asyncConn = await GetAsyncConnection();
            List<object> paramlist = new List<object>();
            string sql = "select distinct f.Nr, f.Mutterfrage, f.GewFehler " +
                "  , fsm.istMarkiert as IstMarkiert " +
                "  , fsm.istRichtigBeantwortet " +
                "from fenvizakatalog.fragen f " +
                "join FrageStatusMenge fsm on (f.Nr = fsm.DegenerNr) " +
                "join fenvizakatalog.FragenVersions vf on (vf.Frage_ID = f.ID) " +
                "join fenvizakatalog.FahrerlaubnisKlassenFragen fahr_fr on (fahr_fr.Frage_ID = f.ID) " +
                "where f.Antwort1 = 0 and f.Antwort2 = 0 and f.Antwort3 = 0 " +
                "and fahr_fr.Fahrerlaubnisklasse_ID in (select a.id from ausbildungsklassen a) " +
                "and vf.Version_ID = ? " +
                "order by istRichtigBeantwortet, random()";

            paramlist.Add(Schueler.Instance.VersionId);

            return await asyncConn.QueryAsync<Frage>(sql, paramlist.ToArray());
        }

        /// <summary>
        /// Marked questions of the selected classes; the subquery exposes version_id so the outer
        /// query keeps only the current version.
        /// </summary>
        public static async Task<List<Frage>> GetMarkierteFragenAsync()
        {
            asyncConn = await GetAsyncConnection();

            string sql = "select Nr, Mutterfrage, istRichtigBeantwortet, GewFehler " +
                "  , istMarkiert as IstMarkiert " +
                "from ( " +
                "  select distinct f.Nr, f.Mutterfrage, f.GewFehler " +
                "    , fsm.istRichtigBeantwortet " +
                "    , fsm.istMarkiert " +
                "    , v.version_id" +
                "  from fenvizakatalog.fragen f " +
                "  join fenvizakatalog.fragenversions v on (v.frage_id = f.id) " +
                "  join fenvizakatalog.FahrerlaubnisklassenFragen fahr_fr on (fahr_fr.Frage_Id = f.ID) " +
                "  join FrageStatusMenge fsm on (f.Nr = fsm.DegenerNr) " +
                "  where fahr_fr.Fahrerlaubnisklasse_ID in (select a.id from ausbildungsklassen a)" +
                "  and fsm.istMarkiert = 1" +
                ") where version_id = ? " +
                "order by istRichtigBeantwortet, random()";

            return await asyncConn.QueryAsync<Frage>(sql, Schueler.Instance.VersionId);
        }

        /// <summary>
        /// Questions answered and rated wrong, in random order; rows whose istRichtigBeantwortet is
        /// 1 or NULL are left out.
        /// </summary>
        public static async Task<List<Frage>> GetFalscheFragenAsync()
        {
            asyncConn = await GetAsyncConnection();

            string sql = "select distinct f.nr, f.Mutterfrage, fsm.istRichtigBeantwortet, f.GewFehler " +
                "  , fsm.istMarkiert as IstMarkiert " +
                "from fragestatusmenge fsm " +
                "join fenvizakatalog.fragen f on (f.Nr = fsm.DegenerNr) " +
                "join fenvizakatalog.fragenversions v on (v.frage_id = f.id) " +
                "join fenvizakatalog.FahrerlaubnisklassenFragen fahr_fr on (fahr_fr.Frage_ID = f.ID) " +
                "where fsm.istBeantwortet = 1 " +
                "and fsm.istRichtigBeantwortet = 0 " +
                "and fahr_fr.Fahrerlaubnisklasse_ID in (select a.id from ausbildungsklassen a) " +
                "and v.version_id = ? " +
                "order by random()";

            return await asyncConn.QueryAsync<Frage>(sql, Schueler.Instance.VersionId);
        }

        /// <summary>
        /// Questions of the current version whose catalog row is absent from the version with the
        /// lowest Version ID, that is, questions added after it. The unqualified fragenVersions is
        /// resolved by SQLite's usual search through the main and then the attached schemas.
        /// </summary>
        public static async Task<List<Frage>> GetNeueFragenAsync()
        {
            asyncConn = await GetAsyncConnection();
            List<object> paramlist = new List<object>();
            string sql = "select distinct f.Nr, f.Mutterfrage, f.GewFehler " +
                "  , fsm.istMarkiert as IstMarkiert " +
                "  , fsm.istRichtigBeantwortet " +
                "from fenvizakatalog.fragen f " +
                "join FrageStatusMenge fsm on (f.Nr = fsm.DegenerNr) " +
                "join fenvizakatalog.FragenVersions vf on (vf.Frage_ID = f.ID) " +
                "join fenvizakatalog.FahrerlaubnisKlassenFragen fahr_fr on (fahr_fr.Frage_ID = f.ID) " +
                "where fahr_fr.Fahrerlaubnisklasse_ID in (select a.id from ausbildungsklassen a) " +
                "and vf.Version_ID = ? " +
                "and vf.frage_id not in (" +
                "	select frage_id " +
                "	from fragenVersions" +
                "	where version_id = (select min(id) as ID from fenvizakatalog.Version)" +
                ")" +
                "order by istRichtigBeantwortet, random()";

            paramlist.Add(Schueler.Instance.VersionId);

            return await asyncConn.QueryAsync<Frage>(sql, paramlist.ToArray());
        }

        /// <summary>
        /// Random sample of up to anzahl questions of any kind from the selected classes and
        /// version. No status columns are read, so questions without a status row are eligible too.
        /// </summary>
        public static async Task<List<Frage>> GetZufallsfragen(int anzahl)
        {
            asyncConn = await GetAsyncConnection();
            List<object> paramlist = new List<object>();

            string sql = "select distinct f.Nr, f.Mutterfrage " +
                "from fenvizakatalog.fragen f " +
                "join fenvizakatalog.FragenVersions vf on (vf.Frage_ID = f.ID) " +
                "join fenvizakatalog.FahrerlaubnisKlassenFragen fahr_fr on (fahr_fr.Frage_ID = f.ID) " +
                "where fahr_fr.Fahrerlaubnisklasse_ID in (select a.id from ausbildungsklassen a) " +
                "and vf.Version_ID = ? " +
                "order by random() limit ?";

            paramlist.Add(Schueler.Instance.VersionId);
            paramlist.Add(anzahl);

            return await asyncConn.QueryAsync<Frage>(sql, paramlist.ToArray());
        }

        /// <summary>
        /// Searches the selected classes' questions in the student's language and version. A
        /// question matches when its Nr equals the term or when its official number, question text
        /// or any answer text contains it. SQLite's LIKE ignores case for ASCII letters, and % or _
        /// in the term act as wildcards.
        /// </summary>
        public static async Task<List<Frage>> GetFragenSuche(string suche)
        {
            asyncConn = await GetAsyncConnection();

            string sql = "select distinct f.id, f.nr, f.GewFehler, fsm.istMarkiert as IstMarkiert " +
                ", int.fragetext, int.antwort1, int.antwort2, int.antwort3 " +
                "from fenvizakatalog.fragen f " +
                "join FrageStatusMenge fsm on (f.Nr = fsm.DegenerNr) " +
                "join fenvizakatalog.intfragen int on (f.id = int.Frage_ID) " +
                "join fenvizakatalog.fragenversions v on (v.frage_id = f.id) " +
                "join fenvizakatalog.fahrerlaubnisklassenFragen fk on (f.id = fk.frage_id) " +
                "join ausbildungsklassen ak on (ak.id = fk.fahrerlaubnisklasse_id) " +
                "where int.Sprache = ? " +
                "and v.version_id = ? " +
                "and (f.Nr = ? or f.AmtlNr like ? " +
                "or int.fragetext like ? " +
                "or int.antwort1 like ? " +
                "or int.antwort2 like ? " +
                "or int.antwort3 like ? )";


            return await asyncConn.QueryAsync<Frage>(sql,
                Schueler.Instance.Sprache,
                Schueler.Instance.VersionId,
                suche,
                "%" + suche + "%",
                "%" + suche + "%",
                "%" + suche + "%",
                "%" + suche + "%",
                "%" + suche + "%");

        }

        /// <summary>
        /// Counts the distinct questions of the selected classes in the current version that have a
        /// status row. The single count is read through a Kasten object's AnzahlFragen, as in all
        /// count methods below, and 0 is returned when no row comes back.
        /// </summary>
        public static async Task<int> GetAnzahlFragenInKlassen()
        {
            asyncConn = await GetAsyncConnection();

            string sql = "select count(*) as AnzahlFragen from ( " +
                "select distinct fsm.KastenNr, fsm.DegenerNr " +
                "from FrageStatusMenge fsm " +
                "join fenvizakatalog.fragen f on (f.Nr = fsm.DegenerNr) " +
                "join fenvizakatalog.FragenVersions v on (v.Frage_ID = f.ID) " +
                "join fenvizakatalog.FahrerlaubnisklassenFragen ff on (ff.Frage_id = f.id) " +
                "join ausbildungsklassen a on (a.id = ff.fahrerlaubnisklasse_id) " +
                "where v.Version_ID = ? " +
                ")";

            List<Kasten> kl = await asyncConn.QueryAsync<Kasten>(sql, Schueler.Instance.VersionId);
            if (kl.Count == 0)
            {
                return 0;
            }
            else
            {
                return kl.FirstOrDefault().AnzahlFragen;
            }
        }

        /// <summary>
        /// Counts the distinct questions of the selected classes and version that are answered and
        /// rated correct.
        /// </summary>
        public static async Task<int> GetAnzahlRichtigeAntwortenInKlassen()
        {
            asyncConn = await GetAsyncConnection();

            string sql = "select count(*) " +
                " as AnzahlFragen from ( " +
                "select distinct f.nr, fsm.istbeantwortet, fsm.istrichtigbeantwortet " +
                "from fenvizakatalog.fragen f " +
                "join fenvizakatalog.fragenversions fv on (fv.frage_id = f.id) " +
                "join fenvizakatalog.fahrerlaubnisklassenfragen fkfr on (f.id = fkfr.frage_id) " +
                "join ausbildungsklassen a on (a.id = fkfr.fahrerlaubnisklasse_id) " +
                "join fragestatusmenge fsm on (fsm.degenernr = f.nr) " +
                "where fv.version_id = ? " +
                "and fsm.istbeantwortet = 1 " +
                "and fsm.istrichtigbeantwortet = 1" +
                ")";

            List<Kasten> kl = await asyncConn.QueryAsync<Kasten>(sql, Schueler.Instance.VersionId, Schueler.Instance.VersionId);
            if (kl.Count == 0)
            {
                return 0;
            }
            else
            {
                return kl.FirstOrDefault().AnzahlFragen;
            }
        }

        /// <summary>
        /// Counts join rows, not distinct questions: questions of the selected classes whose theme
        /// is linked to the same class and valid in the version. A question in two such themes, or
        /// in two selected classes, is counted once per combination.
        /// </summary>
        public static async Task<int> GetAnzahlFragenInThemen()
        {
            asyncConn = await GetAsyncConnection();

            string sql = "select count(*) as AnzahlFragen from ( " +
                "select degenernr " +
                "from FrageStatusMenge fsm " +
                "join fenvizakatalog.fragen f on (f.Nr = fsm.DegenerNr) " +
                "join fenvizakatalog.FragenVersions v on (v.Frage_ID = f.ID) " +
                "join fenvizakatalog.FahrerlaubnisklassenFragen ff on (ff.Frage_id = f.id) " +
                "join ausbildungsklassen a on (a.id = ff.fahrerlaubnisklasse_id) " +
                "join fenvizakatalog.FahrerlaubnisklassenThemen fk_th on (fk_th.Thema_ID = th_fr.Thema_ID and a.id = fk_th.Fahrerlaubnisklasse_ID) " +
                "join fenvizakatalog.themenFragen th_fr on (th_fr.frage_ID = f.ID) " +
                "join fenvizakatalog.VersionsThemen th_v on (th_v.version_ID = v.Version_ID and th_fr.thema_ID = th_v.Thema_ID) " +
                "where v.Version_ID = ? " +
                ")";

            List<Kasten> kl = await asyncConn.QueryAsync<Kasten>(sql, Schueler.Instance.VersionId);
            if (kl.Count == 0)
            {
                return 0;
            }
            else
            {
                return kl.FirstOrDefault().AnzahlFragen;
            }
        }

        /// <summary>
        /// Same count as GetAnzahlFragenInThemen, limited to questions rated correct.
        /// </summary>
        public static async Task<int> GetAnzahlRichtigeAntwortenInThemen()
        {
            asyncConn = await GetAsyncConnection();

            string sql = "select count(*) as AnzahlFragen from ( " +
                "select degenernr " +
                "from FrageStatusMenge fsm " +
                "join fenvizakatalog.fragen f on (f.Nr = fsm.DegenerNr) " +
                "join fenvizakatalog.FragenVersions v on (v.Frage_ID = f.ID) " +
                "join fenvizakatalog.FahrerlaubnisklassenFragen ff on (ff.Frage_id = f.id) " +
                "join ausbildungsklassen a on (a.id = ff.fahrerlaubnisklasse_id) " +
                "join fenvizakatalog.FahrerlaubnisklassenThemen fk_th on (fk_th.Thema_ID = th_fr.Thema_ID and a.id = fk_th.Fahrerlaubnisklasse_ID) " +
                "join fenvizakatalog.themenFragen th_fr on (th_fr.frage_ID = f.ID) " +
                "join fenvizakatalog.VersionsThemen th_v on (th_v.version_ID = v.Version_ID and th_fr.thema_ID = th_v.Thema_ID) " +
                "where v.Version_ID = ? and fsm.istRichtigBeantwortet = 1 " +
                ")";

            List<Kasten> kl = await asyncConn.QueryAsync<Kasten>(sql, Schueler.Instance.VersionId);
            if (kl.Count == 0)
            {
                return 0;
            }
            else
            {
                return kl.FirstOrDefault().AnzahlFragen;
            }
        }

        /// <summary>
        /// Reads the stored AnzFragen of a cached theme; 0 when the theme is not in the Thema
        /// table.
        /// </summary>
        public static async Task<int> GetAnzahlFragenInThema(int themaId)
        {
            asyncConn = await GetAsyncConnection();

            string sql = "select 0 as Nr, AnzFragen as AnzahlFragen from Thema where ID = ?";

            List<Kasten> kl = await asyncConn.QueryAsync<Kasten>(sql, themaId);
            if (kl.Count == 0)
            {
                return 0;
            }
            else
            {
                return kl.FirstOrDefault().AnzahlFragen;
            }
        }

        /// <summary>
        /// Counts the distinct questions of a theme and version rated correct, where the class must
        /// be linked both to the question and to the theme. Parameters: theme, class, version.
        /// </summary>
        public static async Task<int> GetAnzahlRichtigeAntwortenInThema(int themaId, int klasseId)
        {
            asyncConn = await GetAsyncConnection();

            string sql = "select 0 as Nr, count(*) as AnzahlFragen from" +
                "(select distinct f.*" +
                "   , (select istRichtigBeantwortet from FrageStatusMenge where DegenerNr = f.Nr) as istRichtigBeantwortet" +
                " from fenvizakatalog.fragen f" +
                " join fenvizakatalog.FragenVersions v on (v.Frage_ID = f.ID)" +
                " join fenvizakatalog.ThemenFragen thf on (thf.Frage_ID = f.ID)" +
                " join fenvizakatalog.FahrerlaubnisklassenFragen fahr_fr on (fahr_fr.Frage_ID = f.ID)" +
                " join fenvizakatalog.FahrerlaubnisklassenThemen fahr_th on (fahr_th.Thema_ID = thf.Thema_ID)" +
                " where thf.Thema_ID = ?" +
                " and fahr_fr.Fahrerlaubnisklasse_ID = ?" +
                " and fahr_th.Fahrerlaubnisklasse_ID = fahr_fr.Fahrerlaubnisklasse_ID" +
                " and v.Version_ID = ?" +
                " and v.Version_ID = thf.version_id" +
                " and istRichtigBeantwortet = 1)";

            List<Kasten> kl = await asyncConn.QueryAsync<Kasten>(sql, themaId, klasseId, Schueler.Instance.VersionId);
            if (kl.Count == 0)
            {
                return 0;
            }
            else
            {
                return kl.FirstOrDefault().AnzahlFragen;
            }
        }

        /// <summary>
        /// Like GetAnzahlRichtigeAntwortenInThema, but across every selected class instead of a
        /// single one.
        /// </summary>
        public static async Task<int> GetAnzahlRichtigeAntwortenInFehlerpunktThema(int themaId)
        {
            asyncConn = await GetAsyncConnection();

            string sql = "select 0 as Nr, count(*) as AnzahlFragen from" +
                "(select distinct f.*" +
                "   , (select istRichtigBeantwortet from FrageStatusMenge where DegenerNr = f.Nr) as istRichtigBeantwortet" +
                " from fenvizakatalog.fragen f" +
                " join fenvizakatalog.FragenVersions v on (v.Frage_ID = f.ID)" +
                " join fenvizakatalog.ThemenFragen thf on (thf.Frage_ID = f.ID)" +
                " join fenvizakatalog.FahrerlaubnisklassenFragen fahr_fr on (fahr_fr.Frage_ID = f.ID)" +
                " join fenvizakatalog.FahrerlaubnisklassenThemen fahr_th on (fahr_th.Thema_ID = thf.Thema_ID)" +
                " where thf.Thema_ID = ?" +
                " and fahr_fr.Fahrerlaubnisklasse_ID in (select a.id from ausbildungsklassen a)" +
                " and fahr_th.Fahrerlaubnisklasse_ID = fahr_fr.Fahrerlaubnisklasse_ID" +
                " and v.Version_ID = ?" +
                " and v.Version_ID = thf.version_id" +
                " and istRichtigBeantwortet = 1)";

            List<Kasten> kl = await asyncConn.QueryAsync<Kasten>(sql, themaId, Schueler.Instance.VersionId);
            if (kl.Count == 0)
            {
                return 0;
            }
            else
            {
                return kl.FirstOrDefault().AnzahlFragen;
            }
        }

        /// <summary>
        /// Counts the distinct questions of a theme, class and version rated wrong.
        /// </summary>
        public static async Task<int> GetAnzahlFalscheAntwortenInThema(int themaId, int klasseId)
        {
            asyncConn = await GetAsyncConnection();

            string sql = "select 0 as Nr, count(*) as AnzahlFragen from" +
                "(select distinct f.*" +
                "   , (select istRichtigBeantwortet from FrageStatusMenge where DegenerNr = f.Nr) as istRichtigBeantwortet" +
                " from fenvizakatalog.fragen f" +
                " join fenvizakatalog.FragenVersions v on (v.Frage_ID = f.ID)" +
                " join fenvizakatalog.ThemenFragen thf on (thf.Frage_ID = f.ID)" +
                " join fenvizakatalog.FahrerlaubnisklassenFragen fahr_fr on (fahr_fr.Frage_ID = f.ID)" +
                " join fenvizakatalog.FahrerlaubnisklassenThemen fahr_th on (fahr_th.Thema_ID = thf.Thema_ID)" +
                " where thf.Thema_ID = ?" +
                " and fahr_fr.Fahrerlaubnisklasse_ID = ?" +
                " and fahr_th.Fahrerlaubnisklasse_ID = fahr_fr.Fahrerlaubnisklasse_ID" +
                " and v.Version_ID = ?" +
                " and v.Version_ID = thf.version_id" +
                " and istRichtigBeantwortet = 0)";

            List<Kasten> kl = await asyncConn.QueryAsync<Kasten>(sql, themaId, klasseId, Schueler.Instance.VersionId);
            if (kl.Count == 0)
            {
                return 0;
            }
            else
            {
                return kl.FirstOrDefault().AnzahlFragen;
            }
        }

        /// <summary>
        /// Wrong-answer count across every selected class instead of a single one.
        /// </summary>
        public static async Task<int> GetAnzahlFalscheAntwortenInFehlerpunktThema(int themaId)
        {
            asyncConn = await GetAsyncConnection();

            string sql = "select 0 as Nr, count(*) as AnzahlFragen from" +
                "(select distinct f.*" +
                "   , (select istRichtigBeantwortet from FrageStatusMenge where DegenerNr = f.Nr) as istRichtigBeantwortet" +
                " from fenvizakatalog.fragen f" +
                " join fenvizakatalog.FragenVersions v on (v.Frage_ID = f.ID)" +
                " join fenvizakatalog.ThemenFragen thf on (thf.Frage_ID = f.ID)" +
                " join fenvizakatalog.FahrerlaubnisklassenFragen fahr_fr on (fahr_fr.Frage_ID = f.ID)" +
                " join fenvizakatalog.FahrerlaubnisklassenThemen fahr_th on (fahr_th.Thema_ID = thf.Thema_ID)" +
                " where thf.Thema_ID = ?" +
                " and fahr_fr.Fahrerlaubnisklasse_ID in (select a.id from ausbildungsklassen a)" +
                " and fahr_th.Fahrerlaubnisklasse_ID = fahr_fr.Fahrerlaubnisklasse_ID" +
                " and v.Version_ID = ?" +
                " and v.Version_ID = thf.version_id" +
                " and istRichtigBeantwortet = 0)";

            List<Kasten> kl = await asyncConn.QueryAsync<Kasten>(sql, themaId, Schueler.Instance.VersionId);
            if (kl.Count == 0)
            {
                return 0;
            }
            else
            {
                return kl.FirstOrDefault().AnzahlFragen;
            }
        }

        /// <summary>
        /// Counts the questions of a theme and class that are answered but were last answered
        /// before now minus Vergessenskurve days. Parameters: theme, class, version, cutoff ticks.
        /// </summary>
        public static async Task<int> GetAnzahlVergesseneFragenInThema(int themaId, int klasseId)
        {
            asyncConn = await GetAsyncConnection();

            string sql = "select 0 as Nr, count(*) as AnzahlFragen from" +
                " (select distinct f.*" +
                "       , (select istBeantwortet from FrageStatusMenge where DegenerNr = f.Nr) as istBeantwortet" +
                "       , (select LetzteAntwortAm from FrageStatusMenge where DegenerNr = f.Nr) as LastAnswerDate" +
                " from fenvizakatalog.fragen f" +
                " join fenvizakatalog.FragenVersions v on (v.Frage_ID = f.ID)" +
                " join fenvizakatalog.ThemenFragen thf on (thf.Frage_ID = f.ID)" +
                " join fenvizakatalog.FahrerlaubnisklassenFragen fahr_fr on (fahr_fr.Frage_ID = f.ID)" +
                " join fenvizakatalog.FahrerlaubnisklassenThemen fahr_th on (fahr_th.Thema_ID = thf.Thema_ID)" +
                " where thf.Thema_ID = ?" +
                " and fahr_fr.Fahrerlaubnisklasse_ID = ?" +
                " and fahr_th.Fahrerlaubnisklasse_ID = fahr_fr.Fahrerlaubnisklasse_ID" +
                " and v.Version_ID = ?" +
                " and v.Version_ID = thf.version_id" +
                " and istBeantwortet = 1" +
                " and LastAnswerDate < ?" +
                " )";

            List<Kasten> kl = await asyncConn.QueryAsync<Kasten>(sql, themaId, klasseId, Schueler.Instance.VersionId, DateTime.Now.AddDays(-1 * Schueler.Instance.Vergessenskurve).Ticks);
            if (kl.Count == 0)
            {
                return 0;
            }
            else
            {
                return kl.FirstOrDefault().AnzahlFragen;
            }
        }

        /// <summary>
        /// Forgotten-question count across every selected class; parameters: theme, version, cutoff
        /// ticks.
        /// </summary>
        public static async Task<int> GetAnzahlVergesseneFragenInFehlerpunktThema(int themaId)
        {
            asyncConn = await GetAsyncConnection();

            string sql = "select 0 as Nr, count(*) as AnzahlFragen from" +
                " (select distinct f.*" +
                "       , (select istBeantwortet from FrageStatusMenge where DegenerNr = f.Nr) as istBeantwortet" +
                "       , (select LetzteAntwortAm from FrageStatusMenge where DegenerNr = f.Nr) as LastAnswerDate" +
                " from fenvizakatalog.fragen f" +
                " join fenvizakatalog.FragenVersions v on (v.Frage_ID = f.ID)" +
                " join fenvizakatalog.ThemenFragen thf on (thf.Frage_ID = f.ID)" +
                " join fenvizakatalog.FahrerlaubnisklassenFragen fahr_fr on (fahr_fr.Frage_ID = f.ID)" +
                " join fenvizakatalog.FahrerlaubnisklassenThemen fahr_th on (fahr_th.Thema_ID = thf.Thema_ID)" +
                " where thf.Thema_ID = ?" +
                " and fahr_fr.Fahrerlaubnisklasse_ID in (select a.id from ausbildungsklassen a)" +
                " and fahr_th.Fahrerlaubnisklasse_ID = fahr_fr.Fahrerlaubnisklasse_ID" +
                " and v.Version_ID = ?" +
                " and v.Version_ID = thf.version_id" +
                " and istBeantwortet = 1" +
                " and LastAnswerDate < ?" +
                " )";

            List<Kasten> kl = await asyncConn.QueryAsync<Kasten>(sql, themaId, Schueler.Instance.VersionId, DateTime.Now.AddDays(-1 * Schueler.Instance.Vergessenskurve).Ticks);
            if (kl.Count == 0)
            {
                return 0;
            }
            else
            {
                return kl.FirstOrDefault().AnzahlFragen;
            }
        }

        /// <summary>
        /// Counts passed class results among the ten newest rows of simulations joined with their
        /// classes. The limit applies to those joined rows, not to simulations. Example: four
        /// simulations with three classes each give twelve rows, of which the ten newest are kept
        /// and their passed entries counted.
        /// </summary>
        public static async Task<int> GetAnzahlBestandeneSimulationen()
        {
            asyncConn = await GetAsyncConnection();

            string sql = "select 0 as NR, count(*) as AnzahlFragen from ( " +
                "select p.id, p.datum " +
                ", z.klasse, z.bestanden " +
                "from pruefungsimulations p " +
                "join zuord_pruefung_klasse z on (z.Pruefung_ID = p.ID) " +
                " order by p.datum desc limit 10" +
                ")" +
                "where bestanden = 1";

            List<Kasten> kl = await asyncConn.QueryAsync<Kasten>(sql);
            if (kl.Count == 0)
            {
                return 0;
            }
            else
            {
                return kl.FirstOrDefault().AnzahlFragen;
            }
        }

        /// <summary>
        /// Returns the ten newest simulations whose VersionID lies between the catalog's lowest and
        /// highest VersionsNr, one row each; simulations without class rows drop out through the
        /// inner join. Klasse is the comma-joined list of class names and Bestanden is the minimum,
        /// so a simulation is passed only when all its classes passed. Example: B passed and A
        /// failed give a list of both names and Bestanden 0.
        /// </summary>
        public static async Task<List<Pruefungsimulations>> GetSimulationenAsync()
        {
            asyncConn = await GetAsyncConnection();

            int minversion = await GetMinVersion();
            int maxversion = await GetMaxVersion();


            string sql = "select s.Id, group_concat(z.Klasse) as Klasse, s.Datum, min(z.Bestanden) as Bestanden, s.Antworten, s.Vorpruefung, s.VersionID " +
                "from pruefungsimulations s " +
                "join Zuord_Pruefung_klasse z on (z.Pruefung_id = s.ID) " +
                "where s.VersionID between ? and ? " +
                " group by s.Id " +
                " order by datum desc limit 10";

            return await asyncConn.QueryAsync<Pruefungsimulations>(sql, minversion, maxversion);
        }

        /// <summary>
        /// Synchronous lookup of the book references of one question by catalog ID.
        /// </summary>
        public static List<Verweis> GetVerweise(int frage_Id)
        {
            conn = GetConnection();
            string sqlString;

            sqlString = "select Buch, Seite, ESeite from fenvizakatalog.Verweise where Frage_ID = ?";

            return conn.Query<Verweis>(sqlString, frage_Id);
        }

        /// <summary>
        /// Async lookup of the same references.
        /// </summary>
        public static async Task<List<Verweis>> GetVerweiseAsync(int frage_Id)
        {
            asyncConn = await GetAsyncConnection();

            string sqlString;

            sqlString = "select Buch, Seite, ESeite from fenvizakatalog.Verweise where Frage_ID = ?";

            return await asyncConn.QueryAsync<Verweis>(sqlString, frage_Id);
        }

        /// <summary>
        /// Sets the mark and stamps MarkiertChangedDatum with now; GetMarkierteFragenForSync picks
        /// up stamped rows until UpdateMarkierteFragen clears the stamp. sqlite-net binds the bool
        /// as 1 or 0.
        /// </summary>
        public static async Task FrageMarkierenAsync(int frageNr, bool IstMarkiert)
        {
            asyncConn = await GetAsyncConnection();

            string sql = "update FrageStatusMenge set istMarkiert = ?, MarkiertChangedDatum = ? where DegenerNr = ?";

            await asyncConn.ExecuteAsync(sql, IstMarkiert, DateTime.Now, frageNr);
        }

        /// <summary>
        /// Synchronous version that commits on the same connection right after the update.
        /// </summary>
        public static void FrageMarkieren(int frageNr, bool IstMarkiert)
        {

            conn = GetConnection();
            string sql = "update FrageStatusMenge set istMarkiert = ?, MarkiertChangedDatum = ?  where DegenerNr = ?";

            conn.Execute(sql, IstMarkiert, DateTime.Now, frageNr);
            conn.Commit();
        }


        /// <summary>
        /// Returns the answers not yet sent, oldest first, with rowid selected next to the columns.
        /// </summary>
        public static async Task<List<Antworten>> GetAllAntwortenForSync()
        {
            asyncConn = await GetAsyncConnection();

            string sql = "select rowid, *" +
                " from Antworten where AufServer = 0 " +
                " order by Datum ";

            return await asyncConn.QueryAsync<Antworten>(sql);
        }

        /// <summary>
        /// Marks the given answers as sent and writes them back by primary key; the objects passed
        /// in are changed as well.
        /// </summary>
        public static async Task UpdateSyncedAntworten(List<Antworten> antworten)
        {

            asyncConn = await GetAsyncConnection();
            foreach (var a in antworten)
            {
                a.AufServer = 1;
            }

            await asyncConn.UpdateAllAsync(antworten);
        }

        /// <summary>
        /// Overwrites the local learning status with the server's values. All status rows are
        /// loaded once and each server entry is matched by parsing its FrageNr as an integer;
        /// entries without a local row are ignored. Box, mark and last answer date come from the
        /// server, and the mark change stamp is cleared so the mark is not sent back.
        /// </summary>
        public static async Task UpdateFrageStatusMengeFromSync(List<BasisFrageStatus> bfs)
        {
            asyncConn = await GetAsyncConnection();
            List<FrageStatusMenge> fl = await asyncConn.QueryAsync<FrageStatusMenge>("select KastenNr, DegenerNr, istBeantwortet, istRichtigBeantwortet, 0 as istMarkiert from FrageStatusMenge");

            foreach (var a in bfs)
            {
                // The lambda parses a.FrageNr once per row it compares, and a non-numeric FrageNr
                // throws.
                FrageStatusMenge fmenge = fl.Find(k => k.DegenerNr == int.Parse(a.FrageNr));
                if (fmenge != null)
                {
                    fmenge.istBeantwortet = a.IstBeantwortet;
                    // A server entry marked unanswered clears the correctness value instead of
                    // copying IstRichtig.
                    if (fmenge.istBeantwortet == 0)
                    {
                        fmenge.istRichtigBeantwortet = null;
                    }
                    else
                    {
                        fmenge.istRichtigBeantwortet = a.IstRichtig;
                    }

                    fmenge.KastenNr = a.KastenNr;
                    fmenge.istMarkiert = a.IstMarkiert ? 1 : 0;
                    fmenge.MarkiertChangedDatum = null;
                    fmenge.LetzteAntwortAm = a.LetzteAntwortAm;
                }
            }

            await asyncConn.UpdateAllAsync(fl);
        }

        /// <summary>
        /// Returns the simulations not yet sent, oldest first.
        /// </summary>
        public static async Task<List<Pruefungsimulations>> GetAllPruefungenForSync()
        {
            asyncConn = await GetAsyncConnection();

            string sql = "select p.* from Pruefungsimulations p where p.AufServer = 0 " +
                " order by p.Datum";

            return await asyncConn.QueryAsync<Pruefungsimulations>(sql);
        }

        /// <summary>
        /// Marks as sent each local simulation whose id equals a BasisPruefung.ID, one update per
        /// entry.
        /// </summary>
        public static async Task UpdateSyncedPruefungen(List<BasisPruefung> pruefungen)
        {
            asyncConn = await GetAsyncConnection();

            foreach (var pr in pruefungen)
            {
                await asyncConn.ExecuteAsync("update Pruefungsimulations set AufServer = 1 where id = ?", pr.ID);
            }

        }

        /// <summary>
        /// Deletes every simulation already sent: its class links first, then the simulation row
        /// itself; its Antworten rows stay.
        /// </summary>
        public static async Task DeleteSyncedPruefungen()
        {
            asyncConn = await GetAsyncConnection();

            List<Pruefungsimulations> ps = await asyncConn.QueryAsync<Pruefungsimulations>("select * from Pruefungsimulations where AufServer = 1");

            for (int i = 0; i < ps.Count; i++)
            {
                await asyncConn.ExecuteAsync("delete from Zuord_Pruefung_Klasse where Pruefung_ID = ?", ps[i].ID);
                await asyncConn.DeleteAsync(ps[i]);
            }

        }

        /// <summary>
        /// Stores simulations received from the server as already sent, together with their class
        /// results; a missing version or Vorpruefung becomes 0. After each insert the student's
        /// LastSyncedIDPruefung and LastSyncedDate are set and saved, so after the loop they hold
        /// the values of the last entry processed.
        /// </summary>
        public static async Task InsertLastTenPruefungenFromSync(List<BasisPruefung> pruefungen)
        {
            asyncConn = await GetAsyncConnection();

            foreach (var pr in pruefungen)
            {
                Pruefungsimulations simulation = new Pruefungsimulations();
                simulation.Datum = pr.Datum;
                simulation.Bestanden = pr.Bestanden;
                simulation.SchuelerPruefungsimulation_Pruefungsimulation_ID = Schueler.Instance.ID;
                simulation.AufServer = 1;
                simulation.Antworten = pr.AntwortenString;
                if (pr.VersionId != null)
                {
                    simulation.VersionID = pr.VersionId.Value;
                }
                else
                {
                    simulation.VersionID = 0;
                }
                if (pr.Vorpruefung != null)
                {
                    simulation.Vorpruefung = pr.Vorpruefung.Value;
                }
                else
                {
                    simulation.Vorpruefung = 0;
                }
                await asyncConn.InsertAsync(simulation);


                foreach (var k in pr.Klassen)
                {
                    // Uses the ID the insert above assigned, so the class rows point at the new
                    // local simulation.
                    await asyncConn.ExecuteAsync("insert into Zuord_Pruefung_Klasse(Pruefung_ID, KLasse, Bestanden) values (?,?,?)",
                        simulation.ID, k.Klasse, k.Bestanden);
                }

                Schueler.Instance.LastSyncedIDPruefung = pr.ID;
                Schueler.Instance.LastSyncedDate = DateTime.Now;
                await asyncConn.UpdateAsync(Schueler.Instance);
            }
        }

        /// <summary>
        /// Returns the class names and pass flags stored for one simulation.
        /// </summary>
        public static async Task<List<BasisKlasse>> GetKlassenFuerPruefungsimulation(long pruefungID)
        {
            asyncConn = await GetAsyncConnection();

            return await asyncConn.QueryAsync<BasisKlasse>(
                "select p.Klasse, p.Bestanden from zuord_pruefung_klasse p where p.pruefung_id = ?", pruefungID);
        }

        /// <summary>
        /// Overload for a ready-made Antworten row: inserts it, then applies the same box rules as
        /// the other InsertAntwort to the question's status row inside a continuation of the
        /// lookup. The box logic exists twice, so any change must be made in both places.
        /// </summary>
        public static async Task InsertAntwort(Frage frage, Antworten antworten)
        {
            asyncConn = await GetAsyncConnection();

            await asyncConn.InsertAsync(antworten);


            await asyncConn.Table<FrageStatusMenge>().Where(v => v.DegenerNr == frage.Nr).FirstOrDefaultAsync().ContinueWith(async (t) =>
            {
                // t.Result is the question's status row, or null when frage.Nr has none.
                FrageStatusMenge f = t.Result;
                f.istBeantwortet = 1;
                f.LetzteAntwortAm = DateTime.Now;
                if (frage.IstRichtig == 1)
                {
                    f.istRichtigBeantwortet = 1;
                    switch (frage.GewFehler)
                    {
                        case 2:
                        case 3:
                            f.KastenNr = f.KastenNr + 2;
                            break;
                        case 4:
                            if (f.KastenNr == 1)
                            {
                                f.KastenNr = f.KastenNr + 2;
                            }
                            else
                            {
                                f.KastenNr = f.KastenNr + 1;
                            }
                            break;
                        case 5:
                            f.KastenNr = f.KastenNr + 1;
                            break;
                    }
                }
                else
                {
                    f.istRichtigBeantwortet = 0;
                    switch (frage.GewFehler)
                    {
                        case 2:
                        case 3:
                            f.KastenNr = f.KastenNr - 2;
                            break;
                        case 4:
                            if (f.KastenNr == 3)
                            {
                                f.KastenNr = f.KastenNr - 2;
                            }
                            else
                            {
                                f.KastenNr = f.KastenNr - 1;
                            }
                            break;
                        case 5:
                            f.KastenNr = f.KastenNr - 1;
                            break;
                    }
                }

                // Keeps the box between 1 and 5, as in the other overload.
                if (f.KastenNr > 5)
                    f.KastenNr = 5;

                if (f.KastenNr < 1)
                    f.KastenNr = 1;

                frage.KastenNr = f.KastenNr;

                await asyncConn.UpdateAsync(f);
            });
        }

        /// <summary>
        /// Returns the file entries of one content type.
        /// </summary>
        public static async Task<List<Datei>> GetFileList(string contenttyp)
        {
            asyncConn = await GetAsyncConnection();

            string sql = "select * from Datei where ContentTyp = ?";

            return await asyncConn.QueryAsync<Datei>(sql, contenttyp);
        }

        /// <summary>
        /// Looks up the stored file entry with the same Name, Version and Typ; null when there is
        /// none.
        /// </summary>
        public static async Task<Datei> GetExistingFile(Datei datei)
        {
            asyncConn = await GetAsyncConnection();

            string sql = "select distinct * from Datei where name = ? and version = ? and typ = ?";


            List<Datei> l = await asyncConn.QueryAsync<Datei>(sql, datei.Name, datei.Version, datei.Typ);

            return l.FirstOrDefault();
        }

        /// <summary>
        /// Reports whether an entry with the same Name, Version and Typ is stored.
        /// </summary>
        public static async Task<bool> FileExistsInDB(Datei datei)
        {
            asyncConn = await GetAsyncConnection();

            string sql = "select distinct * from Datei where name = ? and version = ? and typ = ?";


            List<Datei> l = await asyncConn.QueryAsync<Datei>(sql, datei.Name, datei.Version, datei.Typ);

            if (l.Count == 0)
                return false;

            return true;
        }

        /// <summary>
        /// Files marked for download, sorted by content type, type and version, with basic-material
        /// entries first among equal keys.
        /// </summary>
        public static async Task<List<Datei>> GetFilesToDownload()
        {
            asyncConn = await GetAsyncConnection();

            string sql = "select distinct * from datei where status = ? order by ContentTyp, Typ, Version, Version asc, Grundstoff desc";

            return await asyncConn.QueryAsync<Datei>(sql, "markedForDownload");
        }

        /// <summary>
        /// Downloaded files still waiting to be unpacked, in the same order.
        /// </summary>
        public static async Task<List<Datei>> GetFilesToUnzip()
        {
            asyncConn = await GetAsyncConnection();

            string sql = "select distinct * from datei where status = ? order by ContentTyp, Typ, Version, Version asc, Grundstoff desc";

            return await asyncConn.QueryAsync<Datei>(sql, "downloaded");
        }

        public static async Task RemoveFilesFromDB()
        {
            // alle dateien, die noch nicht heruntergeladen wurden!!!

            asyncConn = await GetAsyncConnection();

            // Entries in any other status, downloaded ones for example, stay in the table.
            string sql = "delete from Datei where Status = 'new' or Status ='markedForDownload'";

            await asyncConn.ExecuteAsync(sql);
        }

        /// <summary>
        /// Returns the Major entries of one content type ordered by version; the filter uses only
        /// contenttyp.
        /// </summary>
        public static async Task<List<Datei>> GetMajorFiles(string klasse, string contenttyp)
        {
            asyncConn = await GetAsyncConnection();

            string sql = "select distinct * from datei where ContentTyp = ? and Typ = 'Major' order by version";

            return await asyncConn.QueryAsync<Datei>(sql, contenttyp);
        }

        /// <summary>
        /// Returns the highest version string among the Major entries of a content type and basic
        /// flag, and for extra material also of the class; "0" when there is none. grundstoff is
        /// bound as 1 or 0.
        /// </summary>
        public static async Task<string> GetHighestMajorVersionToDownload(string klasse, string contenttyp, bool grundstoff)
        {
            asyncConn = await GetAsyncConnection();

            List<Datei> files;

            List<object> parameter = new List<object>();
            parameter.Add(contenttyp);
            parameter.Add(grundstoff);

            string sql = "select distinct * from datei where Typ = 'Major' and ContentTyp = ? and grundstoff = ? ";

            if (!grundstoff)
            {
                sql += " and Klasse = ? ";
                parameter.Add(klasse);
            }

            sql += " order by version desc ";

            files = await asyncConn.QueryAsync<Datei>(sql, parameter.ToArray());

            if (files.Count > 0)
                return files.FirstOrDefault().Version;
            
            return "0";
        }

        /// <summary>
        /// Returns the Major entries of one exact version. For Videos the basic flag is not
        /// filtered and the class only when it is Mofa, so any other class gets the videos of every
        /// class in that version. Other content types filter by the basic flag and, for extra
        /// material, by class.
        /// </summary>
        public static async Task<List<Datei>> GetHighestMajorsToDownload(string klasse, string contenttyp, bool grundstoff, string version)
        {
            asyncConn = await GetAsyncConnection();

            List<object> parameter = new List<object>();
            parameter.Add(contenttyp);

            string sql = "select distinct * from datei where Typ = 'Major' and ContentTyp = ? ";

            if (contenttyp.Equals("Videos")) // für Videos einfach die Mofafarbe einfach schonmal zum download mitschnappen, damit die nicht ausgewählt und früher angehakt werden können
            {
                if (klasse.Equals("Mofa"))
                {
                    sql += " and Klasse = ? ";
                    parameter.Add(klasse);
                }
            }
            else
            {
                sql += " and grundstoff = ?";
                parameter.Add(grundstoff);

                if (!grundstoff)
                {
                    sql += " and Klasse = ? ";
                    parameter.Add(klasse);
                }
            }

            sql += " and version = ? order by version desc ";
            parameter.Add(version);

            return await asyncConn.QueryAsync<Datei>(sql, parameter.ToArray());
        }

        /// <summary>
        /// Returns the Update entries of a content type and basic flag whose Version is greater
        /// than the bound version value, in ascending order.
        /// </summary>
        public static async Task<List<Datei>> GetUpdates(string klasse, string contenttyp, string version, bool grundstoff)
        {
            asyncConn = await GetAsyncConnection();

            string sql = "select distinct * from datei where ContentTyp = ?  and Version > ? and Typ = 'Update' and grundstoff = ? order by version ";

            return await asyncConn.QueryAsync<Datei>(sql, contenttyp, version, grundstoff);
        }

        /// <summary>
        /// Newest Major entry of the content type, basic flag and class whose status is no longer
        /// new, or null.
        /// </summary>
        public static async Task<Datei> GetHighestDownloadedMajor(string klasse, string contenttyp, bool grundstoff)
        {
            asyncConn = await GetAsyncConnection();

            string sql = "select distinct * from datei where ContentTyp = ?  and Typ = 'Major' and Status != 'new' and grundstoff = ? and Klasse = ? order by version desc";

            List<Datei> files = await asyncConn.QueryAsync<Datei>(sql, contenttyp, grundstoff, klasse);

            return files.FirstOrDefault();
        }

        /// <summary>
        /// UpdateAsync returns 0 when no row has this key, and the entry is then inserted.
        /// </summary>
        public static async Task InsertOrUpdateDatei(Datei datei)
        {
            asyncConn = await GetAsyncConnection();

            if (await asyncConn.UpdateAsync(datei) == 0)
            {
                await asyncConn.InsertAsync(datei);
            }
        }

        /// <summary>
        /// OR REPLACE turns the batch into an upsert by key.
        /// </summary>
        public static async Task InsertOrUpdateDateien(List<Datei> dateien)
        {
            asyncConn = await GetAsyncConnection();

            await asyncConn.InsertAllAsync(dateien, "OR REPLACE");
        }

        /// <summary>
        /// Deletes each given entry by its primary key, one call per file.
        /// </summary>
        public static async Task RemoveFilesFromDB(List<Datei> filesToDelete)
        {
            asyncConn = await GetAsyncConnection();

            foreach (Datei datei in filesToDelete)
            {
                await asyncConn.DeleteAsync(datei);
            }
        }

        /// <summary>
        /// Number of selected classes, 0 when none are selected.
        /// </summary>
        public static async Task<int> GetAnzSelectedClassesAsync()
        {
            asyncConn = await GetAsyncConnection();

            string sql = "select 0 as NR, count(id) as AnzahlFragen from Ausbildungsklassen";

            List<Kasten> kl = await asyncConn.QueryAsync<Kasten>(sql);
            if (kl.Count == 0)
            {
                return 0;
            }
            else
            {
                return kl.FirstOrDefault().AnzahlFragen;
            }
        }

        /// <summary>
        /// Number of simulations not yet sent.
        /// </summary>
        public static async Task<int> GetAnzahlUnsyncedPruefungsimulationen()
        {
            asyncConn = await GetAsyncConnection();

            string sql = "select 0 as Nr, count(*) as AnzahlFragen from Pruefungsimulations where AufServer = 0";

            List<Kasten> kl = await asyncConn.QueryAsync<Kasten>(sql);
            if (kl.Count == 0)
            {
                return 0;
            }
            else
            {
                return kl.FirstOrDefault().AnzahlFragen;
            }
        }

        /// <summary>
        /// Counts only unsent practice answers; answers that belong to a simulation are excluded.
        /// </summary>
        public static async Task<int> GetAnzahlUnsyncedAntworten()
        {
            asyncConn = await GetAsyncConnection();

            string sql = "select 0 as Nr, count(*) as AnzahlFragen from Antworten where Pruefungsimulations_ID is null and AufServer = 0";
            List<Kasten> kl = await asyncConn.QueryAsync<Kasten>(sql);
            if (kl.Count == 0)
            {
                return 0;
            }
            else
            {
                return kl.FirstOrDefault().AnzahlFragen;
            }
        }

        /// <summary>
        /// Number of sheet results not yet sent.
        /// </summary>
        public static async Task<int> GetAnzahlUnsyncedBogen()
        {
            asyncConn = await GetAsyncConnection();

            string sql = "select 0 as Nr, count(*) as AnzahlFragen from BogenStatus where AufServer = 0";
            List<Kasten> kl = await asyncConn.QueryAsync<Kasten>(sql);
            if (kl.Count == 0)
            {
                return 0;
            }
            else
            {
                return kl.FirstOrDefault().AnzahlFragen;
            }
        }

        /// <summary>
        /// Status rows whose mark changed locally and is not yet sent; any set stamp passes the
        /// test &gt; 0, while NULL fails it.
        /// </summary>
        public static async Task<List<FrageStatusMenge>> GetMarkierteFragenForSync()
        {
            asyncConn = await GetAsyncConnection();

            string sql = "select DegenerNr, istMarkiert, markiertchangeddatum " +
                "from fragestatusmenge " +
                "where markiertchangeddatum > 0";


            return await asyncConn.QueryAsync<FrageStatusMenge>(sql);
        }

        /// <summary>
        /// Applies the server's marks: each matched status row takes the server flag and loses its
        /// change stamp so it is not sent back, then all loaded rows are written back in one call.
        /// </summary>
        public static async Task UpdateMarkierteFragen(List<MarkierteFrage> mfl)
        {
            asyncConn = await GetAsyncConnection();
            List<FrageStatusMenge> fl = await asyncConn.QueryAsync<FrageStatusMenge>("select KastenNr, DegenerNr, istBeantwortet, istRichtigBeantwortet, istMarkiert, MarkiertChangedDatum from FrageStatusMenge");

            foreach (var m in mfl)
            {
                FrageStatusMenge fmenge = fl.Find(k => k.DegenerNr == m.FrageNr);
                if (fmenge != null)
                {
                    fmenge.istMarkiert = m.IstMarkiert ? 1 : 0;
                    fmenge.MarkiertChangedDatum = null;

                }
            }

            await asyncConn.UpdateAllAsync(fl);
        }

        /// <summary>
        /// Returns the questions of one practice sheet by number, version, class and acquisition
        /// flag, each with its answer objects created. The unqualified table names are resolved
        /// through SQLite's schema search.
        /// </summary>
        public static async Task<List<Frage>> GetFragenForBogen(int bogenNr, int VersionID, int klasseId, int ersterwerb)
        {
            asyncConn = await GetAsyncConnection();

            string sql = "select f.Nr, f.Mutterfrage, f.GewFehler, f.Grundstoff " +
                "from fragen f " +
                "join bogenfragen bf on (f.nr = bf.frage_nr) " +
                "join bogen b on (b.id = bf.bogen_id) " +
                "where b.nummer = ? " +
                "and b.version_id = ? " +
                "and b.Fahrerlaubnisklasse_ID = ? " +
                "and b.Ersterwerb = ? ";

            List<Frage> lf = await asyncConn.QueryAsync<Frage>(sql, bogenNr, VersionID, klasseId, ersterwerb);

            foreach (Frage f in lf)
            {
                f.CreateAntworten();
            }



            return lf;
        }

        /// <summary>
        /// Lists every sheet of a class in the current version and in the student's acquisition
        /// mode, with Status and Datum from the local result when there is one and NULL otherwise.
        /// The join also matches ersterwerb, so a result stored for the other mode does not show.
        /// </summary>
        public static async Task<List<BogenStatus>> GetBogenStatusForKlasseId(int klasseId)
        {
            asyncConn = await GetAsyncConnection();

            string sql = "select bs.Status, b.Nummer, b.id as Bogen_ID, b.Version_ID, b.Fahrerlaubnisklasse_ID, b.Ersterwerb, bs.Datum " +
                " from fenvizakatalog.bogen b " +
                " left join bogenstatus bs on (b.id = bs.bogen_id and b.ersterwerb = bs.ersterwerb) " +
                " where b.Version_ID = ? " +
                " and b.Fahrerlaubnisklasse_ID = ? " +
                " and b.Ersterwerb = ? " +
                " order by b.Nummer";

            return await asyncConn.QueryAsync<BogenStatus>(sql, Schueler.Instance.VersionId, klasseId, (Schueler.Instance.Modus == SchuelerModus.ERWERB_EV) ? 1 : 0);
        }

        /// <summary>
        /// Returns the sheet with this number for the class, acquisition flag and current version,
        /// together with its local result columns; null when the catalog has no such sheet. A sheet
        /// without a result comes back with NULL result columns, which SpeicherBogen then fills.
        /// </summary>
        public static async Task<BogenStatus> GetBogenStatusForNummer(int nr, int klasseId, int ersterwerb)
        {
            asyncConn = await GetAsyncConnection();

            string sql = "select bs.ID, bs.Status, b.Nummer, b.id as Bogen_ID, b.Version_ID, bs.Antworten, bs.Fahrerlaubnisklasse_ID, b.Ersterwerb, bs.Datum " +
                " from fenvizakatalog.bogen b " +
                " left join bogenstatus bs on (b.id = bs.bogen_id and b.ersterwerb = bs.ersterwerb) " +
                " where b.Version_ID = ? " +
                " and b.Fahrerlaubnisklasse_ID = ? " +
                " and b.Nummer = ? " +
                " and b.Ersterwerb = ? ";
            List<BogenStatus> lbs = await asyncConn.QueryAsync<BogenStatus>
                (sql, Schueler.Instance.VersionId, klasseId, nr, ersterwerb);

            return lbs.FirstOrDefault();
        }

        /// <summary>
        /// Returns the sheet results not yet sent, oldest first.
        /// </summary>
        public static async Task<List<BogenStatus>> GetAllBogenForSync()
        {
            asyncConn = await GetAsyncConnection();

            string sql = "select p.* from BogenStatus p where p.AufServer = 0 " +
                " order by p.Datum";

            return await asyncConn.QueryAsync<BogenStatus>(sql);
        }

        /// <summary>
        /// Marks results as sent, matched on sheet number, version, class and acquisition flag of
        /// each server entry.
        /// </summary>
        public static async Task UpdateSyncedBogen(List<BasisBogenPruefung> bogen)
        {
            asyncConn = await GetAsyncConnection();

            foreach (var p in bogen)
            {
                await asyncConn.ExecuteAsync("update BogenStatus set AufServer = 1 where Nummer = ? and Version_ID =? and Fahrerlaubnisklasse_ID = ? and Ersterwerb = ?",
                    p.BogenNr, p.VersionId, p.KlasseId, p.Ersterwerb);
            }
        }

        /// <summary>
        /// Builds virtual themes by error weight from the basic-material questions of all selected
        /// classes. A fixed three-row table maps weights 2, 3 and 5 to the themes numbered 1 to 3;
        /// weight 4 is folded into 3 first, and any other weight matches no row and drops out. The
        /// counters are SUMs of CASE values that are 1 or NULL, so a theme with nothing to count
        /// gets NULL, not 0. This variant uses a fixed Farbe value instead of the class colour.
        /// </summary>
        public static async Task<List<Thema>> GetGrundstoffFehlerpunktThemenAsync()
        {
            asyncConn = await GetAsyncConnection();

            string sql = @"select Nummer as Sortierung, Bezeichnung, count(t.id) as AnzFragen  
	  , sum(istUnbeantwortet) as AnzUnbeantwortete  
	  , sum(istRichtigBeantwortet) as AnzKorrekteAntworten  
	  , sum(istFalschBeantwortet) as AnzFalscheAntworten  
	  , sum(istVergessen) as AnzVergessene  
	  , 1 as IstGrundstoff  
	  , Fahrerlaubnisklasse_ID 
	  , '255, 0, 96, 171' as Farbe 
	  , 1 as IstFehlerpunktThema
	  from (  
	  select distinct fpt.Nummer, f.id, f.nr, f.gewfehler 
	    , case f.gewfehler 
	        when 4 then 3 
	        else f.gewfehler 
	      end as test 
	    , fpt.Bezeichnung 
	    , fpt.gew 
	    , fahr_fr.Fahrerlaubnisklasse_ID 
	    , fsm.istBeantwortet 
	    , case fsm.IstBeantwortet 
	        when 0 then 1 
	        end as istUnbeantwortet 
	    , fsm.IstRichtigBeantwortet 
	    , case fsm.IstRichtigBeantwortet 
	        when 0 then 1 
	      end as IstFalschBeantwortet 
	    , case 
	        when fsm.LetzteAntwortAm < ? 
	        then 1 
	      end as istVergessen 
	  from fenvizakatalog.fragen f 
	  join fenvizakatalog.FragenVersions fv on (fv.Frage_ID = f.ID) 
	  join fenvizakatalog.FahrerlaubnisklassenFragen fahr_fr on (fahr_fr.Frage_ID = f.ID) 
	  join ausbildungsklassen ak on (ak.id = fahr_fr.Fahrerlaubnisklasse_ID) 
	  join fragestatusmenge fsm on (fsm.DegenerNr = f.nr) 
	  join ( 
	    select 1 as Nummer, '2 Fehlerpunkte' as Bezeichnung, 2 as gew 
	    union  
	    select 2 as Nummer, '3 oder 4 Fehlerpunkte' as Bezeichnung, 3 as gew 
	    union 
	    select 3 as Nummer, '5 Fehlerpunkte' as Bezeichnung, 5 as gew 
	  ) fpt on (fpt.gew = test) 
	  where fv.Version_Id = ? 
	  and f.grundstoff = 1 
	) t 
	join fenvizakatalog.Fahrerlaubnisklasse fk on(fk.ID = Fahrerlaubnisklasse_ID) 
	group by Bezeichnung, gew ";

            // Parameters: the cutoff ticks for istVergessen, then the version. Example: GewFehler
            // 4 gives test 3 and lands in theme 2. The inner distinct includes the class ID, so a
            // question in two selected classes is counted twice. istVergessen ignores
            // istBeantwortet, and a NULL LetzteAntwortAm never counts.
            return await asyncConn.QueryAsync<Thema>(sql, DateTime.Now.AddDays(-1 * Schueler.Instance.Vergessenskurve).Ticks, Schueler.Instance.VersionId);
        }

        /// <summary>
        /// Same virtual basic themes, limited to one class that must also be selected, and coloured
        /// with that class's Farbe.
        /// </summary>
        public static async Task<List<Thema>> GetGrundstoffFehlerpunktThemenForKlasseAsync(int klasseid)
        {
            asyncConn = await GetAsyncConnection();

            string sql = @"select Nummer as Sortierung, Bezeichnung, count(t.id) as AnzFragen  
	  , sum(istUnbeantwortet) as AnzUnbeantwortete  
	  , sum(istRichtigBeantwortet) as AnzKorrekteAntworten  
	  , sum(istFalschBeantwortet) as AnzFalscheAntworten  
	  , sum(istVergessen) as AnzVergessene  
	  , 1 as IstGrundstoff  
	  , Fahrerlaubnisklasse_ID 
	  , Farbe 
	  , 1 as IstFehlerpunktThema
	  from (  
	  select distinct fpt.Nummer, f.id, f.nr, f.gewfehler 
		    , case f.gewfehler 
		        when 4 then 3 
		        else f.gewfehler 
		      end as test 
		    , fpt.Bezeichnung 
		    , fpt.gew 
		    , fahr_fr.Fahrerlaubnisklasse_ID 
		    , fsm.istBeantwortet 
		    , case fsm.IstBeantwortet 
		        when 0 then 1 
		        end as istUnbeantwortet 
		    , fsm.IstRichtigBeantwortet 
		    , case fsm.IstRichtigBeantwortet 
		        when 0 then 1 
		      end as IstFalschBeantwortet 
		    , case 
		        when fsm.LetzteAntwortAm < ? 
		        then 1 
		      end as istVergessen 
		  from fenvizakatalog.fragen f 
	  join fenvizakatalog.FragenVersions fv on (fv.Frage_ID = f.ID) 
	  join fenvizakatalog.FahrerlaubnisklassenFragen fahr_fr on (fahr_fr.Frage_ID = f.ID) 
	  join ausbildungsklassen ak on (ak.id = fahr_fr.Fahrerlaubnisklasse_ID) 
	  join fragestatusmenge fsm on (fsm.DegenerNr = f.nr) 
	  join ( 
	    select 1 as Nummer, '2 Fehlerpunkte' as Bezeichnung, 2 as gew 
	    union  
	    select 2 as Nummer, '3 oder 4 Fehlerpunkte' as Bezeichnung, 3 as gew 
	    union 
	    select 3 as Nummer, '5 Fehlerpunkte' as Bezeichnung, 5 as gew 
	  ) fpt on (fpt.gew = test) 
	  where fv.Version_Id = ? 
	  and ak.ID = ? 
	  and f.grundstoff = 1 
	) t 
	join fenvizakatalog.Fahrerlaubnisklasse fk on(fk.ID = Fahrerlaubnisklasse_ID) 
	group by Bezeichnung, gew ";

            // Parameters: cutoff ticks, version, then class ID.
            return await asyncConn.QueryAsync<Thema>(sql, DateTime.Now.AddDays(-1 * Schueler.Instance.Vergessenskurve).Ticks, Schueler.Instance.VersionId, klasseid);
        }

        /// <summary>
        /// Virtual weight themes for one selected class over both basic and extra material, all
        /// labelled IstGrundstoff 1.
        /// </summary>
        public static async Task<List<Thema>> GetFehlerpunktThemenForKlasseAsync(int klasseid)
        {
            asyncConn = await GetAsyncConnection();

            string sql = @"select Nummer as Sortierung, Bezeichnung, count(t.id) as AnzFragen  
	  , sum(istUnbeantwortet) as AnzUnbeantwortete  
	  , sum(istRichtigBeantwortet) as AnzKorrekteAntworten  
	  , sum(istFalschBeantwortet) as AnzFalscheAntworten  
	  , sum(istVergessen) as AnzVergessene  
	  , 1 as IstGrundstoff  
	  , Fahrerlaubnisklasse_ID 
	  , Farbe 
	  , 1 as IstFehlerpunktThema
	  from (  
	  select distinct fpt.Nummer, f.id, f.nr, f.gewfehler 
		    , case f.gewfehler 
		        when 4 then 3 
		        else f.gewfehler 
		      end as test 
		    , fpt.Bezeichnung 
		    , fpt.gew 
		    , fahr_fr.Fahrerlaubnisklasse_ID 
		    , fsm.istBeantwortet 
		    , case fsm.IstBeantwortet 
		        when 0 then 1 
		        end as istUnbeantwortet 
		    , fsm.IstRichtigBeantwortet 
		    , case fsm.IstRichtigBeantwortet 
		        when 0 then 1 
		      end as IstFalschBeantwortet 
		    , case 
		        when fsm.LetzteAntwortAm < ? 
		        then 1 
		      end as istVergessen 
		  from fenvizakatalog.fragen f 
	  join fenvizakatalog.FragenVersions fv on (fv.Frage_ID = f.ID) 
	  join fenvizakatalog.FahrerlaubnisklassenFragen fahr_fr on (fahr_fr.Frage_ID = f.ID) 
	  join ausbildungsklassen ak on (ak.id = fahr_fr.Fahrerlaubnisklasse_ID) 
	  join fragestatusmenge fsm on (fsm.DegenerNr = f.nr) 
	  join ( 
	    select 1 as Nummer, '2 Fehlerpunkte' as Bezeichnung, 2 as gew 
	    union  
	    select 2 as Nummer, '3 oder 4 Fehlerpunkte' as Bezeichnung, 3 as gew 
	    union 
	    select 3 as Nummer, '5 Fehlerpunkte' as Bezeichnung, 5 as gew 
	  ) fpt on (fpt.gew = test) 
	  where fv.Version_Id = ? 
	  and ak.ID = ? 
	) t 
	join fenvizakatalog.Fahrerlaubnisklasse fk on(fk.ID = Fahrerlaubnisklasse_ID) 
	group by Bezeichnung, gew ";

            return await asyncConn.QueryAsync<Thema>(sql, DateTime.Now.AddDays(-1 * Schueler.Instance.Vergessenskurve).Ticks, Schueler.Instance.VersionId, klasseid);
        }


        /// <summary>
        /// Extra-material variant for one selected class, labelled IstGrundstoff 0.
        /// </summary>
        public static async Task<List<Thema>> GetAllFehlerpunktThemenForKlasseAsync(int klasseId)
        {
            asyncConn = await GetAsyncConnection();

            string sql = @"select Nummer as Sortierung, Bezeichnung, count(t.id) as AnzFragen  
	  , sum(istUnbeantwortet) as AnzUnbeantwortete  
	  , sum(istRichtigBeantwortet) as AnzKorrekteAntworten  
	  , sum(istFalschBeantwortet) as AnzFalscheAntworten  
	  , sum(istVergessen) as AnzVergessene  
	  , 0 as IstGrundstoff  
	  , Fahrerlaubnisklasse_ID 
	  , Farbe 
	  , 1 as IstFehlerpunktThema
	  from (  
	  select distinct fpt.Nummer, f.id, f.nr, f.gewfehler 
	    , case f.gewfehler 
	        when 4 then 3 
	        else f.gewfehler 
	      end as test 
	    , fpt.Bezeichnung 
	    , fpt.gew 
	    , fahr_fr.Fahrerlaubnisklasse_ID 
	    , fsm.istBeantwortet 
	    , case fsm.IstBeantwortet 
	        when 0 then 1 
	        end as istUnbeantwortet 
	    , fsm.IstRichtigBeantwortet 
	    , case fsm.IstRichtigBeantwortet 
	        when 0 then 1 
	      end as IstFalschBeantwortet 
	    , case 
	        when fsm.LetzteAntwortAm < ? 
	        then 1 
	      end as istVergessen 
	  from fenvizakatalog.fragen f 
	  join fenvizakatalog.FragenVersions fv on (fv.Frage_ID = f.ID) 
	  join fenvizakatalog.FahrerlaubnisklassenFragen fahr_fr on (fahr_fr.Frage_ID = f.ID) 
	  join ausbildungsklassen ak on (ak.id = fahr_fr.Fahrerlaubnisklasse_ID) 
	  join fragestatusmenge fsm on (fsm.DegenerNr = f.nr) 
	  join ( 
	    select 1 as Nummer, '2 Fehlerpunkte' as Bezeichnung, 2 as gew 
	    union  
	    select 2 as Nummer, '3 oder 4 Fehlerpunkte' as Bezeichnung, 3 as gew 
	    union 
	    select 3 as Nummer, '5 Fehlerpunkte' as Bezeichnung, 5 as gew 
	  ) fpt on (fpt.gew = test) 
	  where fv.Version_Id = ? 
	  and ak.ID = ? 
	  and f.grundstoff = 0 
	) t 
	join fenvizakatalog.Fahrerlaubnisklasse fk on(fk.ID = Fahrerlaubnisklasse_ID) 
	group by Bezeichnung, gew ";

            return await asyncConn.QueryAsync<Thema>(sql, DateTime.Now.AddDays(-1 * Schueler.Instance.Vergessenskurve).Ticks, Schueler.Instance.VersionId, klasseId);
        }


        /// <summary>
        /// Lists the questions of one virtual weight theme for a class. fehlerpunkte is compared
        /// with the folded weight, so 3 returns questions of weight 3 and 4, and 4 returns none.
        /// For any class ID other than 1 the questions are also limited by istGrundstoff. Unlike
        /// GetFragenInThemaForKlasse, the class is not checked against the selected classes, and
        /// FilterRichtigeFragen is accepted too.
        /// </summary>
        public static async Task<List<Frage>> GetFehlerpunktFragenInThemaForKlasse(int klasseId, int fehlerpunkte, int istGrundstoff, string filter)
        {
            asyncConn = await GetAsyncConnection();
            List<object> paramlist = new List<object>();
            string sql = "select distinct ID, Nr, Mutterfrage, GewFehler, IstMarkiert from (" +
                "  select f.ID, f.Nr, f.Mutterfrage, v.version_id, fsm.istBeantwortet, fsm.istRichtigBeantwortet " +
                "   , fsm.LetzteAntwortAm " +
                "   , f.GewFehler " +
                "   , fsm.istMarkiert as IstMarkiert " +
                "   , case f.gewfehler " +
                "        when 4 then 3" +
                "       else f.gewfehler" +
                "     end as gew" +
                "  from fenvizakatalog.Fragen f" +
                "  join fenvizakatalog.fragenversions v on (v.frage_id = f.id) " +
                "  join fenvizakatalog.FahrerlaubnisklassenFragen fahr_fr on (fahr_fr.Frage_ID = f.ID) " +
                " join FrageStatusMenge fsm on (f.Nr = fsm.DegenerNr) " +
                "  where fahr_fr.Fahrerlaubnisklasse_ID = ? ";

            paramlist.Add(klasseId);
            if (klasseId != 1)
            {
                sql += "and f.Grundstoff = ? ";
                paramlist.Add(istGrundstoff);
            }

            // The class and optional grundstoff parameters come first, then version and weight for
            // the outer filter, and the cutoff last for the forgotten filter.
            sql += ") where version_id = ? and gew = ?";

            paramlist.Add(Schueler.Instance.VersionId);
            paramlist.Add(fehlerpunkte);

            switch (filter)
            {

                case ("FilterRichtigeFragen"):
                    sql += " and istRichtigBeantwortet = 1";
                    break;
                case ("FilterFalscheFragen"):
                    sql += " and istRichtigBeantwortet = 0";
                    break;
                case ("FilterUnbeantworteteFragen"):
                    sql += " and istBeantwortet = 0";
                    break;
                case ("FilterVergesseneFragen"):
                    sql += " and istBeantwortet = 1 and LetzteAntwortAm < ? ";
                    paramlist.Add((DateTime.Now.AddDays(-Schueler.Instance.Vergessenskurve)).Ticks);
                    break;
            }

            // Unanswered first, then NULL before wrong before correct, then random within each
            // tier.
            sql += " order by istBeantwortet, istRichtigBeantwortet, random()";

            return await asyncConn.QueryAsync<Frage>(sql, paramlist.ToArray());
        }
    }
}
