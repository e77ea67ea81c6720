/*
 * Opens panels directly through PanelManager on a freshly loaded game scene and reads the printed
 * screen tree. Open calls Create with a close type, a 0.3 second duration and InOutSine easing, or
 * CreateOtherPanel with only name, canvas and null. It then runs the engine one second so the
 * transition completes. The tests check which earlier panels a MoveIn closes, and how passed maps
 * and the jigsaw flag set the mode choice buttons.
 */
using System;
using System.Reflection;
using Xunit;

public class PanelTests
{
    /// <summary>Opens a panel of the given class as the game does, on the game scene's Canvas.</summary>
    static void Open(FreshGame game, string panelClass, string panelName, string closeType, string method = "Create")
    {
        Type manager = game.Type("PanelManager");
        MethodInfo create = manager.GetMethod(method).MakeGenericMethod(game.Type(panelClass));
        object canvas = game.Call("UnityEngine.GameObject.Find", "Canvas");
        // Create takes eight arguments; the close type is parsed by name from PanelManager's
        // nested CloseType enum.
        object[] args = method == "Create"
            ? new object[] { panelName, canvas, null, Enum.Parse(manager.GetNestedType("CloseType"), closeType), 0.3f, Enum.Parse(game.Type("DG.Tweening.Ease"), "InOutSine"), null, 0f }
            : new object[] { panelName, canvas, null };
        create.Invoke(null, args);
        game.Call("UnityEngine.EnginePlayer.Run", 1f);
    }

    static FreshGame GameScene()
    {
        FreshGame game = new FreshGame();
        game.Call("CrossPromoView.Init");
        game.Call("PanelManager.LoadScene", "GameScene");
        return game;
    }

    [Fact]
    public void MoveInClosesThePanelsOpenBeforeItButNotTheKeptOne()
    {
        FreshGame game = GameScene();

        // A FadeIn panel opens alongside GameHome.
        Open(game, "EffectWidget", "Over", "FadeIn");
        Assert.Contains("  GameHome\n", (string)game.Call("UnityEngine.EnginePlayer.Screen"));
        Assert.Contains("  Over\n", (string)game.Call("UnityEngine.EnginePlayer.Screen"));

        Open(game, "EffectWidget", "Kept", null, "CreateOtherPanel");
        Open(game, "EffectWidget", "Next", "MoveIn");
        // The MoveIn closed GameHome and Over but left the panel made by CreateOtherPanel and
        // TopTipsPanel.
        Assert.Equal("Canvas\n  TopTipsPanel\n  Kept\n  Next\n", game.Call("UnityEngine.EnginePlayer.Screen"));
    }

    [Theory]
    [InlineData(19, 0, "btn_endless [button, off]\n    btn_jigsaw [button, off]", 0)]
    [InlineData(20, 1, "btn_endless [button]\n    btn_jigsaw [button]", 1)]
    public void TheModeChoiceOpensEndlessAfterEnoughPassedMapsAndJigsawWhenUnlocked(int passed, int jigsawOpen, string shown, int endlessOpen)
    {
        FreshGame game = GameScene();
        for (int map = 1; map <= passed; map++)
        {
            // Saves maps 1001 up to 1000 + passed as passed, before Init reads them.
            game.Call("UnityEngine.PlayerPrefs.SetInt", (1000 + map).ToString(), 1);
        }
        game.Call("UnityEngine.PlayerPrefs.SetInt", "GA-IsOpenJigsaw", jigsawOpen);
        game.Call("GameArchives.Init");

        Open(game, "MapClassPanel", "MapClassPanel", "MoveIn");
        Assert.Contains(shown, (string)game.Call("UnityEngine.EnginePlayer.Screen"));
        // IsOpenEndless follows the passed count: 0 for 19 maps, 1 for 20.
        Assert.Equal(endlessOpen, game.Type("GameArchives").GetProperty("IsOpenEndless").GetValue(null));
    }
}
