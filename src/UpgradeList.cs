/*
 * Asset holding an ordered list of upgrade configs, readable as a whole or by index.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "UpgradeList", menuName = "Scriptable Objects/UpgradeList")]
public class UpgradeList : ScriptableObject
{
    [SerializeField] private List<UpgradeConfig> ups = new List<UpgradeConfig>();
    
    public List<UpgradeConfig> Upgrades => ups;

    public UpgradeConfig GetUpgrade(int index)
    {
        // Out-of-range indices return null instead of throwing.
        if (index >= 0 && index < ups.Count)
            return ups[index];
        return null;
    }
}
