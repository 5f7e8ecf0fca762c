/*
 * SQLite row storing one date per video number, keyed by that number.
 */
using System;
using SQLite;

namespace TelreRen.Mobile.Forms
{
    public class ETeacherVideoTeilnahme
    {
        [PrimaryKey]
        public int Nummer { get; set; }
        public DateTime Datum { get; set; }
    }
}
