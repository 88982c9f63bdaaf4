/*
 * Serializable pair tying one room config to a stage number.
 */
using System;

[Serializable]
public class RoomOnStage
{
    public RoomConfig room;
    public int stage;
}
