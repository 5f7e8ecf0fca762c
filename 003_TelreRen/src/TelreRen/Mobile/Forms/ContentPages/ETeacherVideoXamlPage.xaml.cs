/*
 * Plays one video on a page titled with its Bezeichnung. Each time the page disappears, it stores
 * an ETeacherVideoTeilnahme with the current time and the video's Nummer, then pauses playback.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TelreRen.Mobile.Forms.ContentPages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ETeacherVideoXamlPage : ContentPage
    {
        ETeacherVideo _eteacherVideo;

        public ETeacherVideoXamlPage(ETeacherVideo eteacherVideo)
        {
            InitializeComponent();
            _eteacherVideo = eteacherVideo;
            Title = _eteacherVideo.Bezeichnung;
            mediaManager.Source = _eteacherVideo.URL;
        }

        protected override async void OnDisappearing()
        {
            // An entry is written on every disappearance, so leaving the page twice records two
            // entries.
            await DBController.InsertETeacherVideoTeilnahme(new ETeacherVideoTeilnahme
            {
                Datum = DateTime.Now,
                Nummer = _eteacherVideo.Nummer
            });
            await MediaManager.CrossMediaManager.Current.Pause();
            base.OnDisappearing();
        }
    }
}
