/*
 * Lets the user pick the app language from a fixed list of cultures, shown in a picker by each
 * culture's native name. The constructor fills the picker from _all and preselects the entry whose
 * BrimeZaLangCode equals the student's stored Sprache, ignoring case. A picker change stores the
 * chosen code on the student, writes it to the database, syncs settings when online and then
 * reselects the matching entry, all under a tap lock. The page title is refreshed whenever the app
 * sends "LanguageChanged".
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TelreRen.Mobile.Forms.Helpers;
using TelreRen.Mobile.Forms.Resx;
using Plugin.Connectivity;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Xamarin.Forms.Xaml;
using CultureInfo = System.Globalization.CultureInfo;
using RegionInfo = System.Globalization.RegionInfo;
using StringComparison = System.StringComparison;

namespace TelreRen.Mobile.Forms.ContentPages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SprachauswahlXamlPage : ContentPage, ITapLock
    {
        public TapLockVars TapLockVars { get; set; }
        /// <summary>
        /// The order of this array sets the picker order. Each entry must be a culture name
        /// CultureInfo accepts, or building _all throws when the page is created.
        /// </summary>
        private static readonly string[] supportedCultureFlags =
        {
		// Kultur-Kürzel aus Sprache (ISO639-1) und Region, z.B. de-DE
		// "Alpha-2"-codes (2 lettere) @see http://www.iso.org/iso/support/faqs/faqs_widely_used_standards/widely_used_standards_other/language_codes
        // @see http://msdn.microsoft.com/en-us/library/ee825488(v=cs.20).aspx
		"de-DE",	// Deutsch - Deutschland
		"en-GB",	// Englisch - Großbritannien
		"fr-FR",	// Französisch - Frankreich
        "el-GR",	// Griechisch - Griechenland
        "it-IT", // Italienisch - Italien
        "hr-HR",	// Kroatisch
        "pt-PT",	// Portugiesisch
        "pl-PL",	// Polnisch
        "ro-RO",	// Rumänisch
        "ru-RU",	// Russisch
        "es-ES",    // Spanisch
		"tr-TR",	// Türkisch
        "ar-SA"		// Arabisch
    };
        /// <summary>
        /// Index i in this list is index i in the picker, because every entry is added in order
        /// with none skipped; ElementAt(SelectedIndex) relies on that.
        /// </summary>
        private readonly List<LocaleItemWithBrimeZaLanguageCode> _all = new List<LocaleItemWithBrimeZaLanguageCode>(GetLocaleItems());
        public SprachauswahlXamlPage()
        {
            InitializeComponent();

            MessagingCenter.Subscribe<App>(this, "LanguageChanged", sender => {
                OnSpracheChanged();
            });
            // On iOS the handler runs when the picker loses focus, on Android on every index
            // change; on other platforms neither event is wired, so choosing there saves nothing.
            if (Device.RuntimePlatform == "iOS")
            {
                Sprachenpicker.Unfocused += OnSelectedSpracheChanged;
            }
            if (Device.RuntimePlatform == "Android")
            {
                Sprachenpicker.SelectedIndexChanged += OnSelectedSpracheChanged;
            }
            int counter = 0;
            foreach (LocaleItemWithBrimeZaLanguageCode item in _all)
            {
                Sprachenpicker.Items.Add(item.LanguageName);
                if (item.BrimeZaLangCode.Equals(Schueler.Instance.Sprache, StringComparison.OrdinalIgnoreCase))
                {
                    Sprachenpicker.Title = item.LanguageName;
                    // If no entry matches the stored language, Title and SelectedIndex are left as
                    // they were.
                    Sprachenpicker.SelectedIndex = counter;
                }
                counter++;
            }
        }

        public void OnSelectedSpracheChanged(object sender, EventArgs args)
        {
            // An index of -1 means nothing is selected, so there is nothing to save.
            if (Sprachenpicker.SelectedIndex < 0)
            {
                return;
            }
            LocaleItemWithBrimeZaLanguageCode selected = _all.ElementAt(Sprachenpicker.SelectedIndex);
            // Choosing the current language again is ignored, which also keeps the reselection
            // inside SelectSprache from saving a second time.
            if (!selected.BrimeZaLangCode.Equals(Schueler.Instance.Sprache, StringComparison.OrdinalIgnoreCase))
            {
                SelectSprache(selected);
            }
        }

        private async void SelectSprache(LocaleItemWithBrimeZaLanguageCode sprache)
        {
            // If the lock cannot be acquired, the choice is dropped without saving.
            if (this.AcquireTapLock()) {
              try {
                Schueler.Instance.Sprache = sprache.BrimeZaLangCode;
                await DBController.UpdateSchueler(Schueler.Instance);
                // When offline, the new language is only kept in the local database.
                if (CrossConnectivity.Current.IsConnected)
                {
                    await Sync.SyncSettings(-1);
                }
                // Picker entsprechend updaten
                int counter = 0;
                // Finds the index of the newly saved code: choosing fr-FR, at index 2, stops the
                // loop with counter 2 and selects that entry.
                foreach (LocaleItemWithBrimeZaLanguageCode item in _all)
                {
                    if (item.BrimeZaLangCode.Equals(Schueler.Instance.Sprache, StringComparison.OrdinalIgnoreCase))
                    {
                        Sprachenpicker.Title = item.LanguageName;
                        Sprachenpicker.SelectedIndex = counter;
                        break;
                    }
                    counter++;
                }
              } finally {
                // Released even when an await throws; the lock is released after the picker
                // update so that setting SelectedIndex here cannot start a second save.
                this.ReleaseTapLock();
              }
            }
        }

        private void OnSpracheChanged()
        {
            // Reads the resource again so the title follows the newly chosen UI language.
            Title = AppResources.Sprachauswahl;
        }

        private static IEnumerable<LocaleItemWithBrimeZaLanguageCode> GetLocaleItems()
        {
            List<LocaleItemWithBrimeZaLanguageCode> result = new List<LocaleItemWithBrimeZaLanguageCode>();
            // Alle unterstützten Kulturen durchiterieren
            foreach (string cultureFlag in supportedCultureFlags)
            {
                LocaleItemWithBrimeZaLanguageCode newItem =  new LocaleItemWithBrimeZaLanguageCode();
                CultureInfo newCulture = new CultureInfo(cultureFlag);
                newItem.CultureCode = cultureFlag;
                // NativeName is the text shown in the picker, for example "Deutsch (Deutschland)"
                // for de-DE.
                newItem.LanguageName = newCulture.NativeName;
                newItem.LanguageCode = newCulture.TwoLetterISOLanguageName;
                try
                {
                    // A specific culture such as de-DE yields region DE; if RegionInfo rejects the
                    // name, Country and CountryCode are set to empty strings instead.
                    RegionInfo newRegion = new RegionInfo(newCulture.Name);
                    newItem.Country = newRegion.EnglishName;
                    newItem.CountryCode = newRegion.TwoLetterISORegionName;
                }
                catch
                {
                    newItem.Country = newItem.CountryCode = string.Empty;
                }
                result.Add(newItem);
            }
            return result;
        }
    }
}
