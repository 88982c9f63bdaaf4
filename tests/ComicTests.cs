/*
 * Drives the comic scenes as a player would, by waiting, left-clicking anywhere and clicking named
 * buttons. After each step it checks which frames are active, which sprites they show, which clips
 * played and which scene opens next. Every check reads the state after exactly the frames run so
 * far, so the order of steps and waits matters.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class ComicTests : EngineTest
{
    /// <summary>
    /// GameObject.Find only returns active objects, so this is false both for hidden frames and for
    /// ones that do not exist.
    /// </summary>
    private static bool Shown(string name) => GameObject.Find(name) != null;

    /// <summary>
    /// One frame runs with the button down, so the scripts see exactly one click.
    /// </summary>
    private static void LeftClick()
    {
        Input.PressMouseButton(0);
        Engine.Step();
    }

    [Fact]
    public void StepsAdvanceOnTimeOrClickAndFinishOpensTheDestination()
    {
        Start("ComicStart");
        Assert.True(Shown("Frame1"));
        Assert.False(Shown("Frame2") || Shown("Next") || Shown("Finish"));

        // Only clips started after this index are compared, so sounds from the scene's start are
        // ignored.
        int played = Engine.Played.Count;
        // Slightly over two seconds, so the timed change has surely happened by the last frame
        // run.
        Engine.RunSeconds(2.05f);
        Assert.True(Shown("Frame2"));
        Assert.Equal(new[] { "ui_ComicFrameChange" }, PlayedSince(played));
        // After the second frame, time alone does not show Next; only a click does.
        Engine.RunSeconds(5f);
        Assert.False(Shown("Next"));
        LeftClick();
        Assert.True(Shown("Next"));

        Click("Next");
        Assert.False(Shown("Frame1") || Shown("Frame2") || Shown("Next"));
        Assert.True(Shown("Frame3"));
        LeftClick();
        Assert.True(Shown("Frame4"));
        // The click that shows Frame4 also swaps Frame3's sprite to its after image.
        Assert.Equal("ComicStart_frame3_after", Find("Frame3").GetComponent<Image>().sprite.name);
        LeftClick();
        Assert.True(Shown("Finish"));
        Assert.False(Shown("Next"));

        Click("Finish");
        Assert.Equal("Game", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void WinComicEndsOnTheChoiceOfEnding()
    {
        Start("ComicWin");
        // Two clicks reach the second frame and show Next; after Next, two more clicks reach the
        // ending choice.
        for (int i = 0; i < 2; i++) LeftClick();
        Click("Next");
        for (int i = 0; i < 2; i++) LeftClick();
        // The choice stands in place of Finish: its two endings are the only controls to press.
        Assert.Equal(new[] { "Bad", "Good" }, Engine.AllObjects()
            .Where(go => go.activeInHierarchy && go.GetComponent<Selectable>() is Selectable s && s.interactable).Select(go => go.name));
        Click("Bad");
        Assert.Equal("ComicWinBad", SceneManager.GetActiveScene().name);

        // The comic is restarted and the same path is replayed to reach the other ending.
        SceneLoader.StartComicWin();
        Engine.Run(2);
        for (int i = 0; i < 2; i++) LeftClick();
        Click("Next");
        for (int i = 0; i < 2; i++) LeftClick();
        Click("Good");
        Assert.Equal("ComicWinGood", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void AnimatedFramesLoopOrStopAndTurningFramesTurnInSteps()
    {
        Start("Titres");
        Image looping = Find("Frame1").GetComponent<Image>();
        var seen = new List<string>();
        // Sampled every 0.3 s, the fourth sample is back on a, so the three sprites loop rather
        // than stopping on the last.
        for (int i = 0; i < 4; i++)
        {
            seen.Add(looping.sprite.name);
            Engine.RunSeconds(0.3f);
        }
        Assert.Equal(new[] { "Titres_frame1_a", "Titres_frame1_b", "Titres_frame1_c", "Titres_frame1_a" }, seen);

        LeftClick();
        Transform turning = Find("Frame2").transform;
        Engine.RunSeconds(1.05f);
        // The last argument is the precision in decimal places; Frame2 turns by 90 degrees about
        // each second.
        Assert.Equal(90f, turning.eulerAngles.z, 1);
        Engine.RunSeconds(1f);
        Assert.Equal(180f, turning.eulerAngles.z, 1);

        LeftClick();
        Click("Next");
        // Once Next is clicked, the looping frame reads its first sprite again.
        Assert.Equal("Titres_frame1_a", looping.sprite.name);
        Image once = Find("Frame3").GetComponent<Image>();
        // After 1.2 s the play-once frame rests on b.
        Engine.RunSeconds(1.2f);
        Assert.Equal("Titres_frame3_b", once.sprite.name);
    }
}
