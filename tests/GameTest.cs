using System;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using Xunit;

/// <summary>
/// Plays the Game scene as a player would: WASD for the girl and the ghost, clicks for the shop.
/// </summary>
public abstract class GameTest : EngineTest
{
    protected readonly List<string> Events = new List<string>();

    protected void StartGame(string scene = "Game")
    {
        Start(scene);
        EventBus.OnStartMainCharTurn += () => Events.Add("girl turn");
        EventBus.OnStartEnemyTurn += () => Events.Add("ghost turn");
        EventBus.OnPlayerWin += () => Events.Add("win");
        EventBus.OnPlayerLoose += () => Events.Add("loss");
        EventBus.OnGameStageEnded += () => Events.Add("stage end");
        EventBus.OnGameStageStarted += () => Events.Add("stage start");
    }

    protected static Transform Girl => Find("Girl(Clone)").transform;

    protected bool Since(int count, string e) => Events.Count > count && Events.GetRange(count, Events.Count - count).Contains(e);

    /// <summary>
    /// The girl walks straight to the key; true once her turn is won.
    /// </summary>
    protected bool GirlToKey()
    {
        int n = Events.Count;
        return Steer(Girl, () => Find("Key").transform.position, () => Since(n, "win"));
    }

    /// <summary>
    /// The ghost chases the girl's replay; true once it catches her.
    /// </summary>
    protected bool GhostCatchesGirl(string ghost)
    {
        int n = Events.Count;
        return Steer(Find(ghost).transform, () => Girl.position, () => Since(n, "win"));
    }

    /// <summary>
    /// Girl, ghost and girl again: the first stage of a level with one spawn point, up to its build.
    /// </summary>
    protected void PlayFirstStage()
    {
        Assert.True(GirlToKey());
        Assert.True(GhostCatchesGirl("Ghost_2"));
        Assert.True(GirlAroundToKey());
        Assert.Equal("stage end", Events[^1]);
    }

    /// <summary>
    /// The offered room button whose cost text reads as given.
    /// </summary>
    protected static GameObject RoomButton(string cost)
    {
        return Engine.AllObjects().First(go => go.name == "Cost" && go.activeInHierarchy && go.GetComponent<TMP_Text>().text == cost).transform.parent.gameObject;
    }

    protected static void Aim(Vector3 world)
    {
        Input.mousePosition = Camera.main.WorldToScreenPoint(world);
        Engine.Step();
    }

    protected static void LeftClick()
    {
        Input.PressMouseButton(0);
        Engine.Step();
    }

    /// <summary>
    /// Waits for the replaying ghosts to stop, then walks beside the straight line to the key, on the
    /// side farther from where they stopped.
    /// </summary>
    protected bool GirlAroundToKey()
    {
        int n = Events.Count;
        return GirlAround(Find("Key").transform.position, () => Since(n, "win")) && !Since(n, "loss");
    }

    protected bool GirlAround(Vector3 target, Func<bool> done)
    {
        List<Transform> replaying = Engine.AllObjects().Where(go => go.name.StartsWith("Ghost_") && go.activeInHierarchy).Select(go => go.transform).ToList();
        List<Vector3> ghosts = null;
        int still = 0;
        RunUntil(() =>
        {
            List<Vector3> now = replaying.Select(g => g.position).ToList();
            still = ghosts != null && now.SequenceEqual(ghosts) ? still + 1 : 0;
            ghosts = now;
            return still >= 10;
        }, 8f);

        Vector3 start = Girl.position;
        Vector3 along = (target - start).normalized;
        var side = new Vector3(-along.y, along.x, 0f) * 2.5f;
        if (Clearance(ghosts, start - side, target - side) > Clearance(ghosts, start + side, target + side)) side = -side;
        foreach (Vector3 point in new[] { start + side, target + side - along * 2f })
        {
            Steer(Girl, () => point, () => (Girl.position - point).magnitude < 0.2f || done());
        }
        return Steer(Girl, () => target, done);
    }

    private static float Clearance(List<Vector3> ghosts, Vector3 from, Vector3 to)
    {
        float least = float.MaxValue;
        foreach (Vector3 g in ghosts)
        {
            Vector3 d = to - from;
            float t = Mathf.Clamp01(((g.x - from.x) * d.x + (g.y - from.y) * d.y) / (d.x * d.x + d.y * d.y));
            least = Mathf.Min(least, (from + d * t - g).magnitude);
        }
        return least;
    }
}
