/*
 * Callback contract for a float progress value and for completion of media-file and file-list
 * downloads.
 */
using System;
using System.ComponentModel;

namespace BribeVo
{
    public interface Progress
    {
        void setProgress(float p);
        void DownloadMediaFileCompleted(BribeVo.Datei file, AsyncCompletedEventArgs e);
        void DownloadFilelistCompleted(string pathToFilelist, AsyncCompletedEventArgs e);
    }
}
