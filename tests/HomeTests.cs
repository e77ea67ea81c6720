/*
 * Drives the home screen through the host: tap to play, the sound and music toggles, the consent
 * button and the intro's cross-promotion request. Each test checks the printed screen tree, the
 * log lines or the saved ints.
 */
using Xunit;

public class HomeTests
{
    [Fact]
    public void TapToPlayOpensTheModeChoiceAndClosesTheHomePanel()
    {
        string output = HostRun.Launch(FreshGame.NewDataFolder(), "wait 1\nclick mask\nwait 1\nscreen\n");

        // Only output from the first screen dump onward is checked.
        string screen = output.Substring(output.IndexOf("> screen"));
        Assert.Contains("  MapClassPanel\n    btn_classic [button]\n", screen);
        Assert.DoesNotContain("GameHome", screen);
    }

    [Fact]
    public void SoundAndMusicFlipTheirIconsAndStaySetOnTheNextLaunch()
    {
        string dataFolder = FreshGame.NewDataFolder();
        string before = HostRun.Launch(dataFolder, "wait 1\nscreen\nclick sound\nclick music\nscreen\n");
        // Before the clicks, sound shows Setting_Mute and music shows Icon_musicon; the clicks
        // flip both.
        Assert.Contains("sound image:Setting_Mute [button]\n    music image:Icon_musicon [button]", before);
        Assert.Contains("sound image:Setting_Unmute [button]\n    music image:Icon_musicoff [button]", before);

        // A second launch on the same folder must read the toggled state back.
        string after = HostRun.Launch(dataFolder, "wait 1\nscreen\n");
        Assert.Contains("sound image:Setting_Unmute [button]\n    music image:Icon_musicoff [button]", after);
    }

    [Fact]
    public void ConsentRecordsTheChoiceTracksItAndReloadsTheHomeScreen()
    {
        string dataFolder = FreshGame.NewDataFolder();
        string output = HostRun.Launch(dataFolder, "wait 1\nclick gdpr\nwait 1\nscreen\n");

        // Restricts the checks to the log after the consent click.
        string afterClick = output.Substring(output.IndexOf("> click gdpr"));
        Assert.Contains("MT.Track(gdpr, 1)", afterClick);
        // Hide must be logged before the showCross event; a missing Hide gives -1 and falls
        // outside the range.
        Assert.InRange(afterClick.IndexOf("CrossPromoView.Hide()"), 0, afterClick.IndexOf("MT.Track(showCross, 1, 1)"));
        // The home panel is rebuilt under Canvas after the consent click.
        Assert.Contains("Canvas\n  TopTipsPanel\n  GameHome\n", afterClick);
        Assert.Equal(1, HostRun.SavedInts(dataFolder).GetProperty("Gdpr-Type").GetInt32());
    }

    [Fact]
    public void TheIntroAsksForTheCrossPromotionAndTracksItNotShown()
    {
        string output = HostRun.Launch(FreshGame.NewDataFolder(), "wait 1\n");

        Assert.Contains("CrossPromoView.Show(", output);
        Assert.Contains("MT.Track(showCross, 1, 1)", output);
    }
}
