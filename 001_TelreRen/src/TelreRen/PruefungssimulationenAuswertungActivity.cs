/*
 * Lists every stored exam simulation returned by DBController.GetSimulationen() and opens the
 * breakdown screen for the one tapped. OnCreate makes one MyTextSubTitleTextItem per simulation,
 * showing its class, its date with an optional Vorprüfung marker, and its pass status, then binds
 * them under a header. Tapping a row starts PruefungssimulationDetailAuswertungActivity with the
 * simulation's ID under "PruefungID". No question sort order is passed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Java.IO;
using TelreRen.MyList.MyView;
using TelreRen.MyList.MyAdapter;
using TelreRen.MyList;
using BribeVo;

namespace TelreRen
{
	[Activity(Label = "PruefungssimulationAuswertungActivity", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait, ConfigurationChanges = Android.Content.PM.ConfigChanges.KeyboardHidden | Android.Content.PM.ConfigChanges.Orientation, Theme = "@android:style/Theme.NoTitleBar")]
	public class PruefungssimulationenAuswertungActivity : ListActivity
	{
		/// <summary>
		/// Row models. List position p shows items[p - 1] because the header takes position 0.
		/// </summary>
		private List<MyTextSubTitleTextItem> items;

		protected override void OnDestroy()
		{
			base.OnDestroy();
			items = null;
			GC.Collect();
		}

		protected override void OnListItemClick(ListView l, View v, int position, long id)
		{
			try
			{
				// Skips the header at position 0 and any position past the last row.
				if ((position > 0) && (position <= items.Count))
				{
					items[position - 1].methode();
				}
			}
			catch
			{
				// Unlike the detail screens, a failure here shows a short toast and closes this
				// activity rather than reporting the exception.
				Toast.MakeText(this, "Unbekannter Fehler. Der Vorgang konnte nicht ausgeführt werden", ToastLength.Short).Show();
				this.Finish();
			}
		}

		protected override void OnCreate(Bundle bundle)
		{
			base.OnCreate(bundle);

			try
			{
				GC.Collect();
				RequestWindowFeature(WindowFeatures.NoTitle);
				this.Window.SetFlags(Android.Views.WindowManagerFlags.Fullscreen, Android.Views.WindowManagerFlags.Fullscreen);
				this.SetContentView(Resource.Layout.mylistview);
				items = new List<MyTextSubTitleTextItem>();

				BribeVo.DBController.SetupDatabasePaths(ApplicationContext.FilesDir + "/fenvizaschueler.sqlite", ApplicationContext.FilesDir + "/Katalog_042018v2.sqlite");

				List<Pruefungsimulations> pruefungen = DBController.GetSimulationen();
				foreach (Pruefungsimulations pruefung in pruefungen)
				{
					// The ID is copied into a per-iteration local for the lambda below to capture.
					long tmpid = pruefung.ID;
					Pruefungsimulations tmppruefung = pruefung;
					string maintitle = Tools.get_translation("Klasse") + " " + pruefung.Klasse;
					string texttop = pruefung.Datum.ToString();
					// A Vorpruefung value of 1 appends the translated marker to the date line. Any
					// other value leaves the date alone.
					if (pruefung.Vorpruefung == 1)
						texttop = texttop + " " + Tools.get_translation("Vorprüfung");

					// Shows the stored Bestanden flag, where 1 means passed and any other value
					// means failed. It does not recompute the verdict the way the breakdown screen
					// does.
					string textbottom = (pruefung.Bestanden == 1) ? Tools.get_translation("bestanden") : Tools.get_translation("nicht bestanden");
					items.Add(new MyTextSubTitleTextItem(true, maintitle, texttop, textbottom, null, () =>
					{
						Intent intent = new Intent(this, typeof(PruefungssimulationDetailAuswertungActivity));
						// The key "PruefungID" matches what the breakdown screen reads. That
						// screen forwards the ID under the lowercase key "pruefungID".
						intent.PutExtra("PruefungID", tmpid);

						intent.AddFlags(ActivityFlags.ClearTop);
						StartActivity(intent);
					}));
				}

				LinearLayout headerView = (LinearLayout)LayoutInflater.Inflate(Resource.Layout.myheadertitle, null);
				TextView headertitle = headerView.FindViewById<TextView>(Resource.Id.titleText);
				headertitle.Text = Tools.get_translation("Prüfungssimulationen");

				ListView.AddHeaderView(headerView);

				var adapter = new MyStaticGenericAdapter<MyTextSubTitleTextItem>(true, this, items);
				ListAdapter = adapter;
			}
			catch (Exception ex)
			{
				DalviNixApplication.SendException(ex, "PruefungssimulationAuswertungActivity", this, "Unbekannter Fehler. Der Vorgang konnte nicht ausgeführt werden");
			}
		}
	}
}
