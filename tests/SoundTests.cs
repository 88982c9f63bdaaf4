/*
 * Tests the audio services through the engine's record of played clips. Music runs on a
 * MusicAudioManager built from a track library and a three-clip playlist. One long test walks it
 * through crossfades, pausing, skips and instant switches in sequence, so each step starts from
 * the state the previous one left. Other tests cover beat and bar events from a track's tempo, the
 * pool of effect sources, and the ambient player's random pauses and Resources fallback.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class SoundTests : EngineTest
{
    private MusicAudioManager MusicManager(MusicPlaylist playlist, params MusicTrack[] tracks)
    {
        var library = Asset<MusicAudioLibrary>(("tracks", tracks));
        var manager = new GameObject("Music").AddComponent<MusicAudioManager>();
        manager.Initialize(library, null, playlist);
        return manager;
    }

    /// <summary>
    /// Takes the source of the latest play of the clip, since one source can serve several plays.
    /// </summary>
    private static AudioSource Audible(string clip) => Engine.Played.Last(p => p.Clip.name == clip).Source;

    /// <summary>
    /// Lists the clip names of sources still sounding, each source once; this is what the music
    /// checks mean by heard.
    /// </summary>
    private static string[] Heard() => Engine.Played.Select(p => p.Source).Distinct().Where(s => s.isPlaying).Select(s => s.clip.name).ToArray();

    [Fact]
    public void StateEventCrossfadesToItsTrackAndPlaylistMovesOnAndSkips()
    {
        var playlist = Asset<MusicPlaylist>(("tracks", new[] { Clip("game1", 2f), Clip("game2", 2f), Clip("game3", 2f) }));
        MusicAudioManager manager = MusicManager(playlist, new MusicTrack { musicType = MusicType.ComicMusic, clip = Clip("comic", 30f), volume = 0.8f },
            new MusicTrack { musicType = MusicType.MenuMusic, clip = Clip("menu", 30f), volume = 0.8f });

        EventBus.TriggerComicStart();
        Engine.RunSeconds(0.25f);
        AudioSource comic = Audible("comic");
        // Partway through the fade-in the comic track sits between 0.3 and 0.5 of its 0.8 volume,
        // and by 0.75 s it is full.
        Assert.InRange(comic.volume, 0.3f, 0.5f);
        Engine.RunSeconds(0.5f);
        Assert.True(comic.isPlaying);
        Assert.Equal(0.8f, comic.volume, 3);

        EventBus.TriggerGameStart();
        Engine.RunSeconds(1f);
        Assert.False(comic.isPlaying);
        Assert.True(Audible("game1").isPlaying);
        // Each playlist clip lasts 2 s, so one second in game1 is still on and game2 has not
        // started.
        Assert.DoesNotContain("game2", PlayedSince(0));

        // Paused music holds the playlist on its track, and resumes it where it stopped.
        manager.PauseMusic();
        int paused = Engine.Played.Count;
        Engine.RunSeconds(3f);
        Assert.Empty(Heard());
        manager.ResumeMusic();
        Assert.Equal(new[] { "game1" }, Heard());
        Assert.Empty(PlayedSince(paused));

        Engine.RunSeconds(1.75f);
        Assert.True(Audible("game2").isPlaying);

        // A skip while paused fades at once, and a state asked for during that fade follows it.
        Time.timeScale = 0f;
        manager.NextPlaylistTrack(0.5f);
        Engine.RunSeconds(0.25f);
        EventBus.TriggerComicStart();
        Engine.RunSeconds(1.1f);
        Assert.Contains("game3", PlayedSince(0));
        Assert.Equal(new[] { "comic" }, Heard());
        Assert.Equal(0.8f, Audible("comic").volume, 3);

        // Two skips in one crossfade end on the second.
        Time.timeScale = 1f;
        EventBus.TriggerGameStart();
        Engine.RunSeconds(0.6f);
        int before = Engine.Played.Count;
        manager.NextPlaylistTrack(0.5f);
        manager.NextPlaylistTrack(0.5f);
        Engine.RunSeconds(1.1f);
        // GameStart restarts at game1, so two quick skips play game2 and then game3, and only
        // game3 is left sounding.
        Assert.Equal(new[] { "game2", "game3" }, PlayedSince(before));
        Assert.Equal(new[] { "game3" }, Heard());

        Engine.RunSeconds(2f);
        // game3 is the last 2 s track; once it ends nothing plays, because the playlist does not
        // wrap.
        Assert.DoesNotContain(Engine.Played, p => p.Source.isPlaying);

        // A skip past the last track during a crossfade stops the music for good.
        EventBus.TriggerGameStart();
        Engine.RunSeconds(0.6f);
        manager.NextPlaylistTrack(0.5f);
        manager.NextPlaylistTrack(0.5f);
        manager.NextPlaylistTrack(0.5f);
        Engine.RunSeconds(1.6f);
        Assert.Empty(Heard());

        // An instant switch ends a running crossfade, its spare source too, and later fades still run.
        EventBus.TriggerGameStart();
        Engine.RunSeconds(0.6f);
        manager.NextPlaylistTrack(0.5f);
        // With a zero duration the skip is instant, so Heard is checked without running the
        // engine, and the later 0.5 s fade still completes within 0.6 s.
        manager.NextPlaylistTrack(0f);
        Assert.Equal(new[] { "game3" }, Heard());
        EventBus.TriggerGameStart();
        manager.PlayMusic(MusicType.ComicMusic, 0f);
        Assert.Equal(new[] { "comic" }, Heard());
        manager.PlayMusic(MusicType.MenuMusic, 0.5f);
        Engine.RunSeconds(0.6f);
        Assert.Equal(new[] { "menu" }, Heard());
    }

    [Fact]
    public void BeatsFollowTheTrackBpmAndStopWithTheSource()
    {
        var go = new GameObject("Beats");
        var source = go.AddComponent<AudioSource>();
        source.clip = Clip("song", 10f);
        source.Play();
        var beats = go.AddComponent<BeatManager>();
        beats.Initialize();
        var beatTimes = new List<float>();
        var bars = new List<int>();
        beats.OnBeat += n => beatTimes.Add(Time.unscaledTime);
        beats.OnBar += bars.Add;

        beats.StartListening(source, new MusicTrack { bpm = 120f });
        Engine.RunSeconds(4.05f);

        // At 120 bpm a beat falls every 0.5 s, so 4.05 s holds eight beats, each at most 0.02 s
        // after its multiple of 0.5; eight beats make bars 1 and 2, four beats each.
        Assert.Equal(8, beatTimes.Count);
        for (int i = 0; i < beatTimes.Count; i++) Assert.InRange(beatTimes[i] - 0.5f * (i + 1), 0f, 0.02f);
        Assert.Equal(new[] { 1, 2 }, bars);

        source.Stop();
        Engine.Run(2);
        Assert.False(beats.IsRunning);
    }

    [Fact]
    public void GameEventsPlayTheirEffectsOnAPoolOfThreeSources()
    {
        Start("MainMenu");
        EventBus.TriggerGirlWin();
        EventBus.TriggerEnemyLoose();
        EventBus.TriggerGameStageStarted();
        EventBus.TriggerWin();

        Assert.Equal(new[] { "sfx_GirlWin", "sfx_EnemyLoose", "sfx_RoomAdded", "sfx_GlobalWin" }, PlayedSince(0));
        // Four effects on three sources: the fourth reuses the first one's source and logs that
        // all were busy.
        Assert.Equal(3, Engine.Played.Select(p => p.Source).Distinct().Count());
        Assert.Same(Engine.Played[0].Source, Engine.Played[3].Source);
        Assert.Contains(Logs, l => l.text.Contains("All audio sources busy"));

        // After 1.1 s the pool takes two more effects and both play, in order.
        Engine.RunSeconds(1.1f);
        EventBus.TriggerGirlLoose();
        EventBus.TriggerEnemyWin();
        Assert.Equal(new[] { "sfx_GirlLoose", "sfx_EnemyWin" }, PlayedSince(4));
    }

    [Fact]
    public void AmbientSoundsComeAfterRandomPausesUntilStopped()
    {
        Start("Game");
        AmbientSoundPlayer ambient = Find("Ambient").GetComponent<AmbientSoundPlayer>();
        ambient.SetInterval(1f, 2f);
        ambient.RestartAmbientSound();
        int before = Engine.Played.Count;
        Engine.RunSeconds(10.05f);
        var sounds = PlayedSince(before).Where(c => c.StartsWith("ambient_")).ToList();
        // Pauses of 1 to 2 s over 10.05 s allow between 10 / 2 = 5 and 10 / 1 = 10 sounds.
        Assert.InRange(sounds.Count, 5, 10);
        Assert.All(sounds, c => Assert.Contains(c, Scenes.Assets.AmbientClips.Select(a => a.name)));

        ambient.StopAmbientSound();
        before = Engine.Played.Count;
        Engine.RunSeconds(5f);
        Assert.DoesNotContain(PlayedSince(before), c => c.StartsWith("ambient_"));
    }

    [Fact]
    public void AmbientSoundsLoadFromResourcesWhenTheInspectorHasNone()
    {
        Resources.Add("Audio/Ambient", Clip("from_resources", 1f));
        var go = new GameObject("Ambient");
        // The object is inactive while the component is added, so its Awake and OnEnable wait
        // until SetInterval has run; with no clips set in the inspector the clips come from
        // Resources at Audio/Ambient.
        go.SetActive(false);
        go.AddComponent<AmbientSoundPlayer>().SetInterval(0.5f, 0.5f);
        go.SetActive(true);
        Engine.RunSeconds(0.6f);

        Assert.Equal(new[] { "from_resources" }, PlayedSince(0));
    }
}
