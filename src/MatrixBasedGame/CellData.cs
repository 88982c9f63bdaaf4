using System;
using UnityEngine;

namespace MatrixBasedGame
{
    /// <summary>
    /// Each block side is either a door or a wall; sides fit only when their states are equal.
    /// </summary>
    public enum CellState
    {
        Door,
        Wall
    }
    public class CellData
    {
        /// <summary>
        /// Row and Column cannot change after construction, so the hash stays stable while the cell
        /// is in a set or dictionary.
        /// </summary>
        public int Row { get; private set; } // Строка в матрице
        public int Column { get; private set; } // Столбец в матрице
        public Block Occupied;  // Описание блока
        public bool Hover; // Состояние наведения
        public GameObject Cell;     // Игровой объект клетки
        public LevelMatrix Inventory; // Ссылка на локацию
        public SpriteRenderer Renderer;

        public CellData(LevelMatrix parent, GameObject cell, int row, int column, SpriteRenderer renderer)
        {
            Row = row;
            Column = column;
            Occupied = null;
            Hover = false;
            Cell = cell;
            Inventory = parent;
            Renderer = renderer;
        }
        // Переопределение Equals для сравнения по Row и Column
        public bool Equals(CellData other)
        {
            return Row == other.Row && Column == other.Column;
        }

        public override int GetHashCode()
        {
            // Комбинируем хэши свойств Row и Column
            return HashCode.Combine(Row, Column);
        }
    }
}
