/*
 * Returns the resource string for a key in the named culture, falling back to the key when none is
 * found.
 */
namespace Localization
{
   using System;
   using System.Resources;
   using System.Text;
   using System.Globalization;

   /// <summary>
   /// The translator.
   /// </summary>
   public class Translator
   {
      public string Fetch(string textToTranslate, string cultureName)
      {
         ResourceManager resourceManager = new ResourceManager(
            "TelreRen.Mobile.Localization.Resources",
            this.GetType().Assembly);

         string translatedText = default(String);

         if (!string.IsNullOrEmpty(textToTranslate))
         {
            // An unknown or null culture name throws here; it is only parsed when there is a key.
            var cultureInfo = new CultureInfo(cultureName);
            translatedText = resourceManager.GetString(textToTranslate, cultureInfo);

            if (string.IsNullOrEmpty(translatedText))
            {
               // Make sure we have a fallback
               return textToTranslate;
            }
         }

         // Null or empty keys reach here untranslated and yield null.
         return translatedText;
      }
   }
}
