/*
 * Represents a request with a date, a Status string and an Anzahl count, tied to one Administrator
 * and one Ausbaustufe, and holding its linked Lizenz records.
 */
namespace ClientDataAcess
{
    using System;
    using System.Collections.Generic;
    
    public class Lizenzanforderung
    {
        public Lizenzanforderung()
        {
            // The set starts empty rather than null.
            this.Lizenz = new HashSet<Lizenz>();
        }
    
        public int Id { get; set; }
        public System.DateTime AngefordertAm { get; set; }
        public string Status { get; set; }
        public int Anzahl { get; set; }
        /// <summary>
        /// This id sits beside the Ausbaustufe reference, and nothing here keeps the two in step.
        /// </summary>
        public int AusbaustufeId { get; set; }

        public virtual ICollection<Lizenz> Lizenz { get; set; }
        public virtual Administrator Administrator { get; set; }
        public virtual Ausbaustufe Ausbaustufe { get; set; }
    }
}
