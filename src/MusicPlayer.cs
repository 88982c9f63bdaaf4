/*
 * Plays background music on two AudioSources on its own GameObject, crossfading by fading the
 * current one out while the next fades in and then swapping them. It plays either a single library
 * track by MusicType, which loops as the track says, or a playlist. Playlist clips play once each,
 * and a watcher coroutine moves to the next clip when one ends. Starting a single track ends any
 * playlist, and starting a playlist stops every running fade and watcher. Fades use unscaled time,
 * so they still run while Time.timeScale is zero.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;

public class MusicPlayer : MonoBehaviour
{
    //musics
    private MusicAudioLibrary musicLibrary;
    /// <summary>
    /// Always the audible source. After a crossfade it swaps roles with nextSource, which is
    /// stopped and left without a clip.
    /// </summary>
    private AudioSource currentSource;
    private AudioSource nextSource;

    private MusicType currentMusicType;
    /// <summary>
    /// Guards both crossfade coroutines; a second fade requested mid-fade waits for the running one, so
    /// the last request is what is heard.
    /// </summary>
    private bool isFading;

    //settings
    private AudioMixerGroup musicMixerGroup;

    //playlist
    private MusicPlaylist currentPlaylist;
    private bool isPlayingPlaylist;
    private Coroutine trackEndCoroutine;
    private bool isWaitingForTrackEnd;
    private bool isPaused;

    public MusicType GetCurrentMusic() { return currentMusicType; }

    public bool IsPlaying() { return currentSource.isPlaying; }


    public void Initialize(MusicAudioLibrary library, AudioMixerGroup mixerGroup)
    {

        musicLibrary = library;
        musicLibrary.Initialize();

        currentSource = gameObject.AddComponent<AudioSource>();
        nextSource = gameObject.AddComponent<AudioSource>();


        musicMixerGroup = mixerGroup;

        ConfigureAudioSource(currentSource);
        ConfigureAudioSource(nextSource);

        currentSource.Stop();
        nextSource.Stop();
    }

    private void ConfigureAudioSource(AudioSource source)
    {
        source.loop = true;
        source.playOnAwake = false;
        source.outputAudioMixerGroup = musicMixerGroup;
    }


    public void PlayMusic(MusicType type, float fadeDuration = 1f)
    {

        StopPlaylist();

        // The same type is not restarted while it is already audible. A playlist clears the type
        // to None, so any track request after a playlist goes through.
        if (currentMusicType == type && currentSource.isPlaying)
            return;

        MusicTrack musicTrack = musicLibrary.GetTrack(type);
        if (musicTrack?.clip == null)
        {
            return;
        }

        // A zero or negative duration cuts straight to the track. All coroutines, including a
        // pending crossfade, are stopped first so none can overwrite this track afterwards.
        if (fadeDuration <= 0f)
        {
            StopAllCoroutines();
            isFading = false;
            nextSource.Stop();
            currentSource.Stop();
            PlayTrack(currentSource, musicTrack);
            currentMusicType = type;
        }
        else
            StartCoroutine(CrossfadeToTrack(musicTrack, fadeDuration));
    }
    IEnumerator CrossfadeToTrack(MusicTrack newTrack, float duration)
    {
        // While a fade runs, the new track waits for it to end.
        while (isFading)
            yield return null;

        isFading = true;

        PlayTrack(nextSource, newTrack);
        nextSource.volume = 0f;

        float elapsed = 0f;
        // Fades from the current level rather than the track's volume, so a fade that starts after
        // SetVolume or a partial fade-out begins where the sound is.
        float startVolumeCurrent = currentSource.volume;

        while (elapsed < duration)
        {
            elapsed += Time.unscaledDeltaTime;
            // With duration 0.5 and elapsed 0.25, t is 0.5, so the old source sits at half its
            // start volume and the new one at half its target. Mathf.Lerp clamps t, so a last
            // frame that overshoots ends at exactly 0 and the target.
            float t = elapsed / duration;
            currentSource.volume = Mathf.Lerp(startVolumeCurrent, 0f, t);
            nextSource.volume = Mathf.Lerp(0f, newTrack.volume, t);
            yield return null;
        }

        currentSource.Stop();
        currentSource.volume = newTrack.volume;
        SwapAudioSources();
        nextSource.Stop();
        nextSource.clip = null;

        // The type is recorded only after the fade, so during a fade the same-type check in
        // PlayMusic still sees the old type.
        currentMusicType = newTrack.musicType;
        isFading = false;
    }

    private void PlayTrack(AudioSource source, MusicTrack track)
    {
        source.clip = track.clip;
        source.volume = track.volume;
        source.loop = track.loop;
        source.Play();
    }

    private void SwapAudioSources()
    {
        AudioSource temp = currentSource;
        currentSource = nextSource;
        nextSource = temp;
    }


    public void StopMusic(float fadeDuration = 0.5f)
    {

        StopPlaylist();
        // A running or waiting crossfade is ended too, so it cannot bring music back after the stop.
        StopAllCoroutines();
        isFading = false;
        nextSource.Stop();

        if (fadeDuration <= 0f)
        {
            currentSource.Stop();
            nextSource.Stop();
        }
        else
            StartCoroutine(FadeOutAndStop(fadeDuration));

    }

    private void StopPlaylist()
    {
        isPlayingPlaylist = false;
        currentPlaylist = null;

        if (trackEndCoroutine != null)
        {
            StopCoroutine(trackEndCoroutine);
            trackEndCoroutine = null;
        }
        isWaitingForTrackEnd = false;
    }

    private IEnumerator FadeOutAndStop(float duration)
    {
        float elapsed = 0f;
        float startVolume = currentSource.volume;

        while (elapsed < duration)
        {
            elapsed += Time.unscaledDeltaTime;
            float t = elapsed / duration;
            currentSource.volume = Mathf.Lerp(startVolume, 0f, t);
            yield return null;
        }

        currentSource.Stop();
        currentSource.volume = startVolume;
    }

    public void PauseMusic()
    {
        currentSource.Pause();
        isPaused = true;
    }

    public void ResumeMusic()
    {
        currentSource.UnPause();
        isPaused = false;
    }

    public void SetVolume(float volume, MusicType? type = null)
    {
        // When a type is given, the volume applies only if that type is current. During a playlist
        // the type is None, so a call naming a real track type is ignored then.
        if (type != null && type != currentMusicType) return;

        currentSource.volume = Mathf.Clamp01(volume);
    }

    //playlist


    public void PlayPlaylist(MusicPlaylist playlist, float fadeDuration = 1f)
    {
        if (playlist == null || playlist.TrackCount == 0)
        {
            Debug.LogWarning("Playlist is null or empty");
            return;
        }

        // Stops every coroutine, both the watcher and any crossfade, so nothing from the previous
        // music can advance or overwrite the new playlist. isFading is cleared because a stopped
        // fade never resets it.
        StopAllCoroutines();
        if (trackEndCoroutine != null)
        {
            StopCoroutine(trackEndCoroutine);
            trackEndCoroutine = null;
        }
        isFading = false;
        isWaitingForTrackEnd = false;

        currentPlaylist = playlist;
        currentPlaylist.Initialize();

        isPlayingPlaylist = true;
        currentMusicType = MusicType.None;

        PlayNextPlaylistTrack(fadeDuration);
    }

    public void NextTrack(float fadeDuration = 1f)
    {
        if (!isPlayingPlaylist || currentPlaylist == null || currentPlaylist.TrackCount == 0)
            return;

        // The watcher is stopped first so a skip and a natural clip end cannot both advance the
        // playlist.
        if (trackEndCoroutine != null)
        {
            StopCoroutine(trackEndCoroutine);
            trackEndCoroutine = null;
        }
        isWaitingForTrackEnd = false;

        PlayNextPlaylistTrack(fadeDuration);
    }

    private void PlayNextPlaylistTrack(float fadeDuration)
    {
        AudioClip nextClip = currentPlaylist.GetNextTrack();

        // A null clip from GetNextTrack is treated as the end of the playlist.
        if (nextClip == null)
        {
            StopMusic(fadeDuration);
            isPlayingPlaylist = false;
            currentPlaylist = null;
            return;
        }

        // Playlist clips always play at volume 0.5 and without looping. Looping off is what lets
        // the source stop so the watcher can advance.
        PlayClipWithCrossfade(nextClip, 0.5f, fadeDuration, false);
    }

    private void PlayClipWithCrossfade(AudioClip clip, float volume, float fadeDuration, bool loop = false)
    {
        if (clip == null)
            return;

        if (fadeDuration <= 0f)
        {
            StopAllCoroutines();
            isFading = false;
            nextSource.Stop();
            currentSource.Stop();
            PlayClipDirect(currentSource, clip, volume, loop);
            currentMusicType = MusicType.None;
            StartTrackEndCheck();
        }
        else
            StartCoroutine(CrossfadeToClip(clip, volume, fadeDuration, loop));
    }

    IEnumerator CrossfadeToClip(AudioClip newClip, float targetVolume, float duration, bool loop)
    {
        while (isFading)
            yield return null;

        isFading = true;

        PlayClipDirect(nextSource, newClip, 0f, loop);
        nextSource.volume = 0f;

        float elapsed = 0f;
        float startVolumeCurrent = currentSource.volume;

        while (elapsed < duration)
        {
            elapsed += Time.unscaledDeltaTime;
            float t = elapsed / duration;
            currentSource.volume = Mathf.Lerp(startVolumeCurrent, 0f, t);
            nextSource.volume = Mathf.Lerp(0f, targetVolume, t);
            yield return null;
        }

        currentSource.Stop();
        currentSource.volume = targetVolume;
        SwapAudioSources();
        nextSource.Stop();
        nextSource.clip = null;

        currentMusicType = MusicType.None;
        isFading = false;

        // The watcher starts only after the fade so it checks the new clip, which is on
        // currentSource after the swap.
        StartTrackEndCheck();
    }

    private void StartTrackEndCheck()
    {
        // Any earlier watcher is stopped so at most one waits on the current clip.
        if (trackEndCoroutine != null)
        {
            StopCoroutine(trackEndCoroutine);
            trackEndCoroutine = null;
        }
        isWaitingForTrackEnd = true;
        trackEndCoroutine = StartCoroutine(WaitForTrackEnd());
    }

    private void PlayClipDirect(AudioSource source, AudioClip clip, float volume, bool loop)
    {
        source.clip = clip;
        source.volume = volume;
        source.loop = loop;
        source.Play();
    }

    private IEnumerator WaitForTrackEnd()
    {
        // A paused source reports not playing, so the check also waits while the music is paused.
        while (currentSource.isPlaying || isPaused)
            yield return null;

        isWaitingForTrackEnd = false;
        // Cleared before calling NextTrack so NextTrack does not try to stop this running
        // coroutine through the stored handle.
        trackEndCoroutine = null;

        if (isPlayingPlaylist && currentPlaylist != null)
        {
            NextTrack(0.5f);
        }
    }
}
