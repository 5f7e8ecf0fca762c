/*
 * XAML markup extension whose content property Text is a key handed to L10n.Localize when the
 * markup is loaded. The returned string becomes the property value, and a null key gives null.
 */
using System;
using Xamarin.Forms; 
using Xamarin.Forms.Xaml;
using TelreRen.Mobile.Forms.Helpers;

namespace TelreRen.Mobile.Forms.Extensions
{
	[ContentProperty("Text")]
	public class TranslateExtension : IMarkupExtension
	{
		private const string ResourceId = "TelreRen.Mobile.Forms.Resx.AppResources";

		public TranslateExtension()
		{
		}

		public string Text { get; set; }

		public object ProvideValue(IServiceProvider serviceProvider)
		{
			if (Text == null)
				return null; 

			string ret = L10n.Localize(Text);

			return ret;
		}
	}
}
