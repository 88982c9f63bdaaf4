using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Plays the engine's part in starting the game: the Bootstrap object in the first scene, and each
/// scene built by its builder when it loads. A scene without a builder loads empty.
/// </summary>
public static class Scenes
{
    private static readonly Dictionary<string, Action<GameAssets>> builders = new Dictionary<string, Action<GameAssets>>
    {
        ["MainMenu"] = MainMenuScene.Build,
        ["Game"] = GameScene.Build,
        ["Upgrade"] = UpgradeScene.Build,
        ["ComicStart"] = ComicScene.ComicStart,
        ["ComicWin"] = ComicScene.ComicWin,
        ["ComicWinBad"] = ComicScene.ComicWinBad,
        ["ComicWinGood"] = ComicScene.ComicWinGood,
        ["Titres"] = ComicScene.Titres,
        ["Tutorial"] = TutorialScene.Build
    };

    private static bool bootstrapPending;

    public static GameAssets Assets { get; private set; }

    /// <summary>
    /// Loads the first scene with the Bootstrap object in it and runs the frame in which it loads.
    /// </summary>
    public static void Start(string firstScene = "MainMenu")
    {
        Assets = new GameAssets();
        bootstrapPending = true;
        SceneManager.sceneLoaded += OnSceneLoaded;
        SceneManager.LoadScene(firstScene);
        Engine.Step();
    }

    private static void OnSceneLoaded(Scene scene, LoadSceneMode mode)
    {
        if (bootstrapPending)
        {
            bootstrapPending = false;
            Bootstrap();
        }

        if (builders.TryGetValue(scene.name, out Action<GameAssets> build))
        {
            build(Assets);
        }
        else
        {
            Debug.Log($"[Host] Scene {scene.name} has no builder and loads empty");
        }
    }

    public static GameObject Bootstrap()
    {
        GameObject go = null;
        Engine.Build(() =>
        {
            go = Make.Object("Bootstrap");
            Make.Add<Bootstrap>(go,
                ("gameData", Assets.GameData), ("colorPalette", Assets.Palette), ("gameSettings", Assets.Settings),
                ("musicLibrary", Assets.MusicLibrary), ("sfxLibrary", Assets.SfxLibrary), ("uiLibrary", Assets.UiLibrary),
                ("gameMusicPlaylist", Assets.GamePlaylist), ("audioMixer", Assets.Mixer),
                ("musicGroup", Assets.MusicGroup), ("sfxGroup", Assets.SfxGroup), ("uiGroup", Assets.UiGroup));
        });
        return go;
    }
}
