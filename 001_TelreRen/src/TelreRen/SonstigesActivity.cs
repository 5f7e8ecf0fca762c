/*
 * Shows a settings list whose only entry is a vibration on/off check item, backed by the
 * "vibrationon" boolean in the "settings" shared preferences, which defaults to true. OnCreate
 * reads the preference into vibrationview and adds two header views before it, so the item sits at
 * list position 2. OnListItemClick flips both the stored value and the shown check at that
 * position.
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

using BribeVo;

using TelreRen.MyList.MyView;
using TelreRen.MyList.MyAdapter;



namespace TelreRen
{
    [Activity(Label = "Sonstiges", ScreenOrientation = Android.Content.PM.ScreenOrientation.SensorLandscape, ConfigurationChanges = Android.Content.PM.ConfigChanges.KeyboardHidden | Android.Content.PM.ConfigChanges.Orientation, Theme = "@android:style/Theme.NoTitleBar")]
    public class SonstigesActivity : ListActivity
    {
        private List<MyGenericView> data = null;
        private List<MyTextCheckItem> itemdata = null;
        /// <summary>
        /// Kept as a field so a click can update the shown check state without searching data.
        /// </summary>
        private MyTextCheckItem vibrationview = null;

        protected override void OnListItemClick(ListView l, View v, int position, long id)
        {
            try
            {
                // Position 0 is the heading header view.
                if (position == 0)
                {
                    return;
                }

                // Two header views come first, so data[0] lands at position 2; position 1, the
                // footer layout added as a header, falls through with no action.
                if (position == 2)      // Vibration
                {
                    ISharedPreferences sp0 = GetSharedPreferences("settings", 0);
                    bool b = sp0.GetBoolean("vibrationon", true);
                    b = !b;
                    ISharedPreferencesEditor edit = sp0.Edit();
                    edit.PutBoolean("vibrationon", b);
                    edit.Commit();
                    // The value is committed first, then mirrored into the item, and
                    // InvalidateViews redraws the row with the new check.
                    vibrationview.ischecked = b;
                    ListView.InvalidateViews();
                }
            }
            catch (Exception ex)
            {
            }
        }


        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            RequestWindowFeature(WindowFeatures.NoTitle);

            DBController.SetupDatabasePaths(ApplicationContext.FilesDir + "/fenvizaschueler.sqlite", ApplicationContext.FilesDir + "/Katalog_042018v2.sqlite");

            // Set our view from the "main" layout resource
            SetContentView(Resource.Layout.main);

            LinearLayout v = (LinearLayout)LayoutInflater.Inflate(Resource.Layout.header, null);
            TextView s = v.FindViewById<TextView>(Resource.Id.heading);
            s.Text = "Sonstiges";

            data = new List<MyGenericView>();
            itemdata = new List<MyTextCheckItem>();

            ISharedPreferences sp0 = GetSharedPreferences("settings", 0);
            bool vibration = sp0.GetBoolean("vibrationon", true);
            vibrationview = new MyTextCheckItem("Vibration", vibration);
            data.Add(vibrationview);

            // This must precede the footer so the heading takes position 0 and the footer position
            // 1.
            ListView.AddHeaderView(v);

            LinearLayout header = (LinearLayout)LayoutInflater.Inflate(Resource.Layout.footer, null);
            ListView.AddHeaderView(header);

            ListAdapter = new MyGenericAdapter<MyGenericView>(false, this, data);
        }
    }
}
