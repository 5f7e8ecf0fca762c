/*
 * Shows the image at a given path and, when closed, releases the tap locks on this page and on the
 * view that opened it.
 */
using TelreRen.Mobile.Forms.ContentViews;
using TelreRen.Mobile.Forms.Helpers;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TelreRen.Mobile.Forms.ContentPages
{
	public partial class MediaViewXamlPage : ContentPage, ITapLock
	{
		public TapLockVars TapLockVars { get; set; }

		
		ContentViews.FrageView previousPage;
		
		public MediaViewXamlPage (ContentViews.FrageView fv, string mediaPath)
		{
			InitializeComponent ();

			FrageBild.Source = mediaPath;

			previousPage = fv;
			
		}

		protected override void OnDisappearing()
		{
			base.OnDisappearing();
			TapLockExtensions.ReleaseTapLock(this);
			// Releasing the opening view's lock here lets taps on it work again once this page is
			// gone.
			TapLockExtensions.ReleaseTapLock(previousPage);
		}
	}

}
