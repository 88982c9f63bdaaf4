using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The comics and the titles: two short chapters of frames each, with Next between them and Finish to
/// the scene a designer chose. The first frame is animated, the second turns; ComicWin ends on the
/// choice between the endings, shown in place of Finish, instead of a destination.
/// </summary>
public static class ComicScene
{
    public static void ComicStart(GameAssets assets) => Build("ComicStart", ComicDestination.Game, false);
    public static void ComicWin(GameAssets assets) => Build("ComicWin", ComicDestination.None, true);
    public static void ComicWinBad(GameAssets assets) => Build("ComicWinBad", ComicDestination.Titres, false);
    public static void ComicWinGood(GameAssets assets) => Build("ComicWinGood", ComicDestination.Titres, false);
    public static void Titres(GameAssets assets) => Build("Titres", ComicDestination.MainMenu, false);

    private static void Build(string scene, ComicDestination destination, bool endsOnChoice)
    {
        Transform canvas = Ui.Canvas().transform;
        GameObject manager = Make.Object("ComicManager");
        var frames = new GameObject[4];
        for (int i = 0; i < frames.Length; i++)
        {
            frames[i] = Ui.Image($"Frame{i + 1}", canvas, Make.Sprite($"{scene}_frame{i + 1}"), -600f + 400f * i, 0f).gameObject;
            frames[i].SetActive(false);
        }
        Make.Add<SpriteAnimator>(frames[0], ("frames", Sprites(scene + "_frame1", 3)), ("frameDelay", 0.3f), ("loop", true));
        Make.Add<SimpleRotator>(frames[1], ("rotationAngle", 90f), ("interval", 1f));
        Make.Add<SpriteAnimator>(frames[2], ("frames", Sprites(scene + "_frame3", 2)), ("frameDelay", 0.5f));

        GameObject last = frames[3];
        Button finish;
        if (endsOnChoice)
        {
            last = Ui.Panel("Choice", canvas);
            last.SetActive(false);
            Make.Add<WinChoice>(manager, ("BadBtn", Ui.LocalizedButton("Bad", last.transform, "UI_bad", -200f)), ("GoodBtn", Ui.LocalizedButton("Good", last.transform, "UI_good", 200f)));
            // The choice is what the comic shows as it ends; the panel itself is not pressed.
            finish = last.AddComponent<Button>();
            finish.interactable = false;
        }
        else
        {
            finish = Ui.LocalizedButton("Finish", canvas, "UI_finish", 600f, -400f);
        }

        var chapters = new[]
        {
            Chapter("Beginning", Step(2f, Show(frames[0])), Step(0f, Show(frames[1]))),
            Chapter("End", Step(1.5f, Show(frames[2])), Step(0f, Show(last), new Change { target = frames[2], active = true, sprite = Make.Sprite(scene + "_frame3_after") }))
        };
        Make.Set(manager.AddComponent<ComicManager>(), ("chapters", chapters), ("destination", destination),
            ("nextButton", Ui.LocalizedButton("Next", canvas, "UI_next", 600f, -400f)), ("finishButton", finish));
    }

    private static Sprite[] Sprites(string name, int count)
    {
        var sprites = new Sprite[count];
        for (int i = 0; i < count; i++) sprites[i] = Make.Sprite($"{name}_{(char)('a' + i)}");
        return sprites;
    }

    private static Chapter Chapter(string name, params Step[] steps) => new Chapter { chapterName = name, steps = steps };

    private static Step Step(float duration, params Change[] changes) => new Step { duration = duration, changes = new List<Change>(changes) };

    private static Change Show(GameObject target) => new Change { target = target, active = true };
}
