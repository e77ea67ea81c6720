using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Loader;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// A new launch in this process: the game and the stand-ins loaded afresh, with their own statics,
/// on a new data folder.
/// </summary>
sealed class FreshGame : AssemblyLoadContext
{
    public FreshGame() : base(true)
    {
        Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", NewDataFolder());
    }

    public static string NewDataFolder()
    {
        return Directory.CreateDirectory(Path.Combine(AppContext.BaseDirectory, "data", Guid.NewGuid().ToString("N"))).FullName;
    }

    protected override Assembly Load(AssemblyName assemblyName)
    {
        return assemblyName.Name == "Game" || assemblyName.Name == "Stubs"
            ? LoadFromAssemblyPath(Path.Combine(AppContext.BaseDirectory, assemblyName.Name + ".dll"))
            : null;
    }

    /// <summary>Calls a static method of the game's or the engine's, as "Type.Method".</summary>
    public object Call(string typeAndMethod, params object[] args)
    {
        int dot = typeAndMethod.LastIndexOf('.');
        string typeName = typeAndMethod.Substring(0, dot);
        MethodInfo method = Type(typeName).GetMethod(typeAndMethod.Substring(dot + 1), args.Select(a => a.GetType()).ToArray());
        return method.Invoke(null, args);
    }

    /// <summary>A type of the game's or the engine's, by its full name.</summary>
    public Type Type(string typeName)
    {
        return LoadFromAssemblyName(new AssemblyName("Game")).GetType(typeName)
            ?? LoadFromAssemblyName(new AssemblyName("Stubs")).GetType(typeName);
    }
}
