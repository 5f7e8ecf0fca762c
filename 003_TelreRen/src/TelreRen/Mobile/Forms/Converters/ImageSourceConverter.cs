/*
 * Turns a bound file name into an ImageSource by finding the single embedded resource in the App
 * assembly whose name ends with it. A null or blank name gives null, and no match or more than one
 * match throws.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using Xamarin.Forms; 

namespace TelreRen.Mobile.Forms.Converters
{ 
    public class ImageSourceConverter : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{

			string name = value as string; 

			if (name == null || String.IsNullOrWhiteSpace(name))
			{
				return null;
			}

			// Matching is by suffix and ignores case, so a name "a.png" matches both "X.a.png" and
			// "X.ba.png", which then counts as a multiple match.
			var imageSource = typeof(App).GetTypeInfo().Assembly.GetManifestResourceNames().Where(x => x.EndsWith(name, StringComparison.CurrentCultureIgnoreCase)).ToArray();

	         if (!imageSource.Any())
			{
				throw new Exception($"Resource ending with {name} not found.");
			}
			if (imageSource.Count() > 1)
			{
				throw new Exception($"Multiple resources ending with {name} found: {Environment.NewLine}{String.Join(Environment.NewLine, imageSource)}");
			}
 
			// The two checks above leave exactly one name, so Single cannot throw here.
			return ImageSource.FromResource(imageSource.Single());
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			// Only one-way binding is supported; converting back throws.
			throw new NotImplementedException();
		}
	}
}
