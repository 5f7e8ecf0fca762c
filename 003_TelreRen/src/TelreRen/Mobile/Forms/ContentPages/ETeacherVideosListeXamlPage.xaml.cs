/*
 * Shows a list of ETeacherVideo items, mirroring the layout styles for Arabic, and opens a detail
 * page for the tapped video. A tap lock is taken before navigating and released once the push
 * completes. Any media playback is stopped whenever the page appears.
 */
using System;
using System.Collections.Generic;
using TelreRen.Mobile.Forms.Helpers;
using TelreRen.Mobile.Forms.Resx;
using MediaManager;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TelreRen.Mobile.Forms.ContentPages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ETeacherVideosListeXamlPage : ContentPage, ITapLock
    {

        public TapLockVars TapLockVars { get; set; }


        public ETeacherVideosListeXamlPage(List<ETeacherVideo> unterrichte)
        {
            NavigationPage.SetBackButtonTitle(this, AppResources.BackButton);

            BackgroundImage = Tools.GetBackgroundImage();

            InitializeComponent();

            // For "AR" the left and right grid styles are swapped to mirror the layout, and only
            // this branch overrides labelleftStyle.
            if ("AR".Equals(Schueler.Instance.Sprache))
            {
                // These style keys are looked up in the Resources that InitializeComponent loads,
                // so this block must run after it.
                Resources["languagerightStyle"] = Resources["GridLeftStyle"];
                Resources["languageleftStyle"] = Resources["GridRightStyle"];
                Resources["labelleftStyle"] = Resources["LabelRightStyle"];
            }
            else
            {
                Resources["languagerightStyle"] = Resources["GridRightStyle"];
                Resources["languageleftStyle"] = Resources["GridLeftStyle"];
            }


            unterrichtListe.ItemsSource = unterrichte;

        }

        async void OnListViewItemTapped(object sender, ItemTappedEventArgs args)
        {
            // While the lock is held, further taps are ignored, so rapid taps cannot push several
            // pages.
            if (this.AcquireTapLock())
            {
                if (args.Item == null)
                {
                    return;
                }

                ((ListView)sender).SelectedItem = null;

                var IVideolisteXamlPage = new ETeacherVideoXamlPage(args.Item as ETeacherVideo);
                await Navigation.PushAsync(IVideolisteXamlPage);
                this.ReleaseTapLock();
            }
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();
            // Stops playback still running from a video page when the user returns to the list.
            await CrossMediaManager.Current.Stop();
        }
    }
}
