/*
 * Describes a room tile by the state of each of its four sides as authored, and tells what faces
 * each direction once the tile is turned about z in quarter turns. The turn count comes from the
 * transform's z angle, and each side getter maps it through a fixed table to one of the stored
 * sides. Awake adds an outline and a door or wall marker per side as children, and collects the
 * enemy spawn points under a set parent. DoesSatisfyConstraints asks whether any of the four turns
 * fits a set of side requirements.
 */
using System.Collections.Generic;
using UnityEngine;

namespace MatrixBasedGame
{
    public class Block : MonoBehaviour
    {
        #region Variables

        public CellState Up;
        public CellState Down;
        public CellState Left;
        public CellState Right;
        public bool IsToilet;
        [SerializeField] Transform EnemySpawnPointsParent;
        [SerializeField] RectTransform outlinerPrefab;
        [SerializeField] GameObject wallPrefab;
        [SerializeField] GameObject doorPrefab;

        /// <summary>
        /// Filled in Awake from the direct children of EnemySpawnPointsParent, in child order, and
        /// left empty when no parent is set.
        /// </summary>
        [System.NonSerialized] public List<Transform> EnemySpawnPoints = new();
        
        private RectTransform outline;
        #endregion

        #region Unity Methods
        private void Awake()
        {
            // The outline is a child, so it moves and turns with the tile.
            outline = Instantiate(outlinerPrefab, transform);
            draw_debug();

            if (EnemySpawnPointsParent != null)
            {
                foreach (Transform child in EnemySpawnPointsParent)
                {
                    EnemySpawnPoints.Add(child);
                }
            }
        }
        public RectTransform GetOutline() { return outline; }

        #endregion

        #region Main Logic
        
        /// <summary>
        /// With n quarter turns by positive z, the side facing left is the authored side n steps
        /// clockwise from left, so n=1 gives Up. Any n outside 0..3 falls back to the unrotated
        /// side, which is right for n=4, a full turn.
        /// </summary>
        private CellState GetLeftWithNumRots(int n)
        {
            switch (n)
            {
                case 0:
                    return Left;

                case 1:
                    return Up;
                case 2:
                    return Right;
                case 3:
                    return Down;
            }
            return Left;
        }

        /// <summary>
        /// Same idea for the right side: one turn brings the authored Down side round to the right.
        /// </summary>
        private CellState GetRightWithNumRots(int n)
        {
            switch (n)
            {
                case 0:
                    return Right;
                case 1:
                    return Down;
                case 2:
                    return Left;
                case 3:
                    return Up;
            }
            return Right;
        }

        /// <summary>
        /// One turn brings the authored Right side round to the top.
        /// </summary>
        private CellState GetUpWithNumRots(int n)
        {
            switch (n)
            {
                case 0:
                    return Up;

                case 1:
                    return Right;
                case 2:
                    return Down;
                case 3:
                    return Left;
            }
            return Up;
        }

        /// <summary>
        /// One turn brings the authored Left side round to the bottom.
        /// </summary>
        private CellState GetDownWithNumRots(int n)
        {
            switch (n)
            {
                case 0:
                    return Down;
                case 1:
                    return Left;
                case 2:
                    return Up;
                case 3:
                    return Right;
            }
            return Down;
        }

        public CellState GetLeft()
        {
            // Reads the live transform on each call, so the answer follows any turn made since
            // placement.
            var n = GetNumberOf90DegreeRotations();
            return GetLeftWithNumRots(n);
        }
        public CellState GetRight()
        {
            var n = GetNumberOf90DegreeRotations();
            return GetRightWithNumRots(n);
        }
        public CellState GetDown()
        {
            var n = GetNumberOf90DegreeRotations();
            return GetDownWithNumRots(n);
        }
        public CellState GetUp()
        {
            var n = GetNumberOf90DegreeRotations();
            return GetUpWithNumRots(n);
        }
        /// <summary>
        /// Example: z = 270.4 gives 270.4 / 90 = 3.004, which rounds to 3; z = 359.8 rounds to 4,
        /// which the tables treat as no turn.
        /// </summary>
        private int GetNumberOf90DegreeRotations()
        {
            float angle = transform.eulerAngles.z;
            angle = NormalizeAngle(angle);

            int rotations = Mathf.RoundToInt(angle / 90.0f);

            return rotations;
        }

        private float NormalizeAngle(float angle)
        {
            // C# % keeps the dividend's sign, so -90 % 360 is -90, and the next line lifts it to
            // 270.
            angle = angle % 360;
            if (angle < 0) angle += 360;

            return angle;
        }
        private GameObject draw_debug_inst(CellState state)
        {
            if (state == CellState.Door) { return doorPrefab; }
            if (state == CellState.Wall) { return wallPrefab; }
            return null;
        }
        private void draw_debug()
        {
            // Each marker is moved half the rect width from the centre towards its side and shrunk
            // to 0.3; as children, the markers turn with the tile.
            var width = GetComponent<RectTransform>().rect.width;
            Vector3 rescale = new Vector3(0.3f, 0.3f, 0.3f);

            var debug = Instantiate(draw_debug_inst(Up), transform);
            debug.transform.Translate(0, (width / 2), 0);
            debug.transform.localScale = rescale;


            var debug1 = Instantiate(draw_debug_inst(Down), transform);
            debug1.transform.Translate(0, (-width / 2), 0);
            debug1.transform.localScale = rescale;

            var debug2 = Instantiate(draw_debug_inst(Right), transform);
            debug2.transform.Translate((width / 2), 0, 0);
            debug2.transform.localScale = rescale;

            var debug3 = Instantiate(draw_debug_inst(Left), transform);
            debug3.transform.Translate(-(width / 2), 0, 0);
            debug3.transform.localScale = rescale;
        }

        /// <summary>
        /// A null entry leaves that side free; every set entry must equal the side facing that way
        /// after rotNum turns.
        /// </summary>
        private bool DoesSatisfyConstraintsWithNumRots(ConstrainedConfiguration constraints, int rotNum)
        {
            if (constraints.Up != null && GetUpWithNumRots(rotNum) != constraints.Up.Value) return false;
            if (constraints.Down != null && GetDownWithNumRots(rotNum) != constraints.Down.Value) return false;
            if (constraints.Right != null && GetRightWithNumRots(rotNum) != constraints.Right.Value) return false;
            if (constraints.Left != null && GetLeftWithNumRots(rotNum) != constraints.Left.Value) return false;

            return true;
        }
        public bool DoesSatisfyConstraints(ConstrainedConfiguration constraints)
        {
            // Accepts on the first of turns 0 to 3 that matches, so the tile's current rotation is
            // never consulted. Example: authored Up=Door with walls elsewhere meets Left=Door at
            // one turn, because GetLeftWithNumRots(1) returns Up.
            for (int i = 0; i != 4; ++i)
            {
                if (DoesSatisfyConstraintsWithNumRots(constraints, i)) return true;
            }
            return false;
        }

        
        #endregion
    }
}
