/*
 * Lets the user pick one of four colour profiles and previews its two colours on labels. The
 * constructor chooses a style set by the language in Schueler.Instance, paints the labels from the
 * shared Farbauswahl singleton, fills the picker and wires a platform-specific event to
 * OnSelectedSpracheChanged. That handler maps the picker index to one of four methods, each
 * switching the singleton's profile and repainting both labels.
 */
using TelreRen.Mobile.Forms.Helpers;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TelreRen.Mobile.Forms.ContentPages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FarbauswahlXamlPage : ContentPage
    {
        public string GewähltesFarbprofil { get; set; }

        /// <summary>
        /// Array order fixes the picker indices, so entry 0 triggers SetProfil1 and entry 3
        /// SetProfil4; reordering here changes which profile each name applies.
        /// </summary>
        public string[] Farbprofile = new string[] { "Profil 1", "Profil 2", "Profil 3", "Profil 4" };
        public FarbauswahlXamlPage()
        {
            InitializeComponent();
            // Copies either the ltr or the rtl entries of this page's resources onto the shared
            // Language* keys; the ltr set is used only when the language equals "AR".
            if ("AR".Equals(Schueler.Instance.Sprache))
            {
                Resources["LanguageGridLeftStyle"] = Resources["ltrGridLeftStyle"];
                Resources["LanguageGridMiddleStyle"] = Resources["ltrGridMiddleStyle"];
                Resources["LanguageGridMiddleTextStyle"] = Resources["ltrGridMiddleTextStyle"];
                Resources["LanguageGridRightStyle"] = Resources["ltrGridRightStyle"];
                Resources["LanguageGridFarRightStyle"] = Resources["ltrGridFarRightStyle"];
            }
            else
            {
                Resources["LanguageGridLeftStyle"] = Resources["rtlGridLeftStyle"];
                Resources["LanguageGridMiddleStyle"] = Resources["rtlGridMiddleStyle"];
                Resources["LanguageGridMiddleTextStyle"] = Resources["rtlGridMiddleTextStyle"];
                Resources["LanguageGridRightStyle"] = Resources["rtlGridRightStyle"];
                Resources["LanguageGridFarRightStyle"] = Resources["rtlGridFarRightStyle"];
            }
            // Shows the colours of the profile already active before any choice is made.
            FarRightRichtigColorLabel.BackgroundColor = Farbauswahl.Instance.GetRichtigColor();
            FarRightFalschColorLabel.BackgroundColor = Farbauswahl.Instance.GetFalschColor();
            foreach (var tmp in Farbprofile)
            {
                Farbprofilpicker.Items.Add(tmp);
            }
            // The picker starts with no selected item, so the title carries the current choice
            // from the singleton.
            Farbprofilpicker.Title = Farbauswahl.Instance.GetGewählteFarbauswahl();
            // On iOS the handler runs when the picker loses focus, on Android on each index
            // change; other platforms get no handler, so choosing does nothing there.
            if (Device.RuntimePlatform == Device.iOS)
            {
                Farbprofilpicker.Unfocused += OnSelectedSpracheChanged;
            }
            else if (Device.RuntimePlatform == Device.Android)
            {
                Farbprofilpicker.SelectedIndexChanged += OnSelectedSpracheChanged;
            }
        }

        public void OnSelectedSpracheChanged(object sender, EventArgs args)
        {
            // Index -1 (nothing selected) matches no case and leaves the profile unchanged.
            switch (Farbprofilpicker.SelectedIndex)
            {
                case 0:
                    Profil1ButtonClicked();
                    break;
                case 1:
                    Profil2ButtonClicked();
                    break;
                case 2:
                    Profil3ButtonClicked();
                    break;
                case 3:
                    Profil4ButtonClicked();
                    break;
            }
        }

        public void Profil1ButtonClicked()
        {
            // The profile is set before the colours are read, so the labels show the new profile
            // rather than the previous one.
            Farbauswahl.Instance.SetProfil1();
            FarRightRichtigColorLabel.BackgroundColor = Farbauswahl.Instance.GetRichtigColor();
            FarRightFalschColorLabel.BackgroundColor = Farbauswahl.Instance.GetFalschColor();
        }

        public void Profil2ButtonClicked()
        {
            Farbauswahl.Instance.SetProfil2();
            FarRightRichtigColorLabel.BackgroundColor = Farbauswahl.Instance.GetRichtigColor();
            FarRightFalschColorLabel.BackgroundColor = Farbauswahl.Instance.GetFalschColor();
        }

        public void Profil3ButtonClicked()
        {
            Farbauswahl.Instance.SetProfil3();
            FarRightRichtigColorLabel.BackgroundColor = Farbauswahl.Instance.GetRichtigColor();
            FarRightFalschColorLabel.BackgroundColor = Farbauswahl.Instance.GetFalschColor();
        }

        public void Profil4ButtonClicked()
        {
            Farbauswahl.Instance.SetProfil4();
            FarRightRichtigColorLabel.BackgroundColor = Farbauswahl.Instance.GetRichtigColor();
            FarRightFalschColorLabel.BackgroundColor = Farbauswahl.Instance.GetFalschColor();
        }
    }
}
