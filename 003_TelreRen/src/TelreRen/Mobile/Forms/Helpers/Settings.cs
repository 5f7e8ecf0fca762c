/*
 * Exposes persisted app settings through one shared instance backed by CrossSettings.Current from
 * Plugin.Settings. Each property reads its key with a typed default and writes straight through,
 * so nothing is cached in memory. GeneralSettings and NewFilesAvailable are static; the others are
 * reached through Instance. Only SoundAusgabeAktiv and SyncMode raise PropertyChanged, and setting
 * Fahrschulmodus also rewrites HoursToNextSync.
 */
using Plugin.Settings.Abstractions;
using Plugin.Settings;
using System.ComponentModel;
using System;

namespace TelreRen.Mobile.Forms.Helpers
{
    public class Settings : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Handlers run synchronously on the thread that set the property; with no subscribers,
        /// nothing happens.
        /// </summary>
        protected virtual void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Fetched from CrossSettings.Current on every access rather than kept in a field, so each
        /// read and write goes to the platform store.
        /// </summary>
        private static ISettings AppSettings
        {
            get
            {
                return CrossSettings.Current;
            }
        }

        #region Setting Constants

        /// <summary>
        /// Each key string names its stored entry: after a key is renamed, reads find nothing under
        /// the new name and return the default.
        /// </summary>
        private const string SettingsKey = "settings_key";
        private static readonly string SettingsDefault = string.Empty;

        private const string SoundAusgabeAktivKey = "BrimeZa.Forms.SoundAusgabeAktiv";
        private static readonly bool SoundAusgabeAktivDefault = false;

        private const string VibrationAktivKey = "BrimeZa.Forms.VibrationAktiv";
        private static readonly bool VibrationAktivDefault = false;

        private const string SyncModeKey = "BrimeZa.Forms.SyncMode";
        /// <summary>
        /// SyncMode is stored as its int value. The default is JustWLan, under which NetworkHelper
        /// allows sync only over WiFi.
        /// </summary>
        private static readonly int SyncModeDefault = (int)Helpers.SyncModes.JustWLan;

        private const string FarbauswahlKey = "BrimeZa.Forms.Farbauswahl";
        private static readonly string FarbauswahlDefault = "Profil1";

        private const string FahrschulmodusKey = "BrimeZa.Forms.Fahrschulmodus";
        private static readonly bool FahrschulmodusDefault = false;

        private const string FahrschulmodusGuidKey = "BrimeZa.Forms.FahrschulmodusGuidKey";
        private static readonly string FahrschulmodusGuidDefault = "";

        private const string FahrschulmodusNameKey = "BrimeZa.Forms.FahrschulmodusNameKey";
        private static readonly string FahrschulmodusNameDefault = "";

        private const string resumed_Key = "BrimeZa.Forms.resumed";
        private static readonly bool resumed_Default = false;

        private const string started_Key = "BrimeZa.Forms.started";
        private static readonly bool started_Default = false;

        private const string isSleeping_Key = "BrimeZa.Forms.isSleeping";
        private static readonly bool isSleeping_Default = false;

        private const string NoOfDaysToSyncAfterKey = "BrimeZa.Forms.NoDaysToSyncAfter";
        /// <summary>
        /// The defaults are 14 days, 30 answers and 4 hours. HoursToNextSyncDefault is also the
        /// value Fahrschulmodus restores when switched off.
        /// </summary>
        private static readonly int NoOfDaysToSyncAfterDefault = 14;
        private const string NoOfAnswersToSyncAfterKey = "BrimeZa.Forms.NoOfAnswersToSyncAfter";
        private static readonly int NoOfAnswersToSyncAfterDefault = 30;
        private const string HoursToNextSyncKey = "BrimeZa.Forms.HoursToNextSync";
        private static readonly double HoursToNextSyncDefault = 4;
        private const string NewFilesAvailableKey = "BrimeZa.Forms.NewFilesAvailable";
        private static readonly bool NewFilesAvailableDefault = false;

        private const string ShowNewKatalogAvailableKey = "BrimeZa.Forms.ShowNewKatalogAvailable";
        private static readonly bool ShowNewKatalogAvailableDefault = true;

        private const string ResetDateKey = "BrimeZa.Forms.ResetDate";
        /// <summary>
        /// ResetDate reads DateTime.MinValue until a date has been stored.
        /// </summary>
        private static readonly DateTime ResetDateDefault = DateTime.MinValue;


        private const string ShowETeacherHinweisOnFirstUseKey = "BrimeZa.Forms.ShowETeacherHinweisOnFirstUse";
        private static readonly bool ShowETeacherHinweisOnFirstUseDefault = true;

        private const string ShowBezugsfahrzeugHinweisKey = "BrimeZa.Forms.ShowBezugsfahrzeugHinweis";
        private static readonly bool ShowBezugsfahrzeugHinweisDefault = true;

        private const string ShowVideosHinweisOnFirstUseKey = "BrimeZa.Forms.ShowVideosHinweisOnFirstUse";
        private static readonly bool ShowVideosHinweisOnFirstUseDefault = true;

        private const string ShowWerbungOnFirstUseKey = "BrimeZa.Forms.ShowWerbungOnFirstUse";
        private static readonly bool ShowWerbungOnFirstUseDefault = true;

        private const string ShowWerbungOnLernstandKey = "BrimeZa.Forms.ShowWerbungOnLernstand";
        private static readonly bool ShowWerbungOnLernstandDefault = true;

        private const string ShowWerbungOnPruefungKey = "BrimeZa.Forms.ShowWerbungOnPruefung";
        private static readonly bool ShowWerbungOnPruefungDefault = true;

        #endregion


        /// <summary>
        /// The private constructor and this static field keep a single instance; the Fahrschulmodus
        /// setter writes HoursToNextSync through it.
        /// </summary>
        static readonly Settings instance = new Settings();

        private Settings()
        {

        }


        public static Settings Instance
        {
            get
            {
                return instance;
            }
        }

        /// <summary>
        /// Static, unlike most properties here, and raises no PropertyChanged.
        /// </summary>
        public static string GeneralSettings
        {
            get
            {
                return AppSettings.GetValueOrDefault<string>(SettingsKey, SettingsDefault);
            }
            set
            {
                AppSettings.AddOrUpdateValue<string>(SettingsKey, value);
            }
        }

        #region Setting Properties

        /// <summary>
        /// One of only two setters that notify; PropertyChanged subscribers are not told about
        /// changes to the other properties.
        /// </summary>
        public bool SoundAusgabeAktiv
        {
            get
            {
                return AppSettings.GetValueOrDefault<bool>(SoundAusgabeAktivKey, SoundAusgabeAktivDefault);
            }
            set
            {
                AppSettings.AddOrUpdateValue<bool>(SoundAusgabeAktivKey, value);
                OnPropertyChanged("SoundAusgabeAktiv");
            }
        }

        public SyncModes SyncMode
        {
            get
            {
                // The stored int is cast unchecked, so a value with no SyncModes member still
                // converts without an exception.
                return (SyncModes)AppSettings.GetValueOrDefault<int>(SyncModeKey, SyncModeDefault);
            }

            set
            {
                AppSettings.AddOrUpdateValue<int>(SyncModeKey, (int)value);
                OnPropertyChanged("SyncMode");
            }
        }

        public int NoOfDaysToSyncAfter
        {
            get
            {
                return AppSettings.GetValueOrDefault<int>(NoOfDaysToSyncAfterKey, NoOfDaysToSyncAfterDefault);
            }
            set
            {
                AppSettings.AddOrUpdateValue<int>(NoOfDaysToSyncAfterKey, value);
            }
        }

        public int NoOfAnswersToSyncAfter
        {
            get
            {
                return AppSettings.GetValueOrDefault<int>(NoOfAnswersToSyncAfterKey, NoOfAnswersToSyncAfterDefault);
            }
            set
            {
                AppSettings.AddOrUpdateValue<int>(NoOfAnswersToSyncAfterKey, value);
            }
        }

        public double HoursToNextSync
        {
            get
            {
                return AppSettings.GetValueOrDefault<double>(HoursToNextSyncKey, HoursToNextSyncDefault);
            }
            set
            {
                AppSettings.AddOrUpdateValue<double>(HoursToNextSyncKey, value);
            }
        }

        public bool Fahrschulmodus
        {
            get
            {
                return AppSettings.GetValueOrDefault<bool>(FahrschulmodusKey, FahrschulmodusDefault);
            }
            // Also sets HoursToNextSync to 0 when switched on and back to the default 4 when
            // switched off, overwriting any earlier value. No PropertyChanged is raised.
            set
            {
                AppSettings.AddOrUpdateValue<bool>(FahrschulmodusKey, value);
                if (value)
                {
                    instance.HoursToNextSync = 0.0;
                }
                else
                {
                    instance.HoursToNextSync = HoursToNextSyncDefault;
                }
            }
        }

        /// <summary>
        /// started, resumed and isSleeping are plain persisted flags whose setters have no side
        /// effects.
        /// </summary>
        public bool started
        {
            get
            {
                return AppSettings.GetValueOrDefault<bool>(started_Key, started_Default);
            }
            set
            {
                AppSettings.AddOrUpdateValue<bool>(started_Key, value);
            }
        }

        public bool resumed
        {
            get
            {
                return AppSettings.GetValueOrDefault<bool>(resumed_Key, resumed_Default);
            }
            set
            {
                AppSettings.AddOrUpdateValue<bool>(resumed_Key, value);
            }
        }

        /// <summary>
        /// Persisted like the others, so it keeps its last written value. ShowDownloadHinweis polls
        /// it every 100 ms and waits while it is true.
        /// </summary>
        public bool isSleeping
        {
            get
            {
                return AppSettings.GetValueOrDefault<bool>(isSleeping_Key, isSleeping_Default);
            }
            set
            {
                AppSettings.AddOrUpdateValue<bool>(isSleeping_Key, value);
            }
        }

        /// <summary>
        /// Defaults to an empty string. The Fahrschulmodus setter does not touch it, so switching
        /// the mode off leaves the stored Guid and name in place.
        /// </summary>
        public string FahrschulmodusGuid
        {
            get
            {
                return AppSettings.GetValueOrDefault<string>(FahrschulmodusGuidKey, FahrschulmodusGuidDefault);
            }
            set
            {
                AppSettings.AddOrUpdateValue<string>(FahrschulmodusGuidKey, value);
            }
        }


        /// <summary>
        /// Holds the profile name that Farbauswahl compares against. Any string is accepted, and
        /// one matching no profile makes Farbauswahl return Transparent colours.
        /// </summary>
        public string Farbauswahl
        {
            get
            {
                return AppSettings.GetValueOrDefault<string>(FarbauswahlKey, FarbauswahlDefault);
            }
            set
            {
                AppSettings.AddOrUpdateValue<string>(FarbauswahlKey, value);
            }
        }


        public string FahrschulmodusName
        {
            get
            {
                return AppSettings.GetValueOrDefault<string>(FahrschulmodusNameKey, FahrschulmodusNameDefault);
            }
            set
            {
                AppSettings.AddOrUpdateValue<string>(FahrschulmodusNameKey, value);
            }
        }


        /// <summary>
        /// Static, so DownloadHelper sets it without going through Instance. It is written after
        /// each file check, on a declined prompt and when a download run finishes or is cancelled.
        /// </summary>
        public static bool NewFilesAvailable
        {
            get
            {
                return AppSettings.GetValueOrDefault<bool>(NewFilesAvailableKey, NewFilesAvailableDefault);
            }
            set
            {
                AppSettings.AddOrUpdateValue<bool>(NewFilesAvailableKey, value);
            }
        }

        public bool ShowNewKatalogAvailable
        {
            get
            {
                return AppSettings.GetValueOrDefault<bool>(ShowNewKatalogAvailableKey, ShowNewKatalogAvailableDefault);
            }
            set
            {
                AppSettings.AddOrUpdateValue<bool>(ShowNewKatalogAvailableKey, value);
            }
        }

        public DateTime ResetDate
        {
            get
            {
                return AppSettings.GetValueOrDefault<DateTime>(ResetDateKey, ResetDateDefault);
            }
            set
            {
                AppSettings.AddOrUpdateValue<DateTime>(ResetDateKey, value);
            }
        }

        /// <summary>
        /// Like the other Show flags, this defaults to true, so it reads true until false is
        /// stored.
        /// </summary>
        public bool ShowETeacherHinweisOnFirstUse
        {
            get
            {
                return AppSettings.GetValueOrDefault<bool>(ShowETeacherHinweisOnFirstUseKey, ShowETeacherHinweisOnFirstUseDefault);
            }
            set
            {
                AppSettings.AddOrUpdateValue<bool>(ShowETeacherHinweisOnFirstUseKey, value);
            }
        }

        public bool ShowVideosHinweisOnFirstUse
        {
            get
            {
                return AppSettings.GetValueOrDefault<bool>(ShowVideosHinweisOnFirstUseKey, ShowVideosHinweisOnFirstUseDefault);
            }
            set
            {
                AppSettings.AddOrUpdateValue<bool>(ShowVideosHinweisOnFirstUseKey, value);
            }
        }

        public bool ShowBezugsfahrzeugHinweis
        {
            get
            {
                return AppSettings.GetValueOrDefault<bool>(ShowBezugsfahrzeugHinweisKey, ShowBezugsfahrzeugHinweisDefault);
            }
            set
            {
                AppSettings.AddOrUpdateValue<bool>(ShowBezugsfahrzeugHinweisKey, value);
            }
        }

        public bool ShowWerbungOnFirstUse
        {
            get
            {
                return AppSettings.GetValueOrDefault<bool>(ShowWerbungOnFirstUseKey, ShowWerbungOnFirstUseDefault);
            }
            set
            {
                AppSettings.AddOrUpdateValue<bool>(ShowWerbungOnFirstUseKey, value);
            }
        }

        public bool ShowWerbungOnLernstand
        {
            get
            {
                return AppSettings.GetValueOrDefault<bool>(ShowWerbungOnLernstandKey, ShowWerbungOnLernstandDefault);
            }
            set
            {
                AppSettings.AddOrUpdateValue<bool>(ShowWerbungOnLernstandKey, value);
            }
        }

        public bool ShowWerbungOnPruefung
        {
            get
            {
                return AppSettings.GetValueOrDefault<bool>(ShowWerbungOnPruefungKey, ShowWerbungOnPruefungDefault);
            }
            set
            {
                AppSettings.AddOrUpdateValue<bool>(ShowWerbungOnPruefungKey, value);
            }
        }

        #endregion
    }
}
