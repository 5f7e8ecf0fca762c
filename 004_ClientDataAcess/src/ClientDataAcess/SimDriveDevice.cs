/*
 * Describes a SimDrive device tied to a Fahrschule, reachable both directly through
 * SimDriveModules and through the ServiceModel join entries that pair devices with modules.
 */
namespace ClientDataAcess
{
    using System;
    using System.Collections.Generic;
    
    public class SimDriveDevice
    {
        /// <summary>
        /// Only the join collection is created here; SimDriveModules starts null.
        /// </summary>
        public SimDriveDevice()
        {
            this.SimDriveDevicesSimDriveModules = new HashSet<ServiceModel.SimDriveDevicesSimDriveModules>();
        }
    
        public int ID { get; set; }
        public string Name { get; set; }
        public string Guid { get; set; }
        public int Fahrschule_ID { get; set; }
    
        public virtual ICollection<SimDriveModule> SimDriveModules { get; set; }
        public virtual Fahrschule Fahrschulen { get; set; }
        public virtual ICollection<ServiceModel.SimDriveDevicesSimDriveModules> SimDriveDevicesSimDriveModules { get; set; }
    }
}
