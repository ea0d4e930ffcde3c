using System;
using System.IO;

// The example's start: `dotnet run --project example -- SCRIPT` (or the script on stdin).
static class program
{
    static void Main(string[] args)
    {
        scene s = new scene { framems = 20 };
        TextReader r = args.Length > 0 ? File.OpenText(args[0]) : Console.In;
        for (string line; (line = r.ReadLine()) != null;)
        {
            string o = s.command(line);
            if (o != null) Console.WriteLine(o);
        }
    }
}
