/*
 * Lets the user pick one of three question filters and stores the choice in the private settings
 * preferences under chosenfilter. OnCreate builds three check items with labels from
 * Tools.get_translation and marks the one whose key matches the stored value. Tapping a row writes
 * that key, updates the check marks and closes the screen. The list header takes position 0, so
 * list positions 1 to 3 map to data[0] to data[2].
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using TelreRen.MyList.MyView;
using TelreRen.MyList.MyAdapter;
using Android.Content.PM;

namespace TelreRen
{
    [Activity(Label = "ChooseFilterActivity", Theme = "@android:style/Theme.NoTitleBar", ConfigurationChanges=Android.Content.PM.ConfigChanges.Orientation|Android.Content.PM.ConfigChanges.KeyboardHidden,  ScreenOrientation = ScreenOrientation.SensorLandscape)]	
    public class ChooseFilterActivity : ListActivity
    {
        /// <summary>
        /// Built in OnCreate and read in OnListItemClick. It stays null if OnCreate fails before
        /// assigning it, and a click then ends in the catch block.
        /// </summary>
        List<MyGenericView> data = null;

        protected override void OnListItemClick(ListView l, View v, int position, long id)
        {
            try{

                // Position 0 is the header view, so taps on it do nothing. Positions above
                // data.Count, which is 3 here, are ignored too.
                if (position > 0)
                {
                    if(position > data.Count)
                    {
                        return;
                    }

                    if (position == 1)
                    {
                        // Mode 0 is private, and Commit writes synchronously before the screen
                        // closes. For example, tapping position 1 stores FilterAlleFragen and
                        // checks only data[0].
                        ISharedPreferences filtering = GetSharedPreferences("settings", 0);
                        ISharedPreferencesEditor editor = filtering.Edit();
                        editor.PutString("chosenfilter", "FilterAlleFragen");
                        editor.Commit();
                        ((MyTextCheckItem)this.data[0]).ischecked = true;
                        ((MyTextCheckItem)this.data[1]).ischecked = false;
                        ((MyTextCheckItem)this.data[2]).ischecked = false;

                        // Finish only schedules the close; the method keeps running down to
                        // InvalidateViews.
                        Finish();
                    }
                    else if (position == 2)
                    {
                        // Position 2 stores FilterUnbeantworteteFragen and checks only data[1].
                        ISharedPreferences filtering = GetSharedPreferences("settings", 0);
                        ISharedPreferencesEditor editor = filtering.Edit();
                        editor.PutString("chosenfilter", "FilterUnbeantworteteFragen");
                        editor.Commit();
                        ((MyTextCheckItem)this.data[0]).ischecked = false;
                        ((MyTextCheckItem)this.data[1]).ischecked = true;
                        ((MyTextCheckItem)this.data[2]).ischecked = false;


                        Finish();

                    }
                    else if (position == 3)
                    {

                        // Position 3 stores FilterFalscheFragen and checks only data[2].
                        ISharedPreferences filtering = GetSharedPreferences("settings", 0);
                        ISharedPreferencesEditor editor = filtering.Edit();
                        editor.PutString("chosenfilter", "FilterFalscheFragen");
                        editor.Commit();
                        ((MyTextCheckItem)this.data[0]).ischecked = false;
                        ((MyTextCheckItem)this.data[1]).ischecked = false;
                        ((MyTextCheckItem)this.data[2]).ischecked = true;

                        Finish();

                    }


                    // Redraws the visible rows so the changed ischecked flags show.
                    this.ListView.InvalidateViews();
                }

            } catch (Exception e)
            {
                DalviNixApplication.SendException(e, "ChooseFilterActivity", this);
            }
        }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            // Create your application here
            RequestWindowFeature(WindowFeatures.NoTitle);
            // Goes full screen together with the no-title request above. Both come before
            // SetContentView, as Android requires for window features.
            Window.SetFlags(WindowManagerFlags.Fullscreen,
                            WindowManagerFlags.Fullscreen);

            try{

            SetContentView(Resource.Layout.ChooseFilter);

            LinearLayout header1 = (LinearLayout)LayoutInflater.Inflate(Resource.Layout.CommonBackButtonHeader, null);

            TextView headertext = header1.FindViewById<TextView>(Resource.Id.headertext);
                headertext.Text = Tools.get_translation("Fragenfilter");

            // The header is added before ListAdapter is set, which older Android versions require
            // for header views.
            this.ListView.AddHeaderView(header1);

            ISharedPreferences filtering = GetSharedPreferences("settings", 0);
            // Falls back to FilterAlleFragen when nothing is stored yet. A stored value matching
            // none of the three keys leaves every item unchecked.
            String bisherigesfilter = filtering.GetString("chosenfilter", "FilterAlleFragen");

            data = new List<MyGenericView>();
                // The stored keys double as translation keys for the row labels. The item order
                // must match the position mapping in OnListItemClick.
                if (bisherigesfilter == "FilterAlleFragen")
                {
                    data.Add(new MyTextCheckItem(Tools.get_translation("FilterAlleFragen"), true));
                }
                else {
                    data.Add(new MyTextCheckItem(Tools.get_translation("FilterAlleFragen"), false));
                }
                if (bisherigesfilter == "FilterUnbeantworteteFragen")
                {
            		data.Add(new MyTextCheckItem(Tools.get_translation("FilterUnbeantworteteFragen"), true));
                }
                else {
					data.Add(new MyTextCheckItem(Tools.get_translation("FilterUnbeantworteteFragen"), false));
                }
                if (bisherigesfilter == "FilterFalscheFragen")
                {
					data.Add(new MyTextCheckItem(Tools.get_translation("FilterFalscheFragen"), true));
                }
                else {
					data.Add(new MyTextCheckItem(Tools.get_translation("FilterFalscheFragen"), false));
                }




            this.ListAdapter = new MyGenericAdapter<MyGenericView>(false, this, data);

	            } catch (Exception e)
	            {
	                        DalviNixApplication.SendException(e, "ChooseFilterActivity", this);
	            }
        }

       
    }
}
