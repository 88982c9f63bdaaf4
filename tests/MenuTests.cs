/*
 * Drives the main menu through the engine harness. It checks each button's localization key and
 * palette colours, and that sound and action depend on the button being interactable. It also
 * covers quitting and the volume sliders, whose steps become linear volumes and mixer decibels
 * that are read back after a reset. The last test fires interface events on the event bus directly
 * and checks that their clips overlap as one-shots.
 */
using TMPro;
using UnityEngine;
using UnityEngine.Localization.Components;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class MenuTests : EngineTest
{
    [Fact]
    public void ButtonsSoundWhileInteractableRunTheirActionAndTakeKeyAndColours()
    {
        Start("MainMenu");
        Button play = Find("Play").GetComponent<Button>();
        Assert.Equal("UI_play", play.GetComponentInChildren<LocalizeStringEvent>().StringReference.TableEntryReference.Key);
        Assert.Equal("UI_exit", Find("Quit").GetComponentInChildren<LocalizeStringEvent>().StringReference.TableEntryReference.Key);
        // The button's selected colour is expected to be the palette's hover colour, not a key of
        // its own.
        Assert.Equal(Scenes.Assets.Palette.GetColor(UIColorKey.ButtonNormal), play.colors.normalColor);
        Assert.Equal(Scenes.Assets.Palette.GetColor(UIColorKey.ButtonHover), play.colors.selectedColor);
        Assert.Equal(Scenes.Assets.Palette.GetColor(UIColorKey.ButtonDisabled), play.colors.disabledColor);

        // With the button disabled, neither the hover nor the click may make a sound, and the
        // scene must stay MainMenu.
        play.interactable = false;
        Engine.Hover(play.gameObject);
        Click("Play");
        Assert.Empty(PlayedSince(0));
        Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);

        play.interactable = true;
        Engine.Hover(play.gameObject);
        Click("Play");
        // Only the first two plays are compared because loading Game can add further clips after
        // the click sound.
        Assert.Equal(new[] { "ui_ButtonHover", "ui_ButtonClick" }, PlayedSince(0).GetRange(0, 2));
        Assert.Equal("Game", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void QuitEndsTheLoop()
    {
        Start("MainMenu");
        Click("Quit");
        Assert.True(Engine.QuitRequested);
    }

    [Fact]
    public void VolumeStepsAreAppliedSavedAndRestoredAtTheNextStart()
    {
        Start("MainMenu");
        // Slider steps map to tenths: 7 becomes 0.7 and the mixer gets 20·log10(0.7) ≈ −3.1 dB,
        // while the SFX slider's 3 also sets the UI volume to 0.3.
        Find("MusicVolume").GetComponent<Slider>().value = 7;
        Find("SFXVolume").GetComponent<Slider>().value = 3;

        AudioSettingsManager settings = ServiceLocator.Get<AudioSettingsManager>();
        Assert.Equal(0.7f, settings.GetMusicVolume(), 5);
        Assert.Equal(0.3f, settings.GetUIVolume(), 5);
        Scenes.Assets.Mixer.GetFloat("MusicVolume", out float decibels);
        Assert.Equal(20f * Mathf.Log10(0.7f), decibels, 3);

        Engine.Reset();
        Start("MainMenu");
        Assert.Equal(7f, Find("MusicVolume").GetComponent<Slider>().value);
        Assert.Equal(0.3f, ServiceLocator.Get<AudioSettingsManager>().GetSFXVolume(), 5);
        // Master was never moved, so 8 is the slider's starting step.
        Assert.Equal(8f, Find("MasterVolume").GetComponent<Slider>().value);
    }

    [Fact]
    public void InterfaceEventsPlayTheirClipsOverEachOther()
    {
        Start("MainMenu");
        EventBus.TriggerButtonHover();
        EventBus.TriggerButtonClick();
        EventBus.TriggerComicFrameChanged();

        Assert.Equal(new[] { "ui_ButtonHover", "ui_ButtonClick", "ui_ComicFrameChange" }, PlayedSince(0));
        Assert.All(Engine.Played, p => Assert.True(p.OneShot));
        Assert.True(Engine.Played[0].Source.isPlaying);
    }
}
