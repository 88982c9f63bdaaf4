/*
 * Builds the Game scene's prefabs: the girl and the ghost with their character data, the cell and
 * outline, the wall and door markers, the fixed start, middle, end and free-cell blocks, the HUD's
 * fear icon and room button, and the list of rooms a player can buy at each stage. The constructor
 * order matters, because Block reads the Outline, Wall and Door fields, and the ghost holds the
 * only reference to the death circle prefab. Every block is a square of CellSize whose four sides
 * are set to door or wall.
 */
using MatrixBasedGame;
using TMPro;
using TurnBasedGame;
using UnityEngine;
using UnityEngine.Rendering.Universal;
using UnityEngine.UI;

/// <summary>
/// The Game scene's prefabs and rooms. A cell and a room are 10 units square; the girl walks 5 units a
/// second and the ghost 6.
/// </summary>
public class GamePrefabs
{
    /// <summary>
    /// The cell, the outline, every block and the level rect in GameScene all take their size from
    /// this value.
    /// </summary>
    public const float CellSize = 10f;

    public readonly CharacterData GirlData = Make.Asset<CharacterData>("GirlData",
        ("moveSpeed", 5f), ("maxHealth", 1), ("characterName", "Girl"), ("reloadTime", 2f));

    public readonly CharacterData GhostData = Make.Asset<CharacterData>("GhostData",
        ("moveSpeed", 6f), ("maxHealth", 1), ("characterName", "Ghost"), ("reloadTime", 1f));

    public readonly DeathCircleData DeathCircleData = Make.Asset<DeathCircleData>("DeathCircleData", ("speed", 8f), ("lifetime", 3f));

    public readonly GameObject Girl;
    public readonly GameObject Ghost;
    public readonly GameObject Cell;
    public readonly RectTransform Outline;
    public readonly GameObject Wall;
    public readonly GameObject Door;
    public readonly Block StartBlock;
    public readonly Block MiddleBlock;
    public readonly Block EndBlock;
    public readonly Block FreeCellMarker;
    public readonly GameObject FearIcon;
    public readonly GameObject RoomButton;
    public readonly RoomList Rooms;

    public GamePrefabs()
    {
        Girl = Character("Girl", "Player", "girl");
        // Find("Outline") depends on Character having made a child with exactly that name; if the
        // name changes, GetComponent is called on null.
        Make.Add<MainCharacter>(Girl, ("characterConfig", GirlData), ("outlineRenderer", Girl.transform.Find("Outline").GetComponent<SpriteRenderer>()),
            ("spriteRenderer", Girl.GetComponent<SpriteRenderer>()));
        Girl.AddComponent<Light2D>();
        Girl.AddComponent<Rigidbody2D>();

        // The death circle is not kept in a field, so it can only be reached through the ghost's
        // EnemyCharacter.
        GameObject deathCircle = Engine.Prefab("DeathCircle");
        deathCircle.tag = "DeathCircle";
        Make.Add<SpriteRenderer>(deathCircle, ("spriteValue", Make.Sprite("death_circle")));
        Make.Add<CircleCollider2D>(deathCircle, ("trigger", true), ("radiusValue", 0.5f));
        Make.Add<DeathCircle>(deathCircle, ("data", DeathCircleData));

        Ghost = Character("Ghost", "Enemy", "ghost");
        Make.Add<EnemyCharacter>(Ghost, ("characterConfig", GhostData), ("outlineRenderer", Ghost.transform.Find("Outline").GetComponent<SpriteRenderer>()),
            ("deathCirclePrefab", deathCircle));

        Cell = Engine.Prefab("Cell");
        Cell.AddComponent<RectTransform>().sizeDelta = new Vector2(CellSize, CellSize);
        Make.Add<SpriteRenderer>(Make.Object("Sprite", Cell.transform), ("spriteValue", Make.Sprite("cell")));

        // Outline, Wall and Door are made before any Block call because Block passes them into
        // each block; if they were made later, the blocks would get null.
        Outline = Engine.Prefab("Outline").AddComponent<RectTransform>();
        Outline.sizeDelta = new Vector2(CellSize, CellSize);
        Wall = Marker("Wall");
        Door = Marker("Door");

        // These short aliases keep the side lists readable; the arguments go in the order up,
        // down, left, right.
        const CellState D = CellState.Door;
        const CellState W = CellState.Wall;
        // The start block opens only upward, and the middle block has one enemy spawn at offset
        // (3, 3).
        StartBlock = Block("StartRoom", D, W, W, W);
        MiddleBlock = Block("MiddleRoom", D, D, W, W, new Vector2(3f, 3f));
        EndBlock = Block("ToiletRoom", W, D, W, W);
        // Only the end block is marked as the toilet and gets a child trigger tagged "Key".
        EndBlock.IsToilet = true;
        Trigger(EndBlock.transform, "Key", "Key");
        // The free-cell marker is walled on all four sides and has no spawn points.
        FreeCellMarker = Block("FreeCell", W, W, W, W);

        FearIcon = Engine.Prefab("FearIcon");
        FearIcon.AddComponent<RectTransform>();
        Ui.Image("Icon", FearIcon.transform, Make.Sprite("fear"));

        RoomButton = Engine.Prefab("RoomButton");
        RoomButton.AddComponent<RectTransform>().sizeDelta = new Vector2(200f, 200f);
        RoomButton.AddComponent<Image>();
        Button button = RoomButton.AddComponent<Button>();
        Make.Add<RoomButton>(RoomButton, ("btn", button), ("iconImage", Ui.Image("Icon", RoomButton.transform)),
            ("centerIconImage", Ui.Image("CenterIcon", RoomButton.transform)), ("costText", Ui.Text("Cost", RoomButton.transform, "", 0f, -80f)));

        // The exit room is made before the list so that it can get its own child trigger tagged
        // "Win" and then be offered at stage 2.
        Block exit = Room("ExitRoom", D, W, D, D, new Vector2(-3f, 3f));
        Trigger(exit.transform, "Exit", "Win");
        Rooms = Make.Asset<RoomList>("RoomList", ("rooms", new System.Collections.Generic.List<RoomOnStage>
        {
            Offer(0, "Corridor", 0, Room("CorridorRoom", D, D, W, W, new Vector2(3f, -3f))),
            Offer(0, "Corner", 1, Room("CornerRoom", D, W, W, D, new Vector2(-3f, -3f))),
            Offer(0, "Hall", -2, Room("HallRoom", D, W, D, D, new Vector2(3f, 3f), new Vector2(-3f, 3f))),
            Offer(1, "Cross", -3, Room("CrossRoom", D, D, D, D, new Vector2(3f, 3f), new Vector2(-3f, -3f))),
            Offer(1, "Gallery", 2, Room("GalleryRoom", D, D, W, W, new Vector2(3f, 3f), new Vector2(-3f, -3f))),
            Offer(2, "Exit", -4, exit)
        }));
    }

    /// <summary>
    /// Characters get a 0.5-radius collider and an outline child that starts inactive.
    /// </summary>
    private static GameObject Character(string name, string tag, string sprite)
    {
        GameObject go = Engine.Prefab(name);
        go.tag = tag;
        Make.Add<SpriteRenderer>(go, ("spriteValue", Make.Sprite(sprite)));
        Make.Add<CircleCollider2D>(go, ("radiusValue", 0.5f));
        GameObject outline = Make.Object("Outline", go.transform);
        Make.Add<SpriteRenderer>(outline, ("spriteValue", Make.Sprite(sprite + "_outline")));
        outline.SetActive(false);
        return go;
    }

    private static GameObject Marker(string name)
    {
        GameObject go = Engine.Prefab(name);
        Make.Add<SpriteRenderer>(go, ("spriteValue", Make.Sprite(name.ToLowerInvariant())));
        return go;
    }

    /// <summary>
    /// The trigger's sprite name is the lowercased object name, as in Marker, and its collider is a
    /// 2 × 2 trigger box.
    /// </summary>
    private static void Trigger(Transform parent, string name, string tag)
    {
        GameObject go = Make.Object(name, parent);
        go.tag = tag;
        Make.Add<SpriteRenderer>(go, ("spriteValue", Make.Sprite(name.ToLowerInvariant())));
        Make.Add<BoxCollider2D>(go, ("trigger", true), ("sizeValue", new Vector2(2f, 2f)));
    }

    /// <summary>
    /// A block with its sides and enemy spawn points, placed by offsets from its centre.
    /// </summary>
    private Block Block(string name, CellState up, CellState down, CellState left, CellState right, params Vector2[] spawns)
    {
        // Each spawn offset becomes an empty child named Spawn1, Spawn2 and so on under "Spawns",
        // and that parent is what the Block component receives.
        GameObject go = Engine.Prefab(name);
        go.AddComponent<RectTransform>().sizeDelta = new Vector2(CellSize, CellSize);
        Transform spawnParent = Make.Object("Spawns", go.transform).transform;
        for (int i = 0; i < spawns.Length; i++)
        {
            Make.Object($"Spawn{i + 1}", spawnParent).transform.localPosition = spawns[i];
        }
        return Make.Add<Block>(go, ("Up", up), ("Down", down), ("Left", left), ("Right", right),
            ("EnemySpawnPointsParent", spawnParent), ("outlinerPrefab", Outline), ("wallPrefab", Wall), ("doorPrefab", Door));
    }

    /// <summary>
    /// Only blocks made through Room get a BlockDraggable, so the four fixed blocks cannot be
    /// dragged.
    /// </summary>
    private Block Room(string name, CellState up, CellState down, CellState left, CellState right, params Vector2[] spawns)
    {
        Block block = Block(name, up, down, left, right, spawns);
        Make.Add<BlockDraggable>(block.gameObject, ("block", block));
        return block;
    }

    /// <summary>
    /// The config asset and its two sprites are named after the room, for example "Corridor_icon"
    /// and "Corridor_center".
    /// </summary>
    private static RoomOnStage Offer(int stage, string name, int cost, Block room)
    {
        var config = Make.Asset<RoomConfig>(name, ("roomName", name), ("cost", cost), ("roomPrefab", room.gameObject),
            ("icon", Make.Sprite(name + "_icon")), ("centerIcon", Make.Sprite(name + "_center")));
        return new RoomOnStage { room = config, stage = stage };
    }
}
