/*
 * Asset holding a speed and a lifetime value, grouped under a shooting header.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "GameData", menuName = "Scriptable Objects/DeathCircleData")]
public class DeathCircleData : ScriptableObject
{
    [Header("Shooting")]
    public float speed;
    public float lifetime;
}
