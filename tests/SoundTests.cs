/*
 * Tests the sound managers: SEManager's one-shot, continuous, stop and volume calls across its
 * four audio sources, and BGMManager starting a named looping clip.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class SoundTests
{
    [Fact]
    public void SEManagerPlaysOneShotsOnSourceZeroCyclesTheOthersStopsThemAndSetsVolume()
    {
        Game.Load("Title");
        var se = SEManager.GetInstance();
        var sources = se.GetComponents<AudioSource>();
        var clip = new AudioClip("draw");
        // Four continuous calls over eleven frames, then StopSE leaves no source playing.
        for (int i = 0; i < 4; i++) se.ContinuousSE(clip);
        Game.Frames(11);
        se.StopSE();
        Assert.DoesNotContain(sources, s => s.isPlaying);

        se.ContinuousSE(clip);
        se.ContinuousSE(clip);
        // After a stop, two continuous calls start sources 1 and 2; source 0 is left for StartSE.
        Assert.Equal(new[] { false, true, true, false }, sources.Select(s => s.isPlaying));
        se.StartSE(clip);
        Assert.True(sources[0].isPlaying);
        se.ChangeVolume(0.7f);
        Assert.All(sources, s => Assert.Equal(0.7f, s.volume));
    }

    [Fact]
    public void BGMManagerPlaysAClipByNameAtTheNextVolume()
    {
        Game.Load("Title");
        var bgm = BGMManager.GetInstance();
        // The volume is set before StartBGM, which applies it to the new clip.
        bgm.NextAudioVolume = 0.4f;
        bgm.StartBGM("Stage3");
        Assert.Equal("Stage3", bgm.MainAudioSource.clip.name);
        Assert.Equal(0.4f, bgm.MainAudioSource.volume);
        Assert.True(bgm.MainAudioSource.isPlaying && bgm.MainAudioSource.loop);
    }
}
