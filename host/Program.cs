// The start program: `dotnet run --project host [-- --offline] [--data DIR] [--version-url URL]`,
// one command a line.
using System;
using System.IO;

class Program
{
    static int Main(string[] args)
    {
        int data = Array.IndexOf(args, "--data");
        string dir = data >= 0 && data + 1 < args.Length ? args[data + 1] : Path.Combine(Directory.GetCurrentDirectory(), "host-data");
        Directory.CreateDirectory(dir);
        int url = Array.IndexOf(args, "--version-url");
        var host = new Host(dir, Array.IndexOf(args, "--offline") >= 0, url >= 0 && url + 1 < args.Length ? args[url + 1] : null);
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
