// the Forms app's head: console start, commands from stdin (see FormsStandIn.FormsDriver)
using System;

namespace TelreRen.Mobile.Forms.Head
{
    static class Program
    {
        static void Main(string[] args)
        {
            int i = Array.IndexOf(args, "--data");
            FormsHead.Start(i >= 0 && i + 1 < args.Length ? args[i + 1] : null).RunConsole(Console.In, Console.Out);
        }
    }
}
