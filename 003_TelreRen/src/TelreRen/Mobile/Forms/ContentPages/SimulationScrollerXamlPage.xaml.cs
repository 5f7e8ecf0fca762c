/*
 * Shows a list of questions as a horizontally swiped pager that reuses a fixed set of five
 * question views instead of creating one per question. Assigning Fragen builds those views and
 * hooks the pan gestures. Each view carries a PageIndex offset from the visible page, which is 0.
 * Swipes, the back and forward buttons and the "GoToFrage" message shift these offsets and
 * animate; HandlePageChange and SetOtherFragen then move views from one end of PagerView.Pages to
 * the other, so about two neighbours stay loaded on each side. Entries in _fragen with an empty
 * AmtlNr are filled from DBController on first use, and answer, marking and info events go out
 * through MessagingCenter; for Arabic the offsets run negative, so each move routine has a
 * mirrored RTL form.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using MR.Gestures;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using TelreRen.Mobile.Forms.Helpers;

namespace TelreRen.Mobile.Forms.ContentPages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SimulationScrollerXamlPage : MR.Gestures.ContentPage, ITapLock
    {
        /// <summary>
        /// Exposed for the ITapLock interface; the AcquireTapLock and ReleaseTapLock calls below
        /// guard the buttons so a second tap is ignored until the first action ends.
        /// </summary>
        public TapLockVars TapLockVars { get; set; }

        /// <summary>
        /// Entries are replaced in place by their database copies as they are loaded, so an index
        /// stays tied to the same question.
        /// </summary>
        List<Frage> _fragen;

        /// <summary>
        /// Assigning the list builds the whole pager, so it belongs after construction, once isRTL
        /// has been decided.
        /// </summary>
        public List<Frage> Fragen
        {
            get { return _fragen; }
            set
            {
                this._fragen = value;
                this.InitPage();
            }
        }

        /// <summary>
        /// Number of FrageView instances created; later navigation only recycles these, so no more
        /// views are ever made.
        /// </summary>
        int InitiallyLoadedFragen = 5;
        /// <summary>
        /// Neighbours kept on each side of the current page in the middle of the list; 2 + 1 + 2 =
        /// 5 matches InitiallyLoadedFragen.
        /// </summary>
        int WINDOW_SIZE = 2;
        /// <summary>
        /// When true, later questions sit at negative PageIndex values and every shift runs in the
        /// opposite direction.
        /// </summary>
        public bool isRTL = false;

        public SimulationScrollerXamlPage()
        {
            InitializeComponent();
            // For German there is nothing to translate to, so the first toolbar item is dropped;
            // afterwards index 0 is another item, which is why HandlePageChange guards its icon
            // update with the same language check.
            if (Schueler.Instance.Sprache == "DE")
            {
                this.ToolbarItems.Remove(this.ToolbarItems[0]);
            }
            // Set here because InitPage, run from the Fragen setter, already needs it.
            if ("AR".Equals(Schueler.Instance.Sprache))
                this.isRTL = true;
        }

        void SubscribeMessages()
        {
            // Lets SimulationMasterPage jump straight to a question by its position in _fragen.
            MessagingCenter.Subscribe<SimulationMasterPage, int>(this, "GoToFrage", (sender, arg) =>
            {
                GoToFrage(arg);
            });
        }

        /// <summary>
        /// Paired with SubscribeMessages through OnAppearing and OnDisappearing, so the page only
        /// reacts to jumps while it is shown.
        /// </summary>
        public void UnsubscribeMessages()
        {
            MessagingCenter.Unsubscribe<SimulationMasterPage, int>(this, "GoToFrage");
        }

        /// <summary>
        /// Forwards to every recycled view, not only the visible one.
        /// </summary>
        public void  RemoveHeaderOnAntwortenListView()
        {
            foreach (var element in PagerView.Pages)
            {
                element.RemoveHeaderFromListView();
            }
        }
        
        protected override void OnAppearing()
        {
            base.OnAppearing();

            SubscribeMessages();
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();

            UnsubscribeMessages();

        }

        /// <summary>
        /// Hooked to each loaded question's Antworten.ItemPropertyChanged; it reports the answered
        /// state of whatever page is current, using user_clicked, under the "FrageBeantwortet"
        /// message.
        /// </summary>
        public void AntwortChanged(object o,  PropertyChangedEventArgs arg)
        {
            bool isTapped = user_clicked();
            var message = new FrageMessage
            {
                FrageNr = this.PagerView.CurrentPage.model.frage.Nr,
                IstBeantwortet = isTapped
            };
            MessagingCenter.Send<SimulationScrollerXamlPage, FrageMessage>(this, "FrageBeantwortet", message);
        }

        /// <summary>
        /// Resolves through the current view's FrageIndex, so it follows swipes and jumps.
        /// </summary>
        public Frage getCurrentFrage()
        {
            return _fragen[PagerView.CurrentPage.FrageIndex];
        }

        public PageScrollerControl getPagerView()
        {
            return this.PagerView;
        }

        void OnZurückButtonClicked(object sender, EventArgs args)
        {
            if (this.AcquireTapLock ())
                zurück_clicked();
        }
        /// <summary>
        /// Switches the current question's texts between German and the student's language while
        /// keeping the same Frage and Antwort objects that the view is bound to.
        /// </summary>
        async void OnTranslateButtonTapped(object sender, EventArgs args)
        {
            if(!this.AcquireTapLock ())
                return;

            Frage cachedFrage = _fragen[PagerView.CurrentPage.FrageIndex];
            // The language asked for is Schueler.Instance.Sprache when translated is set and "DE"
            // otherwise.
            Frage databaseFrage = await DBController.GetFrage(cachedFrage.Nr, cachedFrage.translated ? Schueler.Instance.Sprache : "DE" , cachedFrage.Version_ID);
            
            // The cached seed is carried over before CreateAntworten, and the loop below pairs
            // answers by position, so both lists are expected to come out in the same order.
            databaseFrage.RandomSeed = cachedFrage.RandomSeed;
            databaseFrage.CreateAntworten();

            // Only text fields are copied; the cached objects stay in place, so whatever else they
            // hold is left as it was.
            cachedFrage.FrageText = databaseFrage.FrageText;
            cachedFrage.UnterschriftBild = databaseFrage.UnterschriftBild;
            cachedFrage.UeberschriftAntwort = databaseFrage.UeberschriftAntwort;

            // The flag is flipped after the copy, and the toolbar icon is then chosen from its new
            // value.
            cachedFrage.translated = !cachedFrage.translated;
            if (cachedFrage.translated)
            {
                ((MenuItem)ToolbarItems[0]).Icon = Schueler.Instance.Sprache + ".png";
            }
            else
            {
                ((MenuItem)ToolbarItems[0]).Icon = "DE.png";
            }
            // Walks the cached answers and reads databaseAntwort at the same index, so the
            // database copy needs at least as many answers.
            for (int i = 0; i < cachedFrage.Antworten.Count; i++)
            {
                Antwort cachedAntwort = cachedFrage.Antworten[i];
                Antwort databaseAntwort = databaseFrage.Antworten[i];

                cachedAntwort.Text = databaseAntwort.Text;
                cachedAntwort.TextVorne = databaseAntwort.TextVorne;
            }
            this.ReleaseTapLock ();
        }

        void OnWeiterButtonClicked(object sender, EventArgs args)
        {
            if (this.AcquireTapLock ())
                weiter_clicked();
        }

        /// <summary>
        /// Moves one page backwards, then waits 300 ms after the animation before the tap lock is
        /// freed, so a quick second tap cannot start an overlapping move.
        /// </summary>
        async void zurück_clicked() {
            if (isRTL)
            {
                // In RTL the end of the list is the page at the most negative offset, so the edge
                // test uses LastPage; when it is already at 0 nothing is shifted and the animation
                // only snaps back.
                if (PagerView.LastPage.PageIndex != 0)
                {
                    for (int i = 0; i < PagerView.Pages.Count; i++)
                    {
                        PagerView.Pages[i].PageIndex++;
                    }
                }
                // Keeps the current view drawn above its neighbours while they slide.
                PagerView.RaiseChild(PagerView.CurrentPage);
                await PagerView.AnimateToPageIndex(true);

            }
            else
            {
                // Example: views at -1..3 become 0..4, so the previous question moves to offset 0;
                // with views at 0..4 the first page is already showing and nothing moves.
                if (PagerView.FirstPage.PageIndex != 0)
                {
                    for (int i = 0; i < PagerView.Pages.Count; i++)
                    {
                        PagerView.Pages[i].PageIndex++;
                    }
                }
                PagerView.RaiseChild(PagerView.CurrentPage);
                await PagerView.AnimateToPageIndex(true);
            }
            await Task.Delay(300);
            this.ReleaseTapLock ();
        }
        
        /// <summary>
        /// Mirror of zurück_clicked, shifting offsets the other way; the recycling that follows is
        /// done by HandlePageChange once a view reports its animation ended.
        /// </summary>
        async void weiter_clicked() {
            if (isRTL)
            {

                if (PagerView.FirstPage.PageIndex != 0)
                {
                    for (int i = 0; i < PagerView.Pages.Count; i++)
                    {
                        PagerView.Pages[i].PageIndex--;
                    }
                }
                PagerView.RaiseChild(PagerView.CurrentPage);
                await PagerView.AnimateToPageIndex(true);
            }
            else
            {
                // Example: initial views at 0..4 become -1..3, which puts question 1 at offset 0.
                if (PagerView.LastPage.PageIndex != 0)
                {
                    for (int i = 0; i < PagerView.Pages.Count; i++)
                    {
                        PagerView.Pages[i].PageIndex--;
                    }
                }
                PagerView.RaiseChild(PagerView.CurrentPage);
                await PagerView.AnimateToPageIndex(true);
            }
            await Task.Delay(300);
            this.ReleaseTapLock ();
        }

        /// <summary>
        /// Builds the first five views in list order, so list position and offset order agree from
        /// the start, which the later move routines depend on.
        /// </summary>
        void InitPage() {
            // The counter starts at the first question.
            AnzFragen.Text = string.Format("1 / {0}", _fragen.Count);

            // Reads the first five entries of _fragen, so the list is expected to hold at least
            // that many.
            for (int i = 0; i < InitiallyLoadedFragen; i++)
            {
                // LTR offsets run 0, 1, 2, 3, 4; RTL offsets run 0, -1, -2, -3, -4.
                if (isRTL)
                    this.AddFrage(i, -i, PagerView.NumberOfPages);
                else
                    this.AddFrage(i, i, PagerView.NumberOfPages);
            }

            // This assignment also triggers OnBindingContextChanged, which announces the marked
            // state of question 0.
            this.BindingContext = _fragen[0];
            this.AddHandler();
        }
        /// <summary>
        /// Runs on each BindingContext assignment in this page (InitPage, SetCurrentFrage,
        /// HandlePageChange), so other pages learn the marked state of the question now shown.
        /// </summary>
        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            var frage = (Frage) BindingContext;
            var message = new FrageMessage
            {
                FrageNr = frage.Nr,
                IstMarkiert = frage.IsMarked
            };
            MessagingCenter.Send(this, "FrageMarkiert", message);
        }

        /// <summary>
        /// Drag handling: Panning moves the views with the finger, and Panned decides whether to
        /// change page and animates into place.
        /// </summary>
        void AddHandler() {
           
            Panning += (sender, e) => {
                // Counts only clearly horizontal drags: a velocity of (300, 100) gives 150 > 100
                // and passes, while (150, 100) gives 75 and is ignored.
                if ((Math.Abs(e.Velocity.X) / 2) > Math.Abs(e.Velocity.Y))
                {
                    if (Math.Abs(e.TotalDistance.X) > 10)
                    {
                        foreach (var element in PagerView.Pages)
                        {
                            // Only the current view and its two direct neighbours follow the
                            // finger; views further out stay where they are.
                            if (element.PageIndex == -1 || element.PageIndex == 0 || element.PageIndex == 1)
                            {
                                var rect = PagerView.GetBoundsWithX(element.X + e.DeltaDistance.X);

                                element.Layout(rect);
                            }
                        }
                    }
                }
            };

            // Runs when the drag ends and always animates, so a short drag snaps back to the
            // current page.
            Panned += async (sender, e) =>
            {
                if (isRTL)
                {
                    // amRand means a drag past the first or last question; no offsets change then.
                    bool amRand = (e.TotalDistance.X < 0 && PagerView.FirstPage.PageIndex == 0)
                        || (e.TotalDistance.X > 0 && PagerView.LastPage.PageIndex == 0);

                    if (!amRand)
                    {
                        // A page change needs a drag of more than a quarter of the page width;
                        // with Width 400 the current view must end left of -100 or right of 100.
                        if (e.TotalDistance.X < 0 && PagerView.CurrentPage.X + Width / 4 < 0)
                        {
                            for (int i = 0; i < PagerView.Pages.Count; i++)
                            {
                                PagerView.Pages[i].PageIndex--;
                            }
                        }
                        else if (e.TotalDistance.X > 0 && PagerView.CurrentPage.X > Width / 4)
                        {
                            for (int i = 0; i < PagerView.Pages.Count; i++)
                            {
                                PagerView.Pages[i].PageIndex++;
                            }
                        }
                    }
                    
                }
                
                else
                {
                    // In LTR a rightward drag heads back towards the first question and a leftward
                    // drag towards the last.
                    bool amRand = (e.TotalDistance.X > 0 && PagerView.FirstPage.PageIndex == 0)
                        || (e.TotalDistance.X < 0 && PagerView.LastPage.PageIndex == 0);

                    if (!amRand)
                    {
                        if (e.TotalDistance.X < 0 && PagerView.CurrentPage.X + Width / 4 < 0)
                        {
                            for (int i = 0; i < PagerView.Pages.Count; i++)
                            {
                                PagerView.Pages[i].PageIndex--;
                            }
                        }
                        else if (e.TotalDistance.X > 0 && PagerView.CurrentPage.X > Width / 4)
                        {
                            for (int i = 0; i < PagerView.Pages.Count; i++)
                            {
                                PagerView.Pages[i].PageIndex++;
                            }
                        }
                    }
                }

               
                // Offsets may or may not have changed; either way the views animate to their
                // offsets, and a finished animation runs HandlePageChange.
                PagerView.RaiseChild(PagerView.CurrentPage);
                await PagerView.AnimateToPageIndex(true);
            };
        }
        
        /// <summary>
        /// Fills the current view first and then rearranges the others around it; the method is
        /// async void, so callers do not wait for it to finish.
        /// </summary>
        public async void GoToFrage(int fragenPosition)
        {
            await SetCurrentFrage(fragenPosition);
            await SetOtherFragen(fragenPosition);
        }

        public int CurrentFrageIndex
        {
            get
            {
                return PagerView.CurrentPage.FrageIndex;
            }
        }

        /// <summary>
        /// Puts the target question into the view already at offset 0 instead of moving views
        /// there.
        /// </summary>
        private async Task SetCurrentFrage(int fragenPosition)
        {
           
            AnzFragen.Text = string.Format("{0} / {1}", fragenPosition + 1, _fragen.Count);

            // The model is taken before the load so the same view receives the question.
            var model = PagerView.CurrentPage.model;
            var frage = await LoadFrageAsync(fragenPosition);
            this.BindingContext = _fragen[fragenPosition];
            model.frage = frage;
        }

        /// <summary>
        /// Moves views from one end to the other until the right number sits on each side of the
        /// target, then reloads any neighbour whose FrageIndex does not match its position. LTR
        /// targets: position 0 wants offsets 0..4, position 1 wants -1..3, the middle wants -2..2,
        /// the second to last -3..1 and the last -4..0. Example: ten questions, jump to 5 with
        /// views at -1..3, so one MoveFromEndToStart gives -2..2 and the loops then load questions
        /// 3, 4, 6 and 7.
        /// </summary>
        private async Task SetOtherFragen(int fragenPosition)
        {
            if (isRTL)
            {
                // RTL mirrors the LTR cases with the offset signs reversed.
                if (fragenPosition == 0)
                {
                    while (PagerView.FirstPage.PageIndex > 0)
                    {
                        await RTLMoveFromStartToEnd();
                    };
                }
                else if (fragenPosition == _fragen.Count - 1)
                {
                    while (PagerView.LastPage.PageIndex < 0)
                    {
                        await RTLMoveFromEndToStart();
                    };
                }
                else if (fragenPosition > 0 && fragenPosition < WINDOW_SIZE)
                {
                    // Near the start, at most WINDOW_SIZE + 1 views may lie past the current one.
                    if (PagerView.LastPage.PageIndex < -(WINDOW_SIZE + 1))
                    {
                        while (PagerView.LastPage.PageIndex < -(WINDOW_SIZE + 1))
                        {
                            await RTLMoveFromEndToStart();
                        };
                    }
                    else if (PagerView.FirstPage.PageIndex > WINDOW_SIZE - 1)
                    {
                        while (PagerView.FirstPage.PageIndex > WINDOW_SIZE - 1)
                        {
                            await RTLMoveFromStartToEnd();
                        };
                    }
                }
                else if (fragenPosition >= WINDOW_SIZE && fragenPosition < _fragen.Count - WINDOW_SIZE)
                {
                    if (PagerView.LastPage.PageIndex < -(WINDOW_SIZE))
                    {
                        while (PagerView.LastPage.PageIndex < -(WINDOW_SIZE))
                        {
                            await RTLMoveFromEndToStart();
                        };
                    }
                    else if (PagerView.FirstPage.PageIndex > WINDOW_SIZE)
                    {
                        while (PagerView.FirstPage.PageIndex > WINDOW_SIZE)
                        {
                            await RTLMoveFromStartToEnd();
                        };
                    }
                }
                else if (fragenPosition < _fragen.Count - 1 && fragenPosition >= _fragen.Count - WINDOW_SIZE)
                {
                    if (PagerView.LastPage.PageIndex < -(WINDOW_SIZE - 1))
                    {
                        while (PagerView.LastPage.PageIndex < -(WINDOW_SIZE - 1))
                        {
                            await RTLMoveFromEndToStart();
                        };
                    }
                    else if (PagerView.FirstPage.PageIndex > (WINDOW_SIZE + 1))
                    {
                        while (PagerView.FirstPage.PageIndex > (WINDOW_SIZE + 1))
                        {
                            await RTLMoveFromStartToEnd();
                        };
                    }

                }

                // Visits the views after the current one in list order, for example i = 1 and 2
                // when LastPage sits at -2, and skips positions past the end of _fragen.
                for (int i = 1; -i >= PagerView.LastPage.PageIndex; i++)
                {
                    if (fragenPosition + i < _fragen.Count && fragenPosition + i != PagerView.Pages[PagerView.Pages.IndexOf(PagerView.CurrentPage) + i].FrageIndex)
                    {
                        var frage = await LoadFrageAsync(fragenPosition + i);
                        PagerView.Pages[PagerView.Pages.IndexOf(PagerView.CurrentPage) + i].model.frage = frage;
                    }
                }

                // The same check for the views before the current one, stopping below question 0.
                for (int i = -1; -i <= PagerView.FirstPage.PageIndex; i--)
                {
                    if (fragenPosition + i >= 0 && (fragenPosition + i) != PagerView.Pages[PagerView.Pages.IndexOf(PagerView.CurrentPage) + i].FrageIndex)
                    {
                        var frage = await LoadFrageAsync(fragenPosition + i);
                        PagerView.Pages[PagerView.Pages.IndexOf(PagerView.CurrentPage) + i].model.frage = frage;
                    }
                }
            }
            else
            {
                // Each move shifts one view by one slot, so the while loops repeat until the end
                // offset reaches its target.
                if (fragenPosition == 0)
                {
                    while(PagerView.FirstPage.PageIndex < 0)
                    {
                        await MoveFromStartToEnd();
                    };
                }
                else if (fragenPosition > 0 && fragenPosition < WINDOW_SIZE)
                {
                    // Too many views lie ahead of the target, so views come back from the end; the
                    // other branch covers too many behind.
                    if (PagerView.LastPage.PageIndex > (WINDOW_SIZE + 1))
                    {
                        while(PagerView.LastPage.PageIndex > (WINDOW_SIZE + 1))
                        {
                            await MoveFromEndToStart();
                        };
                    }
                    else if (PagerView.FirstPage.PageIndex < -(WINDOW_SIZE - 1))
                    {
                        while(PagerView.FirstPage.PageIndex < -(WINDOW_SIZE - 1))
                        {
                            await MoveFromStartToEnd();
                        };
                    }
                }
                else if (fragenPosition >= WINDOW_SIZE && fragenPosition < _fragen.Count - WINDOW_SIZE)
                {
                    // Middle of the list: both ends are trimmed to WINDOW_SIZE, giving offsets
                    // -2..2.
                    if (PagerView.LastPage.PageIndex > WINDOW_SIZE)
                    {
                        while(PagerView.LastPage.PageIndex > WINDOW_SIZE)
                        {
                            await MoveFromEndToStart();
                        };
                    }
                    else if (PagerView.FirstPage.PageIndex < -WINDOW_SIZE)
                    {
                        while(PagerView.FirstPage.PageIndex < -WINDOW_SIZE)
                        {
                            await MoveFromStartToEnd();
                        };
                    }
                }
                else if (fragenPosition < _fragen.Count - 1 && fragenPosition >= _fragen.Count - WINDOW_SIZE)
                {
                    // Second to last: only one view may lie ahead, so the rest gather behind.
                    if (PagerView.LastPage.PageIndex > (WINDOW_SIZE - 1))
                    {
                        while(PagerView.LastPage.PageIndex > (WINDOW_SIZE - 1))
                        {
                            await MoveFromEndToStart();
                        };
                    }
                    else if (PagerView.FirstPage.PageIndex < -(WINDOW_SIZE + 1))
                    {
                        while(PagerView.FirstPage.PageIndex < -(WINDOW_SIZE + 1))
                        {
                            await MoveFromStartToEnd();
                        };
                    }
                }
                else if (fragenPosition == _fragen.Count - 1)
                {
                    // Last question: every view ends at offset 0 or below.
                    while(PagerView.LastPage.PageIndex > 0)
                    {
                        await MoveFromEndToStart();
                    };
                }

                // List position IndexOf(CurrentPage) + i is expected to hold offset i, which the
                // move routines keep by reordering Pages along with the offsets.
                for (int i = 1; i <= PagerView.LastPage.PageIndex; i++)
                {
                    if (fragenPosition + i != PagerView.Pages[PagerView.Pages.IndexOf(PagerView.CurrentPage) + i].FrageIndex)
                    {
                        var frage = await LoadFrageAsync(fragenPosition + i);
                        PagerView.Pages[PagerView.Pages.IndexOf(PagerView.CurrentPage) + i].model.frage = frage;
                    }
                }

                for (int i = -1; i >= PagerView.FirstPage.PageIndex; i--)
                {
                    if (fragenPosition + i != PagerView.Pages[PagerView.Pages.IndexOf(PagerView.CurrentPage) + i].FrageIndex)
                    {
                        var frage = await LoadFrageAsync(fragenPosition + i);
                        PagerView.Pages[PagerView.Pages.IndexOf(PagerView.CurrentPage) + i].model.frage = frage;
                    }
                }
            }
        }
        /// <summary>
        /// Counts a question as answered when any answer is selected or, for a text answer, when
        /// the first answer holds entered text; it reads Antworten[0], so the list needs at least
        /// one answer.
        /// </summary>
        private bool user_clicked()
        {
            foreach (var antwort in _fragen[PagerView.CurrentPage.FrageIndex].Antworten)
            {
                if (antwort.IsSelected)
                {
                    return true;
                }
            }
            if (_fragen[PagerView.CurrentPage.FrageIndex].Antworten[0].Typ == AnswerType.Text && !string.IsNullOrEmpty(_fragen[PagerView.CurrentPage.FrageIndex].Antworten[0].EnteredText) && _fragen[PagerView.CurrentPage.FrageIndex].Antworten[0].EnteredText.Length > 0)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Raised by a FrageView when its animation ends; updates the counter, binding and
        /// translate icon, then recycles at most one view.
        /// </summary>
        private async void HandlePageChange(object sender, EventArgs args)
        {
            var frageIndex = PagerView.CurrentPage.FrageIndex;

			AnzFragen.Text = string.Format("{0} / {1}", frageIndex + 1, _fragen.Count);
            this.BindingContext = _fragen[frageIndex];

            // Toolbar item 0 is only the translate button when it was kept in the constructor,
            // that is for languages other than German.
            if (Schueler.Instance.Sprache != "DE")
            {
                if (_fragen[frageIndex].translated)
                {
                    ((MenuItem)ToolbarItems[0]).Icon = Schueler.Instance.Sprache + ".png";
                }
                else
                {
                    ((MenuItem)ToolbarItems[0]).Icon = "DE.png";
                }
            }

            if (isRTL)
            {
                if (frageIndex < _fragen.Count - WINDOW_SIZE && PagerView.LastPage.PageIndex > -(WINDOW_SIZE))
                {
                    await RTLMoveFromStartToEnd();
                }
                else if (frageIndex >= WINDOW_SIZE && PagerView.FirstPage.FrageIndex > 0 && PagerView.LastPage.PageIndex < -(WINDOW_SIZE))
                {
                    await RTLMoveFromEndToStart();
                }
            }
            else
            {
                // Example with ten questions: after three forward steps the views sit at -3..1
                // showing questions 0..4 with question 3 current; 3 < 8 and 1 < 2, so question 0's
                // view is reloaded with question 5 and moved to offset 2.
                if (frageIndex < _fragen.Count - WINDOW_SIZE && PagerView.LastPage.PageIndex < WINDOW_SIZE)
                {
                    await MoveFromStartToEnd();
                }
                else if (frageIndex >= WINDOW_SIZE && PagerView.FirstPage.FrageIndex > 0 && PagerView.LastPage.PageIndex > WINDOW_SIZE)
                {
                    // Going back: with more than two views ahead, one is moved to the front, as
                    // long as question 0 is not already the first view and the current question is
                    // at least WINDOW_SIZE.
                    await MoveFromEndToStart();
                }
            }
        }

        /// <summary>
        /// RTL form of MoveFromStartToEnd: the recycled view gets the question after the last
        /// view's and the offset one below it.
        /// </summary>
        async Task RTLMoveFromStartToEnd()
        {
            var pagenumber = PagerView.LastPage.PageIndex;
            var nextIndex = PagerView.LastPage.model.frage.FrageIndex;
            // Clamped to the last question, so at the end of the list the recycled view shows the
            // last question again.
            var frage = await LoadFrageAsync(Math.Min(nextIndex + 1, _fragen.Count - 1));

            PagerView.FirstPage.model.frage = frage;
            PagerView.FirstPage.PageIndex = pagenumber - 1;

            var rect = PagerView.GetBoundsWithFactorX(pagenumber - 1);
            PagerView.FirstPage.Layout(rect);

            // Reordering Pages keeps list order in step with offset order.
            PagerView.Pages.Move(0,PagerView.Pages.Count - 1);
        }
        /// <summary>
        /// Takes the first view, gives it the question after the last view's question and the
        /// offset one past the last, lays it out there, then makes it the last entry of Pages.
        /// </summary>
        async Task MoveFromStartToEnd()
        {
            var pagenumber = PagerView.LastPage.PageIndex;
            var nextIndex = PagerView.LastPage.model.frage.FrageIndex;
            var frage = await LoadFrageAsync(Math.Min(nextIndex + 1, _fragen.Count - 1));

            PagerView.FirstPage.model.frage = frage;
            PagerView.FirstPage.PageIndex = pagenumber + 1;

            var rect = PagerView.GetBoundsWithFactorX(pagenumber + 1);
            PagerView.FirstPage.Layout(rect);

            PagerView.Pages.Move(0, PagerView.Pages.Count - 1);
        }
        /// <summary>
        /// RTL form of MoveFromEndToStart: the recycled view gets the offset one above the first
        /// view.
        /// </summary>
        async Task RTLMoveFromEndToStart()
        {
            var pagenumber = PagerView.FirstPage.PageIndex;
            var prevIndex = PagerView.FirstPage.model.frage.FrageIndex;
            var frage = await LoadFrageAsync(Math.Max(0, prevIndex - 1));

            PagerView.LastPage.model.frage = frage;
            PagerView.LastPage.PageIndex = pagenumber + 1;

            var rect = PagerView.GetBoundsWithFactorX(pagenumber + 1);
            PagerView.LastPage.Layout(rect);

            PagerView.Pages.Move(PagerView.Pages.Count - 1, 0);
        }
        /// <summary>
        /// Takes the last view, gives it the question before the first view's question (never below
        /// 0) and the offset one before the first, then makes it the first entry of Pages.
        /// </summary>
        async Task MoveFromEndToStart()
        {
            var pagenumber = PagerView.FirstPage.PageIndex;
            var prevIndex = PagerView.FirstPage.model.frage.FrageIndex;
            var frage = await LoadFrageAsync(Math.Max(0, prevIndex - 1));

            PagerView.LastPage.model.frage = frage;
            PagerView.LastPage.PageIndex = pagenumber - 1;

            var rect = PagerView.GetBoundsWithFactorX(pagenumber - 1);
            PagerView.LastPage.Layout(rect);

            PagerView.Pages.Move(PagerView.Pages.Count - 1, 0);
        }

        /// <summary>
        /// Loads entry i if needed and creates a view for it; pageListIndex is the count of views
        /// so far, so 0 inserts into the empty collection and every later call appends.
        /// </summary>
        void AddFrage(int i, int pageIndex, int pageListIndex)
        {
            // An empty AmtlNr marks an entry that has not been loaded yet; it is replaced by the
            // database copy, which then gets its answers, its position and the AntwortChanged
            // handler.
            if (string.IsNullOrEmpty(_fragen[i].AmtlNr))
			{ 
                _fragen[i] = DBController.GetFrage(_fragen[i].Nr, _fragen[i].Thema_ID);
                _fragen[i].CreateAntworten();
				_fragen[i].FrageIndex = i;
                _fragen[i].Antworten.ItemPropertyChanged += AntwortChanged;
			}

            // Each view reports its finished animation to HandlePageChange, which is how page
            // changes are noticed after swipes and button taps.
            var frage = new ContentViews.FrageView(_fragen[i]);
            frage.OnAnimationEnded += HandlePageChange;
            frage.PageIndex = pageIndex;

            if (pageListIndex == 0)
            {
                PagerView.Pages.Insert(pageListIndex, frage);
            }
            else
            {
                PagerView.Pages.Add(frage);
            }
        }

		/// <summary>
		/// Returns the entry at the index, loading it first as in AddFrage; unlike AddFrage, it
		/// also calls CheckFilePaths on the loaded question.
		/// </summary>
		async Task<Frage> LoadFrageAsync(int fragenIndex)
		{
			// As long as the loaded copy has a non-empty AmtlNr, later calls skip this branch, so
			// AntwortChanged is attached only once per question.
			if (string.IsNullOrEmpty(_fragen[fragenIndex].AmtlNr))
            {
                _fragen[fragenIndex] = DBController.GetFrage(_fragen[fragenIndex].Nr, _fragen[fragenIndex].Thema_ID);
				_fragen[fragenIndex].CreateAntworten();
                _fragen[fragenIndex].CheckFilePaths();
				_fragen[fragenIndex].FrageIndex = fragenIndex;
				_fragen[fragenIndex].Antworten.ItemPropertyChanged += AntwortChanged;
			}
			// Nothing in the body is awaited, so the returned task is already complete and callers
			// continue without yielding.
			return _fragen[fragenIndex];
		}

        /// <summary>
        /// Toggles the mark on the current question and reports it the same way
        /// OnBindingContextChanged does.
        /// </summary>
        void OnMarkierenTapped(object sender, EventArgs args)
        {
            Frage frage = this.getCurrentFrage();
            frage.IsMarked = !frage.IsMarked;
            var message = new FrageMessage
            {
                FrageNr = frage.Nr,
                IstMarkiert = frage.IsMarked
            };
             MessagingCenter.Send(this, "FrageMarkiert", message);
           
        }

        /// <summary>
        /// Sends the current question's Nr under "ShowBezugsfahrzeugInfo"; the lock is released
        /// right after the send.
        /// </summary>
        void OnTireTapped(object sender, EventArgs args)
        {
            if (!this.AcquireTapLock())
                return;
            {
                Frage frage = this.getCurrentFrage();
                var message = new FrageMessage
                {
                    FrageNr = frage.Nr
                };
                MessagingCenter.Send(this, "ShowBezugsfahrzeugInfo", message);
            }
            this.ReleaseTapLock ();
        }
    }
}
