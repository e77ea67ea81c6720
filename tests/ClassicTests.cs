/*
 * Drives the classic mode end to end in two ways. HostRun.Launch plays a script of commands (wait,
 * click, hold, press, screen) against a data folder seeded by HostRun.DataFolder and returns the
 * printed output, and the facts search its screen dumps and tracking lines. FreshGame instead
 * loads the game's types; StartMap and EnginePlayer's Press, Run and Release advance frames by
 * hand, so a private field of the MapBuilder panel can be read. Launches on one data folder share
 * its saved state, and SavedInts reads the ints left there.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Xunit;

public class ClassicTests
{
    /// <summary>
    /// Ends on the Classic category's map list, with a one-second wait before and after each click.
    /// </summary>
    const string ToTheList = "wait 1\nclick mask\nwait 1\nclick btn_classic\nwait 1\nclick classify_1\nwait 1\n";
    /// <summary>
    /// 1.1833 s is 71 frames at 60 frames per second, the hold that the band theory below grades 4
    /// on map 1009.
    /// </summary>
    const string Crown = "hold MapBuilder 1.1833\nwait 3\n";

    [Fact]
    public void ClassicShowsTheCategoriesWithTheFingerOnceAndACategoryListsItsMapsWithTheirGrades()
    {
        // Map 1001 is seeded with grade 4 and 1002 with 2. The list shows them as three stars with
        // a crown and as two stars, and the unseeded map_3 with no star.
        string dataFolder = HostRun.DataFolder("\"1001\":4,\"1002\":2");
        string first = HostRun.Launch(dataFolder, "wait 1\nclick mask\nwait 1\nclick btn_classic\nwait 1\nscreen\nclick classify_1\nwait 1\nscreen\n");
        // Uses the first launch's data folder, so what that run saved carries over: the finger
        // over classify_1 appears in the first run only.
        string second = HostRun.Launch(dataFolder, "wait 1\nclick mask\nwait 1\nclick btn_classic\nwait 1\nscreen\n");

        Assert.Contains("group\n      classify_2 \"Regular\" [button]\n      classify_3 \"Sprint\" [button]\n", first);
        Assert.Contains("NewPlayerTer\n      classify_1 \"Classic\" [button]\n        pos\n          fingerTween\n", first);
        Assert.Contains("map_1 \"Level 1\" [button]\n        StarControl\n          star_01\n          star_02\n          star_03\n        crown\n      map_2 \"Level 2\" [button]\n        StarControl\n          star_01\n          star_02\n      map_3 \"Level 3\" [button]\n        StarControl\n      map_4", HostRun.LastScreen(first));
        Assert.Contains("map_10 \"Level 10\" [button]", HostRun.LastScreen(first));
        Assert.DoesNotContain("map_11", HostRun.LastScreen(first));
        Assert.DoesNotContain("NewPlayerTer", second);
        Assert.Contains("group\n      classify_1 \"Classic\" [button]\n", second);
    }

    [Fact]
    public void ACrownIsSavedAndShownNextOpensTheNextMapAShortDrawStartsItAgainAndBackLeavesToTheList()
    {
        string dataFolder = HostRun.DataFolder("");
        // After the full draw and btn_next, a 0.3 s hold is 18 frames, below the 29 that map 1009
        // needs for grade 1, and Level 2 starts again with no GameResult.
        string output = HostRun.Launch(dataFolder, ToTheList + "click map_1\nwait 1\n" + Crown + "screen\nclick btn_next\nwait 1\nscreen\n"
            + "hold MapBuilder 0.3\nwait 3\nscreen\nclick btn_setting\nwait 1\nclick SettingPanel/btn_back\nwait 1\nscreen\n");

        // Slice 0 is the output before the first dump; slice n holds the nth dump plus everything
        // printed until the next screen command.
        string[] screens = output.Split("> screen");
        Assert.Contains("GameResult\n", screens[1]);
        Assert.Contains("    crown_on\n", screens[1]);
        Assert.Contains("    lb_remark \"Perfect!\"\n", screens[1]);
        Assert.Contains("MapName \"Level 2\"", screens[2]);
        // The levelEnd tracked with 0 comes from the short draw, which runs after the second dump
        // and so falls in slice 2, not slice 3.
        Assert.Contains("MT.Track(levelEnd, 0,", screens[2]);
        Assert.Contains("MT.Track(levelStart, 3)", screens[2]);
        Assert.DoesNotContain("GameResult", screens[3]);
        Assert.Contains("MapName \"Level 2\"", screens[3]);
        Assert.Contains("MapListPanel\n", screens[4]);
        Assert.Contains("map_1 \"Level 1\" [button]\n        StarControl\n          star_01\n          star_02\n          star_03\n        crown\n", screens[4]);
        Assert.Equal(4, HostRun.SavedInts(dataFolder).GetProperty("1001").GetInt32());
    }

    [Fact]
    public void TheHintButtonShowsTheHintLineAndSlowsTheDraw()
    {
        string output = HostRun.Launch(HostRun.DataFolder(""), ToTheList + "click map_4\nwait 1\nclick btn_tips\nwait 1\nscreen\n" + Crown);

        Assert.Contains("HintLine_Tips\n", HostRun.LastScreen(output));
        // The same 71-frame hold that gives grade 4 at the normal speed of 340 is tracked with 0
        // after the hint, whose speed the last theory reads as 85.
        Assert.Contains("MT.Track(levelEnd, 0, 1,", output);
    }

    [Fact]
    public void TheInGameSettingsShowTheGuideOverTheMapAndCloseOnSet()
    {
        string output = HostRun.Launch(HostRun.DataFolder(""), ToTheList + "click map_3\nwait 1\nclick btn_setting\nwait 1\nscreen\nclick SettingPanel/btn_guide\nwait 1\nscreen\n"
            + "click btn_setting\nwait 1\nclick SettingPanel/btn_set\nwait 1\nscreen\npress MapBuilder\nwait 1\nscreen\n");

        string[] screens = output.Split("> screen");
        Assert.Contains("  SettingPanel\n    btn_back [button]\n    btn_guide [button]\n    btn_set [button]\n", screens[1]);
        Assert.Contains("  MapBuilder\n", screens[2]);
        // The guide opens over map_3's MapBuilder yet names its map Level 1, and opening it hides
        // the settings.
        Assert.Contains("  GuidePanel\n    MapName \"Level 1\"\n", screens[2]);
        Assert.DoesNotContain("  SettingPanel\n", screens[2]);
        Assert.Contains("  GuidePanel\n", screens[3]);
        Assert.DoesNotContain("  SettingPanel\n", screens[3]);
        Assert.DoesNotContain("  GuidePanel\n", screens[4]);
    }

    [Fact]
    public void TheResultOffersTheGiftAndOnMapThreeTheEndlessBannerAndTheJigsawUnlock()
    {
        string dataFolder = HostRun.DataFolder("");
        // Map 4 is played before map 3; only map 3's result is expected to carry the endless
        // banner and the jigsaw unlock tips.
        string output = HostRun.Launch(dataFolder, ToTheList + "click map_4\nwait 1\n" + Crown + "screen\nclick btn_back\nwait 1\nclick map_3\nwait 1\n" + Crown
            + "screen\nclick JigsawUnlockTips/btn_next\nwait 1\nscreen\n");

        string[] screens = output.Split("> screen");
        // Slice 0 ends at the first dump, so the gift sound and showCross 1, 2 come from map 4's
        // result.
        Assert.Contains("WJSound2D.Play(SFX:gift)", screens[0]);
        Assert.Contains("MT.Track(showCross, 1, 2)", screens[0]);
        Assert.DoesNotContain("MT.Track(showCross, 0, 2)", screens[0]);
        Assert.DoesNotContain("GiftPanel", screens[1]);
        Assert.Contains("banner\n      lb_tips \"Pass 20 levels to open endless mode!\"", screens[2]);
        Assert.Contains("  JigsawUnlockTips\n    btn_next [button]", screens[2]);
        Assert.Contains("  JigaswListPanel\n", screens[3]);
        Assert.DoesNotContain("banner", screens[3]);
        Assert.Equal(1, HostRun.SavedInts(dataFolder).GetProperty("GA-IsOpenJigsaw").GetInt32());
    }

    [Fact]
    public void AMapAtThreeStarsOffersTheCrownHintFirst()
    {
        // Map 1004 seeded at 3 opens FullMarkPanel first. After closing it, leaving and reopening
        // map_4, clicking playAds brings up the hint line.
        string output = HostRun.Launch(HostRun.DataFolder("\"1004\":3"), ToTheList + "click map_4\nwait 1\nscreen\nclick btn_close\nwait 1\nscreen\n"
            + "click btn_setting\nwait 1\nclick SettingPanel/btn_back\nwait 1\nclick map_4\nwait 1\nclick playAds\nwait 1\nscreen\n");

        string[] screens = output.Split("> screen");
        Assert.Contains("  FullMarkPanel\n", screens[1]);
        Assert.DoesNotContain("FullMarkPanel", screens[2]);
        Assert.Contains("MapName \"Level 4\"", screens[2]);
        Assert.DoesNotContain("HintLine_Tips", screens[2]);
        // The reward video call lands in slice 2 because the playAds click is printed before the
        // third dump.
        Assert.Contains("WJUtils.PlayGetFreeRewardVideo(getCrownTips)", screens[2]);
        Assert.Contains("HintLine_Tips\n", screens[3]);
    }

    /// <summary>The game scene with MapBuilder on the given map, started.</summary>
    static object StartMap(FreshGame game, string mapKey)
    {
        game.Call("CrossPromoView.Init");
        game.Call("GameArchives.Init");
        game.Call("PanelManager.LoadScene", "GameScene");
        Type mapBuilder = game.Type("MapBuilder");
        Type manager = game.Type("PanelManager");
        // Create is generic, so it is closed over MapBuilder by reflection. Its arguments go by
        // position: the panel name, the Canvas as parent, MoveIn, 0.3 and InOutSine, with null or
        // 0 for the rest. Enums are parsed by name because their types come only from the loaded
        // game.
        object panel = manager.GetMethod("Create").MakeGenericMethod(mapBuilder).Invoke(null, new object[] { "MapBuilder", game.Call("UnityEngine.GameObject.Find", "Canvas"), null,
            Enum.Parse(manager.GetNestedType("CloseType"), "MoveIn"), 0.3f, Enum.Parse(game.Type("DG.Tweening.Ease"), "InOutSine"), null, 0f });
        mapBuilder.GetField("mMapTemplate").SetValue(panel, game.Call("MapTemplate.Tem", new object[] { new object[] { mapKey } }));
        game.Call("UnityEngine.EnginePlayer.Run", 1f);
        return panel;
    }

    static object Private(object target, string field)
    {
        // GetField returns null for a missing or renamed field, and the call then throws
        // NullReferenceException rather than failing the assertion.
        return target.GetType().GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(target);
    }

    /// <summary>
    /// Holds on map 1009 at 60 frames per second, testing each band edge from both sides: up to 28
    /// frames gives grade 0, 29 to 46 gives 1, 47 to 61 gives 2, 62 to 70 gives 3, 71 and 72 give
    /// 4, and 73 gives 0 again.
    /// </summary>
    [Theory]
    [InlineData(28, 0)]
    [InlineData(29, 1)]
    [InlineData(46, 1)]
    [InlineData(47, 2)]
    [InlineData(61, 2)]
    [InlineData(62, 3)]
    [InlineData(70, 3)]
    [InlineData(71, 4)]
    [InlineData(72, 4)]
    [InlineData(73, 0)]
    public void AMapGradesTheDrawnLengthAtEachBandEdgeOfItsOutline(int heldFrames, int grade)
    {
        FreshGame game = new FreshGame();
        object panel = StartMap(game, "1009");

        game.Call("UnityEngine.EnginePlayer.Press", "MapBuilder");
        game.Call("UnityEngine.EnginePlayer.Run", heldFrames / 60f);
        game.Call("UnityEngine.EnginePlayer.Release", "MapBuilder");
        game.Call("UnityEngine.EnginePlayer.Run", 3f);

        Assert.Equal(grade, Private(panel, "EndGarde"));
    }

    [Fact]
    public void ASecondPressBeforeTheReleaseStillDrawsOnce()
    {
        FreshGame game = new FreshGame();
        object panel = StartMap(game, "1009");

        game.Call("UnityEngine.EnginePlayer.Press", "MapBuilder");
        game.Call("UnityEngine.EnginePlayer.Run", 30 / 60f);
        // A press in mid-draw: 30 plus 41 frames make 71 from the first press, grade 4 as in the
        // theory. Had the second press restarted the draw, its 41 frames would fall in the 29 to
        // 46 band and give 1.
        game.Call("UnityEngine.EnginePlayer.Press", "MapBuilder");
        game.Call("UnityEngine.EnginePlayer.Run", 41 / 60f);
        game.Call("UnityEngine.EnginePlayer.Release", "MapBuilder");
        game.Call("UnityEngine.EnginePlayer.Run", 3f);

        Assert.Equal(4, Private(panel, "EndGarde"));
    }

    [Fact]
    public void SaveGardeKeepsTheBestGradeCountsThePlaysAndOpensTheNextMap()
    {
        FreshGame game = new FreshGame();
        game.Call("GameArchives.Init");
        object map = game.Call("MapTemplate.Tem", new object[] { new object[] { "1025" } });
        MethodInfo save = game.Type("GameArchives").GetMethod("SaveGarde");
        object unrecorded = Activator.CreateInstance(game.Type("MapTemplate"));
        game.Type("MapTemplate").GetField("key").SetValue(unrecorded, "1099");
        save.Invoke(null, new object[] { unrecorded, 3, string.Empty });

        // The grades 0, 3 and 1 are saved in that order, so the best comes in the middle and the
        // later, lower 1 must not replace it.
        foreach (int garde in new[] { 0, 3, 1 })
        {
            save.Invoke(null, new object[] { map, garde, string.Empty });
        }

        object record = game.Call("GameArchives.GetMapDataCollect", "1025", 4);
        Assert.Equal(3, game.Call("GameArchives.GetGarde", "1025", 4));
        Assert.Equal(new[] { 3, 2, 2, -3 }, new[] { "PlayCount", "Pass", "ThreeStarPass", "PerfectStarPass" }.Select(f => (int)record.GetType().GetField(f).GetValue(record)));
        // Map 1026, never played, reads 0, while the unrecorded 1099 saved above reads -1; the
        // test name calls this difference opening the next map.
        Assert.Equal(0, game.Call("GameArchives.GetGarde", "1026", 5));
        Assert.Equal(-1, game.Call("GameArchives.GetGarde", "1099", 0));
    }

    [Theory]
    [InlineData("1004", 0, true)]
    [InlineData("1005", 0, true)]
    [InlineData("1003", 2, true)]
    [InlineData("1003", 0, false)]
    public void TheHintCodesTwoToFourGiveTheHintOnATap(string mapKey, int tipsFailures, bool hinted)
    {
        FreshGame game = new FreshGame();
        game.Type("GameArchives").GetProperty("TipsContinuousFailureCount").SetValue(null, tipsFailures);
        object panel = StartMap(game, mapKey);

        game.Call("UnityEngine.EnginePlayer.Press", "btn_tips");
        // Press and Release with no Run between them make a tap that lasts no frame.
        game.Call("UnityEngine.EnginePlayer.Release", "btn_tips");

        Assert.Equal(hinted, game.Call("UnityEngine.GameObject.Find", "HintLine_Tips") != null);
        Assert.Equal(hinted ? 85f : 340f, Private(panel, "Speed"));
    }
}
