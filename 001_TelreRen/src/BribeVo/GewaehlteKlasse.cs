/*
 * Describes one selectable class as a SQLite row keyed by ID, with topics and question counts;
 * Bestanden is kept out of the table, and SpeicherThemen saves the topic list through
 * DBController.
 */
using System;
using System.Collections.Generic;

namespace BribeVo
{
    public class GewaehlteKlasse
    {
        /// <summary>
        /// ID Property mit PrimaryKey Attribut markiert
        /// </summary>
        [SQLite.PrimaryKey]
        public Int32 ID { get; set; }
        public string Name { get; set; }
        public int IsSelected { get; set; }
        public string Enthaelt { get; set; }
        public string SetztVoraus { get; set; }
        public string SchliesstAus { get; set; }
        public List<Thema> Themen { get; set; }
        public int FragenGrundstoff { get; set; }
        public int FragenZusatzstoff { get; set; }
        public bool IsSelectable { get; set; }
        /// <summary>
        /// Not stored by SQLite, so its value is gone when the row is loaded again.
        /// </summary>
        [SQLite.Ignore]
        public bool Bestanden { get; set; }

        public GewaehlteKlasse()
        {
            // Without this, a new instance would start with IsSelectable false.
            IsSelectable = true;
        }

        public void SpeicherThemen()
        {
            // Passes the current Themen list as it stands, even if it is null.
            DBController.UpdateThemen(Themen);
        }

        public override string ToString()
        {
            return Name;
        }
    }
}
