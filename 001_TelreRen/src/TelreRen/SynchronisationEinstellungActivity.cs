/*
 * Lets the user choose when automatic sync runs: never, only on Wi-Fi, or on any network. OnCreate
 * reads connectiontyp from the "settings" preferences and builds three check rows that mark the
 * stored choice. A tap writes the matching value back and moves the check mark.
 * SynchronisationActivity reads the same key in OnResume to relabel its setting row.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using TelreRen.MyList.MyView;
using TelreRen.MyList.MyAdapter;
using BribeVo;
using System;
using System.Collections.Generic;

namespace TelreRen
{
    [Activity (Label = "SynchronisationEinstellungActivity", ScreenOrientation = ScreenOrientation.Portrait,
		ConfigurationChanges=Android.Content.PM.ConfigChanges.KeyboardHidden | Android.Content.PM.ConfigChanges.Orientation,
		Theme = "@android:style/Theme.NoTitleBar")]			
    public class SynchronisationEinstellungActivity : ListActivity
    {
        /// <summary>
        /// Three MyTextCheckItem rows at indexes 0 to 2, matching connectiontyp 1, 2 and 3; list
        /// positions are one higher because of the header.
        /// </summary>
        List<MyGenericView> data=null;
        protected override void OnListItemClick (ListView l, View v, int position, long id)
        {
			try 
			{
                // Position 0 is the header, and positions above data.Count are ignored.
                if (position>0)
                {
                    if (position <= data.Count) {
                        // Position n stores connectiontyp n, e.g. tapping the Wi-Fi row at
                        // position 2 stores 2; Commit writes the preference synchronously before
                        // the check marks change, and the three assignments leave exactly one row
                        // checked.
                        if (position == 1) {
                            var pref = this.GetSharedPreferences ("settings", FileCreationMode.Private);
                            var prefeditor = pref.Edit ();
                            prefeditor.PutInt ("connectiontyp", 1);
                            prefeditor.Commit ();
                            ((MyTextCheckItem)data [0]).ischecked = true;
                            ((MyTextCheckItem)data [1]).ischecked = false;
                            ((MyTextCheckItem)data [2]).ischecked = false;
                        } else if (position == 2) {
                            var pref = this.GetSharedPreferences ("settings", FileCreationMode.Private);
                            var prefeditor = pref.Edit ();
                            prefeditor.PutInt ("connectiontyp", 2);
                            prefeditor.Commit ();
                            ((MyTextCheckItem)data [0]).ischecked = false;
                            ((MyTextCheckItem)data [1]).ischecked = true;
                            ((MyTextCheckItem)data [2]).ischecked = false;
                        } else if (position == 3) {
                            var pref = this.GetSharedPreferences ("settings", FileCreationMode.Private);
                            var prefeditor = pref.Edit ();
                            prefeditor.PutInt ("connectiontyp", 3);
                            prefeditor.Commit ();
                            ((MyTextCheckItem)data [0]).ischecked = false;
                            ((MyTextCheckItem)data [1]).ischecked = false;
                            ((MyTextCheckItem)data [2]).ischecked = true;
                        }
                        // Redraws the rows so the moved check mark is shown.
                        ListView.InvalidateViews ();
                    }
                }
			}
			catch(Exception e)
			{
                DalviNixApplication.SendException(e, "SynchronisationEinstellungActivity", this, "Unbekannter Fehler. Der Vorgang konnte nicht ausgeführt werden", true);
			}
        }
        protected override void OnCreate (Bundle bundle)
        {
            base.OnCreate (bundle);
			try {
                // The title bar is removed and full screen is set before SetContentView, since
                // Android requires window features to be requested before content is added.
                RequestWindowFeature (WindowFeatures.NoTitle);
                this.Window.SetFlags (WindowManagerFlags.Fullscreen, WindowManagerFlags.Fullscreen);
                SetContentView (Resource.Layout.SelectfachView);
                var view = (LinearLayout)this.LayoutInflater.Inflate (Resource.Layout.SelectfachHeaderView, null);
                var header = view.FindViewById<TextView> (Resource.Id.headertext);

                header.Text =Tools.get_translation( "Synchronisation");
                ListView.AddHeaderView (view);
                data = new List<MyGenericView> ();
                var pref = this.GetSharedPreferences ("settings", FileCreationMode.Private);
                // 0 means the preference was never written; it checks the "Nie" row just as 1
                // does, so a first visit shows "Nie" selected. A value above 3 leaves all three
                // rows unchecked.
                var conntyp = pref.GetInt ("connectiontyp", 0);
			
                if (conntyp == 0 || conntyp == 1) {
                    data.Add (new MyTextCheckItem (Tools.get_translation("Nie"), true));
                } else {
                    data.Add (new MyTextCheckItem (Tools.get_translation("Nie"), false));
                }
                if (conntyp == 2) {
                    data.Add (new MyTextCheckItem (Tools.get_translation("nur wenn W-Lan verfügbar"), true));
                } else {
                    data.Add (new MyTextCheckItem (Tools.get_translation("nur wenn W-Lan verfügbar"), false));
                }
                if (conntyp == 3) {
                    data.Add (new MyTextCheckItem (Tools.get_translation("in jedem Netz"), true));
                } else {
                    data.Add (new MyTextCheckItem (Tools.get_translation("in jedem Netz"), false));
                }
                ListAdapter = new MyGenericAdapter<MyGenericView> (false, this, data);
			}
			catch(Exception e)
			{
                DalviNixApplication.SendException(e, "SynchronisationEinstellungActivity", this, "Unbekannter Fehler. Der Vorgang konnte nicht ausgeführt werden", true);
			}
        }
       
    }
}
