/*
 * Drives endless mode end to end through the host process, and checks its scoring and map drawing
 * in-process by reflection. The launch tests seed twenty passed maps so endless mode is open. They
 * feed the host a script of wait, click, hold and screen commands, then split the output at each
 * "> screen" to inspect the panel tree printed at that point. The reflection tests load the game
 * into its own load context, open the game scene and call the scoring and map-drawing methods
 * directly, stepping the engine between calls.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Xunit;

public class EndlessTests
{
    /// <summary>
    /// Taps the home mask, then the endless button, with one-second waits so each panel transition
    /// has run before the next click.
    /// </summary>
    const string ToEndless = "wait 1\nclick mask\nwait 1\nclick btn_endless\nwait 1\n";
    /// <summary>
    /// Holds the draw input on MapEndless for 1.1833 seconds, the hold that the grading theory in
    /// JigsawTests grades 4, then waits for the run to move on.
    /// </summary>
    const string Crown = "hold MapEndless 1.1833\nwait 4\n";

    /// <summary>A fresh data folder whose saved data has the maps that open endless mode passed.</summary>
    static string EndlessFolder()
    {
        // Builds "\"1001\":1,\"1002\":1,...,\"1020\":1", twenty passed maps; PanelTests shows that
        // 20 passed maps switch endless on and 19 leave it off.
        return HostRun.DataFolder(string.Join(",", Enumerable.Range(1001, 20).Select(key => "\"" + key + "\":1")));
    }

    [Fact]
    public void ARunScoresACrownThenAComboThatDoublesAndFollowsEachMapWithAnother()
    {
        // Dumps the screen three times: on entering endless, after one crown, and after a second
        // crown.
        string output = HostRun.Launch(EndlessFolder(), ToEndless + "screen\n" + Crown + "screen\n" + Crown + "screen\n");

        // screens[0] is everything logged before the first dump, so screens[n] begins with the
        // n-th dump and runs on through the log that follows it.
        string[] screens = output.Split("> screen");
        Assert.Contains("MT.Track(endlessStart, )", screens[0]);
        // A run that has just started shows an empty combo and an empty score string.
        Assert.Contains("  EndlessScorePanel\n    combo\n    score \"\"\n", screens[1]);
        Assert.Contains("    score \"10\"\n", screens[2]);
        // The second crown in a row adds 20 to the first crown's 10, giving 30.
        Assert.Contains("    score \"30\"\n", screens[3]);
        // Each crown is followed by another MapEndless, so every dump still shows a map.
        Assert.All(screens.Skip(1), screen => Assert.Contains("  MapEndless\n", screen));
        // The slices that end in a crowned draw each log the start sound for the map that follows.
        Assert.All(screens.Skip(1).Take(2), screen => Assert.Contains("WJSound2D.Play(SFX:start)", screen));
    }

    [Fact]
    public void AFailedDrawEndsTheRunWithItsScoreAndANewBestIsKeptAcrossLaunches()
    {
        // Both launches share one folder so the best score saved by the first can be read by the
        // second.
        string dataFolder = EndlessFolder();
        // One crown for 10, then a 0.3 second hold, which fails the draw and ends the run.
        string first = HostRun.Launch(dataFolder, ToEndless + Crown + "hold MapEndless 0.3\nwait 3\nscreen\n");
        string second = HostRun.Launch(dataFolder, ToEndless + "hold MapEndless 0.3\nwait 3\nscreen\n");

        Assert.Contains("  GameResultE\n    score \"Score: 10\"\n    highscore \"New best!\"\n", first);
        // Splitting at the marker yields one more piece than there are occurrences, so a single
        // piece after Skip(1) means exactly one end event.
        Assert.Single(first.Split("MT.Track(endlessEnd,").Skip(1));
        Assert.Contains("MT.Track(endlessEnd, 10,", first);
        // The key is matched exactly as the game spells it.
        Assert.Equal(10, HostRun.SavedInts(dataFolder).GetProperty("GA-EndlessHigScore").GetInt32());
        // The second run fails on its first draw, so it shows a score of 0 against the kept best
        // of 10.
        Assert.Contains("  GameResultE\n    score \"Score: 0\"\n    highscore \"Best: 10\"\n", second);
    }

    [Fact]
    public void FromTheEndScreenMaskStartsANewRunAtZeroAndBackLeavesToTheModeChoice()
    {
        // The first run fails and mask starts a new one; the second run fails and back leaves.
        string output = HostRun.Launch(EndlessFolder(), ToEndless + Crown + "hold MapEndless 0.3\nwait 3\nclick mask\nwait 1\nscreen\n"
            + "hold MapEndless 0.3\nwait 3\nclick btn_back\nwait 1\nscreen\n");

        string[] screens = output.Split("> screen");
        Assert.Contains("  EndlessScorePanel\n    combo\n    score \"\"\n", screens[1]);
        Assert.Contains("  MapEndless\n", screens[1]);
        // After the restart, the result panel is gone from the tree.
        Assert.DoesNotContain("GameResultE", screens[1]);
        // Counts occurrences as pieces minus one: one for the first entry and one for the restart,
        // both logged before the first dump.
        Assert.Equal(2, screens[0].Split("MT.Track(endlessStart, )").Length - 1);
        // Back lands on the mode choice with both mode buttons enabled.
        Assert.Contains("  MapClassPanel\n    btn_classic [button]\n    btn_endless [button]\n", screens[2]);
    }

    [Fact]
    public void LeavingARunFromTheSettingsFadesTheScoreOutUntilTheNextRunStartsAtZero()
    {
        // Opens settings mid-run, leaves through the settings panel's own back button, then enters
        // endless again.
        string output = HostRun.Launch(EndlessFolder(), ToEndless + Crown + "click btn_setting\nwait 1\nclick SettingPanel/btn_back\nwait 1\nscreen\n"
            + "click btn_endless\nwait 1\nscreen\n");

        string[] screens = output.Split("> screen");
        Assert.Contains("  MapClassPanel\n", screens[1]);
        Assert.DoesNotContain("EndlessScorePanel", screens[1]);
        // The re-entered run shows "0" here, where the run started on a fresh launch shows "".
        Assert.Contains("  EndlessScorePanel\n    combo\n    score \"0\"\n", screens[2]);
    }

    [Fact]
    public void AddEndlessScoreGivesPointsByGradeAndDoublesFromTheSecondTopGradeInARow()
    {
        // Same setup as PanelTests.GameScene: cross promotion initialised and the game scene
        // loaded before any panel opens.
        FreshGame game = new FreshGame();
        game.Call("CrossPromoView.Init");
        game.Call("PanelManager.LoadScene", "GameScene");
        game.Call("EndlessScorePanel.StartEndlessGame", false);
        // Advances engine time by one second so the started run settles before scoring.
        game.Call("UnityEngine.EnginePlayer.Run", 1f);
        MethodInfo add = game.Type("EndlessScorePanel").GetMethod("AddEndlessScore");
        MethodInfo addDouble = game.Type("EndlessScorePanel").GetMethod("AddEndlessDoubleScore");
        List<int> pending = new List<int>();
        List<bool> combos = new List<bool>();

        // "garde" is the grade as the game spells it; grades 2 and 3 appear twice, once before and
        // once after the single top grade.
        foreach (int garde in new[] { 1, 2, 3, 4, 2, 3, 0 })
        {
            // AddEndlessScore returns the points it gives for that grade.
            pending.Add((int)add.Invoke(null, new object[] { garde }));
            // Called with a single null argument; the bool it returns marks whether this step
            // counted as a doubling combo.
            combos.Add((bool)addDouble.Invoke(null, new object[] { null }));
            game.Call("UnityEngine.EnginePlayer.Run", 1f);
        }

        // Grades 2 and 3 give 3 and 6 both before and after the grade 4, and grade 0 gives
        // nothing.
        Assert.Equal(new[] { 1, 3, 6, 20, 3, 6, 0 }, pending);
        // Only the step after the grade 4 reports a combo.
        Assert.Equal(new[] { false, false, false, true, false, false, false }, combos);
        // The final score is the sum of the returned values: 1+3+6+20+3+6+0 = 39.
        Assert.Equal(39, game.Type("EndlessScorePanel").GetProperty("EndlessScore").GetValue(null));
    }

    [Fact]
    public void GetMapEndlessTempDrawsFromMoreSequencesAsTheLevelRises()
    {
        FreshGame game = new FreshGame();
        game.Call("GameArchives.Init");
        // Reads a public field of a MapTemplate by name.
        Func<object, string, object> field = (temp, name) => game.Type("MapTemplate").GetField(name).GetValue(temp);

        // Forty draws at levels 0 through 9, four at each level.
        object[] early = Enumerable.Range(0, 40).Select(i => game.Call("GameArchives.GetMapEndlessTemp", i % 10)).ToArray();
        // Sixty draws at level 100, so that at least one is expected to come from a sequence above
        // 0.
        object[] late = Enumerable.Range(0, 60).Select(i => game.Call("GameArchives.GetMapEndlessTemp", 100)).ToArray();

        // Every low-level draw comes from sequence 0.
        Assert.All(early, temp => Assert.Equal(0, field(temp, "Sequence")));
        // No late draw returns a template marked IsNull.
        Assert.All(late, temp => Assert.False((bool)field(temp, "IsNull")));
        Assert.Contains(late, temp => (int)field(temp, "Sequence") > 0);
    }
}
