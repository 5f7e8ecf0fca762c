/*
 * Collects extra data for error reports. SendException adds the free internal storage, in whole
 * megabytes, to the caller's dictionary. SetupReporting reads the stored Schueler record and
 * checks its ID.
 */
using System;
using System.Collections.Generic;
using Android.OS;

namespace BribeVo
{
    public class BugReportingHelper
    {
        public BugReportingHelper()
        {

        }

        public static void SetupReporting()
        {
            Schueler s = DBController.GetSchueler();
            if(s.ID != 0)
            {
                                
            }
        }

        public static void SendException(Exception ex, Dictionary<string,string> extraData)
        {
            Java.IO.File path = Android.OS.Environment.DataDirectory;
            StatFs stat = new StatFs (path.Path);
            long blockSize = stat.BlockSize;
            long availableBlocks = stat.AvailableBlocks;
            // Free bytes are block size times available blocks. For example, 4096 × 262144 =
            // 1073741824, which the next line turns into 1024 MB by integer division, dropping any
            // remainder.
            long avStorage = blockSize * availableBlocks;
            long MBAvailable = avStorage / 1048576;

            extraData.Add ("InternalStorageAvailable", MBAvailable.ToString () + "MB");

        }
    }
}
