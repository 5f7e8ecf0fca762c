/*
 * Bundles a Zweitsprache value with a list of SchuelerSimDriveModul entries.
 */
namespace ClientDataAcess
{
    using System.Collections.Generic;
    
    public class SchuelerResponse
    {
        public string Zweitsprache { get; set; }
        public List <SchuelerSimDriveModul> SchuelerSimDriveModules { get; set; }
    }
}
