using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class ShotTests : GameTest
{
    private static List<Transform> Circles()
    {
        return Engine.AllObjects().Where(go => go.name == "DeathCircle(Clone)" && go.activeInHierarchy).Select(go => go.transform).ToList();
    }

    private static void ShootAt(Vector3 target)
    {
        Aim(target);
        Input.PressKey(KeyCode.F);
        Engine.Step();
        Input.ReleaseKey(KeyCode.F);
    }

    [Fact]
    public void GhostShotsAreLimitedReloadedReplayedAndKill()
    {
        StartGame();
        Vector3 girlSpawn = Girl.position;
        Vector3 along = (Find("Key").transform.position - girlSpawn).normalized;
        var side = new Vector3(-along.y, along.x, 0f);
        Vector3 aside = girlSpawn + side * 4f;
        Vector3 otherSide = girlSpawn - side * 4f;
        Engine.RunSeconds(3f);
        Assert.True(GirlToKey());
        // From here, the edge shot below was allowed live and refused in its replay while the reload
        // was judged on the absolute time.
        Engine.Run(5);

        ShootAt(aside);
        Assert.Single(Circles());
        ShootAt(aside);
        Assert.Single(Circles());
        // The next press lands 30 frames, 50 steps, after the first: the first step the reload
        // allows. This shot is the one that hits the girl's replay.
        Engine.Run(26);
        ShootAt(otherSide);
        Assert.Equal(2, Circles().Count);
        Engine.RunSeconds(1f);
        ShootAt(girlSpawn);
        Assert.Equal(2, Circles().Count);
        Assert.Contains(Logs, l => l.text.Contains("Pool exhausted"));
        Assert.True(GhostCatchesGirl("Ghost_2"));
        Assert.Empty(Circles());

        float hitDistance = float.MaxValue;
        EventBus.OnGirlLoose += () => hitDistance = Circles().Min(c => (c.position - Girl.position).magnitude);
        int n = Events.Count;
        Steer(Girl, () => otherSide, () => Since(n, "loss"), 4f);
        Assert.True(Since(n, "loss"));
        Assert.True(hitDistance < 1f);
    }
}
