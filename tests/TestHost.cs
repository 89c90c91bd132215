using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Loader;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Starts the host as a fresh process would (the game's assemblies loaded anew, so no static
/// state carries over) in a data folder of its own, and types commands as a user would.</summary>
public class TestHost
{
    class Context : AssemblyLoadContext
    {
        public Context() : base(true) { }

        protected override Assembly Load(AssemblyName name)
        {
            string path = Path.Combine(AppContext.BaseDirectory, name.Name + ".dll");
            return name.Name is "Host" or "Game" or "Stubs" ? LoadFromAssemblyPath(path) : null;
        }
    }

    public readonly string dataDir, server;
    readonly Assembly[] assemblies;
    readonly object host;

    public TestHost(bool offline = false, string dataDir = null, string versionUrl = null, string server = null, string facebook = null)
    {
        this.dataDir = dataDir ?? Path.Combine(Path.GetTempPath(), "kanji-test-" + Guid.NewGuid().ToString("N"));
        this.server = server ?? this.dataDir + "-server.json";
        Directory.CreateDirectory(this.dataDir);
        var context = new Context();
        assemblies = new[] { "Host", "Game", "Stubs" }.Select(n => context.LoadFromAssemblyName(new AssemblyName(n))).ToArray();
        host = Activator.CreateInstance(Type("Host"), this.dataDir, this.server, offline, versionUrl, facebook);
    }

    /// <summary>A type of the started game, by full name.</summary>
    public Type Type(string name)
    {
        return assemblies.Select(a => a.GetType(name)).First(t => t != null);
    }

    /// <summary>Calls a static method of the started game, e.g. to read a value as a test.</summary>
    public object Call(string type, string method, params object[] args)
    {
        return Type(type).GetMethod(method, BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic).Invoke(null, args);
    }

    /// <summary>Reads a static property or field of the started game.</summary>
    public object Get(string type, string member)
    {
        Type t = Type(type);
        const BindingFlags flags = BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.FlattenHierarchy;
        PropertyInfo p = t.GetProperty(member, flags);
        return p != null ? p.GetValue(null) : t.GetField(member, flags).GetValue(null);
    }

    /// <summary>Runs the commands and returns all that they printed, screens included.</summary>
    public string Run(params string[] commands)
    {
        string all = "";
        foreach (string c in commands) all += "> " + c + "\n" + (string)host.GetType().GetMethod("Command").Invoke(host, new object[] { c });
        return all;
    }

    /// <summary>The screen after the commands.</summary>
    public string Screen(params string[] commands)
    {
        Run(commands);
        return (string)Call("Host", "Screen");
    }

    /// <summary>Waits out the start and closes the popups over Top as a user would (back).</summary>
    public TestHost AtTop()
    {
        Run("wait 5");
        for (int i = 0; i < 5 && !Screen().StartsWith("Scenes: Top\n"); i++) Run("back");
        return this;
    }

    /// <summary>Starts again in the same data folder, as after closing the app.</summary>
    public TestHost Restart(bool offline = false)
    {
        return new TestHost(offline, dataDir, server: server);
    }

    /// <summary>Starts another device (a data folder of its own) on the same game server.</summary>
    public TestHost Device(string facebook)
    {
        return new TestHost(server: server, facebook: facebook);
    }
}
