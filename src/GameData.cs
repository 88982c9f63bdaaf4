/*
 * Base game settings asset. CreateRuntimeCopy wraps its progression values in a separate
 * RuntimeGameData that play can change without touching the asset.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "GameData", menuName = "Scriptable Objects/GameData")]
public class GameData : ScriptableObject
{
    [Header("Common")]
    public float roomCellSize;
    public float iterationTime;

    [Header("Gameplay")]
    public int coins;
    public int enemyShootCharges; 

    /// <summary>
    /// Only the six fields read by RuntimeGameData are copied; roomCellSize and iterationTime stay
    /// on the asset.
    /// </summary>
    public RuntimeGameData CreateRuntimeCopy()
    {
        return new RuntimeGameData(this);
    }

    [Header("Progress")]
    public float timerMultiplier = 0.5f; // Множитель таймера
    public int iterCost = 1;           // Стоимость итерации
    public int fearProgress = 3;       // Прогресс страха
    public float girlRadius = 1f; // Радиус девушки
}
