/*
 * Holds an optional required state for each side; a null side accepts any state in
 * Block.DoesSatisfyConstraints, and ToString prints None for it.
 */
namespace MatrixBasedGame
{
    public class ConstrainedConfiguration
    {
        public CellState? Up;
        public CellState? Down;
        public CellState? Right;
        public CellState? Left;

        public override string ToString()
        {
            return "Up: " + GetStateString(Up) + ", Down: " + GetStateString(Down) + ", Right: " + GetStateString(Right) + ", Left: " + GetStateString(Left);
        }

        private string GetStateString(CellState? state)
        {
            return state.HasValue ? state.Value.ToString() : "None";
        }
    }
}
