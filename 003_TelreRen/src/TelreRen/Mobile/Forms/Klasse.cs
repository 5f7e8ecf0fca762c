/*
 * Models a selectable class row with a colour, a stored selection flag and rules naming other
 * classes in Enthaelt, SetztVoraus and SchliesstAus, each a semicolon-separated list of names. The
 * Get methods load all rows, and SetupKlassen filters and resets them into a KlassenListe.
 * ToggleKlassen re-applies the rules after a selection change by switching the named classes'
 * selectability and selection.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using SQLite;
using Xamarin.Forms;
using System.Threading.Tasks;

namespace TelreRen.Mobile.Forms
{
    public class Klasse : INotifyPropertyChanged
    {
		#region nur Speicher
		[PrimaryKey]
		public int ID { get; set; }
        public string Name { get; set; }
        public int IsSelected { get; set; }
        public string Enthaelt { get; set; }
        public string SetztVoraus { get; set; }
        public string SchliesstAus { get; set; }

		private string _farbe;
        public string Farbe { 
            get {
                return _farbe;
            } 
            set {
                _farbe = value;
                // Farbe is an "A,R,G,B" string on the 0–255 scale, e.g. "255,0,128,0" gives opaque
                // green 128; fewer than four parts or a null value throws here.
                String[] strwerte = _farbe.Split(',');
                UIFarbe = Color.FromRgba(Convert.ToInt16(strwerte[1]), Convert.ToInt16(strwerte[2]), Convert.ToInt16(strwerte[3]), Convert.ToInt16(strwerte[0]));
            } 
        }

        public List<Thema> Themen { get; set; }
        public List<ThemenGruppe> ThemenGruppen { get; set; }
		public int FragenGrundstoff { get; set; }
		public int FragenZusatzstoff { get; set; }

        private bool isselectable { get; set; }

        public bool IsSelectable
		{
			get
			{
				return isselectable;
			}

			set
			{
				isselectable = value;
				OnPropertyChanged("IsSelectable");
			}
		}
        #endregion
        #region nicht gespeichert
        [Ignore]
        public Color UIFarbe { get; set; }
        [Ignore]
        public bool Bestanden { get; set; }
        /// <summary>
        /// bool view of the stored IsSelected; setting it raises only Selected.
        /// </summary>
        [Ignore]
        public bool Selected
        {
            get { return Convert.ToBoolean(IsSelected); }
            set
            {
                IsSelected = Convert.ToInt16(value);
                OnPropertyChanged("Selected");
            }
        }
        [Ignore]
        public string KlassenBild { get { return "icon_klasse-" + Name + ".png"; } }
        [Ignore]
        public String Stand { get; set; }
        [Ignore]
        public List<Datei> Files { get; set; }
		#endregion

		public Klasse()
        {
            IsSelectable = true;

        }

		public override string ToString()
		{
			return Name;
		}

		#region Methoden

		public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

		public async Task<KlassenListe> GetErsterwerbKlassen(int modus)
		{
			var klassen = new List<Klasse>();
			// Both modes load the same rows; modus 0 keeps the stored selections and any other
			// value clears them.
			if (modus == 0) // Kompaktansicht
			{
				klassen = await DBController.GetKlassenAsync(false, false);
				return await SetupKlassen(klassen, false, false);
			}
			else // vollstaendige Ansicht
			{
				klassen = await DBController.GetKlassenAsync(false, false);
				return await SetupKlassen(klassen, false, true);
			}
		}

		public async Task<KlassenListe> GetErweiterungKlassen(int modus)
		{
			var klassen = new List<Klasse>();
			// Here modus 0 clears selections and any other value keeps them; Mofa is removed in
			// both cases.
			if (modus == 0)
			{
				klassen = await DBController.GetKlassenAsync(false, false);
				return await SetupKlassen(klassen, true, true);
			}
			else
			{
				klassen = await DBController.GetKlassenAsync(false, false);
				return await SetupKlassen(klassen, true, false);
			}
		}

		public async Task<KlassenListe> SetupKlassen(List<Klasse> klassen, bool erweiterung, bool initUnselected)
		{
			// Only the first class named Mofa (extension lists only) and the first named
			// Grundstoff are removed; the break right after Remove ends the enumeration before the
			// changed list would make it throw.
			foreach (var klasse in klassen)
			{
				if (erweiterung)
				{
					if (klasse.Name == "Mofa")
					{
						klassen.Remove(klasse);
						break;
					}
				}
			}
			foreach (var klasse in klassen)
			{
				if (klasse.Name == "Grundstoff")
				{
					klassen.Remove(klasse);
					break;
				}
			}

			// The passed list itself is changed, and its objects are shared with the returned
			// KlassenListe.
			foreach (var k in klassen)
			{
				k.IsSelectable = true;
				if (initUnselected)
				{
					k.IsSelected = 0;
				}
			}

			var selectableKlassen = new KlassenListe();

			selectableKlassen.AddRange(klassen);

			return selectableKlassen;
		}
        #endregion
    }

    public class KlassenListe : List<Klasse> 
    {        
        public bool ersterwerb { get; set; }

        public KlassenListe()
        {
            
        }

		/// <summary>
		/// Recomputes from scratch. All classes become selectable. If ersterwerb is set, each
		/// selected class also selects the classes its SetztVoraus names. Finally each selected
		/// class disables and deselects every class named in Enthaelt or SchliesstAus. Names not in
		/// the list are ignored.
		/// </summary>
		public void ToggleKlassen()
		{
			foreach (var k in this)
			{
                k.IsSelectable = true;                
			}

            if (ersterwerb)
            {
				// A prerequisite selected here has its own prerequisites applied only if it comes
				// later in the list.
				foreach (var k in this)
				{
					if (k.Selected && k.SetztVoraus != null)
					{
						var voraussetzung = k.SetztVoraus.Split(';');
						foreach (string kl in voraussetzung)
						{
							if (this.Exists((Klasse) => Klasse.Name == kl))
							{
								this.Find((Klasse) => Klasse.Name == kl).Selected = true;
							}
						}
					}
				}
			}

			// Runs in list order, so a class deselected by an earlier entry is skipped at its own
			// turn. E.g. with A excluding B and B containing C, B is cleared before its Enthaelt
			// can reach C.
			foreach (var k in this)
			{
				if (k.Selected && k.Enthaelt != null)
				{
					var enthaelt = k.Enthaelt.Split(';');
					foreach (string kl in enthaelt)
					{
						if (this.Exists((Klasse) => Klasse.Name == kl))
						{
							this.Find((Klasse) => Klasse.Name == kl).IsSelectable = false;
							this.Find((Klasse) => Klasse.Name == kl).Selected = false;
						}
					}

                }

				if (k.Selected && k.SchliesstAus != null)
				{
					var schliessaus = k.SchliesstAus.Split(';');
					foreach (string kl in schliessaus)
					{
						if (this.Exists((Klasse) => Klasse.Name == kl))
						{
							this.Find((Klasse) => Klasse.Name == kl).IsSelectable = false;
							this.Find((Klasse) => Klasse.Name == kl).Selected = false;
						}
					}
                }
            }


        }
    }
}
