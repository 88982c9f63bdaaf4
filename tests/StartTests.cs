/*
 * Starts scenes through the bootstrap and checks the services it registers in ServiceLocator: each
 * one is present, a second bootstrap is discarded, and the services outlive scene loads. Each
 * SceneLoader entry point is run in turn and checked against the scene name and game state it
 * should set. Music is checked to follow those states.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class StartTests : EngineTest
{
    [Fact]
    public void BootstrapStartsEveryServiceOnceAndKeepsThemAcrossScenes()
    {
        Scenes.Start("MainMenu");

        Assert.NotNull(ServiceLocator.Get<ProgressManager>().gameConfig);
        Assert.Equal(Scenes.Assets.Palette.GetColor(UIColorKey.ButtonHover), ServiceLocator.Get<ColorPaletteManager>().GetColor(UIColorKey.ButtonHover));
        Assert.True(Scenes.Assets.Mixer.GetFloat("MusicVolume", out _));
        Assert.NotNull(ServiceLocator.Get<MusicAudioManager>().GetComponent<MusicPlayer>());
        Assert.NotNull(ServiceLocator.Get<SFXAudioManager>());
        Assert.NotNull(ServiceLocator.Get<UIAudioManager>());
        Assert.True(ServiceLocator.Get<LocalizationManager>().IsInitialized());
        Assert.NotNull(ServiceLocator.Get<BeatManager>());
        Assert.Equal(GameState.MainMenu, ServiceLocator.Get<GameStateManager>().CurrentState);
        // Running past three seconds lets the delayed menu theme start.
        Engine.RunSeconds(3.1f);
        Assert.Contains("menu_theme", PlayedSince(0));

        GameStateManager services = ServiceLocator.Get<GameStateManager>();
        GameObject second = Scenes.Bootstrap();
        Engine.Step();
        // Unity's == treats a destroyed object as null, which Assert.Null would not, so this
        // checks that the duplicate bootstrap removed itself after a step.
        Assert.True(second == null);
        Assert.Same(services, ServiceLocator.Get<GameStateManager>());

        SceneLoader.StartGame();
        Engine.Step();
        // This again uses Unity's != null, so the services object must survive the scene load and
        // not just stay referenced.
        Assert.True(services != null);
        Assert.Same(services, ServiceLocator.Get<GameStateManager>());
        Assert.Equal(GameState.Game, services.CurrentState);
    }

    [Fact]
    public void EachSceneLoaderCallLoadsItsSceneAndState()
    {
        Scenes.Start("Game");
        GameStateManager state = ServiceLocator.Get<GameStateManager>();
        var calls = new (Action load, string scene, GameState state)[]
        {
            (SceneLoader.StartComicStart, "ComicStart", GameState.Comic),
            (SceneLoader.StartTutorial, "Tutorial", GameState.Comic),
            (SceneLoader.StartComicWin, "ComicWin", GameState.Comic),
            (SceneLoader.StartComicWinBad, "ComicWinBad", GameState.Comic),
            (SceneLoader.StartComicWinGood, "ComicWinGood", GameState.Comic),
            (SceneLoader.StartTitres, "Titres", GameState.Titres),
            (SceneLoader.OpenUpgradeScene, "Upgrade", GameState.Upgrade),
            (SceneLoader.StartGame, "Game", GameState.Game),
            (SceneLoader.ReloadCurrentScene, "Game", GameState.Game),
            (SceneLoader.OpenMenu, "MainMenu", GameState.MainMenu)
        };
        foreach (var call in calls)
        {
            // Each call gets one step to finish loading before its scene and state are read.
            call.load();
            Engine.Step();
            Assert.Equal(call.scene, SceneManager.GetActiveScene().name);
            Assert.Equal(call.state, state.CurrentState);
        }
        // The list ends on the main menu, whose theme is absent at 2.9 s and present by 3.1 s.
        Engine.RunSeconds(2.9f);
        Assert.DoesNotContain("menu_theme", PlayedSince(0));
        Engine.RunSeconds(0.2f);
        Assert.Contains("menu_theme", PlayedSince(0));

        SceneLoader.Quit();
        Engine.Run(10);
        Assert.True(Engine.QuitRequested);
    }

    [Fact]
    public void MusicFollowsTheState()
    {
        Scenes.Start();
        Engine.Step();
        SceneLoader.StartGame();
        Engine.RunSeconds(3.5f);
        // Leaving the menu at once means the delayed menu theme never starts, and the game
        // playlist's first track plays instead.
        Assert.Contains("game_track_1", PlayedSince(0));
        Assert.DoesNotContain("menu_theme", PlayedSince(0));

        int before = Engine.Played.Count;
        SceneLoader.StartComicStart();
        Engine.RunSeconds(1f);
        Assert.Equal(new[] { "comic_theme" }, PlayedSince(before));

        before = Engine.Played.Count;
        SceneLoader.StartTitres();
        Engine.RunSeconds(1f);
        Assert.Equal(new[] { "menu_theme" }, PlayedSince(before));
    }
}
