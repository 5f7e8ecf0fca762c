/*
 * Holds the single stored learner record, mapped to a SQLite table: profile, licence, sync
 * counters and settings, plus [Ignore] members computed from the stored ones. A static copy is
 * loaded through DBController when the type is first used and exposed as Instance, and Reset swaps
 * in a freshly loaded copy. Setters of bound properties raise PropertyChanged, also for the
 * derived names that depend on them. A language change is also broadcast through MessagingCenter.
 * The progress methods turn DBController counts into percentages.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Threading.Tasks;
using SQLite;
using Xamarin.Forms;

namespace TelreRen.Mobile.Forms
{
    public class Schueler : INotifyPropertyChanged
    {
        private string _fahrschule;
        private DateTime lizenzRegistriertAm;
        private DateTime lizenzgueltigbis;
        private DateTime lastsynceddate;
        /// <summary>
        /// Loaded once when the type is initialized; Reset replaces it, so code that kept the
        /// earlier object keeps its old values.
        /// </summary>
        private static Schueler schueler = DBController.GetSchueler();
        private string sprache;

        [PrimaryKey]
        public long ID { get; set; }

        public string Name { get; set; }
        public string Vorname { get; set; }
        public string email { get; set; }
        public string Kennwort { get; set; }
        public int Modus { get; set; }


        public int Registriert { get; set; }

        public int VersionId { get; set; }

        public long LastSyncedIDAntwort { get; set; }
        public long LastSyncedIDPruefung { get; set; }
        public int SyncFehlerAnzahl { get; set; }
        public int Schwellwert { get; set; }
        public bool PruefungInProzent { get; set; }

        public string Lizenz { get; set; }
        public int Revision { get; set; }

        public int MaxAllowedPruefungen { get; set; }
        public int AbgegebenePruefungen { get; set; }

        public int Vergessenskurve { get; set; }

        public int ThemenKatalogId { get; set; }

        [Ignore]
        public string SchuelerName => Vorname + " " + Name;

        /// <summary>
        /// Setting a different value also notifies IstZugeordnet and IstNichtZugeordnet, which are
        /// computed from it; assigning an equal value raises nothing.
        /// </summary>
        public string Fahrschule
        {
            get => _fahrschule;
            set
            {
                if (value != _fahrschule)
                {
                    _fahrschule = value;
                    OnPropertyChanged("Fahrschule");
                    OnPropertyChanged("IstZugeordnet");
                    OnPropertyChanged("IstNichtZugeordnet");
                }
            }
        }

        public string Fahrschulcode { get; set; }

        public bool? LernkarteiAktiv { get; set; }

        public DateTime LastFSZuordnung { get; set; }

        /// <summary>
        /// Any stored value on or before 30 April 1900, including the default DateTime.MinValue of
        /// an unset field, reads back as 30 April 1900, so callers never see an earlier date.
        /// </summary>
        public DateTime LizenzRegistriertAm
        {
            get
            {
                if (lizenzRegistriertAm <= new DateTime(1900, 4, 30))
                {
                    return new DateTime(1900, 4, 30);
                }

                return lizenzRegistriertAm;
            }
            set
            {
                if (value != lizenzRegistriertAm)
                {
                    lizenzRegistriertAm = value;
                    OnPropertyChanged("LizenzRegistriertAm");
                }
            }
        }

        /// <summary>
        /// Has the same floor as LizenzRegistriertAm; a change also notifies DispLizenzGueltigBis,
        /// whose text depends on this field.
        /// </summary>
        public DateTime LizenzGueltigBis
        {
            get
            {
                if (lizenzgueltigbis <= new DateTime(1900, 4, 30))
                {
                    return new DateTime(1900, 4, 30);
                }

                return lizenzgueltigbis;
            }
            set
            {
                if (value != lizenzgueltigbis)
                {
                    lizenzgueltigbis = value;
                    OnPropertyChanged("LizenzGueltigBis");
                    OnPropertyChanged("DispLizenzGueltigBis");
                }
            }
        }

        /// <summary>
        /// Shows the floor date, or anything earlier, as an empty string; any later date is
        /// formatted as dd.MM.yyyy.
        /// </summary>
        [Ignore]
        public string DispLizenzGueltigBis
        {
            get
            {
                if (lizenzgueltigbis <= new DateTime(1900, 4, 30))
                {
                    return "";
                }

                return lizenzgueltigbis.ToString("dd.MM.yyyy");
            }
        }

        /// <summary>
        /// Has the same floor as the other two dates.
        /// </summary>
        public DateTime LastSyncedDate
        {
            get
            {
                if (lastsynceddate <= new DateTime(1900, 4, 30))
                {
                    return new DateTime(1900, 4, 30);
                }

                return lastsynceddate;
            }
            set
            {
                if (value != lastsynceddate)
                {
                    // The incoming value is stored converted to local time; an unspecified one, as
                    // read back from the database, is taken as local. A Utc value read back will
                    // therefore not equal what was assigned, and the next assignment of the same
                    // value raises a change again.
                    lastsynceddate = value.Kind == DateTimeKind.Unspecified ? DateTime.SpecifyKind(value, DateTimeKind.Local) : value.ToLocalTime();
                    OnPropertyChanged("LastSyncedDate");
                }
            }
        }

        /// <summary>
        /// A change is sent as the LanguageChanged message, with this object as sender, before
        /// PropertyChanged, so subscribers already see the new Sprache.
        /// </summary>
        public string Sprache
        {
            get => sprache;
            set
            {
                if (value != sprache)
                {
                    sprache = value;
                    MessagingCenter.Send(this, "LanguageChanged");
                    OnPropertyChanged("Sprache");
                }
            }
        }

        public bool EinblendungAktiv { get; set; }

        [Ignore]
        public bool IstNichtZugeordnet => string.IsNullOrEmpty(Fahrschule);

        [Ignore]
        public bool IstZugeordnet => !string.IsNullOrEmpty(Fahrschule);

        /// <summary>
        /// False only for the three listed licence codes; any other value, null included, allows
        /// the change.
        /// </summary>
        [Ignore]
        public bool DarfSpracheWechseln
        {
            get
            {
                if (Lizenz == "BE" || Lizenz == "EB" || Lizenz == "PE")
                {
                    return false;
                }

                return true;
            }
        }

        /// <summary>
        /// False only for the three listed codes; null or any other code gives true.
        /// </summary>
        [Ignore]
        public bool DarfKlasseWechseln
        {
            get
            {
                if (Lizenz == "MM" || Lizenz == "EB" || Lizenz == "MB")
                {
                    return false;
                }

                return true;
            }
        }

        /// <summary>
        /// True when the licence code starts with AB; null or empty gives false.
        /// </summary>
        [Ignore]
        public bool HatLizenzAB
        {
            get
            {
                if (!string.IsNullOrEmpty(Lizenz) && Lizenz.StartsWith("AB"))
                {
                    return true;
                }

                return false;
            }
        }

        /// <summary>
        /// Same check as above, for codes starting with PM.
        /// </summary>
        [Ignore]
        public bool HatPremiumLizenz
        {
            get
            {
                if (!string.IsNullOrEmpty(Lizenz) && Lizenz.StartsWith("PM"))
                {
                    return true;
                }

                return false;
            }
        }

        /// <summary>
        /// Reading this property writes true into a null LernkarteiAktiv, so an unset flag counts
        /// as enabled. The result is true only for codes starting with PM or AR while the flag is
        /// set. Lizenz must not be null here, because StartsWith is called without a check.
        /// </summary>
        [Ignore]
        public bool HatLernkartei
        {
            get
            {
                if (!LernkarteiAktiv.HasValue) LernkarteiAktiv = true;
                if (Lizenz.StartsWith("PM") && LernkarteiAktiv.Value) return true;
                if (Lizenz.StartsWith("AR") && LernkarteiAktiv.Value) return true;
                return false;
            }
        }

        /// <summary>
        /// Constant false, whatever the licence or counters.
        /// </summary>
        [Ignore]
        public bool HatLimitiertePruefungen
        {
            get
            {
                return false;
            }
        }

        public static Schueler Instance => schueler;

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// Reloads the shared record from the database into the static field read by Instance; the
        /// object it is called on is left unchanged.
        /// </summary>
        public void Reset()
        {
            schueler = DBController.GetSchueler();
        }

        /// <summary>
        /// Gives the percentage of questions answered correctly across all themes, e.g. 150 right
        /// of 600 gives 25. With no questions, the float division yields NaN or infinity instead of
        /// throwing.
        /// </summary>
        public async Task<float> GetFortschrittThemen()
        {
            var anzFragen = await DBController.GetAnzahlFragenInThemen();
            var anzRichtige = await DBController.GetAnzahlRichtigeAntwortenInThemen();
            return anzRichtige / (float) anzFragen * 100;
        }

        /// <summary>
        /// Gives the share of class questions sitting in the fifth box (index 4), e.g. 90 of 450
        /// gives 20. GetKaesten must return at least five boxes.
        /// </summary>
        public async Task<float> GetFortschrittLernkartei()
        {
            var _anzFragenMax = await DBController.GetAnzahlFragenInKlassen();
            var kaesten = await DBController.GetKaesten();
            return kaesten[4].AnzahlFragen / (float) _anzFragenMax * 100;
        }

        /// <summary>
        /// Gives ten points per passed simulation, so 7 passes give 70. The value is not capped, so
        /// more than ten passes go past 100.
        /// </summary>
        public async Task<int> GetFortschrittPruefungen()
        {
            return await DBController.GetAnzahlBestandeneSimulationen() * 10;
        }

        /// <summary>
        /// Builds a language descriptor from Sprache. The code is assigned first because
        /// CultureCode is read from the same item right after; the culture then supplies the native
        /// name and the two-letter language code.
        /// </summary>
        public LocaleItemWithBrimeZaLanguageCode GetLang()
        {
            var item = new LocaleItemWithBrimeZaLanguageCode();
            item.BrimeZaLangCode = Sprache;
            var ci = new CultureInfo(item.CultureCode);
            item.LanguageName = ci.NativeName;
            item.LanguageCode = ci.TwoLetterISOLanguageName;

            // RegionInfo throws for neutral or invariant culture names; that case leaves the
            // country name and code empty instead of failing the call.
            try
            {
                var region = new RegionInfo(ci.Name);
                item.Country = region.EnglishName;
                item.CountryCode = region.TwoLetterISORegionName;
            }
            catch
            {
                item.Country = item.CountryCode = string.Empty;
            }

            return item;
        }
    }
}
