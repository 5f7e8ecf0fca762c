/*
 * Names one module and stores the id of its device.
 */
namespace ClientDataAcess
{
    public class SimDriveModule
    {
        public int ID { get; set; }
        public string ModulBezeichnung { get; set; }
        public int SimDriveDevice_ID { get; set; }
    }
}
