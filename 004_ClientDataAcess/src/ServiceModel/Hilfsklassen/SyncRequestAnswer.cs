/*
 * Unattributed holder for a sync answer: Status, Nachricht, a student, exam and question-status
 * lists, and Einstellungen. Unlike SynAntwort, its constructor creates no lists. Pruefungen and
 * FrageStatus stay null until assigned, and callers must set them before adding entries.
 */
using System.Collections.Generic;

namespace ServiceModel.Hilfsklassen
{
    public class SyncRequestAnswer
    {
        #region Felder
        private string _Status;
        private string _Nachricht;
        private SynSchueler _Schueler;
        private List<BasisPruefung> _Pruefungen;
        private List<BasisFrageStatus> _FrageStatus;
        private Einstellungen _Einstellungen;
        #endregion

        #region Properties
        public string Status
        { get { return this._Status; } set { this._Status = value; } }

        public string Nachricht
        {get { return this._Nachricht; } set { this._Nachricht = value; }}

        public SynSchueler SynSchueler
        { get { return this._Schueler; } set { this._Schueler = value; } }

        public List<BasisPruefung> Pruefungen
        { get { return this._Pruefungen; } set { this._Pruefungen = value; } }
      
        public List<BasisFrageStatus> FrageStatus
        { get { return this._FrageStatus; } set { this._FrageStatus = value; } }

        public Einstellungen Einstellungen
        { get { return this._Einstellungen; } set { this._Einstellungen = value; } }
        #endregion
        #region Konstruktoren
        /// <summary>
        /// Leaves every member at null, including both lists.
        /// </summary>
        public SyncRequestAnswer() 
        {
            
        }
        #endregion
    }
}
