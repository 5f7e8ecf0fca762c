/*
 * Aggregate answer of a sync exchange, carrying answers, exams, settings, a student and status
 * text. The constructor creates empty Antworten and Pruefungsimulationen lists so callers can add
 * to them without null checks. Every other reference, such as Einstellungen, Settings or
 * SynSchueler, starts null. BasisAntworten and BasisPruefungen are strings kept alongside those
 * lists.
 */
using System;
using System.Collections.Generic;

namespace ServiceModel.Hilfsklassen
{
    public class SynAntwort
    {
        public List<BasisAntwort> Antworten { get; set; }
        public string BasisAntworten { get; set; }
        public string BasisPruefungen { get; set; }
        public string CheckSumme { get; set; }
        public Einstellungen Einstellungen { get; set; }
        public FahrschulModus FahrschulModus { get; set; }
        public string Nachricht { get; set; }
        public List<BasisPruefung> Pruefungsimulationen { get; set; }
        public List<EmitSchuelerEigenschaft> Settings { get; set; }
        public string Status { get; set; }
        public DateTime? Zuruecksetzen { get; set; }
        public SynSchueler SynSchueler { get; set; }
        public SynAntwort() {
            Antworten = new List<BasisAntwort>();
            Pruefungsimulationen = new List<BasisPruefung>();
        }
    }
}
