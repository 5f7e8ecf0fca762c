/*
 * XAML markup extension whose content property Source is passed as an exact embedded-resource id
 * to ImageSource.FromResource; no Source gives null.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TelreRen.Mobile.Forms.Extensions
{ 
    [ContentProperty ("Source")]
	public class ImageResourceExtension : IMarkupExtension
	{
		public string Source { get; set; } 

		public object ProvideValue(IServiceProvider serviceProvider)
		{
			if (Source == null)
				return null; 
			var imageSource = ImageSource.FromResource(Source);
			return imageSource;
		}
	}
}
