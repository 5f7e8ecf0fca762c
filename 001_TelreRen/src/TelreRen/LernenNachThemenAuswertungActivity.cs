/*
 * Shows per-topic learning results for every selected class. Each class gets a plain header row
 * with its name, followed by one row per topic. A topic row gives its number and title, the
 * correct-answer count out of the total, a percentage and the topic's colour. Everything is built
 * once in OnCreate, and every row has an empty action.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.OS;
using Android.Content.PM;
using System.Linq;
using TelreRen.MyList.MyAdapter;
using TelreRen.MyList.MyView;
using Android.Widget;
using Android.Views;
using Android.Util;

namespace TelreRen
{
    [Activity(Label = "Lernen nach Themen", Theme = "@android:style/Theme.NoTitleBar", ConfigurationChanges = Android.Content.PM.ConfigChanges.Keyboard | Android.Content.PM.ConfigChanges.KeyboardHidden, ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
	public class LernenNachThemenAuswertungActivity : ListActivity
	{
		protected override void OnCreate(Bundle bundle)
		{
			base.OnCreate(bundle);

            try
            {
                RequestWindowFeature(WindowFeatures.NoTitle);
                Window.SetFlags(WindowManagerFlags.Fullscreen, WindowManagerFlags.Fullscreen);

                SetContentView(Resource.Layout.fragenListe);

                List<MyGenericView> data = new List<MyGenericView>();

                BribeVo.DBController.SetupDatabasePaths(ApplicationContext.FilesDir + "/fenvizaschueler.sqlite", ApplicationContext.FilesDir + "/" + "Katalog_042018v2.sqlite");

                // Only classes whose IsSelected is non-zero are listed. A class with no topics
                // still gets its header row.
                IEnumerable<BribeVo.GewaehlteKlasse> selectedClasses = BribeVo.DBController.GetSelectedClassesFaster(true).Where(x => x.IsSelected != 0);
                foreach (BribeVo.GewaehlteKlasse selectedClass in selectedClasses)
                {
                    data.Add(new MyPlainHeaderItem(selectedClass.Name));
                    foreach(BribeVo.Thema thema in selectedClass.Themen)
                    {
                        // The translated "AnzFragenKorrekt" text is used as a format string and
                        // filled with the correct count and the question count.
                        string subtitle = string.Format(Tools.get_translation("AnzFragenKorrekt"), thema.AnzKorrekteAntworten, thema.AnzFragen);

						string percent;
						// A topic with no questions shows 0% directly, which avoids dividing by
						// zero. Otherwise the ratio times 100 is rounded and formatted without
						// decimals.
						if (thema.AnzFragen > 0)
						{
							percent = (Math.Round((thema.AnzKorrekteAntworten / thema.AnzFragen) * 100)).ToString("N0") + "%";
						}
						else
						{
							percent = "0%";
						}

						data.Add(new MyTextSubTitleTextItem(false,  thema.Sortierung + ". " + thema.Bezeichnung, subtitle, percent, thema.UIFarbe, () => { }));
					}
                }

                // Add Header to page
                LinearLayout header = (LinearLayout)LayoutInflater.Inflate(Resource.Layout.header, null);
                TextView title = header.FindViewById<TextView>(Resource.Id.title);


                Android.Graphics.Color colorUp = new Android.Graphics.Color(0, 96, 171);
                Android.Graphics.Color colorDown = new Android.Graphics.Color(0, 116, 191);
				// Three gradient stops run top to bottom. Because colorUp is the darker blue, the
				// header is lighter at the top and bottom and darker in the middle.
				int[] colors = new int[] { colorDown.ToArgb(), colorUp.ToArgb(), colorDown.ToArgb() };

                Android.Graphics.Drawables.GradientDrawable gradient = new Android.Graphics.Drawables.GradientDrawable(Android.Graphics.Drawables.GradientDrawable.Orientation.TopBottom, colors);
                header.SetBackgroundDrawable(gradient);

                title.Text = Tools.get_translation("Lernen nach Themen");


                // The header is added before the adapter is set, so it becomes list position 0
                // above the class and topic rows.
                ListView.AddHeaderView(header);

                ListAdapter = new MyGenericAdapter<MyGenericView>(false, this, data);
            }
            catch (Exception e)
            {
                DalviNixApplication.SendException(e, "LernenNachThemenAuswertungActivity", this, "Unbekannter Fehler. Der Vorgang konnte nicht ausgeführt werden", true);
            }
		}
	}
}
