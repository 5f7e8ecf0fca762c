/*
 * Stores a Kennung string and a request date, optionally tied to a Mitarbeiter through the
 * nullable MitarbeiterID.
 */
namespace ClientDataAcess
{
    using System;
    
    public class PasswortZuruecksetzen
    {
        public int ID { get; set; }
        public string Kennung { get; set; }
        public System.DateTime Anforderungsdatum { get; set; }
        public Nullable<int> MitarbeiterID { get; set; }

        public virtual Mitarbeiter Mitarbeiter { get; set; }
    }
}
