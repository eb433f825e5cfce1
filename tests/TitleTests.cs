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
}
