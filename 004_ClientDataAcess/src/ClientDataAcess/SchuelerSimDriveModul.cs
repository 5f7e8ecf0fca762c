/*
 * Links a Schueler id to a module id and the SimDriveModule reference, with the flags gefahren,
 * gesperrt and inBearbeitung and a Wiederholung counter.
 */
namespace ClientDataAcess
{
    public class SchuelerSimDriveModul
    {
        public int ID { get; set; }
        public int SchuelerID { get; set; }
        public int ModulID { get; set; }
        public bool gefahren { get; set; }
        public bool gesperrt { get; set; }
        public bool inBearbeitung { get; set; }
        public int Wiederholung { get; set; }
    
        public virtual SimDriveModule SimDriveModul { get; set; }
    }
}
