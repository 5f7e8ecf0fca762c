/*
 * Plain message classes with public parameterless constructors. The first three carry no data, so
 * only their type tells them apart. The rest carry download paths, per-question details, progress
 * counts, or which exam result to show.
 */
using System.Collections.Generic;

namespace TelreRen.Mobile.Forms
{
    public class CancelDownloadMessage
    {
        public CancelDownloadMessage() { }
    }

    public class CancelledMessage
    {
        public CancelledMessage() { }
    }

    public class DownloadAndUnzipMessage
    {
        public DownloadAndUnzipMessage() { }
    }

    public class DownloadFinishedMessage
    {
        public string Url { get; set; }
        public string FilePath { get; set; }

        public DownloadFinishedMessage() { }
    }

    /// <summary>
    /// Describes one file of a batch; CurrentFileNum and MaxFileNum give its position within it.
    /// </summary>
    public class DownloadMessage
    {
        public string ServerUrl { get; set; }
        public string FileName { get; set; }
        public string TargetPath { get; set; }
        public int CurrentFileNum { get; set; }
        public int MaxFileNum { get; set; }
        public string ContentTyp { get; set; }

        public DownloadMessage() { }
    }

    /// <summary>
    /// Verweise starts null, since the constructor creates no list.
    /// </summary>
    public class FrageMessage
    {
        public int FrageNr { get; set; }
        public bool IstBeantwortet { get; set; }
        public bool IstMarkiert { get; set; }
        public FrageStatus FrageStatus { get; set; }
        public string Kommentar { get; set; }
        public List<Verweis> Verweise { get; set; }
        public string ImagePath { get; set; }
        public string VideoPath { get; set; }


        public FrageMessage() { }
    }


    /// <summary>
    /// Percentage is stored apart from Current and Max, and nothing here derives one from the
    /// others, so senders must keep them consistent.
    /// </summary>
    public class ProgressMessage
    {
        public string Message { get; set; }
        public int Percentage { get; set; }
        public int Current { get; set; }
        public int Max { get; set; }

        public ProgressMessage() { }
    }

    /// <summary>
    /// Unlike the other classes it declares no constructor; C# supplies an equivalent public
    /// parameterless one.
    /// </summary>
    public class ShowAuswertungMessage
    {
        public long PruefungId{ get; set; }
        public bool IstBogen { get; set; }
        public int KlasseId { get; set; }
        public int BogenNr  { get; set; }
        public int Ersterwerb { get; set; }

    }
}
