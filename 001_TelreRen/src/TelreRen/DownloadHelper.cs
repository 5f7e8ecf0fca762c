using System;
using System.ComponentModel;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;
using BribeVo;
using ICSharpCode.SharpZipLib.Zip;

namespace TelreRen.Mobile
{
	/// <summary>
	/// Loads the media file list and the media archives over HTTP on a worker thread, reports
	/// progress and completion to a Progress, and unpacks the archives.
	/// </summary>
	public class DownloadHelper
	{
		static string ServerUrl => Environment.GetEnvironmentVariable("TELREREN_DOWNLOAD_URL") ?? "https://cdn.contentserver.example/Download/";
		static readonly HttpClient client = new HttpClient();
		readonly string filelistName;

		public DownloadHelper(string filelistName)
		{
			this.filelistName = filelistName;
		}

		/// <summary>Loads the file list into dir; the listener gets its path.</summary>
		public void DownloadFileList(string dir, Progress progress)
		{
			string path = Path.Combine(dir, filelistName);
			Task.Run(() => {
				Exception error = Load(filelistName, path, progress);
				progress.DownloadFilelistCompleted(path, new AsyncCompletedEventArgs(error, false, null));
			});
		}

		/// <summary>Reads the file list and stores its packages in the Datei table.</summary>
		public void ParseFileList(string path)
		{
			Filelist fl = XMLHelper.ParseXmlFromFile<Filelist>(path);
			if (fl == null)
				throw new InvalidDataException("file list " + path);
			DBController.InsertDateien(fl);
		}

		/// <summary>Loads the archive name into dir; the listener gets the Datei.</summary>
		public void DownloadMediaFile(string name, string dir, Progress progress, Datei file)
		{
			string path = Path.Combine(dir, name);
			Task.Run(() => {
				Exception error = Load(name, path, progress);
				progress.DownloadMediaFileCompleted(file, new AsyncCompletedEventArgs(error, false, file));
			});
		}

		Exception Load(string name, string path, Progress progress)
		{
			try {
				using (var response = client.GetAsync(ServerUrl + name, HttpCompletionOption.ResponseHeadersRead).Result) {
					response.EnsureSuccessStatusCode();
					long total = response.Content.Headers.ContentLength ?? -1;
					using (var input = response.Content.ReadAsStreamAsync().Result)
					using (var output = File.Create(path)) {
						var buffer = new byte[81920];
						long done = 0;
						int n;
						while ((n = input.Read(buffer, 0, buffer.Length)) > 0) {
							output.Write(buffer, 0, n);
							done += n;
							if (total > 0)
								progress.setProgress((float)done / total);
						}
					}
				}
				return null;
			} catch (Exception e) {
				return e;
			}
		}

		/// <summary>Unpacks zip into dir; a broken archive is thrown as SyncronisationException.</summary>
		public void UnZip(string zip, string dir, Progress progress)
		{
			try {
				Directory.CreateDirectory(dir);
				using (var zf = new ZipFile(zip)) {
					long count = zf.Count, done = 0;
					foreach (ZipEntry entry in zf) {
						string target = Path.GetFullPath(Path.Combine(dir, entry.Name));
						if (!target.StartsWith(Path.GetFullPath(dir)))
							continue;
						if (entry.IsDirectory) {
							Directory.CreateDirectory(target);
						} else {
							Directory.CreateDirectory(Path.GetDirectoryName(target));
							using (var input = zf.GetInputStream(entry))
							using (var output = File.Create(target))
								input.CopyTo(output);
						}
						progress.setProgress((float)++done / count);
					}
				}
			} catch (Exception e) when (!(e is SyncronisationException)) {
				throw new SyncronisationException(new SyncResult { Status = "Fehler", Title = "Fehler beim Entpacken", Nachricht = e.Message });
			}
		}

		public void DeleteMediaArchiveFile(string path)
		{
			if (File.Exists(path))
				File.Delete(path);
		}
	}
}
