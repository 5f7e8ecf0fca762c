/*
 * Holds a Version with a number and optional validity bounds; equality and hashing use VersionsNr
 * only.
 */
using System;

namespace ClientDataAcess
{
    public class Version
    {
        public int Id { get; set; }
        public int VersionsNr { get; set; }
        public DateTime? GueltigAb { get; set; }
        public DateTime? GueltigBis { get; set; }
        public override bool Equals(object obj)
        {

            Version x = obj as Version;

            if (x == null) return false;

            // Id and the dates are ignored, so different rows with equal VersionsNr are equal.
            return x.VersionsNr == this.VersionsNr;
        }

        public override int GetHashCode()
        {
            return this.VersionsNr.GetHashCode();
        }
    }
}
