/*
 * Wraps a MusicPlayer that it adds to its own GameObject and picks music from state events on the
 * bus. Menu entry plays menu music after a delay, game start plays the game playlist or a single
 * game track, comic start plays comic music, and the titres event plays menu music. Public methods
 * forward to the player and do nothing before Initialize has created it.
 */
using UnityEngine;
using UnityEngine.Audio;

public class MusicAudioManager : MonoBehaviour
{
    private MusicPlayer musicPlayer;
    private MusicAudioLibrary musicLibrary;
    private MusicPlaylist gameMusicPlaylist;

    public void Initialize(MusicAudioLibrary musicLib, AudioMixerGroup musicGroup, MusicPlaylist musicPlaylist)
    {
        musicLibrary = musicLib;
        gameMusicPlaylist = musicPlaylist;

        gameMusicPlaylist.Initialize();

        musicPlayer = gameObject.AddComponent<MusicPlayer>();
        musicPlayer.Initialize(musicLibrary, musicGroup);

        Debug.Log("[AudioManager] Initialized");
        // Subscribing last means no bus event reaches the handlers before the player exists.
        SubscribeDependencies();
    }

    private void SubscribeDependencies()
    {
        EventBus.OnMenuEnter += DelayedPlayMenuMusic;
        EventBus.OnGameStart += PlayGameMusic;
        EventBus.OnComicStart += PlayComicMusic;
        EventBus.OnTitresStart += PlayMenuMusic;
    }

    private void UnsubscribeDependencies()
    {
        EventBus.OnMenuEnter -= DelayedPlayMenuMusic;
        EventBus.OnGameStart -= PlayGameMusic;
        EventBus.OnComicStart -= PlayComicMusic;
        EventBus.OnTitresStart -= PlayMenuMusic;
    }

    private void PlayMenuMusic()
    {
        PlayMusic(MusicType.MenuMusic, 0.5f);
    }

    private void DelayedPlayMenuMusic()
    {
        // Invoke looks the method up by name, so renaming PlayMenuMusic breaks this delay without
        // a compile error.
        Invoke("PlayMenuMusic", 3.0f);
    }

    private void PlayTitresMusic()
    {
        PlayMusic(MusicType.TitresMusic, 0.5f);
    }

    private void PlayComicMusic()
    {
        // Cancels a pending delayed menu track, so leaving the menu within three seconds does not
        // let menu music replace the comic music.
        CancelInvoke(nameof(PlayMenuMusic));
        PlayMusic(MusicType.ComicMusic, 0.5f);
    }

    public void PlayMusic(MusicType type, float fadeDuration = 0.5f)
    {
        musicPlayer?.PlayMusic(type, fadeDuration);
    }

    public void StopMusic(float fadeDuration = 0.5f)
    {
        musicPlayer?.StopMusic(fadeDuration);
    }

    public void PauseMusic()
    {
        musicPlayer?.PauseMusic();
    }

    public void ResumeMusic()
    {
        musicPlayer?.ResumeMusic();
    }

    public void SetMusicVolume(float volume)
    {
        musicPlayer?.SetVolume(volume);
    }

    public void PlayPlaylist(MusicPlaylist playlist, float fadeDuration = 0.5f)
    {
        if (musicPlayer != null)
        {
            musicPlayer.PlayPlaylist(playlist, fadeDuration);
        }
        else
        {
            Debug.LogWarning("MusicPlayer not initialized");
        }
    }

    public void NextPlaylistTrack(float fadeDuration = 0.5f)
    {
        musicPlayer?.NextTrack(fadeDuration);
    }

    private void PlayGameMusic()
    {
        CancelInvoke(nameof(PlayMenuMusic));
        // A playlist with tracks takes priority over the single GameMusic entry from the library.
        if (gameMusicPlaylist != null && gameMusicPlaylist.TrackCount > 0)
        {
            PlayPlaylist(gameMusicPlaylist, 0.5f);
        }
        else
        {
            PlayMusic(MusicType.GameMusic, 0.5f);
        }
    }

    void OnDestroy()
    {
        UnsubscribeDependencies();
    }
}
