/*
 * Shows a list of five question counts, 10 to 50, under a translated header and lets the user pick
 * one. OnCreate sets the database paths, adds the header, reads the saved "zufallsfragen" value
 * from the "settings" preferences (20 when none is saved) and marks the matching row checked. A
 * click stores the chosen count in the same preference, moves the check mark to that row, redraws
 * the list and opens FrageActivity with the count as an extra.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using TelreRen.MyList.MyAdapter;
using TelreRen.MyList.MyView;
using BribeVo;
using System;
using System.Collections.Generic;

namespace TelreRen
{
	[Activity(Label = "ZufaelligeFragenAuswahlActivity", ScreenOrientation = ScreenOrientation.SensorLandscape, ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.KeyboardHidden, Theme = "@android:style/Theme.NoTitleBar")]
	public class ZufaelligeFragenAuswahlActivity : ListActivity
		{
			/// <summary>
			/// Rows in display order: index i holds the count (i+1)*10 and appears at list position
			/// i+1, because the header takes position 0.
			/// </summary>
			private List<MyGenericView> data = null;
			protected override void OnListItemClick(ListView l, View v, int position, long id)
			{
				try
				{
					// The header shifts every row by one, so position 1 is data[0]. Positions past
					// the five items are ignored.
					if (position <= 0) return; // Klick auf Header
					if (position > data.Count) return;

					if (position == 1)
					{
						// Commit writes synchronously, so the next OnCreate of this activity reads
						// the new value and checks the same row.
						ISharedPreferences prefs = GetSharedPreferences("settings", FileCreationMode.Private);
						ISharedPreferencesEditor editor = prefs.Edit();
						editor.PutInt("zufallsfragen",10);
						editor.Commit();
						((MyList.MyView.MyTextCheckItemWithArrow)(data[0])).ischecked=true;
						((MyList.MyView.MyTextCheckItemWithArrow)(data[1])).ischecked=false;
						((MyList.MyView.MyTextCheckItemWithArrow)(data[2])).ischecked=false;
						((MyList.MyView.MyTextCheckItemWithArrow)(data[3])).ischecked=false;
						((MyList.MyView.MyTextCheckItemWithArrow)(data[4])).ischecked=false;
					}
					else if (position == 2)
					{
						ISharedPreferences prefs = GetSharedPreferences("settings", FileCreationMode.Private);
						ISharedPreferencesEditor editor = prefs.Edit();
						editor.PutInt("zufallsfragen",20);
						editor.Commit();
						((MyList.MyView.MyTextCheckItemWithArrow)(data[0])).ischecked=false;
						((MyList.MyView.MyTextCheckItemWithArrow)(data[1])).ischecked=true;
						((MyList.MyView.MyTextCheckItemWithArrow)(data[2])).ischecked=false;
						((MyList.MyView.MyTextCheckItemWithArrow)(data[3])).ischecked=false;
						((MyList.MyView.MyTextCheckItemWithArrow)(data[4])).ischecked=false;
					}
					else if (position == 3)
					{
						ISharedPreferences prefs = GetSharedPreferences("settings", FileCreationMode.Private);
						ISharedPreferencesEditor editor = prefs.Edit();
						editor.PutInt("zufallsfragen",30);
						editor.Commit();
						((MyList.MyView.MyTextCheckItemWithArrow)(data[0])).ischecked=false;
						((MyList.MyView.MyTextCheckItemWithArrow)(data[1])).ischecked=false;
						((MyList.MyView.MyTextCheckItemWithArrow)(data[2])).ischecked=true;
						((MyList.MyView.MyTextCheckItemWithArrow)(data[3])).ischecked=false;
						((MyList.MyView.MyTextCheckItemWithArrow)(data[4])).ischecked=false;
					}
					else if (position == 4)
					{
						ISharedPreferences prefs = GetSharedPreferences("settings", FileCreationMode.Private);
						ISharedPreferencesEditor editor = prefs.Edit();
						editor.PutInt("zufallsfragen",40);
						editor.Commit();
						((MyList.MyView.MyTextCheckItemWithArrow)(data[0])).ischecked=false;
						((MyList.MyView.MyTextCheckItemWithArrow)(data[1])).ischecked=false;
						((MyList.MyView.MyTextCheckItemWithArrow)(data[2])).ischecked=false;
						((MyList.MyView.MyTextCheckItemWithArrow)(data[3])).ischecked=true;
						((MyList.MyView.MyTextCheckItemWithArrow)(data[4])).ischecked=false;
					}
					else if (position == 5)
					{
						ISharedPreferences prefs = GetSharedPreferences("settings", FileCreationMode.Private);
						ISharedPreferencesEditor editor = prefs.Edit();
						editor.PutInt("zufallsfragen",50);
						editor.Commit();
						((MyList.MyView.MyTextCheckItemWithArrow)(data[0])).ischecked=false;
						((MyList.MyView.MyTextCheckItemWithArrow)(data[1])).ischecked=false;
						((MyList.MyView.MyTextCheckItemWithArrow)(data[2])).ischecked=false;
						((MyList.MyView.MyTextCheckItemWithArrow)(data[3])).ischecked=false;
						((MyList.MyView.MyTextCheckItemWithArrow)(data[4])).ischecked=true;
					}

					// Redraws the rows so the changed ischecked flags become visible.
					ListView.InvalidateViews();

					var activity = new Intent(this, typeof(FrageActivity));
					// The count is derived from the position. For example, position 3 gives 30,
					// the same value just saved to the preferences.
					activity.PutExtra("zufallsfragen", position*10);
					StartActivity(activity);

					return;
				}
				catch
				{

				}
			}

			protected override void OnCreate(Bundle bundle)
			{
				base.OnCreate(bundle);
				// The title is removed and fullscreen is set before SetContentView, because
				// Android only accepts window features requested before content is set.
				this.RequestWindowFeature(WindowFeatures.NoTitle);
				this.Window.SetFlags(WindowManagerFlags.Fullscreen, WindowManagerFlags.Fullscreen);

				// Set Database paths

				DBController.SetupDatabasePaths(ApplicationContext.FilesDir + "/fenvizaschueler.sqlite",
					ApplicationContext.FilesDir + "/Katalog_042018v2.sqlite");

				// Eliminate 'Default' ListView Header-Divider-Exception
				this.ListAdapter = null;

				// NOTE: set the listactivity layout so that we can add a header
				this.SetContentView(Resource.Layout.listview_generic);

				// Add the header
				var headerView = (LinearLayout)this.LayoutInflater.Inflate(Resource.Layout.listitemheader_generic, null);

				// Tools.get_translation may read the student record through DBController if it is
				// not cached yet. The database paths are set earlier in this method.
				TextView header_left_text = headerView.FindViewById<TextView>(Resource.Id.textView1);
				header_left_text.Text = Tools.get_translation("Zufallsfragen");

				data = new List<MyGenericView>();

				// The header is attached before ListAdapter is assigned at the end of the method,
				// as older Android versions require.
				ListView.AddHeaderView(headerView);

				ISharedPreferences prefs = GetSharedPreferences("settings", FileCreationMode.Private);
				// A saved value other than the five counts leaves every row unchecked.
				int zufallsfragen = prefs.GetInt("zufallsfragen", 20);

				if (zufallsfragen == 10)
					data.Add(new MyTextCheckItemWithArrow("10", true));
				else
					data.Add(new MyTextCheckItemWithArrow("10", false));

				if (zufallsfragen == 20)
					data.Add(new MyTextCheckItemWithArrow("20", true));
				else
					data.Add(new MyTextCheckItemWithArrow("20", false));

				if (zufallsfragen == 30)
					data.Add(new MyTextCheckItemWithArrow("30", true));
				else
					data.Add(new MyTextCheckItemWithArrow("30", false));

				if (zufallsfragen == 40)
					data.Add(new MyTextCheckItemWithArrow("40", true));
				else
					data.Add(new MyTextCheckItemWithArrow("40", false));

				if (zufallsfragen == 50)
					data.Add(new MyTextCheckItemWithArrow("50", true));
				else
					data.Add(new MyTextCheckItemWithArrow("50", false));

				// Built last, after all five items are in data and the header is attached.
				ListAdapter = new MyStaticGenericAdapter<MyGenericView>(false,this,data);
			}

	}

}
