/*
 * Shows the image file whose path arrives in the "bildname" extra, fullscreen, and closes when the
 * image is tapped. To limit memory use, the bitmap is recycled and removed from the view when
 * state is saved. OnRestart then reloads it from the same path if the view is empty. OnDestroy
 * recycles whatever bitmap is still shown. Errors during OnCreate are reported through
 * SendException.
 */
using System;

using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics.Drawables;
using Android.Views;
using Android.Widget;
using System.IO;

namespace TelreRen
{
	[Activity (Label ="FrageBildActivity",ScreenOrientation = ScreenOrientation.Landscape, Theme="@android:style/Theme.NoTitleBar", ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize)]
	public class FrageBildActivity : Activity
	{

		EventHandler<View.TouchEventArgs> imageTouchEventHandler=null;

		protected override void OnSaveInstanceState(Android.OS.Bundle outState)
		{
			base.OnSaveInstanceState(outState);
			// The bitmap is recycled as soon as state is saved; the image is loaded again
			// when the activity restarts.
			ImageView imageView = FindViewById<ImageView>(Resource.Id.imageView);
			if (imageView.Drawable != null) {
				((Android.Graphics.Drawables.BitmapDrawable)imageView.Drawable).Bitmap.Recycle();
				// Clearing the drawable after Recycle keeps the view from drawing a recycled
				// bitmap. It also lets OnRestart and OnDestroy detect the empty view.
				imageView.SetImageDrawable(null);
			}
		}
		protected override void OnRestart()
		{
			base.OnRestart();
			ImageView imageView = FindViewById<ImageView>(Resource.Id.imageView);
			var bildname = Intent.GetStringExtra ("bildname");
			// The image is reloaded only if it was cleared and the file still exists; otherwise
			// the view stays empty.
			if (imageView.Drawable == null && System.IO.File.Exists(bildname)) {
				imageView.SetImageDrawable(Drawable.CreateFromPath(bildname));
			}
		}
		protected override void OnCreate(Android.OS.Bundle bundle)
		{
			base.OnCreate(bundle);
			try{
				RequestWindowFeature(WindowFeatures.NoTitle);
				Window.SetFlags(WindowManagerFlags.Fullscreen, WindowManagerFlags.Fullscreen);
				SetContentView(Resource.Layout.ImageViewLayout);
				var bildname = Intent.GetStringExtra ("bildname");
				// If the file is missing, no image or click handler is set, and the activity stays
				// open with an empty view.
				if (System.IO.File.Exists(bildname))
				{
					var imageDrawable = Drawable.CreateFromPath(bildname);
					var imageView = FindViewById<ImageView>(Resource.Id.imageView);
					imageView.SetImageDrawable(imageDrawable);
					imageView.Click+=(a,b)=>{this.Finish();};

				}
			} catch (Exception x) {
				DalviNixApplication.SendException (x, "FrageBildActivity", this, "Unbekannter Fehler. Der Vorgang konnte nicht ausgeführt werden", true);
			}
		}		

		private void SetImageEvents(ImageView imageView)
		{
			if (imageTouchEventHandler == null)
			{

				imageTouchEventHandler = (o, args) =>
			    {
			       TouchImage(args);
			    };
				imageView.Touch += imageTouchEventHandler;
			}
		}

		private void TouchImage (global::Android.Views.View.TouchEventArgs args)
		{
						if (args.Event.Action == MotionEventActions.Down) {
							Finish ();
						}
		}

		protected override void OnDestroy()
		{
			base.OnDestroy ();
			ImageView imageView = FindViewById<ImageView>(Resource.Id.imageView);
			// The null check skips a bitmap already recycled and cleared in OnSaveInstanceState,
			// so it is not recycled twice.
			if (imageView.Drawable != null) {
				((Android.Graphics.Drawables.BitmapDrawable)imageView.Drawable).Bitmap.Recycle();
			}
		}
	}
}
