/*
 * Adapts download callbacks for an Android activity. Progress updates and media-file completions
 * are ignored. When a file list finishes and exists on disk, the wrapped DownloadHelper parses it
 * and the package list is read again, both on the activity's UI thread.
 */
using System;
using System.ComponentModel;
using Android.OS;
using Android.Content;
using System.Security.Policy;
using System.Xml.Serialization;
using System.IO;
using System.Collections.Generic;
using Android.App;
using BribeVo;
using TelreRen.Mobile;

namespace TelreRen
{
	internal class AndroidDownloadHelper : Progress
	{
		private DownloadHelper downloadHelper = null;
		Activity activity = null;
		public AndroidDownloadHelper (DownloadHelper downloadHelper, Activity activity)
		{
			this.downloadHelper = downloadHelper;
			this.activity = activity;
		}

		public void setProgress(float p)
		{ // DOESNOTHING
		}


        public void DownloadMediaFileCompleted(Datei file, AsyncCompletedEventArgs args)
        {

        }

		public void DownloadFilelistCompleted (String pathToFilelist, AsyncCompletedEventArgs args)
		{
			// A missing file, such as one from a failed download, is skipped without notice; args
			// is not inspected.
			if (System.IO.File.Exists (pathToFilelist)) {
				activity.RunOnUiThread (() => {
					downloadHelper.ParseFileList (pathToFilelist);
					UpdateTableSource ();
				});
			}
		}

		void UpdateTableSource ()
		{
			List<BribeVo.Package> packages = DBController.GetDateiliste ();
		}
	}

}
