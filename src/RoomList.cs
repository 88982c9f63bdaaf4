/*
 * Asset list pairing room configs with stage numbers. Lookups pick a room by position in the list,
 * collect all rooms of one stage, or draw one of them at random.
 */
using System.Collections.Generic;
using UnityEngine;
[CreateAssetMenu(fileName = "RoomList", menuName = "Scriptable Objects/Game")]
public class RoomList : ScriptableObject
{
    [SerializeField] private List<RoomOnStage> rooms = new List<RoomOnStage>();
    
    public List<RoomOnStage> Rooms => rooms;
    
    public RoomConfig GetRoom(int index)
    {
        // The index counts entries in the pair list and ignores stages; out-of-range indices
        // return null.
        if (index >= 0 && index < rooms.Count)
            return rooms[index].room;
        return null;
    }
    
    public List<RoomConfig> GetRoomsByStage(int stage)
    {
        List<RoomConfig> result = new List<RoomConfig>();
        foreach (var pair in rooms)
        {
            // Entries with no room assigned are skipped.
            if (pair.stage == stage && pair.room != null)
                result.Add(pair.room);
        }
        return result;
    }
    
    public RoomConfig GetRandomRoomByStage(int stage)
    {
        List<RoomConfig> levelRooms = GetRoomsByStage(stage);
        if (levelRooms.Count == 0)
            return null;
        
        // The int overload of Random.Range excludes its maximum, so 3 rooms yield index 0, 1 or 2.
        int randomIndex = Random.Range(0, levelRooms.Count);
        return levelRooms[randomIndex];
    }
    
    public void AddRoom(RoomConfig room, int stage)
    {
        // Nothing stops the same room being added again, and each copy counts once in the random
        // draw.
        rooms.Add(new RoomOnStage { room = room, stage = stage });
    }
    
    public void RemoveRoom(RoomConfig room)
    {
        // Removes every pair for that room, whatever its stage.
        rooms.RemoveAll(pair => pair.room == room);
    }
}
