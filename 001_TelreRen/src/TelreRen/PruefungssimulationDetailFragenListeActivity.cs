/*
 * Lists the question numbers of one category picked on the breakdown screen, and opens the
 * per-question evaluation when a row is tapped. OnCreate reads the parallel arrays fragenids and
 * fragennummern, the pruefungID and an optional fragensortierung from the intent. It builds one
 * MyTextArrowItem per question and binds them between a translated title header and a footer. Each
 * row's action starts PruefungssimulationenFrageAuswertungActivity with pruefungID and that
 * question's ID.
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
	[Activity(Label = "PruefungssimulationListe", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait, ConfigurationChanges = Android.Content.PM.ConfigChanges.KeyboardHidden | Android.Content.PM.ConfigChanges.Orientation, Theme = "@android:style/Theme.NoTitleBar")]
	public class PruefungssimulationDetailFragenListeActivity : ListActivity
	{
		/// <summary>
		/// Row models. List position p shows data[p - 1] because the header sits at position 0.
		/// </summary>
		private List<MyTextArrowItem> data = null;

		protected override void OnListItemClick(ListView l, View v, int position, long id)
		{
			try
			{
				// The bounds skip both the header at position 0 and the footer, which sits at
				// position data.Count + 1.
				if ((position > 0) && (position <= data.Count))
				{
					data[position - 1].methode();
				}
			}
			catch (Exception ex)
			{
				DalviNixApplication.SendException(ex, "PruefungssimulationDetailFragenListeActivity", this, "Unbekannter Fehler. Der Vorgang konnte nicht ausgeführt werden");
			}
		}

		protected override void OnCreate(Bundle bundle)
		{
			base.OnCreate(bundle);
			try
			{
				RequestWindowFeature(WindowFeatures.NoTitle);
				this.Window.SetFlags(Android.Views.WindowManagerFlags.Fullscreen, Android.Views.WindowManagerFlags.Fullscreen);
				BribeVo.DBController.SetupDatabasePaths(ApplicationContext.FilesDir + "/fenvizaschueler.sqlite", ApplicationContext.FilesDir + "/Katalog_042018v2.sqlite");

				this.SetContentView(Resource.Layout.mylistview);
				this.data = new List<MyTextArrowItem>();

				string myTitle = null;
				int[] fragenids = null;
				long pruefungID = 0;
				int[] fragennummern = null;

				int[] fragensortierung = null;

				myTitle = Intent.GetStringExtra("title");
				fragenids = Intent.GetIntArrayExtra("fragenids");
				fragennummern = Intent.GetIntArrayExtra("fragennummern");
				// Defaults to 0 when the extra is missing.
				pruefungID = Intent.GetLongExtra("pruefungID", 0);

				fragensortierung = Intent.GetIntArrayExtra("fragensortierung");

				// Without a sort order, rows follow the order of fragenids, and fragennummern[i]
				// supplies the label for fragenids[i]. A missing fragenids array makes the foreach
				// throw into the catch below.
				if ((fragensortierung == null) || (fragensortierung.Length < 1))
				{
					int i = 0;
					foreach (int tmpfrageid in fragenids)
					{
						// tmpfrageid is a fresh variable on each iteration, so each row's lambda
						// opens its own question.
						data.Add(new MyTextArrowItem(fragennummern[i].ToString(), () =>
						{

							Intent intent = new Intent(this, typeof(PruefungssimulationenFrageAuswertungActivity));
							intent.PutExtra("pruefungID", pruefungID);
							intent.PutExtra("frageid", tmpfrageid);

							intent.AddFlags(ActivityFlags.ClearTop);
							StartActivity(intent);
						}));
						i++;
					}
				}
				else
				{
					// With a sort order, rows follow fragensortierung. For each number in it,
					// every matching entry in fragennummern is added, with its ID taken from the
					// same index. For example, sort [7, 3], numbers [3, 7] and IDs [30, 70] give
					// row "7" for ID 70, then row "3" for ID 30. Numbers missing from the sort
					// order are not shown.
					foreach (int sortiernr in fragensortierung)
					{
						// Index into fragennummern and fragenids. It restarts at 0 for each sort
						// number and advances on every entry, matching or not.
						int i = 0;
						foreach (int frageniNr in fragennummern)
						{
							if (frageniNr == sortiernr)
							{
								// Copied into a local so the lambda captures this ID and not the
								// changing index.
								int tmpfrageid = fragenids[i];
								data.Add(new MyTextArrowItem(frageniNr.ToString(), () =>
								{

									Intent intent = new Intent(this, typeof(PruefungssimulationenFrageAuswertungActivity));
									intent.PutExtra("pruefungID", pruefungID);
									intent.PutExtra("frageid", tmpfrageid);

									intent.AddFlags(ActivityFlags.ClearTop);
									StartActivity(intent);
								}));
							}
							i++;
						}
					}
				}



				LinearLayout headerView = (LinearLayout)LayoutInflater.Inflate(Resource.Layout.myheadertitle, null);
				TextView headertitle = headerView.FindViewById<TextView>(Resource.Id.titleText);
				// Translates the untranslated title that the breakdown screen sent.
				headertitle.Text = Tools.get_translation(myTitle);
				// The footer comes from the mymenutastenbarheader layout and is added after the
				// header.
				LinearLayout footerView = (LinearLayout)LayoutInflater.Inflate(Resource.Layout.mymenutastenbarheader, null);

				ListView.AddHeaderView(headerView);
				ListView.AddFooterView(footerView);

				var adapter = new MyStaticGenericAdapter<MyTextArrowItem>(true, this, data);
				ListAdapter = adapter;

			}
			catch (Exception ex)
			{
				DalviNixApplication.SendException(ex, "PruefungssimulationDetailFragenListeActivity", this, "Unbekannter Fehler. Der Vorgang konnte nicht ausgeführt werden");
			}
		}

		protected override void OnDestroy()
		{
			base.OnDestroy();
			// Drops the row list, whose lambdas capture this activity, and then forces a
			// collection.
			data = null;
			GC.Collect();
		}
	}
}
