/*
 * Holds a version number, its ID, and the date range it applies to.
 */
using System;

namespace TelreRen.Mobile.Forms
{
    public class Version
    {
        public int ID { get; set; }

        public int VersionsNr { get; set; }

        public DateTime gueltigAb { get; set; }

        public DateTime gueltigBis { get; set; }

    }
}
