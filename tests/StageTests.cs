/*
 * Plays whole stages of the Game scene through GameTest helpers to check the build phase between
 * stages. It covers the pause and placement panel after the first stage, the shop buttons and the
 * room that follows the mouse, and placing a room to start the next stage. It also checks the win
 * room that leads to ComicWin and the first three rooms laid out with their doors meeting.
 */
using System.Linq;
using MatrixBasedGame;
using TurnBasedGame;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class StageTests : GameTest
{
    private static Color Palette(UIColorKey key) => Scenes.Assets.Palette.GetColor(key);

    private static Color CellColor(string cell) => Find(cell).GetComponentInChildren<SpriteRenderer>().color;

    [Fact]
    public void StageEndPausesForTheBuildAndAPlacedRoomStartsALongerStage()
    {
        StartGame();
        Vector3 oldKey = Find("Key").transform.position;
        PlayFirstStage();
        // The end of the first stage freezes time and opens the placement panel, and without saved
        // coins the -1 room cannot be bought.
        Assert.Equal(0f, Time.timeScale);
        Assert.True(Find("Placement").activeSelf);
        Assert.Equal(1, GameManager.Instance.stage);
        Assert.False(RoomButton("-1").GetComponent<Button>().interactable);

        Engine.Click(RoomButton("+2"));
        Engine.Step();
        Assert.Equal(2, GameManager.Instance.winScore);
        Aim(oldKey);
        LeftClick();
        // Placing the room where the old key stood starts the next stage, restores time scale 1,
        // removes the panel and moves the key.
        Assert.Equal("stage start", Events[^1]);
        Assert.Equal(1f, Time.timeScale);
        Assert.Null(GameObject.Find("Placement"));
        Assert.NotEqual(oldKey, Find("Key").transform.position);

        Engine.RunSeconds(0.2f + 5.25f);
        // After the 0.2 s lead-in and 5.25 s of stage the bar is about half full; precision 1
        // compares both values rounded to one decimal.
        Assert.Equal(0.5f, Find("TimerBar").GetComponent<Image>().fillAmount, 1);
    }

    [Fact]
    public void TouchingTheWinRoomResetsProgressAndOpensTheWinComic()
    {
        StartGame();
        ProgressManager progress = ServiceLocator.Get<ProgressManager>();
        progress.gameConfig.coins = 9;
        progress.SaveProgress();
        Vector3 oldKey = Find("Key").transform.position;
        PlayFirstStage();

        RoomConfig exit = Scenes.Assets.Prefabs.Rooms.GetRoomsByStage(2).Single();
        // The single stage-2 room is spawned straight onto the panel, passing one more than its
        // cost, without going through the shop buttons.
        Find("RoomPanel").GetComponent<RoomPanel>().SpawnRoom(exit.roomPrefab, exit.cost + 1);
        Aim(oldKey);
        LeftClick();
        int played = Engine.Played.Count;
        Assert.True(GirlAround(Find("Exit").transform.position, () => SceneManager.GetActiveScene().name == "ComicWin"));

        Assert.Equal("ComicWin", SceneManager.GetActiveScene().name);
        Assert.Contains("sfx_GlobalWin", PlayedSince(played));
        // Reaching the exit resets progress: the 9 saved coins are back to 0.
        Assert.True(progress.IsNewGameDtata());
        Assert.Equal(0, PlayerPrefs.GetInt("Upgrade_coins"));
    }

    [Fact]
    public void GridStartsWithStartMiddleAndToiletJoinedByDoors()
    {
        StartGame();
        Engine.Step();
        Block start = Find("StartRoom(Clone)").GetComponent<Block>();
        Block middle = Find("MiddleRoom(Clone)").GetComponent<Block>();
        Block toilet = Find("ToiletRoom(Clone)").GetComponent<Block>();

        Assert.Equal(Vector3.zero, start.transform.position);
        AssertDoorsMeet(start, middle);
        AssertDoorsMeet(middle, toilet);
        Assert.Equal(Palette(UIColorKey.CellOccupied), CellColor("Cell_0_0"));
    }

    private static void AssertDoorsMeet(Block a, Block b)
    {
        Vector3 d = b.transform.position - a.transform.position;
        // Neighbours are exactly one cell apart, and the sign of the larger offset picks the
        // facing sides: an offset of (CellSize, 0) checks a's right against b's left, and anything
        // not right, left or up is taken as down.
        Assert.Equal(GamePrefabs.CellSize, d.magnitude, 3);
        (CellState from, CellState to) = d.x > 1f ? (a.GetRight(), b.GetLeft()) : d.x < -1f ? (a.GetLeft(), b.GetRight())
            : d.y > 1f ? (a.GetUp(), b.GetDown()) : (a.GetDown(), b.GetUp());
        Assert.Equal(CellState.Door, from);
        Assert.Equal(CellState.Door, to);
    }

    [Fact]
    public void ShopOffersRoomsThatFollowTheMouseTurnRefundAndPlaceWhereTheyFit()
    {
        // One saved coin pays for the Hall (cost -2) only with iterCost 1 added, as its button shows.
        new RuntimeGameData(new GameAssets().GameData) { coins = 1 }.SaveToPrefs();
        StartGame();
        Vector3 freeCell = Find("Key").transform.position;
        PlayFirstStage();
        Assert.Equal(3, Find("Buttons").transform.childCount);
        Assert.True(RoomButton("-1").GetComponent<Button>().interactable);

        // Each shop click swaps the room in hand: after -1, +2 and +1 only the corridor is left,
        // no corner room remains, and the win score follows the last button.
        Engine.Click(RoomButton("-1"));
        Engine.Click(RoomButton("+2"));
        Engine.Step();
        Assert.Equal(2, GameManager.Instance.winScore);
        Engine.Click(RoomButton("+1"));
        Engine.Step();
        Assert.Equal(1, GameManager.Instance.winScore);
        Assert.Null(GameObject.Find("CornerRoom(Clone)"));
        Transform corridor = Find("CorridorRoom(Clone)").transform;

        Aim(freeCell);
        Assert.Equal(freeCell.x, corridor.position.x, 1);
        Assert.Equal(freeCell.y, corridor.position.y, 1);
        // The held corridor lands under the mouse, to one decimal, and the cell it covers takes
        // the palette's hover colour.
        Assert.Equal(Palette(UIColorKey.CellHover), CellColor("Cell_-2_0"));
        Input.PressKey(KeyCode.R);
        LeftClick();
        Input.ReleaseKey(KeyCode.R);
        // With R held the click does not place the room, so the stage is still over; once the
        // right button is down, the next click places it and the stage starts.
        Assert.Equal("stage end", Events[^1]);
        Input.PressMouseButton(1);
        LeftClick();
        Assert.Equal("stage start", Events[^1]);

        Vector3 newSpawn = corridor.Find("Spawns/Spawn1").position;
        Assert.True(GirlAroundToKey());
        // The new ghost appears at the placed corridor's own spawn point.
        Assert.Equal(newSpawn, Find("Ghost_4").transform.position);
    }
}
