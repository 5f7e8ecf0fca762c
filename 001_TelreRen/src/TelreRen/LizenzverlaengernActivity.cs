/*
 * Lets the user enter a licence code and send it for renewal, using two list rows under a header.
 * The first row opens an input dialog, stores the upper-cased code in a field and shows it on the
 * row. The second row checks connectivity, shows a progress dialog and runs the renewal on a
 * thread-pool thread. It then returns to the UI thread either to record success in shared
 * preferences and close the activity, or to show the translated title and message of the result.
 * The progress dialog field is shared by the click handler, SetSyncProgressText and the background
 * callbacks.
 */
using System;
using System.Collections.Generic;

using Android.App;
using Android.Content;
using Android.Net;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.Content.PM;
using Android.Text;
using TelreRen.MyList.MyView;
using TelreRen.MyList.MyAdapter;

using BribeVo;
using System.Threading;

namespace TelreRen
{
    [Activity(Label = "LizenzverlaenernActivity", ScreenOrientation = ScreenOrientation.Landscape, ConfigurationChanges = Android.Content.PM.ConfigChanges.Orientation | Android.Content.PM.ConfigChanges.ScreenSize, Theme = "@android:style/Theme.NoTitleBar")]
    public class LizenzverlaengernActivity : ListActivity , SyncProgress
    {
        /// <summary>
        /// Assigned each time the check row is clicked; the background callbacks and
        /// SetSyncProgressText act on whichever dialog was shown last.
        /// </summary>
        private ProgressDialog progressdialog = null;
        /// <summary>
        /// Changes only through the dialog's Ok button; the renewal sends whatever value this holds
        /// at the time of the click.
        /// </summary>
        private string lizenzcode = "";
        /// <summary>
        /// Rows in display order; their indices are offset from ListView positions by the header
        /// views.
        /// </summary>
        private List<MyGenericView> data = null;
        protected override void OnListItemClick(ListView l, View v, int position, long id)
        {
            try
            {
           
                    // The ListView has two header views (the title header and the footer layout,
                    // both added with AddHeaderView), so the first data row arrives as position 2
                    // and maps to data[0]. Tapping a header gives a negative index, which throws
                    // and is swallowed by the empty catch.
                    if (data[position - 2] is MyTextGreyTextArrowItem)
                    {
                        ((MyTextGreyTextArrowItem)data[position - 2]).methode();

                    }
                    else if (data[position - 2] is MyLeftTextAndRightTextWithArrowItem)
                    {
                        ((MyLeftTextAndRightTextWithArrowItem)data[position - 2]).methode();

                    }
            }
            catch (System.Exception) { }
        }
        /// <summary>
        /// Implements SyncProgress and can be called from a worker thread, so the message update is
        /// posted to the UI thread; the text passed in is treated as a translation key.
        /// </summary>
        public void SetSyncProgressText(string text)
        {
            RunOnUiThread (() => progressdialog.SetMessage (Tools.get_translation(text)));
            
        }
        /// <summary>
        /// Returns true when there is an active network that is connected or still connecting, so a
        /// connection that is still being set up already counts as online.
        /// </summary>
        public bool isOnline()
        {
            ConnectivityManager cm =
                (ConnectivityManager)GetSystemService(Context.ConnectivityService);
            NetworkInfo netInfo = cm.ActiveNetworkInfo;
            return netInfo != null && netInfo.IsConnectedOrConnecting;
        }
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            RequestWindowFeature(WindowFeatures.NoTitle);
            // KeepScreenOn keeps the display awake while a renewal is running in the background.
            Window.AddFlags(WindowManagerFlags.Fullscreen | WindowManagerFlags.KeepScreenOn);
            DBController.SetupDatabasePaths(ApplicationContext.FilesDir + "/fenvizaschueler.sqlite", ApplicationContext.FilesDir + "/Katalog_042018v2.sqlite");
            SetContentView(Resource.Layout.MyTemplateList);
            LinearLayout header = (LinearLayout)LayoutInflater.Inflate(Resource.Layout.MyHeaderRowItem, null);
            TextView header_text = header.FindViewById<TextView>(Resource.Id.header_text);
            header_text.Text = Tools.get_translation("Verlängerungslizenz");
            data = new List<MyGenericView>();
            // The row shows the placeholder until a code is entered; the empty action given here
            // is replaced just below.
            MyTextGreyTextArrowItem lizenzcodeview = new MyTextGreyTextArrowItem(Tools.get_translation("Lizenzcode"), "XXXXXXXX", () =>
                {

                }, false);
            // The action is assigned after construction so that the lambda can capture
            // lizenzcodeview and update its right-hand text.
            lizenzcodeview.methode = () =>
            {
                Android.App.AlertDialog.Builder builder = new Android.App.AlertDialog.Builder(this);

                var input = (Android.Widget.EditText)LayoutInflater.Inflate(Resource.Layout.MyEditText, null);
                builder.SetTitle(Tools.get_translation("Lizenzcode"));
                input.Text = lizenzcode;
                // The visible-password variation together with the no-suggestions flag shows the
                // typed code in clear text while turning off keyboard suggestions.
                input.InputType = Android.Text.InputTypes.TextVariationVisiblePassword | Android.Text.InputTypes.TextFlagNoSuggestions;
                builder.SetView(input);
                // Set up the buttons
                builder.SetPositiveButton("Ok", (a, b) =>
                {

                    // Empty input is ignored and the previous code is kept. Other input is
                    // upper-cased, so "ab12cd34" is stored as "AB12CD34".
                    if (input.Text != null && input.Text.Length > 0)
                    {
                        lizenzcode = input.Text.ToUpper();
                        lizenzcodeview.righttext = lizenzcode;
                        // Redraws the visible rows so the new right-hand text appears on the code
                        // row.
                        ListView.InvalidateViews();
                    }
                });
                builder.SetNegativeButton(Tools.get_translation("Abbrechen"), (a, b) =>
                { });
                builder.Show();
            };
            data.Add(lizenzcodeview);
            data.Add(new MyLeftTextAndRightTextWithArrowItem(Tools.get_translation("Überprüfen"), "", () =>
            {
                // An indeterminate progress dialog appears before the connectivity check, so both
                // branches below must dismiss it.
                progressdialog = ProgressDialog.Show(this, "", Tools.get_translation ("checkingInternet"), true);
                if (!isOnline())
                {
                    // The click handler already runs on the UI thread, so this dismissal happens
                    // straight away, before the alert is shown.
                    RunOnUiThread(() => progressdialog.Dismiss());
                    Android.App.AlertDialog alertCon = new AlertDialog.Builder(this).Create();
                    alertCon.SetTitle(Tools.get_translation("noInternet1"));
                    alertCon.SetMessage(Tools.get_translation("noInternet2"));
                    alertCon.SetButton("Ok", (object o, DialogClickEventArgs args) => { });
                    alertCon.Show();

                }
                else
                {
                    // The renewal runs on a pool thread so that task.Wait blocks that thread and
                    // not the UI.
                    System.Threading.ThreadPool.QueueUserWorkItem(o =>
                                                                      {

                                                                          try
                                                                          {
                                                                              // A SyncronisationException that reaches the catch
                                                                              // below carries a syncResult, whose title and
                                                                              // message are shown in place of the response's.
                                                                              var task = Sync.RenewLizenz(lizenzcode);
                                                                              task.Wait();
                                                                              var sr = task.Result;

                                                                              // Exact, case-sensitive comparison; any other status
                                                                              // goes to the else branch.
                                                                              if (sr.Status == "OK")
                                                                              {

                                                                                  // Waits three seconds on the pool thread, with the
                                                                                  // progress dialog still showing, before the success
                                                                                  // handling starts.
                                                                                  Thread.Sleep(3000);
                                                                                  // This extra thread only posts the success handling
                                                                                  // to the UI thread.
                                                                                  ThreadStart threadDelegate = new ThreadStart(() =>
                                                                                  {
                                                                                      RunOnUiThread (() => {
                                                                                          // Sets the "lizenzverlaengert" flag in the private
                                                                                          // "settings" preferences. Commit writes it
                                                                                          // synchronously, so it is stored before Finish
                                                                                          // closes the activity.
                                                                                          var prefs = GetSharedPreferences("settings",
                                                                                                         FileCreationMode.Private);
                                                                                          var prefEditor = prefs.Edit();
                                                                                          prefEditor.PutBoolean ("lizenzverlaengert", true);

                                                                                          prefEditor.Commit();
                                                                                          if (progressdialog != null)
                                                                                              progressdialog.Dismiss();
                                                                                          Finish ();
                                                                                      });

                                                                                  });
                                                                                  Thread newThread = new Thread (threadDelegate);
                                                                                  newThread.Start();

                                                                              }
                                                                              else
                                                                              {

                                                                                 
                                                                                  RunOnUiThread(() =>
                                                                                                              {
                                                                                                                  progressdialog.Dismiss();
                                                                                                                  DBController.SetupDatabasePaths(ApplicationContext.FilesDir + "/fenvizaschueler.sqlite", ApplicationContext.FilesDir + "/Katalog_042018v2.sqlite");
                                                                                                                  Android.App.AlertDialog alert = new AlertDialog.Builder(this).Create();
                                                                                                                  // The response's title and message go through the
                                                                                                                  // same translation lookup as the other dialog texts.
                                                                                                                  alert.SetTitle(Tools.get_translation(sr.Title));
                                                                                                                  alert.SetMessage(Tools.get_translation(sr.Nachricht));
                                                                                                                  // The alert is not cancelable, so it closes only
                                                                                                                  // through its Ok button. That button's handler is
                                                                                                                  // empty, so the activity stays open for another
                                                                                                                  // attempt.
                                                                                                                  alert.SetCancelable(false);
                                                                                                                  alert.SetButton2("Ok", (object o3, DialogClickEventArgs args2) => {

                                                                                                                  });
                                                                                                                  alert.Show();
                                                                                                              



																																  });
																												
                                                                              }

                                                                          }
                                                                          catch (BribeVo.SyncronisationException ex)
                                                                          {
                                                                             
                                                                              // Mirrors the failure branch above, but takes its
                                                                              // title and message from the exception's syncResult.
                                                                              RunOnUiThread(() =>
                                                                              {
                                                                                  progressdialog.Dismiss();
                                                                                  DBController.SetupDatabasePaths(ApplicationContext.FilesDir + "/fenvizaschueler.sqlite", ApplicationContext.FilesDir + "/Katalog_042018v2.sqlite");
                                                                                  Android.App.AlertDialog alert = new AlertDialog.Builder(this).Create();
                                                                                  alert.SetTitle(Tools.get_translation(ex.syncResult.Title));
                                                                                  alert.SetMessage(Tools.get_translation(ex.syncResult.Nachricht));
                                                                                  alert.SetCancelable(false);
                                                                                  alert.SetButton2("Ok", (object o2, DialogClickEventArgs args) => {
                                                                                  });
                                                                                  alert.Show();
                                                                                

                                                                              });
                                                                          }

                                                                      });
                }
            }));
            // The title header is added first and the footer layout second; both count toward the
            // offset of two used in OnListItemClick.
            ListView.AddHeaderView(header);

            LinearLayout footer = (LinearLayout)LayoutInflater.Inflate(Resource.Layout.MyListFooter, null);
            ListView.AddHeaderView(footer);

            ListAdapter = new MyGenericAdapter<MyGenericView>(false, this, data);
        }
    }
}
