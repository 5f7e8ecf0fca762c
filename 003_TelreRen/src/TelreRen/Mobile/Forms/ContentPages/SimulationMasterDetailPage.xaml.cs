/*
 * Runs an exam simulation in a master/detail layout: the detail is a navigation stack that starts
 * with a scroller over all questions, and the master is a grouped question list. Callers must set
 * PruefungsSimulation and then call InitDetailPage and InitMasterPage before the page appears,
 * because OnAppearing and OnDisappearing use both child pages. While visible, the page listens on
 * MessagingCenter to grade the exam, to tint the navigation bar for marked questions and to push a
 * question info page. Grading evaluates and saves the simulation, then broadcasts a message that
 * opens the result view.
 */
using System;
using System.Runtime.CompilerServices;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using NavigationPage = Xamarin.Forms.NavigationPage;


using Acr.UserDialogs;

using TelreRen.Mobile.Forms.Resx;

namespace TelreRen.Mobile.Forms.ContentPages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SimulationMasterDetailPage : Xamarin.Forms.MasterDetailPage
    {
        PruefungsSimulation pruefungsSimulation;
        public PruefungsSimulation PruefungsSimulation { get => pruefungsSimulation; set => pruefungsSimulation = value; }

        SimulationScrollerXamlPage ssxp;
        SimulationMasterPage smp;

        /// <summary>
        /// Set when the info page is pushed onto the detail stack and updated by that page's
        /// FrageInfoShowing message, so the back button knows whether there is a page to pop.
        /// </summary>
        bool isFrageInfoShowing = false;
        bool isMediaPageShowing = false;
        bool isVideoPageShowing = false;

        bool IsNavigating = false;


        public SimulationMasterDetailPage()
        {
            this.InitializeComponent();

            // Swiping to reveal the master list is turned off on iOS and allowed on all other
            // platforms.
            if (Device.RuntimePlatform == Device.iOS)
                IsGestureEnabled = false;
            else
                IsGestureEnabled = true;

            // Popover makes the master list slide over the detail instead of sitting beside it.
            MasterBehavior = MasterBehavior.Popover;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            Subscribe();
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            Unsubscribe();
            // ssxp is only created in InitDetailPage, so that call must come before the page first
            // disappears.
            ssxp.RemoveHeaderOnAntwortenListView();
        }

        void Subscribe()
        {
            MessagingCenter.Subscribe<SimulationMasterPage>(this, "BewertePruefung", (sender) =>
            {
                Bewerten();
            });

            MessagingCenter.Subscribe<SimulationScrollerXamlPage, FrageMessage>(this, "FrageMarkiert", (sender, arg) =>
            {
                ToggelMarkierung(arg.IstMarkiert);
            });

            MessagingCenter.Subscribe<SimulationMasterPage, FrageMessage>(this, "ShowFrageInfo", (sender, arg) =>
            {
                isFrageInfoShowing = true;
                BezugsfahrzeugPopup bfp = new BezugsfahrzeugPopup(arg.Kommentar);
                Detail.Navigation.PushAsync(bfp);
            });


            MessagingCenter.Subscribe<BezugsfahrzeugPopup, bool>(this, "FrageInfoShowing", (sender, arg) =>
            {
                isFrageInfoShowing = arg;
            });

            // Subscribe runs on every appearance and Unsubscribe on every disappearance, which
            // keeps each handler registered once and stops grading from running twice for one
            // message.
            smp.SubscribeMessages();
        }

        public void Unsubscribe()
        {
            MessagingCenter.Unsubscribe<SimulationScrollerXamlPage, FrageMessage>(this, "FrageMarkiert");
            MessagingCenter.Unsubscribe<SimulationMasterPage>(this, "BewertePruefung");
            MessagingCenter.Unsubscribe<SimulationMasterPage, FrageMessage>(this, "ShowFrageInfo");

            ssxp.UnsubscribeMessages();
            smp.UnsubscribeMessages();
        }

        public void InitDetailPage()
        {
            ssxp = new SimulationScrollerXamlPage();
            // The scroller receives the whole question list of the simulation, so it has the same
            // questions as the master page, which builds its groups from the same simulation.
            ssxp.Fragen = PruefungsSimulation.AlleFragen;
            Detail = new NavigationPage(ssxp);
        }

        public void InitMasterPage()
        {
            smp = new SimulationMasterPage(FragenGroup.GetFragen(PruefungsSimulation));
            NavigationPage masterNav = new NavigationPage(smp);
            masterNav.Title = "MasterNav";
            masterNav.Icon = new FileImageSource { File = "menu.png" };
            Master = masterNav;

            // Each time the master opens, its list jumps to the question currently shown in the
            // detail. Each call to this method adds one more handler.
            IsPresentedChanged += (sender, e) =>
            {
                if (IsPresented)
                {
                    smp.GoToFrageIndexInList(ssxp.CurrentFrageIndex);
                }
            };
        }

        async void Bewerten()
        {
            // async void, because it is started from a message handler that cannot await it. The
            // simulation is evaluated and saved before the result message is built.
            UserDialogs.Instance.ShowLoading(AppResources.BewertePruefung);
            await Auswerten();

            var message = new ShowAuswertungMessage();

            message.IstBogen = PruefungsSimulation.IstBogen;

            // A plain exam is identified by its ID. A sheet is identified by licence class, sheet
            // number and the Ersterwerb flag taken from its status.
            if (!PruefungsSimulation.IstBogen)
                message.PruefungId = PruefungsSimulation.ID;
            else
            {
                message.KlasseId = PruefungsSimulation.BogenStatus.Fahrerlaubnisklasse_ID;
                message.BogenNr = PruefungsSimulation.BogenStatus.Nummer;
                message.Ersterwerb = PruefungsSimulation.BogenStatus.Ersterwerb;
            }

            MessagingCenter.Send(message, "ShowPruefungsAuswertung");
        }

        public async System.Threading.Tasks.Task Auswerten()
        {
            // Saving comes after evaluation, so the stored simulation already holds the graded
            // results.
            await PruefungsSimulation.Auswerten();
            await PruefungsSimulation.SpeicherSimulation();
        }

        void ToggelMarkierung(bool istMarkiert)
        {
            // A marked question turns the bar text orange (255, 165, 0) on iOS and the bar
            // background orange elsewhere. Unmarking resets Android to #2196F3 and iOS to the
            // default text colour.
            if (istMarkiert)
            {
                if (Device.RuntimePlatform == Device.iOS)
                    (Detail as NavigationPage).BarTextColor = Color.FromRgb(255, 165, 0);
                else
                    (Detail as NavigationPage).BarBackgroundColor = Color.FromRgb(255, 165, 0);
            }
            else
            {
                if (Device.RuntimePlatform == Device.Android)
                    (Detail as NavigationPage).BarBackgroundColor = Color.FromHex("2196F3");
                if (Device.RuntimePlatform == Device.iOS)
                    (Detail as NavigationPage).BarTextColor = Color.Default;
            }
        }

        /// <summary>
        /// Always returns true, so the default back handling never runs. An open info page is
        /// popped first, and otherwise the press is passed on to the master page.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            if (isFrageInfoShowing)
            {
                Detail.Navigation.PopAsync();
                isFrageInfoShowing = false;
            }
            else
            {
                isMediaPageShowing = false;
                isVideoPageShowing = false;
                Master.SendBackButtonPressed();

            }

            return true;
        }
    }
}
