/*
 * Asset describing one upgrade: name, icon, type, numeric value, cost and description key.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Upgrade", menuName = "Game/Upgrade")]
public class UpgradeConfig : ScriptableObject
{
    public string upgradeName;
    public Sprite icon;
    public UpgradeType type;
    public float value;
    public int cost;
    public string descriptionKey;
}
