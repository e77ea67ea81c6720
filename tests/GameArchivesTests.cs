/*
 * Checks how GameArchives.Init rebuilds map grades, passed and crown counts, a saved flag and
 * jigsaw progress from saved ints. Each test uses its own freshly loaded game and a new data
 * folder, and seeds values with PlayerPrefs.SetInt before calling Init so that Init reads them.
 */
using Xunit;

public class GameArchivesTests
{
    [Fact]
    public void FirstLaunchOpensEveryMapUngradedWithoutSavingThem()
    {
        FreshGame game = new FreshGame();
        game.Call("GameArchives.Init");

        for (int map = 1; map <= 25; map++)
        {
            // Keys run from "1001" to "1025". The second argument, (map - 1) / 5, puts maps 1–5 in
            // group 0, maps 6–10 in group 1, and so on up to maps 21–25 in group 4.
            Assert.Equal(0, game.Call("GameArchives.GetGarde", (1000 + map).ToString(), (map - 1) / 5));
        }
        Assert.Equal(0, game.Call("GameArchives.GetPassLevelCount"));
        // Ungraded maps are not written to saved data on first launch.
        Assert.Equal(false, game.Call("UnityEngine.PlayerPrefs.HasKey", "1001"));
        Assert.Equal(0, game.Call("GameArchives.GetJigsawGarde", "101001"));
        // The first picture opens at 0 pieces; the second stays locked at -1.
        Assert.Equal(-1, game.Call("GameArchives.GetJigsawGarde", "101002"));
    }

    [Fact]
    public void SavedGradesComeBack()
    {
        FreshGame game = new FreshGame();
        game.Call("UnityEngine.PlayerPrefs.SetInt", "1001", 4);
        game.Call("UnityEngine.PlayerPrefs.SetInt", "1002", 2);
        game.Call("GameArchives.Init");

        Assert.Equal(4, game.Call("GameArchives.GetGarde", "1001", 0));
        Assert.Equal(2, game.Call("GameArchives.GetGarde", "1002", 0));
        // Two saved grades mean two passed maps.
        Assert.Equal(2, game.Call("GameArchives.GetPassLevelCount"));
        // Of the grades 4 and 2, only the 4 counts as a crown.
        Assert.Equal(1, game.Call("GameArchives.GetAllCrownCount"));
    }

    [Fact]
    public void TheSavedEndlessUnlockWindowsFlagComesBackOnItsOwn()
    {
        FreshGame game = new FreshGame();
        // Only the window flag's key is seeded; the unlock flag reads a separate key.
        game.Call("UnityEngine.PlayerPrefs.SetInt", "GA-sIsPopupEndlessUnlockWindows", 1);
        game.Call("GameArchives.Init");

        Assert.Equal(1, game.Type("GameArchives").GetProperty("IsPopupEndlessUnlockWindows").GetValue(null));
        Assert.Equal(0, game.Type("GameArchives").GetProperty("IsPopupEndlessUnlock").GetValue(null));
    }

    [Theory]
    [InlineData(3, 0)]
    [InlineData(2, -1)]
    public void InitJigaswOpensTheNextPictureOnlyWhenEverySavedOneIsComplete(int firstPicturePieces, int nextPicture)
    {
        FreshGame game = new FreshGame();
        game.Call("UnityEngine.PlayerPrefs.SetInt", "GA_Jigasw_101001", firstPicturePieces);
        game.Call("GameArchives.Init");

        Assert.Equal(firstPicturePieces, game.Call("GameArchives.GetJigsawGarde", "101001"));
        Assert.Equal(nextPicture, game.Call("GameArchives.GetJigsawGarde", "101002"));
    }
}
