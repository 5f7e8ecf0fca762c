/*
 * Holds one VerlaengerungsLizenz record: a Code with a Dauer, a creation time, and the ids and
 * references of its Administrator and Fahrschule.
 */
using System;

namespace ClientDataAcess
{
    public class VerlaengerungsLizenz
    {
        public int Id { get; set; }
        public string Code { get; set; }
        public int Dauer { get; set; }
        public DateTime ErstelltAm { get; set; }
        public int Nummer { get; set; }
        /// <summary>
        /// BenutztAm and SchuelerId are nullable, so a record may have neither set.
        /// </summary>
        public DateTime? BenutztAm { get; set; }
        public int AdministratorId { get; set; }
        public int? SchuelerId { get; set; }
        public int FahrschuleId { get; set; }

        public virtual Administrator Administratoren { get; set; }
        public virtual Fahrschule Fahrschulen { get; set; }
    }
}
