/*
 * Describes a Katalog with two dates, a Bemerkung, one Redakteur, and three collections of
 * Fahrerlaubnisklasse, Grundstoff and Zusatzstoff items.
 */
namespace ClientDataAcess
{
    using System;
    using System.Collections.Generic;
    
    public class Katalog
    {
        public Katalog()
        {
            // Each collection starts as an empty HashSet, so items can be added without a null
            // check, and adding an item the set already holds leaves the set unchanged.
            this.Fahrerlaubnisklasses = new HashSet<Fahrerlaubnisklasse>();
            this.Grundstoffs = new HashSet<Grundstoff>();
            this.Zusatzstoffs = new HashSet<Zusatzstoff>();
        }
    
        public int ID { get; set; }
        /// <summary>
        /// The dates are non-nullable, so an unset one reads as DateTime.MinValue.
        /// </summary>
        public System.DateTime gueltigAb { get; set; }
        public System.DateTime eingestelltAm { get; set; }
        public string Bemerkung { get; set; }

        public virtual Redakteur Redakteur { get; set; }
        public virtual ICollection<Fahrerlaubnisklasse> Fahrerlaubnisklasses { get; set; }
        public virtual ICollection<Grundstoff> Grundstoffs { get; set; }
        public virtual ICollection<Zusatzstoff> Zusatzstoffs { get; set; }
    }
}
