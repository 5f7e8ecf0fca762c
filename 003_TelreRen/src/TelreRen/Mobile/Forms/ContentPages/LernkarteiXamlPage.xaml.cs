/*
 * Shows five learning-box views split across two layouts, built from boxes loaded from the
 * database, and rebuilds them each time a LernenMasterPage sends "Lernenbeendet", after which
 * answers are synced. That subscription lasts until Unsubscribe is called.
 */
using TelreRen.Mobile.Forms.ContentViews;
using TelreRen.Mobile.Forms.Helpers;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TelreRen.Mobile.Forms.ContentPages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LernkarteiXamlPage : ContentPage
    {
        public LernkarteiXamlPage(bool clickable = true)
        {
            InitializeComponent();
            // The handler captures clickable, so a rebuild keeps the first build's interaction
            // mode; it redraws before starting the automatic answer sync.
            MessagingCenter.Subscribe<LernenMasterPage>(this, "Lernenbeendet", (sender) =>
            {
                Add_Views(clickable);
                Sync.SyncAntwortenAutomatisch();
            });
            Add_Views(clickable);
        }

        private async void Add_Views(bool clickable)
        {
            var kaesten = await DBController.GetKaestenAsync();

            // Both layouts are cleared after the load, so repeated calls replace the views instead
            // of stacking them.
            Layout1.Children.Clear();
            Layout2.Children.Clear();

            // Indexes 0 to 4 need at least five loaded boxes; the first two go to Layout1, the
            // other three to Layout2.
            LernkarteiView k1 = new LernkarteiView(kaesten[0], clickable);
            k1.ViewBackgroundColor = "FF2A14";
            LernkarteiView k2 = new LernkarteiView(kaesten[1], clickable);
            k2.ViewBackgroundColor = "FF7200";
            LernkarteiView k3 = new LernkarteiView(kaesten[2], clickable);
            k3.ViewBackgroundColor = "FFC600";
            LernkarteiView k4 = new LernkarteiView(kaesten[3], clickable);
            k4.ViewBackgroundColor = "AEC320";
            LernkarteiView k5 = new LernkarteiView(kaesten[4], clickable);
            k5.ViewBackgroundColor = "56AA11";

            Layout1.Children.Add(k1);
            Layout1.Children.Add(k2);
            Layout2.Children.Add(k3);
            Layout2.Children.Add(k4);
            Layout2.Children.Add(k5);            
        }

        public void Unsubscribe()
        {
            MessagingCenter.Unsubscribe<LernenMasterPage>(this, "Lernenbeendet");
        }
    }
}
