/*
 * Describes a Schueler account: login data, language settings and counters, plus links to a
 * Lizenz, a Fahrschule, a Version, Ausbildungsklassen, name-value properties and per-module
 * SimDrive states.
 */
namespace ClientDataAcess
{
    using System;
    using System.Collections.Generic;
    
    public class Schueler
    {
        /// <summary>
        /// Sets Ersterwerb to true by default and starts the three collections empty, so a new
        /// instance can take related items at once without null checks.
        /// </summary>
        public Schueler()
        {
            this.Ersterwerb = true;
            this.Ausbildungsklassen = new HashSet<Ausbildungsklasse>();
            this.Eigenschaften = new HashSet<SchuelerEigenschaft>();
            this.SchuelerSimDriveModules = new HashSet<SchuelerSimDriveModul>();
        }
    
        public int Id { get; set; }
        public string Name { get; set; }
        public string Vorname { get; set; }
        public string Email { get; set; }
        public string Kennwort { get; set; }
        public string GuiSprache { get; set; }
        public string Zweitsprache { get; set; }
        public bool ZweitspracheAktiv { get; set; }
        /// <summary>
        /// Nullable, so a missing value stays distinct from zero.
        /// </summary>
        public Nullable<int> AnzahlDerFragen { get; set; }
        public bool Ersterwerb { get; set; }
        /// <summary>
        /// These hold plain ids beside the Fahrschule and Version references declared below.
        /// </summary>
        public int FahrschuleId { get; set; }
        public int VersionId { get; set; }
        public int LernenNachThemen { get; set; }
        public int Lernkartei { get; set; }
        public int PruefungSimulation { get; set; }
        public System.DateTime Statistik { get; set; }
    
        public virtual Lizenz Lizenz { get; set; }
        public virtual ICollection<Ausbildungsklasse> Ausbildungsklassen { get; set; }
        public virtual Fahrschule Fahrschule { get; set; }
        public virtual ICollection<SchuelerEigenschaft> Eigenschaften { get; set; }
        public virtual Version Version { get; set; }
        public virtual ICollection<SchuelerSimDriveModul> SchuelerSimDriveModules { get; set; }
    }
}
