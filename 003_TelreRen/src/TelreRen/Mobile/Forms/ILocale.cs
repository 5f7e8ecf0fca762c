/*
 * Contract to read the current locale as a string and to set it, with or without a given item.
 */
namespace TelreRen.Mobile.Forms {
    public interface ILocale {
        string GetCurrent();
        void SetLocale();
        void SetLocale(LocaleItemWithBrimeZaLanguageCode cultureCode);
    }
}
