/*
 * Prepares app state for UI tests. SetupUITest clears Settings.NewFilesAvailable and then blocks
 * until two steps finish: the sample image is copied from embedded resources into the local Bilder
 * folder, and then the current Schueler's last sync date is set and saved. The steps run inside
 * Task.Run, so the Wait does not depend on the caller's synchronization context to resume them.
 */
using System;
using System.Threading.Tasks;
using System.Reflection;
using PCLStorage;
using Plugin.EmbeddedResource;
using Xamarin.Forms;

namespace TelreRen.Mobile.Forms.Helpers
{
    public class UITestHelper
    {
        /// <summary>
        /// The resource path is built from this name under Images/UITestExamples/, so it must match
        /// an embedded file of the assembly.
        /// </summary>
        public static string UITestImageFileName = "AB_1_1_02_036.jpg";
        public static void SetupUITest()
        {
            Settings.NewFilesAvailable = false;
            var task = Task.Run(async () =>
            {
                // Both calls return tasks that are awaited, so Wait returns only after they
                // finish.
                await CopyExampleFiles();
                await SetLastSyncDate();
            });
            task.Wait();
        }

        public static async Task CopyExampleFiles()
        {
            var folder = await FileSystem.Current.LocalStorage.CreateFolderAsync("Bilder", CreationCollisionOption.OpenIfExists);

            // mark folder to be skipped from iCloud backup
            if (Xamarin.Forms.Device.RuntimePlatform == "iOS")
            {
                DependencyService.Get<IFileHelper>().SetSkipBackupAttribute(folder.Path, true);
            }

            // ResourceWriter reads resources embedded in this assembly; ReplaceExisting overwrites
            // a copy left by an earlier run.
            var writer = new ResourceWriter(typeof(UITestHelper).GetTypeInfo().Assembly);

            await writer.WriteFile("Images/UITestExamples/" + UITestImageFileName, folder.Path, CreationCollisionOption.ReplaceExisting);
        }
         
        public static async Task SetLastSyncDate()
        { 
            // DateTime.Now is local time, and the record is persisted through DBController so
            // later reads see it.
            Schueler.Instance.LastSyncedDate = DateTime.Now;
            await DBController.UpdateSchueler(Schueler.Instance);
        }
    }
}
