/*
 * Shows a list of questions in a horizontally swiping pager that keeps only a small window of
 * FrageView pages and reuses them as the user moves. Setting Fragen or Thema builds the first five
 * pages. Each page's PageIndex is its offset from the page in view: earlier questions are negative
 * in left-to-right mode, and later ones are negative in right-to-left mode. Buttons, pan gestures
 * and the "GoToFrage" message change the current page, and HandlePageChange or SetOtherFragen then
 * reload or move edge pages so the window stays around the current question. Before leaving a
 * question that has input, the page evaluates and saves it and broadcasts "FrageBeantwortet". Mark
 * state, info and solutions also go out through MessagingCenter.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using TelreRen.Mobile.Forms.ContentViews;
using TelreRen.Mobile.Forms.Helpers;
using TelreRen.Mobile.Forms.Resx;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using static TelreRen.Mobile.Forms.Helpers.TapLockExtensions;

namespace TelreRen.Mobile.Forms.ContentPages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FragenScrollerXamlPage : MR.Gestures.ContentPage, ITapLock
    {
        /// <summary>
        /// State used by the AcquireTapLock and ReleaseTapLock extensions. Every tap handler here
        /// takes the lock first and does nothing if the lock is already held.
        /// </summary>
        public TapLockVars TapLockVars { get; set; }

        /// <summary>
        /// Backing list in question order. Entries may be stubs that AddFrage and LoadFrageAsync
        /// replace in place with fully loaded questions, so read a question back through the list
        /// rather than keeping an earlier reference.
        /// </summary>
        private List<Frage> _fragen;

        /// <summary>
        /// Pages kept on each side of the current page away from the list ends. With the current
        /// page this gives 2 + 1 + 2 = 5 pages, which matches InitiallyLoadedFragen.
        /// </summary>
        private const int WINDOW_SIZE = 2;
        
        /// <summary>
        /// Set only in the constructor, for the "AR" language. It flips the sign of PageIndex for
        /// later questions and mirrors every window operation.
        /// </summary>
        public bool isRTL = false;

        /// <summary>
        /// Assigning the list rebuilds the pager through InitPage. InitPage binds to the first
        /// entry, so the list must not be empty.
        /// </summary>
        public List<Frage> Fragen
        {
            get => _fragen;
            set
            {
                _fragen = value;
                InitPage();
            }
        }

        private Thema _thema;
        /// <summary>
        /// A Thema hands its questions to Fragen, which builds the pages, and then shows its name
        /// in the header.
        /// </summary>
        public Thema Thema
        {
            get => _thema;
            set
            {
                _thema = value;
                Fragen = _thema.Fragen;
                ThemaName.Text = _thema.Bezeichnung;
            }
        }

        /// <summary>
        /// How many pages InitPage creates up front. Fewer are created when the list is shorter.
        /// </summary>
        private static int _InitiallyLoadedFragen = 5;
        public static int InitiallyLoadedFragen => _InitiallyLoadedFragen;
        
        /// <summary>
        /// Set once a pan has gone far enough to save the current answer, so the save runs at most
        /// once per gesture. Panned clears it after the snap animation.
        /// </summary>
        private bool panningStarted;

        public FragenScrollerXamlPage()
        {
            NavigationPage.SetBackButtonTitle(this, AppResources.BackButton);

            // Only the exact string "AR" turns on right-to-left mode.
            if ("AR".Equals(Schueler.Instance.Sprache))
            {
                isRTL = true;
            }

            // Farbschema
            if (Farbauswahl.Instance.IstProfil1())
            {
                // The four style keys are application-wide. They are copied from the chosen
                // profile's variant before InitializeComponent, so the page's XAML finds them when
                // it is built. If no profile matches, the keys keep whatever they held before.
                Application.Current.Resources["KorrektStyle"] = Application.Current.Resources["KorrektStandardStyle"];
                Application.Current.Resources["FalschStyle"] = Application.Current.Resources["FalschStandardStyle"];
                Application.Current.Resources["KorrektTextStyle"] =
                    Application.Current.Resources["KorrektStandardTextStyle"];
                Application.Current.Resources["FalschTextStyle"] =
                    Application.Current.Resources["FalschStandardTextStyle"];
            }
            else if (Farbauswahl.Instance.IstProfil2())
            {
                Application.Current.Resources["KorrektStyle"] = Application.Current.Resources["KorrektSchwachStyle"];
                Application.Current.Resources["FalschStyle"] = Application.Current.Resources["FalschSchwachStyle"];
                Application.Current.Resources["KorrektTextStyle"] =
                    Application.Current.Resources["KorrektSchwachTextStyle"];
                Application.Current.Resources["FalschTextStyle"] =
                    Application.Current.Resources["FalschSchwachTextStyle"];
            }
            else if (Farbauswahl.Instance.IstProfil3())
            {
                Application.Current.Resources["KorrektStyle"] = Application.Current.Resources["KorrektMittelStyle"];
                Application.Current.Resources["FalschStyle"] = Application.Current.Resources["FalschMittelStyle"];
                Application.Current.Resources["KorrektTextStyle"] =
                    Application.Current.Resources["KorrektMittelTextStyle"];
                Application.Current.Resources["FalschTextStyle"] =
                    Application.Current.Resources["FalschMittelTextStyle"];
            }
            else if (Farbauswahl.Instance.IstProfil4())
            {
                Application.Current.Resources["KorrektStyle"] = Application.Current.Resources["KorrektStarkStyle"];
                Application.Current.Resources["FalschStyle"] = Application.Current.Resources["FalschStarkStyle"];
                Application.Current.Resources["KorrektTextStyle"] =
                    Application.Current.Resources["KorrektStarkTextStyle"];
                Application.Current.Resources["FalschTextStyle"] =
                    Application.Current.Resources["FalschStarkTextStyle"];
            }

            InitializeComponent();

            // For German the first toolbar item is removed. HandlePageChange and the translate
            // handler address that item as ToolbarItems[0], and HandlePageChange skips it for
            // German.
            if (Schueler.Instance.Sprache == "DE") ToolbarItems.Remove(ToolbarItems[0]);
        }

        /// <summary>
        /// Registered in OnAppearing and removed in OnDisappearing, so each visible period has one
        /// subscription per message.
        /// </summary>
        private void SubscribeMessages()
        {
            //auf antwort reagieren (frage in der liste richtig/falsch markieren)
            MessagingCenter.Subscribe<LernenMasterPage, int>(this, "GoToFrage", (sender, arg) =>
            {
                // The message carries a question Nr, not a list position, so it is mapped to the
                // position of the first question with that Nr before jumping.
                var index = _fragen.FindIndex(s => s.Nr == arg);
                GoToFrage(index);
            });
            
            // Any change to an answer re-evaluates whether the solution button may still be used.
            MessagingCenter.Subscribe<Antwort>(this, "AntwortSelected", sender =>
            {
                CheckIstBeantwortet();
            });
        }

        /// <summary>
        /// Disables the solution button once the bound question has input: any selected
        /// multi-select answer, or any text answer with non-whitespace text. For example, a text
        /// answer holding only spaces leaves the button enabled here, while user_clicked counts it
        /// as input. The cast expects BindingContext to be a Frage.
        /// </summary>
        private void CheckIstBeantwortet()
        {
            var frage = (Frage) BindingContext;
            var isBeantwortet = false;

            foreach (var antwort in frage.Antworten)
            {
                if (antwort.Typ == AnswerType.MultiSelect)
                {
                    if (antwort.IsSelected)
                        isBeantwortet = true;
                }
                else if (antwort.Typ == AnswerType.Text)
                {
                    if (!string.IsNullOrWhiteSpace(antwort.EnteredText))
                        isBeantwortet = true;
                }
            }

            if (isBeantwortet)
                LoesungIcon.IsEnabled = false;
            else
                LoesungIcon.IsEnabled = true;
        }

        public void UnsubscribeMessages()
        {
            MessagingCenter.Unsubscribe<LernenMasterPage, int>(this, "GoToFrage");
            MessagingCenter.Unsubscribe<Antwort>(this, "AntwortSelected");
        }

        private void OnZurückButtonClicked(object sender, EventArgs args)
        {
            // Both navigation buttons take the tap lock here. The async click methods release it
            // themselves after their animation and a short pause.
            if (this.AcquireTapLock())
            {
                zurück_clicked();
            }
        }

        private void OnWeiterButtonClicked(object sender, EventArgs args)
        {
            if (this.AcquireTapLock())
            {
                weiter_clicked();
            }
        }

        /// <summary>
        /// Adds 1 to every PageIndex. In left-to-right mode that brings the previous question into
        /// view, and in right-to-left mode the next one.
        /// </summary>
        private async void zurück_clicked()
        {
            var erstmalsbeantwortet = false;

            // A question is evaluated and saved only while IstBeantwortet is 0, the user has
            // entered something and the solution button has not been used on it. The same rule
            // appears in weiter_clicked and the pan handler.
            if (_fragen[PagerView.CurrentPage.FrageIndex].IstBeantwortet == 0)
            {
                if (user_clicked() && !_fragen[PagerView.CurrentPage.FrageIndex].IstGeloest)
                {
                    erstmalsbeantwortet = true;

                    // Evaluation runs before saving, so the FrageStatus sent below is the freshly
                    // computed one.
                    _fragen[PagerView.CurrentPage.FrageIndex].Auswerten();
                    await _fragen[PagerView.CurrentPage.FrageIndex].SpeicherAntworten();

                    var fragenMessage = new FrageMessage
                    {
                        FrageNr = _fragen[PagerView.CurrentPage.FrageIndex].Nr,
                        FrageStatus = _fragen[PagerView.CurrentPage.FrageIndex].FrageStatus
                    };

                    // Listeners receive the question's Nr and its new status.
                    MessagingCenter.Send(this, "FrageBeantwortet", fragenMessage);
                }
            }

            // The page stays put only when this tap evaluated the question for the first time and
            // IstRichtig came out 0. In every other case it moves.
            if (!erstmalsbeantwortet || _fragen[PagerView.CurrentPage.FrageIndex].IstRichtig != 0 ||
                _fragen[PagerView.CurrentPage.FrageIndex].IstRichtig == 1)
            {
                if (isRTL)
                {
                    // In right-to-left mode the last page holds the latest loaded question. Once
                    // its PageIndex is 0 it is already in view, and nothing further is brought in.
                    if (PagerView.LastPage.PageIndex != 0)
                        foreach (var page in PagerView.Pages)
                            page.PageIndex++;
                }
                else
                {
                    // In left-to-right mode the first page holds the earliest loaded question. If
                    // it is already in view, there is no earlier page to show.
                    if (PagerView.FirstPage.PageIndex != 0)
                        foreach (var page in PagerView.Pages)
                            page.PageIndex++;
                }

                // The current page is raised so it draws above its neighbours, and then the pages
                // are animated to their new indices.
                PagerView.RaiseChild(PagerView.CurrentPage);
                await PagerView.AnimateToPageIndex(true);
            }

            // The lock is held 300 ms past the animation, so quick repeated taps cannot start a
            // second move.
            await Task.Delay(300);
            this.ReleaseTapLock();
        }

        /// <summary>
        /// Mirror of zurück_clicked. Every PageIndex drops by 1, which in left-to-right mode brings
        /// the next question into view and in right-to-left mode the previous one. The end checks
        /// swap FirstPage and LastPage accordingly.
        /// </summary>
        private async void weiter_clicked()
        {
            var erstmalsbeantwortet = false;

            if (_fragen[PagerView.CurrentPage.FrageIndex].IstBeantwortet == 0)
            {
                if (user_clicked() && !_fragen[PagerView.CurrentPage.FrageIndex].IstGeloest)
                {
                    erstmalsbeantwortet = true;

                    _fragen[PagerView.CurrentPage.FrageIndex].Auswerten();
                    await _fragen[PagerView.CurrentPage.FrageIndex].SpeicherAntworten();

                    var fragenMessage = new FrageMessage
                    {
                        FrageNr = _fragen[PagerView.CurrentPage.FrageIndex].Nr,
                        FrageStatus = _fragen[PagerView.CurrentPage.FrageIndex].FrageStatus
                    };

                    MessagingCenter.Send(this, "FrageBeantwortet", fragenMessage);
                }
            }

            if (!erstmalsbeantwortet || _fragen[PagerView.CurrentPage.FrageIndex].IstRichtig != 0 ||
                _fragen[PagerView.CurrentPage.FrageIndex].IstRichtig == 1)
            {
                if (isRTL)
                {
                    if (PagerView.FirstPage.PageIndex != 0)
                        foreach (var page in PagerView.Pages)
                            page.PageIndex--;
                }
                else
                {
                    // Example: with the loaded pages at PageIndex 0..4, one tap gives -1..3, so
                    // the second page's question is current. When the last page reaches 0,
                    // shifting stops.
                    if (PagerView.LastPage.PageIndex != 0)
                        foreach (var page in PagerView.Pages)
                            page.PageIndex--;
                }

                PagerView.RaiseChild(PagerView.CurrentPage);
                await PagerView.AnimateToPageIndex(true);
            }

            await Task.Delay(300);
            this.ReleaseTapLock();
        }

        /// <summary>
        /// Reports whether the current question has input: any selected answer, or text in the
        /// first answer when that answer is a text field. Only Antworten[0] is checked for text, so
        /// at least one answer is expected. Unlike CheckIstBeantwortet, text made only of spaces
        /// counts.
        /// </summary>
        private bool user_clicked()
        {
            foreach (var antwort in _fragen[PagerView.CurrentPage.FrageIndex].Antworten)
            {
                if (antwort.IsSelected)
                    return true;
            }

            if (_fragen[PagerView.CurrentPage.FrageIndex].Antworten[0].Typ == AnswerType.Text)
            {
                if (!string.IsNullOrEmpty(_fragen[PagerView.CurrentPage.FrageIndex].Antworten[0].EnteredText) &&
                    _fragen[PagerView.CurrentPage.FrageIndex].Antworten[0].EnteredText.Length > 0)
                    return true;
            }

            return false;
        }

        private void InitPage()
        {
            // Builds pages for questions 0 to 4, or fewer, in list order with PageIndex i, or -i
            // in right-to-left mode, so question 0 is in view. For example, three questions in
            // right-to-left mode give PageIndex 0, -1 and -2. PagerView.NumberOfPages is passed as
            // the list position, and AddFrage only tells 0 apart from other values.
            AnzFragen.Text = $"1 / {_fragen.Count}";

            for (var i = 0; i < Math.Min(_fragen.Count, InitiallyLoadedFragen); i++)
            {
                if (isRTL)
                {
                    AddFrage(i, -i, PagerView.NumberOfPages);
                }
                else
                {
                    AddFrage(i, i, PagerView.NumberOfPages);
                }
            }

            // Binding to the first question also fires OnBindingContextChanged, which broadcasts
            // its mark state.
            BindingContext = _fragen[0];

            // The pan handlers are attached after the pages exist, because both read
            // PagerView.CurrentPage and its neighbours.
            AddHandler();
        }

        private void AddHandler()
        {
            // While the finger moves, the current page and its two neighbours follow it. On
            // release, Panned decides whether to change page and snaps the pages into place.
            Panning += async (sender, e) =>
            {
                // Only clearly horizontal drags count: horizontal velocity must be more than twice
                // the vertical one. For example, 300 against 100 gives 150 > 100 and passes, while
                // 300 against 200 does not.
                if ((Math.Abs(e.Velocity.X) / 2) > Math.Abs(e.Velocity.Y))
                {
                    // Drags under 10 units are ignored. Past 100 units the current answer is saved
                    // once for the gesture, as the navigation buttons do, even before the page has
                    // actually changed.
                    if (Math.Abs(e.TotalDistance.X) > 10)
                    {
                        if (Math.Abs(e.TotalDistance.X) > 100 && panningStarted == false)
                        {
                            panningStarted = true;
                            // Aktuelle Frage speichern, falls panning weit genug ging
                            if (_fragen[PagerView.CurrentPage.FrageIndex].IstBeantwortet == 0)
                            {
                                if (user_clicked() && !_fragen[PagerView.CurrentPage.FrageIndex].IstGeloest)
                                {
                                    _fragen[PagerView.CurrentPage.FrageIndex].Auswerten();
                                    await _fragen[PagerView.CurrentPage.FrageIndex].SpeicherAntworten();

                                    var fragenMessage = new FrageMessage
                                    {
                                        FrageNr = _fragen[PagerView.CurrentPage.FrageIndex].Nr,
                                        FrageStatus = _fragen[PagerView.CurrentPage.FrageIndex].FrageStatus
                                    };

                                    MessagingCenter.Send(this, "FrageBeantwortet", fragenMessage);
                                }
                            }
                        }

                        // Only pages at PageIndex -1, 0 and 1 move, each shifted by this step's
                        // delta. Pages further out stay where they are.
                        foreach (var page in PagerView.Pages)
                            if (page.PageIndex == -1 || page.PageIndex == 0 || page.PageIndex == 1)
                                page.Layout(
                                    PagerView.GetBoundsWithX(page.X + e.DeltaDistance.X)
                                );
                    }
                }
            };

            Panned += async (sender, e) =>
            {
                // A page change needs a neighbour in the swipe direction and a drag longer than a
                // quarter of the width. With Width 400, a left swipe changes page only once the
                // current page's X is below -100, and a right swipe needs X above 100. A left
                // swipe lowers every PageIndex and a right swipe raises it in both modes;
                // right-to-left mode only swaps which end is checked for a neighbour.
                if (isRTL)
                {
                    if ((e.TotalDistance.X < 0 && PagerView.FirstPage.PageIndex != 0) ||
                        (e.TotalDistance.X > 0 && PagerView.LastPage.PageIndex != 0))
                    {
                        if (e.TotalDistance.X < 0 && PagerView.CurrentPage.X + Width / 4 < 0)
                            foreach (var page in PagerView.Pages) page.PageIndex--;
                        else if (e.TotalDistance.X > 0 && PagerView.CurrentPage.X > Width / 4)
                            foreach (var page in PagerView.Pages) page.PageIndex++;
                    }
                }
                else
                {
                    if ((e.TotalDistance.X > 0 && PagerView.FirstPage.PageIndex != 0) ||
                        (e.TotalDistance.X < 0 && PagerView.LastPage.PageIndex != 0))
                    {
                        if (e.TotalDistance.X < 0 && PagerView.CurrentPage.X + Width / 4 < 0)
                            foreach (var page in PagerView.Pages) page.PageIndex--;
                        else if (e.TotalDistance.X > 0 && PagerView.CurrentPage.X > Width / 4)
                            foreach (var page in PagerView.Pages) page.PageIndex++;
                    }
                }

                // This also runs when nothing changed, so a short drag snaps the pages back.
                // panningStarted is cleared only after the animation, so the next save waits for a
                // new gesture.
                PagerView.RaiseChild(PagerView.CurrentPage);
                await PagerView.AnimateToPageIndex(true);
                panningStarted = false;
            };
        }

        // THIS IS THE CORE METHOD!
        public async void GoToFrage(int fragenPosition)
        {
            // Positions past the end are ignored. The current page is filled first, and then the
            // window is reshaped and the neighbours reloaded around it. Being async void, this
            // cannot be awaited by callers.
            if (fragenPosition < _fragen.Count)
            {
                await SetCurrentFrage(fragenPosition);
                await SetOtherFragen(fragenPosition);
            }
        }

        /// <summary>
        /// Position in _fragen of the question on the current page.
        /// </summary>
        public int CurrentFrageIndex => PagerView.CurrentPage.FrageIndex;

        /// <summary>
        /// Loads the target question into the page that is already current instead of moving pages.
        /// PageIndex values stay unchanged, and SetOtherFragen then fixes the pages around it.
        /// </summary>
        private async Task SetCurrentFrage(int fragenPosition)
        {
            AnzFragen.Text = $"{fragenPosition + 1} / {_fragen.Count}";

            var fragenViewModel = PagerView.CurrentPage.model;
            var frage = await LoadFrageAsync(fragenPosition);
            fragenViewModel.frage = frage;
            BindingContext = _fragen[fragenPosition];

            CheckIstBeantwortet();
        }

        /// <summary>
        /// First reuses edge pages until the window has the shape for the target's position, then
        /// walks outward from the current page. Each neighbour whose FrageIndex differs from the
        /// question it should show gets that question. The reuse steps take their question from the
        /// old window edge, so their content can be wrong; the walks overwrite it.
        /// </summary>
        private async Task SetOtherFragen(int fragenPosition)
        {
            // Right-to-left mode uses the same cases with mirrored signs: later questions sit at
            // negative PageIndex values. The middle target is again -2..2, while position 0 gives
            // 0 down to -4.
            if (isRTL)
            {
                if (fragenPosition == 0)
                {
                    while (PagerView.FirstPage.PageIndex > 0)
                    {
                        await RTLMoveFromStartToEnd();
                    }
                }
                else if (fragenPosition == _fragen.Count - 1)
                {
                    while (PagerView.LastPage.PageIndex < 0)
                    {
                        await RTLMoveFromEndToStart();
                    }
                }
                else if (fragenPosition > 0 && fragenPosition < WINDOW_SIZE)
                {
                    if (PagerView.LastPage.PageIndex < (-(WINDOW_SIZE + 1)))
                    {
                        while (PagerView.LastPage.PageIndex < (-(WINDOW_SIZE + 1)))
                        {
                            await RTLMoveFromEndToStart();
                        }
                    }
                    else if (PagerView.FirstPage.PageIndex > WINDOW_SIZE - 1)
                    {
                        while (PagerView.FirstPage.PageIndex > WINDOW_SIZE - 1)
                        {
                            await RTLMoveFromStartToEnd();
                        }
                    }
                }
                else if (fragenPosition >= WINDOW_SIZE && fragenPosition < _fragen.Count - WINDOW_SIZE)
                {
                    if (PagerView.LastPage.PageIndex < -WINDOW_SIZE)
                    {
                        while (PagerView.LastPage.PageIndex < -WINDOW_SIZE)
                        {
                            await RTLMoveFromEndToStart();
                        }
                    }
                    else if (PagerView.FirstPage.PageIndex > WINDOW_SIZE)
                    {
                        while (PagerView.FirstPage.PageIndex > WINDOW_SIZE)
                        {
                            await RTLMoveFromStartToEnd();
                        }
                    }
                }
                else if (fragenPosition < _fragen.Count - 1 && fragenPosition >= _fragen.Count - WINDOW_SIZE)
                {
                    if (PagerView.LastPage.PageIndex < -(WINDOW_SIZE - 1))
                    {
                        while (PagerView.LastPage.PageIndex < -(WINDOW_SIZE - 1))
                        {
                            await RTLMoveFromEndToStart();
                        }
                    }
                    else if (PagerView.FirstPage.PageIndex > WINDOW_SIZE + 1)
                    {
                        while (PagerView.FirstPage.PageIndex > WINDOW_SIZE + 1)
                        {
                            await RTLMoveFromStartToEnd();
                        }
                    }
                }
                
                // Pages ahead in right-to-left mode have PageIndex -1, -2 and so on. The loop runs
                // while -i is not below the last page's index, and list positions still follow
                // question order.
                for (int i = 1; (-i) >= PagerView.LastPage.PageIndex; i++)
                {
                    if ((fragenPosition + i) < _fragen.Count &&
                        fragenPosition + i != PagerView.Pages[PagerView.Pages.IndexOf(PagerView.CurrentPage) + i].FrageIndex)
                    {
                        var frage = await LoadFrageAsync(fragenPosition + i);
                        PagerView.Pages[PagerView.Pages.IndexOf(PagerView.CurrentPage) + i].model.frage = frage;
                    }
                }

                for (int i = -1; (-i) <= PagerView.FirstPage.PageIndex; i--)
                {
                    if ((fragenPosition + i) >= 0 &&
                        fragenPosition + i != PagerView.Pages[PagerView.Pages.IndexOf(PagerView.CurrentPage) + i].FrageIndex)
                    {
                        var frage = await LoadFrageAsync(fragenPosition + i);
                        PagerView.Pages[PagerView.Pages.IndexOf(PagerView.CurrentPage) + i].model.frage = frage;
                    }
                }
            }
            else
            {
                // Target shapes in left-to-right PageIndex values: position 0 gives 0..4, position
                // 1 gives -1..3, the middle gives -2..2, the second last gives -3..1 and the last
                // gives -4..0.
                if (fragenPosition == 0)
                {
                    while (PagerView.FirstPage.PageIndex < 0)
                    {
                        await MoveFromStartToEnd();
                    }
                }
                else if (fragenPosition == _fragen.Count - 1)
                {
                    while (PagerView.LastPage.PageIndex > 0)
                    {
                        await MoveFromEndToStart();
                    }
                }
                else if (fragenPosition > 0 && fragenPosition < WINDOW_SIZE)
                {
                    if (PagerView.LastPage.PageIndex > WINDOW_SIZE + 1)
                    {
                        while (PagerView.LastPage.PageIndex > WINDOW_SIZE + 1)
                        {
                            await MoveFromEndToStart();
                        }
                    }
                    else if (PagerView.FirstPage.PageIndex < -(WINDOW_SIZE - 1))
                    {
                        while (PagerView.FirstPage.PageIndex < -(WINDOW_SIZE - 1))
                        {
                            await MoveFromStartToEnd();
                        }
                    }
                }
                else if (fragenPosition >= WINDOW_SIZE && fragenPosition < _fragen.Count - WINDOW_SIZE)
                {
                    // Example with ten questions: jumping from question 0 (PageIndex 0..4, current
                    // page first in the list) to question 7 runs MoveFromEndToStart twice to reach
                    // -2..2. Those moves put questions 6 and 5 in front, and the loop below
                    // replaces the old questions 1 and 2 with 8 and 9.
                    if (PagerView.LastPage.PageIndex > WINDOW_SIZE)
                    {
                        while (PagerView.LastPage.PageIndex > WINDOW_SIZE)
                        {
                            await MoveFromEndToStart();
                        }
                    }
                    else if (PagerView.FirstPage.PageIndex < -WINDOW_SIZE)
                    {
                        while (PagerView.FirstPage.PageIndex < -WINDOW_SIZE)
                        {
                            await MoveFromStartToEnd();
                        }
                    }
                }
                else if (fragenPosition < _fragen.Count - 1 && fragenPosition >= _fragen.Count - WINDOW_SIZE)
                {
                    if (PagerView.LastPage.PageIndex > WINDOW_SIZE - 1)
                    {
                        while (PagerView.LastPage.PageIndex > WINDOW_SIZE - 1)
                        {
                            await MoveFromEndToStart();
                        }
                    }
                    else if (PagerView.FirstPage.PageIndex < -(WINDOW_SIZE + 1))
                    {
                        while (PagerView.FirstPage.PageIndex < -(WINDOW_SIZE + 1))
                        {
                            await MoveFromStartToEnd();
                        }
                    }
                }
                
                // A neighbour's list position is the current page's position plus i, which relies
                // on Pages being in question order. Positions past either end of _fragen are
                // skipped, so those pages keep their old content.
                for (int i = 1; i <= PagerView.LastPage.PageIndex; i++)
                {
                    if ((fragenPosition + i) < _fragen.Count &&
                        fragenPosition + i != PagerView.Pages[PagerView.Pages.IndexOf(PagerView.CurrentPage) + i].FrageIndex)
                    {
                        var frage = await LoadFrageAsync(fragenPosition + i);
                        PagerView.Pages[PagerView.Pages.IndexOf(PagerView.CurrentPage) + i].model.frage = frage;
                    }
                }

                for (int i = -1; i >= PagerView.FirstPage.PageIndex; i--)
                {
                    if ((fragenPosition + i) >= 0 &&
                        fragenPosition + i != PagerView.Pages[PagerView.Pages.IndexOf(PagerView.CurrentPage) + i].FrageIndex)
                    {
                        var frage = await LoadFrageAsync(fragenPosition + i);
                        PagerView.Pages[PagerView.Pages.IndexOf(PagerView.CurrentPage) + i].model.frage = frage;
                    }
                }
            }
        }

        private async void HandlePageChange(object sender, EventArgs args)
        {
            // Runs when a FrageView reports that its animation ended. It updates the counter,
            // binding and icons for the page now current, then reuses at most one edge page so two
            // pages stay on the side the user is heading.
            var fragenPosition = PagerView.CurrentPage.FrageIndex;
            AnzFragen.Text = $"{fragenPosition + 1} / {_fragen.Count}";
            BindingContext = _fragen[fragenPosition];
            CheckIstBeantwortet();

            // The toggle icon shows the language a tap switches the question to.
            if (Schueler.Instance.Sprache != "DE")
                if (_fragen[fragenPosition].translated)
                    ToolbarItems[0].Icon = Schueler.Instance.Sprache + ".png";
                else
                    ToolbarItems[0].Icon = "DE.png";

            //set 5 Fragen in IEnumerable
            //von 0 bis 2: VIEW 0 - VIEW 2
            //von 3 bis Anzahl-3 : VIEW -2 - VIEW 2
            //von Anzahl-2 bis Anzahl-1: VIEW -2 - VIEW 0

            if (isRTL)
            {
                // Same rules with negated indices: pages ahead of the current one are below zero,
                // so fewer than two ahead shows as LastPage.PageIndex > -2.
                if (fragenPosition < _fragen.Count - WINDOW_SIZE && PagerView.LastPage.PageIndex > -WINDOW_SIZE)
                {
                    await RTLMoveFromStartToEnd();
                }

                else if (fragenPosition >= WINDOW_SIZE && (PagerView.FirstPage.FrageIndex > 0 && PagerView.LastPage.PageIndex < -WINDOW_SIZE))
                {
                    await RTLMoveFromEndToStart();
                }
            }
            else
            {
                // Example with ten questions: after moving forward to question 3, the pages hold
                // 0..4 at PageIndex -3..1. Because 3 < 8 and 1 < 2, question 0's page is reused
                // for question 5 at PageIndex 2. Within the last two questions this step is
                // skipped.
                if (fragenPosition < _fragen.Count - WINDOW_SIZE && PagerView.LastPage.PageIndex < WINDOW_SIZE)
                {
                    await MoveFromStartToEnd();
                }

                else if (fragenPosition >= WINDOW_SIZE && (PagerView.FirstPage.FrageIndex > 0 && PagerView.LastPage.PageIndex > WINDOW_SIZE))
                {
                    await MoveFromEndToStart();
                }
            }
        }

        /// <summary>
        /// Reuses the first page, which holds the earliest question, for the question after the
        /// last page's one. It goes one slot beyond the last page, which in right-to-left mode is
        /// one PageIndex lower.
        /// </summary>
        private async Task RTLMoveFromStartToEnd()
        {
            var goneToPageIndex = PagerView.LastPage.PageIndex;

            var vmFrage = PagerView.LastPage.model;
            var frageIdx = vmFrage.frage.FrageIndex;
            var frage = await LoadFrageAsync(Math.Min(frageIdx + 1, _fragen.Count - 1));

            PagerView.FirstPage.model.frage = frage;
            PagerView.FirstPage.PageIndex = goneToPageIndex - 1;

            var rect = PagerView.GetBoundsWithFactorX(goneToPageIndex - 1);
            // This lays out FirstPage before Pages.Move runs, so it is still the page just
            // recycled and not the old last page.
            PagerView.FirstPage.Layout(rect);

            PagerView.Pages.Move(0, PagerView.Pages.Count - 1);
        }

        /// <summary>
        /// Reuses the first page for the question after the last page's one, gives it the PageIndex
        /// after the last page and moves it to the end so Pages stays in question order. Example: a
        /// last page at PageIndex 2 holding question 6 turns the first page into question 7 at
        /// PageIndex 3. At the end of the list, Math.Min loads the last question again.
        /// </summary>
        private async Task MoveFromStartToEnd()
        {
            var goneToPageIndex = PagerView.LastPage.PageIndex;

            var vmFrage = PagerView.LastPage.model;
            var frageIdx = vmFrage.frage.FrageIndex;
            var frage = await LoadFrageAsync(Math.Min(frageIdx + 1, _fragen.Count - 1));

            PagerView.FirstPage.model.frage = frage;
            PagerView.FirstPage.PageIndex = goneToPageIndex + 1;

            var rect = PagerView.GetBoundsWithFactorX(goneToPageIndex + 1);
            // Layout runs before Pages.Move, while FirstPage still refers to the page being
            // reused.
            PagerView.FirstPage.Layout(rect);

            PagerView.Pages.Move(0, PagerView.Pages.Count - 1);
        }

        /// <summary>
        /// Reuses the last page for the question before the first page's one and places it one slot
        /// before the first page, which in right-to-left mode is one PageIndex higher. Math.Max
        /// keeps the question index at 0 or above.
        /// </summary>
        private async Task RTLMoveFromEndToStart()
        {
            var goneToPageIndex = PagerView.FirstPage.PageIndex;

            var vmFrage = PagerView.FirstPage.model;
            var frageIdx = vmFrage.frage.FrageIndex;
            var frage = await LoadFrageAsync(Math.Max(0, frageIdx - 1));

            PagerView.LastPage.model.frage = frage;
            PagerView.LastPage.PageIndex = goneToPageIndex + 1;

            var rect = PagerView.GetBoundsWithFactorX(goneToPageIndex + 1);
            PagerView.LastPage.Layout(rect);

            PagerView.Pages.Move(PagerView.Pages.Count - 1, 0);
        }

        /// <summary>
        /// Counterpart of MoveFromStartToEnd: the last page takes the question before the first
        /// page's one, one PageIndex below the first page, and moves to the front. Example: a first
        /// page at -2 holding question 3 turns the last page into question 2 at -3.
        /// </summary>
        private async Task MoveFromEndToStart()
        {
            var goneToPageIndex = PagerView.FirstPage.PageIndex;

            var vmFrage = PagerView.FirstPage.model;
            var frageIdx = vmFrage.frage.FrageIndex;
            var frage = await LoadFrageAsync(Math.Max(0, frageIdx - 1));

            PagerView.LastPage.model.frage = frage;
            PagerView.LastPage.PageIndex = goneToPageIndex - 1;

            var rect = PagerView.GetBoundsWithFactorX(goneToPageIndex - 1);
            PagerView.LastPage.Layout(rect);

            PagerView.Pages.Move(PagerView.Pages.Count - 1, 0);
        }

        protected override void OnBindingContextChanged()
        {
            // Every change of the bound question broadcasts its Nr and mark state. This includes
            // the assignments in InitPage, SetCurrentFrage and HandlePageChange, and it expects
            // BindingContext to be a Frage.
            base.OnBindingContextChanged();

            var frage = (Frage) BindingContext;
            var msg = new FrageMessage
            {
                FrageNr = frage.Nr,
                IstMarkiert = frage.IsMarked
            };
            MessagingCenter.Send(this, "FrageMarkiert", msg);
        }

        private void AddFrage(int i, int pageIndex, int pageListIndex)
        {
            // A question with an empty AmtlNr counts as not loaded yet. It is replaced in the list
            // by the full record, given its answers, and given its list position as FrageIndex.
            if (string.IsNullOrEmpty(_fragen[i].AmtlNr))
            {
                _fragen[i] = DBController.GetFrage(_fragen[i].Nr, _fragen[i].Thema_ID);
                _fragen[i].CreateAntworten();
                _fragen[i].FrageIndex = i;
            }

            var view = new FrageView(_fragen[i]);
            // Every view is created here, so every page reports its animation end to
            // HandlePageChange.
            view.OnAnimationEnded += HandlePageChange;
            view.PageIndex = pageIndex;

            // A list position of 0 inserts at the front; any other value appends.
            if (pageListIndex == 0)
            {
                PagerView.Pages.Insert(pageListIndex, view);
            }
            else
            {
                PagerView.Pages.Add(view);
            }
        }

        /// <summary>
        /// Same lazy load as AddFrage. The file paths are checked before the question is
        /// returned.
        /// </summary>
        private async Task<Frage> LoadFrageAsync(int fragenIndex)
        {
            // Writing the loaded record back into _fragen means later reads by position see it
            // instead of the stub.
            if (string.IsNullOrEmpty(_fragen[fragenIndex].AmtlNr))
            {
                _fragen[fragenIndex] = DBController.GetFrage(_fragen[fragenIndex].Nr, _fragen[fragenIndex].Thema_ID);
                _fragen[fragenIndex].CreateAntworten();
                _fragen[fragenIndex].FrageIndex = fragenIndex;
            }

            // Unlike AddFrage, this checks file paths on every call, also for questions that were
            // already loaded.
            _fragen[fragenIndex].CheckFilePaths();

            return _fragen[fragenIndex];
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Subscribes for this visible period and re-sends the bound question's mark state, so
            // Fragen or Thema must be set before the page appears.
            SubscribeMessages();
            var frage = (Frage) BindingContext;
            var msg = new FrageMessage
            {
                FrageNr = frage.Nr,
                IstMarkiert = frage.IsMarked
            };
            MessagingCenter.Send(this, "FrageMarkiert", msg);
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // Drops the subscriptions. On Android the navigation bar background is also reset to a
            // fixed colour.
            UnsubscribeMessages();
            if (Device.RuntimePlatform == "Android")
                ((NavigationPage) Application.Current.MainPage).BarBackgroundColor = Color.FromHex("2196F3");
        }

        public void RemoveHeaderOnAntwortenListView()
        {
            // Views are only created in InitPage and are reused afterwards, so this reaches every
            // view the pager shows until Fragen is set again.
            foreach (var page in PagerView.Pages)
            {
                page.RemoveHeaderFromListView();
            }
        }

        private void OnInfoButtonTapped(object sender, EventArgs args)
        {
            if (this.AcquireTapLock())
            {
                // Sends the question's comment and references. The lock is released right after
                // the send.
                var frage = _fragen[PagerView.CurrentPage.FrageIndex];
                var fragenMessage = new FrageMessage {Kommentar = frage.Kommentar, Verweise = frage.Verweise};
                MessagingCenter.Send(this, "ShowFrageInfo", fragenMessage);

                this.ReleaseTapLock();
            }
        }

        private async void OnTranslateButtonTapped(object sender, EventArgs args)
        {
            // Switches the current question's texts between German and the user's language. When
            // translated is true it fetches the user's language, otherwise German, and then flips
            // the flag. The question object in _fragen is kept and only its texts change, so
            // selections stay on the original answers.
            if (this.AcquireTapLock())
            {
                var origFrage = _fragen[PagerView.CurrentPage.FrageIndex];
                var translatedFrage = await DBController.GetFrage(origFrage.Nr,
                    origFrage.translated ? Schueler.Instance.Sprache : "DE", origFrage.Version_ID);
                // The seed is copied before CreateAntworten so the fetched answers are created
                // with the same seed as the shown ones, because the loop below pairs them by
                // position.
                translatedFrage.RandomSeed = origFrage.RandomSeed;
                translatedFrage.CreateAntworten();

                origFrage.FrageText = translatedFrage.FrageText;
                origFrage.UnterschriftBild = translatedFrage.UnterschriftBild;
                origFrage.UeberschriftAntwort = translatedFrage.UeberschriftAntwort;
                origFrage.translated = !origFrage.translated;

                if (origFrage.translated)
                    ToolbarItems[0].Icon = Schueler.Instance.Sprache + ".png";
                else
                    ToolbarItems[0].Icon = "DE.png";

                // A new collection is assigned instead of editing in place. Because answers are
                // paired by index, the fetched question needs at least as many answers as the
                // shown one.
                var collection = new ItemObservableCollection<Antwort>();
                for (var i = 0; i < origFrage.Antworten.Count; i++)
                {
                    var origAntwort = origFrage.Antworten[i];
                    var translatedAntwort = translatedFrage.Antworten[i];

                    origAntwort.Text = translatedAntwort.Text;
                    origAntwort.TextVorne = translatedAntwort.TextVorne;

                    collection.Add(origAntwort);
                }

                origFrage.Antworten = collection;

                this.ReleaseTapLock();
            }
        }

        private void OnLoesungButtonTapped(object sender, EventArgs args)
        {
            if (this.AcquireTapLock())
            {
                // Marks the question solved and sets every answer to its correct state. IstGeloest
                // then makes the navigation and pan handlers skip evaluating and saving this
                // question.
                var frage = _fragen[PagerView.CurrentPage.FrageIndex];
                frage.IstGeloest = true;

                foreach (var antwort in frage.Antworten)
                {
                    if (antwort.Typ == AnswerType.MultiSelect)
                        antwort.IsSelected = antwort.IstRichtigeAntwort;
                    else if (antwort.Typ == AnswerType.Text)
                        antwort.EnteredText = antwort.CorrectAnswerText;
                }

                this.ReleaseTapLock();
            }
        }

        private void OnMarkButtonTapped(object sender, EventArgs args)
        {
            if (this.AcquireTapLock())
            {
                // Toggles the mark on the question in view and broadcasts it in the same
                // FrageMarkiert message used on binding changes.
                var frage = _fragen[PagerView.CurrentPage.FrageIndex];
                frage.IsMarked = !frage.IsMarked;

                var msg = new FrageMessage
                {
                    FrageNr = frage.Nr,
                    IstMarkiert = frage.IsMarked
                };
                MessagingCenter.Send(this, "FrageMarkiert", msg);

                this.ReleaseTapLock();
            }
        }
    }
}
