/*
 * Shows a read-only list of five learning boxes, each with how many questions it holds and what
 * share of all questions that is. On creation it points DBController at two SQLite files in the
 * app's files directory. It then reads the boxes and the total question count and works out one
 * whole-number percentage per box. The five rows go to a static adapter, under a translated header
 * that is added to the ListView first.
 */
using System.Collections.Generic;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.Content.PM;
using TelreRen.MyList.MyView;
using TelreRen.MyList.MyAdapter;

using BribeVo;

namespace TelreRen
{
    /// <summary>
    /// The screen is locked to landscape, and orientation and screen-size changes are declared as
    /// handled by the activity, so rotating the device does not rerun OnCreate and reload the data.
    /// </summary>
    [Activity(Label = "LernkarteiStatistikActivity", ScreenOrientation = ScreenOrientation.Landscape, Theme = "@android:style/Theme.NoTitleBar", ConfigurationChanges = Android.Content.PM.ConfigChanges.Orientation | Android.Content.PM.ConfigChanges.ScreenSize)]
    public class LernkarteiStatistikActivity : ListActivity
    {
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            // Window features must be requested before SetContentView, which is why this call
            // comes first.
            RequestWindowFeature(WindowFeatures.NoTitle);
            Window.SetFlags(WindowManagerFlags.Fullscreen, WindowManagerFlags.Fullscreen);
            SetContentView (Resource.Layout.MyTemplateList);
            // The paths must be set before the GetKaesten and GetAnzahlFragenInKlassen queries
            // below.
            DBController.SetupDatabasePaths ((ApplicationContext.FilesDir + "/fenvizaschueler.sqlite"), (ApplicationContext.FilesDir + "/Katalog_042018v2.sqlite"));
            List<MyLernkarteiItem> data = new List<MyLernkarteiItem>();

            List<Kasten> kaesten = DBController.GetKaesten();
            int anzahlfragen = DBController.GetAnzahlFragenInKlassen();
            int k1 = 0;
            // The float casts avoid integer division, and the final int cast truncates: 30 of 120
            // questions gives 0.25 * 100 = 25, while 41 of 120 gives 34.16 and becomes 34. The
            // catch yields 0 when the list has no box at this index.
            try { k1 = (int)((float)kaesten[0].AnzahlFragen / (float)anzahlfragen * 100f); } catch { k1 = 0; }
            int k2 = 0;
            try { k2 = (int)((float)kaesten[1].AnzahlFragen / (float)anzahlfragen * 100f); } catch { k2 = 0; }
            int k3 = 0;
            try { k3 = (int)((float)kaesten[2].AnzahlFragen / (float)anzahlfragen * 100f); } catch { k3 = 0; }
            int k4 = 0;
            try { k4 = (int)((float)kaesten[3].AnzahlFragen / (float)anzahlfragen * 100f); } catch { k4 = 0; }
            int k5 = 0;
            try { k5 = (int)((float)kaesten[4].AnzahlFragen /(float)anzahlfragen * 100f); } catch { k5 = 0; }


            // Each row takes a label, the count with the translated word for questions, the
            // percentage, three numbers fixed per box and an empty click action.
            data.Add(new MyLernkarteiItem("Box 1", kaesten[0].AnzahlFragen.ToString() + " " + Tools.get_translation("Fragen"), k1, 238, 103, 89, () => { }, BaseContext, false));
            data.Add(new MyLernkarteiItem("Box 2", kaesten[1].AnzahlFragen.ToString() + " " + Tools.get_translation("Fragen"), k2,245, 167, 105, () => { }, BaseContext, false));
            data.Add(new MyLernkarteiItem("Box 3", kaesten[2].AnzahlFragen.ToString() + " " + Tools.get_translation("Fragen"), k3, 248, 219, 120, () => { }, BaseContext, false));
            data.Add(new MyLernkarteiItem("Box 4", kaesten[3].AnzahlFragen.ToString() + " " + Tools.get_translation("Fragen"), k4,196, 208, 114, () => { }, BaseContext, false));
            data.Add(new MyLernkarteiItem("Box 5", kaesten[4].AnzahlFragen.ToString() + " " + Tools.get_translation("Fragen"), k5,93, 155, 42, () => { }, BaseContext, false));

            // The header is inflated without a parent, and its text is set before it is attached.
            LinearLayout header = (LinearLayout)LayoutInflater.Inflate (Resource.Layout.MyHeaderRowItem, null);
            TextView header_text = header.FindViewById<TextView> (Resource.Id.header_text);
            header_text.Text = Tools.get_translation ("Lernkartei");
            LinearLayout footer = (LinearLayout)LayoutInflater.Inflate (Resource.Layout.MyListFooter, null);
            // The header goes onto the ListView before the adapter is assigned, so it sits above
            // the five box rows.
            ListView.AddHeaderView (header);
            ListAdapter = new MyStaticGenericAdapter<MyLernkarteiItem>(true, this, data);
        }
    }
}
