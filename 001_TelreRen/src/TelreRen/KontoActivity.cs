/*
 * Settings screen listing entries for access data, synchronisation and download, plus a rating
 * section whose entry asks for confirmation before opening a market: link. OnCreate builds all
 * rows into data once. OnListItemClick offsets the tapped position by the header and runs that
 * row's action. Any exception in either method is reported through SendException with a
 * user-facing message.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using TelreRen.MyList.MyAdapter;
using TelreRen.MyList.MyView;
using BribeVo;

namespace TelreRen
{
    [Activity(Label = "KontoActivity", Theme = "@android:style/Theme.NoTitleBar", ConfigurationChanges = Android.Content.PM.ConfigChanges.Keyboard | Android.Content.PM.ConfigChanges.KeyboardHidden, ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
    public class KontoActivity : ListActivity
    {
        /// <summary>
        /// Holds mixed row types. List position p maps to data[p - 1] because the header takes
        /// position 0.
        /// </summary>
        List<MyGenericView> data;

		protected override void OnListItemClick(ListView l, View v, int position, long id)
		{
            try
            {
                if (position == 0)
                {
                    // Header clicked
                    return;
                }
                else
                {
                    // With five rows, positions 1 to 5 map to data[0] to data[4]; the footer at
                    // position 6 falls outside the range and is ignored.
                    if (position > 0 && position <= data.Count)
                    {
                        ((MyTextArrowItem)data[position - 1]).methode();
                    }
                }
            }
            catch (Exception e)
            {
                DalviNixApplication.SendException(e, "KontoActivity", this, "Unbekannter Fehler. Der Vorgang konnte nicht ausgeführt werden", true);
            }
		}

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            try
            {
                // Window features are requested before SetContentView, as Android requires.
                RequestWindowFeature(WindowFeatures.NoTitle);
                Window.SetFlags(WindowManagerFlags.Fullscreen, WindowManagerFlags.Fullscreen);

                DBController.SetupDatabasePaths(ApplicationContext.FilesDir + "/fenvizaschueler.sqlite", ApplicationContext.FilesDir + "/" + "Katalog_042018v2.sqlite");

                SetContentView(Resource.Layout.konto);

                data = new List<MyGenericView>();

                data.Add(new MyTextArrowItem("Zugangsdaten", () =>
                    {
                        // ClearTop clears any activities above an existing instance of the target
                        // screen instead of stacking another copy on top.
                        Intent i = new Intent(this, typeof(ZugangsdatenActivity));
                        i.AddFlags(ActivityFlags.ClearTop);
                        StartActivity(i);
                    }));

                data.Add(new MyTextArrowItem("Synchronisation", () =>
                    {
                        Intent i = new Intent(this, typeof(SynchronisationActivity));
                        i.AddFlags(ActivityFlags.ClearTop);
                        StartActivity(i);
                    }));

                data.Add(new MyTextArrowItem("Download", () =>
                    {
                        // Unlike the two entries above, the download screen is started without
                        // ClearTop.
                        Intent i = new Intent(this, typeof(DownloadActvity));
                        StartActivity(i);
                    }));

                // A coloured caption row with an empty action.
                data.Add(new MyColoredTextItem("Bewerten", "", false, true, () =>
                     {
                     }));

                data.Add(new MyTextArrowItem("Jetzt bewerten", () =>
                    {
                        // The store link opens only when OK is chosen; Abbrechen closes the dialog
                        // and does nothing else.
                        AlertDialog.Builder alert = new AlertDialog.Builder(this);

                        alert.SetMessage("Wenn Ihnen 360° online gefällt, dann bewerten Sie 360° online bitte. Vielen Dank für Ihre Unterstützung!");
                        alert.SetPositiveButton("OK", (sender2, args2) =>
                            {
                                // ActionView with a market: URI hands the request to whichever
                                // installed app handles that scheme.
                                StartActivity(new Intent(Intent.ActionView, Android.Net.Uri.Parse("market://details?id=de.sylevex.dalvinix")));
                            });

                        alert.SetNegativeButton("Abbrechen", (sender2, args2) =>
                            {
                            });

                        alert.Show();
                    }));

                // Add Header to page
                RelativeLayout header = (RelativeLayout)LayoutInflater.Inflate(Resource.Layout.header, null);
                TextView title = header.FindViewById<TextView>(Resource.Id.title);
                title.Text = "Einstellungen";

                ListView.AddHeaderView(header);
                // An empty TextView serves as the footer and takes list position data.Count + 1.
                ListView.AddFooterView(new TextView(this));

                // The adapter is set last, after the header and footer have been added to the list
                // view.
                ListAdapter = new MyGenericAdapter<MyGenericView>(true, this, data);
            }
            catch (Exception e)
            {
                DalviNixApplication.SendException(e, "KontoActivity", this, "Unbekannter Fehler. Der Vorgang konnte nicht ausgeführt werden", true);
            }
        }
    }
}
