using System;
using System.Threading.Tasks;
using PCLStorage;

namespace TelreRen.Mobile.Forms
{
    public class FileHelper
    {
        public FileHelper()
        {
        }

        /// <summary>
        /// Deletes a downloaded file (stored under its lower-cased name) from the folder named by its content type; a file that is
        /// already gone is skipped without error.
        /// </summary>
        public async static Task CleanUpFile(Datei datei)
        {
            var rootFolder = FileSystem.Current.LocalStorage;
            // The folder is checked for existence before GetFolderAsync is called, as in
            // CleanUpFolder.
            if ((await rootFolder.CheckExistsAsync(datei.ContentTyp)) != ExistenceCheckResult.FolderExists)
                return;
            var folder = await rootFolder.GetFolderAsync(datei.ContentTyp);
			if((await folder.CheckExistsAsync(datei.Name.ToLower())) == ExistenceCheckResult.FileExists)
            {
                var file = await folder.GetFileAsync(datei.Name.ToLower());
                await file.DeleteAsync();
            }
        }

        /// <summary>
        /// Deletes a whole folder under local storage, but only if it exists, so calling it twice
        /// is harmless.
        /// </summary>
        public async static Task CleanUpFolder(string folderName)
        {
            var rootFolder = FileSystem.Current.LocalStorage;
            if ((await rootFolder.CheckExistsAsync(folderName)) == ExistenceCheckResult.FolderExists)
            {
                var folder = await rootFolder.GetFolderAsync(folderName);
                await folder.DeleteAsync();
            }
        }
    }
}
