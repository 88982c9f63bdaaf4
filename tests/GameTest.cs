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

    protected void StartGame()
    {
        Start("Game");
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
        Vector3 ghostSpawn = Find("Ghost_2").transform.position;
        Assert.True(GhostCatchesGirl("Ghost_2"));
        Assert.True(GirlAroundToKey(ghostSpawn));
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
    /// Waits for the replaying ghosts to stop, then walks beside the straight line, on the side away
    /// from the ghost's spawn, and on to the key.
    /// </summary>
    protected bool GirlAroundToKey(Vector3 ghostSpawn)
    {
        int n = Events.Count;
        return GirlAround(ghostSpawn, Find("Key").transform.position, () => Since(n, "win")) && !Since(n, "loss");
    }

    protected bool GirlAround(Vector3 ghostSpawn, Vector3 key, Func<bool> done)
    {
        int n = Events.Count;
        Engine.RunSeconds(3f);
        Vector3 start = Girl.position;
        Vector3 along = (key - start).normalized;
        var side = new Vector3(-along.y, along.x, 0f);
        if ((ghostSpawn.x - start.x) * side.x + (ghostSpawn.y - start.y) * side.y > 0f) side = -side;
        foreach (Vector3 point in new[] { start + side * 2.5f, key + side * 2.5f - along * 2f })
        {
            Steer(Girl, () => point, () => (Girl.position - point).magnitude < 0.2f || Since(n, "loss"));
        }
        return Steer(Girl, () => key, done);
    }
}
