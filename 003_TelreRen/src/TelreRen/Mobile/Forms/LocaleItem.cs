/*
 * Holds a language and country pair; the base constructor is protected, so it is created through a
 * subclass such as LocaleItemWithCultureCode, which adds a culture code.
 */
namespace TelreRen.Mobile.Forms
{
    public class LocaleItem
    {

		public string LanguageCode { get; set; }

        public string CountryCode { get; set; }

        public string LanguageName { get; set; }

        public string Country { get; set; }

		protected LocaleItem()
		{

		}
	}

	public sealed class LocaleItemWithCultureCode : LocaleItem
	{
		public string CultureCode { get; set; }
	}
}
