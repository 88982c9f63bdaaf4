/*
 * Asset describing a room: name, cost, prefab, and an icon plus a center icon.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "RoomData", menuName = "Scriptable Objects/RoomData")]
public class RoomConfig : ScriptableObject
{
    public string roomName;
    public int cost;
    public GameObject roomPrefab;
    public Sprite icon;
    public Sprite centerIcon;
}
