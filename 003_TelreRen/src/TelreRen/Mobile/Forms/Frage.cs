/*
 * Models one quiz question as an SQLite row plus non-stored state for bound views, and raises
 * PropertyChanged for the values views display. CreateAntworten turns the flat answer columns into
 * Antwort objects: up to three tick-box answers and up to two numeric text answers. Tick-box-only
 * sets are shuffled. Auswerten grades the current input into IstRichtig. SpeicherAntworten stores
 * that input once through CreateAntwortenForDBInsert, and LadeAntworten puts saved input back into
 * the same answer objects. The count of video plays decides which frame ImagePath returns. Verweis
 * is a plain holder for a book, page and ESeite reference.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using Xamarin.Forms;
using PCLStorage;
using System.Threading.Tasks;
using System.IO;
using System.Collections;
using SQLite;
using System.Globalization;

namespace TelreRen.Mobile.Forms
{
    public class Frage : INotifyPropertyChanged
    {
        #region Eigenschaften
        [PrimaryKey]
        public int ID { get; set; }
        public int Art { get; set; }
        public string Bild { get; set; }
        public int Antwort1 { get; set; }
        public int Antwort2 { get; set; }
        public int Antwort3 { get; set; }
        public string AntwortWert1 { get; set; }
        public string AntwortWert2 { get; set; }
        public string Kommentar { get; set; }
        /// <summary>
        /// 0 means no seed has been chosen yet; Shuffle stores its first seed here, so rebuilding
        /// the answers on the same object gives the same order again.
        /// </summary>
        public int RandomSeed = 0;
        public bool IstGeloest;
        public bool translated;
        public int Nr { get; set; }
        public string AnnexNr { get; set; }
        public string AmtlNr { get; set; }
        public int GewFehler { get; set; }
        public int AnzahlVarianten { get; set; }
        public int IstVariante { get; set; }
        public string Mutterfrage { get; set; }
        public int Grundstoff { get; set; }
        public string Klassen { get; set; }
        public int? Thema_ID { get; set; }
        public int PruefungsimulationFrage_Frage_ID { get; set; }
        public int PruefungsimulationFrage1_Frage_ID { get; set; }
        public string Sprache { get; set; }

        private string _fragetext;

        public string FrageText
        {
            get
            {
                // Null or whitespace-only text is returned as it is; otherwise every CRLF pair is
                // removed and the ends trimmed, e.g. "Wie\r\nweit? " becomes "Wieweit?". A lone \n
                // is kept, because only the pair is replaced.
                if (String.IsNullOrWhiteSpace(_fragetext))
                {
                    return _fragetext;
                }

                return _fragetext.Replace("\r\n", "").Trim();
            }
            set
            {
                _fragetext = value;
                OnPropertyChanged("FrageText");
            }
        }
        private string _ueberschriftantwort;
        public string UeberschriftAntwort
        {
            get
            {
                // Same normalisation as FrageText: CRLF pairs removed and the ends trimmed, with
                // null or blank values returned unchanged.
                if (String.IsNullOrWhiteSpace(_ueberschriftantwort))
                {
                    return _ueberschriftantwort;
                }

                return _ueberschriftantwort.Replace("\r\n", "").Trim();
            }
            set
            {
                _ueberschriftantwort = value;
                OnPropertyChanged("UeberschriftAntwort");
            }
        }
        private string _unterschriftbild;
        public string UnterschriftBild
        {
            get
            {
                // Same normalisation as FrageText: CRLF pairs removed and the ends trimmed, with
                // null or blank values returned unchanged.
                if (String.IsNullOrWhiteSpace(_unterschriftbild))
                {
                    return _unterschriftbild;
                }

                return _unterschriftbild.Replace("\r\n", "").Trim();
            }
            set
            {
                _unterschriftbild = value;
                OnPropertyChanged("UnterschriftBild");
            }
        }
        public string AntwortText1 { get; set; }
        public string AntwortText2 { get; set; }
        public string AntwortText3 { get; set; }
        public string AntwortWertVorne { get; set; }
        public string AntwortWertText1 { get; set; }
        public string AntwortWertText2 { get; set; }
        public int IstMarkiert { get; set; }
        /// <summary>
        /// [Ignore] keeps the answered flag out of the table, so it lasts only for the object's
        /// lifetime, unlike IstMarkiert and IstRichtig.
        /// </summary>
        [Ignore]
        public int IstBeantwortet { get; set; }
        public int IstRichtig { get; set; }
        public int KastenNr { get; set; }
        public int MutterfrageId { get; set; }

        /// <summary>
        /// Replaced as a whole by CreateAntworten; each contained answer's own changes are
        /// forwarded through ItemObservableCollection.ItemPropertyChanged.
        /// </summary>
        private ItemObservableCollection<Antwort> _antworten;
        
        public ItemObservableCollection<Antwort> Antworten
        {
            get
            {
                return _antworten;
            }
            set
            {
                _antworten = value;
                OnPropertyChanged("Antworten");
            }
        }
        /// <summary>
        /// Set by GetVerweise or GetVerweiseAsync.
        /// </summary>
        public List<Verweis> Verweise { get; set; }
        public int Version_ID { get; set; }

        public string SourceVideo { get; set; }
        public string Bild_Start { get; set; }
        public string Bild_End { get; set; }
        public int Anzahl_Beantwortungen { get; set; }

        private int _numVideoPlayed;

        public int NumVideoPlayed
        {
            get { return _numVideoPlayed; }
            // The dependent properties are raised too, because each is computed from this count;
            // ImagePath switches from the start frame to the end frame once the count leaves 0.
            set
            {
                _numVideoPlayed = value;
                //Anzeigen schon geschauter Videos
                OnPropertyChanged("NumVideoPlayed");
                OnPropertyChanged("NumVideoPlayable");
                OnPropertyChanged("VideoPlayedAtLeastOnce");
                OnPropertyChanged("ImagePath");
            }
        }

        public int NumVideoPlayable
        {
            // Remaining plays out of five, e.g. after 2 plays this gives 3.
            get { return 5 - _numVideoPlayed; }
        }

        public bool VideoPlayedAtLeastOnce
        {
            get
            {
                if (_numVideoPlayed > 0) return true;
                return false;
            }
        }
        #endregion
        #region nur Flüssigspeicher

        [Ignore]
        public string ThemaName { get; set; }

        [Ignore]
        public int FrageIndex { get; set; }

        [Ignore]
        public int LfdNr { get; set; }

        [Ignore]
        public bool IstGespeichert { get; set; }

        [Ignore]
        public bool IsMarked
        {
            get { return Convert.ToBoolean(IstMarkiert); }
            set
            {
                // Compared as 0/1, so the database write in MarkierungSpeichern happens only on a
                // real change, while the IsMarked event is raised on every set.
                if (Convert.ToInt16(value) != IstMarkiert)
                {
                    IstMarkiert = Convert.ToInt16(value);
                    MarkierungSpeichern();
                }
                OnPropertyChanged("IsMarked");
            }
        }

        [Ignore]
        public bool IsAnswered
        {
            get { return Convert.ToBoolean(IstBeantwortet); }
            set
            {
                // Only a change updates the flag and notifies; the notification uses the name
                // IstBeantwortet, so bindings must listen for that name, not IsAnswered.
                if (Convert.ToInt16(value) != IstBeantwortet)
                {
                    IstBeantwortet = Convert.ToInt16(value);

                    OnPropertyChanged("IstBeantwortet");
                }
            }
        }

        [Ignore]
        public bool IsVideoFrage { get; set; }

        [Ignore]
        public bool IsCorrect
        {
            // Any non-zero IstRichtig counts as correct; the value comes from the last Auswerten
            // or LadeAntworten call.
            get { return Convert.ToBoolean(IstRichtig); }
        }

        private FrageStatus _frageStatus;

        [Ignore]
        public FrageStatus FrageStatus
        {
            get
            {
                return _frageStatus;
            }
            set
            {
                // Raised only on an actual change of status.
                if (value != _frageStatus)
                {
                    _frageStatus = value;
                    OnPropertyChanged("FrageStatus");
                }
            }
        }

        [Ignore]
        public string DisplayKlasse { get; set; }

        #endregion

        public Frage()
        {
            // A new question starts ungraded, unsaved and with status Unbeantwortet.
            this.IstRichtig = 0;
            this.IstGespeichert = false;
            this.FrageStatus = FrageStatus.Unbeantwortet;
        }

        /// <summary>
        /// Replaces Antworten with a fresh collection on every call, so earlier selections are
        /// lost. Tick-box answers come from each non-null AntwortText and numeric answers from each
        /// non-null AntwortWert. AntwortNummer keeps the source column, so grading and saving still
        /// map correctly after shuffling.
        /// </summary>
        public void CreateAntworten()
        {
       
            bool istOfflFrage = false;
            this.Antworten = new ItemObservableCollection<Antwort>();

            if (this.AntwortText1 != null)
            {
                Antwort antwortObj = new Antwort();
                antwortObj.ParentFrage = this;
                antwortObj.AntwortNummer = 1;
                antwortObj.Typ = AnswerType.MultiSelect;
                antwortObj.Text = this.AntwortText1;
                antwortObj.IstRichtigeAntwort = Convert.ToBoolean(this.Antwort1);
                this.Antworten.Add(antwortObj);
            }
            if (this.AntwortText2 != null)
            {
                Antwort antwortObj = new Antwort();
                antwortObj.ParentFrage = this;
                antwortObj.AntwortNummer = 2;
                antwortObj.Typ = AnswerType.MultiSelect;
                antwortObj.Text = this.AntwortText2;
                antwortObj.IstRichtigeAntwort = Convert.ToBoolean(this.Antwort2);
                this.Antworten.Add(antwortObj);
            }
            if (this.AntwortText3 != null)
            {
                Antwort antwortObj = new Antwort();
                antwortObj.ParentFrage = this;
                antwortObj.AntwortNummer = 3;
                antwortObj.Typ = AnswerType.MultiSelect;
                antwortObj.Text = this.AntwortText3;
                antwortObj.IstRichtigeAntwort = Convert.ToBoolean(this.Antwort3);
                this.Antworten.Add(antwortObj);
            }
            if (this.AntwortWert1 != null)
            {
                // Any numeric answer marks the question as fill-in, which turns off the shuffle at
                // the end, so the entries stay in column order 1, 2.
                istOfflFrage = true;
                Antwort antwortObj = new Antwort();
                antwortObj.ParentFrage = this;
                antwortObj.AntwortNummer = 1;
                antwortObj.Typ = AnswerType.Text;
                antwortObj.Text = this.AntwortWertText1;
                // Only the first numeric answer receives TextVorne.
                antwortObj.TextVorne = this.AntwortWertVorne;
                antwortObj.CorrectAnswerText = this.AntwortWert1;
                this.Antworten.Add(antwortObj);
            }
            if (this.AntwortWert2 != null)
            {
                istOfflFrage = true;
                Antwort antwortObj = new Antwort();
                antwortObj.ParentFrage = this;
                antwortObj.AntwortNummer = 2;
                antwortObj.Typ = AnswerType.Text;
                antwortObj.Text = this.AntwortWertText2;
                antwortObj.CorrectAnswerText = this.AntwortWert2;
                this.Antworten.Add(antwortObj);
            }
            if (!istOfflFrage)
            {
                this.Shuffle(this.Antworten, this);
            }
            
        }

        public void Shuffle(IList<Antwort> list, Frage frage)
        {
            // The seed is the current millisecond (0–999), chosen once and kept on the question,
            // so a repeated call on the same question yields the same permutation.
            if (frage.RandomSeed == 0) { frage.RandomSeed = DateTime.Now.Millisecond; }
            Random rng = new Random(frage.RandomSeed);
            int n = list.Count;
            // Fisher–Yates from the end. For three answers, n=2 swaps slot 2 with a random slot
            // 0–2, then n=1 swaps slot 1 with slot 0 or 1. Lists of 0 or 1 items are left as they
            // are.
            while (n > 1)
            {
                n--;
                int k = rng.Next(n + 1);
                Antwort value = list[k];
                // On an ItemObservableCollection the indexer goes through SetItem, so each swap
                // moves the item subscriptions and raises a replace notification.
                list[k] = list[n];
                list[n] = value;
            }
        }

        /// <summary>
        /// Only re-raises ImagePath so bound views read the path again; no path is rebuilt here.
        /// </summary>
        public void RefreshImage()
        {   
            OnPropertyChanged("ImagePath");
        }

        #region MarkierungSpeichern

        /// <summary>
        /// async void, so callers cannot await it or catch its failure; the IsMarked setter uses
        /// the synchronous MarkierungSpeichern instead.
        /// </summary>
        public async void MarkierungSpeichernAsync()
        {
            await DBController.FrageMarkierenAsync(this.Nr, this.IsMarked);
        }

		/// <summary>
		/// Writes the current IsMarked keyed by Nr, so IstMarkiert must already hold the new value,
		/// as the IsMarked setter ensures.
		/// </summary>
		public void MarkierungSpeichern()
		{
            DBController.FrageMarkieren(this.Nr, this.IsMarked);
		}
        #endregion

        #region Methoden
        public event PropertyChangedEventHandler PropertyChanged;
	    protected virtual void OnPropertyChanged(string propertyName)
	    {
	         if (PropertyChanged != null)
	         {
	             PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
	         }
        }

        public bool IsFrageWithImageOrVideo
		{
		    get
		    {
				// Looks only at the raw Bild and SourceVideo names, so this can be true before
				// CheckFilePaths has built any path.
				if (!string.IsNullOrEmpty(this.Bild) || !string.IsNullOrEmpty(this.SourceVideo)) return true;
                return false;
			}
		}

        /// <summary>
        /// For a video question this shows the start frame until the video has been played once,
        /// and the end frame after that. It returns null until CheckFilePaths has set the
        /// paths or when there is no image.
        /// </summary>
        public string ImagePath
        {
	        get
	        {
                string image = string.Empty;
		        if (!string.IsNullOrEmpty(this.SourceVideo))
		        {
			        if (_numVideoPlayed == 0)
			        {
                        image = _startBildVideo;
			        }
			        else
			        {
                        image =  _endBildVideo;
			        }
		        }
		        else if (!string.IsNullOrEmpty(this.Bild))
		        {
			        image =  _nonVideoBild;
		        }
                
				if(!string.IsNullOrEmpty(image)) return image;

				return null;
	        }
        }
        private string _startBildVideo;
        private string _endBildVideo;
        private string _nonVideoBild;

        /// <summary>
        /// This must run before ImagePath or VideoPath are used, because they stay null until
        /// then.
        /// </summary>
        public void CheckFilePaths()
        {
            // ImagePath is announced inside the first call, before the second call has set
            // VideoPath and IsVideoFrage, so a listener reacting to ImagePath still sees their
            // previous values.
            CheckAndSetImagePath();
            CheckAndSetVideoPath();
        }

        private void CheckAndSetImagePath()
        {
            
            var rootFolder = FileSystem.Current.LocalStorage;
            // Bild_Start and Bild_End must be non-null when SourceVideo is set, since Path.Combine
            // throws on a null part; a question with both a video and Bild gets all three paths.
            if (!string.IsNullOrEmpty(this.SourceVideo))
            {
                _startBildVideo = Path.Combine(rootFolder.Path, "Videos", Bild_Start);
                _endBildVideo = Path.Combine(rootFolder.Path, "Videos", Bild_End);
            }
 
	        if (!string.IsNullOrEmpty(this.Bild))
	        {
		        // E.g. Bild "a.png" becomes <local storage>/Bilder/a.png.
		        _nonVideoBild = Path.Combine(rootFolder.Path, "Bilder", this.Bild);
	        }
            //Hinweis an die View, dass ein Bildoberpfad hinzugefuegt wurde
            OnPropertyChanged("ImagePath");
        }

        public string VideoPath { get; set; }

        private void CheckAndSetVideoPath()
        {
            if (!string.IsNullOrEmpty(this.SourceVideo)) 
            {
                IsVideoFrage = true;
                var rootFolder = FileSystem.Current.LocalStorage;
                // E.g. SourceVideo "v12" becomes <local storage>/Videos/v12.mp4; without a video
                // only IsVideoFrage changes and VideoPath keeps its earlier value.
                VideoPath = Path.Combine(rootFolder.Path, "Videos", this.SourceVideo + ".mp4");
            }
            else
            {
                IsVideoFrage = false;
            }
        }

        /// <summary>
        /// Grades the current input. IstRichtig ends as 1 only if no answer ends with
        /// IstBeantwortetUndRichtig 0. IstBeantwortet becomes 1 when any box is ticked or any text
        /// entry is non-null. An empty answer list counts as wrong and leaves IstBeantwortet
        /// untouched.
        /// </summary>
        public void Auswerten()
        {
            if (this.Antworten.Count == 0)
            {
                this.IstRichtig = 0;
                OnPropertyChanged("IsCorrect");
                return;
            }

            this.IstBeantwortet = 0;
            this.IstRichtig = 1;

            foreach (var antwort in this.Antworten)
            {
                antwort.aendere_Farbe();
                if (antwort.Typ == AnswerType.MultiSelect)
                {
                    #region falsche Antwort angekreuzt
                    // A tick-box answer that is neither ticked nor correct keeps its previous
                    // IstBeantwortetUndRichtig, because none of the three branches touches it.
                    if (antwort.IsSelected && !antwort.IstRichtigeAntwort)
                    {
                        antwort.IstBeantwortetUndRichtig = 0;
                    }
                    //richtige Antwort nicht angekreuzt
                    else if (antwort.IsSelected == false && antwort.IstRichtigeAntwort == true)
                    {
                        antwort.IstBeantwortetUndRichtig = 0;
                    }
                    //richtige Antwort angekreuzt 
                    else if (antwort.IsSelected && antwort.IstRichtigeAntwort)
                    {
                        antwort.IstBeantwortetUndRichtig = 1;
                    }
                    #endregion
                    if (antwort.IsSelected) this.IstBeantwortet = 1;
                }
                else if (antwort.Typ == AnswerType.Text)
                {
                                        
                    // A non-null entry counts as answered even when empty; an empty string then
                    // fails to parse and is graded wrong.
                    if (antwort.EnteredText != null)
                    {
                        this.IstBeantwortet = 1;
                        decimal itemValAsDecimal;

                        // Semicolons are dropped and commas become points. Parsing uses the
                        // invariant culture and allows only surrounding spaces and one decimal
                        // point, so signs and digit groups fail. E.g. " 3,50" parses to 3.50,
                        // which equals a stored "3,5", because decimal equality ignores trailing
                        // zeros.
                        if (Decimal.TryParse(
                            antwort.EnteredText.Replace(";", "").Replace(",", "."),
                            NumberStyles.AllowTrailingWhite | 
                            NumberStyles.AllowLeadingWhite | 
                            NumberStyles.AllowDecimalPoint,
                            CultureInfo.InvariantCulture, out itemValAsDecimal))
                        {
	                        // CorrectAnswerText must itself be a number after the comma swap, or
	                        // Decimal.Parse throws out of Auswerten.
	                        var correctAnswer = Decimal.Parse(antwort.CorrectAnswerText.Replace(",", "."), CultureInfo.InvariantCulture);
                            if (itemValAsDecimal != correctAnswer)
                            {
                                antwort.IstBeantwortetUndRichtig = 0;
                            }
                            else
                            {
                                antwort.IstBeantwortetUndRichtig = 1;
                            }
                        }
                        else
                        {
                            antwort.IstBeantwortetUndRichtig = 0;
                        }
                    }
                    else
                    {
                        antwort.IstBeantwortetUndRichtig = 0;
                    }
                }

            }

            // A separate pass, so every answer has its own result before the question's result is
            // set; the first 0 makes the whole question wrong.
            foreach (var antwort in this.Antworten)
            {
                if (antwort.IstBeantwortetUndRichtig == 0)
                {
                    this.IstRichtig = 0;
                    break;
                }
            }
            OnPropertyChanged("IsCorrect");
        }

        /// <summary>
        /// Saves at most once per object. After the insert all answers become unselectable, and
        /// FrageStatus follows IsCorrect, so Auswerten should have run before. If the insert
        /// throws, IstGespeichert stays false and a later call tries again.
        /// </summary>
        public async Task SpeicherAntworten()
        {
            if (!IstGespeichert) {
                await DBController.InsertAntwort(this, CreateAntwortenForDBInsert());

                foreach (var antwort in this.Antworten) {
                    antwort.IsSelectable = false;
                }

                IstGespeichert = true;
                OnPropertyChanged("IstGespeichert");

                if (IstGespeichert && IsCorrect) {
                    this.FrageStatus = FrageStatus.GespeichertUndRichtig;
                }
                if (IstGespeichert && !IsCorrect) {
                    this.FrageStatus = FrageStatus.GespeichertUndFalsch;
                }
            }
        }

        /// <summary>
        /// Columns are filled by AntwortNummer, not list position, so the shuffled order does not
        /// matter. Columns of the other answer type stay null, e.g. a numeric question stores
        /// Antwort1–3 as null. simulationId and klasse are passed straight through.
        /// </summary>
        public Antworten CreateAntwortenForDBInsert(long? simulationId = null, string klasse = null)
        {
            var ret = new Antworten()
            {                
                IstRichtig = this.IstRichtig,
                Datum = DateTime.Now,
                DegenerNr = this.Nr,
                Antwort1 = null,
                Antwort2 = null,
                Antwort3 = null,
                AntwortWert1 = null,
                AntwortWert2 = null,
                Pruefungsimulations_ID = simulationId,
                Klasse = klasse
            };

            foreach (var antwort in this.Antworten)
            {
                if (antwort.Typ == AnswerType.MultiSelect)
                {
                    switch (antwort.AntwortNummer)
                    {
                        case 1:
                            ret.Antwort1 = antwort.IsSelected ? 1 : 0;
                            break;
                        case 2:
                            ret.Antwort2 = antwort.IsSelected ? 1 : 0;
                            break;
                        case 3:
                            ret.Antwort3 = antwort.IsSelected ? 1 : 0;
                            break;
                        default:
                            break;
                    }
                }
                else if (antwort.Typ == AnswerType.Text)
                {
                    switch (antwort.AntwortNummer)
                    {
                        case 1:
                            ret.AntwortWert1 = antwort.EnteredText;
                            break;
                        case 2:
                            ret.AntwortWert2 = antwort.EnteredText;
                            break;
                        default:
                            break;
                    }

                }

            }          

            return ret;
        }

        /// <summary>
        /// Inverse of CreateAntwortenForDBInsert: restores ticks and entered text by AntwortNummer
        /// and takes IstRichtig from the saved record instead of grading again. Antworten must
        /// already exist, so CreateAntworten has to run first.
        /// </summary>
        public void LadeAntworten(PruefungsAntwort pruefungsAntwort)
        {
            this.IstRichtig = (pruefungsAntwort.IstRichtig ? 1 : 0);
            foreach (var antwort in this.Antworten)
            {
                if (antwort.Typ == AnswerType.MultiSelect)
                {
                    switch (antwort.AntwortNummer)
                    {
                        case 1:
                            antwort.IsSelected = pruefungsAntwort.Antwort1;
                            break;
                        case 2:
                            antwort.IsSelected = pruefungsAntwort.Antwort2;
                            break;
                        case 3:
                            antwort.IsSelected = pruefungsAntwort.Antwort3;
                            break;
                        default:
                            break;
                    }
                }
                else if (antwort.Typ == AnswerType.Text)
                {
                    switch (antwort.AntwortNummer)
                    {
                        case 1:
                            antwort.EnteredText = pruefungsAntwort.AntwortWert1;
                            break;
                        case 2:
                            antwort.EnteredText = pruefungsAntwort.AntwortWert2;
                            break;
                        default:
                            break;
                    }
                }
            }
        }
        
        /// <summary>
        /// References are looked up by ID, while marking and saving use Nr.
        /// </summary>
        public void GetVerweise()
        {            
            this.Verweise = DBController.GetVerweise(this.ID);
        }

        public async Task GetVerweiseAsync()
        {
            this.Verweise = await DBController.GetVerweiseAsync(this.ID);
        }

        public override string ToString()
        {
            return Nr.ToString() ?? "";
        }
        #endregion
    }

    public class Verweis
    {
        public string Buch { get; set; }
        public string Seite { get; set; }
        public string ESeite { get; set; }

        public Verweis()
        {

        }
    }
}
