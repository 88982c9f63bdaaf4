/*
 * Plays the Game scene through the GameTest helpers and checks what the screen shows in each
 * phase: the turn image and panels, the camera's background colour, position and zoom, and the
 * menu's effects on time scale, music and scene. Key presses go through Press, which holds a key
 * for exactly one frame so that each press is seen once.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class GameScreenTests : GameTest
{
    private static bool Shown(string name) => GameObject.Find(name) != null;

    private static string TurnSprite() => Find("TurnImage").GetComponent<Image>().sprite.name;

    [Fact]
    public void PanelsAndCameraFollowTheTurnsAndTheBuild()
    {
        StartGame();
        Camera camera = Camera.main;
        // The girl's turn comes first: the timer panel shows, the filler panel is hidden and the
        // background is white.
        Assert.Equal("turn_girl", TurnSprite());
        Assert.True(Shown("TimerPanel"));
        Assert.False(Shown("FillerPanel"));
        Assert.Equal(Color.white, camera.backgroundColor);

        Assert.True(GirlToKey());
        Transform ghost = Find("Ghost_2").transform;
        // The girl has won, so after 1.5 s it is the ghost's turn. The camera sits over Ghost_2 at
        // z = -10 and the background turns black.
        Engine.RunSeconds(1.5f);
        Assert.Equal("turn_monster", TurnSprite());
        Assert.False(Shown("TimerPanel"));
        Assert.True(Shown("FillerPanel"));
        Assert.Equal(Color.black, camera.backgroundColor);
        Assert.True((camera.transform.position - new Vector3(ghost.position.x, ghost.position.y, -10f)).magnitude < 0.5f);

        // Catching the girl turns the background white again; the girl's next win ends the stage,
        // which hides all four panels.
        Assert.True(GhostCatchesGirl("Ghost_2"));
        Assert.Equal(Color.white, camera.backgroundColor);
        Assert.True(GirlAroundToKey());
        Assert.False(Shown("FearPanel") || Shown("TimerPanel") || Shown("TurnPanel") || Shown("FillerPanel"));
        Assert.Equal(Color.black, camera.backgroundColor);
        // Opening and closing the menu still leaves time stopped in this phase, so the camera
        // checks below run with a time scale of 0.
        Press(KeyCode.Escape);
        Press(KeyCode.Escape);
        Assert.Equal(0f, Time.timeScale);

        Vector3 before = camera.transform.position;
        // Holding D for a second moves the camera more than two units to the right.
        Input.PressKey(KeyCode.D);
        Engine.RunSeconds(1f);
        Input.ReleaseKey(KeyCode.D);
        Assert.True(camera.transform.position.x > before.x + 2f);
        // Ten frames of upward scroll, then a second to settle, leave the orthographic size at 3
        // to one decimal place.
        for (int i = 0; i < 10; i++)
        {
            Input.mouseScrollDelta = new Vector2(0f, 1f);
            Engine.Step();
        }
        Engine.RunSeconds(1f);
        Assert.Equal(3f, camera.orthographicSize, 1);
    }

    [Fact]
    public void MenuPausesSkipsTheTrackAndOpensTheMainMenu()
    {
        StartGame();
        Engine.RunSeconds(1f);
        Press(KeyCode.Escape);
        Assert.True(Shown("GameMenu"));
        Assert.Equal(0f, Time.timeScale);
        Press(KeyCode.Escape);
        Assert.False(Shown("GameMenu"));
        Assert.Equal(1f, Time.timeScale);

        Click("MenuButton");
        Assert.True(Shown("GameMenu"));
        // Clips counted from here, so only the skip and the main menu's music are checked.
        int played = Engine.Played.Count;
        Click("NextTrack");
        Assert.Contains("game_track_2", PlayedSince(played));

        Click("OpenMainMenu");
        Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);
        Assert.Equal(GameState.MainMenu, ServiceLocator.Get<GameStateManager>().CurrentState);
        // The menu theme is expected within 3.2 s of opening the main menu.
        Engine.RunSeconds(3.2f);
        Assert.Contains("menu_theme", PlayedSince(played));
    }

    /// <summary>
    /// Releasing after one frame keeps the key from counting as held on later frames.
    /// </summary>
    private static void Press(KeyCode key)
    {
        Input.PressKey(key);
        Engine.Step();
        Input.ReleaseKey(key);
    }
}
