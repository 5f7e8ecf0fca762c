/*
 * Extracts the zip archives listed by DBController.GetFilesToUnzip on a background task, each into
 * a local folder named after its ContentTyp. Each Datei is swapped for its stored record when one
 * exists. An archive not yet marked "unzipped" is counted, streamed entry by entry into the
 * folder, then marked "unzipped" and saved. FileHelper.CleanUpFile then runs for every unzipped
 * record. Progress goes out on the "UnzipFiles" MessagingCenter message from the main thread.
 */
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using System.Linq;
using ICSharpCode.SharpZipLib.Zip;
using PCLStorage;
using Xamarin.Forms;

namespace TelreRen.Mobile.Forms.Helpers
{
    public class UnzipHelper
    {
        /// <summary>
        /// Resolves both paths to full form and checks that the entry's target starts with the base
        /// plus a trailing separator. For example, with base /data/Bilder, the entry ../x.jpg
        /// resolves to /data/x.jpg and fails, while sub/a.jpg gives /data/Bilder/sub/a.jpg and
        /// passes. The added separator stops a sibling folder such as /data/Bilder2 from passing.
        /// </summary>
        private static bool IsInsideFolder(string basePath, string entryName)
        {
            string baseFull = System.IO.Path.GetFullPath(basePath).TrimEnd(System.IO.Path.DirectorySeparatorChar, System.IO.Path.AltDirectorySeparatorChar) + System.IO.Path.DirectorySeparatorChar;
            string targetFull = System.IO.Path.GetFullPath(System.IO.Path.Combine(baseFull, entryName));
            return targetFull.StartsWith(baseFull, StringComparison.Ordinal);
        }

        public async Task UnzipFilesTask(CancellationToken token)
        {
            await Task.Run(async () =>
            {
                int numFile = 0;
                var filesToUnzip = await DBController.GetFilesToUnzip();
                ProgressMessage progressMessage = new ProgressMessage();
                // Max is the number of archives, and Current below is the 1-based position of the
                // archive being handled.
                progressMessage.Max = filesToUnzip.Count();


                foreach (Datei datei in filesToUnzip)
                {
                    numFile++;
                    var fileToUnzip = datei;
                    // A stored record, if present, supplies the current Status, so an archive
                    // already unzipped is not extracted again.
                    var dbFileToUnzip = await DBController.GetExistingFile(fileToUnzip);
                    if(dbFileToUnzip != null)
                    {
                        fileToUnzip = dbFileToUnzip;
                    }
                    progressMessage.Current = numFile;
                    // Any exception for this archive, including the cancellation raised between
                    // entries, is caught by the empty catch below. The loop then moves on to the
                    // next archive, and the record stays unsaved if the failure came before the
                    // save.
                    try
                    {
                        if(fileToUnzip.Status != "unzipped")
                        {
                            IFolder folder = await FileSystem.Current.LocalStorage.CreateFolderAsync(fileToUnzip.ContentTyp, CreationCollisionOption.OpenIfExists);
                            // The archive is looked up under its lower-cased name in the folder;
                            // if it is missing, the exception is caught and this archive is
                            // skipped.
                            var file = await folder.GetFileAsync(fileToUnzip.Name.ToLower());
                            
                            // mark folder to be skipped from iCloud backup
                            if (Xamarin.Forms.Device.RuntimePlatform == "iOS")
                            {
                                DependencyService.Get<IFileHelper>().SetSkipBackupAttribute(folder.Path, true);
                            }
                            long totalFiles = 0;
                            // This first pass only reads the entry count, which is the denominator
                            // for percentages; the file is reopened below for streaming. The count
                            // includes every entry, directory entries among them.
                            using (var zipFile = new ZipFile(await file.OpenAsync(PCLStorage.FileAccess.Read)))
                            {
                                totalFiles = zipFile.Count;
                                zipFile.Close();
                            }
                            using (Stream zipFileStream = await file.OpenAsync(PCLStorage.FileAccess.Read))
                            {
                                long unzippedFiles = 0;
                                using (ZipInputStream zipInputStream = new ZipInputStream(zipFileStream))
                                {
                                    ZipEntry item;
                                    while ((item = zipInputStream.GetNextEntry()) != null)
                                    {
                                        // Checked once per entry, so cancellation takes effect
                                        // between entries and never in the middle of writing one.
                                        token.ThrowIfCancellationRequested();
                                        String directoryName = System.IO.Path.GetDirectoryName(item.Name);
                                        String targetFileName = System.IO.Path.GetFileName(item.Name);
                                        // Percentage before this entry; for example, 3 of 40
                                        // entries written gives (int)(0.075*100) = 7.
                                        int oldpercentage = (int) ((unzippedFiles*1.0/(totalFiles*1.0))*100);
                                        // Directory entries, whose file name part is empty, and
                                        // entries that would land outside the folder are skipped
                                        // without being counted.
                                        if (!targetFileName.Equals(String.Empty) && IsInsideFolder(folder.Path, item.Name))
                                        { 
                                            IFolder zipFolder = folder;
                                            if (directoryName.Length > 0)
                                            {
                                                // The entry's directory part becomes a subfolder,
                                                // opened or created; for example, sub/a.jpg is
                                                // written into the folder sub.
                                                zipFolder = await folder.CreateFolderAsync(directoryName, CreationCollisionOption.OpenIfExists);
                                            }
                                            IFile zipTargetFile = await zipFolder.CreateFileAsync(targetFileName, CreationCollisionOption.ReplaceExisting);

                                            // mark file to be skipped from iCloud backup
                                            if (Xamarin.Forms.Device.RuntimePlatform == "iOS")
                                            {
                                                DependencyService.Get<IFileHelper>().SetSkipBackupAttribute(zipTargetFile.Path, true);
                                            }
                                            int cursor;
                                            using (Stream filestream = await zipTargetFile.OpenAsync(PCLStorage.FileAccess.ReadAndWrite))
                                            {
                                                // Copies the current entry in 2048-byte chunks. Read
                                                // returns 0 at the end of this entry, not of the
                                                // whole archive, which ends the loop.
                                                cursor = 2048;
                                                byte[] data = new byte[2048];
                                                while (true)
                                                {
                                                    cursor = zipInputStream.Read(data, 0, data.Length);
                                                    if (cursor <= 0) break;
                                                    await filestream.WriteAsync(data, 0, cursor);
                                                }
                                                await filestream.FlushAsync();
                                            }
                                            unzippedFiles++;
                                        }
                                        // A message is sent only when the integer percentage
                                        // rises, for example from 7 to 10 after the fourth of 40
                                        // entries. The same ProgressMessage object is sent each
                                        // time, so the handler sees its fields as they are when
                                        // the main thread runs it.
                                        progressMessage.Percentage =(int) ((unzippedFiles*1.0/(totalFiles*1.0))*100);
                                        if (progressMessage.Percentage > oldpercentage)
                                        {
                                            Device.BeginInvokeOnMainThread(() =>
                                            {
                                                MessagingCenter.Send<ProgressMessage>(progressMessage, "UnzipFiles");
                                            });
                                        }
                                    }
                                }
                            }

                            // Marking and saving the record only after every entry is written
                            // means an interrupted archive stays unmarked and is extracted again
                            // on the next run.
                            fileToUnzip.Status = "unzipped";
                            await DBController.InsertOrUpdateDatei(fileToUnzip);

                        }
                        // This also runs for records that were already unzipped before this call,
                        // so their cleanup is repeated on each run.
                        if (fileToUnzip.Status == "unzipped")
                        {
                            await FileHelper.CleanUpFile(fileToUnzip);
                        }
                    }
                    catch (Exception)
                    {
                    }
                }
            }, token);
        }
    }
}
