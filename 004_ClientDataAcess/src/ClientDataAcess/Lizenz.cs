/*
 * Records one Lizenzcode with a creation time, two optional later times, a Fahrschule string and
 * numbering fields, linked to one Lizenzanforderung and one Registrierung.
 */
namespace ClientDataAcess
{
    using System;
    
    public class Lizenz
    {
        public int Id { get; set; }
        public string Lizenzcode { get; set; }
        public System.DateTime ErstelltAm { get; set; }
        /// <summary>
        /// Null means the time has not been set.
        /// </summary>
        public Nullable<System.DateTime> RegistriertAm { get; set; }
        public Nullable<System.DateTime> EndedAm { get; set; }
        public string Fahrschule { get; set; }
        /// <summary>
        /// Jahr and Frei are bytes, so each holds only 0 to 255.
        /// </summary>
        public byte Jahr { get; set; }
        public int LfdNr { get; set; }
        public byte Frei { get; set; }

        public virtual Lizenzanforderung Lizenzanforderung { get; set; }
        public virtual Registrierung Registrierung { get; set; }
    }
}
