/*
 * Maps the profile name persisted in Settings.Farbauswahl to its Richtig and Falsch colours
 * through one shared instance. The Set methods write a profile name and the Ist checks compare
 * against it. The Get methods test the four profiles in order and fall back to Color.Transparent
 * when the stored string matches none of them.
 */
using Xamarin.Forms;

namespace TelreRen.Mobile.Forms.Helpers
{
    class Farbauswahl
    {
        /// <summary>
        /// Compared with the stored setting by exact string equality; the default that Settings
        /// returns, "Profil1", matches Profil1String.
        /// </summary>
        public string Profil1String = "Profil1";
        public string Profil2String = "Profil2";
        public string Profil3String = "Profil3";
        public string Profil4String = "Profil4";


        /// <summary>
        /// These are public mutable fields on the shared instance, so assigning one changes what
        /// GetRichtigColor or GetFalschColor return for every caller.
        /// </summary>
        public Color Profil1RichtigColor = Color.Green;
        public Color Profil1FalschColor = Color.Red;
        public Color Profil2RichtigColor = Color.FromHex("6EA540");
        public Color Profil2FalschColor = Color.Brown;
        public Color Profil3RichtigColor = Color.Blue;
        public Color Profil3FalschColor = Color.Red;
        public Color Profil4RichtigColor = Color.Blue;
        public Color Profil4FalschColor = Color.Orange;





        /// <summary>
        /// Created once when the type is initialized; Instance always returns this object.
        /// </summary>
        private static readonly Farbauswahl instance = new Farbauswahl();


        public static Farbauswahl Instance
        {
            get
            {
                return instance;
            }
        }

        /// <summary>
        /// Each Ist check reads the persisted setting anew, so a change made through Settings is
        /// seen at once.
        /// </summary>
        public bool IstProfil1()
        {
            if (Settings.Instance.Farbauswahl == Profil1String)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        public bool IstProfil2()
        {
            if (Settings.Instance.Farbauswahl == Profil2String)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        public bool IstProfil3()
        {
            if (Settings.Instance.Farbauswahl == Profil3String)
            {
                return true;
            }
            else
            {
                return false;
            }
        }


        public bool IstProfil4()
        {
            if (Settings.Instance.Farbauswahl == Profil4String)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        public void SetProfil1()
        {
            Settings.Instance.Farbauswahl = Profil1String;
        }
        public void SetProfil2()
        {
            Settings.Instance.Farbauswahl = Profil2String;
        }
        public void SetProfil3()
        {
            Settings.Instance.Farbauswahl = Profil3String;
        }
        public void SetProfil4()
        {
            Settings.Instance.Farbauswahl = Profil4String;
        }

        public string GetGewählteFarbauswahl()
        {
            return Settings.Instance.Farbauswahl;
        }

        /// <summary>
        /// The checks run in order from 1 to 4, and since the names differ, at most one matches. A
        /// stored value matching no profile, such as one written directly through
        /// Settings.Farbauswahl, yields Transparent, as in GetFalschColor.
        /// </summary>
        public Color GetRichtigColor()
        {
            if (IstProfil1())
            {
                return Profil1RichtigColor;
            }

            if (IstProfil2())
            {
                return Profil2RichtigColor;
            }

            if (IstProfil3())
            {
                return Profil3RichtigColor;
            }

            if (IstProfil4())
            {
                return Profil4RichtigColor;
            }

            return Color.Transparent;
        }

        public Color GetFalschColor()
        {
            if (IstProfil1())
            {
                return Profil1FalschColor;
            }

            if (IstProfil2())
            {
                return Profil2FalschColor;
            }

            if (IstProfil3())
            {
                return Profil3FalschColor;
            }

            if (IstProfil4())
            {
                return Profil4FalschColor;
            }

            return Color.Transparent;
        }

    }
}
