/*
 * Shows the results breakdown for one stored exam simulation, identified by the "PruefungID"
 * intent extra. OnCreate loads the simulation and builds a flat list of MyColoredTextItem rows in
 * display order: a pass/fail verdict per class, then the Grundstoff counts, then counts for each
 * Zusatzstoff class. It binds these rows to the list under a header view. Count rows with a
 * nonzero value carry an action that gathers the matching question IDs and numbers and opens
 * PruefungssimulationDetailFragenListeActivity. OnListItemClick maps a tapped position back into
 * data, offset by one for the header, and runs that action.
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
	[Activity(Label = "Simulationsbewertung", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait, ConfigurationChanges = Android.Content.PM.ConfigChanges.KeyboardHidden | Android.Content.PM.ConfigChanges.Orientation, Theme = "@android:style/Theme.NoTitleBar")]
	public class PruefungssimulationDetailAuswertungActivity : ListActivity
	{
		/// <summary>
		/// Row models in display order. List position p shows data[p - 1] because the header view
		/// takes position 0. The list is dropped in OnDestroy.
		/// </summary>
		private List<MyColoredTextItem> data = null;

		protected override void OnListItemClick(ListView l, View v, int position, long id)
		{
			try
			{
				// The lower bound skips the header at position 0, and the upper bound skips any
				// position past the last row.
				if ((position > 0) && (position <= data.Count))
				{
					// Tapping a row whose is_enabled() is false does nothing.
					if (data[position - 1].is_enabled())
					{
						data[position - 1].methode();
					}
				}
			}
			catch (Exception ex)
			{
				// An exception thrown by a row action goes to SendException together with this
				// activity and a user-facing message, and the tap is then dropped.
				DalviNixApplication.SendException(ex, "PruefungssimulationDetailAuswertungActivity", this, "Unbekannter Fehler. Der Vorgang konnte nicht ausgeführt werden");
			}
		}

		/// <summary>
		/// Returns true only when an active network exists and is connected or connecting; a null
		/// ActiveNetworkInfo gives false.
		/// </summary>
		public bool isOnline()
		{
			Android.Net.ConnectivityManager cm = (Android.Net.ConnectivityManager)GetSystemService(Context.ConnectivityService);
			return cm.ActiveNetworkInfo != null && cm.ActiveNetworkInfo.IsConnectedOrConnecting;
		}

		protected override void OnCreate(Bundle bundle)
		{
			base.OnCreate(bundle);
			try
			{
				// RequestWindowFeature has to run before SetContentView, because Android rejects
				// window features once content has been set.
				RequestWindowFeature(WindowFeatures.NoTitle);
				this.Window.SetFlags(Android.Views.WindowManagerFlags.Fullscreen, Android.Views.WindowManagerFlags.Fullscreen);
				// Points DBController at the two SQLite files in the app's internal files
				// directory before any simulation data is read.
				BribeVo.DBController.SetupDatabasePaths(ApplicationContext.FilesDir + "/fenvizaschueler.sqlite", ApplicationContext.FilesDir + "/Katalog_042018v2.sqlite");

				this.SetContentView(Resource.Layout.mylistview);
				this.data = new List<MyColoredTextItem>();

				long pruefungID = -1;
				int[] fragensortierung = null;
				// Defaults to -1 when the caller set no "PruefungID" extra. The value is passed
				// unchanged to PruefungsSimulation and to every question list opened from here.
				pruefungID = Intent.GetLongExtra("PruefungID", (long)-1);
				bool sync = false;
				sync = Intent.GetBooleanExtra("sync", false);

				// The value is null when the caller set no sort order, as the simulation list
				// screen does. It is only forwarded, and the question list falls back to plain
				// order when it is null or empty.
				fragensortierung = Intent.GetIntArrayExtra("fragensortierung");

				ISharedPreferences Settings = GetSharedPreferences("settings", 0);
				int connectiontyp = Settings.GetInt("connectiontyp", 0);

				BribeVo.DBController.SetupDatabasePaths(ApplicationContext.FilesDir + "/fenvizaschueler.sqlite", ApplicationContext.FilesDir + "/Katalog_042018v2.sqlite");
				BribeVo.PruefungsSimulation sim = new BribeVo.PruefungsSimulation(pruefungID);

				if (sim != null)
				{
					// Converts 20dp and 5dp into pixels for right padding. At density 2.0 this
					// gives 40 px and 10 px. The 5dp value is used for section heading rows and
					// the 20dp value for every other row.
					int paddingright = (int)(20 * this.Resources.DisplayMetrics.Density);
					int paddingrightzusatz = (int)(5f * this.Resources.DisplayMetrics.Density);
					// Find returns the first entry matching IsGrundstoff. Its fault points and
					// hard-question misses are added to each Zusatzstoff class below. If no entry
					// matches, pfragen is null, the next line throws, and the outer catch takes
					// over.
					PruefungsFragen pfragen = sim.PruefungsFragenListe.Find(PruefungsFragen.IsGrundstoff);

					int summefehlergs = pfragen.SummeFehler;
					int anzahlfalscheschwierigefragen = pfragen.AnzahlFalscheSchwierigeFragen;

					data.Add(new MyColoredTextItem(Tools.get_translation("Gesamtauswertung"), "", false, false, () => {

					}, paddingright));

					// Each Zusatzstoff entry stands for one class. A class verdict combines that
					// entry with the shared Grundstoff figures.
					IEnumerable<PruefungsFragen> pfragenzusatzlist = (from PruefungsFragen x in sim.PruefungsFragenListe where x.Art == FragenType.Zusatzstoff select x);
					foreach (PruefungsFragen tmppf in pfragenzusatzlist)
					{
						// Entries with an empty Klasse get no verdict row, but they still get a
						// detail section in the second loop below.
						if (!String.IsNullOrEmpty(tmppf.Klasse))
						{
							string bestadenId = Tools.get_translation("bestanden");
							
							// The first fail rule compares combined fault points with the limit
							// stored on the Zusatzstoff entry. For example, Grundstoff 6 plus
							// Zusatzstoff 5 gives 11, which is over a limit of 10 and fails; a
							// total of exactly 10 passes.
							if ((summefehlergs + tmppf.SummeFehler) > tmppf.ErlaubteFehlerpunkte)
								bestadenId = Tools.get_translation("nicht bestanden");


							// The second fail rule is independent of points: two or more wrongly
							// answered hard questions across both parts fail the class. For
							// example, 1 plus 1 gives 2 and fails, even within the point limit.
							if (tmppf.AnzahlFalscheSchwierigeFragen + anzahlfalscheschwierigefragen >= 2)
								bestadenId = Tools.get_translation("nicht bestanden");



							data.Add(new MyColoredTextItem(Tools.get_translation("Klasse") + " " + tmppf.Klasse, bestadenId, false, false, () => {

							}, paddingright));

						   
						}
					}

					// Heading row for the Grundstoff section, using the narrower 5dp padding.
					data.Add(new MyColoredTextItem(Tools.get_translation("Grundstoff"), "", false, true, () => {

					}, paddingrightzusatz));
					// Shows only the Grundstoff points, with no limit, because the limit belongs
					// to each Zusatzstoff entry.
					data.Add(new MyColoredTextItem(Tools.get_translation("Fehlerpunkte"), summefehlergs.ToString(), false, false, () => {

					}, paddingright));

					// A count row gets a navigation action only when its count is above zero. A
					// zero count gets a row with an empty action. The same pattern repeats for
					// every count row below.
					if (pfragen.AnzahlRichtigeAntworten > 0)
					{
						data.Add(new MyColoredTextItem(Tools.get_translation("Anzahl richtige Antworten"), pfragen.AnzahlRichtigeAntworten.ToString(), true, false, () =>
							{
								if (pfragen.AnzahlRichtigeAntworten > 0)
								{
									// Builds the extras that the question list reads. The title is
									// translated there, so it is passed untranslated. fragenids
									// and fragennummern are parallel arrays, index for index.
									// pruefungID and the unchanged sort order are passed too.
									Intent intent = new Intent(this, typeof(PruefungssimulationDetailFragenListeActivity));
									intent.PutExtra("title", "Richtig beantwortete Fragen");

									List<int> idlist = new List<int>();
									List<int> nrlist = new List<int>();

									foreach (Frage frage in pfragen.Fragen)
									{
										// IstRichtig 1 marks a correct answer and 0 a wrong one.
										// Any other value falls into neither list.
										if (frage.IstRichtig == 1)
										{
											idlist.Add(frage.ID);
											nrlist.Add(frage.Nr);
										}
									}

									intent.PutExtra("fragenids", idlist.ToArray());
									intent.PutExtra("pruefungID", pruefungID);
									intent.PutExtra("fragennummern", nrlist.ToArray());
									intent.PutExtra("fragensortierung", fragensortierung);

									// ClearTop: if the target activity already exists in the task,
									// the activities above it are removed and that instance
									// receives the intent.
									intent.AddFlags(ActivityFlags.ClearTop);
									StartActivity(intent);
								}

							}, paddingright));
					}
					else
					{
						data.Add(new MyColoredTextItem(Tools.get_translation("Anzahl richtige Antworten"), pfragen.AnzahlRichtigeAntworten.ToString(), false, false, () => {

						}, paddingright));
					}

					if (pfragen.AnzahlFalscheAntworten > 0)
					{
						data.Add(new MyColoredTextItem(Tools.get_translation("Anzahl falsche Antworten"), pfragen.AnzahlFalscheAntworten.ToString(), true, false, () =>
							{
								if (pfragen.AnzahlFalscheAntworten > 0)
								{
									Intent intent = new Intent(this, typeof(PruefungssimulationDetailFragenListeActivity));
									intent.PutExtra("title", "Falsch beantwortete Fragen");

									List<int> idlist = new List<int>();
									List<int> nrlist = new List<int>();

									foreach (Frage frage in pfragen.Fragen)
									{
										if (frage.IstRichtig == 0)
										{
											idlist.Add(frage.ID);
											nrlist.Add(frage.Nr);
										}
									}

									intent.PutExtra("fragenids", idlist.ToArray());
									intent.PutExtra("pruefungID", pruefungID);
									intent.PutExtra("fragennummern", nrlist.ToArray());
									intent.PutExtra("fragensortierung", fragensortierung);

									intent.AddFlags(ActivityFlags.ClearTop);
									StartActivity(intent);

								}

							}, paddingright));
					}
					else
					{
						data.Add(new MyColoredTextItem(Tools.get_translation("Anzahl falsche Antworten"), pfragen.AnzahlFalscheAntworten.ToString(), false, false, () => {

						}, paddingright));
					}
					if (pfragen.AnzahlFalscheSchwierigeFragen > 0)
					{
						data.Add(new MyColoredTextItem(Tools.get_translation("Anzahl falsch beantwortete schwierige Fragen"), pfragen.AnzahlFalscheSchwierigeFragen.ToString(), true, false,
						   () =>
						   {
							   if (pfragen.AnzahlFalscheSchwierigeFragen > 0)
							   {
								   Intent intent = new Intent(this, typeof(PruefungssimulationDetailFragenListeActivity));
								   intent.PutExtra("title", "Falsch beantwortete schwierige Fragen");

								   List<int> idlist = new List<int>();
								   List<int> nrlist = new List<int>();

								   foreach (Frage frage in pfragen.Fragen)
								   {
									   // A hard question is chosen here as a wrong answer whose
									   // GewFehler equals 5.
									   if ((frage.IstRichtig == 0) && (frage.GewFehler == 5))
									   {
										   idlist.Add(frage.ID);
										   nrlist.Add(frage.Nr);
									   }
								   }

								   intent.PutExtra("fragenids", idlist.ToArray());
								   intent.PutExtra("pruefungID", pruefungID);
								   intent.PutExtra("fragennummern", nrlist.ToArray());
								   intent.PutExtra("fragensortierung", fragensortierung);

								   intent.AddFlags(ActivityFlags.ClearTop);
								   StartActivity(intent);
							   }

						   }, paddingright));
					}
					else
					{
						data.Add(new MyColoredTextItem(Tools.get_translation("Anzahl falsch beantwortete schwierige Fragen"), pfragen.AnzahlFalscheSchwierigeFragen.ToString(), false, false, () => {

						}, paddingright));
					}



					// Second pass over the same Zusatzstoff entries, building one detail section
					// per class. Entries with an empty Klasse are included here.
					IEnumerable<PruefungsFragen> pfragenzusatzlist2 = (from PruefungsFragen x in sim.PruefungsFragenListe where x.Art == FragenType.Zusatzstoff select x);
					foreach (PruefungsFragen tmppf in pfragenzusatzlist2)
					{
						string zusatzstofftitle = Tools.get_translation("Zusatzstoff") + " " + tmppf.Klasse;
						data.Add(new MyColoredTextItem(zusatzstofftitle, "", false, true, () => {

						}, paddingrightzusatz));
						// Shows only this class's own points against its limit, formatted for
						// example as "4 / 10". The verdict above used the sum with Grundstoff
						// instead.
						data.Add(new MyColoredTextItem(Tools.get_translation("Fehlerpunkte"), tmppf.SummeFehler.ToString() + " / " + tmppf.ErlaubteFehlerpunkte, false, false, () =>
						   {

						   }, paddingright));
						if (tmppf.AnzahlRichtigeAntworten > 0)
						{
							// The lambda captures tmppf. Since C# 5 each foreach iteration gets a
							// fresh variable, so every row opens the questions of its own class.
							data.Add(new MyColoredTextItem(Tools.get_translation("Anzahl richtige Antworten"), tmppf.AnzahlRichtigeAntworten.ToString(), true, false, () =>
								{
									if (tmppf.AnzahlRichtigeAntworten > 0)
									{
										Intent intent = new Intent(this, typeof(PruefungssimulationDetailFragenListeActivity));
										intent.PutExtra("title", "Richtig beantwortete Fragen");

										List<int> idlist = new List<int>();
										List<int> nrlist = new List<int>();

										foreach (Frage frage in tmppf.Fragen)
										{
											if (frage.IstRichtig == 1)
											{
												idlist.Add(frage.ID);
												nrlist.Add(frage.Nr);
											}
										}

										intent.PutExtra("fragenids", idlist.ToArray());
										intent.PutExtra("pruefungID", pruefungID);
										intent.PutExtra("fragennummern", nrlist.ToArray());
										intent.PutExtra("fragensortierung", fragensortierung);

										intent.AddFlags(ActivityFlags.ClearTop);
										StartActivity(intent);
									}

								}, paddingright));
						}
						else
						{
							data.Add(new MyColoredTextItem(Tools.get_translation("Anzahl richtige Antworten"), tmppf.AnzahlRichtigeAntworten.ToString(), false, false, () => {

							}, paddingright));
						}

						if (tmppf.AnzahlFalscheAntworten > 0)
						{
							data.Add(new MyColoredTextItem(Tools.get_translation("Anzahl falsche Antworten"), tmppf.AnzahlFalscheAntworten.ToString(), true, false, () =>
								{
									if (tmppf.AnzahlFalscheAntworten > 0)
									{
										Intent intent = new Intent(this, typeof(PruefungssimulationDetailFragenListeActivity));
										intent.PutExtra("title", "Falsch beantwortete Fragen");

										List<int> idlist = new List<int>();
										List<int> nrlist = new List<int>();

										foreach (Frage frage in tmppf.Fragen)
										{
											if (frage.IstRichtig == 0)
											{
												idlist.Add(frage.ID);
												nrlist.Add(frage.Nr);
											}
										}

										intent.PutExtra("fragenids", idlist.ToArray());
										intent.PutExtra("pruefungID", pruefungID);
										intent.PutExtra("fragennummern", nrlist.ToArray());
										intent.PutExtra("fragensortierung", fragensortierung);

										intent.AddFlags(ActivityFlags.ClearTop);
										StartActivity(intent);
									}

								}, paddingright));
						}
						else
						{
							data.Add(new MyColoredTextItem(Tools.get_translation("Anzahl falsche Antworten"), tmppf.AnzahlFalscheAntworten.ToString(), false, false, () => {

							}, paddingright));
						}
						if (tmppf.AnzahlFalscheSchwierigeFragen > 0)
						{
							data.Add(new MyColoredTextItem(Tools.get_translation("Anzahl falsch beantwortete schwierige Fragen"), tmppf.AnzahlFalscheSchwierigeFragen.ToString(), true, false,
							() =>
							{
								if (tmppf.AnzahlFalscheSchwierigeFragen > 0)
								{
									Intent intent = new Intent(this, typeof(PruefungssimulationDetailFragenListeActivity));
									intent.PutExtra("title", "Falsch beantwortete schwierige Fragen");

									List<int> idlist = new List<int>();
									List<int> nrlist = new List<int>();

									foreach (Frage frage in tmppf.Fragen)
									{
										if ((frage.IstRichtig == 0) && (frage.GewFehler == 5))
										{
											idlist.Add(frage.ID);
											nrlist.Add(frage.Nr);
										}
									}

									intent.PutExtra("fragenids", idlist.ToArray());
									intent.PutExtra("pruefungID", pruefungID);
									intent.PutExtra("fragennummern", nrlist.ToArray());
									intent.PutExtra("fragensortierung", fragensortierung);

									intent.AddFlags(ActivityFlags.ClearTop);
									StartActivity(intent);
								}

							}, paddingright));
						}
						else
						{
							data.Add(new MyColoredTextItem(Tools.get_translation("Anzahl falsch beantwortete schwierige Fragen"), tmppf.AnzahlFalscheSchwierigeFragen.ToString(), false, false, () => {

							}, paddingright));
						}
					}

				}


				// The header is added before the adapter is assigned, so it sits at list position
				// 0, which OnListItemClick allows for.
				LinearLayout headerView = (LinearLayout)LayoutInflater.Inflate(Resource.Layout.myheadertitle, null);
				TextView headertitle = headerView.FindViewById<TextView>(Resource.Id.titleText);
				headertitle.Text = Tools.get_translation("Simulationsbewertung");
				ListView.AddHeaderView(headerView);


				// The adapter receives the data list with rows in the order they were added above.
				var adapter = new MyStaticGenericAdapter<MyColoredTextItem>(true, this, data);
				ListAdapter = adapter;

			}
			catch (Exception ex)
			{
				DalviNixApplication.SendException(ex, "PruefungssimulationDetailAuswertungActivity", this, "Unbekannter Fehler. Der Vorgang konnte nicht ausgeführt werden");
			}
		}

		protected override void OnDestroy()
		{
			base.OnDestroy();
			// Drops the row list, whose lambdas capture this activity and the loaded question
			// sets, and then forces a collection.
			data = null;
			GC.Collect();
		}
	}
}
