/*
 * Builds a "filter questions" menu that lists six question categories with their question counts
 * and opens a question screen for the chosen category. OnCreate sets up the list layout, its
 * header row and the empty item list. Each OnResume clears that list, refills it from the database
 * through fill_data and attaches a new adapter, so the counts are recomputed whenever the screen
 * comes back. A tap maps the list position to an item and runs the action stored in that item.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using TelreRen.MyList.MyAdapter;
using TelreRen.MyList.MyView;

using BribeVo;

namespace TelreRen
{
    [Activity(Label = "Fragen filtern", ScreenOrientation = ScreenOrientation.SensorLandscape, ConfigurationChanges = Android.Content.PM.ConfigChanges.KeyboardHidden | Android.Content.PM.ConfigChanges.Orientation, Theme = "@android:style/Theme.NoTitleBar")]
    public class FragenFilterActivity : ListActivity
    {
        /// <summary>
        /// Holds the rows shown below the header, in the order fill_data adds them. It is created
        /// in OnCreate and is only cleared and refilled afterwards, so the adapter and the click
        /// handler both index this same list.
        /// </summary>
        List<MyTextSubTitleTextArrowItem> datatofill = null;

        /// <summary>
        /// Android calls this after OnCreate and again each time the activity returns to the
        /// foreground, so the list is always rebuilt from current database counts.
        /// </summary>
        protected override void OnResume()
        {
            base.OnResume();
            DBController.SetupDatabasePaths(this.ApplicationContext.FilesDir + "/fenvizaschueler.sqlite",
                                            this.ApplicationContext.FilesDir + "/Katalog_042018v2.sqlite");
            try
            {
                // Clearing first keeps rows from piling up: without it each resume would append
                // another six rows.
                datatofill.Clear();
                fill_data(datatofill);
                // The adapter is set only here, after OnCreate has already added the header view,
                // so the header stays in place above the rows.
                this.ListAdapter = new MyGenericAdapter<MyTextSubTitleTextArrowItem>(true, this, datatofill);
            }
            catch (Exception e)
            {
                DalviNixApplication.SendException(e,"FragenFilterActivity",this,"Unbekannter Fehler. Der Vorgang konnte nicht ausgeführt werden");
            }
        }

        /// <summary>
        /// Position counts the header view as row 0, so the first category is at position 1. For
        /// example, position 3 selects datatofill[2], the "Verkehrszeichen" row.
        /// </summary>
        protected override void OnListItemClick(ListView l, View v, int position, long id)
        {
            try
            {
                // Position 0 (the header) and any position past the data are ignored.
                if (position > 0 && position <= datatofill.Count)
                {
                    var item = datatofill[position - 1];
                    // For a category with no questions the stored action is empty, so the tap does
                    // nothing.
                    item.methode();
                }
            }
            catch (Exception e)
            {
                DalviNixApplication.SendException(e,"FragenFilterActivity",this,"Unbekannter Fehler. Der Vorgang konnte nicht ausgeführt werden");
            }
        }

        /// <summary>
        /// Appends six rows in a fixed order: picture, traffic-sign, number, animation, marked and
        /// wrongly answered questions. Each row follows the same pattern: query the database, count
        /// the result and add an item with that count as subtitle. A count above zero gives an item
        /// built with true and an action that opens FrageActivity. Zero gives an item built with
        /// false and an empty action.
        /// </summary>
        void fill_data(List<MyTextSubTitleTextArrowItem> data)
        {			
            DBController.SetupDatabasePaths(this.ApplicationContext.FilesDir + "/fenvizaschueler.sqlite",
                                            this.ApplicationContext.FilesDir + "/Katalog_042018v2.sqlite");

            // The first three categories are filtered by the classes selected here. Animation,
            // marked and wrongly answered questions are queried without this selection.
            var selectedclasses = DBController.GetSelectedClassesFaster();
            var questions = DBController.GetBildFragen(selectedclasses);
            // This counter is reused for each category in turn, and each row captures its own
            // count in the subtitle text.
            var AnzahlBilder = questions.Count;

            if (AnzahlBilder > 0)
            {
                data.Add(new MyTextSubTitleTextArrowItem(true,
                    "Bildfragen",
                    AnzahlBilder.ToString() + " Fragen", null, () =>
                    {
                        // The "thematyp" extra carries the category key to the launched screen.
                        // ClearTop brings an existing FrageActivity instance forward and clears
                        // the activities above it, instead of stacking another copy.
                        Intent intent = new Intent(this, typeof(FrageActivity));
                        intent.PutExtra("thematyp", "bildfragen");
                        intent.AddFlags(ActivityFlags.ClearTop);
                        this.StartActivity(intent);
                    }));
            }
            else
            {
                data.Add(new MyTextSubTitleTextArrowItem(false,
                    "Bildfragen",
                    AnzahlBilder.ToString() + " Fragen", null, () =>
                    {

                    }));
            }

            DBController.SetupDatabasePaths(this.ApplicationContext.FilesDir + "/fenvizaschueler.sqlite",
                                            this.ApplicationContext.FilesDir + "/Katalog_042018v2.sqlite");
            var fragen = DBController.GetVerkehrszeichenFragen(selectedclasses);
            AnzahlBilder = fragen.Count;

            if (AnzahlBilder > 0)
            {
                data.Add(new MyTextSubTitleTextArrowItem(true,
                "Verkehrszeichen",
                AnzahlBilder.ToString() + " Fragen", null, () =>
                {
                    Intent intent = new Intent(this, typeof(FrageActivity));
                    intent.PutExtra("thematyp", "verkehrszeichen");
                    intent.AddFlags(ActivityFlags.ClearTop);
                    this.StartActivity(intent);
                }));
            }
            else
            {
                data.Add(new MyTextSubTitleTextArrowItem(false,
                "Verkehrszeichen",
                AnzahlBilder.ToString() + " Fragen", null, () =>
                {
                }));
            }
            
            DBController.SetupDatabasePaths(this.ApplicationContext.FilesDir + "/fenvizaschueler.sqlite",
                                            this.ApplicationContext.FilesDir + "/Katalog_042018v2.sqlite");
            var zahlfragen = DBController.GetZahlenFragen(selectedclasses);
            AnzahlBilder = zahlfragen.Count;
            if(AnzahlBilder > 0)
            {
                data.Add(new MyTextSubTitleTextArrowItem(true,
                "Zahlenfragen",
                AnzahlBilder.ToString() + " Fragen", null, () =>
                {
                    Intent intent = new Intent(this, typeof(FrageActivity));
                    intent.PutExtra("thematyp", "zahlenfragen");
                    intent.AddFlags(ActivityFlags.ClearTop);
                    this.StartActivity(intent);
                }));
            }
            else
                data.Add(new MyTextSubTitleTextArrowItem(false,
                        "Zahlenfragen",
                        AnzahlBilder.ToString() + " Fragen", null, () =>
                        {
                        }));
            
            var animationsfragen = DBController.GetVideoFragen();
            // This result is counted with LINQ Count() and not through a Count property like the
            // other queries.
            AnzahlBilder = animationsfragen.Count();

            if (AnzahlBilder > 0)
            {
                data.Add(new MyTextSubTitleTextArrowItem(true,
                "Fragen mit Animation",
                AnzahlBilder.ToString() + " Fragen", null, () =>
                {
                    Intent intent = new Intent(this, typeof(FrageActivity));
                    intent.PutExtra("thematyp", "videofragen");
                    intent.AddFlags(ActivityFlags.ClearTop);
                    this.StartActivity(intent);
                }));
            }
            else
            {
                data.Add(new MyTextSubTitleTextArrowItem(false,
                    "Fragen mit Animation",
                    AnzahlBilder.ToString() + " Fragen", null, () =>
                    {
                    }));
            }



            DBController.SetupDatabasePaths(this.ApplicationContext.FilesDir + "/fenvizaschueler.sqlite",
                                            this.ApplicationContext.FilesDir + "/Katalog_042018v2.sqlite");
            var markierteFragen = DBController.GetMarkierteFragen();
            AnzahlBilder = markierteFragen.Count;

            if (AnzahlBilder > 0)
            {
                data.Add(new MyTextSubTitleTextArrowItem(true,
                "Markierte Fragen",
                AnzahlBilder.ToString() + " Fragen", null, () =>
                {
                    Intent intent = new Intent(this, typeof(FrageActivity));
                    intent.PutExtra("thematyp", "markierte_fragen");
                    intent.AddFlags(ActivityFlags.ClearTop);
                    this.StartActivity(intent);
                }));
            }
            else
            {
                data.Add(new MyTextSubTitleTextArrowItem(false,
                    "Markierte Fragen",
                    AnzahlBilder.ToString() + " Fragen", null, () =>
                    {
                    }));
            }
            var falscheFragen = DBController.GetFalscheFragen();
            AnzahlBilder = falscheFragen.Count;
            if (AnzahlBilder > 0)
            {
                data.Add(new MyTextSubTitleTextArrowItem(true,
                "Falsch beantwortete Fragen",
                AnzahlBilder.ToString() + " Fragen", null, () =>
                {
                    Intent intent = new Intent(this, typeof(FrageActivity));
                    intent.PutExtra("thematyp", "falsch_beantwortete_fragen");
                    intent.AddFlags(ActivityFlags.ClearTop);
                    this.StartActivity(intent);
                }));
            }
            else
            {
                data.Add(new MyTextSubTitleTextArrowItem(false,
                    "Falsch beantwortete Fragen",
                    AnzahlBilder.ToString() + " Fragen", null, () =>
                    {
                    }));
            }
        }
        
        protected override void OnCreate(Bundle bundle)
        {                      
            // The whole setup is inside the try, so a failure in any step is reported through
            // SendException and does not escape OnCreate.
            base.OnCreate(bundle);            
            try
            {
                // Requesting the window feature has to happen before SetContentView, because
                // Android rejects feature requests once content has been added.
                RequestWindowFeature(WindowFeatures.NoTitle);
                Window.SetFlags(WindowManagerFlags.Fullscreen, WindowManagerFlags.Fullscreen);
                SetContentView(Resource.Layout.customtable);
                // The list must exist before the first OnResume, which clears and fills it.
                datatofill = new List<MyTextSubTitleTextArrowItem>();

                RelativeLayout myheader = (RelativeLayout)LayoutInflater.Inflate(Resource.Layout.customtableheader, null) as RelativeLayout;
                TextView mytitletext = myheader.FindViewById<TextView>(Resource.Id.tableHeaderTextView);
                mytitletext.Text = "Fragen filtern";
                // The header sits at list position 0, which is why OnListItemClick subtracts one.
                ListView.AddHeaderView(myheader);
            }
            catch (Exception e)
            {
                DalviNixApplication.SendException(e,"FragenFilterActivity",this,"Unbekannter Fehler. Der Vorgang konnte nicht ausgeführt werden");
            }
        }
    }
};
