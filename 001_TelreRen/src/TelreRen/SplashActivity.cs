/*
 * A launcher activity with no history. When the "fahrschulmodus" preference is set, it stores
 * "make_new_sync" = true in the "settings" preferences, then starts StartActivity2 and finishes
 * itself so this screen is left behind.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;

using BribeVo;

namespace TelreRen
{
    [Activity(Label = "360° online", Icon = "@drawable/icon", MainLauncher = true, Theme = "@style/Theme.Splash", NoHistory = true, ScreenOrientation = ScreenOrientation.Landscape , 
        ClearTaskOnLaunch = true, LaunchMode = Android.Content.PM.LaunchMode.SingleTask)]
    public class SplashActivity: Activity 
    {
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            ISharedPreferences sp0 = GetSharedPreferences("settings", 0);
            bool mod = sp0.GetBoolean("fahrschulmodus", false);
            if (mod)
            {
                ISharedPreferencesEditor edit = sp0.Edit();
                edit.PutBoolean("make_new_sync", true);
                edit.Commit();
            }
            StartActivity (typeof(StartActivity2));
            Finish ();
        }
    }
}
