/*
 * Builds the main menu: Play and Quit buttons, then master, music and SFX sliders and a language
 * dropdown, all stacked inside a settings rect 200 units below the canvas centre.
 */
using TMPro;
using UnityEngine;

/// <summary>
/// The main menu: Play and Quit, the master, music and effects volumes, and the language.
/// </summary>
public static class MainMenuScene
{
    public static void Build(GameAssets assets)
    {
        Transform canvas = Ui.Canvas().transform;
        Ui.ActionButton("Play", canvas, ButtonAction.StartGame, 0f, 200f);
        Ui.ActionButton("Quit", canvas, ButtonAction.Quit, 0f, 100f);

        Transform settings = Make.Rect("Settings", canvas, 600f, 400f).transform;
        settings.localPosition = new Vector3(0f, -200f, 0f);
        // Within the settings rect, the sliders sit at y 100, 50 and 0 and the dropdown at −50.
        Ui.VolumeSlider("MasterVolume", settings, VolumeSlider.VolumeType.Master, 100f);
        Ui.VolumeSlider("MusicVolume", settings, VolumeSlider.VolumeType.Music, 50f);
        Ui.VolumeSlider("SFXVolume", settings, VolumeSlider.VolumeType.SFX, 0f, alsoUi: true);

        TMP_Dropdown language = Ui.Dropdown("Language", settings, -50f);
        Make.Add<LanguageDropdown>(language.gameObject, ("dropdown", language));
    }
}
