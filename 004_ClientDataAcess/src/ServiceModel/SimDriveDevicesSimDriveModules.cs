/*
 * Join entry pairing one SimDriveDevice with one SimDriveModule, holding both the ids and
 * references to the two entities.
 */
namespace ServiceModel
{
    public class SimDriveDevicesSimDriveModules
    {
        public int ID { get; set; }
        public int SimDriveDeviceID { get; set; }
        public int SimDriveModulID { get; set; }
    
        public virtual ClientDataAcess.SimDriveDevice SimDriveDevices { get; set; }
        public virtual ClientDataAcess.SimDriveModule SimDriveModules { get; set; }
    }
}
