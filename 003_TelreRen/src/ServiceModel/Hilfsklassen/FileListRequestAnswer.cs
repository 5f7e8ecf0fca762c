/*
 * Response shape pairing a status string with a list of Datei entries.
 */
using TelreRen.Mobile.Forms;
using System.Collections.Generic;

namespace ServiceModel.Hilfsklassen
{
    public class FileListRequestAnswer
    {
        public string Status { get; set; }
        public List<Datei> Files {get;set;}

    }
}
