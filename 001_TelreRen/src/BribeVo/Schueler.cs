/*
 * Maps a student record to an SQLite table through its attributes, with ID as the primary key and
 * one column for each plain property. Properties marked Ignore are not stored; they work out
 * permissions from the Lizenz string. The progress methods read counts through static DBController
 * calls and turn them into percentages.
 */
using System;
using BribeVo;
using System.Collections.Generic;
using SQLite;

namespace BribeVo
{
	public class Schueler
	{
        [PrimaryKey]
		public long ID { get; set; }
		public string Name { get; set; }
		public string Vorname { get; set; }
        public string email { get; set; }
        public string Kennwort { get; set; }
		public int Modus { get; set; }
		public int Registriert { get; set; }
        public int VersionId { get; set; }
		public DateTime LastSyncedDate { get; set; }
		public long LastSyncedIDAntwort { get; set; }
		public long LastSyncedIDPruefung { get; set; }
		public int SyncFehlerAnzahl { get; set; }
		public int Schwellwert { get; set; }
        public String Lizenz { get; set; }
        public String Sprache { get; set; }
        public int Revision { get; set; }
        public int MaxAllowedPruefungen { get; set; }
        public int AbgegebenePruefungen { get; set; }
        public String Fahrschule { get; set; }
        public DateTime LastFSZuordnung { get; set; }
        public DateTime LizenzGueltigBis { get; set; }

        /// <summary>
        /// A null or unlisted Lizenz falls through the switch and yields true; only the three
        /// listed codes deny.
        /// </summary>
        [Ignore]
        public bool DarfSpracheWechseln 
        {
            get 
            {
                switch (Lizenz)
                {
                    case "BE":
                    case "EB":
                    case "PE":
                        return false;
                }
                return true;
            }
        }

        /// <summary>
        /// Follows the same pattern as DarfSpracheWechseln with another set of three codes, and
        /// "EB" is in both sets.
        /// </summary>
        [Ignore]
        public bool DarfKlasseWechseln
        {
            get
            {
                switch (Lizenz)
                {
                    case "MM":
                    case "EB":
                    case "MB":
                        return false;
                }
                return true;
            }
        }
             
        public Schueler()
        {
       }

        /// <summary>
        /// Unlike the switch-based properties, StartsWith needs Lizenz to be non-null.
        /// </summary>
        [Ignore]
        public bool HatLizenzAB 
        {
            get 
            {
                if (this.Lizenz.StartsWith("AB")) 
                {
                    return true; 	
                }
                return false;
            }
        }

        [Ignore]
        public bool HatLernkartei
        {
            get 
            { 
                if (this.Lizenz.StartsWith("PM")) 
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Always false, whatever MaxAllowedPruefungen and AbgegebenePruefungen hold.
        /// </summary>
        [Ignore]
        public bool HatLimitiertePruefungen
        {
            get
            {
                return false;
            }
        }

        public float GetFortschrittThemen()
        {
            int nAnzahlFragen = DBController.GetAnzahlFragenInThemen();
            int nRichtigeFragen = DBController.GetAnzahlRichtigeAntwortenInThemen();
            // Casting both counts to float keeps the fraction, so 30 correct out of 120 gives 25.
            // With zero questions, float division does not throw but yields NaN or infinity.
            float nFortschritt = (float)nRichtigeFragen / (float)nAnzahlFragen * 100;
            return nFortschritt;
        }

        public float GetFortschrittLernkartei()
        {
            int nAnzahlFragen = DBController.GetAnzahlFragenInKlassen();
            List<Kasten> kasten = DBController.GetKaesten();
            // Only the fifth box (index 4) counts, so GetKaesten must return at least five boxes;
            // 12 cards there out of 48 questions gives 25.
            float nFortschritt = (float)kasten[4].AnzahlFragen / (float)nAnzahlFragen * 100;
            return nFortschritt;
        }

        public int GetFortschrittPruefungen()
        {
            // Each passed simulation adds 10, so 7 passes give 70, and nothing caps the result at
            // 100.
            return DBController.GetAnzahlBestandeneSimulationen() * 10;
        }
    }
}
