/*
 * Xunit tests of the main menu, run on the Play harness. Each test loads MainMenu, presses buttons
 * with Click or Scenes.Click, and checks the windows shown, button states, saved PlayerPrefs,
 * lines logged to Host and the scene that loads next. The high-score test also posts scores to a
 * local server started by StartServer, and checks how the menu behaves after Dispose.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MenuTests : Play
{
    [Fact]
    public void StartResetsTheRunAndSetsTheFirstRunDefaultsOnce()
    {
        PlayerPrefs.SetInt("score", 70);
        Scenes.Load("MainMenu");
        // The first load is expected to reset score 70 to 0 and write the starting values: track 1
        // current and open, Raider owned and chosen, and music on.
        Assert.Equal((1, 1, "Raider", 0, 1, 1), (PlayerPrefs.GetInt("currentTrack"), PlayerPrefs.GetInt("Raider"), PlayerPrefs.GetString("currentCar"),
            PlayerPrefs.GetInt("score"), PlayerPrefs.GetInt("track"), PlayerPrefs.GetInt("musicState")));
        // Changed after the first load, these values must survive the second load, so the defaults
        // are written only once.
        PlayerPrefs.SetInt("track", 4);
        PlayerPrefs.SetInt("musicState", 0);
        Scenes.Load("MainMenu");
        Assert.Equal((4, 0), (PlayerPrefs.GetInt("track"), PlayerPrefs.GetInt("musicState")));
    }

    [Fact]
    public void TrackPickerLocksTracksPagesAndPicksOne()
    {
        PlayerPrefs.SetInt("track", 2);
        Scenes.Load("MainMenu");
        Click("PlayGame");
        // With track 2 saved, bPl2 is clickable, while bPl3 is not and carries a lock picture
        // copy.
        Assert.True(Scenes.Find<Button>("bPl2").interactable);
        Assert.False(Scenes.Find<Button>("bPl3").interactable);
        Assert.True(Shown("bPl3/LockPic(Clone)"));
        Assert.False(Shown("bPl2/LockPic(Clone)"));
        Assert.Equal("Race mode", Text("Desk"));
        Click("bNext");
        Assert.Equal("Battle mode", Text("Desk"));
        // Two Backs from Battle mode pass Race mode and wrap round to Battle mode, which the test
        // expects with LinePic at x -1280.
        Click("bBack");
        Click("bBack");
        Assert.Equal(("Battle mode", -1280f), (Text("Desk"), Scenes.Find<Transform>("LinePic").localPosition.x));
        Click("bPl2");
        Assert.Equal(2, PlayerPrefs.GetInt("currentTrack"));
        Assert.True(Shown("carRaider"));
        Assert.False(Shown("bPl1"));
    }

    [Fact]
    public void CarPickerBuysWhatTheCashCoversAndStartsTheRace()
    {
        PlayerPrefs.SetInt("cash", 600);
        Scenes.Load("MainMenu");
        Click("PlayGame");
        Click("bPl1");
        Assert.Equal("Cash : 600$", Text("Desk"));
        // Raider, owned from the first run, has no buy button. Buggy is not owned yet but can be
        // bought, and Jeep shows only a lock.
        Assert.False(Shown("carRaider/bBuy"));
        Assert.False(Scenes.Find<Button>("carBuggy").interactable);
        Assert.False(Shown("carJeep/bBuy"));
        Assert.True(Shown("carJeep/LockPic(Clone)"));
        // Buying Buggy takes 500 of the 600, leaving 100, and marks Buggy as owned.
        Click("carBuggy/bBuy");
        Assert.Equal((100, 1, "Cash : 100$"), (PlayerPrefs.GetInt("cash"), PlayerPrefs.GetInt("Buggy"), Text("Desk")));
        // Choosing the car shows the loading splash, and one frame later World1 must be loaded
        // with Buggy as the player's car.
        Scenes.Click("carBuggy");
        Assert.NotNull(GameObject.Find("SplashLoading(Clone)"));
        Scenes.Frame();
        Assert.Equal(("World1", "Buggy"), (Scenes.Level, PlayerPrefs.GetString("currentCar")));
        Assert.Equal("Buggy(Clone)", Player.name);
    }

    [Fact]
    public void HelpTogglesItsPagesAndCloses()
    {
        Scenes.Load("MainMenu");
        Click("HelpGame");
        Assert.Contains("be the first at the finish", Text("Desk"));
        // Next flips between two pages, so a second Next returns to the first.
        Click("bNext");
        Assert.Contains("Arrow Keys = Drive", Text("Desk"));
        Click("bNext");
        Assert.Contains("be the first at the finish", Text("Desk"));
        Click("bOk");
        Assert.False(Shown("Desk"));
    }

    [Fact]
    public void AboutClosesAndANewWindowClosesTheOneBefore()
    {
        Scenes.Load("MainMenu");
        Click("AboutGame");
        Click("bOk");
        Assert.False(Shown("bOk"));
        Click("AboutGame");
        // Opening Help while About is open must close About, leaving a single bOk, the one on the
        // Help window.
        Click("HelpGame");
        Assert.Single(Scenes.Shown(), o => o.name == "bOk");
        Assert.True(Shown("WinHelp(Clone)/bOk"));
        Assert.True(Shown("bFullScreen"));
    }

    [Fact]
    public void HighScoresShowTheBestTenAndStayOpenWhenTheServerIsDown()
    {
        int port = StartServer();
        // Scores of 10 to 110 are posted for one game and 999 for another. The form-encoded +
        // signs become the spaces seen in the logged game name.
        for (int i = 1; i <= 11; i++) { Post(port, "myState=write&sendGame=Heat+sand+race&sendName=P" + i + "&sendScores=" + i * 10); }
        Post(port, "myState=write&sendGame=Other&sendName=X&sendScores=999");
        Scenes.Load("MainMenu");
        Click("ScoreGame");
        // Only the best ten of this game are listed, highest first, so P1's 10 and the other
        // game's 999 are left out.
        Assert.Equal("P11\nP10\nP9\nP8\nP7\nP6\nP5\nP4\nP3\nP2\n", Text("PlayerName"));
        Assert.StartsWith("110\n100\n", Text("PlayerScore"));
        Click("bAllScores");
        Assert.Contains(Host.Logged, l => l.StartsWith("OpenURL: http://highscores.racegames.example/hiscores.php?sendGame=Heat sand race"));
        Assert.False(Shown("bAllScores"));
        // After Dispose, the menu is expected to log a connection error and keep the score window
        // open.
        Dispose();
        Click("ScoreGame");
        Assert.True(Shown("bAllScores"));
        Assert.Contains(Host.Logged, l => l.StartsWith("Error connection!"));
    }

    [Fact]
    public void LinksQuitAndFullScreen()
    {
        Scenes.Load("MainMenu");
        Click("MoreGames");
        Click("goY8");
        // MoreGames opens the home site before goY8 opens its own page.
        Assert.Equal(new[] { "OpenURL: http://www.gamehome.example", "OpenURL: http://www.y8.com/games/crazy_demolition" }, Host.Logged);
        Click("bFullScreen");
        Assert.True(Screen.fullScreen);
        // The F key is expected to turn full screen back off by the next frame.
        Host.Press('F');
        Scenes.Frame();
        Assert.False(Screen.fullScreen);
        Click("QuitGame");
        Assert.True(Host.QuitAsked);
    }
}
