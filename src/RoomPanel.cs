/*
 * Runs the build stage between game stages: it offers room buttons, checks whether the offered
 * rooms fit the level and spawns the chosen room for dragging. When a stage ends, the panel opens,
 * the end block is removed and three random rooms are offered. When a stage starts, the panel
 * closes, the end block is placed back and that stage's rooms are appended to availableRooms.
 * Choosing a room charges its cost plus scoreUp through GameManager.AddScore and refunds the
 * previous pick if it was still being dragged. Without a GameManager, stage 0 rooms are used,
 * costs are not charged and placement checks are skipped.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using MatrixBasedGame;

public class RoomPanel : MonoBehaviour
{
    [SerializeField] private Transform buttonContainer;
    [SerializeField] private GameObject buttonPrefab;
    [SerializeField] private RoomList roomList;
    [SerializeField] private GameObject roomPanel;
    [SerializeField] private Transform roomSpawnParent;
    [SerializeField] private MatrixBasedGame.LevelMatrix levelMatrix;

    /// <summary>
    /// Rooms that can be offered. UpdateRoomsList only appends to this list, so each stage adds its
    /// rooms to those from earlier stages.
    /// </summary>
    private List<RoomConfig> availableRooms = new List<RoomConfig>();
    /// <summary>
    /// Room spawned by the latest button press and not yet kept by a stage start; a new pick
    /// replaces it.
    /// </summary>
    private GameObject currentDraggedRoom;
    private GameManager gameManager;

    private int startCoins;
    /// <summary>
    /// Charge applied for currentDraggedRoom, kept so it can be reversed if the player picks
    /// another room.
    /// </summary>
    private int spendCoins = 0;
    /// <summary>
    /// Flat amount added to every room's cost, read from the config's iterCost.
    /// </summary>
    private int scoreUp = 0;

    void Start()
    {
        // Without a GameManager, stage 0 rooms are loaded here, because OnStageStarted loads rooms
        // only when a GameManager exists.
        if (!GameManager.Instance)
        {
            UpdateRoomsList(0);
        }
        // Called directly so the panel starts closed with the end block placed, before the stage
        // events are subscribed.
        OnStageStarted();

        gameManager = GameManager.Instance;

        startCoins = ServiceLocator.Get<ProgressManager>().gameConfig.coins;
        scoreUp = ServiceLocator.Get<ProgressManager>().gameConfig.iterCost;

        SubscribeDependencies();
    }

    private void SubscribeDependencies()
    {
        EventBus.OnGameStageEnded += OnStageEnded;
        EventBus.OnGameStageStarted += OnStageStarted;
    }

    private void UnsubscribeDependencies()
    {
        EventBus.OnGameStageEnded -= OnStageEnded;
        EventBus.OnGameStageStarted -= OnStageStarted;

    }

    private void OnStageEnded()
    {   
        roomPanel.SetActive(true);
        
        levelMatrix.DestroyEndBlock();

        ShowRandomRooms();
    }

    private void OnStageStarted()
    {
        roomPanel.SetActive(false);

        levelMatrix.PlaceEndBlock();

        // Forgetting the dragged room here keeps the placed room, so a later pick does not destroy
        // or refund it.
        currentDraggedRoom = null;
        
        if (GameManager.Instance)
        {
            UpdateRoomsList(GameManager.Instance.stage);
        }
    }

    private bool ValidateRoom(RoomConfig Room, Dictionary<(int i, int j), ConstrainedConfiguration> configs)
    {
        // A room whose charged cost (cost plus scoreUp) is negative is refused when start coins
        // plus winScore cannot cover it, e.g. 3 + 2 against a charged cost of -6.
        if (Room.cost+scoreUp<0 && (startCoins+gameManager.winScore < (-(Room.cost+scoreUp))))
        {
            Debug.Log($"Room {Room.roomPrefab.name} unavailable due cost");
            return false;
        }

        // Configurations are keyed by matrix cell. The room passes as soon as its Block satisfies
        // the constraints of any one cell.
        foreach (var ((i, j), config) in configs)
        {
            if (Room.roomPrefab.GetComponent<Block>().DoesSatisfyConstraints(config))
            {                
                Debug.Log($"Room: {Room.roomPrefab.name} CAN be placed to {i}, {j}");
                return true;
            }
        }

        Debug.Log($"Room: {Room.roomPrefab.name} CANNOT be placed anywhere");

        return false;
    }

    private bool ValidateRooms(RoomConfig[] Rooms)
    {
        // Without a GameManager, every offer is accepted and no configurations are calculated.
        if (!gameManager)
        {
            return true;
        }

        // The offer is valid when at least one of its rooms passes; the rooms do not all need to
        // pass.
        var configs = levelMatrix.CalculateAllPossibleConfigurations();
        foreach (var room in Rooms)
        {
            if (ValidateRoom(room, configs))
            {
                return true;
            }
        }
        return false;
    }

    private RoomConfig PickFirstAvailableRoom()
    {
        Debug.Log($"Picking room by force");

        var configs = levelMatrix.CalculateAllPossibleConfigurations();
        // Rooms are tried in list order, so the forced room is the earliest placeable one, and
        // null means that no room fits.
        foreach (RoomConfig room in availableRooms)
        {
            if (ValidateRoom(room, configs))
            {
                return room;
            }
        }
        Debug.Log($"Ops, gameother here");
        return null;
    }

    private void ShowRandomRooms()
    {
        CleanRooms();
        var rooms = GetRandomRooms(3);

        if (!ValidateRooms(rooms)) {
            // When none of the three offers fits, the first slot is replaced by the first
            // placeable room in the whole list; when there is none the game ends.
            rooms[0] = PickFirstAvailableRoom();
            if (rooms[0] == null)
            {
                EventBus.TriggerGameEnd();
                return;
            }
        }

        ShowRooms(rooms);
    }

    private void UpdateRoomsList(int stage)
    {
        foreach (var room in roomList.Rooms)
        {
            if (room.stage == stage)
            {
                availableRooms.Add(room.room);
            }
        }
    }

    /// <summary>
    /// Destroys every button of the previous offer; nothing happens when no container is set.
    /// </summary>
    private void CleanRooms()
    {
        if (buttonContainer == null)
        {
            return;
        }

        for (int i = buttonContainer.childCount - 1; i >= 0; i--)
        {
            Transform child = buttonContainer.GetChild(i);
            if (child != null)
            {
                Destroy(child.gameObject);
            }
        }
    }

    private RoomConfig[] GetRandomRooms(int count)
    {
        List<RoomConfig> shuffled = new List<RoomConfig>(availableRooms);

        // A Fisher–Yates shuffle of the copy: Random.Range with int arguments excludes its
        // maximum, so each slot swaps with itself or with a later slot.
        for (int i = 0; i < shuffled.Count; i++)
        {
            RoomConfig temp = shuffled[i];
            int randomIndex = Random.Range(i, shuffled.Count);
            shuffled[i] = shuffled[randomIndex];
            shuffled[randomIndex] = temp;
        }

        // Takes at most count rooms: five available with count 3 gives three, and two available
        // gives two.
        return shuffled.GetRange(0, Mathf.Min(count, shuffled.Count)).ToArray();
    }

    public void ShowRooms(RoomConfig[] Rooms)
    {
        if (buttonContainer == null)
        {
            Debug.LogError("Button container is not assigned!");
            return;
        }
        if (buttonPrefab == null)
        {
            Debug.LogError("Button prefab is not assigned!");
            return;
        }
        if (Rooms == null || Rooms.Length == 0)
        {
            Debug.LogWarning("No Rooms to show!");
            return;
        }
        foreach (var Room in Rooms)
        {
            var buttonObj = Instantiate(buttonPrefab, buttonContainer).GetComponent<RoomButton>();
            // The prefab and Room are captured per iteration, so each button's listener spawns its
            // own room and charges the same amount shown on its label.
            var roomPrefab = Room.roomPrefab;
            buttonObj.btn.onClick.AddListener(() => SpawnRoom(roomPrefab, Room.cost + scoreUp));
            buttonObj.SetupRoomButton(Room, scoreUp);   

            // Uses the same affordability rule as ValidateRoom, so a room that fits but cannot be
            // paid for is shown but cannot be pressed.
            if (gameManager && Room.cost + scoreUp < 0 && (startCoins + gameManager.winScore < (-(Room.cost + scoreUp))))
            {
                buttonObj.SetInactive();
            }
            else
            {
                buttonObj.SetActive();
            }
        }

        gameObject.SetActive(true);
    }

    public void SpawnRoom(GameObject room, int costCoins)
    {
        if (room == null)
        {
            Debug.LogWarning("[SpawnRoom] Room is null");
            return;
        }

        // A room still being dragged is discarded and its charge reversed. Picking a room charged
        // -4 and then one charged -2 calls AddScore(-4), then AddScore(4) and AddScore(-2).
        if (currentDraggedRoom != null)
        {
            if (gameManager)
            {
                gameManager.AddScore(-spendCoins);
            }
            Destroy(currentDraggedRoom);
            currentDraggedRoom = null;
        }

        if (gameManager)
        {
            spendCoins = costCoins;
            gameManager.AddScore(spendCoins);
        }

        var rp = Instantiate(room, roomSpawnParent);

        // The depth passed is the camera's distance from z = 0, so for a camera looking along the
        // z axis the room appears on that plane under the cursor.
        Vector3 worldPos = Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, Mathf.Abs(Camera.main.transform.position.z)));
        rp.transform.position = worldPos;

        var dragScript = rp.GetComponent<MatrixBasedGame.BlockDraggable>();
        if (dragScript != null)
        {
            // The drag script gets the level matrix and starts dragging from the current cursor
            // position, so the room follows the mouse at once.
            dragScript.mtx = levelMatrix;
            dragScript.StartDrag(Input.mousePosition);
        }
        else
        {
            Debug.LogError("[SpawnRoom] BlockDraggable component not found!");
        }

        currentDraggedRoom = rp;
    }

    public void ClosePanel()
    {
        gameObject.SetActive(false);
    }
    
    void OnDestroy()
    {
        UnsubscribeDependencies();
    }
}
