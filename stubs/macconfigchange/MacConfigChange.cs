// Stand-in for the outside tool macconfigchange, which cannot be had here: it only checks that the
// folder given with -toolspath exists.
using System;
using System.IO;

class MacConfigChange
{
    static int Main(string[] args)
    {
        int index = Array.IndexOf(args, "-toolspath");
        if (index < 0 || index + 1 >= args.Length)
        {
            return 1;
        }
        return Directory.Exists(args[index + 1].Replace('\\', '/')) ? 0 : 1;
    }
}
