/*
 * Tests the end of a run and the menus around it: falling below y -5, score text and high-score
 * saving, time stopping after the game-over animation, a one-use continue with a 3-2-1 countdown,
 * the pause menu, and the retry and title buttons. A last test checks that showing ads leaves its
 * call in the error log. PlayerPrefs keep their values between loads, so each step of a test
 * builds on the high score stored by the one before.
 */
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class GameOverTests
{
    /// <summary>Ends a run at x by a fall below y -5 and waits for the game-over animation.</summary>
    static void FallAt(float x)
    {
        Game.Load("Main");
        // Clearing the course leaves nothing to catch the hero. The frame after the teleport to y
        // -6 lets the game see the fall.
        Game.Clear();
        Game.Freeze(x);
        Game.Frames(1);
        Game.Hero.transform.position = new Vector3(x, -6, 0);
        Game.Frames(1);
    }

    [Fact]
    public void AFallShowsTheScoreSavesItOnlyWhenHigherAndStopsTimeAfterTheAnimation()
    {
        PlayerPrefs.SetFloat("HighScore", 10);
        // The fall at x 10 scores 10m. That equals the stored 10 and is not higher, so the plain
        // score text shows.
        FallAt(10);
        Assert.Equal("Score 10m", Game.Find<Text>("GameOverScore").text);
        Assert.Equal(1, Time.timeScale);
        // The animation takes about sixty frames; only then does time stop.
        Game.Frames(62);
        Assert.Equal(0, Time.timeScale);

        // 12.5 beats the stored 10, so the record text shows and the value reaches the saved
        // prefs.
        FallAt(12.5f);
        Assert.Equal("NEW RECORD 12.5m", Game.Find<Text>("GameOverScore").text);
        Assert.Contains("HighScore=12.5", Game.SavedPrefs);

        FallAt(5);
        Assert.Equal("Score 5m", Game.Find<Text>("GameOverScore").text);
        Assert.Equal(12.5f, PlayerPrefs.GetFloat("HighScore", 0));
    }

    [Fact]
    public void ContinueWorksOnceWithTheAdAThreeTwoOneFreezeAndPowerMode()
    {
        FallAt(5);
        Game.Frames(62);
        var button = SysControll.GetInstance().continueButton;
        var player = Game.Hero.GetComponent<Player>();
        // One continue lifts the hero to y 2, uses up the single continue and restarts time. It
        // also sets GameOver and PowerMode together, so the hero stays held while the countdown
        // runs.
        button.GetComponent<ClickEvent>().GameOverContinue();
        Assert.Equal(2, Game.Hero.transform.position.y);
        Assert.Equal("Continue : 0", button.GetComponent<Text>().text);
        Assert.Null(GameObject.Find("GameOverButtonsCanvas"));
        Assert.Equal(1, Time.timeScale);
        Assert.Equal("3", Game.Find<Text>("CountDown").text);
        Assert.True(player.GameOver && player.PowerMode);
        // About three seconds of countdown pass; then it is removed and the hero is released.
        Game.Frames(185);
        Assert.Null(GameObject.Find("CountDown"));
        Assert.False(player.GameOver);

        Game.Hero.transform.position = new Vector3(5, 0, 0);
        // With the count at 0, continue changes nothing: the hero stays at y 0 and no countdown
        // starts.
        button.GetComponent<ClickEvent>().GameOverContinue();
        Assert.Equal(0, Game.Hero.transform.position.y);
        Assert.Null(GameObject.Find("CountDown"));

        // Continued during the game-over animation, then paused in the last count.
        FallAt(5);
        Game.Frames(10);
        player = Game.Hero.GetComponent<Player>();
        SysControll.GetInstance().continueButton.GetComponent<ClickEvent>().GameOverContinue();
        Game.Frames(125);
        Assert.Equal(1, Time.timeScale);
        Game.Run("click PauseButton");
        // While paused, the countdown stays on "1" and only ends in the first frame after
        // resuming.
        Game.Frames(60);
        Assert.Equal("1", Game.Find<Text>("CountDown").text);
        Game.Run("click Resume");
        Game.Frames(1);
        Assert.Null(GameObject.Find("CountDown"));
        Assert.False(player.GameOver);
    }

    [Fact]
    public void PauseTogglesThePauseMenuAndTimeAndLineCreateStopsAndAllowsDrawing()
    {
        Game.Load("Main");
        Game.Run("click PauseButton");
        Assert.NotNull(GameObject.Find("PauseUI"));
        Assert.Equal(0, Time.timeScale);
        var x = Game.Hero.transform.position.x;
        // With timeScale 0, ten frames leave the hero's x as it was.
        Game.Frames(10);
        Assert.Equal(x, Game.Hero.transform.position.x);
        Game.Run("click Resume");
        Assert.Null(GameObject.Find("PauseUI"));
        Assert.Equal(1, Time.timeScale);

        var pause = Game.Find<Pause>("PauseButton");
        pause.LineCreateFalse();
        Assert.False(SysControll.GetInstance().LineCreate);
        pause.LineCreateTrue();
        Assert.True(SysControll.GetInstance().LineCreate);
    }

    [Fact]
    public void RetryAndTitleButtonsRestoreTimePlayTheirSoundAndLoadTheScene()
    {
        FallAt(5);
        Game.Frames(62);
        // Stopping sounds first lets Playing(0) show that the Retry button played its own sound.
        SEManager.GetInstance().StopSE();
        Game.Run("click Retry");
        Assert.Equal("Main", Engine.SceneName);
        Assert.Equal(1, Time.timeScale);
        Assert.True(Game.Playing(0));

        FallAt(5);
        Game.Frames(62);
        Game.Run("click ToTitle");
        Assert.Equal("Title", Engine.SceneName);
        Assert.Equal(1, Time.timeScale);

        Game.Load("Main");
        Game.Run("click PauseButton");
        Game.Run("click PauseTitle");
        Assert.Equal("Title", Engine.SceneName);
        Assert.Equal(1, Time.timeScale);
    }

    [Fact]
    public void ShowAdsShowsAnAdWhenOneIsReady()
    {
        var log = new StringWriter();
        var error = System.Console.Error;
        // The error stream is swapped so the ad call can be read from it. The finally block
        // restores it even if ShowAds throws.
        System.Console.SetError(log);
        try
        {
            UnityAdsCustom.ShowAds();
        }
        finally
        {
            System.Console.SetError(error);
        }
        Assert.Contains("Advertisement.Show", log.ToString());
    }
}
