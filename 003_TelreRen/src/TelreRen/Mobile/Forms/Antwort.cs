/*
 * Bindable view model for one answer option of a question. Its setters raise PropertyChanged so
 * bound views refresh, and a selection change or typed text also broadcasts an 'AntwortSelected'
 * message through MessagingCenter. Once ParentFrage reports IstGespeichert, selection and entered
 * text are frozen. Farbe and IstBeantwortetUndRichtig start at 2 and are set later; a value of 0
 * for IstBeantwortetUndRichtig also turns on ZeigeLoesung.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace TelreRen.Mobile.Forms

{
    public class Antwort : INotifyPropertyChanged

    {
        string _text;
        string _textvorne;
        int farbe = 2;
        bool zeigeloesung;
        int istbeantwortetundrichtig = 2;
        bool selected;
        bool isSelectable;

        public AnswerType Typ { get; set; }

        /// <summary>
        /// Returns a null or whitespace value unchanged; otherwise it removes every CRLF pair and
        /// trims, so 'A\r\nB ' reads as 'AB'. A lone '\n' is not removed. TextVorne follows the
        /// same rule.
        /// </summary>
        public string Text
        {
            get
            {
                if (string.IsNullOrWhiteSpace(_text))
                    return _text;
                return _text.Replace("\r\n", "").Trim();
            }
            set
            {
                _text = value;
                OnPropertyChanged();
            }
        }

        public string TextVorne
        {
            get
            {
                if (string.IsNullOrWhiteSpace(_textvorne))
                    return _textvorne;
                return _textvorne.Replace("\r\n", "").Trim();
            }
            set
            {
                _textvorne = value;
                OnPropertyChanged();
            }
        }

        public bool IstRichtigeAntwort { get; set; }
        public string CorrectAnswerText { get; set; }
        /// <summary>
        /// Backing store for EnteredText; it stays unchanged once the parent question is saved.
        /// </summary>
        string enteredtext { get; set; }
        public string EnteredText
        {
            get
            {
                return enteredtext;
            }
            set
            {
                // A saved question keeps its text, but the notifications and the message are still
                // sent, so listeners re-read the unchanged value.
                if (!ParentFrage.IstGespeichert)
                    enteredtext = value;
                OnPropertyChanged();
                // IstNichtGeloest depends on the parent's state, so it is announced again with
                // each text change.
                OnPropertyChanged("IstNichtGeloest");
                MessagingCenter.Send<Antwort>(this, "AntwortSelected");
            }
        }
        public int AntwortNummer { get; set; }


        public int Farbe
        {
            get
            {
                return farbe;
            }
            set
            {
                farbe = value;
                OnPropertyChanged();
            }
        }
        /// <summary>
        /// Sets Farbe to 1 for a correct option and to 0 otherwise; the initial 2 remains only
        /// until this runs.
        /// </summary>
        public void aendere_Farbe()
        {
            if (IstRichtigeAntwort)
                Farbe = 1;
            else
                Farbe = 0;
        }

        public int IstBeantwortetUndRichtig
        {
            get
            {
                return istbeantwortetundrichtig;
            }
            set
            {
                // Setting 0 also shows the solution; any other value leaves ZeigeLoesung as it is.
                if (value == 0)
                    ZeigeLoesung = true;
                istbeantwortetundrichtig = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// True unless the parent question is both saved and solved.
        /// </summary>
        public bool IstNichtGeloest
        {
            get
            {
                if (ParentFrage.IstGespeichert)
                {
                    if (ParentFrage.IstGeloest)
                        return false;
                    else
                        return true;
                }
                else
                    return true;
            }
        }
        public bool ZeigeLoesung
        {
            get
            {
                return zeigeloesung;
            }
            set
            {
                zeigeloesung = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Must be set before EnteredText is assigned, IstNichtGeloest is read or IsSelected is
        /// changed, since all three read its state.
        /// </summary>
        public Frage ParentFrage { get; set; }

        public bool IsSelected
        {
            get
            {
                return selected;
            }
            set
            {
                // Assigning the current value again, or any change after saving, is ignored, so no
                // duplicate notification or message goes out.
                if (value != selected && !ParentFrage.IstGespeichert)
                {
                    selected = value;
                    OnPropertyChanged();
                    Xamarin.Forms.MessagingCenter.Send<Antwort>(this, "AntwortSelected");
                }
            }
        }

        public bool IsSelectable
        {
            get
            {
                return isSelectable;
            }
            set
            {
                isSelectable = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Because false equals the default, the IsSelected setter's short-circuit never reads
        /// ParentFrage, which is still null at this point.
        /// </summary>
        public Antwort()
        {
            IsSelected = false;
            IsSelectable = true;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// CallerMemberName fills in the calling property's name, so setters call this without an
        /// argument.
        /// </summary>
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
