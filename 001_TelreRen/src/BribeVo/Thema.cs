/*
 * Maps a topic row from the SQLite database and turns its stored colour text into an RGBA Color
 * for the UI. It also loads the topic's questions for one or several GewaehlteKlasse values
 * through DBController, setting AnzFragen to the number of questions loaded.
 */
using System;
using SQLite;
using System.Collections.Generic;

namespace BribeVo
{
	/// <summary>
	/// Klasse:                                             Color
	/// Beschreibung:                                       Definiert die RGBA Farbe der Schaltflaeche.
	/// </summary>
	public class Color
	{
		public int R { get; set; } //red
		public int G { get; set; } //green
		public int B { get; set; } //blue
		public int A { get; set; } //alpha
	}

	/// <summary>
	/// Klasse:                                             Thema
	/// Beschreibung:                                       Konstruktor fuer alle Themen.
	/// </summary>
	public class Thema
	{
		public int ID { get; set; }
		public string Nr { get; set; }
		public int Sortierung { get; set; }
		public string Bezeichnung { get; set; }
		public int IstGrundstoff { get; set; }
		public int Fahrerlaubnisklasse_ID { get; set; }
		public String Farbe { get { return _farbe; }

			// Setting Farbe also rebuilds UIFarbe. The text must hold four comma-separated
			// integers in A,R,G,B order: "255,10,20,30" gives A=255, R=10, G=20, B=30. Fewer than
			// four parts throw IndexOutOfRangeException, and non-numeric parts throw
			// FormatException.
			set {
				_farbe = value;
				string[] temp = _farbe.Split(',');
				UIFarbe = new Color();
				UIFarbe.R = Convert.ToInt16(temp[1]);
				UIFarbe.G = Convert.ToInt16(temp[2]);
				UIFarbe.B = Convert.ToInt16(temp[3]);
				UIFarbe.A = Convert.ToInt16(temp[0]);
			}
		}
		private String _farbe;

		/// <summary>
		/// [Ignore] keeps the derived colour out of the SQLite table; it is rebuilt whenever Farbe
		/// is assigned.
		/// </summary>
		[Ignore]
		public Color UIFarbe { get; set; }

		public float AnzKorrekteAntworten { get; set; }
		public float AnzFalscheAntworten { get; set; }
		public float AnzUnbeantwortete { get; set; }

		public float AnzFragen { get; set; }

		[Ignore]
		public List<Frage> Fragen { get; set; }

		/*
         * LoadFragenInTheme
         */
		public void LoadFragenInThemenForKlasse (List<GewaehlteKlasse> klassen, String filter = null)
		{
			// Replaces any previously loaded list. The filter is passed through unchanged and is
			// null by default.
			Fragen = DBController.GetFragenInThemaForKlasse (this.ID, klassen, filter);
			AnzFragen = Fragen.Count;
		}

		public void LoadFragenInThemenForKlasse (GewaehlteKlasse klasse, String filter = null)
		{
			Fragen = DBController.GetFragenInThemaForKlasse (this.ID, klasse, filter);
			AnzFragen = Fragen.Count;
		}

		/*
         * GetKorrekteAntworten
         */
		public void GetKorrekteAntworten ()
		{
			DBController.GetAnzahlRichtigeAntwortenInThema (this.ID);
		}

	}


}
