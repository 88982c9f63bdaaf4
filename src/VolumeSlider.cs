/*
 * Binds a Slider to one AudioSettingsManager channel in ten whole steps. Start reads the stored
 * 0–1 volume, scales it to the slider and writes it back, and each later change is divided back to
 * 0–1. An SFX slider also drives the UI volume when sfx_ui_slider is set. If the manager is
 * absent, Start stops before the slider is configured or colored.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Slider))]
public class VolumeSlider : MonoBehaviour {
    private Slider slider;
    public enum VolumeType { Master, Music, SFX, UI }
    [SerializeField] private VolumeType volumeType;

    private AudioSettingsManager settingsManager;
    private const int maxStep = 10; // максимальный шаг ползунка

    [SerializeField] private bool sfx_ui_slider;

    private void Start() {
        settingsManager = ServiceLocator.Get<AudioSettingsManager>();
        
        if (settingsManager == null) {
            return;
        }

        slider = GetComponent<Slider>();
        slider.minValue = 0;
        slider.maxValue = maxStep;
        slider.wholeNumbers = true;

        slider.onValueChanged.AddListener(OnVolumeChanged);

        // Инициализация начального значения
        float volume = volumeType switch {
            VolumeType.Master => settingsManager.GetMasterVolume(),
            VolumeType.Music => settingsManager.GetMusicVolume(),
            VolumeType.SFX => settingsManager.GetSFXVolume(),
            VolumeType.UI => settingsManager.GetUIVolume(),
            _ => 0.8f
        };

        // A stored 0.73 becomes 7.3, wholeNumbers rounds it to 7, and the explicit call then saves
        // 0.7, so stored values snap to tenths. The call also applies the value when setting it
        // raised no change event.
        slider.value = volume * maxStep;
        OnVolumeChanged(slider.value);

        ApplyColorsFromPalette();
    }

    private void OnVolumeChanged(float value) {
        if (settingsManager == null) {
            return;
        }

        float normalizedValue = value / maxStep; // приведение 0–10 → 0.0–1.0

        switch (volumeType) {
            case VolumeType.Master:
                settingsManager.SetMasterVolume(normalizedValue);
                break;
            case VolumeType.Music:
                settingsManager.SetMusicVolume(normalizedValue);
                break;
            case VolumeType.SFX:
                settingsManager.SetSFXVolume(normalizedValue);

                // With the flag set, the UI channel follows the SFX slider; for example, step 6
                // sets both to 0.6.
                if (sfx_ui_slider) {
                    settingsManager.SetUIVolume(normalizedValue);
                }
                break;
            case VolumeType.UI:
                settingsManager.SetUIVolume(normalizedValue);
                break;
        }
    }

    private void ApplyColorsFromPalette() {
        var colorPaletteManager = ServiceLocator.Get<ColorPaletteManager>();
        if (colorPaletteManager == null) {
            Debug.LogWarning("ColorPaletteManager not available, using default colors");
            return;
        }

        // Same palette mapping as UIToggle but without a selected color. The struct copy must be
        // assigned back to take effect.
        var colors = slider.colors;
        colors.normalColor = colorPaletteManager.GetColor(UIColorKey.ButtonNormal);
        colors.highlightedColor = colorPaletteManager.GetColor(UIColorKey.ButtonHover);
        colors.pressedColor = colorPaletteManager.GetColor(UIColorKey.ButtonClick);
        colors.disabledColor = colorPaletteManager.GetColor(UIColorKey.ButtonDisabled);
        slider.colors = colors;
    }
}
