/*
 * Holds a SQLite row for a sheet's status, whose Datum setter converts incoming times to local
 * time and whose DatumHasValue treats DateTime.MinValue and 1 Jan 2000 as no date.
 */
using System;
using SQLite;

namespace TelreRen.Mobile.Forms
{
    public class BogenStatus
    {
        DateTime datum;

        /// <summary>
        /// Assigned by the SQLite AutoIncrement key.
        /// </summary>
        [SQLite.PrimaryKey,AutoIncrement]
        public int? ID { get; set; }
        public int Bogen_ID { get; set; }
        public int? Status { get; set; }
        public int Version_ID { get; set; }
        public int Fahrerlaubnisklasse_ID { get; set; }
        public string Antworten { get; set; }
        public int Nummer { get; set; }
        public int AufServer { get; set; }

        public int Ersterwerb { get; set; }

        public DateTime Datum
        {
            get { return datum; }
            set
            {
                // Only a changed value is converted to local time; an unspecified one is taken as local.
                if (value != datum)
                {
                    // Utc values are shifted by the device offset through ToLocalTime, while Local
                    // values pass through unchanged.
                    datum = value.Kind == DateTimeKind.Unspecified ? DateTime.SpecifyKind(value, DateTimeKind.Local) : value.ToLocalTime();
                }
                else if (value == DateTime.MinValue)
                {
                    // Reached only when the value equals the stored one and is MinValue, such as
                    // setting MinValue on a new object whose field is still MinValue, which stores
                    // 1 Jan 2000 instead.
                    datum = new DateTime(2000, 1, 1);
                }
            }
        }

        public bool DatumHasValue
        {
            get
            {
                // Both sentinels count as empty, because the setter can store 1 Jan 2000 in place
                // of MinValue.
                if (Datum == DateTime.MinValue  || Datum == new DateTime(2000, 1, 1))
                {
                    return false;
                }
                return true;
            }
        }
    }
}
