/*
 * Plays the first stage of the Game scene turn by turn. The girl reaches the key; in the ghost
 * turn her run replays while Ghost_2 is steered after her; then a new girl run follows. Further
 * tests cover the stage timer, and the fear icons that losses light and wins clear.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class TurnTests : GameTest
{
    [Fact]
    public void GirlGhostAndGirlAgainEndTheFirstStage()
    {
        StartGame();
        Vector3 girlSpawn = Girl.position;
        Assert.True(GirlToKey());
        Assert.Equal("ghost turn", Events[^1]);
        // At the ghost turn the girl is sent back to her spawn and replays from there.
        Assert.Equal(girlSpawn, Girl.position);
        Transform ghost = Find("Ghost_2").transform;
        Vector3 ghostSpawn = ghost.position;

        Engine.RunSeconds(1f);
        Assert.NotEqual(girlSpawn, Girl.position);
        Assert.True(GhostCatchesGirl("Ghost_2"));
        Assert.Equal("girl turn", Events[^1]);
        Assert.Equal(ghostSpawn, ghost.position);

        Engine.RunSeconds(1f);
        Assert.NotEqual(ghostSpawn, ghost.position);
        int n = Events.Count;
        Engine.RunSeconds(10f);
        // Left alone in the girl turn, the girl loses first, and no further ghost turn starts.
        Assert.Equal("loss", Events[n]);
        Assert.DoesNotContain("ghost turn", Events.GetRange(n, Events.Count - n));

        Assert.True(GirlAroundToKey());
        Assert.Equal("stage end", Events[^1]);
    }

    [Fact]
    public void TimerDrainsThenTheGirlLosesAndItStartsAgain()
    {
        StartGame();
        Image bar = Find("TimerBar").GetComponent<Image>();
        Engine.RunSeconds(0.25f);
        Assert.Equal(1f, bar.fillAmount, 1);
        Engine.RunSeconds(5f);
        // The bar is half full after 5.25 s, so the stage timer runs for about 10 s.
        Assert.Equal(0.5f, bar.fillAmount, 1);
        Assert.Empty(Events);

        Engine.RunSeconds(5f);
        Assert.Equal(new[] { "loss" }, Events);
        // When time runs out the girl is moved back to the origin, where the start room sits.
        Assert.Equal(Vector3.zero, Girl.position);
        Engine.RunSeconds(0.25f);
        Assert.Equal(1f, bar.fillAmount, 1);
    }

    [Fact]
    public void LossesLightFearIconsWinsTakeThemBackAndTooManyEndTheGame()
    {
        StartGame();
        ServiceLocator.Get<ProgressManager>().gameConfig.coins = 9;
        Assert.Equal(3, Find("Icons").transform.childCount);

        Assert.True(GirlToKey());
        Assert.Equal(0, LitIcons());
        int n = Events.Count;
        // The first loss lights one icon and the ghost's catch takes it back; three more losses
        // light 1, 2 and 3, and the next one ends the game.
        Assert.True(RunUntil(() => Since(n, "loss")));
        Assert.Equal(1, LitIcons());
        Assert.True(GhostCatchesGirl("Ghost_2"));
        Assert.Equal(0, LitIcons());

        for (int lit = 1; lit <= 3; lit++)
        {
            n = Events.Count;
            Assert.True(Steer(Girl, () => Find("Key").transform.position, () => Since(n, "loss")));
            Assert.Equal(lit, LitIcons());
        }
        Steer(Girl, () => Find("Key").transform.position, () => SceneManager.GetActiveScene().name == "Upgrade");
        Assert.Equal("Upgrade", SceneManager.GetActiveScene().name);
        // Game over puts the score in place of coins, so the 9 coins set above drop to 0; the -1
        // default shows that 0 was actually saved.
        Assert.Equal(0, ServiceLocator.Get<ProgressManager>().gameConfig.coins);
        Assert.Equal(0, PlayerPrefs.GetInt("Upgrade_coins", -1));
    }

    private static int LitIcons()
    {
        return Find("Icons").transform.Cast<Transform>().Count(icon => icon.Find("Icon").GetComponent<Image>().color == Color.white);
    }
}
