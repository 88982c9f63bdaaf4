/*
 * Plays the Tutorial scene, tracking the localization key of its text and which hint objects are
 * present after each step of play. One test follows the steps from the first move to the finish
 * panel. The other covers the lose panel with its restart and play buttons.
 */
using UnityEngine;
using UnityEngine.Localization.Components;
using UnityEngine.SceneManagement;
using Xunit;

public class TutorialTests : GameTest
{
    private static string Key() => Find("TutorialText").GetComponent<LocalizeStringEvent>().StringReference.TableEntryReference.Key;

    private static bool Shown(string name) => GameObject.Find(name) != null;

    [Fact]
    public void TextsAndHintsFollowTheStepsUpToTheFinish()
    {
        StartGame("Tutorial");
        Vector3 freeCell = Find("Key").transform.position;
        Assert.Equal("tutorial1", Key());
        Assert.True(Shown("MoveHint"));

        Input.PressKey(KeyCode.S);
        Engine.Step();
        Input.ReleaseKey(KeyCode.S);
        // One press of S is the first move; 1.55 s later the text moves on to tutorial2 and the
        // timer hint replaces the move hint.
        Engine.RunSeconds(1.55f);
        Assert.Equal("tutorial2", Key());
        Assert.False(Shown("MoveHint"));
        Assert.True(Shown("TimerHint"));
        LineRenderer line = Find("TimerHint").GetComponent<LineRenderer>();
        // The arrow sits on the hint line's third point, turned to 90° about z.
        Assert.Equal(line.GetPosition(2), Find("Arrow").transform.position);
        Assert.Equal(90f, Find("Arrow").transform.eulerAngles.z, 1);

        int n = Events.Count;
        Assert.True(RunUntil(() => Since(n, "loss")));
        Assert.Equal("tutorial3", Key());
        Assert.True(Shown("DieHint"));

        Assert.True(GirlToKey());
        Assert.Equal("tutorial4", Key());
        Assert.False(Shown("TimerHint") || Shown("DieHint"));
        n = Events.Count;
        Assert.True(RunUntil(() => Since(n, "loss")));
        // A loss during the ghost turn shows tutorial6, and the ghost's catch brings tutorial5
        // back.
        Assert.Equal("tutorial6", Key());
        Assert.True(GhostCatchesGirl("Ghost_2"));
        Assert.Equal("tutorial5", Key());

        Assert.True(GirlAroundToKey());
        Assert.True(Shown("BuildHint"));
        Assert.False(Shown("Hud"));
        Engine.Click(RoomButton("+1"));
        Aim(freeCell);
        LeftClick();
        Assert.Equal("stage start", Events[^1]);
        // Placing the room keeps tutorial5 but hides the build hint.
        Assert.Equal("tutorial5", Key());
        Assert.False(Shown("BuildHint"));

        Assert.True(GirlAroundToKey());
        Assert.Equal("tutorial7", Key());
        Assert.True(GhostCatchesGirl("Ghost_4"));
        Assert.False(Shown("FinishPanel"));
        Assert.True(GirlAroundToKey());
        Assert.Equal("stage end", Events[^1]);
        Assert.True(Shown("FinishPanel"));

        Click("Finish");
        Assert.Equal("ComicStart", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void GameOverShowsTheLosePanelRestartReloadsAndPlayGoesToTheComic()
    {
        StartGame("Tutorial");
        Assert.False(Shown("LosePanel"));
        Assert.True(GirlToKey());
        // Game over comes within 40 s and freezes time with the lose panel shown.
        Assert.True(RunUntil(() => Shown("LosePanel"), 40f));
        Assert.Equal(0f, Time.timeScale);

        Click("Restart");
        Assert.Equal("Tutorial", SceneManager.GetActiveScene().name);
        // The Tutorial scene is active straight after the click, but the panel, text and time
        // scale are checked after one more step.
        Engine.Step();
        Assert.False(Shown("LosePanel"));
        Assert.Equal("tutorial1", Key());
        Assert.Equal(1f, Time.timeScale);

        Click("Play");
        Assert.Equal("ComicStart", SceneManager.GetActiveScene().name);
    }
}
