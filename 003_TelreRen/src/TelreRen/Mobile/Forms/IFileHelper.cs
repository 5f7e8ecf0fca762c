namespace TelreRen.Mobile.Forms
{
    public interface IFileHelper
    {
        /// <summary>
        /// Sets the property to the given file to prevent iCloud from synchronizing.
        /// Only used on iOS
        /// </summary>
        void SetSkipBackupAttribute(string path, bool skipBackup);
        /// <summary>
        /// Reads back the flag that SetSkipBackupAttribute sets for the same path.
        /// </summary>
        bool GetSkipBackupAttribute(string path);
    }
}
