/*
 * Holds one Vorbesitz record: a Klasse string and a non-nullable Datum.
 */
using System;

namespace ClientDataAcess
{
    public class Vorbesitz
    {
        public int Id { get; set; }
        public string Klasse { get; set; }
        public DateTime Datum { get; set; }
    }
}
