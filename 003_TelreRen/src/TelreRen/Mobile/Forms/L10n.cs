/*
 * Static helpers over the platform ILocale service. SetLocale and Locale delegate to that service,
 * and Localize looks a key up in the embedded AppResources resource set for the current locale.
 */
using System;
using System.Globalization;
using System.Reflection;
using System.Resources;
using Xamarin.Forms;
using static System.Globalization.CultureInfo;

namespace TelreRen.Mobile.Forms
{
    public class L10n
    {
        public static void SetLocale()
        {
            DependencyService.Get<ILocale>().SetLocale();
        }

        public static string Locale()
        {
            return DependencyService.Get<ILocale>().GetCurrent();
        }

        /// <summary>
        /// Returns null for a null or empty key, and returns the key itself when no translation
        /// exists. An ArgumentException, for example from an unknown culture name, is rethrown; any
        /// other exception also yields the key.
        /// </summary>
        public static string Localize(string key)
        {
            try
            {
                if (string.IsNullOrEmpty(key))
                    return null;

                var currentLocale = Locale();

                var ci = new System.Globalization.CultureInfo(currentLocale);

                var temp = typeof(L10n);
                var assembly = temp.GetTypeInfo().Assembly;

                // A new ResourceManager is created on every call, and the base name must match the
                // embedded resource path.
                var resManager = new ResourceManager("TelreRen.Mobile.Forms.Resx.AppResources", assembly);

                var translation = resManager.GetString(key, ci);

                if (translation == null)
                {
                    translation = key;
                }

                return translation;
            }
            catch (ArgumentException aex)
            {
                throw aex;
            }
            catch (Exception)
            {
                return key;
            }
        }
    }
}
