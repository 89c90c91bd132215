// The start program: `dotnet run --project host [-- --offline] [--data DIR] [--version-url URL]
// [--server FILE] [--facebook ID:NAME]`, one command a line.
using System;
using System.IO;

class Program
{
    static int Main(string[] args)
    {
        string Arg(string flag, string otherwise)
        {
            int i = Array.IndexOf(args, flag);
            return i >= 0 && i + 1 < args.Length ? args[i + 1] : otherwise;
        }
        string dir = Arg("--data", Path.Combine(Directory.GetCurrentDirectory(), "host-data"));
        Directory.CreateDirectory(dir);
        var host = new Host(dir, Arg("--server", Path.Combine(Directory.GetCurrentDirectory(), "host-server.json")),
            Array.IndexOf(args, "--offline") >= 0, Arg("--version-url", null), Arg("--facebook", null));
        Console.Write(host.Command("show"));
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            Console.WriteLine("> " + line);
            Console.Write(host.Command(line));
            if (line.Trim() == "quit") break;
        }
        return 0;
    }
}
