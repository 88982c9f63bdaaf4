using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The Tutorial: the Game's play objects with TutorialTimer and no GameManager, plus the hints, the
/// text that leads through the steps, and the finish and lose panels.
/// </summary>
public static class TutorialScene
{
    public static void Build(GameAssets assets)
    {
        // This scene has no GameManager. TutorialTimer and TutorialManager take the shared
        // placement panel and timer bar instead.
        GameScene.Play play = GameScene.BuildPlay(assets);
        // A step lasts 15 seconds here, against the 10 of iterationTime in GameData.
        Make.Add<TutorialTimer>(Make.Object("TutorialTimer"), ("iterationTime", 15f), ("imageBar", play.TimerBar));

        Transform canvas = play.Canvas;
        GameObject text = Ui.Text("TutorialText", canvas, "", 0f, 300f).gameObject;
        // The text starts empty. LocalizedText fills it from the entry "tutorial1".
        LocalizedText tutorialText = Make.Add<LocalizedText>(text, ("entryKey", "tutorial1"));

        GameObject moveHint = Ui.Image("MoveHint", canvas, Make.Sprite("hint_wasd"), 0f, -300f).gameObject;
        GameObject timerHint = Make.Rect("TimerHint", canvas, 100f, 100f);
        LineRenderer line = timerHint.AddComponent<LineRenderer>();
        // The line rises along x 0 from 250 to 420 and ends just below the timer panel at y 450,
        // where LineEndSprite places the arrow.
        line.positionCount = 3;
        line.SetPosition(0, new Vector3(0f, 250f, 0f));
        line.SetPosition(1, new Vector3(0f, 350f, 0f));
        line.SetPosition(2, new Vector3(0f, 420f, 0f));
        GameObject arrow = Ui.Image("Arrow", timerHint.transform, Make.Sprite("hint_arrow")).gameObject;
        Make.Add<LineEndSprite>(timerHint, ("lineRenderer", line), ("endSprite", arrow));
        // DieHint sits at the same spot as MoveHint.
        GameObject dieHint = Ui.Image("DieHint", canvas, Make.Sprite("hint_die"), 0f, -300f).gameObject;
        GameObject buildHint = Ui.Image("BuildHint", canvas, Make.Sprite("hint_build"), 0f, -200f).gameObject;

        GameObject finishPanel = Ui.Panel("FinishPanel", canvas);
        Button finish = Ui.LocalizedButton("Finish", finishPanel.transform, "UI_finish", 0f, -450f);
        GameObject losePanel = Ui.Panel("LosePanel", canvas);
        Button restart = Ui.LocalizedButton("Restart", losePanel.transform, "UI_restart", 0f, -450f);
        // The Play button is on the canvas itself, not in the finish or lose panel.
        Button playButton = Ui.LocalizedButton("Play", canvas, "UI_play", 800f, -450f);

        Make.Add<TutorialManager>(Make.Object("TutorialManager"), ("placement", play.Placement), ("tutorialText", tutorialText),
            ("moveHint", moveHint), ("timerHint", timerHint), ("dieHint", dieHint), ("buildHint", buildHint),
            ("finishPanel", finishPanel), ("loosePanel", losePanel), ("finishBtn", finish), ("restartBtn", restart),
            ("playBtn", playButton), ("gameUI", play.Hud));
    }
}
