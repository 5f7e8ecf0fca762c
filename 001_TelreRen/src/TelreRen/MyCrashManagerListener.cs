using HockeyApp.Android;

namespace TelreRen
{
    /// <summary>
    /// Supplies HockeyApp crash reports with the signed-in student's contact and identity.
    /// </summary>
    public class MyCrashManagerListener : CrashManagerListener
    {
        // AndroidManifest.xml:
        /*
        In der <application></application>-Sektion:
        <meta-data android:name="net.hockeyapp.android.appIdentifier" android:value="INSERT_APP_ID_FROM_HOCKEY_HERE" />
        <activity android:name="net.hockeyapp.android.UpdateActivity" android:theme="@android:style/Theme.Holo.Dialog" />

        In der <permission></permission>-Sektion:
        <uses-permission android:name="android.permission.INTERNET" />
        <uses-permission android:name="android.permission.ACCESS_NETWORK_STATE" />
        <uses-permission android:name="android.permission.WRITE_EXTERNAL_STORAGE" />
        */

        // optional: Kontaktmöglichkeiten aus den bisher bekannten Kontaktdaten für den Bildschirm "Hockey App liefern":
        public override string Contact
        {
            get
            {
                // An ID of 0 means no student is registered; null is returned so reports carry no
                // contact.
                var s = BribeVo.DBController.GetSchueler();
                if (s.ID != 0)
                    return s.email;
                else
                    return null;
            }
        }

        public override string UserID
        {
            get
            {
                var s = BribeVo.DBController.GetSchueler();
                // Reports are tagged as "ID - Name, Vorname" for a registered student only.
                if (s.ID != 0)
                    return s.ID + " - " + s.Name + ", " + s.Vorname;
                else
                    return null;
            }
        }
    }
}
