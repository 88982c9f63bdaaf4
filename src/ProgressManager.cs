/*
 * Leaves the GameData asset untouched and works on a runtime copy, whose upgraded values are
 * loaded from and saved to PlayerPrefs under the "Upgrade_" prefix. Game over stores coins, an
 * upgrade raises a stat and deducts its cost, and a reset copies the original values back. Each of
 * these saves at once.
 */
using System;
using UnityEngine;

public class ProgressManager : MonoBehaviour
{
    private GameData originalConfig;
    [NonSerialized]
    public RuntimeGameData gameConfig;

    /// <summary>
    /// Reads the original GameData, not the runtime copy.
    /// </summary>
    public float GetIterationTime => originalConfig.iterationTime;

    public int coins;

    public void Initialize(GameData data)
    {
        originalConfig = data;

        if (originalConfig != null)
        {
            gameConfig = originalConfig.CreateRuntimeCopy();
        }
        else
        {
            Debug.LogError("[ProgressManager] OriginalConfig is null!");
        }

        gameConfig.LoadFromPrefs(originalConfig, "Upgrade_");

    }

    public bool IsNewGameDtata()
    {
        return gameConfig.IsOriginal(originalConfig);
    }

    public void ResetProgress()
    {

        // Saving right after the reset makes the original values the ones loaded the next time
        // Initialize runs.
        gameConfig.ResetToOrigin(originalConfig);
        gameConfig.SaveToPrefs("Upgrade_");

    }

    public void SaveProgress()
    {
        gameConfig.SaveToPrefs("Upgrade_");
    }

    public void OnGameOver(int score)
    {

        // The score replaces the stored coin total rather than adding to it.
        gameConfig.coins = score;
        SaveProgress();
    }


    public void ApplyUpgrade(UpgradeConfig upgrade)
    {
        if (gameConfig == null)
            return;

        switch (upgrade.type)
        {
            case UpgradeType.Timer:
                gameConfig.timerMultiplier += upgrade.value;
                break;
            case UpgradeType.EnemyShootsAmount:
                // Integer stats take the value cast to int, which truncates toward zero, so 1.9
                // adds 1.
                gameConfig.enemyShootCharges += (int)upgrade.value;
                break;
            case UpgradeType.GirlRadius:
                gameConfig.girlRadius += upgrade.value;
                break;
            case UpgradeType.IterCost:
                gameConfig.iterCost += (int)upgrade.value;
                break;
            case UpgradeType.FearProgress:
                gameConfig.fearProgress += (int)upgrade.value;
                break;
        }

        gameConfig.coins -= upgrade.cost;

        Debug.Log($"Applied: {upgrade.upgradeName} (+{upgrade.value} to {upgrade.type})");
        SaveProgress();

    }

}
