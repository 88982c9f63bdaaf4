using UnityEngine;
using UnityEngine.Audio;

/// <summary>
/// Keeps the four volume levels of the GameSettings asset, applies each to the mixer parameter named
/// like its PlayerPrefs key, and saves every change.
/// </summary>
public class AudioSettingsManager : MonoBehaviour
{
    private GameSettings settings;
    private AudioMixer audioMixer;

    public void Initialize(GameSettings gameSettings, AudioMixer mixer)
    {
        settings = gameSettings;
        audioMixer = mixer;

        settings.Load();
        ApplyVolume("MasterVolume", settings.masterVolume);
        ApplyVolume("MusicVolume", settings.musicVolume);
        ApplyVolume("SFXVolume", settings.sfxVolume);
        ApplyVolume("UIVolume", settings.uiVolume);

        Debug.Log("[AudioSettingsManager] Initialized");
    }

    public float GetMasterVolume() => settings.masterVolume;
    public float GetMusicVolume() => settings.musicVolume;
    public float GetSFXVolume() => settings.sfxVolume;
    public float GetUIVolume() => settings.uiVolume;

    public void SetMasterVolume(float volume)
    {
        settings.masterVolume = volume;
        ApplyAndSave("MasterVolume", volume);
    }

    public void SetMusicVolume(float volume)
    {
        settings.musicVolume = volume;
        ApplyAndSave("MusicVolume", volume);
    }

    public void SetSFXVolume(float volume)
    {
        settings.sfxVolume = volume;
        ApplyAndSave("SFXVolume", volume);
    }

    public void SetUIVolume(float volume)
    {
        settings.uiVolume = volume;
        ApplyAndSave("UIVolume", volume);
    }

    private void ApplyAndSave(string parameter, float volume)
    {
        ApplyVolume(parameter, volume);
        settings.Save();
    }

    /// <summary>
    /// The mixer works in decibels: 1 is 0 dB, 0.5 about -6 dB, and silence is -80 dB.
    /// </summary>
    private void ApplyVolume(string parameter, float volume)
    {
        float decibels = volume > 0.0001f ? 20f * Mathf.Log10(volume) : -80f;
        audioMixer?.SetFloat(parameter, decibels);
    }
}
