/*
 * Plain holder for a version's Text, VersionNr and VersionId, with no checks; both ints start at
 * 0.
 */
namespace ServiceModel.Hilfsklassen
{
    public class VersionKlasse
    {
        #region Felder
        private string _Text;
        private int _VersionNr;
        private int _VersionId;
        #endregion
        
        #region Properties
        public string Text
        { get { return this._Text; } set { this._Text = value; } }
        public int VersionNr
        { get { return this._VersionNr; } set { this._VersionNr = value; } }
        public int VersionId
        { get { return this._VersionId; } set { this._VersionId = value; } }
        #endregion
    }
}
