/*
 * Plays gameplay sound effects from a library through a small pool of three AudioSources on its
 * own GameObject. Initialize builds the pool, then a handler per effect type, then attaches
 * handlers to the matching bus events. Each play takes a source from the queue of free ones, plays
 * the clip as a one-shot, and queues the source again once the clip's length has passed. When
 * every source is busy, the first one created is stopped and reused.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;

public class SFXAudioManager : MonoBehaviour
{
    private SFXAudioLibrary audioLibrary;
    /// <summary>
    /// Every pooled source. Used to find an idle source when the queue is empty and to clean up on
    /// destroy.
    /// </summary>
    private List<AudioSource> audioSources = new List<AudioSource>();
    /// <summary>
    /// Sources held as free. A source is dequeued on use and queued again by ReturnAudioSource.
    /// </summary>
    private Queue<AudioSource> availableSources = new Queue<AudioSource>();

    /// <summary>
    /// Read only in Initialize, so changing it later does not resize the pool.
    /// </summary>
    private int maxAudioSources = 3;

    private Dictionary<SFXEventType, Action> eventHandlers;

    public void Initialize(SFXAudioLibrary library, AudioMixerGroup sfxGroup)
    {
        audioLibrary = library;

        for (int i = 0; i < maxAudioSources; i++)
        {
            AudioSource source = gameObject.AddComponent<AudioSource>();
            source.playOnAwake = false;
            source.loop = false;
            source.outputAudioMixerGroup = sfxGroup;
            audioSources.Add(source);
            availableSources.Enqueue(source);
        }

        Debug.Log("[SFXAudioManager] SFXAudioManager initialized");

        InitializeEventHandlers();
        SubscribeAllEvents();
    }

    private void InitializeEventHandlers()
    {
        // The handlers are kept in a dictionary because removing a lambda from an event needs the
        // same delegate instance that was added. Fresh lambdas in UnsubscribeAllEvents would
        // remove nothing.
        eventHandlers = new Dictionary<SFXEventType, Action>
        {
            { SFXEventType.GirlWin, () => PlaySFX(SFXEventType.GirlWin) },
            { SFXEventType.GirlLoose, () => PlaySFX(SFXEventType.GirlLoose) },
            { SFXEventType.EnemyWin, () => PlaySFX(SFXEventType.EnemyWin) },
            { SFXEventType.EnemyLoose, () => PlaySFX(SFXEventType.EnemyLoose) },
            { SFXEventType.EnemyAttack, () => PlaySFX(SFXEventType.EnemyAttack) },
            { SFXEventType.EnemyAttackEnemy, () => PlaySFX(SFXEventType.EnemyAttackEnemy) },
            { SFXEventType.EnemyAttacGirl, () => PlaySFX(SFXEventType.EnemyAttacGirl) },
            { SFXEventType.EnemyFailAttack, () => PlaySFX(SFXEventType.EnemyFailAttack) },
            { SFXEventType.RoomAdded, () => PlaySFX(SFXEventType.RoomAdded) },
            { SFXEventType.GlobalWin, () => PlaySFX(SFXEventType.GlobalWin) },
        };
    }

    private void SubscribeAllEvents()
    {
        // Each key is wired by its own case, so a new SFXEventType needs a case here and in
        // UnsubscribeAllEvents or the bus never plays it.
        foreach (var kvp in eventHandlers)
        {
            switch (kvp.Key)
            {
                case SFXEventType.RoomAdded:
                    EventBus.OnGameStageStarted += kvp.Value;
                    break;

                case SFXEventType.GlobalWin:
                    EventBus.OnWin += kvp.Value;
                    break;

                case SFXEventType.GirlWin:
                    EventBus.OnGirlWin += kvp.Value;
                    break;

                case SFXEventType.GirlLoose:
                    EventBus.OnGirlLoose += kvp.Value;
                    break;

                case SFXEventType.EnemyWin:
                    EventBus.OnEnemyWin += kvp.Value;
                    break;

                case SFXEventType.EnemyLoose:
                    EventBus.OnEnemyLoose += kvp.Value;
                    break;

                case SFXEventType.EnemyAttack:
                    break;
                case SFXEventType.EnemyAttackEnemy:
                    break;
                case SFXEventType.EnemyAttacGirl:
                    break;
                case SFXEventType.EnemyFailAttack:
                    break;

                default:
                    Debug.LogWarning($"[SFXAudioManager] unknown sfx type: {kvp.Key}");
                    break;
            }
        }
    }

    private void UnsubscribeAllEvents()
    {
        foreach (var kvp in eventHandlers)
        {
            switch (kvp.Key)
            {
                case SFXEventType.RoomAdded:
                    EventBus.OnGameStageStarted -= kvp.Value;
                    break;

                case SFXEventType.GlobalWin:
                    EventBus.OnWin -= kvp.Value;
                    break;

                case SFXEventType.GirlWin:
                    EventBus.OnGirlWin -= kvp.Value;
                    break;

                case SFXEventType.GirlLoose:
                    EventBus.OnGirlLoose -= kvp.Value;
                    break;

                case SFXEventType.EnemyWin:
                    EventBus.OnEnemyWin -= kvp.Value;
                    break;

                case SFXEventType.EnemyLoose:
                    EventBus.OnEnemyLoose -= kvp.Value;
                    break;
            }
        }
    }

    private void PlaySFX(SFXEventType eventType)
    {
        if (audioLibrary == null)
            return;

        // Nothing plays when the library has no entry for the type or the entry has no clip.
        var clipData = audioLibrary.GetClipForEvent(eventType);
        if (clipData != null && clipData.clip != null)
        {
            AudioSource source = GetAvailableAudioSource();
            // Volume is set on the source itself, so it also applies to any one-shot still playing
            // on that source.
            source.volume = clipData.volume;

            source.PlayOneShot(clipData.clip);

            if (source != null)
                StartCoroutine(ReturnSourceAfterPlay(source, clipData.clip.length));
        }
    }

    private IEnumerator ReturnSourceAfterPlay(AudioSource source, float clipLength)
    {
        // WaitForSeconds uses scaled time, so while GameManager holds Time.timeScale at zero the
        // source is not returned until time resumes.
        yield return new WaitForSeconds(clipLength);
        ReturnAudioSource(source);
    }

    private AudioSource GetAvailableAudioSource()
    {

        if (availableSources.Count > 0)
        {
            return availableSources.Dequeue();
        }

        // When the queue is empty, a source that has finished is reused directly, without going
        // back through the queue.
        foreach (var source in audioSources)
        {
            if (!source.isPlaying)
            {
                return source;
            }
        }


        // The fallback always takes index 0, the first source created, and cuts off whatever it
        // plays.
        AudioSource oldest = audioSources[0];
        oldest.Stop();

        Debug.LogWarning("[SFXAudioManager] All audio sources busy. Stopping oldest source: " + oldest.name);
        return oldest;
    }

    private void ReturnAudioSource(AudioSource source)
    {
        // Contains prevents a source from being queued twice when several plays return it; a source
        // still playing was taken again, and its latest play returns it.
        if (source != null && !source.isPlaying && !availableSources.Contains(source))
        {
            availableSources.Enqueue(source);
        }
    }

    void OnDestroy()
    {
        // Unsubscribing first stops bus events from reaching PlaySFX while the sources are being
        // destroyed.
        UnsubscribeAllEvents();

        availableSources.Clear();

        foreach (var source in audioSources)
        {
            if (source != null)
            {
                source.Stop();
                // Destroy on the source removes only the AudioSource component, not the
                // GameObject.
                Destroy(source);
            }
        }
        audioSources.Clear();
    }
}
