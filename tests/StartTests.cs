/*
 * Launches the host twice on one data folder to check startup. The first launch backgrounds and
 * foregrounds the app, logs the start event, the consent prompt and the local notifications,
 * prints a Canvas without any exception, and saves a login count of 1. The second launch shows no
 * consent prompt and leaves the login count at 1 and Gdpr-Type at 0.
 */
using System.Text.Json;
using Xunit;

public class StartTests
{
    [Fact]
    public void BootsCountsTheLoginOnceADayAndKeepsWhatItSaved()
    {
        string dataFolder = FreshGame.NewDataFolder();

        // Backgrounding and foregrounding within one launch does not raise the count above 1.
        string first = HostRun.Launch(dataFolder, "wait 1\nbackground\nforeground\nscreen\n");
        Assert.Contains("MT.TriggerAppStartEvent()", first);
        Assert.Contains("Gdpr.ShowOnAppLaunch()", first);
        Assert.Contains("WJUtils.AddCommonLocalNotifications(Your shapes are waiting.", first);
        Assert.Contains("> screen\nCanvas\n", first);
        Assert.DoesNotContain("Exception", first);
        Assert.Equal(1, HostRun.SavedInts(dataFolder).GetProperty("GA-LoginTimes").GetInt32());

        string second = HostRun.Launch(dataFolder, "wait 1\n");
        // Once a choice is saved, the consent prompt is not shown on relaunch.
        Assert.DoesNotContain("Gdpr.ShowOnAppLaunch()", second);
        JsonElement saved = HostRun.SavedInts(dataFolder);
        Assert.Equal(1, saved.GetProperty("GA-LoginTimes").GetInt32());
        Assert.Equal(0, saved.GetProperty("Gdpr-Type").GetInt32());
    }
}
