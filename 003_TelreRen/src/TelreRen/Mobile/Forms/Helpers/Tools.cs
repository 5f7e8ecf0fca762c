/*
 * GetBackgroundImage chooses a background image by platform: "BackgroundImages" on iOS,
 * "hintergrund.png" on Android, and null on any other platform.
 */
using System;
using Xamarin.Forms;

namespace TelreRen.Mobile.Forms.Helpers
{
	public class Tools
	{
		public Tools()
		{
		}

		public static String GetBackgroundImage()
		{
			String path = null;

			if (Device.RuntimePlatform == "iOS")
			{
				path = "BackgroundImages";
			}
			else if (Device.RuntimePlatform == "Android")
			{
				path = "hintergrund.png";
			}
			else
			{
				path = null;
			}

			return path;
		}

	}
}
