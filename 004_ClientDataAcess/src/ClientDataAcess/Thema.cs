/*
 * Describes a Thema with scalar fields and virtual navigation references and collections that link
 * it to Frage, IntThema, Fahrerlaubnisklasse, BonusThema and Version objects. The constructor sets
 * each collection to an empty HashSet, so none is null on a new instance.
 */
using System;
using System.Collections.Generic;

namespace ClientDataAcess
{
    public class Thema
    {
        public Thema()
        {
            Fragen = new HashSet<Frage>();
            IntThemen = new HashSet<IntThema>();
            Fahrerlaubnisklassen1 = new HashSet<Fahrerlaubnisklasse>();
            Fragen1 = new HashSet<Frage>();
            // Version equality compares only VersionsNr, so this set keeps one entry per
            // VersionsNr.
            Version = new HashSet<Version>();
        }

        public int Id { get; set; }
        public short Sortierung { get; set; }
        public string Nr { get; set; }
        public bool? Grundstoff { get; set; }

        public virtual ICollection<Frage> Fragen { get; set; }
        public virtual Fahrerlaubnisklasse Fahrerlaubnisklasse { get; set; }
        public virtual ICollection<IntThema> IntThemen { get; set; }
        public virtual BonusThema BonusThema { get; set; }
        public virtual ICollection<Fahrerlaubnisklasse> Fahrerlaubnisklassen1 { get; set; }
        public virtual ICollection<Frage> Fragen1 { get; set; }
        public virtual ICollection<Version> Version { get; set; }
    }
}
