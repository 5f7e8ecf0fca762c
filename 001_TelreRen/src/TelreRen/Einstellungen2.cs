/*
 * Builds a settings menu as a list of translated rows, each with a click action that opens another
 * activity or a rating dialog. OnResume rebuilds the whole list every time: it sets the database
 * paths, reads the current Schueler, fills data, adds a header and footer, and attaches the
 * adapter last. The language row is added only when that Schueler allows switching. OnCreate only
 * prepares an untitled fullscreen window. OnListItemClick maps a clicked position back to an entry
 * in data and runs its action.
 */
using System;

using Android.App;
using Android.Widget;
using Android.OS;
using Android.Content;
using Android.Content.PM;
using Android.Views;
using System.Collections.Generic;
using TelreRen.MyList.MyView;
using TelreRen.MyList.MyAdapter;
using BribeVo;

namespace TelreRen
{
	[Activity (Label = "Einstellungen", ScreenOrientation = ScreenOrientation.Landscape, Theme="@android:style/Theme.NoTitleBar", ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize)]
	public class Einstellungen2 : ListActivity
	{
		/// <summary>
		/// Rows in display order. OnListItemClick reads it with position minus one because the
		/// header view takes list position 0.
		/// </summary>
		List<MyColoredTextArrowItem> data=null;

		protected override void OnResume ()
		{
			base.OnResume ();
			// The paths are set before GetSchueler so that the read uses databases in the app's
			// files directory.
			DBController.SetupDatabasePaths(ApplicationContext.FilesDir+"/fenvizaschueler.sqlite",ApplicationContext.FilesDir+"/Katalog_042018v2.sqlite");
			// The adapter is dropped and the layout set again, so the header and footer below are
			// added before a new adapter is attached at the end.
			ListAdapter=null;
			SetContentView (Resource.Layout.MyListLayoutTop);
			Schueler schueler=DBController.GetSchueler();

			data=new List<MyColoredTextArrowItem>();

			data.Add (new MyColoredTextArrowItem(Tools.get_translation("Klassenauswahl"),()=>{StartActivity(typeof(KlassenActivity));},75,155,209,true));
			// The language row exists only when DarfSpracheWechseln is true, which shifts every
			// later row up by one position. Clicks still work because they index data rather than
			// fixed positions.
			if(schueler.DarfSpracheWechseln){
				data.Add (new MyColoredTextArrowItem(Tools.get_translation("Sprachauswahl"),()=>{StartActivity(typeof(SprachauswahlActivity));},75,155,209,true));
			}

			data.Add (new MyColoredTextArrowItem(Tools.get_translation("Zugangsdaten"),()=>{
				Intent intent=new Intent(this,typeof(ZugangsdatenActivity));
				// ClearTop means that if ZugangsdatenActivity is already in the task, the
				// activities above it are closed and that instance is reused instead of stacking a
				// second one.
				intent.AddFlags(ActivityFlags.ClearTop);
				StartActivity(intent);
			},110,165,64,true));
			data.Add (new MyColoredTextArrowItem(Tools.get_translation("Synchronisation"),()=>{StartActivity(typeof(SynchronisationActivity));},110,165,64,true));
			data.Add (new MyColoredTextArrowItem(Tools.get_translation("Download"),()=>{StartActivity(typeof(DownloadActvity));},110,165,64,true));
			data.Add (new MyColoredTextArrowItem(Tools.get_translation("Sonstiges"),()=>{StartActivity(typeof(SonstigesActivity));},110,165,64,true));
			data.Add (new MyColoredTextArrowItem(Tools.get_translation("App bewerten"),()=>{
				AlertDialog.Builder builder=new AlertDialog.Builder(this);
				builder.SetMessage("Wenn Ihnen 360° online gefällt, dann bewerten Sie 360° online bitte. Vielen Dank für Ihre Unterstützung!");
				builder.SetPositiveButton("OK",(a,b)=>{
					try{
						// If no installed app can handle the market: URI, the
						// ActivityNotFoundException is reported through SendException instead of
						// ending the app.
						this.StartActivity(new Intent(Intent.ActionView,Android.Net.Uri.Parse("market://details?id=de.sylevex.dalvinix")));
					}catch(ActivityNotFoundException e){
						DalviNixApplication.SendException(e,"KontoActivity",this,"Unbekannter Fehler. Der Vorgang konnte nicht ausgeführt werden",true);
					}
				});
				builder.SetNegativeButton(Tools.get_translation("Abbrechen"),(a,b)=>{
				});
				builder.Show();
			},159,159,159,false));
			data.Add (new MyColoredTextArrowItem(Tools.get_translation("Impressum"),()=>{
				Intent intent=new Intent(this,typeof(ImpressumActivity));
				StartActivity(intent);
			},159,159,159,true));

			LinearLayout headerview = (LinearLayout)this.LayoutInflater.Inflate (Resource.Layout.activity_header_normal, null, false);
		
			TextView header = headerview.FindViewById<TextView> (Resource.Id.Text);
			LinearLayout footerview = (LinearLayout)this.LayoutInflater.Inflate (Resource.Layout.activity_footer, null, false);
			header.Text = Tools.get_translation ("Einstellungen");
			// Any exception from adding the header is ignored, and the list is still built.
			try{
				ListView.AddHeaderView (headerview);
			}catch(Exception x){
			}
			ListView.AddFooterView (footerview);

			ListAdapter=new MyStaticGenericAdapter<MyColoredTextArrowItem>(true,this,data);

		}
		protected override void OnCreate (Bundle bundle)
		{
			base.OnCreate (bundle);
			// The window feature must be requested before any content is set, which here happens
			// later in OnResume.
			RequestWindowFeature(WindowFeatures.NoTitle);
			Window.SetFlags(WindowManagerFlags.Fullscreen, WindowManagerFlags.Fullscreen);
		}
		protected override void OnListItemClick (ListView l, View v, int position, long id)
		{
			try{
				// Position 0 is the header and does nothing. Positions 1 to data.Count run
				// data[position-1]. Larger positions, such as the footer, are ignored. With all
				// eight rows present, the footer sits at position 9.
				if(position==0){
				}else if (position<=data.Count){
					data[position-1].methode();
				}
			}catch(Exception e){
				DalviNixApplication.SendException(e,"KontoActivity",this,"Unbekannter Fehler. Der Vorgang konnte nicht ausgeführt werden",true);
			}

		}
	}
}
