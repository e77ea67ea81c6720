/*
 * Plays jigsaw mode through the host and grades single pieces in-process. The host tests save
 * GA-IsOpenJigsaw as 1 so the jigsaw button works, open jigsaw_1 and hold the input for fixed
 * times. A picture here has three pieces, and its progress is saved under GA_Jigasw_101001 as the
 * count of pieces won. The theory loads a fresh game and puts MapJigsaw on the canvas with piece
 * 111001. It swaps the panel's end callback for one that records grades, then presses and releases
 * the input under a culture whose decimal separator may be a comma.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using Xunit;

public class JigsawTests
{
    const string ToTheList = "wait 1\nclick mask\nwait 1\nclick btn_jigsaw\nwait 1\n";
    /// <summary>
    /// 1.1833 seconds is the hold that the theory below grades 4.
    /// </summary>
    const string WinPiece = "hold input 1.1833\nwait 1\n";

    /// <summary>A fresh data folder whose saved data opens jigsaw mode, with the given saved ints.</summary>
    static string JigsawFolder(string savedInts = "")
    {
        // Extra ints must begin with a comma, as in ",\"GA_Jigasw_101001\":3".
        return HostRun.DataFolder("\"GA-IsOpenJigsaw\":1" + savedInts);
    }

    [Fact]
    public void AWholePictureWinsTheCrownSavesItAndOpensTheNextPicture()
    {
        string dataFolder = JigsawFolder();
        // Wins all three pieces, dumps the result screen, then goes back and dumps the list.
        string output = HostRun.Launch(dataFolder, ToTheList + "screen\nclick jigsaw_1\nwait 1\n" + WinPiece + WinPiece + WinPiece + "wait 1\nscreen\nclick btn_back\nwait 1\nscreen\n");

        // Before the first picture is complete, the second is listed switched off with an empty
        // label.
        Assert.Contains("jigsaw_2 texture:j_01 \"\" [button, off]", output);
        string result = output.Substring(output.IndexOf("JigsawResult"));
        // Won pieces show their textures under MapIcon, in the child order printed.
        Assert.Contains("    MapIcon\n      1\n        111001 texture:Jigasw_Win_1_1\n      2\n        111002 texture:Jigasw_Win_1_2\n      0\n        111003", result);
        Assert.Contains("    btn_next [button]\n", result);
        Assert.Contains("    crown\n", result);
        Assert.Contains("jigsaw_1 texture:j_01 \"3/3\" [button]\n      jigsaw_2 texture:j_01 \"0/3\" [button]", HostRun.LastScreen(output));
        Assert.Equal(3, HostRun.SavedInts(dataFolder).GetProperty("GA_Jigasw_101001").GetInt32());
    }

    [Fact]
    public void APieceReleasedTooEarlyIsLostAndEndsThePicture()
    {
        // Wins one piece, then releases after 0.5 seconds, which the theory grades 0.
        string output = HostRun.Launch(JigsawFolder(), ToTheList + "click jigsaw_1\nwait 1\n" + WinPiece + "hold input 0.5\nwait 2\nscreen\n");

        string result = HostRun.LastScreen(output);
        // The end of step 2 of picture 101001 is tracked with grade 0.
        Assert.Contains("MT.Track(stepEnd, 101001;2, 0)", output);
        // Only the first slot shows a won piece; the two unplayed slots show question marks.
        Assert.Contains("group_modelub\n      0\n        icon texture:Jigasw_Win_1_1\n      1\n        question image:\n      2\n        question image:\n", result);
        Assert.Contains("    low image:Result_Low\n", result);
        Assert.DoesNotContain("crown", result);
        Assert.DoesNotContain("btn_next", result);
    }

    [Fact]
    public void BackFromAPieceSavesTheProgressAndReturnsToTheList()
    {
        string dataFolder = JigsawFolder();
        string output = HostRun.Launch(dataFolder, ToTheList + "click jigsaw_1\nwait 1\n" + WinPiece + "click btn_back\nwait 1\nscreen\n");

        Assert.Contains("Canvas\n  TopTipsPanel\n  JigaswListPanel\n", HostRun.LastScreen(output));
        Assert.Contains("jigsaw_1 texture:j_01 \"1/3\" [button]", HostRun.LastScreen(output));
        Assert.Equal(1, HostRun.SavedInts(dataFolder).GetProperty("GA_Jigasw_101001").GetInt32());
    }

    [Fact]
    public void AFinishedPictureOpensJigsawOverWithItsPieces()
    {
        // A saved count of 3 marks the picture finished, so opening it goes to JigsawOver.
        string output = HostRun.Launch(JigsawFolder(",\"GA_Jigasw_101001\":3"), ToTheList + "click jigsaw_1\nwait 1\nscreen\n");

        string over = HostRun.LastScreen(output);
        Assert.Contains("Canvas\n  TopTipsPanel\n  JigsawOver\n", over);
        Assert.Contains("111003 texture:Jigasw_Win_1_3", over);
        Assert.Contains("plan \"All 3 pieces placed\"", over);
    }

    /// <summary>
    /// 0.5 and 1.5 seconds both grade 0, 1 second grades 3 and 1.1833 grades 4. A double press
    /// still yields one grade of 4, and so does a comma decimal separator.
    /// </summary>
    [Theory]
    [InlineData(0.5f, 0)]
    [InlineData(1f, 3)]
    [InlineData(1.1833f, 4)]
    [InlineData(1.5f, 0)]
    [InlineData(1.1833f, 4, 2)]
    [InlineData(1.1833f, 4, 1, ",")]
    public void APieceGradesTheDrawnLengthAgainstItsOutline(float holdSeconds, int grade, int presses = 1, string decimalSeparator = ".")
    {
        // The culture is set before the game loads, so the game runs under it; the group separator
        // is set to the other symbol so the two never match.
        CultureInfo culture = (CultureInfo)CultureInfo.InvariantCulture.Clone();
        culture.NumberFormat.NumberDecimalSeparator = decimalSeparator;
        culture.NumberFormat.NumberGroupSeparator = decimalSeparator == "," ? "." : ",";
        CultureInfo.CurrentCulture = culture;
        FreshGame game = new FreshGame();
        game.Call("CrossPromoView.Init");
        game.Call("PanelManager.LoadScene", "GameScene");
        Type mapJigsaw = game.Type("MapJigsaw");
        // Creates the panel as CreateOtherPanel does, with the name, the scene's Canvas and null.
        object panel = game.Type("PanelManager").GetMethod("CreateOtherPanel").MakeGenericMethod(mapJigsaw)
            .Invoke(null, new object[] { "MapJigsaw", game.Call("UnityEngine.GameObject.Find", "Canvas"), null });
        // The outer array is Call's own argument list, so Tem receives the single argument new
        // object[] { "111001" }.
        mapJigsaw.GetField("mJigaswModelueTemplate").SetValue(panel, game.Call("JigaswModelueTemplate.Tem", new object[] { new object[] { "111001" } }));
        List<int> grades = new List<int>();
        FieldInfo callback = mapJigsaw.GetField("mJigsawEndCallback");
        ParameterExpression[] args = callback.FieldType.GetMethod("Invoke").GetParameters().Select(p => Expression.Parameter(p.ParameterType)).ToArray();
        // Compiles a delegate of the callback's own type whose body passes its first parameter to
        // grades.Add and ignores any others.
        callback.SetValue(panel, Expression.Lambda(callback.FieldType, Expression.Call(Expression.Constant(grades), "Add", null, args[0]), args).Compile());
        // Half a second lets the new panel finish opening before input.
        game.Call("UnityEngine.EnginePlayer.Run", 0.5f);

        for (int press = 0; press < presses; press++)
        {
            game.Call("UnityEngine.EnginePlayer.Press", "input");
        }
        game.Call("UnityEngine.EnginePlayer.Run", holdSeconds);
        game.Call("UnityEngine.EnginePlayer.Release", "input");
        // Restores the invariant culture so later tests are not run under the altered one.
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;

        // Exactly one grade is reported, including after a double press.
        Assert.Equal(new[] { grade }, grades);
    }
}
