/*
 * Exercises ProgressManager against a small GameData asset and PlayerPrefs. Upgrades and game-over
 * results are written under Upgrade_ keys and read back by a new manager after an engine reset,
 * and ResetProgress returns them to the data's values.
 */
using UnityEngine;
using Xunit;

public class ProgressTests : EngineTest
{
    private static GameData Data()
    {
        GameData data = ScriptableObject.CreateInstance<GameData>();
        data.iterationTime = 10f;
        data.coins = 5;
        data.enemyShootCharges = 2;
        return data;
    }

    private static ProgressManager Progress(GameData data)
    {
        var progress = new GameObject("Progress").AddComponent<ProgressManager>();
        progress.Initialize(data);
        return progress;
    }

    [Fact]
    public void UpgradesAreSavedLoadedAtTheNextStartAndResetToTheData()
    {
        GameData data = Data();
        ProgressManager progress = Progress(data);
        Assert.True(progress.IsNewGameDtata());

        var upgrade = Asset<UpgradeConfig>(("type", UpgradeType.Timer), ("value", 1f), ("cost", 3));
        progress.ApplyUpgrade(upgrade);
        // A Timer upgrade of value 1 lifts the multiplier from 0.5, the value ResetProgress
        // restores, to 1.5, and its cost of 3 takes coins from 5 to 2.
        Assert.Equal(1.5f, PlayerPrefs.GetFloat("Upgrade_timerMultiplier"));
        Assert.Equal(2, PlayerPrefs.GetInt("Upgrade_coins"));

        Engine.Reset();
        ProgressManager next = Progress(data);
        Assert.Equal(1.5f, next.gameConfig.timerMultiplier);
        Assert.Equal(2, next.gameConfig.coins);
        Assert.Equal(2, next.gameConfig.enemyShootCharges);
        Assert.False(next.IsNewGameDtata());

        next.ResetProgress();
        Assert.True(next.IsNewGameDtata());
        Assert.Equal(0.5f, PlayerPrefs.GetFloat("Upgrade_timerMultiplier"));
        Assert.Equal(5, PlayerPrefs.GetInt("Upgrade_coins"));
    }

    [Fact]
    public void GameOverReplacesCoinsWithTheScore()
    {
        ProgressManager progress = Progress(Data());

        progress.OnGameOver(7);

        Engine.Reset();
        // The game-over score of 7 replaces the data's 5 coins rather than adding to them.
        Assert.Equal(7, Progress(Data()).gameConfig.coins);
    }
}
