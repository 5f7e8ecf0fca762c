// Stand-in helper: the data folder that the plug-in stand-ins keep their files in (env FORMS_DATA_DIR).
using System;
using System.IO;

namespace Xamarin.Forms.Stubs
{
    public static class DataFolder
    {
        static string path;
        public static string Path
        {
            get => path ??= Environment.GetEnvironmentVariable("FORMS_DATA_DIR") ?? System.IO.Path.Combine(System.IO.Path.GetTempPath(), "telreren-forms");
            set => path = value;
        }
        public static string Ensure() { Directory.CreateDirectory(Path); return Path; }
    }
}
