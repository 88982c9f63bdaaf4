/*
 * Lets the player carry a tile with the mouse, turn it and drop it on the level grid. StartDrag
 * stores the offset between the tile and the pointer at the tile's camera depth and frees any cell
 * the tile held. Update then keeps the tile under the pointer, turns it a quarter on R or right
 * click, and moves hover flags to the cell the grid offers. A left click asks the grid to place
 * the tile; on success the spawn points are announced, the taken cell is kept, and the stage start
 * and drag end events fire.
 */
using System.Collections.Generic;
using UnityEngine;

namespace MatrixBasedGame
{
    public class BlockDraggable : MonoBehaviour
    {
        #region Variables
        private RectTransform rectTransform;
        private Vector3 _startPosition;
        private Vector3 _offsetToMouse;
        /// <summary>
        /// Depth from the camera, used when turning screen points back into world points so the
        /// tile stays in its own plane.
        /// </summary>
        private float _zDistanceToCamera;

        public LevelMatrix mtx;
        public float scaleInInventory = 1;

        [SerializeField] Block block;
        private bool isFollowing = false;
        /// <summary>
        /// Cells flagged as hovered on the last refresh, cleared before the next one;
        /// lastOcupiedCells holds the cell taken on a drop.
        /// </summary>
        private List<CellData> lastHoverUpdCells = new();
        private List<CellData> lastOcupiedCells = new();
        public event System.Action OnEndDragItem;
        #endregion

        #region Unity Methods

        private void Start()
        {
            rectTransform = GetComponent<RectTransform>();

            // Inventory
            SetInventoryScale();
        }

        #endregion

        #region Main Logic

        public bool IsInInventory(RectTransform inventoryTransform)
        {
            return RectTransformsOverlap(rectTransform, inventoryTransform);
        }

        public void StartDrag(Vector3 screenMousePosition)
        {
            // Ignored while already following, so a second call cannot reset the grab offset in
            // the middle of a drag.
            if (isFollowing) return;
            _startPosition = transform.position;

            _zDistanceToCamera = Mathf.Abs(_startPosition.z - Camera.main.transform.position.z);

            _offsetToMouse = _startPosition - Camera.main.ScreenToWorldPoint(new Vector3(screenMousePosition.x, screenMousePosition.y, _zDistanceToCamera));

            // Lifting a placed tile clears Occupied on the cells it held, so the grid counts them
            // as free again.
            foreach (CellData dat in lastOcupiedCells) { dat.Occupied = null; }
            lastOcupiedCells.Clear();
            isFollowing = true;
        }

        private void Update()
        {
            if (isFollowing && (Input.GetKeyDown(KeyCode.R) || Input.GetMouseButtonDown(1)))
            {
                transform.Rotate(0, 0, 90);
                // The turn carries the children with it, so the spawn points are set back to
                // identity world rotation to keep them upright.
                foreach (Transform child in block.EnemySpawnPoints)
                {
                    child.rotation = Quaternion.identity;
                }
                
                // Refreshes right after the turn so the hover shows the fit for the new rotation.
                updCellsInfo(Input.mousePosition);
            }

            if (isFollowing)
            {
                transform.position = Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, _zDistanceToCamera)) + _offsetToMouse;
                updCellsInfo(Input.mousePosition);

                if (Input.GetMouseButtonDown(0))
                {
                    // A null result means the grid refused the tile, and the drag simply goes on.
                    var occupiedCellsOpt = mtx.PlaceBlock(block);

                    if (occupiedCellsOpt != null)
                    {
                        // Raised before PlaceItem fires the stage start, so listeners hold the new
                        // spawn points by the time the next stage begins.
                        EventBus.TriggerRoomAdded(block.EnemySpawnPoints);
                        PlaceItem(occupiedCellsOpt.Value);
                        
                    }
                }

            }
        }


        private void PlaceItem((Vector3, CellData) occupiedCells)
        {
            if (!isFollowing) return;
            isFollowing = false;
            lastOcupiedCells.Add(occupiedCells.Item2);
            EventBus.TriggerGameStageStarted();
            
            OnEndDragItem?.Invoke();
        }

        private void updCellsInfo(Vector3 pos)
        {
            // Old flags are cleared first; when nothing fits, the method returns with no cell
            // flagged.
            foreach (CellData dat in lastHoverUpdCells) { dat.Hover = false; }

            var fit = fits(pos);
            if (fit == null) return;
            var foundCellsData = fit.Value.Item2;
            lastHoverUpdCells = foundCellsData;
            foreach (CellData dat in foundCellsData) { dat.Hover = true; }
        }

        private (Vector3, List<CellData>)? fits(Vector3 pos)
        {
            // Asks the grid where this tile would go and wraps the single cell in a list for
            // updCellsInfo.
            var res_ = mtx.GetAvailableCell(block);
            if (res_ == null) return null;
            var (pos_, cellData) = res_.Value;
            var worldPos = pos_;

            var data = new List<CellData>(); data.Add(cellData);
            return (worldPos, data);
        }
        public static bool RectTransformsOverlap(RectTransform rect1, RectTransform rect2)
        {
            // Get the four corners of both RectTransforms
            Vector3[] corners1 = new Vector3[4];
            Vector3[] corners2 = new Vector3[4];

            // Compares the axis-aligned world boxes around each rect's corners; the strict
            // comparisons make boxes that only touch count as overlapping, so x ranges 0..10 and
            // 10..20 overlap.
            rect1.GetWorldCorners(corners1);
            rect2.GetWorldCorners(corners2);

            // Get the min and max X and Y coordinates of each rect
            Vector2 min1 = new Vector2(Mathf.Min(corners1[0].x, corners1[1].x, corners1[2].x, corners1[3].x), Mathf.Min(corners1[0].y, corners1[1].y, corners1[2].y, corners1[3].y));
            Vector2 max1 = new Vector2(Mathf.Max(corners1[0].x, corners1[1].x, corners1[2].x, corners1[3].x), Mathf.Max(corners1[0].y, corners1[1].y, corners1[2].y, corners1[3].y));

            Vector2 min2 = new Vector2(Mathf.Min(corners2[0].x, corners2[1].x, corners2[2].x, corners2[3].x), Mathf.Min(corners2[0].y, corners2[1].y, corners2[2].y, corners2[3].y));
            Vector2 max2 = new Vector2(Mathf.Max(corners2[0].x, corners2[1].x, corners2[2].x, corners2[3].x), Mathf.Max(corners2[0].y, corners2[1].y, corners2[2].y, corners2[3].y));

            // Check for overlap on both axes
            return !(min1.x > max2.x || max1.x < min2.x || min1.y > max2.y || max1.y < min2.y);
        }

        /// <summary>
        /// True while the tile's rect overlaps the grid's rect even partly.
        /// </summary>
        public bool IsAvailableForPlace()
        {
            return RectTransformsOverlap(rectTransform, mtx.GetComponent<RectTransform>());
        }
        private void SetInventoryScale()
        {
            transform.localScale = new Vector3(scaleInInventory, scaleInInventory, scaleInInventory);
        }
        #endregion
    }
}
