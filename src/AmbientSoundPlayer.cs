/*
 * Plays a randomly chosen clip from a pool at random intervals, on an AudioSource it adds to its
 * own GameObject. Awake builds a 2D source, and Start fills the pool once, from the inspector
 * array or else from a Resources folder. Start then launches a coroutine that waits and then
 * plays, over and over. Start, Stop and Restart share one coroutine handle, so at most one loop
 * runs. Pool edits and interval changes take effect from the loop's next wait or pick.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Audio;

public class AmbientSoundPlayer : MonoBehaviour
{
    /// <summary>
    /// Bounds in seconds for the pause before each clip. SetInterval keeps min at 0.1 or more and
    /// max at min or more.
    /// </summary>
    [SerializeField] private float minInterval = 10f;
    [SerializeField] private float maxInterval = 20f;

    [SerializeField] private float volumeMultiplier = 1f;

    [Header("Audio Settings")]
    [SerializeField] private AudioMixerGroup audioMixerGroup;

    [SerializeField] private bool playOnStart = true;

    // Вариант 1: Загружать из Resources
    [SerializeField] private string soundsFolderPath = "Audio/Ambient";

    // Вариант 2: Перетащить клипы в инспекторе
    [Header("Sound Sources")]
    [SerializeField] private AudioClip[] ambientSounds;

    private AudioSource audioSource;
    private Coroutine soundCoroutine;
    private List<AudioClip> loadedSounds = new List<AudioClip>();

    private void Awake()
    {
        audioSource = gameObject.AddComponent<AudioSource>();
        audioSource.playOnAwake = false;
        audioSource.loop = false;
        audioSource.spatialBlend = 0f;

        audioSource.outputAudioMixerGroup = audioMixerGroup;
    }

    private void Start()
    {
        LoadSounds();

        // An empty pool starts nothing here. A later StartAmbientSound call still runs the loop,
        // which only logs warnings until clips are added.
        if (playOnStart && loadedSounds.Count > 0)
        {
            StartAmbientSound();
        }
    }

    private void LoadSounds()
    {
        // Приоритет: прямые ссылки из инспектора
        if (ambientSounds != null && ambientSounds.Length > 0)
        {
            // Clips are appended as they are, null entries included. Those entries are skipped at
            // play time.
            loadedSounds.AddRange(ambientSounds);
            Debug.Log($"[AmbientSoundPlayer] Loaded {loadedSounds.Count} sounds from inspector");
        }
        // Резерв: загрузка из Resources
        else if (!string.IsNullOrEmpty(soundsFolderPath))
        {
            AudioClip[] clips = Resources.LoadAll<AudioClip>(soundsFolderPath);
            if (clips != null && clips.Length > 0)
            {
                loadedSounds.AddRange(clips);
                Debug.Log($"[AmbientSoundPlayer] Loaded {loadedSounds.Count} sounds from Resources/{soundsFolderPath}");
            }
            else
            {
                Debug.LogWarning($"[AmbientSoundPlayer] No sounds found in Resources/{soundsFolderPath}");
            }
        }
    }

    public void StartAmbientSound()
    {
        // Stopping the previous loop first keeps repeated calls from running two overlapping
        // loops.
        if (soundCoroutine != null)
        {
            StopCoroutine(soundCoroutine);
        }

        soundCoroutine = StartCoroutine(PlayRandomSoundRoutine());
    }

    public void StopAmbientSound()
    {
        if (soundCoroutine != null)
        {
            StopCoroutine(soundCoroutine);
            soundCoroutine = null;
        }

        if (audioSource != null && audioSource.isPlaying)
        {
            audioSource.Stop();
        }
    }

    public void RestartAmbientSound()
    {
        StopAmbientSound();
        StartAmbientSound();
    }

    private IEnumerator PlayRandomSoundRoutine()
    {
        while (true)
        {
            // The float overload includes both ends, so the defaults give a pause of 10 to 20
            // seconds. The wait comes before each clip, so nothing plays right after starting.
            float waitTime = Random.Range(minInterval, maxInterval);

            // WaitForSeconds follows Time.timeScale, so a timeScale of 0 holds the loop.
            yield return new WaitForSeconds(waitTime);

            PlayRandomSound();
        }
    }

    private void PlayRandomSound()
    {
        if (loadedSounds.Count == 0)
        {
            Debug.LogWarning("[AmbientSoundPlayer] No sounds available to play");
            return;
        }

        // Случайный выбор звука
        int randomIndex = Random.Range(0, loadedSounds.Count);
        AudioClip clip = loadedSounds[randomIndex];

        // A null entry silently uses up this turn, and the loop waits again before the next pick.
        if (clip != null)
        {
            // Случайная громкость в пределах настроек
            float randomVolume = Random.Range(0.5f, 1f) * volumeMultiplier;

            // Example: a volumeMultiplier of 0.8 gives a volume between 0.4 and 0.8. PlayOneShot
            // lets successive clips overlap instead of cutting each other off.
            audioSource.PlayOneShot(clip, randomVolume);

            Debug.Log($"[AmbientSoundPlayer] Playing: {clip.name} (Volume: {randomVolume:F2})");
        }
    }

    // Публичный метод для проигрывания конкретного звука по индексу
    public void PlaySpecificSound(int index)
    {
        if (index < 0 || index >= loadedSounds.Count)
        {
            Debug.LogWarning($"[AmbientSoundPlayer] Sound index {index} out of range");
            return;
        }

        AudioClip clip = loadedSounds[index];
        if (clip != null)
        {
            audioSource.PlayOneShot(clip, volumeMultiplier);
        }
    }

    // Добавить звук в список во время выполнения
    public void AddSound(AudioClip clip)
    {
        if (clip != null && !loadedSounds.Contains(clip))
        {
            loadedSounds.Add(clip);
            Debug.Log($"[AmbientSoundPlayer] Added sound: {clip.name}");
        }
    }

    // Очистить список звуков
    public void ClearSounds()
    {
        // A running loop keeps going and logs a warning at each interval until clips are added
        // again.
        loadedSounds.Clear();
    }

    // Изменить интервалы во время выполнения
    public void SetInterval(float min, float max)
    {
        minInterval = Mathf.Max(0.1f, min);
        // Example: SetInterval(-5, 0) yields min 0.1 and max 0.1. A wait already under way keeps
        // its old length.
        maxInterval = Mathf.Max(minInterval, max);
    }

    private void OnDestroy()
    {
        StopAmbientSound();
        if (audioSource != null)
        {
            audioSource.Stop();
            Destroy(audioSource);
        }
    }

    // Остановка при выключении объекта
    private void OnDisable()
    {
        StopAmbientSound();
    }

    private void OnEnable()
    {
        // On the first activation OnEnable runs before Start, while the pool is still empty. So
        // only later re-enables restart the loop here.
        if (playOnStart && loadedSounds.Count > 0 && soundCoroutine == null)
        {
            StartAmbientSound();
        }
    }
}
