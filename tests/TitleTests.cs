/*
 * Tests the title scene: the stored high score, the title music, the start button and the option
 * scrollbars. It also checks that a volume stored by one run of the example process returns at the
 * next, and that IconPreview builds its icon children.
 */
using System.Diagnostics;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class TitleTests
{
    [Fact]
    public void TitleShowsTheSavedHighScoreAndPlaysTheTitleMusic()
    {
        PlayerPrefs.SetFloat("HighScore", 12.5f);
        Game.Load("Title");
        Assert.Equal("HighScore : 12.5m", Game.Find<Text>("HighScore").text);
        var music = BGMManager.GetInstance().MainAudioSource;
        Assert.Equal("Login-022417", music.clip.name);
        Assert.True(music.isPlaying && music.loop);
    }

    [Fact]
    public void StartButtonPlaysItsSoundRestoresTimeAndLoadsMain()
    {
        Game.Load("Title");
        SEManager.GetInstance().StopSE();
        // Time is stopped first, so timeScale 1 afterwards shows that the start button restored
        // it.
        Time.timeScale = 0;
        Game.Run("click StartButton");
        Assert.Equal("Main", Engine.SceneName);
        Assert.Equal(1, Time.timeScale);
        Assert.True(Game.Playing(0));
        Assert.NotNull(GameObject.Find("Player"));
    }

    [Fact]
    public void OptionsSetAndStoreTheVolumesAndGiveThemBackToTheScrollbars()
    {
        Game.Load("Title");
        Game.Run("click OptionButton");
        Assert.NotNull(GameObject.Find("OptionUI"));
        // The BGM slider sets both the playing volume and NextAudioVolume; the SE slider sets
        // every SE source.
        Game.Run("slide BGMScrollbar 0.3");
        Game.Run("slide SEScrollbar 0.2");
        Assert.Equal(0.3f, BGMManager.GetInstance().MainAudioSource.volume);
        Assert.Equal(0.3f, BGMManager.GetInstance().NextAudioVolume);
        Assert.All(SEManager.GetInstance().GetComponents<AudioSource>(), source => Assert.Equal(0.2f, source.volume));
        Game.Run("click BackButton");
        Assert.Null(GameObject.Find("OptionUI"));
        Assert.Contains("SEVolume=0.2", Game.SavedPrefs);

        Game.Load("Title");
        Game.Run("click OptionButton");
        // One frame after opening the options, the scrollbars hold the stored values.
        Game.Frames(1);
        Assert.Equal(0.3f, Game.Find<Scrollbar>("BGMScrollbar").value);
        Assert.Equal(0.2f, Game.Find<Scrollbar>("SEScrollbar").value);
    }

    /// <summary>Two starts of the example: the first has nothing stored, so no high score shows;
    /// the volume it stores is the music's at the second.</summary>
    [Fact]
    public void StoredMusicVolumeComesBackAtTheNextStart()
    {
        // A fresh temporary name, deleted at once, means the first start finds no stored prefs.
        var prefs = Path.GetTempFileName();
        File.Delete(prefs);
        string Start(string input)
        {
            var info = new ProcessStartInfo("dotnet", Path.Combine(System.AppContext.BaseDirectory, "Example.dll")) { RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true };
            info.Environment["PLAYERPREFS_PATH"] = prefs;
            using var process = Process.Start(info);
            // Closing stdin after the commands lets the example reach the end of its input and
            // exit.
            process.StandardInput.Write(input);
            process.StandardInput.Close();
            // Standard error is drained in the background, so a full error pipe cannot stall the
            // child while standard output is read to the end.
            process.StandardError.ReadToEndAsync();
            var output = process.StandardOutput.ReadToEnd();
            process.WaitForExit();
            return output;
        }
        var first = Start("show\nclick OptionButton\nslide BGMScrollbar 0.3\nclick BackButton\n");
        Assert.DoesNotContain("HighScore", first);
        // The first start plays at the default 0.50; the 0.30 it stores is what the second start
        // uses.
        Assert.Contains("bgm: Login-022417 volume 0.50", first);
        Assert.Contains("bgm: Login-022417 volume 0.30", Start("show\n"));
        File.Delete(prefs);
    }

    [Fact]
    public void IconPreviewMakesOneImageChildPerSprite()
    {
        Game.Load("Title");
        var icons = Game.Find<IconPreview>("Icons");
        var children = Game.Children("Icons");
        // One child per sprite, named icon plus its index, each a RectTransform holding that
        // sprite in its Image.
        Assert.Equal(new[] { "icon0", "icon1", "icon2" }, children.Select(c => c.name));
        Assert.Equal(icons.icons, children.Select(c => c.GetComponent<Image>().sprite));
        Assert.All(children, c => Assert.IsType<RectTransform>(c));
    }
}
