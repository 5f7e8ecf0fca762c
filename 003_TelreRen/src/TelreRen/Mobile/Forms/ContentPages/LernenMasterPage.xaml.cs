/*
 * Shows the question groups in a list that stays in step with the question scroller and hands taps
 * back to it. Tapping a row broadcasts that question's number as "GoToFrage"; the page never
 * navigates to the question itself. The "FrageMarkiert" and "FrageBeantwortet" messages from
 * FragenScrollerXamlPage update the matching Frage in the shared list. GoToFrageIndexInList
 * scrolls that list to a question chosen by index. Ending by button or back key broadcasts
 * "Lernenbeendet", drops the parent's and the page's own subscriptions, and closes the modal page
 * once, behind a tap lock.
 */
#pragma warning disable AwaitWarning // Der Aufruf der asynchronen Methode wird nicht abgewartet.
using TelreRen.Mobile.Forms.Extensions;
using TelreRen.Mobile.Forms.Helpers;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Plugin.Connectivity;
using Plugin.Messaging;
using Plugin.StoreReview;
using TelreRen.Mobile.Forms.ContentPages;
using Acr.UserDialogs;

namespace TelreRen.Mobile.Forms.ContentPages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LernenMasterPage : ContentPage, ITapLock
    {
        /// <summary>
        /// The same list instance becomes the ListView's ItemsSource, so a handler that changes a
        /// Frage here changes the object behind its row.
        /// </summary>
        List<FragenGroup> _fragenGruppen;

        public LernenMasterPage(List<FragenGroup> FragenGruppen)
        {
            InitializeComponent();
            // The speech-output switch binds to the shared Settings.Instance, not to the page's
            // own binding context.
            SprachausgabeSwitch.BindingContext = Settings.Instance;
            _fragenGruppen = FragenGruppen;
            listView.ItemsSource = _fragenGruppen;

            SubscribeMessages();
        }

        public void SubscribeMessages()
        {
            // The page subscribes in its constructor and again each time its screen appears, one
            // subscription each, and stays registered until Beenden calls UnsubscribeMessages.
            UnsubscribeMessages();
            MessagingCenter.Subscribe<FragenScrollerXamlPage, FrageMessage>(this, "FrageMarkiert",
                                                                                        (sender, arg) =>
                                                                                        {
                                                                                            // The search stops at the first group holding a
                                                                                            // question with that Nr, and a number found in no
                                                                                            // group is ignored. For example, FrageNr 12 in the
                                                                                            // second group gives null from the first group, then
                                                                                            // the question from the second, whose IsMarked is
                                                                                            // set before returning.
                                                                                            foreach (FragenGroup Group in _fragenGruppen)
                                                                                            {
                                                                                                Frage frage = Group.FirstOrDefault(s => s.Nr == arg.FrageNr);
                                                                                                if (frage != null)
                                                                                                {
                                                                                                    frage.IsMarked = arg.IstMarkiert;
                                                                                                    return;
                                                                                                }
                                                                                            }

                                                                                        });

            // This uses the same first-match lookup as the mark handler, but it copies the answer
            // status instead of the mark.
            MessagingCenter.Subscribe<FragenScrollerXamlPage, FrageMessage>(this, "FrageBeantwortet",
                                                                                        (sender, arg) =>
                                                                                        {
                                                                                            foreach (FragenGroup Group in _fragenGruppen)
                                                                                            {
                                                                                                Frage frage = Group.FirstOrDefault(s => s.Nr == arg.FrageNr);
                                                                                                if (frage != null)
                                                                                                {
                                                                                                    frage.FrageStatus = arg.FrageStatus;
                                                                                                    return;
                                                                                                }
                                                                                            }

                                                                                        });




        }

        public void UnsubscribeMessages()
        {
            MessagingCenter.Unsubscribe<FragenScrollerXamlPage, FrageMessage>(this, "FrageMarkiert");
            MessagingCenter.Unsubscribe<FragenScrollerXamlPage, FrageMessage>(this, "FrageBeantwortet");
        }        

        public TapLockVars TapLockVars { get; set; }

        void OnListViewItemTapped(object sender, ItemTappedEventArgs args)
        {
            // While the lock is held, a further tap is dropped instead of sending a second
            // "GoToFrage".
            if (this.AcquireTapLock())
            {
                if (args.Item == null)
                    return;
                Frage frage = args.Item as Frage;
                // The question is identified by its Nr, the same key the incoming message handlers
                // match on.
                MessagingCenter.Send<LernenMasterPage, int>(this, "GoToFrage", frage.Nr);
                // Manually deselect item.
                ((ListView)sender).SelectedItem = null;
                this.ReleaseTapLock();
            }
        }

        /// <summary>
        /// The match is on FrageIndex, not Nr, and takes the first hit across all groups. It
        /// centres that row without animation and does nothing if no question has that index.
        /// </summary>
        public void GoToFrageIndexInList(int index)
        {
            foreach (FragenGroup fragenGroup in listView.ItemsSource as List<FragenGroup>)
            {
                Frage frage = fragenGroup.Find(x => x.FrageIndex == index);
                if (frage != null)
                {
                    listView.ScrollTo(frage, ScrollToPosition.Center, false);
                    return;
                }
            }
        }

        protected override bool OnBackButtonPressed()
        {
            // Beenden runs before the base back-button handling, so the end message and
            // unsubscribing happen before the base handler's result is returned.
            Beenden();
            return base.OnBackButtonPressed();
        }

        public void OnBeendenButtonClicked(object sender, EventArgs args)
        {
            Beenden();
        }

        /// <summary>
        /// Nothing shown ever resets this flag to false, so each page instance asks for
        /// PopModalAsync at most once.
        /// </summary>
        bool IsNavigating = false;
        void Beenden ()
        {
            if (this.AcquireTapLock())
            {
                // The steps run in order: announce the end, unsubscribe the LernenMasterDetailPage
                // two levels up, drop this page's handlers, then close.
                MessagingCenter.Send<LernenMasterPage>(this, "Lernenbeendet");
                (this.Parent.Parent as LernenMasterDetailPage).Unsubscribe();
                UnsubscribeMessages();

                try
                {
                    if (!IsNavigating)
                    {
                        IsNavigating = true;
                        // The pop's task is not awaited, so the tap lock is released as soon as
                        // the pop has started.
                        Navigation.PopModalAsync();
                    }                    
                }
                catch { }
                this.ReleaseTapLock();
            }            
        }
    }
}
