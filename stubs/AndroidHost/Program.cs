// Stand-in for the Android device: reads typed commands from standard input and prints the screen after each.
using System;

namespace AndroidHost
{
    public static class Program
    {
        // Data folder: --data <dir>, else env ANDROID_DATA_DIR, else ./android-data.
        public static int Main(string[] args)
        {
            var i = Array.IndexOf(args, "--data");
            var data = i >= 0 && i + 1 < args.Length ? args[i + 1] : Environment.GetEnvironmentVariable("ANDROID_DATA_DIR") ?? "android-data";
            var d = new Driver();
            Console.WriteLine(d.Start(data));
            Console.WriteLine(Driver.Help);
            string line;
            while (!d.Closed && (line = Console.ReadLine()) != null && line.Trim() != "quit")
                Console.WriteLine(d.Do(line));
            return 0;
        }
    }
}
