/*
 * Stores a language as a two-letter code and exposes it as a culture code through two switch
 * tables that are inverses of each other for the listed entries. Reading CultureCode translates
 * the stored code on every access, and writing it translates the given culture and overwrites
 * BrimeZaLangCode. Unknown input on either side falls back to German: setting "nl-NL" stores "DE",
 * and reading then gives "de-DE".
 */
namespace TelreRen.Mobile.Forms
{
    /// <summary>
    /// Maps between culture codes and two-letter codes stored in BrimeZaLangCode, so setting
    /// CultureCode round-trips only for the thirteen listed cultures.
    /// </summary>
    public sealed class LocaleItemWithBrimeZaLanguageCode : LocaleItem
    {
        /// <summary>
        /// The only stored state; CultureCode has no field of its own and is always computed from
        /// this value.
        /// </summary>
        public string BrimeZaLangCode { get; set; }
        public string CultureCode
        {
            get
            {
                return FromBrimeZaLangToLangCode(BrimeZaLangCode);
            }
            set
            {
                BrimeZaLangCode = FromLangCodeToBrimeZaLang(value);
            }
        }

        /// <summary>
        /// A null or unlisted culture reaches the default branch and becomes "DE". String switches
        /// compare ordinally and case-sensitively, so "en-gb" also becomes "DE".
        /// </summary>
        private string FromLangCodeToBrimeZaLang(string lang)
        {
            switch (lang)
            {
                case "ar-SA":
                    return "AR";
                case "de-DE":
                    return "DE";
                case "en-GB":
                    return "EN";
                case "fr-FR":
                    return "FR";
                case "el-GR":
                    return "GR";
                case "it-IT":
                    return "IT";
                case "pt-PT":
                    // Several codes differ from the culture's language letters ("pt-PT" to "PO",
                    // "hr-HR" to "KR", "el-GR" to "GR"). Any change here must be mirrored in
                    // FromBrimeZaLangToLangCode to keep the round trip.
                    return "PO";
                case "pl-PL":
                    return "PL";
                case "ro-RO":
                    return "RM";
                case "hr-HR":
                    return "KR";
                case "ru-RU":
                    return "RU";
                case "es-ES":
                    return "SP";
                case "tr-TR":
                    return "TU";
                default:
                    return "DE";
            }
        }
        /// <summary>
        /// Reverse table. BrimeZaLangCode starts as null, which falls to the default branch, so
        /// CultureCode reads "de-DE" before anything is assigned.
        /// </summary>
        private string FromBrimeZaLangToLangCode(string lang)
        {
            switch (lang)
            {
                case "AR":
                    return "ar-SA";
                case "DE":
                    return "de-DE";
                case "EN":
                    return "en-GB";
                case "FR":
                    return "fr-FR";
                case "GR":
                    return "el-GR";
                case "IT":
                    return "it-IT";
                case "PO":
                    return "pt-PT";
                case "PL":
                    return "pl-PL";
                case "RM":
                    return "ro-RO";
                case "KR":
                    return "hr-HR";
                case "RU":
                    return "ru-RU";
                case "SP":
                    return "es-ES";
                case "TU":
                    return "tr-TR";
                default:
                    return "de-DE";
            }
        }
    }
}
