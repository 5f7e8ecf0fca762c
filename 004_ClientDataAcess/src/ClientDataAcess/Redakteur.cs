/*
 * Describes an editor account with activation and optional deactivation timestamps, linked to a
 * collection of Katalog entries.
 */
namespace ClientDataAcess
{
    using System;
    using System.Collections.Generic;
    
    public class Redakteur
    {
        /// <summary>
        /// Starts Kataloge as an empty set so callers can add entries without a null check.
        /// </summary>
        public Redakteur()
        {
            this.Kataloge = new HashSet<Katalog>();
        }
    
        public int ID { get; set; }
        public string Name { get; set; }
        public string Vorname { get; set; }
        public string email { get; set; }
        public string Kennwort { get; set; }
        public System.DateTime aktiviertAm { get; set; }
        public Nullable<System.DateTime> deaktiviertAm { get; set; }
    
        public virtual ICollection<Katalog> Kataloge { get; set; }
    }
}
