using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Loads each scene by name and moves the GameStateManager to the state its name stands for, so the
/// music follows the scene.
/// </summary>
public static class SceneLoader
{
    public static void OpenMenu()
    {
        Load("MainMenu");
        ServiceLocator.Get<GameStateManager>()?.ReturnToMenu();
    }

    public static void StartGame()
    {
        Load("Game");
        ServiceLocator.Get<GameStateManager>()?.StartGame();
    }

    /// <summary>
    /// The tutorial counts as a comic state, as GameStateManager names it.
    /// </summary>
    public static void StartTutorial()
    {
        Load("Tutorial");
        ServiceLocator.Get<GameStateManager>()?.StartComic();
    }

    public static void StartTitres()
    {
        Load("Titres");
        ServiceLocator.Get<GameStateManager>()?.StartTitres();
    }

    public static void StartComicStart()
    {
        Load("ComicStart");
        ServiceLocator.Get<GameStateManager>()?.StartComic();
    }

    public static void StartComicWin()
    {
        Load("ComicWin");
        ServiceLocator.Get<GameStateManager>()?.StartComic();
    }

    public static void StartComicWinBad()
    {
        Load("ComicWinBad");
        ServiceLocator.Get<GameStateManager>()?.StartComic();
    }

    public static void StartComicWinGood()
    {
        Load("ComicWinGood");
        ServiceLocator.Get<GameStateManager>()?.StartComic();
    }

    public static void OpenUpgradeScene()
    {
        Load("Upgrade");
        ServiceLocator.Get<GameStateManager>()?.StartUpgrade();
    }

    /// <summary>
    /// Loads the active scene again; the state stays as it is.
    /// </summary>
    public static void ReloadCurrentScene()
    {
        Load(SceneManager.GetActiveScene().name);
    }

    public static void Quit()
    {
        Debug.Log("[SceneLoader] Quit");
        Application.Quit();
    }

    private static void Load(string sceneName)
    {
        Debug.Log($"[SceneLoader] Loading scene: {sceneName}");
        // A pause left by the game's menu would otherwise freeze the next scene's timers, such as the
        // menu music's delay.
        Time.timeScale = 1f;
        SceneManager.LoadScene(sceneName);
    }
}
