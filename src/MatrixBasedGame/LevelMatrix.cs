/*
 * Builds a grid of cells in this UI rect and fits room blocks into it, keeping a set of open cells
 * that grows from each block's door sides. Start seeds the random source, opens cell (0,0), places
 * the start block there and the middle block at the first open cell, then raises a room-added
 * event with the middle block's spawn points. PlaceBlock is the shared step: it finds the free
 * open cell under a block's outline, checks matching sides, occupies it and opens cells behind its
 * doors. PlaceEndBlock and DestroyEndBlock add and remove the end block, and Update recolors every
 * cell each frame.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace MatrixBasedGame
{
    public class LevelMatrix : MonoBehaviour
    {
        [Header("Cell Placement Seed")]
        [SerializeField] private bool IsRandom = true; // Флаг для случайного выбора
        [SerializeField] private int Seed;
        private System.Random Rand = new();
        [Header("Cell Settings")]
        [SerializeField] private GameObject cellPrefab;
        [SerializeField] private Block startBlockPrefab;      // Префаб начального блока
        [SerializeField] private Block middleBlockPrefab;     // Префаб среднего блока
        [SerializeField] private Block endBlockPrefab;        // Префаб конечного блока
        [SerializeField] private Block emptyPrefab;
        [SerializeField] private Transform emtyParent;
        [SerializeField] private Transform blockParent;
        private Block StartBlock;
        private Block MiddleBlock;
        private Block EndBlock;
        private float cellWidth = 1f;  
        private float cellHeight = 1f; 
        private List<Block> allBlocks = new();
        /// <summary>
        /// Open cells, keyed by (row, column): unoccupied cells reached through a placed block's
        /// door, plus the seed cell (0,0), where the next block may be put.
        /// </summary>
        private Dictionary<(int,int), CellData> availableCells = new();
        /// <summary>
        /// Every created cell by (row, column); entries are never removed, so a free cell here may
        /// still be closed.
        /// </summary>
        private Dictionary<(int,int), CellData> allCells = new();
        /// <summary>
        /// Cells that only the end block's doors opened; they close again when it is destroyed.
        /// </summary>
        private List<(int, int)> endBlockCells = new();
        private RectTransform gridContainer;
        private Color hoverColor;
        private Color blockedColor;
        private Color availableColor;
        private ColorPaletteManager paletteManager;
        public float CellWidth { get =>  cellWidth;}
        public float CellHeight { get => cellHeight; }

        /// <summary>
        /// The seed cell must be open before InitBlock takes the first open cell; once the start
        /// block occupies (0,0) that key leaves the open set, so the middle block goes to a cell
        /// its doors opened.
        /// </summary>
        void Start()
        {
            var paletteManager = ServiceLocator.Get<ColorPaletteManager>();

            availableColor = paletteManager.GetColor(UIColorKey.CellAvailable);
            blockedColor = paletteManager.GetColor(UIColorKey.CellOccupied);
            hoverColor = paletteManager.GetColor(UIColorKey.CellHover);

            // Reseeding from the serialized Seed replaces the unseeded instance, so shuffles and
            // starting rotations repeat for the same Seed.
            Rand = new(Seed);

            if (cellPrefab == null)
            {
                Debug.LogError("Cell Prefab is not assigned in CellMatrix script!");
                return;
            }

            // Grid spacing comes from the cell prefab's rect; CreateCell positions cells with it
            // and GetCellByPosition maps points back to indices.
            cellHeight = cellPrefab.GetComponent<RectTransform>().rect.height;
            cellWidth = cellPrefab.GetComponent<RectTransform>().rect.width;

            gridContainer = this.GetComponent<RectTransform>();

            var emptyCell = CreateCell(0, 0);
            availableCells.TryAdd((0, 0), emptyCell);
            
            StartBlock = InitBlock(startBlockPrefab);
            MiddleBlock = InitBlock(middleBlockPrefab); 
            
            EventBus.TriggerRoomAdded(MiddleBlock.EnemySpawnPoints);
        }

        /// <summary>
        /// The second pass runs after the first, so an open cell's color is decided by its Hover
        /// flag alone.
        /// </summary>
        private void Update()
        {
            foreach (var allCell in allCells)
            {
                CellData cell = allCell.Value;
                cell.Renderer.color = cell.Occupied != null ? blockedColor : availableColor;
            }

            foreach (var avCell in availableCells)
            {
                CellData cell = avCell.Value;
                cell.Renderer.color = cell.Hover ? hoverColor : availableColor;
            }
        }
        
        /// <summary>
        /// Undoes PlaceEndBlock: clears the markers, frees and reopens the end block's cell, closes
        /// the cells only it opened and destroys it; EndBlock must be set beforehand.
        /// </summary>
        public void DestroyEndBlock()
        {
            ClearEmtyCells();

            var outline = EndBlock.GetOutline();
            var cell = GetCellByRectTransform(outline);
            // PlaceBlock removed this key when the end block went in, so Add reinserts it.
            availableCells.Add((cell.Row, cell.Column), cell);
            cell.Occupied = null;
            foreach (var key in endBlockCells) availableCells.Remove(key);
            allBlocks.Remove(EndBlock);
            Destroy(EndBlock.gameObject);
            EndBlock = null;
        }

        /// <summary>
        /// Tries every open cell with four rotations each; if none fits, game end is triggered and
        /// null returned, otherwise the end block's cell is returned.
        /// </summary>
        public CellData PlaceEndBlock()
        {
            var cellsBefore = new List<(int, int)>(availableCells.Keys);
            EndBlock = PlaceBlockToAnyPosition(endBlockPrefab);
            
            if (EndBlock == null)
            {
                EventBus.TriggerGameEnd();
                return null;
            }
            else
            {
                var outline = EndBlock.GetOutline();
                var endCell = GetCellByRectTransform(outline);
                // Example: open before {(1,0),(0,1)}; the end block takes (0,1) and its up door
                // opens (1,1), leaving {(1,0),(1,1)}, so only (1,1) is stored. Cells open
                // beforehand stay open after DestroyEndBlock.
                endBlockCells = availableCells.Keys.Except(cellsBefore).ToList();
                SetCollidersToAvailables();
                return endCell;
            }
        }

        private void ClearEmtyCells()
        {
            foreach (Transform child in emtyParent)
            {
                GameObject.Destroy(child.gameObject);
            }
        }

        private void SetCollidersToAvailables()
        {
            foreach (var item in availableCells)
            {
                var go =  Instantiate(emptyPrefab, emtyParent);
                go.transform.position = item.Value.Cell.transform.position;
            }
        }

        private Block PlaceBlockToAnyPosition(Block prefab)
        {
            Block block = null;

            // The loop works on a copy because a successful PlaceBlock removes and adds open
            // cells, which would break enumeration of the dictionary itself.
            var shuffled = new List<CellData>(availableCells.Values);

            if (IsRandom)
            {
                // OrderBy draws one random key per cell, giving a shuffle fixed by Seed; without
                // IsRandom cells are tried in dictionary order.
                shuffled = shuffled.OrderBy(item => Rand.Next()).ToList();
            }

            foreach (CellData kv in shuffled)
            {
                block = InitBlockAtCell(kv, prefab);
                if (block != null) break;
            }
            return block;
        }

        private Block InitBlock(Block prefab)
        {
            // Takes whichever open cell the dictionary enumerates first; First() throws if none is
            // open.
            var (key, cell) = availableCells.First();
            return InitBlockAtCell(cell, prefab);
        }

        /// <summary>
        /// Moves a new block onto the cell and tries four quarter-turn rotations through
        /// PlaceBlock, stopping at the first fit; a block that fits no rotation is destroyed and
        /// null returned.
        /// </summary>
        private Block InitBlockAtCell(CellData cell, Block prefab)
        {
            var block = Instantiate(prefab, blockParent);
            block.transform.position = cell.Cell.transform.position;
            var placed = false;
            var initAngle = IsRandom ? Rand.Next(0, 4) : 0;
            // i runs over four consecutive values from initAngle; e.g. initAngle 2 gives 180, 270,
            // 360 and 450 degrees, that is 180, 270, 0 and 90.
            for (int i = initAngle; i != initAngle + 4 && !placed; i++)
            {
                var angle = i * 90;
                block.transform.eulerAngles = new(0,0, angle);
                var res = PlaceBlock(block);
                placed |= res.HasValue;
            }

            if (!placed)
            {
                Destroy(block.gameObject);
                block = null;
            }
            return block;
        }

        private CellData CreateCell(int row, int col)
        {
            // An existing cell is returned as is, so door checks from several blocks share one
            // CellData per (row, column).
            var cell = GetCell(row, col);
            if (cell != null) return cell;
            // Рассчитываем позицию
            float xPos = col * cellWidth;
            // Row grows upward and column to the right, matching Up = row + 1 and Right = column +
            // 1 in the neighbor checks.
            float yPos = row * cellHeight;

            // Создаем объект клетки
            GameObject newCell = Instantiate(cellPrefab, gridContainer);
            newCell.name = $"Cell_{row}_{col}";

            // Устанавливаем позицию
            RectTransform cellRect = newCell.GetComponent<RectTransform>();
            cellRect.anchoredPosition = new Vector2(xPos, yPos);

            var sr = newCell.GetComponentInChildren<SpriteRenderer>();

            // Добавляем клетку в словарь
            CellData cellData = new(this, newCell, row, col, sr);
            allCells.Add((row, col), cellData);

            return cellData;
        }

        private HashSet<CellData> GetAvailableCellsNearBlock(Block block)
        {
            // Neighbors behind door sides are created on demand and kept only if unoccupied; wall
            // sides open nothing.
            var cell = GetCellByRectTransform(block.GetOutline());
            HashSet<CellData> availableCells = new();
            //Используем состояния вместо булевых сложных значений
            var doorState = CellState.Door;
            if (block.GetRight() == doorState)
            {
                var right = CreateCell(cell.Row, cell.Column + 1);
                if (right != null && right.Occupied == null)
                    availableCells.Add(right);
            }
            if (block.GetLeft() == doorState)
            {
                var left = CreateCell(cell.Row, cell.Column - 1);
                if (left != null && left.Occupied == null)
                    availableCells.Add(left);
            }
            if (block.GetUp() == doorState)
            {
                var up = CreateCell(cell.Row + 1, cell.Column);
                if (up != null && up.Occupied == null)
                    availableCells.Add(up);
            }
            if (block.GetDown() == doorState)
            {
                var down = CreateCell(cell.Row - 1, cell.Column);
                if (down != null && down.Occupied == null)
                    availableCells.Add(down);
            }
            return availableCells;
        }

        private Block GetBlock(int i, int j)
        {
            var cell = GetCell(i, j);
            if (cell != null && cell.Occupied is Block block)
            {
                return block;
            }
            return null;
        }

        /// <summary>
        /// Each side takes the facing side of the adjacent block: a block above with a door on its
        /// down side sets Up to Door; sides with no adjacent block keep their initial values.
        /// </summary>
        private ConstrainedConfiguration CalculatePossibleConfigurationForAvailCell(CellData cell)
        {
            var i = cell.Row;
            var j = cell.Column;
            ConstrainedConfiguration cornfig = new ConstrainedConfiguration();
            var res = GetBlock(i + 1, j);
            if (res != null)
                cornfig.Up = res.GetDown();
            res = GetBlock(i - 1, j);
            if (res != null)
                cornfig.Down = res.GetUp();
            res = GetBlock(i, j + 1);
            if (res != null)
                cornfig.Right = res.GetLeft();
            res = GetBlock(i, j - 1);
            if (res != null)
                cornfig.Left = res.GetRight();
            return cornfig;
        }

        public Dictionary<(int,int), ConstrainedConfiguration> CalculateAllPossibleConfigurations()
        {
            ConstrainedConfiguration possibleForCell;
            var configs = new Dictionary<(int, int), ConstrainedConfiguration>();
            foreach (var (key, cell) in availableCells)
            {
                possibleForCell = CalculatePossibleConfigurationForAvailCell(cell);
                configs.Add((cell.Row, cell.Column), possibleForCell);
            }
            return configs;
        }

        /// <summary>
        /// Returns null and changes nothing when GetAvailableCell rejects the block; on success the
        /// cell is occupied, the block centred on it, and the open set swaps this cell for the free
        /// cells behind its doors.
        /// </summary>
        public (Vector3, CellData)? PlaceBlock(Block block)
        {
            var cellRes = GetAvailableCell(block);

            if (cellRes == null) return null;

            var (containerTransform, cell) = cellRes.Value;

            cell.Occupied = block;
            cell.Hover = false;
            //смещаем блок к центру
            block.transform.localPosition -= containerTransform;

            allBlocks.Add(block);
            //удаляем ячейку, так как занят и добавляем новые
            var nearCells = GetAvailableCellsNearBlock(block);
            availableCells.Remove((cell.Row, cell.Column));
            //добавляем, если нету, чтобы не было ошибок
            foreach (var item in nearCells)
                availableCells.TryAdd((item.Row, item.Column), item);
            return (containerTransform, cell);
        }

        /// <summary>
        /// Each existing neighbor's facing side must equal the block's side, door to door and wall
        /// to wall; missing neighbors impose nothing, so a left neighbor with a right door rejects
        /// a left wall.
        /// </summary>
        private bool ValidateNeightbors(CellData cell, Block block)
        {
            var (i, j) = (cell.Row, cell.Column);
            var neightboor = GetBlock(i, j - 1);
            if (neightboor != null)
            {
                if (neightboor.GetRight() != block.GetLeft())
                    return false;
            }
            neightboor = GetBlock(i, j + 1);
            if (neightboor != null)
            {
                if (neightboor.GetLeft() != block.GetRight())
                    return false;
            }
            neightboor = GetBlock(i + 1, j);
            if (neightboor != null)
            {
                if (neightboor.GetDown() != block.GetUp())
                    return false;
            }
            neightboor = GetBlock(i - 1, j);
            if (neightboor != null)
            {
                if (neightboor.GetUp() != block.GetDown())
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Lets a toilet block pass even when other sides mismatch, as long as one of its door
        /// sides meets a door of the neighbor on that side.
        /// </summary>
        private bool ToiletException(CellData cell, Block block)
        {
            if (!block.IsToilet) return false;
            var (i, j) = (cell.Row, cell.Column);
            var doorState = CellState.Door;
            var neightboor = GetBlock(i, j - 1);
            if (neightboor != null)
            {
                if(block.GetLeft() == doorState && neightboor.GetRight() == block.GetLeft())
                    return true;
            }
            neightboor = GetBlock(i, j + 1);
            if (neightboor != null)
            {
                if (block.GetRight() == doorState && neightboor.GetLeft() == block.GetRight())
                    return true;
            }
            neightboor = GetBlock(i + 1, j);
            if (neightboor != null)
            {
                if (block.GetUp() == doorState && neightboor.GetDown() == block.GetUp())
                    return true;
            }
            neightboor = GetBlock(i - 1, j);
            if (neightboor != null)
            {
                if (block.GetDown() == doorState && neightboor.GetUp() == block.GetDown())
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Null when there is no outline, no cell under it, the cell is occupied, its sides fit
        /// neither rule, or it is not open; otherwise the outline's offset in cell space plus the
        /// cell.
        /// </summary>
        public (Vector3, CellData)? GetAvailableCell(Block block)
        {
            Vector3? vector = null;
            var outline = block.GetOutline();
            
            if (outline == null) return null;
            
            var cell = GetCellByRectTransform(outline);
            //Если ячейка пустая или ячейка не задана
            if (cell == null) return null;
            //Проверка занята ли 
            if (cell.Occupied != null) return null;
            //Проверяем соседние ячейки
            if (!ValidateNeightbors(cell, block)
                && !ToiletException(cell, block)) return null;
            // Free cells can exist outside the open set, e.g. cells closed again by
            // DestroyEndBlock, so existence alone is not enough.
            if (!availableCells.ContainsKey((cell.Row,cell.Column))) return null;
            vector ??= cell.Cell
                .GetComponent<RectTransform>()
                .InverseTransformPoint(outline.position);
            return (vector.Value, cell);
        }

        public CellData GetCell(int row, int col)
        {
            if (!allCells.TryGetValue((row, col), out CellData cell))
                return null;
            return cell;
        }

        /// <summary>
        /// Rounds a local point to the nearest index: it moves half a cell away from zero, then the
        /// int cast truncates toward zero. With cellWidth 100, x = 160 gives column 2, x = -160
        /// gives -2, x = -40 gives 0.
        /// </summary>
        public CellData GetCellByPosition(float x, float y)
        {
            int signX = x < 0 ? -1 : 1;
            int signY = y < 0 ? -1 : 1;
            y += cellHeight / 2 * signY;
            x += cellWidth / 2 * signX;
            int row = (int)(y / cellHeight);
            int col = (int)(x / cellWidth);
            return GetCell(row, col);
        }

        public CellData GetCellByGlobalPosition(Vector3 v)
        {
            var pos = this.GetComponent<RectTransform>().InverseTransformPoint(v);
            return GetCellByPosition(pos.x, pos.y);
        }

        public CellData GetCellByRectTransform(RectTransform other)
        {
            return GetCellByGlobalPosition(other.position);
        }
    }
}
