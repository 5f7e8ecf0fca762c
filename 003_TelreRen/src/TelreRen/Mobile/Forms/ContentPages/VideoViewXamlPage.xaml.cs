/*
 * Plays the video at the given path when the page appears and, when the page disappears, reports
 * back to the FrageView that opened it: its played-film counter is raised and its tap lock
 * released, so that view handles taps again.
 */
using TelreRen.Mobile.Forms.ContentViews;
using TelreRen.Mobile.Forms.Helpers;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TelreRen.Mobile.Forms.ContentPages {
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class VideoViewXamlPage : ContentPage, ITapLock {
        #region Fields

        private FrageView previousPage;

        #endregion Fields

        #region Constructors

        public VideoViewXamlPage(FrageView fv, string videoPath) {
            InitializeComponent();

            // Puts the overlay above the video in the layout's stacking order, so it stays visible
            // on top.
            absoluteLayout.RaiseChild(overlay);

            Video.FileSource = videoPath;

            previousPage = fv;
        }

        #endregion Constructors

        #region Properties

        public TapLockVars TapLockVars { get; set; }

        #endregion Properties

        #region Methods

        protected override void OnAppearing() {
            base.OnAppearing();
            Video.Start();
        }

        protected override void OnDisappearing() {
            // Runs on every disappearance, so each time this page leaves the screen counts as one
            // played film.
            previousPage.ErhoeheFilmPlayedCounter();
            previousPage.ReleaseTapLock();
            base.OnDisappearing();
        }

        #endregion Methods
    }
}
