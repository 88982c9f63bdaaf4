/*
 * Mutable per-session copy of the progression values from a GameData asset. It can be reset to the
 * asset's values, saved to PlayerPrefs under a key prefix and loaded back, or compared with the
 * asset.
 */
using UnityEngine;

public class RuntimeGameData
{
    public float timerMultiplier;      // Множитель таймера
    public int enemyShootCharges;         // Заряды противника
    public int iterCost;               // Стоимость итерации
    public int fearProgress;           // Прогресс страха
    
    public int coins;
    public float girlRadius;
    
    public RuntimeGameData(GameData config)
    {
        timerMultiplier = config.timerMultiplier;
        enemyShootCharges = config.enemyShootCharges;
        iterCost = config.iterCost;
        fearProgress = config.fearProgress;
        coins = config.coins;
        girlRadius = config.girlRadius;
    }

    /// <summary>
    /// Copies the same six fields as the constructor, discarding any in-session changes.
    /// </summary>
    public void ResetToOriginal(GameData originalConfig)
    {
        timerMultiplier = originalConfig.timerMultiplier;
        enemyShootCharges = originalConfig.enemyShootCharges;
        iterCost = originalConfig.iterCost;
        fearProgress = originalConfig.fearProgress;
        coins = originalConfig.coins;
        girlRadius = originalConfig.girlRadius;
    }
    /// <summary>
    /// Performs the same six-field copy as ResetToOriginal; LoadFromPrefs calls this one when
    /// nothing is saved.
    /// </summary>
    public void ResetToOrigin(GameData so)
    {
        timerMultiplier = so.timerMultiplier;
        enemyShootCharges = so.enemyShootCharges;
        iterCost = so.iterCost;
        fearProgress = so.fearProgress;
        coins = so.coins;
        girlRadius = so.girlRadius;
    }

    public void SaveToPrefs(string prefix = "Upgrade_")
    {
        // Keys are the prefix followed by the field name, for example "Upgrade_coins".
        PlayerPrefs.SetFloat(prefix + "timerMultiplier", timerMultiplier);
        PlayerPrefs.SetInt(prefix + "enemyShootCharges", enemyShootCharges);
        PlayerPrefs.SetInt(prefix + "iterCost", iterCost);
        PlayerPrefs.SetInt(prefix + "fearProgress", fearProgress);
        PlayerPrefs.SetInt(prefix + "coins", coins);
        PlayerPrefs.SetFloat(prefix + "girlRadius", girlRadius);
        PlayerPrefs.Save();
    }

    public void LoadFromPrefs(GameData so, string prefix = "Upgrade_")
    {
        // Only the timerMultiplier key is checked; if it exists, all six values are read, and any
        // other missing key reads as 0.
        if (PlayerPrefs.HasKey(prefix + "timerMultiplier"))
        {
            timerMultiplier = PlayerPrefs.GetFloat(prefix + "timerMultiplier");
            enemyShootCharges = PlayerPrefs.GetInt(prefix + "enemyShootCharges");
            iterCost = PlayerPrefs.GetInt(prefix + "iterCost");
            fearProgress = PlayerPrefs.GetInt(prefix + "fearProgress");
            coins = PlayerPrefs.GetInt(prefix + "coins");
            girlRadius = PlayerPrefs.GetFloat(prefix + "girlRadius");
        }
        else
        {
            // With no saved data, the values come from the asset instead.
            ResetToOrigin(so);
        }
    }

    public bool IsOriginal(GameData config)
    {
        // Floats are compared exactly, so this returns true only when the values were copied or
        // loaded unchanged.
        return timerMultiplier == config.timerMultiplier &&
               enemyShootCharges == config.enemyShootCharges &&
               iterCost == config.iterCost &&
               fearProgress == config.fearProgress &&
               coins == config.coins && girlRadius == config.girlRadius;
    }
}
