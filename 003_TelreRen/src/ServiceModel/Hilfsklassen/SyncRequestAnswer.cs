/*
 * Answer shape for a sync download, combining settings, per-question status, exams, sheet exams, a
 * list of integers and video records with status text. It declares no constructor, so every list
 * starts null until it is filled.
 */
using TelreRen.Mobile.Forms;
using System.Collections.Generic;

namespace ServiceModel.Hilfsklassen
{
    public class SyncRequestAnswer
    {    public Einstellungen Einstellungen { get; set; }
        public List<BasisFrageStatus> FrageStatus { get; set; }
        public string Nachricht { get; set; }
        public List<BasisPruefung> Pruefungen { get; set; }
        public string Status { get; set; }
        public SynSchueler SynSchueler { get; set; }
        public List<int> SchwersteFragen { get; set; }
        public List<BasisBogenPruefung> BogenPruefungen { get; set; }
        public List<ETeacherVideo> ETeacherVideos { get; set; }

    }
}
