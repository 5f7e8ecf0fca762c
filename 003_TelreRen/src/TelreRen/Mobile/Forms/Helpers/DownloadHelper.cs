/*
 * Checks the server's file list against the local database, marks the files each selected class
 * needs, and then offers, sizes and runs their download. CheckForNewFiles records unknown files
 * with status "new", and CheckFiles moves the needed ones to "markedForDownload".
 * DownloadFilesTask sets a file to "downloaded" once it is written, and skips records already
 * "downloaded" or "unzipped". The result is kept in the persisted flag Settings.NewFilesAvailable,
 * which CheckForNewFiles, ShowDownloadHinweis and StartDownloadTask all write. StartDownloadTask
 * does not download anything itself: it sends a DownloadAndUnzip message over MessagingCenter,
 * updates a progress dialog from ProgressMessage events and waits for a finished or cancelled
 * message.
 */
using Acr.UserDialogs;
using TelreRen.Mobile.Forms.Resx;
using Newtonsoft.Json;
using PCLStorage;
using Plugin.Connectivity;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace TelreRen.Mobile.Forms.Helpers
{
    public class DownloadHelper
    {
        /// <summary>
        /// Read from the environment on every access, with the fixed fallback address used when the
        /// variable is unset. Callers append "Download/" and the lower-cased file name to it.
        /// </summary>
        static string ServerUrl => System.Environment.GetEnvironmentVariable("TELREREN_FORMS_CDN_URL") ?? "https://cdn.contentserver.example/";


        /// <summary>
        /// Fetches the server file list, records the files the database lacks, marks the needed
        /// ones for each selected class and sets Settings.NewFilesAvailable from what is left to
        /// download or unzip. A status other than "OK" hides the loading indicator and throws
        /// SyncronisationException carrying the result. On success with pending work, it goes on to
        /// ShowDownloadHinweis.
        /// </summary>
        public async Task CheckForNewFiles()
        {
            SyncResult sr = new SyncResult() { Status = "OK" };
            UserDialogs.Instance.ShowLoading(AppResources.CheckForNewFiles);
            sr = await Sync.GetFileList();
            {

                if (sr.Status.Equals("OK"))
                {
                    // This call must come before the loop, because the existence checks below run
                    // against the database as this call leaves it.
                    await DBController.RemoveFilesFromDB();
                    foreach (Datei f in sr.Files)
                    {
                        if (await DBController.FileExistsInDB(f) == false)
                        {
                            //mark file as new
                            f.Status = "new";
                            // Only files unknown to the database are touched here; stored entries
                            // keep their status and Grundstoff value.
                            f.Grundstoff = f.IstGrundstoff;
                            await DBController.InsertOrUpdateDatei(f);
                        }
                    }

                    // There are three passes: pictures with Grundstoff true and false, and videos
                    // only with Grundstoff true, so non-Grundstoff videos are never marked here.
                    await CheckFiles("Bilder", true);
                    await CheckFiles("Bilder", false);
                    await CheckFiles("Videos", true);


                    List<Datei> fd = await DBController.GetFilesToDownload();
                    List<Datei> fu = await DBController.GetFilesToUnzip();

                    // Either kind of pending work counts; for example, 0 files to download but 2
                    // to unzip still sets the flag true.
                    if (fd.Count > 0 || fu.Count > 0)
                    {
                        Settings.NewFilesAvailable = true;

                    }
                    else
                    {
                        Settings.NewFilesAvailable = false;

                    }
                }
                else
                {
                    UserDialogs.Instance.HideLoading();
                    throw new SyncronisationException(sr);
                }

                UserDialogs.Instance.HideLoading();
                // Reads the flag just written, so the prompt appears only when pending files were
                // found.
                if (Settings.NewFilesAvailable)
                {
                    await ShowDownloadHinweis();
                }
            }
        }

        /// <summary>
        /// For each selected class, gathers the files to fetch for one content type and Grundstoff
        /// value. These are the updates above the highest downloaded major version, if one exists,
        /// plus the highest major versions still missing and their updates. Entries with status
        /// "new" become "markedForDownload"; others keep their status but are saved as well.
        /// </summary>
        private async Task CheckFiles(string contenttyp, bool grundstoff)
        {
            List<Klasse> klassen = await DBController.GetSelectedClasses();
            List<Datei> filesToDownload = new List<Datei>();
            foreach (Klasse gk in klassen)
            {
                if (gk.IsSelected == 1)
                {
                    string version = string.Empty;

                    Datei dateiV1 = await DBController.GetHighestDownloadedMajor(gk.Name, contenttyp, grundstoff);

                    // Without a downloaded major version, this update step is skipped and only the
                    // missing-major branch below can add files.
                    if (dateiV1 != null)
                    {
                        version = dateiV1.Version;

                        List<Datei> updatesToDownload = await DBController.GetUpdates(gk.Name, contenttyp, version, grundstoff);
                        filesToDownload.AddRange(updatesToDownload);
                    }

                    string maxMajorVerionToDownload = await DBController.GetHighestMajorVersionToDownload(gk.Name, contenttyp, grundstoff);
                    List<Datei> filesV1Missing = await DBController.GetHighestMajorsToDownload(gk.Name, contenttyp, grundstoff, maxMajorVerionToDownload);
                    // The updates for maxMajorVerionToDownload are queried only when the
                    // missing-major list is not null.
                    if (filesV1Missing != null)
                    {
                        filesToDownload.AddRange(filesV1Missing);
                        List<Datei> updatesV1 = await DBController.GetUpdates(gk.Name, contenttyp, maxMajorVerionToDownload, grundstoff);
                        filesToDownload.AddRange(updatesV1);

                    }
                    // filesToDownload is declared outside the class loop, so this pass and the
                    // save below cover the files of every class handled so far, not only the
                    // current one.
                    foreach (Datei df in filesToDownload)
                    {
                        if (df.Status.Equals("new"))
                        {
                            df.Status = "markedForDownload";
                        }

                    }
                    await DBController.InsertOrUpdateDateien(filesToDownload);
                }
            }
        }

        /// <summary>
        /// Asks the user whether to download the pending files, showing their total size. It first
        /// requires a connection, then sums the sizes with HEAD requests and waits while the app is
        /// flagged as sleeping. On yes it runs StartDownloadTask; on no it leaves NewFilesAvailable
        /// true. Exceptions thrown inside the try end in an alert and a normal return.
        /// </summary>
        public async Task ShowDownloadHinweis()
        {
            long size = 0;
            try
            {
                if (!CrossConnectivity.Current.IsConnected)
                {
                    // Title and Nachricht hold localization keys, which the
                    // SyncronisationException catch below passes through L10n.Localize.
                    SyncResult sr = new SyncResult
                    {
                        Status = "Fehler",
                        Title = "noInternet1",
                        Nachricht = "noInternet2"
                    };
                    throw new SyncronisationException(sr);
                }
                UserDialogs.Instance.ShowLoading("Überprüfe Dateien...");
                size = await CheckFileSizes();
                UserDialogs.Instance.HideLoading();

                // Polls the persisted isSleeping flag every 100 ms, so the dialog is not raised
                // while the flag is set; the method does not continue until it is cleared.
                while (Settings.Instance.isSleeping)
                {
                    await Task.Delay(100);
                }
                // Integer division truncates to whole MiB: 5,500,000 bytes gives 5,371 KiB and
                // then 5. Anything under 1 MiB, including 0, is shown as 1.
                long mbSize = size / 1024 / 1024;

                if (await UserDialogs.Instance.ConfirmAsync(new ConfirmConfig()
                {
                    Title = AppResources.NewFiles1,
                    Message = string.Format(AppResources.NewFiles2, mbSize < 1 ? 1 : mbSize),
                    OkText = AppResources.Yes,
                    CancelText = AppResources.No
                }))
                {
                    await StartDownloadTask();
                }
                else
                {
                    // Declining leaves the pending files flagged as available.
                    Settings.NewFilesAvailable = true;
                }
            }
            catch (SyncronisationException sex)
            {
                UserDialogs.Instance.Alert(L10n.Localize(sex.syncResult.Nachricht), L10n.Localize(sex.syncResult.Title));
                return;
            }
            catch 
            {
                UserDialogs.Instance.HideLoading();
                UserDialogs.Instance.Alert(L10n.Localize("tryLater"), L10n.Localize("FehlerDatenverbindung"));
                return;
            }

        }
        #region Download

        /// <summary>
        /// Runs a download-and-unzip pass over MessagingCenter and mirrors its progress in a
        /// deterministic progress dialog. It subscribes to the progress, cancel and finish messages
        /// before sending DownloadAndUnzip, so an early reply is not missed. It then polls each
        /// second until a finished or cancelled message sets downloadFinished. Cancelled leaves
        /// NewFilesAvailable true and finished sets it false; all four subscriptions are removed
        /// before the dialog is disposed.
        /// </summary>
        public async Task StartDownloadTask()
        {
            bool messageSent = false;
            using (var dlg = UserDialogs.Instance.Progress(new ProgressDialogConfig
            {
                Title = AppResources.Downloading,
                IsDeterministic = true,
                OnCancel = () =>
                {
                    // messageSent keeps repeated cancel taps from sending the cancel messages
                    // twice. The progress subscriptions are dropped first, so no further updates
                    // reach the dialog. The waiting loop still runs until DownloadCancelled or
                    // DownloadAndUnzipFinished arrives.
                    if (messageSent == false)
                    {
                        MessagingCenter.Unsubscribe<ProgressMessage>(this, "DownloadFiles");
                        MessagingCenter.Unsubscribe<ProgressMessage>(this, "UnzipFiles");
                        MessagingCenter.Send<CancelDownloadMessage>(new CancelDownloadMessage(), "CancelDownload");
                        MessagingCenter.Send<CancelDownloadMessage>(new CancelDownloadMessage(), "CancelDownloadAndUnzip");
                        messageSent = true;
                    }
                }
            }))
            {
                MessagingCenter.Subscribe<ProgressMessage>(this, "DownloadFiles", (arg) =>
                {
                    dlg.Title = string.Format(AppResources.DownloadingFiles, arg.Current, arg.Max);
                    dlg.PercentComplete = arg.Percentage;
                });
                MessagingCenter.Subscribe<ProgressMessage>(this, "UnzipFiles", (arg) =>
                {
                    dlg.Title = string.Format(AppResources.UnzippingFiles, arg.Current, arg.Max);
                    dlg.PercentComplete = arg.Percentage;
                });
                bool downloadFinished = false;

                MessagingCenter.Subscribe<CancelledMessage>(this, "DownloadCancelled", (CancelledMessage message) =>
                    {
                        Settings.NewFilesAvailable = true;
                        downloadFinished = true;
                    });
                MessagingCenter.Subscribe<DownloadFinishedMessage>(this, "DownloadAndUnzipFinished", (DownloadFinishedMessage message) =>
                    {
                        Settings.NewFilesAvailable = false;
                        downloadFinished = true;
                    });

                MessagingCenter.Send<DownloadAndUnzipMessage>(new DownloadAndUnzipMessage(), "DownloadAndUnzip");

                // There is no timeout: if neither DownloadCancelled nor DownloadAndUnzipFinished
                // arrives, this loop keeps waiting.
                while (!downloadFinished)
                {
                    await Task.Delay(1000);
                }
                MessagingCenter.Unsubscribe<ProgressMessage>(this, "DownloadFiles");
                MessagingCenter.Unsubscribe<ProgressMessage>(this, "UnzipFiles");
                MessagingCenter.Unsubscribe<CancelledMessage>(this, "DownloadCancelled");
                MessagingCenter.Unsubscribe<DownloadFinishedMessage>(this, "DownloadAndUnzipFinished");
            }
        }

        /// <summary>
        /// Downloads every file the database lists for download into a local folder named after its
        /// ContentTyp, numbering the files from 1 for progress. Each file is stored as "downloaded"
        /// once written. Non-iOS platforms stream the body over HttpClient; iOS hands each file to
        /// a Download message handler and waits for DownloadFinishedMessage. Cancellation, HTTP
        /// errors and storage errors propagate out of the returned task and stop the remaining
        /// files, while files finished earlier keep their "downloaded" status.
        /// </summary>
        public async Task DownloadFilesTask(CancellationToken token)
        {
            await Task.Run(async () =>
            {
                int numFile = 0;

                List<Datei> filesToDownload = await DBController.GetFilesToDownload();
                foreach (Datei file in filesToDownload)
                {
                    Datei fileToDownload = file;
                    int num = ++numFile;

                    // A stored record, when present, replaces the list entry, so its current
                    // status decides whether the file is skipped below.
                    var existingFile = await DBController.GetExistingFile(fileToDownload);
                    if (existingFile != null)
                    {
                        fileToDownload = existingFile;
                    }
                    if (fileToDownload.Status != "downloaded" && fileToDownload.Status != "unzipped")
                    {
                        // OpenIfExists lets all files of one content type share the same folder
                        // across iterations.
                        var folder = await FileSystem.Current.LocalStorage.CreateFolderAsync(fileToDownload.ContentTyp, CreationCollisionOption.OpenIfExists);
                        //Ordner unter iOS vom Backup ausnehmen
                        if (Device.RuntimePlatform == Device.iOS)
                        {
                            DependencyService.Get<IFileHelper>().SetSkipBackupAttribute(folder.Path, true);
                        }

                        if (Device.RuntimePlatform != Device.iOS)
                        {
                            ProgressMessage message = new ProgressMessage();
                            message.Max = filesToDownload.Count;
                            message.Current = num;
                            var httpClientHandler = DependencyService.Get<IHttpClientHandlerFactory>().GetHttpClientHandler();
                            using (var client = new HttpClient(httpClientHandler))
                            {
                                client.BaseAddress = new Uri(ServerUrl);
                                // ResponseHeadersRead returns as soon as the headers arrive, so
                                // the body is streamed in chunks below instead of buffered whole.
                                // Because the path starts with a slash, it is resolved from the
                                // root of ServerUrl's host.
                                HttpResponseMessage response = await client.GetAsync("/Download/" + fileToDownload.Name.ToLower(), HttpCompletionOption.ResponseHeadersRead, token);

                                //Check if StatusCode is OK (200)
                                if (!response.IsSuccessStatusCode)
                                {
                                    throw new Exception(string.Format("The request returned with HTTP Status code {0}", response.StatusCode));
                                }

                                // A value of -1 marks an unknown Content-Length.
                                long total = response.Content.Headers.ContentLength.HasValue ? response.Content.Headers.ContentLength.Value : -1L;

                                // ReplaceExisting overwrites any file of the same name, including
                                // one left partly written.
                                PCLStorage.IFile pFile = await folder.CreateFileAsync(fileToDownload.Name.ToLower(), CreationCollisionOption.ReplaceExisting);
                                using (var stream = await response.Content.ReadAsStreamAsync())
                                using (var filestream = await pFile.OpenAsync(FileAccess.ReadAndWrite))
                                {
                                    long totalRead = 0L;
                                    byte[] buffer = new byte[1024 * 4];
                                    bool isMoreToRead = true;


                                    do
                                    {
                                        // Checked before each 4 KB read, so cancellation stops the
                                        // loop within one chunk.
                                        token.ThrowIfCancellationRequested();

                                        var read = await stream.ReadAsync(buffer, 0, buffer.Length, token);

                                        if (read == 0)
                                        {
                                            isMoreToRead = false;
                                            await filestream.FlushAsync();
                                        }
                                        else
                                        {
                                            // Copies only the bytes actually read into an array of
                                            // exact length, so nothing beyond them is written.
                                            byte[] data = new byte[read];

                                            System.Linq.Enumerable.ToList(buffer).CopyTo(0, data, 0, read);
                                            // data is read into buffer, after each read, write to file
                                            await filestream.WriteAsync(data, 0, data.Length);
                                            await filestream.FlushAsync();

                                            // The percentage is computed before and after adding
                                            // the chunk, and a message is sent only when the
                                            // whole-number value rises. With total 100,000 and
                                            // totalRead 3,900, a 100-byte read moves it from 3 to
                                            // 4 and sends; another 100 bytes stays at 4 and sends
                                            // nothing.
                                            int per1 = (int)((totalRead * 1.0) / (total * 1.0) * 100.0);
                                            totalRead += read;
                                            message.Percentage = (int)((totalRead * 1.0) / (total * 1.0) * 100.0);
                                            if (message.Percentage > per1)
                                            {
                                                // Sent on the main thread for the UI. The same
                                                // ProgressMessage instance is reused, so a queued
                                                // send carries whatever Percentage holds when it
                                                // runs.
                                                Xamarin.Forms.Device.BeginInvokeOnMainThread(() =>
                                                {
                                                    MessagingCenter.Send<ProgressMessage>(message, "DownloadFiles");
                                                });
                                            }
                                        }
                                    } while (isMoreToRead);
                                }
                            }
                        }
                        else
                        {
                            // Carries what the other branch uses itself: the server address with
                            // the download path, the lower-cased file name, the target folder
                            // path, the content type and the file numbering.
                            DownloadMessage message = new DownloadMessage();
                            message.ServerUrl = ServerUrl + "/Download/";
                            message.FileName = fileToDownload.Name.ToLower();
                            message.TargetPath = folder.Path;
                            message.ContentTyp = fileToDownload.ContentTyp;
                            message.CurrentFileNum = num;
                            message.MaxFileNum = filesToDownload.Count;

                            bool downloadFinished = false;
                            MessagingCenter.Subscribe<DownloadFinishedMessage>(this, "DownloadFinishedMessage", (DownloadFinishedMessage m) =>
                            {
                                downloadFinished = true;
                            });
                            MessagingCenter.Send<DownloadMessage>(message, "Download");

                            // Waits in 1-second steps for DownloadFinishedMessage; each step
                            // checks the token and throws OperationCanceledException once
                            // cancellation is requested.
                            while (!downloadFinished)
                            {
                                token.ThrowIfCancellationRequested();
                                await Task.Delay(1000);
                            }
                        }

                        // Reached only when the file was written without an exception. The status
                        // is persisted at once, so a later run skips this file.
                        fileToDownload.Status = "downloaded";
                        await DBController.InsertOrUpdateDatei(fileToDownload);
                    }

                }
            }, token);
        }

        /// <summary>
        /// Sums the server-reported sizes of all files to download, using one HEAD request each. A
        /// non-positive or unknown ContentLength adds 0, so sizes of 2,000,000, unknown and 500
        /// give 2,000,500. Request errors are not caught here and abort the sum.
        /// </summary>
        public async Task<long> CheckFileSizes()
        {
            List<Datei> filesToDownload = await DBController.GetFilesToDownload();
            long sumSizes = 0;

            foreach (Datei file in filesToDownload)
            {
                var request = WebRequest.Create(new Uri(ServerUrl + "Download/" + file.Name.ToLower()));
                request.Method = "HEAD";

                using (var response = await request.GetResponseAsync())
                {
                    var contentLength = response.ContentLength;

                    sumSizes += contentLength > 0 ? contentLength : 0;


                }
            }

            return sumSizes;
        }

        #endregion
    }
}
