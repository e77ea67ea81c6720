using System;
using System.Diagnostics;
using System.IO;
using System.Text.Json;
using Xunit;

/// <summary>The host, started as the README starts it.</summary>
static class HostRun
{
    /// <summary>Runs the host as the README starts it, on the given data folder and commands.</summary>
    public static string Launch(string dataFolder, string commands)
    {
        ProcessStartInfo start = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "Host.dll"))
        {
            RedirectStandardInput = true,
            RedirectStandardOutput = true,
        };
        start.Environment["PERSISTENT_DATA_PATH"] = dataFolder;
        using (Process host = Process.Start(start))
        {
            host.StandardInput.Write(commands);
            host.StandardInput.Close();
            string output = host.StandardOutput.ReadToEnd();
            host.WaitForExit();
            Assert.Equal(0, host.ExitCode);
            return output;
        }
    }

    /// <summary>A fresh data folder whose saved data holds the given ints ("\"key\":value,...").</summary>
    public static string DataFolder(string savedInts)
    {
        string dataFolder = FreshGame.NewDataFolder();
        File.WriteAllText(Path.Combine(dataFolder, "playerprefs.json"), "{\"Ints\":{" + savedInts + "},\"Strings\":{}}");
        return dataFolder;
    }

    public static string LastScreen(string output)
    {
        return output.Substring(output.LastIndexOf("> screen"));
    }

    public static JsonElement SavedInts(string dataFolder)
    {
        return JsonDocument.Parse(File.ReadAllText(Path.Combine(dataFolder, "playerprefs.json"))).RootElement.GetProperty("Ints");
    }
}
