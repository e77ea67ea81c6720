using System;
using System.Diagnostics;
using System.IO;
using System.Text.Json;
using Xunit;

public class StartTests
{
    /// <summary>Runs the host as the README starts it, on the given data folder and commands.</summary>
    static string Launch(string dataFolder, string commands)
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

    static JsonElement SavedInts(string dataFolder)
    {
        return JsonDocument.Parse(File.ReadAllText(Path.Combine(dataFolder, "playerprefs.json"))).RootElement.GetProperty("Ints");
    }

    [Fact]
    public void BootsCountsTheLoginOnceADayAndKeepsWhatItSaved()
    {
        string dataFolder = FreshGame.NewDataFolder();

        string first = Launch(dataFolder, "wait 1\nbackground\nforeground\nscreen\n");
        Assert.Contains("MT.TriggerAppStartEvent()", first);
        Assert.Contains("Gdpr.ShowOnAppLaunch()", first);
        Assert.Contains("WJUtils.AddCommonLocalNotifications(Your shapes are waiting.", first);
        Assert.Contains("> screen\nCanvas\n", first);
        Assert.DoesNotContain("Exception", first);
        Assert.Equal(1, SavedInts(dataFolder).GetProperty("GA-LoginTimes").GetInt32());

        string second = Launch(dataFolder, "wait 1\n");
        Assert.DoesNotContain("Gdpr.ShowOnAppLaunch()", second);
        JsonElement saved = SavedInts(dataFolder);
        Assert.Equal(1, saved.GetProperty("GA-LoginTimes").GetInt32());
        Assert.Equal(0, saved.GetProperty("Gdpr-Type").GetInt32());
    }
}
