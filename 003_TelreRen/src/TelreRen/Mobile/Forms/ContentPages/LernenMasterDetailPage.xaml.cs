/*
 * Hosts a question-learning screen: a master list of grouped questions beside a detail pane that
 * scrolls through the questions. The detail is built from either a Thema or a plain question list,
 * while the master is built from a question list. Both Init methods for the detail and for the
 * master must run before the page appears, because appearing, disappearing and the back button all
 * use both child pages. While shown, the page listens for MessagingCenter messages from the detail
 * page and the info page. From these it recolors the navigation bar and pushes or tracks the info
 * page.
 */
using System;
using System.Collections.Generic;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TelreRen.Mobile.Forms.ContentPages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LernenMasterDetailPage : MasterDetailPage
    {
        /// <summary>
        /// Replaced by each InitDetail call; OnDisappearing, Unsubscribe and the IsPresentedChanged
        /// handler dereference it.
        /// </summary>
        FragenScrollerXamlPage fsxp;
        /// <summary>
        /// Set only by InitMasterPageWithFragen; Subscribe and Unsubscribe call into it.
        /// </summary>
        LernenMasterPage lmp;
        bool IsNavigating;
        /// <summary>
        /// Mirrors the "FrageInfoShowing" messages sent by FrageInfoXamlPage, so the back button
        /// knows to pop that page first.
        /// </summary>
        bool isFrageInfoShowing;

        bool isMediaPageShowing = false;

        bool isVideoPageShowing = false;

        public LernenMasterDetailPage()
        {
            InitializeComponent();

            if (Device.RuntimePlatform == Device.iOS)
            {
                //on iOS :
                //fragen werden oft noch im Ladevorgang angezeigt, so kann man rüber swipen, 
                //ul das währe noch unbedingt zu verhindern
                this.IsGestureEnabled = false;
            }
            else
            {
                this.IsGestureEnabled = true;
            }

            this.MasterBehavior = MasterBehavior.SplitOnPortrait;

           
        }

        public void InitDetailPageWithThema(Thema thema)
        {
            fsxp = new FragenScrollerXamlPage();
            fsxp.Thema = thema;
            // The NavigationPage wrapper gives the detail a stack for pushing FrageInfoXamlPage
            // and a bar that ToggelMarkierung casts Detail back to and recolors.
            Detail = new NavigationPage(fsxp);
        }

        public void InitDetailPageWithFragen(List<Frage> fragen)
        {
            fsxp = new FragenScrollerXamlPage();
            fsxp.Fragen = fragen;
            Detail = new NavigationPage(fsxp);
        }

        public void InitMasterPageWithFragen(List<Frage> fragen)
        {
            // The flat list is grouped by FragenGroup.GetFragen before the master page receives
            // it.
            lmp = new LernenMasterPage(FragenGroup.GetFragen(fragen));
            NavigationPage np = new NavigationPage(lmp);
            np.Title = "MasterNav";
            np.Icon = "menu.png";
            Master = np;

            // Each call adds another handler. When the menu opens, the master list moves to the
            // question shown in the detail, e.g. detail at index 7 leads to
            // GoToFrageIndexInList(7).
            this.IsPresentedChanged += (sender, e) =>
            {
                if (IsPresented)
                {
                    lmp.GoToFrageIndexInList(fsxp.CurrentFrageIndex);
                }
            };
        }

        /// <summary>
        /// Checks run in a fixed order: info page, media page, video page, and otherwise leaving
        /// through the master. Returning true keeps the platform's own back handling from running.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            if (isFrageInfoShowing)
            {
                Detail.Navigation.PopAsync();
                isFrageInfoShowing = false;
            }
            else if (isMediaPageShowing)
            {
                try
                {
                    //hier nochmal vorsichthalber try catch angefügt,
                    //geht der User zu rasch hin und her - es wird versucht gleich mehtodn aufzurufen,
                    //die noch shcon laufen
                    if (!IsNavigating)
                    {
                        IsNavigating = true;
                        // The pop is not awaited; because IsNavigating is set first, a second
                        // press while it is set skips the pop.
                        Detail.Navigation.PopModalAsync();
                    }
                }
                catch
                {

                }
                // Cleared even when the pop was skipped.
                isMediaPageShowing = false;
            }
            else if (isVideoPageShowing)
            {
                try
                {
                    //hier nochmal vorsichthalber try catch angefügt,
                    //geht der User zu rasch hin und her - es wird versucht gleich mehtodn aufzurufen,
                    //die noch shcon laufen
                    if (!IsNavigating)
                    {
                        IsNavigating = true;
                        Detail.Navigation.PopModalAsync();
                    }
                }
                catch
                {

                }
                isVideoPageShowing = false;
            }
            else
            {
                Unsubscribe();
                Master.SendBackButtonPressed();
            }
            return true;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Paired with Unsubscribe in OnDisappearing so the handlers are registered only while
            // the page is on screen.
            Subscribe();
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            Unsubscribe();

            // The header is removed before the Thema recount below.
            fsxp.RemoveHeaderOnAntwortenListView();
            //recalculate anzahl fragen für Progress bereicht ->一 wird dann im themacell angezeigt
            //zb beim swipen nochmal x2, shcon gelesene fragen von anfang an gelöst
            //das soll sich dann im themacell ebenfalls verändern
            if (fsxp.Thema != null)
            {
                // Only detail pages built through InitDetailPageWithThema are given a Thema here.
                fsxp.Thema.RecalculateAnzFragen();
            }

        }

        private void Subscribe()
        {
            MessagingCenter.Subscribe<FragenScrollerXamlPage, FrageMessage>(this, "FrageMarkiert", (sender, arg) =>
            {
                // The message's IstMarkiert value alone decides which bar colors are applied.
                ToggelMarkierung(arg.IstMarkiert);
               
            });

            MessagingCenter.Subscribe<FragenScrollerXamlPage, FrageMessage>(this, "ShowFrageInfo", (sender, arg) =>
            {
                // The info page reports its own visibility through "FrageInfoShowing", which sets
                // isFrageInfoShowing.
                FrageInfoXamlPage fragefinfo = new FrageInfoXamlPage(arg.Kommentar, arg.Verweise);
                Detail.Navigation.PushAsync(fragefinfo);
            });

            MessagingCenter.Subscribe<FrageInfoXamlPage, bool>(this, "FrageInfoShowing", (sender, arg) =>
            {
                isFrageInfoShowing = arg;
            });

            lmp.SubscribeMessages();
        }

        public void Unsubscribe()
        {
            MessagingCenter.Unsubscribe<FragenScrollerXamlPage, FrageMessage>(this, "FrageMarkiert");
            MessagingCenter.Unsubscribe<FragenScrollerXamlPage, FrageMessage>(this, "ShowFrageInfo");
            MessagingCenter.Unsubscribe<FrageInfoXamlPage, bool>(this, "FrageInfoShowing");

            // Also stops the child pages' messages. Unsubscribe is reached from both the back
            // button and OnDisappearing, so it can run twice in one exit.
            fsxp.UnsubscribeMessages();
            lmp.UnsubscribeMessages();
        }

        void ToggelMarkierung(bool istMarkiert)
        {
           // Marked questions get orange (255,165,0): the bar text on iOS, the bar background
           // elsewhere.
           if(istMarkiert)
            {
                //setzen bar hintergrundfarbe auf markierung color

                if (Device.RuntimePlatform == Device.iOS)
                {
                    ((NavigationPage)Detail).BarTextColor = Color.FromRgb(255, 165, 0);
                }
                else
                {
                    ((NavigationPage)Detail).BarBackgroundColor = Color.FromRgb(255, 165, 0);
                }


            }
            else
            {
                // Unmarked questions restore the Android background and the iOS text color; on
                // other platforms the marked color stays.
                if (Device.RuntimePlatform == Device.Android)
                {
                    ((NavigationPage)Detail).BarBackgroundColor = Color.FromHex("2196F3");
                }
                  

                if (Device.RuntimePlatform == Device.iOS)
                {
                    ((NavigationPage)Detail).BarTextColor = Color.Default;
                }
                  
            }
        }
    }
}
