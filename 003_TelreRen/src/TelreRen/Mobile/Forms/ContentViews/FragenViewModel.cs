/*
 * View model wrapping one Frage object and exposing flags that tell the view which parts to show:
 * image, question text, answers, video hint and heading. Each flag is computed from the wrapped
 * object on every read and stores nothing itself. Assigning frage raises FrageChanged, then
 * PropertyChanged for frage and the derived flags, so bindings read them again. FilmPlayed,
 * SetNumVideoPlayed and CheckFilePaths change the wrapped object and then raise the matching
 * notifications by hand.
 */
using TelreRen.Mobile.Forms;
using System;
using System.ComponentModel;

namespace TelreRen.Mobile.Forms.ContentViews
{
    public class FragenViewModel : INotifyPropertyChanged
    {     
        Frage _frage;

        /// <summary>
        /// The setter raises FrageChanged before any PropertyChanged, so FrageChanged listeners run
        /// before the bindings refresh.
        /// </summary>
        public Frage frage
        {
            get { return _frage; }
            set
            {
                _frage = value;
                OnFragePropertyChanged("frage");
                OnPropertyChanged("frage");
                OnPropertyChanged("ShowImage");
                OnPropertyChanged("ShowFrageText");
                OnPropertyChanged("ShowVideoHinweisText");
                OnPropertyChanged("ShowAntworten");
                OnPropertyChanged("ShowVideoHinweis");
                OnPropertyChanged("VideoPlayedAtLeastOnce");
                OnPropertyChanged("ShowUeberschrift");
            }
        }

        public FragenViewModel()
        {}

        /// <summary>
        /// True only when both hold: the question is marked as having an image or video, and
        /// ImagePath is neither null nor empty.
        /// </summary>
        public bool ShowImage
        {
            get
            {
                if (_frage.IsFrageWithImageOrVideo && !String.IsNullOrEmpty(_frage.ImagePath))
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// The text, hint and answer flags share one test: a video question with NumVideoPlayable
        /// above zero. Text and answers are the inverse of the hint. For example, a video question
        /// with NumVideoPlayable 0 shows its text and answers and hides the hint.
        /// </summary>
        public bool ShowFrageText
        {
            get
            {
                if (frage.IsVideoFrage && frage.NumVideoPlayable > 0)
                {
                    return false;
                }
                return true;
            }
        }

        public bool ShowVideoHinweisText
        {
            get
            {
                if (frage.IsVideoFrage && frage.NumVideoPlayable > 0)
                {
                    return true;
                }
                return false;
            }
        }
        
        public bool ShowAntworten
        {
            get
            {
                if (frage.IsVideoFrage && frage.NumVideoPlayable > 0)
                {
                    return false;
                }
                return true;
            }
        }

        public bool ShowVideoHinweis
        {
            get
            {
                if (frage.IsVideoFrage && frage.NumVideoPlayable > 0)
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Becomes true once the play count is above zero, for example after a single FilmPlayed
        /// call starting from 0.
        /// </summary>
        public bool VideoPlayedAtLeastOnce
        {
            get
            {
                if (frage.NumVideoPlayed > 0)
                {
                    return true;
                }
                return false;
            }
        }
        
        /// <summary>
        /// Only the first answer's Typ is checked. With an empty answer list, &amp;&amp; stops
        /// before the index, so the result is false rather than an error.
        /// </summary>
        public bool IstTextFrage
        {
            get
            {
                if (frage.Antworten.Count > 0 && frage.Antworten[0].Typ == AnswerType.Text)
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Both null and an empty heading hide the heading.
        /// </summary>
        public bool ShowUeberschrift
        {
            get
            {
                return !String.IsNullOrEmpty(frage.UeberschriftAntwort);               
            }
        }

        /// <summary>
        /// Adds one to the play count, then raises the flags that may depend on it. The heading
        /// flag is left alone because it does not read video state.
        /// </summary>
        public void FilmPlayed()
        {
            frage.NumVideoPlayed++;
            OnPropertyChanged("ShowImage");
            OnPropertyChanged("ShowFrageText");
            OnPropertyChanged("ShowVideoHinweisText");
            OnPropertyChanged("ShowAntworten");
            OnPropertyChanged("ShowVideoHinweis");
            OnPropertyChanged("VideoPlayedAtLeastOnce");
        }

        /// <summary>
        /// Overwrites the play count with 5 whatever its current value, which makes
        /// VideoPlayedAtLeastOnce true.
        /// </summary>
        public void SetNumVideoPlayed()
        {
            frage.NumVideoPlayed = 5;
            OnPropertyChanged("VideoPlayedAtLeastOnce");
            OnPropertyChanged("ShowFrageText");
            OnPropertyChanged("ShowVideoHinweisText");
            OnPropertyChanged("ShowAntworten");
            OnPropertyChanged("ShowVideoHinweis");
        }
        
        /// <summary>
        /// Runs the wrapped object's own path check first, then raises the flags that read image
        /// paths and video state.
        /// </summary>
        public void CheckFilePaths()
        {
            // The check is synchronous, so the notifications below read the paths it set.
            _frage.CheckFilePaths();
            OnPropertyChanged("ShowImage");
            OnPropertyChanged("ShowFrageText");
            OnPropertyChanged("ShowVideoHinweisText");
            OnPropertyChanged("ShowAntworten");
            OnPropertyChanged("ShowVideoHinweis");
        }
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// When no handler is subscribed, nothing is raised.
        /// </summary>
        protected virtual void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// FrageChanged is a separate event raised only by the frage setter, so listeners can react
        /// to a new question apart from individual flag changes.
        /// </summary>
        public event PropertyChangedEventHandler FrageChanged;

        protected virtual void OnFragePropertyChanged(string propertyName)
        {
            if (FrageChanged != null)
            {
                
                FrageChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
