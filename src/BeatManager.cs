using UnityEngine;
using UnityEngine.Events;
using System;
using System.Collections;

/// <summary>
/// Simple beat manager that detects beats based on the playing audio
/// </summary>
public class BeatManager : MonoBehaviour
{
    // Events that other scripts can subscribe to
    public event Action<int> OnBeat;
    public event Action<int> OnBar;
    
    /// <summary>
    /// Listens to an AudioSource that something else is playing and raises OnBeat and OnBar counts
    /// on the DSP clock.
    /// </summary>
    private AudioSource targetAudioSource;
    private MusicTrack currentTrack;
    
    // Timing
    private double nextBeatTime = 0;
    private float secondsPerBeat;
    private int currentBeatCount = 0;
    
    // State
    private bool isRunning = false;
    private Coroutine beatProcessCoroutine;
    private bool isPaused = false;
    
    // Properties
    public bool IsRunning { get { return isRunning; } }
    /// <summary>
    /// Falls back to 120 BPM when no track is set.
    /// </summary>
    public float CurrentBPM { get { return currentTrack != null ? currentTrack.bpm : 120f; } }
    public int CurrentBeat { get { return currentBeatCount; } }
    
    public void Initialize()
    {
        isRunning = false;
        Debug.Log("[BeatManager] Initialized");
    }
    
    /// <summary>
    /// Start listening to a playing audio source
    /// </summary>
    public void StartListening(AudioSource audioSource, MusicTrack track)
    {
        if (audioSource == null || track == null)
        {
            Debug.LogError("[BeatManager] Cannot start listening - invalid parameters");
            return;
        }
        
        StopListening();
        
        targetAudioSource = audioSource;
        currentTrack = track;
        
        // Calculate timing
        secondsPerBeat = 60f / track.bpm;
        currentBeatCount = 0;
        
        // Initialize next beat time based on current audio position
        double dspTime = AudioSettings.dspTime;
        double audioTime = audioSource.time;
        // Time left until the next beat boundary. At 0.5 s per beat with the clip at 3.2 s, it is
        // 0.5 - 0.2 = 0.3 s. The beat count restarts at 0 whatever the clip position.
        double timeToNextBeat = secondsPerBeat - (audioTime % secondsPerBeat);
        
        nextBeatTime = dspTime + timeToNextBeat;
        
        // Start the beat checking coroutine
        isRunning = true;
        beatProcessCoroutine = StartCoroutine(ProcessBeats());
    }
    
    /// <summary>
    /// Stop listening to audio
    /// </summary>
    public void StopListening()
    {
        if (beatProcessCoroutine != null)
        {
            StopCoroutine(beatProcessCoroutine);
            beatProcessCoroutine = null;
        }
        
        isRunning = false;
        currentBeatCount = 0;
    }
    
    /// <summary>
    /// Main beat processing loop
    /// </summary>
    private IEnumerator ProcessBeats()
    {
        // The loop ends once the source stops playing, which includes AudioSource.Pause.
        while (isRunning && targetAudioSource != null && targetAudioSource.isPlaying)
        {
            // Check if we should process beats
            if (isPaused)
            {
                yield return null;
                continue;
            }
            
            // Wait until next beat time
            while (AudioSettings.dspTime < nextBeatTime && targetAudioSource.isPlaying && !isPaused)
            {
                yield return null;
            }
            
            // If not paused, process the beat
            if (!isPaused)
            {
                // Double-check audio is still playing
                if (!targetAudioSource.isPlaying)
                    break;
                
                // Count the beat
                currentBeatCount++;
                
                // Fire beat event
                OnBeat?.Invoke(currentBeatCount);
                
                // Fire bar event (every 4 beats)
                if (currentBeatCount % 4 == 0)
                {
                    // Bars assume 4/4. Beat 8 reports bar 2.
                    OnBar?.Invoke(currentBeatCount / 4);
                }
                
                // Calculate next beat time
                nextBeatTime += secondsPerBeat;
            }
        }
        
        // If we stopped because audio ended, clean up
        if (targetAudioSource != null && !targetAudioSource.isPlaying)
        {
            StopListening();
        }
    }
    
    /// <summary>
    /// Handle application pause
    /// </summary>
    void OnApplicationPause(bool pauseStatus)
    {
        // While paused the beat time does not move forward, so after resuming, beats that came due
        // during the pause fire one per frame until the count catches up.
        isPaused = pauseStatus;
        
        if (!pauseStatus && targetAudioSource != null && targetAudioSource.isPlaying)
        {
            // Resume listening if we were paused
            if (!isRunning)
            {
                StartListening(targetAudioSource, currentTrack);
            }
        }
    }
    
    /// <summary>
    /// Clean up when destroyed
    /// </summary>
    void OnDestroy()
    {
        StopListening();
    }
}
