/*
 * Builds a tappable list of question filters (picture, traffic-sign, number, animated, new,
 * marked, wrongly answered and random questions). Each row shows how many questions it would offer
 * and, when tapped, opens the question screen for that category. The whole list is rebuilt in
 * OnResume, so the counts reflect database changes made while another screen was in front.
 * OnListItemClick maps the tapped position back to a row in data, skipping the header, and runs
 * that row's action. OnCreate only sets the window flags, which must happen before OnResume sets
 * the layout.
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
using TelreRen.MyList.MyAdapter;
using TelreRen.MyList.MyView;

namespace TelreRen
{
    [Activity(Label = "Fragenfilter", Theme = "@android:style/Theme.NoTitleBar", ConfigurationChanges = Android.Content.PM.ConfigChanges.Keyboard | Android.Content.PM.ConfigChanges.KeyboardHidden, ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
    public class FragenFilter2 : ListActivity
    {
        /// <summary>
        /// Rows in display order. Row i of this list sits at list position i + 1 because the header
        /// takes position 0. The list is replaced on every resume.
        /// </summary>
        List<MyColoredTextArrowItem> data;

        protected override void OnResume()
        {
            base.OnResume();

            // Database paths are set on each resume before any query below, so the counts do not
            // depend on another screen having set them first.
            DBController.SetupDatabasePaths(ApplicationContext.FilesDir + "/fenvizaschueler.sqlite", ApplicationContext.FilesDir + "/" + "Katalog_042018v2.sqlite");

            // The old adapter is dropped before the layout is replaced, because the list, header
            // and footer are all recreated below.
            ListAdapter = null;

            // Setting the layout again gives a fresh list view on each resume, so the header and
            // footer added further down are attached once per view and do not pile up across
            // resumes.
            SetContentView(Resource.Layout.fragenListe);

            // The selected classes are fetched once here and captured by the first three row
            // actions, which then query with the selection as it stood at this resume.
            List<GewaehlteKlasse> klassen = DBController.GetSelectedClassesFaster(false);

            data = new List<MyColoredTextArrowItem>();

            // The badge number is computed once per resume; the tap handler runs the same query
            // again before it navigates.
            int anzBildfragen = DBController.GetBildFragen(klassen).Count;
            data.Add(new MyColoredTextArrowItem(Tools.get_translation("Bildfragen"), () =>
            {
                // Paths are set again inside the handler because it runs later, on tap, and its
                // query must still hit the same two files.
                DBController.SetupDatabasePaths(ApplicationContext.FilesDir + "/fenvizaschueler.sqlite", ApplicationContext.FilesDir + "/" + "Katalog_042018v2.sqlite");
                // A category with no questions ignores the tap instead of opening an empty
                // question screen; the "thematyp" extra names the category for FrageActivity.
                if (DBController.GetBildFragen(klassen).Count > 0)
                {
                    Intent i = new Intent(this, typeof(FrageActivity));
                    i.PutExtra("thematyp", "bildfragen");
                    // With ClearTop, if a FrageActivity is already in the task, the activities
                    // above it are cleared instead of a second copy being stacked on top.
                    i.AddFlags(ActivityFlags.ClearTop);
                    StartActivity(i);
                }
            }, 75, 155, 209, true, anzBildfragen.ToString()));

            int anzVerkehrszeichenfragen = DBController.GetVerkehrszeichenFragen(klassen).Count;
            data.Add(new MyColoredTextArrowItem(Tools.get_translation("Verkehrszeichen"), () =>
            {
                DBController.SetupDatabasePaths(ApplicationContext.FilesDir + "/fenvizaschueler.sqlite", ApplicationContext.FilesDir + "/" + "Katalog_042018v2.sqlite");
                if (DBController.GetVerkehrszeichenFragen(klassen).Count > 0)
                {
                    Intent i = new Intent(this, typeof(FrageActivity));
                    i.PutExtra("thematyp", "verkehrszeichen");
                    i.AddFlags(ActivityFlags.ClearTop);
                    StartActivity(i);
                }
            }, 75, 155, 209, true, anzVerkehrszeichenfragen.ToString()));

            int anzZahlenfragen = DBController.GetZahlenFragen(klassen).Count;
            data.Add(new MyColoredTextArrowItem(Tools.get_translation("Zahlenfragen"), () =>
            {
                DBController.SetupDatabasePaths(ApplicationContext.FilesDir + "/fenvizaschueler.sqlite", ApplicationContext.FilesDir + "/" + "Katalog_042018v2.sqlite");
                if (DBController.GetZahlenFragen(klassen).Count > 0)
                {
                    Intent i = new Intent(this, typeof(FrageActivity));
                    i.PutExtra("thematyp", "zahlenfragen");
                    i.AddFlags(ActivityFlags.ClearTop);
                    StartActivity(i);
                }
            }, 75, 155, 209, true, anzZahlenfragen.ToString()));

            // Unlike the three rows above, the animated-question and new-question counts are
            // queried without the class selection.
            int anzVideofragen = DBController.GetVideoFragen(null).Count();
            data.Add(new MyColoredTextArrowItem(Tools.get_translation("Fragen mit Animation"), () =>
            {
                DBController.SetupDatabasePaths(ApplicationContext.FilesDir + "/fenvizaschueler.sqlite", ApplicationContext.FilesDir + "/" + "Katalog_042018v2.sqlite");
                if (DBController.GetVideoFragen(null).Count() > 0)
                {
                    Intent i = new Intent(this, typeof(FrageActivity));
                    i.PutExtra("thematyp", "videofragen");
                    i.AddFlags(ActivityFlags.ClearTop);
                    StartActivity(i);
                }
            }, 75, 155, 209, true, anzVideofragen.ToString()));


            int anzNeueFragen = DBController.GetNeueFragen().Count();
            data.Add(new MyColoredTextArrowItem(Tools.get_translation("Neue Fragen"), () =>
            {
                DBController.SetupDatabasePaths(ApplicationContext.FilesDir + "/fenvizaschueler.sqlite", ApplicationContext.FilesDir + "/" + "Katalog_042018v2.sqlite");
                if (DBController.GetNeueFragen().Count() > 0)
                {
                    Intent i = new Intent(this, typeof(FrageActivity));
                    i.PutExtra("thematyp", "neue_fragen");
                    i.AddFlags(ActivityFlags.ClearTop);
                    StartActivity(i);
                }
            }, 75, 155, 209, true, anzNeueFragen.ToString()));

            // The marked, wrongly answered and random rows pass the triple 110, 165, 64, while the
            // five rows above pass 75, 155, 209.
            int anzMarkierteFragen = DBController.GetMarkierteFragen().Count;
            data.Add(new MyColoredTextArrowItem(Tools.get_translation("Markierte Fragen"), () =>
            {
                DBController.SetupDatabasePaths(ApplicationContext.FilesDir + "/fenvizaschueler.sqlite", ApplicationContext.FilesDir + "/" + "Katalog_042018v2.sqlite");
                if (DBController.GetMarkierteFragen().Count > 0)
                {
                    Intent i = new Intent(this, typeof(FrageActivity));
                    i.PutExtra("thematyp", "markierte_fragen");
                    i.AddFlags(ActivityFlags.ClearTop);
                    StartActivity(i);
                }
            }, 110, 165, 64, true, anzMarkierteFragen.ToString()));

            int anzFalscheFragen = DBController.GetFalscheFragen().Count;
            data.Add(new MyColoredTextArrowItem(Tools.get_translation("Falsch beantwortete Fragen"), () =>
            {
                DBController.SetupDatabasePaths(ApplicationContext.FilesDir + "/fenvizaschueler.sqlite", ApplicationContext.FilesDir + "/" + "Katalog_042018v2.sqlite");
                if (DBController.GetFalscheFragen().Count > 0)
                {
                    Intent i = new Intent(this, typeof(FrageActivity));
                    i.PutExtra("thematyp", "falsch_beantwortete_fragen");
                    i.AddFlags(ActivityFlags.ClearTop);
                    StartActivity(i);
                }
            }, 110, 165, 64, true, anzFalscheFragen.ToString()));

            var pref = GetSharedPreferences("settings", FileCreationMode.Private);

            // This row shows the configured number of random questions from the private "settings"
            // preferences, or 20 if none has been saved; it is not a database count.
            int anzZufallsfragen = pref.GetInt("zufallsfragen", 20);
            data.Add(new MyColoredTextArrowItem(Tools.get_translation("Zufallsfragen"), () =>
            {
                // Unlike the other rows, this one opens the selection screen with no count check
                // and no ClearTop.
                StartActivity(typeof(ZufaelligeFragenAuswahlActivity));
            }, 110, 165, 64, true, anzZufallsfragen.ToString()));


            LinearLayout header = (LinearLayout)LayoutInflater.Inflate(Resource.Layout.fragenListeHeader, null);
            TextView title = header.FindViewById<TextView>(Resource.Id.title);
            title.Text = Tools.get_translation("Fragenfilter");

            LinearLayout footer = (LinearLayout)LayoutInflater.Inflate(Resource.Layout.fragenListeFooter, null);
            // The header and footer become list positions 0 and data.Count + 1, which is why
            // OnListItemClick subtracts one and bounds-checks the position.
            ListView.AddHeaderView(header);
            ListView.AddFooterView(footer);

            ListAdapter = new MyStaticGenericAdapter<MyColoredTextArrowItem>(true, this, data);
        }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            // Window features must be requested before any content is set. That holds here because
            // SetContentView only runs later, in OnResume.
            RequestWindowFeature(WindowFeatures.NoTitle);
            Window.SetFlags(WindowManagerFlags.Fullscreen, WindowManagerFlags.Fullscreen);
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            // Forces a garbage collection once the base teardown has finished.
            GC.Collect();
        }

        protected override void OnListItemClick(ListView l, View v, int position, long id)
        {
            try
            {
                // Position 0 is the header, which has no action.
                if (position == 0)
                {
                    // Header clicked
                    return;
                }

                // Example with eight rows: position 1 runs data[0] (picture questions) and
                // position 8 runs data[7] (random questions). Position 9 is the footer and falls
                // outside the range, so nothing happens.
                if (position > 0 && position <= data.Count)
                {
                    data[position - 1].methode();
                }
            }
            catch (Exception e)
            {
                // Any exception thrown by a row's action goes to SendException with a user-facing
                // message instead of escaping the click handler.
                DalviNixApplication.SendException(e, "KontoActivity", this, "Unbekannter Fehler. Der Vorgang konnte nicht ausgeführt werden", true);
            }
        }



    }
}
