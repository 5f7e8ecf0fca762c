/*
 * Plain holder for a student's long ID, Name, Vorname and a nullable VersionId. It has no
 * DataContract attribute, so when nested in a data contract the serializer writes all of its
 * public read/write properties.
 */
namespace ServiceModel.Hilfsklassen
{
    public class SynSchueler
    {
        #region Felder
        private long _ID;
        private string _Name;
        private int? _VersionId;
        private string _Vorname;
        #endregion
        #region Properties
        public long ID
        { get { return this._ID; } set { this._ID = value; } }
        public string Name
        { get { return this._Name; } set { this._Name = value; } }
        public int? VersionId
        { get { return this._VersionId; } set { this._VersionId = value; } }
        public string Vorname
        { get { return this._Vorname; } set { this._Vorname = value; } }
        #endregion
    }
}
